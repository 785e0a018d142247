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
    public class CanTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly StringWriter messages = new StringWriter();
        private readonly TextWriter standardError = Console.Error;

        public CanTests()
        {
            Console.SetError(messages);
            platform.Create(new PlatformFeatureManager(), null);
            // The device's CAN hardware: two vendors, a torneTec interface with two channels and a
            // Vector interface that can hold a user identifier.
            Device.CanVendors.AddRange(new[] { "torneTec", "Vector Informatik" });
            Device.CanChannels.Add(new object[] { "torneTec", "DCI-CAN1", 1, "1001", 0, "" });
            Device.CanChannels.Add(new object[] { "torneTec", "DCI-CAN1", 2, "1001", 0, "" });
            Device.CanChannels.Add(new object[] { "Vector Informatik", "VN1630", 1, "2002", 1, "" });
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

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            Console.SetError(standardError);
            platform.Dispose();
        }

        /// <summary>Runs the action on the dialog of the type once a modal loop shows it.</summary>
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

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

        private sealed class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        [Fact]
        public void InterfaceSelection_WizardPageShowsTheDevicesChannels_AndWritesTheCheckedChannel()
        {
            var selection = new PmCANInterfaceSelection(platform);
            using (var page = new DSCANInterfaceSelectionWizardPage(selection))
            {
                page.PaneEntered();
                var tree = Find<DataGridTreeView>(page, "interfaceSelectionTree");
                Assert.Equal(new[] { "torneTec", "Vector Informatik" }, tree.Nodes.Select(n => (string)n.Cells[0].Value));
                Assert.Equal(new[] { "none selected", "DCI-CAN1" }, Node(tree, "torneTec").Nodes.Select(n => (string)n.Cells[0].Value));
                Assert.Equal("1001", Node(tree, "torneTec", "DCI-CAN1").Cells[1].Value);
                Assert.Equal(new[] { "CAN 1", "CAN 2" }, Node(tree, "torneTec", "DCI-CAN1").Nodes.Select(n => (string)n.Cells[0].Value));

                Find<CheckBox>(page, "autoAssignCheckBox").Checked = false;
                Node(tree, "torneTec", "DCI-CAN1", "CAN 2").Checked = true;
                Assert.True(page.IsSwitchToNextPageAllowed);
            }

            Assert.Equal("DCI-CAN1", Device.Properties["CANInterface_InterfaceName"]);
            Assert.Equal(2, Device.Properties["CANInterface_ChannelIndex"]);
            Assert.Equal("torneTec, DCI-CAN1, CAN 2", selection.ToString());
        }
        [Fact]
        public void InterfaceSelection_DialogFromTheGridEditor_WritesTheChosenChannel()
        {
            var selection = new PmCANInterfaceSelection(platform);
            WhenShown<DSCANInterfaceSelectionDialog>(dialog =>
            {
                Find<CheckBox>(dialog, "autoAssignCheckBox").Checked = false;
                Node(Find<DataGridTreeView>(dialog, "interfaceSelectionTree"), "Vector Informatik", "VN1630", "CAN 1").Checked = true;
                Find<Button>(dialog, "m_OKButton").PerformClick();
            });

            object result = new DSCANInterfaceSelectionTypeEditor().EditValue(new Context { Instance = platform }, null, selection);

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
                WhenShown<OfflineConfigurationSettingsDialog>(dialog =>
                {
                    Find<TextBox>(dialog, "m_UserIDEditBox").Text = " Bench ";
                    Find<TextBox>(dialog, "m_ChannelIndexEditBox").Text = "3";
                    Find<Button>(dialog, "m_OKButton").PerformClick();
                });
                Node(tree, "torneTec", "none selected").Checked = true;

                Assert.True(control.GetSelectedChannel(out CANSelectedChannelIdentity selected));
                Assert.True(selection.WriteSelectedChannel(selected));
            }

            Assert.Equal("none selected (torneTec, Bench, CAN 3)", selection.ToString());
            Assert.Equal(1, Device.Properties["CANInterface_OfflineConfiguration"]);
        }

        [Fact]
        public void InterfaceSelection_ACancelledOfflineCheckLeavesTheTreeWithoutCheck()
        {
            Device.Properties["CANInterface_AutomaticAssignment"] = 0;
            Device.Properties["CANInterface_OfflineConfiguration"] = 1;
            Device.Properties["CANInterface_VendorName"] = "torneTec";
            var selection = new PmCANInterfaceSelection(platform);
            using (var control = new DSCANInterfaceSelectionControl())
            {
                WhenShown<OfflineConfigurationSettingsDialog>(dialog => Find<Button>(dialog, "m_CancelButton").PerformClick());
                control.BuildTree(selection);

                Assert.False(control.GetSelectedChannel(out CANSelectedChannelIdentity selected));
            }
        }

        [Fact]
        public void InterfaceSelection_AutomaticAssignment_OffThroughAutomationSelectsTheFirstChannel()
        {
            IPmCANInterfaceSelection selection = new PmCANInterfaceSelection(platform);
            Assert.True(selection.AutomaticAssignment);
            Assert.Equal("Auto Assignment of Interfaces Enabled", selection.ToString());

            selection.AutomaticAssignment = false;

            Assert.False(selection.AutomaticAssignment);
            Assert.Equal("torneTec, DCI-CAN1, CAN 1", selection.ToString());
            Assert.Equal(3, selection.AvailableChannels.Count);

            // Without any channel of real hardware the assignment stays automatic.
            Device.Properties["CANInterface_AutomaticAssignment"] = 1;
            Device.Properties["CANInterface_VendorName"] = "";
            Device.CanChannels.Clear();
            Device.CanChannels.Add(new object[] { "torneTec", "Virtual", 1, "", 0, "" });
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
                DataGridTreeViewNode vector = Node(tree, "Vector Informatik", "VN1630");
                vector.Parent.Expand();
                tree.CurrentCell = vector.Cells[0];
                WhenShown<DSCANFlashUserIdentifierDialog>(dialog =>
                {
                    Find<TextBox>(dialog, "m_UserIDEditBox").Text = "Bench 7";
                    Find<Button>(dialog, "m_FlashButton").PerformClick();
                });

                Find<Button>(control, "flashButton").PerformClick();

                Assert.Equal("Bench 7", vector.Cells[0].Value);
            }

            Assert.Contains("CANPlatformBase_FlashUserID Bench 7", Device.Commands);
            Assert.Equal("Bench 7", Device.CanChannels[2][5]);
            Assert.Equal("Bench 7", selection.GetVendor("Vector Informatik").GetInterface("2002").UserIdentifier);
            // An interface without user identifiers refuses one.
            Assert.Throws<COMException>(() => selection.GetVendor("torneTec").GetInterface("1001").UserIdentifier = "X");
        }
    }
}
