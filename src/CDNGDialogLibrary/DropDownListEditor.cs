using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.CDNGDialogLibrary
{
    /// <summary>
    /// Drop-down editor of a property grid: lists the values the edited object offers by their texts and
    /// returns the value of the item chosen; closing the list without a choice keeps the current value.
    /// </summary>
    public abstract class DropDownListEditor : UITypeEditor
    {
        /// <summary>
        /// Gets the values to choose from with the text each is shown with, in the order shown.
        /// </summary>
        /// <param name="instance">The edited object.</param>
        protected abstract IEnumerable<KeyValuePair<string, string>> GetItems(object instance);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null || context?.Instance == null)
            {
                return value;
            }

            using (ListBox list = new ListBox { BorderStyle = BorderStyle.None, SelectionMode = SelectionMode.One })
            {
                foreach (KeyValuePair<string, string> item in GetItems(context.Instance))
                {
                    int index = list.Items.Add(new Item(item));
                    if (item.Key == value as string)
                    {
                        list.SelectedIndex = index;
                    }
                }
                list.Height = list.ItemHeight * Math.Max(1, list.Items.Count);

                // A click or Enter takes the selected item; the list closes after it.
                list.Click += (sender, e) => service.CloseDropDown();
                list.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) { service.CloseDropDown(); } };
                service.DropDownControl(list);

                return list.SelectedItem is Item chosen ? chosen.Value.Key : value;
            }
        }

        private sealed class Item
        {
            public Item(KeyValuePair<string, string> value) { Value = value; }

            public KeyValuePair<string, string> Value { get; }

            public override string ToString() { return Value.Value; }
        }
    }
}
