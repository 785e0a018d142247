/*
 * Holds Bus, helpers shared by the test classes, and EthernetTests, which checks how
 * NetworkAdapterSelection edits the network adapter and local port stored as properties on the
 * device. The constructor puts loopback and port 5000 on the device before it builds the selection
 * and calls Create. The editor tests open NetworkAdapterSelectionDialog modally through
 * NetworkAdapterSelectionUITypeEditor. WhenShown hooks Application.Idle so the user's steps run
 * inside that modal loop, and its returned check, called after EditValue returns, reports what
 * went wrong. Expected adapter lists come from this machine's IPv4 addresses, so results depend on
 * its adapters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Ethernet;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>What the tests share: the grid's editor context, the dialogs and their controls.</summary>
    internal static class Bus
    {
        /// <summary>The property grid's context of an editor: the selected objects.</summary>
        internal class GridContext : ITypeDescriptorContext
        {
            /// <summary>
            /// Passed to EditValue with the platform as its only selected instance; the remaining
            /// members return neutral values.
            /// </summary>
            public GridContext(params object[] instances) { Instance = instances; }
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) => null;
        }

        /// <summary>Once a modal loop shows a dialog of the type and is idle, runs the user's action on it and,
        /// unless the action closed it, clicks its OK; a dialog still open then is closed, so no modal loop is
        /// left running. The returned check throws what the action threw, or fails if no dialog was shown.</summary>
        internal static Action WhenShown<T>(Action<T> user) where T : Form
        {
            Exception failure = null;
            bool shown = false;
            // Declared before it is assigned, so the handler can unsubscribe itself.
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Idle can fire before the dialog is visible, and other forms may be open; only a
                // visible modal form of type T counts, otherwise the handler waits for the next
                // Idle.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                {
                    return;
                }
                // Unsubscribed first, so an Idle raised while the action pumps messages can't run
                // it a second time.
                Application.Idle -= idle;
                shown = true;
                try
                {
                    user(dialog);
                    if (dialog.DialogResult == DialogResult.None)
                    {
                        (dialog.AcceptButton ?? Find<Button>(dialog).Single(b => b.Name == "m_OKButton")).PerformClick();
                    }
                }
                catch (Exception exception)
                {
                    // Held for the returned check to rethrow on the test's own stack instead of
                    // inside the modal loop.
                    failure = exception;
                }
                // Covers an action that threw before OK was clicked, which leaves the dialog open.
                if (dialog.DialogResult == DialogResult.None)
                {
                    dialog.Close();
                }
            };
            Application.Idle += idle;
            return () =>
            {
                // Unsubscribing again covers the case where no dialog ever appeared.
                Application.Idle -= idle;
                if (failure != null)
                {
                    throw failure;
                }
                Assert.True(shown, typeof(T).Name + " was not shown.");
            };
        }

        /// <summary>
        /// Depth first, with each control before its descendants; derived types of T match as well.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<T> Find<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T found)
                {
                    yield return found;
                }
                foreach (T inner in Find<T>(child))
                {
                    yield return inner;
                }
            }
        }

        internal static System.Collections.Generic.IEnumerable<DataGridTreeViewNode> All(DataGridTreeViewNodeCollection nodes)
        {
            // Flattens the tree at every depth, with each node before its children.
            return nodes.SelectMany(node => new[] { node }.Concat(All(node.Nodes)));
        }
    }

    public class EthernetTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly NetworkAdapterSelection selection;

        public EthernetTests()
        {
            // Configured on loopback. (An adapter this machine lacks would be shown in italics, from a
            // font that Mono can't make once a rotary switch has disposed the default font family.)
            Device.Properties["XCPTLNetwAdapter"] = "127.0.0.1";
            Device.Properties["LocalPort"] = 5000;
            selection = new NetworkAdapterSelection(platform);
            platform.Create(new torneTec.InterfaceDefinitions.PlatformManagement.PlatformFeatureManager(), null);
        }

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose() { platform.Dispose(); }

        private static string[] OwnAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetIPProperties().UnicastAddresses.Cast<UnicastIPAddressInformation>()
                    .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork))
                .Where(a => a != null).Select(a => a.Address.ToString()).ToArray();
        }

        [Fact]
        public void Editor_ListsTheAdaptersOfThisMachine_AndTheChosenOneIsStoredOnTheDevice()
        {
            string[] shown = null;
            // Initialised to a non-null value, so the later Null assertion proves that
            // GetSelectedAdapter returned null, not that the action never ran.
            NetworkAdapter afterUncheck = new NetworkAdapter(selection);
            Action check = Bus.WhenShown<NetworkAdapterSelectionDialog>(dialog =>
            {
                DataGridTreeView tree = Bus.Find<DataGridTreeView>(dialog).Single();
                // Only nodes with a Tag are adapters, and column 1 holds the address.
                shown = Bus.All(tree.Nodes).Where(n => n.Tag != null).Select(n => (string)n.Cells[1].Value).ToArray();
                // Changed behind the dialog, so the final assertion shows that closing with OK
                // writes the dialog's choice.
                Device.Properties["XCPTLNetwAdapter"] = "192.0.2.1";
                DataGridTreeViewNode loopback = Bus.All(tree.Nodes).First(n => "127.0.0.1".Equals(n.Cells[1].Value));
                // Unchecking loopback leaves no adapter selected; checking it again restores the
                // selection before OK.
                loopback.Checked = false;
                afterUncheck = dialog.GetSelectedAdapter();
                loopback.Checked = true;
            });

            NetworkAdapters adapters = selection.AvailableNetworkAdaptersForPropertyGrid;
            // EditValue blocks in the modal dialog until the Idle handler clicks OK, then returns
            // the same collection object it was given.
            Assert.Same(adapters, new NetworkAdapterSelectionUITypeEditor().EditValue(new Bus.GridContext(platform), null, adapters));
            check();

            Assert.Equal(OwnAddresses().OrderBy(a => a), shown.OrderBy(a => a));
            Assert.Null(afterUncheck);
            Assert.Equal("127.0.0.1", Device.Properties["XCPTLNetwAdapter"]);
            // The collection's text is the selected address.
            Assert.Equal("127.0.0.1", adapters.ToString());
        }

        [Fact]
        public void Editor_StoresTheAdapterLeftChecked_WhenAnotherIsCheckedAndTheConfiguredOneUnchecked()
        {
            // Needs a second IPv4 address on this machine; First throws if there is none.
            string other = OwnAddresses().First(a => a != "127.0.0.1");
            Device.Properties["XCPTLNetwAdapter"] = other;
            Action check = Bus.WhenShown<NetworkAdapterSelectionDialog>(dialog =>
            {
                DataGridTreeViewNode[] nodes = Bus.All(Bus.Find<DataGridTreeView>(dialog).Single().Nodes).ToArray();
                // Loopback is checked before the configured adapter is unchecked, so one adapter
                // stays checked, and that is the one stored.
                nodes.First(n => "127.0.0.1".Equals(n.Cells[1].Value)).Checked = true;
                nodes.First(n => other.Equals(n.Cells[1].Value)).Checked = false;
            });

            new NetworkAdapterSelectionUITypeEditor().EditValue(new Bus.GridContext(platform), null, selection.AvailableNetworkAdaptersForPropertyGrid);
            check();
            Assert.Equal("127.0.0.1", Device.Properties["XCPTLNetwAdapter"]);
        }

        [Fact]
        public void WizardPage_StoresTheCheckedAdapterOnTheDevice()
        {
            using (NetworkAdapterSelectionWizardPage page = new NetworkAdapterSelectionWizardPage(selection.AvailableNetworkAdapters))
            {
                // PaneEntered fills the tree, so nodes are looked up only after it.
                page.PaneEntered();
                Device.Properties["XCPTLNetwAdapter"] = "192.0.2.1";
                DataGridTreeView tree = Bus.Find<DataGridTreeView>(page).Single();
                DataGridTreeViewNode loopback = Bus.All(tree.Nodes).First(n => "127.0.0.1".Equals(n.Cells[1].Value));

                // Toggling the node off and on counts as an edit, and the page writes the address
                // to the device right away, with no finish step.
                loopback.Checked = false;
                loopback.Checked = true;
                Assert.True(page.IsSwitchToNextPageAllowed);
                Assert.Equal("127.0.0.1", Device.Properties["XCPTLNetwAdapter"]);
            }
        }

        [Fact]
        public void LocalPort_TheDeviceChecksIt_ClampedInteractively_RefusedUnderAutomation()
        {
            // The device check under this key corrects values: below 1024 becomes 1024, above
            // 65535 becomes 65535, and null means the value is accepted as given.
            Device.Checks[0x02000005] = port => (int)port < 1024 ? 1024 : (int)port > 65535 ? (object)65535 : null;

            // Set interactively, the corrected value is stored: 70000 becomes 65535.
            selection.LocalPort = 70000;
            Assert.Equal(65535, Device.Properties["LocalPort"]);

            selection.LocalPort = 2000;
            Assert.Equal(2000, Device.Properties["LocalPort"]);

            // Through the IPmNetworkAdapterSelection interface, 80 would be corrected to 1024;
            // instead it is refused with an ArgumentException, and the stored port stays 2000.
            Assert.Throws<ArgumentException>(() => ((IPmNetworkAdapterSelection)selection).LocalPort = 80);
            Assert.Equal(2000, selection.LocalPort);
        }
    }
}
