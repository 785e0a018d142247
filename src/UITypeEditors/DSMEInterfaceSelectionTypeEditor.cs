/*
 * Edits a PmMeInterfaceSelection value from the property grid in a modal
 * DSMEInterfaceSelectionDialog. If the user confirms, the chosen interface is written back through
 * WriteSelectedInterface. Help requested from the dialog goes to the DeviceExtensionBase found in
 * the edit context.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using torneTec.Visualization;

using torneTec.PlatformObjects.ME;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.UITypeEditors
{
    public class DSMEInterfaceSelectionTypeEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Kept between edits. It is set only when the context instance is an object array holding
        /// a DeviceExtensionBase, and only the help handler reads it.
        /// </summary>
        private DeviceExtensionBase m_Device;

        public override object EditValue(ITypeDescriptorContext Context, IServiceProvider Provider, object Value)
        {
            // find device extension in context hierarchy:
            object[] contextArray = Context.Instance as object[];
            if (contextArray != null)
            {
                foreach (object example in contextArray)
                {
                    if (example is DeviceExtensionBase)
                    {
                        m_Device = (DeviceExtensionBase)example;
                        break;
                    }
                }
            }

            // Any other value type skips the dialog and is returned unchanged.
            PmMeInterfaceSelection edit = Value as PmMeInterfaceSelection;

            if (edit != null)
            {
                DSMEInterfaceSelectionDialog selectDlg = new DSMEInterfaceSelectionDialog(edit);

                // The handler is attached only while the modal dialog is open. Removing it with a
                // new delegate of the same target and method detaches it.
                selectDlg.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
                DialogResult _result = selectDlg.ShowDialog();
                selectDlg.HelpRequested -= new HelpEventHandler(this.OnHelpRequested);

                if (DialogResult.OK == _result)
                {
                    PmMeInterface selectedInterface = selectDlg.GetSelectedInterface();
                    // A failed write raises a COMException with the localized write error, so the
                    // grid never keeps an unsaved selection.
                    bool status = edit.WriteSelectedInterface(selectedInterface);

                    if (!status)
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                    }

                    // the value has been changed in the dialog and the new value has been
                    // sent to the device. Updating the device object shouldn't be necessary
                    // so we can exit here.
                    return edit;
                }
            }

            // Returned when the dialog is cancelled or the value was not an interface selection,
            // so the property stays as it was.
            return Value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext Context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            if (null != m_Device)
            {
                IntPtr hwnd = IntPtr.Zero;
                Form form = sender as Form;
                if (null != form)
                {
                    hwnd = form.Handle;
                }

                // Only HelpIdEventArgs carry a help id. Other help events are left unhandled.
                HelpIdEventArgs idHelpEventArgs = e as HelpIdEventArgs;
                if (null != idHelpEventArgs)
                {
                    m_Device.DisplayHelpMessage("", idHelpEventArgs.HelpId, hwnd);
                    idHelpEventArgs.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
        }
    }
}
