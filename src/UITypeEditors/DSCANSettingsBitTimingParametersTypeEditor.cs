using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using torneTec.Common.ServiceProvider;
using torneTec.Common.WindowServices;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformObjects.CAN;
using torneTec.PlatformObjects.Controls;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Provides a dialog to change the properties of the bit timing of a CAN interface.
    /// </summary>
    public class DSCANSettingsBitTimingParametersTypeEditor : UITypeEditor
    {
        /// <summary>
        /// The device the CAN interface belongs to.
        /// </summary>
        private DeviceExtensionBase device; 

        /// <summary>
        /// Shows bit timing editor.
        /// </summary>
        /// <param name="context">Context describing the edited object.</param>
        /// <param name="provider">Service provider.</param>
        /// <param name="value">Original value.</param>
        /// <returns>Edited value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Any value that is not a PmCANSettings is returned unchanged without showing a
            // dialog.
            PmCANSettings canSettings = value as PmCANSettings;
            if (null != canSettings)
            {
                // Stored in a field so the help handler can reach the device while the modal
                // dialog is open.
                device = canSettings.GetPlatform();
                DSCANSettingsBitTimingParametersDialog dlg = new DSCANSettingsBitTimingParametersDialog(canSettings);
                // The dialog's opening size becomes its minimum, so the user can enlarge it but
                // never shrink it below the designed layout.
                dlg.MinimumSize = dlg.Size;
                dlg.HelpRequested += OnHelpRequested;
                // The owner handle comes from the window provider, so the dialog stays modal to
                // the application's main window.
                var windowProvider = ServiceProvider.Instance.GetService<IOwnerWindowProvider>();
                var dialogResult = dlg.ShowDialog(new NativeWindowWrapper(windowProvider.GetDefaultOwnerWindowHandle()));
                // The handler is detached after the dialog closes so the dialog keeps no reference
                // to this editor.
                dlg.HelpRequested -= OnHelpRequested;
                if (DialogResult.OK == dialogResult)
                {
                    // The settings are written into the same object that was passed in, so the
                    // returned value keeps its identity and only its contents change.
                    dlg.GetUserSelection(ref canSettings);
                }
            }
            // Cancel and OK both return the original reference; on cancel nothing is written.
            return value;
        }

        /// <summary>
        /// Configures bit timing editor.
        /// </summary>
        /// <param name="context">Context describing the edited object.</param>
        /// <returns>Modal dialog used UITypeEditorEditStyle.Modal for editing style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Event handler to handle help button click
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            // Help is only shown once EditValue has set the device; otherwise the request is
            // ignored.
            if (null != device)
            {
                nint parentHandle = System.IntPtr.Zero;
                Form form = sender as Form;
                if (null != form)
                {
                    parentHandle = form.Handle;
                }

                // Only HelpIdEventArgs carry a help ID; plain help requests are marked unhandled
                // so default handling can run.
                HelpIdEventArgs helpIdArgs = e as HelpIdEventArgs;
                if (null != helpIdArgs)
                {
                    device.DisplayHelpMessage(string.Empty, helpIdArgs.HelpId, parentHandle);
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
