/*
 * Tests the FlexRay interface selection against a platform whose device keeps the stored selection
 * as a bag of named properties. The constructor fills that bag and the device's vendor and
 * controller lists before the platform is created. Only then does it build the selection on the
 * platform, so each test starts from the same stored choice: Vendor B, FR-Box, serial "200",
 * channel 2. Tests drive the type editor's dialog, the wizard page, offline configurations,
 * automatic assignment and the controller parameter helper, then read the bag back through Stored
 * to see what was written. Dispose puts the error stream back because one test redirects it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.FlexRay;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class FlexRayTests : IDisposable
    {
        /// <summary>
        /// Every FlexRay setting in the device's property bag is keyed by this prefix plus a
        /// setting name, e.g. "FlexRayInterface_ChannelIndex".
        /// </summary>
        private const string Prefix = "FlexRayInterface_";
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly PmFlexRayInterfaceSelection selection;
        /// <summary>
        /// Captured before any test runs so that Dispose can restore it after the CC parameter test
        /// sends error output into a StringWriter.
        /// </summary>
        private readonly TextWriter standardError = Console.Error;

        public FlexRayTests()
        {
            // Flags and the channel index start at 0, so a test that asserts a 1 sees a value the
            // selection code wrote.
            foreach (string name in new[] { "AutomaticAssignment", "OfflineConfiguration", "ChannelIndex", "InterfaceSupportsUserID" })
            {
                Device.Properties[Prefix + name] = 0;
            }
            foreach (string name in new[] { "InterfaceName", "InterfaceSerialNumber", "InterfaceUserID" })
            {
                Device.Properties[Prefix + name] = "";
            }
            Device.Properties["TlLastUsedIfSearchExt"] = "";
            // The stored selection is written before the controller rows exist; it matches the
            // fourth row, which the editor test expects to find checked.
            Select("Vendor B", "FR-Box", "200", 2);
            Device.FlexRayVendors = new[] { "Vendor A", "Vendor B" };
            // Each row gives vendor, interface name, serial number, user identifier and controller
            // index, followed by one more value. The two FR-Box rows share serial "200", so they
            // form one interface with controllers 1 and 2.
            Device.FlexRayControllers = new object[]
            {
                new object[] { "Vendor A", "FR-Card", "100", "", 1, 0 },
                new object[] { "Vendor A", "FR-Card", "100", "", 2, 0 },
                new object[] { "Vendor B", "FR-Box", "200", "box-1", 1, 1 },
                new object[] { "Vendor B", "FR-Box", "200", "box-1", 2, 1 },
            };
            // Properties and lists must be in place here, since the selection built on the next
            // line reads them from the created platform.
            platform.Create(new PlatformFeatureManager(), null);
            selection = new PmFlexRayInterfaceSelection(platform);
        }

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
        }

        /// <summary>
        /// Writes the four keys that name a stored controller and leaves AutomaticAssignment and
        /// OfflineConfiguration as they are.
        /// </summary>
        private void Select(string vendor, string name, string serial, int index)
        {
            Device.Properties[Prefix + "VendorName"] = vendor;
            Device.Properties[Prefix + "InterfaceName"] = name;
            Device.Properties[Prefix + "InterfaceSerialNumber"] = serial;
            Device.Properties[Prefix + "ChannelIndex"] = index;
        }

        /// <summary>
        /// Reads the prefixed properties in the order given, so one assertion can compare them all;
        /// right after construction, Stored("VendorName", "ChannelIndex") gives { "Vendor B", 2 }.
        /// </summary>
        private object[] Stored(params string[] names) => names.Select(name => Device.Properties[Prefix + name]).ToArray();

        [Fact]
        public void Editor_ShowsVendorsInterfacesAndControllersOfTheDevice_AndWritesTheCheckedController()
        {
            object[] shown = null;
            object checkedBefore = null;
            // The handler runs while the dialog is shown. It records every node's tag and the node
            // checked on entry, then checks the first controller node, Vendor A, FR-Card,
            // Controller 1. The returned action is called once the editor has returned.
            Action check = Bus.WhenShown<FlexRayInterfaceSelectionDialog>(dialog =>
            {
                DataGridTreeView tree = Bus.Find<DataGridTreeView>(dialog).Single();
                shown = Bus.All(tree.Nodes).Select(n => n.Tag).ToArray();
                checkedBefore = tree.CheckedNode.Tag;
                Bus.All(tree.Nodes).First(n => n.Tag is PmFlexRayController).Checked = true;
            });

            // The editor hands back the same selection object, so the user's choice shows only in
            // the device properties.
            Assert.Same(selection, new FlexRayInterfaceSelectionTypeEditor().EditValue(new Bus.GridContext(platform), null, selection));
            check();

            // Offline configuration nodes are filtered out, leaving vendors, interfaces and
            // controllers in tree order, each controller named by vendor, interface and index.
            Assert.Equal(new[] { "Vendor A", "FR-Card", "Vendor A, FR-Card, Controller 1", "Vendor A, FR-Card, Controller 2", "Vendor B", "FR-Box", "Vendor B, FR-Box, Controller 1", "Vendor B, FR-Box, Controller 2" },
                shown.Where(tag => !(tag is PmFlexRayOfflineConfiguration)).Select(tag => tag.ToString()));
            // The stored selection was checked.
            Assert.Equal("Vendor B, FR-Box, Controller 2", checkedBefore.ToString());
            // Checking the first controller wrote that row: serial "100" and channel 1, with both
            // flags cleared.
            Assert.Equal(new object[] { "Vendor A", "FR-Card", "100", 1, 0, 0 },
                Stored("VendorName", "InterfaceName", "InterfaceSerialNumber", "ChannelIndex", "AutomaticAssignment", "OfflineConfiguration"));
            Assert.Equal("Vendor A, FR-Card, Controller 1", selection.ToString());
            // A stored false reads back false.
            Assert.False(selection.GetInterfaceSupportsUserIdProperty());
        }

        [Fact]
        public void WizardPage_WritesTheOfflineConfigurationOfAVendor()
        {
            // Fills the vendor collections from the device before the offline configuration of
            // Vendor B is looked up.
            selection.UpdateCollections();
            PmFlexRayOfflineConfiguration offline = selection.Vendors.ItemInternal("Vendor B").OfflineConfiguration;
            offline.UserIdentifier = "box-7";
            offline.ControllerIndex = 3;

            // The page's tree is searched after PaneEntered; once the offline node is checked, the
            // page allows moving on.
            using (FlexRayInterfaceSelectionWizardPage page = new FlexRayInterfaceSelectionWizardPage(selection))
            {
                page.PaneEntered();
                Bus.All(Bus.Find<DataGridTreeView>(page).Single().Nodes).Single(n => n.Tag == offline).Checked = true;
                Assert.True(page.IsSwitchToNextPageAllowed);
            }

            // An offline choice keeps the vendor, clears interface name and serial, stores user
            // identifier and controller index as given, and sets OfflineConfiguration to 1.
            Assert.Equal(new object[] { "Vendor B", "", "", "box-7", 3, 1, 0 },
                Stored("VendorName", "InterfaceName", "InterfaceSerialNumber", "InterfaceUserID", "ChannelIndex", "OfflineConfiguration", "AutomaticAssignment"));
            // The last-used search text is the vendor and the user identifier, each in single
            // quotes, joined with nothing between them.
            Assert.Equal("'Vendor B''box-7'", Device.Properties["TlLastUsedIfSearchExt"]);
        }

        [Fact]
        public void OfflineConfiguration_RangeChecks_ClampInteractively_AndRefuseUnderAutomation()
        {
            selection.UpdateCollections();
            PmFlexRayOfflineConfiguration offline = selection.Vendors.ItemInternal("Vendor A").OfflineConfiguration;

            // The user identifier is trimmed and then cut: 130 'x' characters between spaces
            // become 123, and channel 0 is raised to 1.
            offline.Select("  " + new string('x', 130) + "  ", 0);
            Assert.Equal(new object[] { new string('x', 123), 1 }, Stored("InterfaceUserID", "ChannelIndex"));
            // Channel 120 is lowered to 99, so interactive selection keeps the index within 1..99.
            offline.Select("box-9", 120);
            Assert.Equal(new object[] { "box-9", 99 }, Stored("InterfaceUserID", "ChannelIndex"));

            // Through the automation interface the same limits throw instead of clamping: index
            // 100, a blank identifier and 124 characters each fail.
            IPmFlexRayOfflineConfiguration automation = offline;
            Assert.Throws<ArgumentException>(() => automation.Select("box-1", 100));
            Assert.Throws<ArgumentException>(() => automation.Select("   ", 5));
            Assert.Throws<ArgumentException>(() => automation.Select(new string('x', 124), 5));
            // A refused call writes nothing, so the values from the last interactive selection
            // remain.
            Assert.Equal(new object[] { "box-9", 99 }, Stored("InterfaceUserID", "ChannelIndex"));
            automation.Select("box-2", 99);
            Assert.Equal(new object[] { "box-2", 99 }, Stored("InterfaceUserID", "ChannelIndex"));
        }

        [Fact]
        public void AutomaticAssignment_IsWritten_AndCannotBeSwitchedOffByAutomation()
        {
            IPmFlexRayInterfaceSelection automation = selection;
            // The automation setter writes 1 into the device property, and the selection reads it
            // back.
            automation.AutomaticAssignment = true;
            Assert.Equal(1, Device.Properties[Prefix + "AutomaticAssignment"]);
            Assert.True(selection.AutomaticAssignment);

            // Switched off only by selecting a controller or an offline configuration.
            selection.AutomaticAssignment = false;
            // The plain setter ignores false, while the automation setter rejects it with an
            // exception.
            Assert.True(selection.AutomaticAssignment);
            Assert.Throws<ArgumentException>(() => automation.AutomaticAssignment = false);

            // The third controller is Vendor B's FR-Box Controller 1; selecting it clears the
            // flag.
            selection.UpdateCollections();
            ((PmFlexRayController)selection.AvailableControllers[2]).Select();
            Assert.False(automation.AutomaticAssignment);
        }

        [Fact]
        public void SelectedController_ForAStoredControllerNoLongerThere_FallsBackToTheFirst_NamedByItsOwnVendor()
        {
            // No controller row has Vendor X, so the stored choice cannot be matched.
            Select("Vendor X", "Gone", "999", 1);
            selection.UpdateCollections();
            // The fallback is the first controller row, and its name comes from that row's vendor,
            // not from the stored "Vendor X".
            Assert.Equal("Vendor A, FR-Card, Controller 1", selection.SelectedController.Controller.ToString());

            // Controllers the device no longer reports are removed, and so is an interface left without any.
            Device.FlexRayControllers = Device.FlexRayControllers.Take(3).ToArray();
            // Take(3) drops the fourth row, leaving 3 controllers; the following Take(2) drops
            // Vendor B's last row, leaving only Vendor A's two.
            selection.UpdateCollections();
            Assert.Equal(3, selection.AvailableControllers.Count);
            Device.FlexRayControllers = Device.FlexRayControllers.Take(2).ToArray();
            selection.UpdateCollections();
            Assert.Empty(selection.Vendors.ItemInternal("Vendor B").AvailableInterfaces);
        }

        [Fact]
        public void CCParameters_AreSetAndRead_AndADeviceErrorReachesTheMessages()
        {
            // Parameters set through the helper are listed back as name and value, in the order
            // they were set.
            DeviceCallHelperBase helper = new DeviceCallHelperBase(platform);
            helper.SetCCParameter("gdCycle", "5000");
            helper.SetCCParameter("gdMacrotick", "1");
            helper.GetCCParameterList(out List<ParameterListEntry> parameters);
            Assert.Equal(new[] { "gdCycle=5000", "gdMacrotick=1" }, parameters.Select(p => p.Name + "=" + p.Value));

            // From here until Dispose, error output goes into this writer.
            StringWriter messages = new StringWriter();
            Console.SetError(messages);
            // Makes the device fail GetCCParameters with this message; the helper then returns an
            // empty list and writes the message to the error stream.
            Device.ReportAt("GetCCParameters", true, "No FlexRay controller.");
            helper.GetCCParameterList(out parameters);
            Assert.Empty(parameters);
            Assert.Contains("No FlexRay controller.", messages.ToString());
        }
    }
}
