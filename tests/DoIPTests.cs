/*
 * Tests the Ethernet interface selection that EthernetInterfaceSelectionFactory builds from an
 * IEthernetInterfaceInformations. The selection reads the Automatic flag from the informations
 * each time UpdateAvailableChannelsAndCurrentSelection runs, and the selection dialog shows that
 * flag and keeps it when closed with OK. An invalid PmDoIPEntitySelection still answers through
 * its class, but through its IPmDoIPEntitySelection interface it throws a COMException.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.DoIP;
using torneTec.PlatformObjects.KLine;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class DoIPTests
    {
        /// <summary>The Ethernet side of a platform, as a caller hands it in.</summary>
        private class EthernetInformations : IEthernetInterfaceInformations
        {
            public bool Automatic { get; set; }
            public ConnectionState ConnectionState { get; set; }
            public string[] Interfaces { get; set; }
            public string SelectedInterface { get; set; }
        }

        [Fact]
        public void EntitySelectionDialog_ClosesWithOK_OnTheAutomaticSelectionOfTheFactory()
        {
            EthernetInformations informations = new EthernetInformations { Automatic = false };
            IEthernetInterfaceSelectionAccess access = EthernetInterfaceSelectionFactory.CreateInterfaceSelectionInstance(informations);
            access.UpdateAvailableChannelsAndCurrentSelection();
            // The selection only follows the informations when Update is called: false after the
            // first call, and true after the second one below.
            Assert.False(access.InterfaceSelection.AutomaticAssignment);
            informations.Automatic = true;
            access.UpdateAvailableChannelsAndCurrentSelection();

            using (EthernetInterfaceSelectionDialog dialog = new EthernetInterfaceSelectionDialog(access.InterfaceSelection))
            {
                // The embedded control mirrors the automatic choice taken from the selection.
                Assert.True(Bus.Find<EthernetInterfaceSelectionControl>(dialog).Single().AutomaticAssignement);
                Button ok = Bus.Find<Button>(dialog).Single(b => b.Name == "button1");
                // OnClick is protected, so it is reached by reflection; the dialog is never shown,
                // and clicking the button named button1 sets the OK result.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ok, new object[] { EventArgs.Empty });
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            Assert.True(access.InterfaceSelection.AutomaticAssignment);
        }

        [Fact]
        public void EntitySelection_AnInvalidOneRefusesAutomation()
        {
            // The cast relies on the factory returning a PmDoIPEntitySelection.
            PmDoIPEntitySelection selection = (PmDoIPEntitySelection)EthernetInterfaceSelectionFactory.CreateInterfaceSelectionInstance(new EthernetInformations());
            selection.Valid = false;
            Assert.True(selection.AutomaticAssignment);
            Assert.Throws<COMException>(() => ((IPmDoIPEntitySelection)selection).AutomaticAssignment);
        }
    }
}
