/*
 * Tests the K-Line interface selection that KLineInterfaceSelectionFactory builds over a plain
 * property holder acting as the caller's platform. The constructor lists three channels and stores
 * the torneTec serial "222" channel as selected. It then has the access object read the platform,
 * and the model it exposes is what the tests inspect. Choices made on the model are written back
 * to the holder's SelectedChannel. Tests change the holder's connection fields to see when
 * automatic assignment and channel selection are accepted, and call the update again to see the
 * model follow the platform; refusals through the automation interface surface as COMException.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.KLine;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    public class KLineTests
    {
        /// <summary>The K-Line side of a platform, as a caller hands it in.</summary>
        private class KLinePlatform : IKLinePlatform
        {
            /// <summary>
            /// Written by the selection when a channel or automatic assignment is chosen, and read
            /// by each update.
            /// </summary>
            public KLineSelectedChannelIdentity SelectedChannel { get; set; }
            public KLineChannelIdentity ConnectedChannel { get; set; }
            public KLineChannelIdentity[] AvailableKLineChannels { get; set; }
            public bool IsPlatformConnectedToHardware { get; set; }
            public ConnectionState ConnectionState { get; set; }
        }

        private readonly KLinePlatform platform = new KLinePlatform();
        private readonly IKLineInterfaceSelectionAccess access;
        private readonly PmKLineInterfaceSelection selection;

        public KLineTests()
        {
            // The two torneTec channels differ only by serial number, so they form two interfaces
            // of the same name.
            platform.AvailableKLineChannels = new[]
            {
                Channel("torneTec", "DCI-KLine1", "111", 0),
                Channel("torneTec", "DCI-KLine1", "222", 0),
                Channel("Other", "KL-USB", "9", 2),
            };
            platform.SelectedChannel = new KLineSelectedChannelIdentity { Channel = Channel("torneTec", "DCI-KLine1", "222", 0) };
            access = KLineInterfaceSelectionFactory.CreateKLineInterfaceSelectionInstance(platform);
            // The selection model is read from the platform here; the last test calls this again
            // after changing the platform.
            access.UpdateAvailableChannelsAndCurrentSelection();
            selection = (PmKLineInterfaceSelection)access.KLineInterfaceSelection;
        }

        private static KLineChannelIdentity Channel(string vendor, string name, string serial, int index)
        {
            return new KLineChannelIdentity { VendorName = vendor, InterfaceName = name, InterfaceSerialNumber = serial, ChannelIndex = index };
        }

        /// <summary>
        /// Identifies a channel by vendor, interface serial and controller index, e.g.
        /// "torneTec/222/0".
        /// </summary>
        private static string Name(PmKLineChannel channel)
        {
            return channel.Interface.Vendor.Name + "/" + channel.Interface.SerialNumber + "/" + channel.ControllerIndex;
        }

        [Fact]
        public void Factory_ModelsTheChannelsOfThePlatform_AndTheControlShowsTheSelectedOne()
        {
            Assert.Equal(new[] { "torneTec", "Other" }, selection.Vendors.Cast<PmKLineInterfaceVendor>().Select(v => v.Name));
            Assert.Equal(new[] { "torneTec/111/0", "torneTec/222/0", "Other/9/2" }, selection.AvailableChannels.Select(Name));
            Assert.False(selection.AutomaticAssignment);
            Assert.Equal("torneTec/222/0", Name(selection.SelectedChannel.Channel));
            Assert.True(selection.SelectedChannel.SelectedChannelActive);

            using (KLineInterfaceSelectionControl control = new KLineInterfaceSelectionControl())
            {
                // BuildTree is private; calling it fills the control's tree from the selection
                // without showing the control.
                typeof(KLineInterfaceSelectionControl).GetMethod("BuildTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { selection });
                DataGridTreeView tree = Bus.Find<DataGridTreeView>(control).Single();
                // Each serial gets its own interface node, so "DCI-KLine1" appears twice, and each
                // channel is shown as "K-Line" plus its index.
                Assert.Equal(new[] { "torneTec", "DCI-KLine1", "K-Line 0", "DCI-KLine1", "K-Line 0", "Other", "KL-USB", "K-Line 2" },
                    Bus.All(tree.Nodes).Select(n => n.Cells[0].Value));
                Assert.Equal("torneTec/222/0", Name((PmKLineChannel)tree.CheckedNode.Tag));

                // The user checks another channel; the caller selects it.
                DataGridTreeViewNode other = Bus.All(tree.Nodes).Last();
                other.Checked = true;
                control.NewSelectedChannel.Select();
            }

            // The chosen channel is written to the platform with automatic assignment off.
            Assert.False(platform.SelectedChannel.AutomaticAssignment);
            Assert.Equal(Channel("Other", "KL-USB", "9", 2), platform.SelectedChannel.Channel);
            Assert.Equal("Other/9/2", Name(selection.SelectedChannel.Channel));
        }

        [Fact]
        public void AutomaticAssignment_IsWrittenBack_OnlyWhileDisconnected_AndAutomationCannotDropItWithoutAnActiveChannel()
        {
            // The setter writes the flag straight into the platform's SelectedChannel.
            selection.AutomaticAssignment = true;
            Assert.True(platform.SelectedChannel.AutomaticAssignment);
            // Inactive while the platform is not connected to hardware.
            Assert.False(selection.SelectedChannel.SelectedChannelActive);

            IPmKLineInterfaceSelection automation = selection;
            // Through the automation interface, switching off is refused while the selected
            // channel is inactive. The direct setter is allowed and makes the channel active,
            // after which the automation setter accepts false.
            Assert.Throws<COMException>(() => automation.AutomaticAssignment = false);
            selection.AutomaticAssignment = false;
            Assert.True(selection.SelectedChannel.SelectedChannelActive);
            automation.AutomaticAssignment = false;

            // Once the platform is connected, both switching automatic assignment on and selecting
            // a channel throw.
            platform.ConnectionState = ConnectionState.Connected;
            Assert.Throws<COMException>(() => selection.AutomaticAssignment = true);
            Assert.Throws<COMException>(() => selection.AvailableChannels[0].Select());
        }

        [Fact]
        public void Update_TakesTheConnectedChannel_PrunesGoneInterfaces_AndAnInvalidSelectionRefusesAutomation()
        {
            // Only the serial "111" channel remains, with automatic assignment stored and the
            // platform connected to that channel.
            platform.AvailableKLineChannels = new[] { Channel("torneTec", "DCI-KLine1", "111", 0) };
            platform.SelectedChannel = new KLineSelectedChannelIdentity { AutomaticAssignment = true };
            platform.ConnectionState = ConnectionState.Connected;
            platform.IsPlatformConnectedToHardware = true;
            platform.ConnectedChannel = Channel("torneTec", "DCI-KLine1", "111", 0);
            // The update drops the other interfaces and takes the connected channel as the
            // selected one, active and under automatic assignment.
            access.UpdateAvailableChannelsAndCurrentSelection();

            Assert.Equal(new[] { "torneTec/111/0" }, selection.AvailableChannels.Select(Name));
            Assert.True(selection.AutomaticAssignment);
            Assert.Equal("torneTec/111/0", Name(selection.SelectedChannel.Channel));
            Assert.True(selection.SelectedChannel.SelectedChannelActive);

            // With Valid cleared, a read through the automation interface throws, while the direct
            // getter still answers.
            access.Valid = false;
            Assert.Throws<COMException>(() => ((IPmKLineInterfaceSelection)selection).AutomaticAssignment);
            Assert.True(selection.AutomaticAssignment);
        }
    }
}
