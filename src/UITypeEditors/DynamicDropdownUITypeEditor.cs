using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// The <see cref="DynamicDropdownUITypeEditor"/> class represents a custom drop down editor with a list of string values 
    /// which will be retrieved dynamically from an object instance by reading the GetDropdownItemList member of this object.
    /// </summary>
    public class DynamicDropdownUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Set only while the drop-down is open and reset to null afterwards, so handlers ignore
        /// input outside an edit.
        /// </summary>
        private IWindowsFormsEditorService typeEditorService;
        private ListBox dropdownItemList;
        /// <summary>
        /// True only when the user confirmed with a click or Enter; Escape or closing elsewhere
        /// keeps the old value.
        /// </summary>
        private bool selectionPerformed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicDropdownUITypeEditor"/> class.        
        /// </summary>
        public DynamicDropdownUITypeEditor()
        {
            typeEditorService = null;
            dropdownItemList = new ListBox();
            selectionPerformed = false;

            dropdownItemList.BorderStyle = BorderStyle.None;
            dropdownItemList.SelectionMode = SelectionMode.One;
            dropdownItemList.MouseMove += DynamicDropdownUITypeEditor_MouseMove;
            dropdownItemList.MouseClick += DynamicDropdownUITypeEditor_MouseClick;
            dropdownItemList.KeyDown += DynamicDropdownUITypeEditor_KeyDown;
        }

        /// <summary>
        /// Handles the MouseMove event of the dropdownItemList control. Selects the item under the mouse
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void DynamicDropdownUITypeEditor_MouseMove(object sender, MouseEventArgs e)
        {
            // Hovering moves the selection, so a click always accepts the item under the pointer.
            int oldSelectedIndex = dropdownItemList.IndexFromPoint(e.Location);
            if (oldSelectedIndex >= 0)
            {
                // Reassigning only on change avoids raising selection events on every mouse move.
                if ((dropdownItemList.Items.Count > oldSelectedIndex) && (dropdownItemList.SelectedIndex != oldSelectedIndex))
                {
                    dropdownItemList.SelectedIndex = oldSelectedIndex;
                }
            }
        }

        /// <summary>
        /// Handles the MouseClick event of the dropdownItemList control. Accepts the selected item
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void DynamicDropdownUITypeEditor_MouseClick(object sender, MouseEventArgs e)
        {
            if (typeEditorService != null)
            {
                selectionPerformed = true;
                typeEditorService.CloseDropDown();
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the dropdownItemList control. <para />
        /// Accepts the selected item if Enter is pressed. <para />
        /// Cancels the mode if Escape is pressed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void DynamicDropdownUITypeEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (typeEditorService != null)
            {
                if (Keys.Enter == e.KeyCode)
                {
                    selectionPerformed = true;
                    typeEditorService.CloseDropDown();
                }

                // Escape clears the flag in case an earlier keypress in the same session had set
                // it.
                if (Keys.Escape == e.KeyCode)
                {
                    selectionPerformed = false;
                    typeEditorService.CloseDropDown();
                }
            }
        }

        /// <summary>
        /// Show a drop down box with a list of strings which will be retrieved dynamically. <para />
        /// The retrieval of the string list will be done by reading the GetDropdownItemList member of the first context instance object.
        /// </summary>
        /// <param name="context">The context which describes from where this function will be called.</param>
        /// <param name="provider">The service provider object.</param>
        /// <param name="value">The object to edit. In this case the current string value in the property grid.</param>
        /// <returns>The string value which was chosen by the user in the property grid property.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            try
            {
                // Late binding through dynamic: the first selected object, or the single one, must
                // expose a List<string> GetDropdownItemList member.
                dynamic instance = context.Instance as object[] ?? new[] { context.Instance };
                dropdownItemList.Items.Clear();
                // With several selected objects, only the first one's list is offered.
                List<string> availableItems = instance[0].GetDropdownItemList; // reads the GetDropdownItemList member of the first object instance.

                // On any failure the list may stay empty or partly filled; the drop-down still
                // opens.
                foreach (string item in availableItems)
                {
                    dropdownItemList.Items.Add(item);
                }
            }
            catch (Exception)
            {
                // do not interrupt the execution flow of the application in case of exception
            }
            dropdownItemList.Height = dropdownItemList.ItemHeight * dropdownItemList.Items.Count;

            object resultValue = value;

            if (null != provider)
            {
                typeEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                if (null != typeEditorService)
                {
                    // When the current value is null or not in the list, nothing
                    // is preselected.
                    int idx = (null != resultValue) ? dropdownItemList.FindStringExact(resultValue.ToString()) : -1;

                    if (idx != -1)
                    {
                        dropdownItemList.SelectedIndex = idx;
                    }

                    // Blocks until CloseDropDown is called by a handler or the user clicks away.
                    typeEditorService.DropDownControl(dropdownItemList);

                    if (selectionPerformed)
                    {
                        // SelectedItem can be null if the user pressed Enter with nothing
                        // selected.
                        resultValue = dropdownItemList.SelectedItem;
                        // Reset so the next edit with this editor instance starts unconfirmed.
                        selectionPerformed = false;
                    }

                    typeEditorService = null;
                }
            }

            return resultValue;
        }

        /// <summary>
        /// Overrides the GetEditStyle function to get the UITypeEditorEditStyle.DropDown as the style returned.
        /// </summary>
        /// <param name="context">The <see cref="ITypeDescriptorContext"/> which describes from where this function will be called.</param>
        /// <returns>
        /// The <see cref="UITypeEditorEditStyle.DropDown"/> type of editor.
        /// </returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Gets a value indicating whether the drop-down editor can be resized by the user.
        /// </summary>
        /// <returns>
        /// true if the drop-down control can be resized by the user; otherwise, false.
        /// </returns>
        public override bool IsDropDownResizable => false;
    }
}
