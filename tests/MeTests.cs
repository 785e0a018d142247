/*
 * Tests the ME interface selection against a StandInPlatform whose device reports two hardware
 * entries. The constructor clears the device's interface properties and seeds the hardware list
 * before Create, so each test starts with no choice made and a known list. The tests work the
 * selection three ways: through the type editor's dialog, through the wizard page, and directly
 * through UpdateAvailableInterfaces. Each then reads what reached the device properties. Dispose
 * restores standard error, which one test redirects to read reported messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.ME;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class MeTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly PmMeInterfaceSelection selection;
        /// <summary>
        /// Captured at construction so that Dispose can put it back after a test redirects
        /// Console.Error.
        /// </summary>
        private readonly TextWriter standardError = Console.Error;

        public MeTests()
        {
            Device.Properties["InterfaceName"] = "";
            Device.Properties["InterfaceSerialNumber"] = "";
            Device.Properties["InterfaceComment"] = "";
            // Each entry is name, serial number and comment in that order; the grid shows the name
            // in cell 0, and row 1 is the second entry.
            Device.MeHardware = new object[] { new object[] { "MABX-1", "4711", "lab" }, new object[] { "MABX-2", "4712", "desk" } };
            platform.Create(new PlatformFeatureManager(), null);
            selection = new PmMeInterfaceSelection(platform);
        }

        /// <summary>
        /// The cast holds because the platform's internal interfaces object is a StandInDevice; the
        /// tests seed hardware and read written properties through it.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
        }

        private static string[] Names(CheckSelectionDataGridView grid)
        {
            // Reads cell 0 of every row in row order, which is where the interface name sits.
            return grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[0].Value).ToArray();
        }

        [Fact]
        public void Editor_ShowsTheDeviceHardware_AndTheChosenOneIsWrittenToTheDevice()
        {
            string[] shown = null;
            object[] first = null;
            // The handler records the shown names, the initial row and the device's name before
            // moving to row 1, so the test can tell the initial choice from the edited one; the
            // returned check action is run after EditValue.
            Action check = Bus.WhenShown<DSMEInterfaceSelectionDialog>(dialog =>
            {
                CheckSelectionDataGridView grid = Bus.Find<CheckSelectionDataGridView>(dialog).Single();
                shown = Names(grid);
                first = new object[] { grid.SelectedRow, Device.Properties["InterfaceName"] };
                grid.SelectedRow = 1;
            });

            // EditValue hands back the very selection it was given, so the edit acts on the
            // selection and the device rather than on a new value.
            Assert.Same(selection, new DSMEInterfaceSelectionTypeEditor().EditValue(new Bus.GridContext(platform), null, selection));
            check();

            Assert.Equal(new[] { "MABX-1", "MABX-2" }, shown);
            // Nothing was selected: the first interface was, and the device got it.
            Assert.Equal(new object[] { 0, "MABX-1" }, first);
            // Row 1 is the second hardware entry, so all three of its fields reach the device
            // properties.
            Assert.Equal(new object[] { "MABX-2", "4712", "desk" },
                new[] { "InterfaceName", "InterfaceSerialNumber", "InterfaceComment" }.Select(name => Device.Properties[name]));
            Assert.Equal("MABX-2", selection.ToString());
        }

        [Fact]
        public void WizardPage_WritesTheCheckedInterfaceToTheDevice()
        {
            using (DSMEInterfaceSelectionWizardPage page = new DSMEInterfaceSelectionWizardPage(selection))
            {
                // Entering the pane comes first, as a wizard would, before the grid is looked up
                // and a row is checked.
                page.PaneEntered();
                CheckSelectionDataGridView grid = Bus.Find<CheckSelectionDataGridView>(page).Single();
                grid.SelectedRow = 1;
                Assert.True(page.IsSwitchToNextPageAllowed);

                // Space without a highlighted row changes nothing.
                grid.ClearSelection();
                // OnKeyPress is protected, so reflection is used to deliver a space key to the
                // grid.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyPressEventArgs(' ') });
                Assert.Equal(1, grid.SelectedRow);
            }

            // Read after the page is disposed: the checked row has reached the device by then.
            Assert.Equal("MABX-2", Device.Properties["InterfaceName"]);
        }

        [Fact]
        public void Update_KeepsKnownInterfaces_DropsGoneOnes_AndKeepsTheListWhenTheDeviceFails()
        {
            selection.UpdateAvailableInterfaces();
            PmMeInterface first = selection.AvailableInterfaces.GetInterface("MABX-1");

            // The new list has MABX-1 with a changed serial and comment, plus an entry with an
            // empty name, which is not added; MABX-2 is gone, so one interface remains.
            Device.MeHardware = new object[] { new object[] { "MABX-1", "5000", "moved" }, new object[] { "", "1", "" } };
            selection.UpdateAvailableInterfaces();
            Assert.Equal(1, selection.AvailableInterfaces.Count);
            // The known interface object is kept and updated in place, so references taken before
            // the update stay valid.
            Assert.Same(first, selection.AvailableInterfaces.GetInterface("MABX-1"));
            Assert.Equal("5000", first.SerialNumber);

            StringWriter messages = new StringWriter();
            Console.SetError(messages);
            Device.MeHardware = null;
            // The device now fails the hardware query with this message; the update keeps the old
            // list and writes the message to standard error.
            Device.ReportAt("MEPlatformBase_GetAvailableHardware", true, "No ME hardware driver.");
            selection.UpdateAvailableInterfaces();
            Assert.Equal(1, selection.AvailableInterfaces.Count);
            Assert.Contains("No ME hardware driver.", messages.ToString());
        }
    }
}
