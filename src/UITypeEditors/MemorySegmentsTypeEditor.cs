using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.FlexRay;
using HelpIdEventArgs = torneTec.PlatformObjects.Controls.HelpIdEventArgs;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Modal editor that opens MemorySegmentsDialog for a PmMemorySegments value and routes the
    /// dialog's help requests to the device.
    /// </summary>
    public class MemorySegmentsTypeEditor : UITypeEditor
    {
        private DeviceExtensionBase m_Device;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A multi-object selection (an object[] instance) is searched, and a single object as
            // an array of one. The first DeviceExtensionBase found supplies help. A device from an
            // earlier call stays set if none is found.
            object[] instances = context.Instance as object[] ?? new[] { context.Instance };
            if (instances != null)
            {
                foreach (object instance in instances)
                {
                    if (instance is DeviceExtensionBase)
                    {
                        m_Device = (DeviceExtensionBase)instance;
                        break;
                    }
                }
            }

            PmMemorySegments seg = value as PmMemorySegments;
            if (seg != null)
            {
                MemorySegmentsDialog segmentsDialog = new MemorySegmentsDialog(seg);
                // The handler is attached only while the dialog is shown. Unsubscribing with a new
                // delegate works because delegates compare equal by target and method.
                segmentsDialog.HelpRequested += new HelpEventHandler(OnHelpRequested);
                segmentsDialog.ShowDialog();
                segmentsDialog.HelpRequested -= new HelpEventHandler(OnHelpRequested);
            }
            // Always returns the original value, even when no dialog was shown; the dialog edits
            // the segments object in place.
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            if (m_Device != null)
            {
                IntPtr hWnd = IntPtr.Zero;
                Form frm = sender as Form;
                if (frm != null)
                {
                    hWnd = frm.Handle;
                }
                // Only help requests carrying a help ID are answered. Plain requests are left
                // unhandled so normal help processing continues.
                HelpIdEventArgs helpIdArgs = e as HelpIdEventArgs;
                if (helpIdArgs != null)
                {
                    m_Device.DisplayHelpMessage("", helpIdArgs.HelpId, hWnd);
                    helpIdArgs.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
        }
    }
}
