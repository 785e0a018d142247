/*
 * Shows the Ethernet monitoring disclaimer as a modal dialog owned by the application window,
 * which is found through the service locator. It reports two things: whether the user accepted,
 * and the state of the dialog's show-at-start option.
 */
namespace torneTec.PlatformObjects.Controls.DisclaimerDialog
{
    using torneTec.Common.Types.Utilities;
    using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
    using torneTec.PlatformObjects.Controls.DisclaimerDialog.View;
    using torneTec.PlatformObjects.Controls.Resources;
    using System.Runtime.InteropServices;
    using System.Windows;

    [ComVisible(false)]
    public class Disclaimer
    {
        public static bool ShowEthernetDisclaimer(out bool showAtStart)
        {
            IComponentServices componentServices = ServiceAccess.GetService<IComponentServices>();
            // Without the component services there is no owner window and no dialog is shown; the
            // caller then gets "not accepted" and showAtStart stays true.
            if (componentServices != null)
            {
                DisclaimerDialog disclaimerDialog = new DisclaimerDialog(ControlResources.IDS_DISPLAYNAME_ETHERNET_MONITORING, ControlResources.EthernetDisclaimer);
                bool? result = disclaimerDialog.ShowDialog(componentServices.ApplicationWindow);
                showAtStart = disclaimerDialog.ShowAtStart;
                // GetValueOrDefault turns a null result into false, so only an explicit true
                // counts as acceptance.
                return result.GetValueOrDefault();
            }
            else
            {
                showAtStart = true;
                return false;
            }
        }
    }
}
