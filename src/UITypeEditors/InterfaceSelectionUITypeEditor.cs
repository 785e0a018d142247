using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common;
using torneTec.Common.Types;
using torneTec.Common.Types.Utilities;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.View;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// Provides a user interface for setting the selected interfaces.
    /// </summary>
    [ComVisible(false)]
    public class InterfaceSelectionUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Shows interface selection editor.
        /// </summary>
        /// <param name="context">Context describing the edited object.</param>
        /// <param name="provider">Service provider.</param>
        /// <param name="value">Original value.</param>
        /// <returns>Edited value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Any other value is returned unchanged without a dialog.
            IInterfaceSelectionDialogData interfaceSelectionDialogData = value as IInterfaceSelectionDialogData;
            if (null != interfaceSelectionDialogData)
            {
                IComponentServices compServicesIntern = ServiceAccess.GetService<IComponentServices>();
                if (null != compServicesIntern)
                {
                    // The first selected object, or the single one, is used as the device; a null
                    // context or an empty selection skips the IP address step.
                    object[] contextInstances = null != context ? context.Instance as object[] ?? new[] { context.Instance } : null;
                    DeviceExtensionBase deviceExtension;
                    deviceExtension = null != contextInstances && 0 < contextInstances.Length
                                          ? contextInstances[0] as DeviceExtensionBase
                                          : null;
                    if (deviceExtension != null)
                    {
                        // Runs before the dialog is built, so the addresses it adds are present
                        // when interfaces are detected.
                        InheritanceHelpers.AddIPaddressesForBAM(deviceExtension);
                    }

                    InterfaceSelectionDialog dlg = new InterfaceSelectionDialog(interfaceSelectionDialogData);
                    // Detection runs before the dialog is shown so the list is filled when it
                    // appears.
                    dlg.DetectInterfaces();
                    // The dialog result is ignored; the dialog edits the passed object directly,
                    // and the same reference is returned.
                    dlg.ShowDialog(compServicesIntern.ApplicationWindow);
                }
            }

            return value;
        }

        /// <summary>
        /// Configures interface selection editor.
        /// </summary>
        /// <param name="context">Context describing the edited object.</param>
        /// <returns>Modal dialog used UITypeEditorEditStyle.Modal for editing style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
