using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using torneTec.PlatformObjects.CAN;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Opens the BTR dialog for the bit timing registers of CAN settings and writes the confirmed
    /// registers to the settings.
    /// </summary>
    public class DSCANSettingsBTRTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Shows the BTR dialog.
        /// </summary>
        /// <param name="Context">Context describing the edited object.</param>
        /// <param name="Provider">Service provider.</param>
        /// <param name="Value">The <see cref="BTRPropertiesData"/> to edit.</param>
        /// <returns>The registers after editing.</returns>
        public override object EditValue(ITypeDescriptorContext Context, IServiceProvider Provider, object Value)
        {
            BTRPropertiesData values = Value as BTRPropertiesData;
            if (null != values)
            {
                using (DSCANSettingsBTRDialog dialog = new DSCANSettingsBTRDialog(values))
                {
                    if (DialogResult.OK == dialog.ShowDialog())
                    {
                        BTRData data = dialog.GetBTRData();
                        values.CANSettings.SetBitTimingRegister((byte)data.BTR0, (byte)data.BTR1);
                        return values.CANSettings.BTRsForPropertyGrid;
                    }
                }
            }
            return Value;
        }

        /// <summary>
        /// Returns <see cref="UITypeEditorEditStyle.Modal"/>.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext Context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
