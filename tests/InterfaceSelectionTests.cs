/*
 * Exercises the interface selection data layer through a SelectionRoot fed from a nested
 * dictionary of vendor, interface and channel names, and also checks the hyperlink parser and the
 * one-time notice setting. Each detection on SelectionRoot builds a new tree of objects. Tests
 * therefore check that selections are matched across detections by Equals rather than by
 * reference. Non-public parts are reached through reflection: the parser's static methods, the
 * help display type and the notice setting type. Tests that register a help desk or settings store
 * on the ServiceProvider register null again in a finally block, so the registration does not
 * outlive the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using torneTec.Common.Configuration;
using torneTec.Common.Help;
using torneTec.Common.ServiceProvider;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement.HardwareInterface;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;
using torneTec.PlatformObjects.Controls.UserInfo;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>
    /// A caller's selection data as a bus platform writes it: it detects vendors, interfaces and
    /// channels from the names it is handed, building new objects on every detection.
    /// </summary>
    public class SelectionRoot : InterfaceSelectionRoot
    {
        /// <summary>
        /// Maps vendor name to interface name to channel names; it is read afresh on every
        /// detection.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string[]>> hardware;
        /// <summary>
        /// ChildVendors returns no vendors until the first detection replaces this list.
        /// </summary>
        private IReadOnlyList<InterfaceSelectionVendor> vendors = new List<InterfaceSelectionVendor>();

        public SelectionRoot(Dictionary<string, Dictionary<string, string[]>> hardware)
        {
            this.hardware = hardware;
        }

        public override bool AutomaticAssignment { get; set; }
        public override ProtocolType Protocol => ProtocolType.CAN;
        /// <summary>
        /// Holds one entry per detection with the search attributes it was given; a call without
        /// arguments adds an empty array.
        /// </summary>
        public List<string[]> Detections { get; } = new List<string[]>();
        public Channel SelectedChannel { get; set; }
        public Offline SelectedOffline { get; set; }
        /// <summary>
        /// Holds the user identifier at index 0 and the controller identifier at index 1, as stored
        /// by Offline.Select.
        /// </summary>
        public string[] OfflineSelection { get; set; }

        protected override IReadOnlyList<InterfaceSelectionVendor> ChildVendors => vendors;
        protected override IReadOnlyList<InterfaceSelectionColumn> Columns => new[] { new InterfaceSelectionColumn("Serial", "SerialNumber") };
        protected override bool RemoteInterfacesEnabled => true;
        protected override bool RemoteInterfacesSupported => true;
        protected override InterfaceSelectionChannel SelectedInterfaceChannel => SelectedChannel;
        protected override InterfaceSelectionOfflineConfiguration SelectedOfflineConfiguration => SelectedOffline;

        /// <summary>
        /// Replaces the whole vendor list with new Vendor, Interface and Channel objects, so any
        /// object taken before this call is no longer part of the current tree.
        /// </summary>
        protected override void UpdateAvailableInterfaces(params string[] searchAttributes)
        {
            Detections.Add(searchAttributes);
            vendors = hardware.Select(v => (InterfaceSelectionVendor)new Vendor(this, v.Key, v.Value)).ToList();
        }

        public class Vendor : InterfaceSelectionVendorWithOfflineConfiguration
        {
            private readonly SelectionRoot root;
            private readonly string name;
            private readonly List<InterfaceSelectionInterface> interfaces;

            public Vendor(SelectionRoot root, string name, Dictionary<string, string[]> interfaces)
            {
                this.root = root;
                this.name = name;
                this.interfaces = interfaces.Select(i => (InterfaceSelectionInterface)new Interface(this, i.Key, i.Value)).ToList();
                // One offline configuration per vendor, rebuilt with the vendor on every
                // detection.
                Offline = new Offline(this);
            }

            public Offline Offline { get; }
            public SelectionRoot Root => root;
            public override string Name => name;
            public override InterfaceSelectionRoot ParentInterfaceSelection => root;
            protected override IReadOnlyList<InterfaceSelectionInterface> ChildInterfaces => interfaces;
            protected override InterfaceSelectionOfflineConfiguration VendorOfflineConfiguration => Offline;
        }

        public class Interface : InterfaceSelectionInterface
        {
            private readonly Vendor vendor;
            private readonly string name;
            private readonly List<InterfaceSelectionChannel> channels;

            public Interface(Vendor vendor, string name, string[] channels)
            {
                this.vendor = vendor;
                this.name = name;
                this.channels = channels.Select(c => (InterfaceSelectionChannel)new Channel(this, c)).ToList();
            }

            public Vendor Vendor => vendor;
            public override string Name => name;
            /// <summary>
            /// Derived from the name: "Leaf" gives "SN-Leaf", which fills the Serial column.
            /// </summary>
            public override string SerialNumber => "SN-" + name;
            protected override IReadOnlyList<InterfaceSelectionChannel> ChildChannels => channels;
            protected override InterfaceSelectionVendor ParentVendor => vendor;
        }

        public class Channel : InterfaceSelectionChannel
        {
            private readonly Interface parent;
            private readonly string name;

            public Channel(Interface parent, string name)
            {
                this.parent = parent;
                this.name = name;
            }

            public override string DisplayName => name;
            protected override InterfaceSelectionInterface ParentInterface => parent;

            /// <summary>
            /// Walks interface, vendor and root to make this channel the root's selected channel.
            /// </summary>
            public override void Select() => parent.Vendor.Root.SelectedChannel = this;
        }

        public class Offline : InterfaceSelectionOfflineConfiguration
        {
            private readonly Vendor vendor;

            public Offline(Vendor vendor)
            {
                this.vendor = vendor;
            }

            /// <summary>
            /// Null until some Offline's Select has stored a pair; the pair lives on the root, so
            /// every vendor's offline configuration reads the same values.
            /// </summary>
            public override string ControllerIdentifier => vendor.Root.OfflineSelection?[1];
            public override string UserIdentifier => vendor.Root.OfflineSelection?[0];
            public override InterfaceSelectionVendor ParentVendor => vendor;

            /// <summary>
            /// Stores the identifiers on the root and makes this object the selected offline
            /// configuration.
            /// </summary>
            public override void Select(string userIdentifier, string controllerIdentifier)
            {
                vendor.Root.OfflineSelection = new[] { userIdentifier, controllerIdentifier };
                vendor.Root.SelectedOffline = this;
            }
        }
    }

    /// <summary>
    /// The interface selection under Mono: the data layer a caller hands the views, the hyperlinks
    /// of the alert bar and the one-time notices. The WPF view models and views are checked by
    /// reading, since their types need WPF.
    /// </summary>
    public class InterfaceSelectionTests
    {
        private readonly SelectionRoot root = new SelectionRoot(new Dictionary<string, Dictionary<string, string[]>>
        {
            ["Kvaser"] = new Dictionary<string, string[]> { ["Leaf"] = new[] { "Ch1", "Ch2" } },
            ["torneTec"] = new Dictionary<string, string[]> { ["MicroBox (IP: 10.0.0.5)"] = new[] { "App1.CAN1", "App2.CAN1", "App1.CAN2", "Plain" } },
        });

        /// <summary>
        /// The same root, seen through the data interface that the views consume.
        /// </summary>
        private IInterfaceSelectionData Data => root;

        /// <summary>
        /// Descends one name per level: ("Kvaser", "Leaf", "Ch2") picks the vendor, then its
        /// interface, then the channel. Single throws if a name is missing or repeated at a level.
        /// </summary>
        private static IInterfaceSelectionItem Item(IEnumerable<IInterfaceSelectionItem> items, params string[] path)
        {
            var item = items.Single(i => i.DisplayName == path[0]);
            return path.Length == 1 ? item : Item(item.Children, path.Skip(1).ToArray());
        }

        /// <summary>
        /// Calls a non-public static method; because args is handed to Invoke as the same array, an
        /// out value written by the method lands back in it.
        /// </summary>
        private static object CallInternal(Type type, string method, params object[] args)
        {
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void InterfaceSelection_DetectsVendorsInterfacesAndChannels_AndSelectsOne()
        {
            // The argument reaches UpdateAvailableInterfaces unchanged as its search attributes.
            Data.DetectInterfaces("192.168.140.7");

            Assert.Equal(new[] { "192.168.140.7" }, root.Detections.Single());
            Assert.Equal(new[] { "Kvaser", "torneTec" }, Data.Children.Select(c => c.DisplayName));
            Assert.Equal(new[] { "Ch1", "Ch2" }, Item(Data.Children, "Kvaser", "Leaf").Children.Select(c => c.DisplayName));
            // The caption follows from Protocol being CAN.
            Assert.Equal("CAN Interface Selection", ((IInterfaceSelectionDialogData)root).Caption);
            Assert.Equal(11171, ((IInterfaceSelectionDialogData)root).HelpId);

            var channel = (IInterfaceSelectionSelectableItem)Item(Data.Children, "Kvaser", "Leaf", "Ch2");
            channel.Select();
            Assert.Same(channel, Data.SelectedItem);

            // A new detection builds new objects: the selection is found among them by its names.
            Data.DetectInterfaces();
            var detectedAgain = Item(Data.Children, "Kvaser", "Leaf", "Ch2");
            Assert.NotSame(channel, detectedAgain);
            // Equals compares by names: the fresh Ch2 equals the stored selection, and its parent
            // equals the fresh Leaf, while Ch1 does not.
            Assert.True(detectedAgain.Equals(Data.SelectedItem));
            Assert.True(Item(Data.Children, "Kvaser", "Leaf").Equals(Data.SelectedItem.Parent));
            Assert.False(Item(Data.Children, "Kvaser", "Leaf", "Ch1").Equals(Data.SelectedItem));
        }

        [Fact]
        public void OfflineConfiguration_TakesUserIdAndChannel_ShowsThem_AndSelectsWithThem()
        {
            Data.DetectInterfaces();
            var vendor = (IInterfaceSelectionOfflineConfigurableItem)Item(Data.Children, "Kvaser");
            var configuration = vendor.OfflineConfiguration;
            ((IInterfaceSelectionSelectableItem)Item(Data.Children, "Kvaser", "Leaf", "Ch1")).Select();

            // The channel was selected first, so Select on the configuration can be seen to
            // replace it as SelectedItem.
            configuration.UserIdentifier = "ECU";
            configuration.ControllerIdentifier = "02";
            // The controller identifier "02" is shown as "CAN 2" after the user identifier; a
            // blank user identifier leaves only the controller text as it is, and a blank
            // controller identifier gives no postfix at all.
            Assert.Equal("(ECU, CAN 2)", configuration.GetDisplayNamePostfix("ECU", "02"));
            Assert.Equal("(Gateway)", configuration.GetDisplayNamePostfix(" ", "Gateway"));
            Assert.Equal(string.Empty, configuration.GetDisplayNamePostfix("ECU", " "));

            // Passes the identifiers set above on to Offline.Select, which stores them on the
            // root.
            configuration.Select();

            Assert.Equal(new[] { "ECU", "02" }, root.OfflineSelection);
            Assert.Same(configuration, Data.SelectedItem);
            Data.DetectInterfaces();
            // The new vendor's configuration is a new object, but it equals the old one.
            Assert.True(((IInterfaceSelectionOfflineConfigurableItem)Item(Data.Children, "Kvaser")).OfflineConfiguration.Equals(configuration));
        }

        [Fact]
        public void BamInterface_GroupsChannelsByApplication_AndGivesItsAddress()
        {
            Data.DetectInterfaces();
            var bam = Item(Data.Children, "torneTec", "MicroBox (IP: 10.0.0.5)");

            // Channel names of the form application, dot, channel are grouped under their
            // application part, in the order first seen; "Plain" has no such part and forms no
            // group.
            Assert.Equal(new[] { "App1", "App2" }, bam.Children.Select(c => c.DisplayName));
            Assert.Equal(new[] { "CAN1", "CAN2" }, Item(bam.Children, "App1").Children.Select(c => c.DisplayName));
            var channel = (InterfaceSelectionChannel)Item(bam.Children, "App2", "CAN1");
            // The address is taken from the "(IP: ...)" part of the interface name.
            Assert.Equal("10.0.0.5", channel.IPAddress);
            // The channel's parent is its application group, not the interface.
            Assert.True(Item(bam.Children, "App2").Equals(((IInterfaceSelectionItem)channel).Parent));
        }

        [Fact]
        public void BamInterface_WithoutApplicationNames_ShowsItsChannelsAsTheyAre()
        {
            var plain = new SelectionRoot(new Dictionary<string, Dictionary<string, string[]>>
            {
                ["torneTec"] = new Dictionary<string, string[]> { ["MicroBox (IP: 10.0.0.6)"] = new[] { "CAN1", "CAN2" } },
            });
            ((IInterfaceSelectionData)plain).DetectInterfaces();

            var bam = Item(((IInterfaceSelectionData)plain).Children, "torneTec", "MicroBox (IP: 10.0.0.6)");

            // No channel name contains a dot, so the channels sit directly under the interface.
            Assert.Equal(new[] { "CAN1", "CAN2" }, bam.Children.Select(c => c.DisplayName));
        }

        [Fact]
        public void AlertBarLinks_AreSplitOneByOne_AndAHelpLinkOpensItsTopic()
        {
            // Registering this desk makes the help display call end in Open, which records the id
            // in Opened.
            var helpDesk = new HelpDesk();
            new ServiceProvider().RegisterService<IHelpDesk, HelpDesk>(helpDesk);
            // The message mixes plain text, a help link built by CreateHelpLink and an ordinary
            // web link.
            string message = "Driver outdated, see " + HyperlinkParser.CreateHelpLink("11171", "help") + " or <a href=\"http://example.org\">notes</a>.";

            // Each fragment has a Text property; link fragments also have a Hyperlink property.
            var fragments = ((IEnumerable<object>)CallInternal(typeof(HyperlinkParser), "ParseTextFragments", message)).ToList();
            try
            {
            Assert.Equal(new[] { "Driver outdated, see ", "help", " or ", "notes", "." }, fragments.Select(f => (string)f.GetType().GetProperty("Text").GetValue(f)));
            // GetProperty returns null on text-only fragments, so the ?. skips them and only the
            // two link targets remain.
            var links = fragments.Select(f => f.GetType().GetProperty("Hyperlink")?.GetValue(f)).Where(l => l != null).ToList();
            Assert.Equal(new object[] { "file://cdhelp/11171", "http://example.org" }, links);

            // This array is passed straight on to Invoke, so TryGetHelpId's out parameter writes
            // the help id into arguments[1].
            var arguments = new[] { links[0], null };
            Assert.True((bool)CallInternal(typeof(HyperlinkParser), "TryGetHelpId", arguments));
            // Help.DisplayHelp is found by name in the parser's assembly and given the extracted
            // id, which reaches the registered desk.
            typeof(HyperlinkParser).Assembly.GetType("torneTec.PlatformObjects.Controls.Base.Help").GetMethod("DisplayHelp", new[] { typeof(string) }).Invoke(null, new[] { arguments[1] });
            Assert.Equal("11171", helpDesk.Opened);
            // An ordinary web link yields no help id; this call builds a new argument array, so
            // its out value is discarded.
            Assert.False((bool)CallInternal(typeof(HyperlinkParser), "TryGetHelpId", links[1], null));
            }
            finally
            {
                // Registering null removes the desk so later tests do not reach it.
                new ServiceProvider().RegisterService<IHelpDesk, HelpDesk>(null);
            }
        }

        [Fact]
        public void UserNotice_DontShowAgain_IsRememberedPerNotice()
        {
            var settings = new SettingsStore();
            // One store serves as both reader and writer, so what the notice writes is what the
            // next read sees.
            new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(settings);
            new ServiceProvider().RegisterService<IWriteSettings, SettingsStore>(settings);
            try
            {
                // UserInfoSetting is not public; it is built through Activator from the notice
                // name and a ConfigurationAccess.
                var settingType = typeof(UserInfoFactory).Assembly.GetType("torneTec.PlatformObjects.Controls.UserInfo.UserInfoSetting");
                Func<string, IUserInfoSetting> setting = name => (IUserInfoSetting)Activator.CreateInstance(settingType, name, new ConfigurationAccess());
                var notice = setting("OfflineHint");
                Assert.True(notice.Enabled);

                // The action passed here is what turns the notice off.
                var dialog = new InfoDialogViewModel("Hint", "Offline configurations need a channel.", () => notice.Enabled = false);
                // Ticking the box runs that action, as the reads below show.
                dialog.ShowDialogNotAgain = true;

                // The flag is written under "UserInfo\OfflineHint" as value "Enabled" = 0; the
                // default of 1 is what a missing entry would read.
                Assert.Equal(0, settings.ReadInt32("UserInfo\\OfflineHint", "Enabled", 1));
                // A fresh setting object for the same name reads the stored 0, while another name
                // still reads enabled.
                Assert.False(setting("OfflineHint").Enabled);
                Assert.True(setting("OtherHint").Enabled);
            }
            finally
            {
                new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(null);
                new ServiceProvider().RegisterService<IWriteSettings, SettingsStore>(null);
            }
        }

        /// <summary>
        /// Records the help id it is asked to open and ignores the help file.
        /// </summary>
        private sealed class HelpDesk : IHelpDesk
        {
            public string Opened { get; private set; }

            public void Open(string helpFile, string helpId) => Opened = helpId;
        }
    }
}
