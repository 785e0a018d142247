using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using torneTec.PlatformObjects.Controls;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Drop-down editor of a port address: a rotary switch set to the value; the switch's value is
    /// returned when the drop-down closes.
    /// </summary>
    public class RotarySwitchTypeEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (editorService == null)
            {
                return value;
            }

            using (RotarySwitch rotarySwitch = new RotarySwitch(editorService))
            {
                rotarySwitch.Value = (string)value;
                editorService.DropDownControl(rotarySwitch);
                return rotarySwitch.Value;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
