// Stand-in for the host tool's restricted enumeration editing in the property grid
// (torneTec.Visualization.PropertyGrid): an object names the enum values a property allows.
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.Visualization.PropertyGrid
{
    public interface IRestrictEnumeration
    {
        bool IsValidEnumValue(string InterfaceProperty, Type enumType, object value);
    }

    /// <summary>Drops down the values of the property's enum that its object allows.</summary>
    public class RestrictedEnumUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.DropDown; }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null || context?.PropertyDescriptor == null) return value;
            var list = new ListBox();
            list.Items.AddRange(ValidValues(context.Instance as IRestrictEnumeration, context.PropertyDescriptor.Name, context.PropertyDescriptor.PropertyType));
            list.SelectedItem = value;
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            return list.SelectedItem ?? value;
        }

        public static object[] ValidValues(IRestrictEnumeration owner, string property, Type enumType)
        {
            return Enum.GetValues(enumType).Cast<object>().Where(v => owner == null || owner.IsValidEnumValue(property, enumType, v)).ToArray();
        }
    }
}
