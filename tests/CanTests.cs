/*
 * Drives the CAN platform objects through their WinForms pages, dialogs and property-grid type
 * editors, and checks each outcome in the device properties, channel rows and command log of a
 * StandInPlatform. Each test plays the user in code: Bus.WhenShown arms an action for the next
 * dialog of a type before the code that opens it runs, and the test calls the returned check once
 * that code has returned. Drop-down editors get an EditorService that runs the user action on the
 * list instead of dropping it down. Rule tests call the static PmCANSettings helpers directly with
 * register values whose timing is traced below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Common.ServiceProvider;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.Common.WindowServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from the device the
    /// constructor sets up; ServiceProvider.Instance is static and outlives the instance, which is
    /// why the bit-timing tests undo their registration in a finally.
    /// </summary>
    public class CanTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        /// <summary>
        /// Error output written during a test goes into this writer instead of the console; Dispose
        /// puts the saved writer back.
        /// </summary>
        private readonly StringWriter messages = new StringWriter();
        private readonly TextWriter standardError = Console.Error;

        public CanTests()
        {
            // Redirected before Create so that messages written while the platform is created are
            // captured too.
            Console.SetError(messages);
            platform.Create(new PlatformFeatureManager(), null);
            // The device's CAN hardware: two vendors, a torneTec interface with two channels and a
            // Vector interface that can hold a user identifier.
            Device.CanVendors.AddRange(new[] { "torneTec", "Vector Informatik" });
            // Going by the assertions below, each row holds vendor, interface name, channel
            // number, serial number, a user-identifier support flag and the user identifier; row
            // 2, the Vector channel, is the one whose column 5 the flash test changes.
            Device.CanChannels.Add(new object[] { "torneTec", "DCI-CAN1", 1, "1001", 0, "" });
            Device.CanChannels.Add(new object[] { "torneTec", "DCI-CAN1", 2, "1001", 0, "" });
            Device.CanChannels.Add(new object[] { "Vector Informatik", "VN1630", 1, "2002", 1, "" });
            // Automatic assignment starts on, and BTR0 0x47 with BTR1 0x14 at 16 MHz is 125
            // kBit/s: BRP 8 and a bit of 1 + 5 + 2 = 8 time quanta give 16000000 / (2 × 8 × 8) =
            // 125000.
            var properties = new Dictionary<string, object>
            {
                { "CANInterface_AutomaticAssignment", 1 }, { "CANInterface_OfflineConfiguration", 0 },
                { "CANInterface_VendorName", "" }, { "CANInterface_InterfaceName", "" }, { "CANInterface_ChannelIndex", 0 },
                { "CANInterface_InterfaceSerialNumber", "" }, { "CANInterface_InterfaceUserID", "" },
                { "CANInterface_InterfaceSupportsUserID", 0 }, { "CANInterface_SearchAttributes_IpAddresses", new string[0] },
                { "CANSettings_BTR0", 0x47 }, { "CANSettings_BTR1", 0x14 }, { "CANSettings_ClockFrequency", 16000000 },
                { "CANSettings_FdEnabled", 0 }, { "CANSettings_FdSamples", 1 }, { "CANSettings_FdPrescaler", 1 },
                { "CANSettings_FdBitTimeSegment1", 5 }, { "CANSettings_FdBitTimeSegment2", 2 },
                { "CANSettings_FdSynchronizationJumpWidth", 1 },
                { "DAQSettings_IntelFormat", DAQIntelByteOrder.Intel }, { "DAQSettings_MotorolaFormat", DAQMotorolaByteOrder.Motorola },
            };
            foreach (var property in properties)
            {
                Device.Properties[property.Key] = property.Value;
            }
        }

        /// <summary>
        /// The platform's internal interfaces are the StandInDevice whose Properties, CanVendors,
        /// CanChannels and Commands the tests set up and inspect; the cast throws if Create put
        /// another type there.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches the whole subtree; Single makes a missing or doubled name fail the test at
            // once rather than return a wrong control.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Walks one level per path entry, matching the text of each node's first cell, and returns
        /// the last node reached; ("torneTec", "DCI-CAN1", "CAN 2") goes vendor, interface,
        /// channel. An empty path returns null.
        /// </summary>
        private static DataGridTreeViewNode Node(DataGridTreeView tree, params string[] path)
        {
            DataGridTreeViewNodeCollection nodes = tree.Nodes;
            DataGridTreeViewNode node = null;
            foreach (string text in path)
            {
                node = nodes.Single(n => (string)n.Cells[0].Value == text);
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Gives a type editor only an Instance; every other member is empty, so an editor asking
        /// for a property descriptor or a service gets null.
        /// </summary>
        private sealed class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        /// <summary>The grid's drop-down service: the action plays the user on the dropped-down control.</summary>
        private sealed class EditorService : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// Runs in place of the drop-down, on the very control the editor would show, so it can
            /// pick an item and confirm it before DropDownControl returns.
            /// </summary>
            private readonly Action<Control> user;

            public EditorService(Action<Control> user) { this.user = user; }

            /// <summary>
            /// Serves only the editor service, which is this object; any other request gets null.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            /// <summary>
            /// The drop-down is never opened, so closing it has nothing to do.
            /// </summary>
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { user(control); }
            /// <summary>
            /// A dialog opened by an editor through this service is shown modally as usual.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => dialog.ShowDialog();
        }

        private sealed class OwnerWindow : IOwnerWindowProvider
        {
            /// <summary>
            /// A zero handle gives the bit-timing dialogs no owner window.
            /// </summary>
            public IntPtr GetDefaultOwnerWindowHandle() => IntPtr.Zero;
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Invokes a protected handler such as OnKeyDown by reflection, since the list is never
            // on screen to receive keys; the method must take exactly the runtime type of e,
            // otherwise GetMethod returns null and the call throws.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        [Fact]
        public void InterfaceSelection_WizardPageShowsTheDevicesChannels_AndWritesTheCheckedChannel()
        {
            var selection = new PmCANInterfaceSelection(platform);
            using (var page = new DSCANInterfaceSelectionWizardPage(selection))
            {
                // PaneEntered fills the tree from the device's vendors and channel rows.
                page.PaneEntered();
                var tree = Find<DataGridTreeView>(page, "interfaceSelectionTree");
                Assert.Equal(new[] { "torneTec", "Vector Informatik" }, tree.Nodes.Select(n => (string)n.Cells[0].Value));
                // Each vendor lists a "none selected" entry ahead of its interfaces, and an
                // interface shows its serial number in column 1.
                Assert.Equal(new[] { "none selected", "DCI-CAN1" }, Node(tree, "torneTec").Nodes.Select(n => (string)n.Cells[0].Value));
                Assert.Equal("1001", Node(tree, "torneTec", "DCI-CAN1").Cells[1].Value);
                Assert.Equal(new[] { "CAN 1", "CAN 2" }, Node(tree, "torneTec", "DCI-CAN1").Nodes.Select(n => (string)n.Cells[0].Value));

                // Automatic assignment is switched off before a channel is checked, as in every
                // test here that picks a channel.
                Find<CheckBox>(page, "autoAssignCheckBox").Checked = false;
                Node(tree, "torneTec", "DCI-CAN1", "CAN 2").Checked = true;
                Assert.True(page.IsSwitchToNextPageAllowed);
                // Unchecking the channel again leaves no selection.
                Node(tree, "torneTec", "DCI-CAN1", "CAN 2").Checked = false;
                Assert.False(page.GetSelectedChannel(out CANSelectedChannelIdentity none));
            }

            // Read after the page is disposed: the device holds CAN 2 of DCI-CAN1 even though the
            // channel was unchecked again before.
            Assert.Equal("DCI-CAN1", Device.Properties["CANInterface_InterfaceName"]);
            Assert.Equal(2, Device.Properties["CANInterface_ChannelIndex"]);
            Assert.Equal("torneTec, DCI-CAN1, CAN 2", selection.ToString());
        }
        [Fact]
        public void InterfaceSelection_DialogFromTheGridEditor_WritesTheChosenChannel()
        {
            var selection = new PmCANInterfaceSelection(platform);
            // Armed before EditValue, which shows the dialog modally; the action confirms with OK
            // after choosing the Vector channel.
            Action check = Bus.WhenShown<DSCANInterfaceSelectionDialog>(dialog =>
            {
                Find<CheckBox>(dialog, "autoAssignCheckBox").Checked = false;
                Node(Find<DataGridTreeView>(dialog, "interfaceSelectionTree"), "Vector Informatik", "VN1630", "CAN 1").Checked = true;
                Find<Button>(dialog, "m_OKButton").PerformClick();
            });

            // No service provider is passed, so the editor opens its dialog on its own; Instance
            // carries the platform.
            object result = new DSCANInterfaceSelectionTypeEditor().EditValue(new Context { Instance = platform }, null, selection);
            check();

            // The editor hands back the same selection object, now naming the chosen channel, and
            // the device has been asked to update its interface view.
            Assert.Same(selection, result);
            Assert.Equal("Vector Informatik, VN1630, CAN 1", selection.ToString());
            Assert.Contains("CANPlatformBase_UpdateCANInterfaceView", Device.Commands);
        }

        [Fact]
        public void InterfaceSelection_OfflineConfigurationAsksForTheUserIdentifier_AndIsWritten()
        {
            var selection = new PmCANInterfaceSelection(platform);
            using (var control = new DSCANInterfaceSelectionControl())
            {
                control.BuildTree(selection);
                var tree = Find<DataGridTreeView>(control, "interfaceSelectionTree");
                Find<CheckBox>(control, "autoAssignCheckBox").Checked = false;
                // Checking "none selected" with automatic assignment off opens the offline
                // settings dialog, so the action is armed before the check.
                Action check = Bus.WhenShown<OfflineConfigurationSettingsDialog>(dialog =>
                {
                    // The padded identifier comes back trimmed in ToString below, and channel
                    // index 3 shows as CAN 3.
                    Find<TextBox>(dialog, "m_UserIDEditBox").Text = " Bench ";
                    Find<TextBox>(dialog, "m_ChannelIndexEditBox").Text = "3";
                    Find<Button>(dialog, "m_OKButton").PerformClick();
                });
                Node(tree, "torneTec", "none selected").Checked = true;
                check();

                Assert.True(control.GetSelectedChannel(out CANSelectedChannelIdentity selected));
                // The control's selection is written through the selection object; the assertions
                // after the block read what reached the device.
                Assert.True(selection.WriteSelectedChannel(selected));
            }

            Assert.Equal("none selected (torneTec, Bench, CAN 3)", selection.ToString());
            Assert.Equal(1, Device.Properties["CANInterface_OfflineConfiguration"]);
        }

        [Fact]
        public void InterfaceSelection_ACancelledOfflineCheckLeavesTheTreeWithoutCheck()
        {
            // The device starts in offline configuration for torneTec with automatic assignment
            // off, so the offline dialog comes up while the tree is built, and cancelling it must
            // leave no checked channel.
            Device.Properties["CANInterface_AutomaticAssignment"] = 0;
            Device.Properties["CANInterface_OfflineConfiguration"] = 1;
            Device.Properties["CANInterface_VendorName"] = "torneTec";
            var selection = new PmCANInterfaceSelection(platform);
            using (var control = new DSCANInterfaceSelectionControl())
            {
                // Armed before BuildTree because the dialog opens inside that call.
                Action check = Bus.WhenShown<OfflineConfigurationSettingsDialog>(dialog => Find<Button>(dialog, "m_CancelButton").PerformClick());
                control.BuildTree(selection);
                check();

                Assert.False(control.GetSelectedChannel(out CANSelectedChannelIdentity selected));
            }
        }

        [Fact]
        public void InterfaceSelection_AutomaticAssignment_OffThroughAutomationSelectsTheFirstChannel()
        {
            // Used through the automation interface, as a script would use it.
            IPmCANInterfaceSelection selection = new PmCANInterfaceSelection(platform);
            Assert.True(selection.AutomaticAssignment);
            Assert.Equal("Auto Assignment of Interfaces Enabled", selection.ToString());

            selection.AutomaticAssignment = false;

            Assert.False(selection.AutomaticAssignment);
            // Switching off picks the first channel row, torneTec DCI-CAN1 CAN 1, and all three
            // device rows are offered.
            Assert.Equal("torneTec, DCI-CAN1, CAN 1", selection.ToString());
            Assert.Equal(3, selection.AvailableChannels.Count);

            // Without any channel of real hardware the assignment stays automatic.
            Device.Properties["CANInterface_AutomaticAssignment"] = 1;
            Device.Properties["CANInterface_VendorName"] = "";
            Device.CanChannels.Clear();
            // A single row named Virtual with no serial number replaces the three rows.
            Device.CanChannels.Add(new object[] { "torneTec", "Virtual", 1, "", 0, "" });
            // The refusal surfaces as a COMException and leaves the property as it was.
            Assert.Throws<COMException>(() => selection.AutomaticAssignment = false);
            Assert.True(selection.AutomaticAssignment);
        }
        [Fact]
        public void UserIdentifier_AssignedThroughItsDialog_ReachesTheDevice()
        {
            var selection = new PmCANInterfaceSelection(platform);
            using (var control = new DSCANInterfaceSelectionControl())
            {
                control.BuildTree(selection);
                var tree = Find<DataGridTreeView>(control, "interfaceSelectionTree");
                Find<CheckBox>(control, "autoAssignCheckBox").Checked = false;
                // The Vector interface is the one row whose support flag is 1.
                DataGridTreeViewNode vector = Node(tree, "Vector Informatik", "VN1630");
                vector.Parent.Expand();
                // The interface row is made current before the flash button is pressed, and the
                // assertions expect this interface to receive the identifier.
                tree.CurrentCell = vector.Cells[0];
                Action check = Bus.WhenShown<DSCANFlashUserIdentifierDialog>(dialog =>
                {
                    Find<TextBox>(dialog, "m_UserIDEditBox").Text = "Bench 7";
                    Find<Button>(dialog, "m_FlashButton").PerformClick();
                });

                // The flash dialog opens from this click, so its action was armed just before.
                Find<Button>(control, "flashButton").PerformClick();
                check();

                Assert.Equal("Bench 7", vector.Cells[0].Value);
            }

            // The device logs the command with its argument and stores the identifier in column 5
            // of the Vector row, and the selection object, which finds interfaces by serial
            // number, reports it too.
            Assert.Contains("CANPlatformBase_FlashUserID Bench 7", Device.Commands);
            Assert.Equal("Bench 7", Device.CanChannels[2][5]);
            Assert.Equal("Bench 7", selection.GetVendor("Vector Informatik").GetInterface("2002").UserIdentifier);
            // An interface without user identifiers refuses one.
            Assert.Throws<COMException>(() => selection.GetVendor("torneTec").GetInterface("1001").UserIdentifier = "X");
        }
        [Fact]
        public void CanSettings_BaudRateFromTheDropDown_SamplesAndBTRsThroughTheBTRDialog()
        {
            var settings = new PmCANSettings(platform);
            // The grid text is the rate in kBit/s without unit: 125000 gives "125".
            Assert.Equal("125", settings.BaudRateForPropertyGrid);
            object preselected = null;
            var service = new EditorService(control =>
            {
                var list = (ListBox)control;
                // Records what the list offers preselected before changing it.
                preselected = list.SelectedItem;
                list.SelectedIndex = list.Items.IndexOf("500 kBit/s");
                // Enter on the list confirms the choice.
                Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            });
            // No context is passed; the editor takes only the service provider for its drop-down.
            settings.BaudRateForPropertyGrid = (string)new DSCANBaudRateSelectionTypeEditor().EditValue(null, service, settings.BaudRateForPropertyGrid);

            Assert.Equal("125 kBit/s", preselected);
            Assert.Equal(500000, settings.BaudRate);
            // Only BTR0 changes: 0x41 keeps SJW 2 and sets BRP 2, so 16000000 / (2 × 2 × 8) =
            // 500000, with BTR1 0x14 as before.
            Assert.Equal(new object[] { 0x41, 0x14 }, new[] { Device.Properties["CANSettings_BTR0"], Device.Properties["CANSettings_BTR1"] });
            settings.Samples = CANSampleCount.Three;
            // Three samples set bit 7 of BTR1, 0x14 | 0x80 = 0x94, and leave the rate alone.
            Assert.Equal(0x94, Device.Properties["CANSettings_BTR1"]);
            Assert.Equal(500000, settings.BaudRate);

            object samplesShown = null;
            Action check = Bus.WhenShown<DSCANSettingsBTRDialog>(dialog =>
            {
                Find<CheckBox>(dialog, "m_AdvancedSettingsCheckBox").Checked = true;
                // BTR0 0x43 is BRP 4 with SJW 2; BTR1 0x14 clears the sample bit again, so the
                // samples box read after it shows 1.
                Find<TextBox>(dialog, "m_BTR0TextBox").Text = "43";
                Find<TextBox>(dialog, "m_BTR1TextBox").Text = "14";
                samplesShown = Find<ComboBox>(dialog, "m_SamplesComboBox").SelectedItem;
                Find<Button>(dialog, "m_OKButton").PerformClick();
            });
            // With null context and provider the editor shows the BTR dialog itself and returns
            // the new register pair.
            var btrs = (BTRPropertiesData)new DSCANSettingsBTRTypeEditor().EditValue(null, null, settings.BTRsForPropertyGrid);
            check();

            Assert.Equal(1, samplesShown);
            Assert.Equal("0x43, 0x14", btrs.ToString());
            // BRP 4 gives 16000000 / (2 × 4 × 8) = 250000, and the sample point is (1 + 5) / 8 =
            // 75 %.
            Assert.Equal(250000, settings.BaudRate);
            Assert.Equal(CANSampleCount.One, settings.Samples);
            Assert.Equal(new[] { 4, 5, 2, 2, 8, 75 }, new[] { settings.Prescaler, settings.BitTimeSegment1, settings.BitTimeSegment2,
                settings.SynchronizationJumpWidth, settings.NominalBitTime, settings.SamplePoint });
        }

        [Fact]
        public void CanSettings_BTRDialog_ThePickedRowIsShownInTheFieldsAndWritten()
        {
            var settings = new PmCANSettings(platform);
            var picked = new BTRData();
            string shown = null;
            Action check = Bus.WhenShown<DSCANSettingsBTRDialog>(dialog =>
            {
                Find<CheckBox>(dialog, "m_AdvancedSettingsCheckBox").Checked = true;
                var baudrate = Find<ComboBox>(dialog, "m_BaudrateComboBox");
                baudrate.SelectedIndex = baudrate.Items.IndexOf("250 kBit/s");
                var table = Find<DataGridView>(dialog, "m_PossibleSettingsDataGridView");
                var btr0 = Find<TextBox>(dialog, "m_BTR0TextBox");
                // Row 1 and then the last row are picked; the last one picked is what OK writes.
                foreach (int row in new[] { 1, table.Rows.Count - 1 })
                {
                    table.CurrentCell = table.Rows[row].Cells[0];
                    picked = (BTRData)table.Rows[row].Tag;
                    // Focus enters the BTR0 field to read it and then leaves for BTR1, as a user
                    // tabbing through the fields would.
                    dialog.ActiveControl = btr0;
                    shown = btr0.Text;
                    dialog.ActiveControl = Find<TextBox>(dialog, "m_BTR1TextBox");
                }
                Find<Button>(dialog, "m_OKButton").PerformClick();
            });
            new DSCANSettingsBTRTypeEditor().EditValue(null, null, settings.BTRsForPropertyGrid);
            check();

            // The field shows the register as hex digits without a prefix.
            Assert.Equal(string.Format("{0:X}", picked.BTR0), shown);
            Assert.Equal(new object[] { picked.BTR0, picked.BTR1 }, new[] { Device.Properties["CANSettings_BTR0"], Device.Properties["CANSettings_BTR1"] });
        }

        [Fact]
        public void BTRRules_RegistersGiveTheTiming_AndInvalidPairsOrAConnectedDeviceAreRefused()
        {
            // BTR0 bits 7-6 hold SJW - 1 and bits 5-0 BRP - 1; BTR1 bit 7 is SAM, bits 6-4 TSEG2 -
            // 1 and bits 3-0 TSEG1 - 1. So 0x40, 0x14 give SJW 2, BRP 1, TSEG1 5, TSEG2 2, a bit
            // of 1 + 5 + 2 = 8 tq, 16000000 / (2 × 1 × 8) = 1000000 and a sample point of 6 / 8 =
            // 75 %.
            BTRData data = PmCANSettings.GetBTRData(0x40, 0x14);
            Assert.Equal(new[] { 2, 1, 0, 5, 2, 8, 1000000, 75 }, new[] { data.SJW, data.BRP, data.SAM, data.TSEG1, data.TSEG2, data.NominalBitTime, data.BaudRate, data.SamplePoint });
            Assert.True(data.IsValid);
            // TSEG2 of 1, a bit time under 8 tq and an SJW longer than TSEG2 are invalid.
            Assert.False(PmCANSettings.GetBTRData(0x40, 0x04).IsValid);
            Assert.False(PmCANSettings.GetBTRData(0x00, 0x11).IsValid);
            Assert.False(PmCANSettings.GetBTRData(0xC0, 0x1F).IsValid);

            // A comma is taken as decimal separator, so 62,5 kBit/s is 62500.
            Assert.Equal(62500, PmCANSettings.BaudRateFromString("62,5 kBit/s"));
            Assert.Equal("33.333 kBit/s", PmCANSettings.BaudRateToString(33333, true));
            int rate = 2000000;
            // A rate over 1 Mbit/s is lowered to 1000000 and reported as corrected.
            Assert.True(PmCANSettings.CorrectBaudRate(ref rate));
            Assert.Equal(1000000, rate);
            var best = new BTRData();
            // The best register pair found for 83333 reports that same rate.
            Assert.True(PmCANSettings.GetBestBTR(83333, CANSampleCount.One, ref best));
            Assert.Equal(83333, best.BaudRate);

            var settings = new PmCANSettings(platform);
            Assert.Throws<ArgumentException>(() => settings.SetBitTimingRegister(0x40, 0x04));
            // BRP has six bits in BTR0, so 64 is the largest prescaler and 65 is refused; neither
            // refused write changes BTR0 from 0x47.
            Assert.Throws<ArgumentException>(() => settings.Prescaler = 65);
            Assert.Equal(0x47, Device.Properties["CANSettings_BTR0"]);
            Device.Properties.Remove("CANSettings_BTR1");
            // Reading the rate needs both registers; with BTR1 gone the read fails as a
            // COMException.
            Assert.Throws<COMException>(() => settings.BaudRate);

            // Once plugged and connected, the device refuses even the valid pair traced at the
            // start of this test.
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            platform.Connect();
            Assert.Throws<COMException>(() => settings.SetBitTimingRegister(0x40, 0x14));
        }
        [Fact]
        public void BitTiming_DialogTurnsClockBaudRateAndSamplesIntoATable_AndWritesTheChosenRow()
        {
            // The owner-window provider goes into the static ServiceProvider.Instance, so the
            // finally replaces it with null whether or not the editor throws.
            ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(new OwnerWindow());
            var settings = new PmCANSettings(platform);
            var rows = new List<BitTimingParameters>();
            Action check = Bus.WhenShown<DSCANSettingsBitTimingParametersDialog>(dialog =>
            {
                var clock = Find<ComboBox>(dialog, "clockFrequencyComboBox");
                clock.SelectedIndex = clock.Items.IndexOf("20 MHz");
                var baudrate = Find<ComboBox>(dialog, "baudrateComboBox");
                baudrate.SelectedIndex = baudrate.Items.IndexOf("500 kBit/s");
                var table = Find<DataGridView>(dialog, "baudrateDataGridView");
                // Every row carries its BitTimingParameters in Tag; all of them are collected
                // before the last row is selected.
                rows.AddRange(table.Rows.Cast<DataGridViewRow>().Select(row => (BitTimingParameters)row.Tag));
                table.Rows[table.Rows.Count - 1].Selected = true;
                Find<CheckBox>(dialog, "fdBaudrateCheckBox").Checked = true;
                var fdBaudrate = Find<ComboBox>(dialog, "fdBaudrateComboBox");
                // FD data rate of 1 Mbit/s at the chosen 20 MHz clock.
                fdBaudrate.SelectedIndex = fdBaudrate.Items.IndexOf("1000 kBit/s");
                Find<Button>(dialog, "m_OKButton").PerformClick();
            });

            try
            {
                Assert.Same(settings, new DSCANSettingsBitTimingParametersTypeEditor().EditValue(null, null, settings));
                check();
            }
            finally
            {
                ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(null);
            }

            Assert.NotEmpty(rows);
            // Every offered row gives 500 kBit/s at 20 MHz, and OK stored the clock and the last
            // row's BRP, TSEG1, TSEG2 and SJW.
            Assert.All(rows, row => Assert.Equal(500000, row.BaudRate));
            Assert.Equal(20000000, settings.ClockFrequency);
            BitTimingParameters chosen = rows.Last();
            Assert.Equal(new[] { chosen.BRP, chosen.TSEG1, chosen.TSEG2, chosen.SJW },
                new[] { settings.Prescaler, settings.BitTimeSegment1, settings.BitTimeSegment2, settings.SynchronizationJumpWidth });
            Assert.True(settings.FdEnabled);
            // The FD rate is recomputed from the stored FD prescaler and segments at 20 MHz and
            // must come to 1000000.
            Assert.Equal(1000000, PmCANSettings.CalculateBaudrate(20000000, settings.FdPrescaler,
                PmCANSettings.CalculateNominalBitTime(settings.FdBitTimeSegment1, settings.FdBitTimeSegment2)));
        }
        [Fact]
        public void BitTiming_TheGridShowsAndSetsTheBaudRateAtTheStoredClock()
        {
            ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(new OwnerWindow());
            var settings = new PmCANSettings(platform);
            Action check = Bus.WhenShown<DSCANSettingsBitTimingParametersDialog>(dialog =>
            {
                var clock = Find<ComboBox>(dialog, "clockFrequencyComboBox");
                // The action sets clock and rate but presses no button; the test then reads what
                // the grid shows.
                clock.SelectedIndex = clock.Items.IndexOf("80 MHz");
                var baudrate = Find<ComboBox>(dialog, "baudrateComboBox");
                baudrate.SelectedIndex = baudrate.Items.IndexOf("500 kBit/s");
            });
            try
            {
                new DSCANSettingsBitTimingParametersTypeEditor().EditValue(null, null, settings);
                check();
            }
            finally
            {
                ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(null);
            }
            // The grid reads the registers at the clock the dialog stored, 80 MHz, and shows 500.
            Assert.Equal("500", settings.BaudRateForPropertyGrid);

            var service = new EditorService(control =>
            {
                var list = (ListBox)control;
                list.SelectedIndex = list.Items.IndexOf("125 kBit/s");
                Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            });
            settings.BaudRateForPropertyGrid = (string)new DSCANBaudRateSelectionTypeEditor().EditValue(null, service, settings.BaudRateForPropertyGrid);
            // The drop-down's 125 kBit/s is set up for 80 MHz as well: 80000000 / (2 × BRP × bit
            // time) must be 125000.
            Assert.Equal(125000, PmCANSettings.CalculateBaudrate(80000000, settings.Prescaler, settings.NominalBitTime));

            // Where the device holds no clock, the registers are read at 16 MHz.
            Device.Properties.Remove("CANSettings_ClockFrequency");
            // The same registers at 16 MHz give 125000 × 16 / 80 = 25000.
            Assert.Equal(25000, settings.BaudRate);
        }
        [Fact]
        public void BitTiming_APlainOKOfTheDialogKeepsTheRegisters()
        {
            ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(new OwnerWindow());
            Device.Properties["CANSettings_ClockFrequency"] = 20000000;
            // 0x44 is BRP 5 with SJW 2 and 0x1C is TSEG1 13 and TSEG2 2, a 16 tq bit: 20000000 /
            // (2 × 5 × 16) = 125000.
            Device.Properties["CANSettings_BTR0"] = 0x44;
            Device.Properties["CANSettings_BTR1"] = 0x1C;
            // The action leaves every field as the dialog opened it.
            Action check = Bus.WhenShown<DSCANSettingsBitTimingParametersDialog>(dialog => { });
            try
            {
                new DSCANSettingsBitTimingParametersTypeEditor().EditValue(null, null, new PmCANSettings(platform));
                check();
            }
            finally
            {
                ServiceProvider.Instance.RegisterService<IOwnerWindowProvider, OwnerWindow>(null);
            }

            // Opening and closing the dialog unchanged writes back the very same registers.
            Assert.Equal(new object[] { 0x44, 0x1C }, new[] { Device.Properties["CANSettings_BTR0"], Device.Properties["CANSettings_BTR1"] });
        }
        [Fact]
        public void BitTiming_LeavingAdvancedModeWithAnEmptyField_KeepsTheChosenRow()
        {
            var settings = new PmCANSettings(platform);
            using (var form = new Form())
            using (var control = new DSCANSettingsBitTimingParametersControl())
            {
                form.Controls.Add(control);
                // The control sits in a shown form so its handles exist while the table is filled
                // and rows are selected.
                form.Show();
                control.InitData(settings);
                var table = Find<DataGridView>(control, "baudrateDataGridView");
                table.ClearSelection();
                table.Rows[0].Selected = true;
                var chosen = (BitTimingParameters)table.Rows[0].Tag;
                var advanced = Find<CheckBox>(control, "baudrateAdvancedCheckBox");

                advanced.Checked = true;
                // An empty prescaler field is left behind as advanced mode is switched off again.
                Find<TextBox>(control, "baudrateAdvancedPrescalerTextBox").Text = "";
                advanced.Checked = false;

                // The row chosen in the table survives, and GetUserSelection takes its prescaler.
                Assert.Equal(chosen, (BitTimingParameters)table.SelectedRows[0].Tag);
                control.GetUserSelection(ref settings);
                Assert.Equal(chosen.BRP, settings.Prescaler);
            }
        }
        [Fact]
        public void BitTimingRules_PossibleAndBestParameters_RegisterRoundTripAndClockTexts()
        {
            var possible = new List<BitTimingParameters>();
            Assert.True(PmCANSettings.CalculatePossibleBitTimingParameters(16000000, 500000, CANSampleCount.Three, ref possible));
            // Each set must give the rate by clock / (2 × BRP × (1 + TSEG1 + TSEG2)) in integer
            // division; three samples set SAM to 1 in all of them.
            Assert.All(possible, p => Assert.Equal(500000, 16000000 / (2 * p.BRP * (1 + p.TSEG1 + p.TSEG2))));
            Assert.All(possible, p => Assert.Equal(1, p.SAM));
            // The best set has the sample point of 75 % and the shortest bit time.
            var best = new BitTimingParameters();
            Assert.True(new PmCANSettings(platform).GetBestBitTimingParameters(16000000, 500000, CANSampleCount.One, ref best));
            // 16000000 / (2 × 2 × 8) = 500000 with a sample point of (1 + 5) / 8 = 75 %.
            Assert.Equal(new[] { 2, 5, 2, 8, 75 }, new[] { best.BRP, best.TSEG1, best.TSEG2, best.NominalBitTime, best.SamplePoint });
            // A rate that no register pair gives at this clock has no parameters.
            Assert.False(PmCANSettings.CalculatePossibleBitTimingParameters(16000000, 2000000, CANSampleCount.One, ref possible));
            Assert.False(new PmCANSettings(platform).GetBestBitTimingParameters(16000000, 2000000, CANSampleCount.One, ref best));

            // CalculateBTR0(2, 8) and CalculateBTR1(1, 5, 2) decode back to SJW 2, BRP 8, SAM 1,
            // TSEG1 5 and TSEG2 2, and 16000000 / (2 × 8 × 8) = 125000; SAM 1 reads as three
            // samples.
            BitTimingParameters fromRegisters = PmCANSettings.GetBitTimingParametersFromBTRs(
                PmCANSettings.CalculateBTR0(2, 8), PmCANSettings.CalculateBTR1(1, 5, 2));
            Assert.Equal(new[] { 2, 8, 1, 5, 2, 125000 }, new[] { fromRegisters.SJW, fromRegisters.BRP, fromRegisters.SAM,
                fromRegisters.TSEG1, fromRegisters.TSEG2, fromRegisters.BaudRate });
            Assert.Equal(CANSampleCount.Three, fromRegisters.SampleCount);

            Assert.Equal("16 MHz", PmCANSettings.ClockFrequincyToString(16000000, true));
            // 24,5 uses the comma as decimal separator; a text without a number gives 0.
            Assert.Equal(24500000, PmCANSettings.ClockFrequincyFromString("24,5 MHz"));
            Assert.Equal(0, PmCANSettings.ClockFrequincyFromString("MHz"));
            // The list runs from the highest rate down; with both flags set it spans 8 Mbit/s to
            // 10 kBit/s.
            List<int> rates = PmCANSettings.GetPredefinedBaudRates(true, true);
            Assert.Equal(rates.OrderByDescending(r => r), rates);
            Assert.Equal(new[] { 8000000, 10000 }, new[] { rates.First(), rates.Last() });
        }
        [Fact]
        public void SearchAttributes_IpAddressesAreAddedEditedAndRemoved_ABadAddressIsRefused()
        {
            var selection = new PmCANInterfaceSelection(platform);
            DSCANSearchAttributesIpAddressList list = selection.InterfaceSearchAttributes.IpAddressesForPropertyGrid;
            var descriptor = new DSCANSearchAttributesIpAddressListDescriptor(list);
            // Reads the device's list afresh on every call, so each assertion sees what was last
            // written.
            Func<string[]> stored = () => (string[])Device.Properties["CANInterface_SearchAttributes_IpAddresses"];

            descriptor.Add();
            Assert.Equal(new[] { "0.0.0.0" }, stored());
            list[0].IpAddress = " 192.168.0.10 ";
            list[0].IpAddress = "192.168.0.300";
            list[0].IpAddress = "fe80::1";
            Assert.Equal(new[] { "192.168.0.10" }, stored());
            descriptor.Add();
            // Removing the first entry leaves the newly added 0.0.0.0.
            descriptor.RemoveAt(0);
            Assert.Equal(new[] { "0.0.0.0" }, stored());
            // The device changes one of two equal addresses; the next grid edit starts from the device's list.
            descriptor.Add();
            Device.Properties["CANInterface_SearchAttributes_IpAddresses"] = new[] { "0.0.0.0", "10.0.0.2" };
            descriptor.Add();
            Assert.Equal(new[] { "0.0.0.0", "10.0.0.2", "0.0.0.0" }, stored());

            // Automation hands in an array; its strings are written and the channels read again.
            IPmCANInterfaceSearchAttributes automation = selection.InterfaceSearchAttributes;
            // Only the string elements are kept; the 5 is dropped.
            automation.IPAddresses = new object[] { "10.0.0.1", 5 };
            Assert.Equal(new[] { "10.0.0.1" }, (string[])automation.IPAddresses);
            Assert.Contains("CANPlatformBase_GetAvailableChannels", Device.Commands);
            // A value that is not an array is refused.
            Assert.Throws<ArgumentException>(() => automation.IPAddresses = 42);

            // Inherited addresses are neither read nor written by automation, nor changed in the grid.
            selection.IpAddressInheritanceEnabled = true;
            Assert.Throws<COMException>(() => automation.IPAddresses);
            descriptor.Add();
            // With inheritance on, the grid's Add leaves the device's list as automation wrote it.
            Assert.Equal(new[] { "10.0.0.1" }, stored());
        }

        [Fact]
        public void DaqByteOrder_IsWrittenToTheDevice_AndAnUndefinedOrderOrAConnectedDeviceIsRefused()
        {
            IPmCANbasedDAQSettings daq = new PmCANbasedDAQSettings(platform);
            // Each setter writes its own device property, and crossing the orders is allowed.
            daq.IntelFormat = DAQIntelByteOrder.Motorola;
            daq.MotorolaFormat = DAQMotorolaByteOrder.Intel;

            Assert.Equal(DAQIntelByteOrder.Motorola, daq.IntelFormat);
            Assert.Equal(DAQMotorolaByteOrder.Intel, Device.Properties["DAQSettings_MotorolaFormat"]);
            // A number outside the enum is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => daq.IntelFormat = (DAQIntelByteOrder)7);

            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            platform.Connect();
            // Once connected, the write throws and the stored order stays as before.
            Assert.Throws<COMException>(() => daq.MotorolaFormat = DAQMotorolaByteOrder.Motorola);
            Assert.Equal(DAQMotorolaByteOrder.Intel, daq.MotorolaFormat);
        }
    }
}
