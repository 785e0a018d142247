/*
 * Tests the real-time board platform base through BoardPlatform, a minimal PhsPlatformBase
 * subclass, against a StandInDevice. They cover loading, running and stopping applications,
 * transactions, board assignment and its property editors, board details and the version
 * inventory, and register info lookup. The constructor redirects standard error into messages and
 * writes a temp application file with a fixed write time. It also registers GlobalState in the
 * feature manager before Create and names the platform; Dispose undoes each of these. Most tests
 * call Connect first, since the platform refuses device work while disconnected. Private helper
 * classes supply the type-descriptor context, the drop-down editor service and the global state
 * provider, so editors and busy checks run without a designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Common.Application;
using torneTec.Common.Automation;
using torneTec.Common.Configuration;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.ServiceProvider;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.RDV;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>A board platform as a plug-in writes it over the real-time platform base.</summary>
    public class BoardPlatform : PhsPlatformBase
    {
        /// <summary>
        /// The platform type the base class is told this platform provides.
        /// </summary>
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        public override IAssignmentInfo AssignmentInfo { get; set; }

        /// <summary>
        /// The device class created for this platform; the tests cast PoInternalInterfaces to
        /// StandInDevice on that basis.
        /// </summary>
        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public override int OnSingleDevicePropertyChanged(string propertyName) => 0;

        /// <summary>
        /// Left empty, so connection settings come only from what the tests write to the device.
        /// </summary>
        protected override void SetConnectionProperties(IPlatformRegisterInfo registerInfo) { }

        public override void AssignFromRegisterInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo) { }
    }

    public class RdvTests : IDisposable
    {
        private readonly BoardPlatform platform = new BoardPlatform();
        /// <summary>
        /// Tracks the open transaction the tests check, and carries the global state provider under
        /// its feature key.
        /// </summary>
        private readonly TransactionFeatureManager featureManager = new TransactionFeatureManager();
        private readonly GlobalState globalState = new GlobalState();
        private readonly StringWriter messages = new StringWriter();
        private readonly TextWriter standardError = Console.Error;
        /// <summary>
        /// A fresh file per test instance under the temp folder, deleted again in Dispose.
        /// </summary>
        private readonly string application = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rta");

        public RdvTests()
        {
            Console.SetError(messages);
            File.WriteAllText(application, "application");
            // A fixed write time, which LoadRTApplication reports back as the application's
            // BuildDateTime.
            File.SetLastWriteTime(application, new DateTime(2024, 1, 31, 23, 59, 58));
            // Registered before Create so the platform finds the busy state; a test sets Busy to
            // make loading refuse.
            featureManager.Features[PlatformManagementConstants.s_FeatureProviderGlobaleStateManager] = globalState;
            platform.Create(featureManager, null);
            platform.PoName = "Board";
        }

        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            // Clears the settings services NewAssignment registers, so one test's store does not
            // carry over into the next.
            new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(null);
            new ServiceProvider().RegisterService<IWriteSettings, SettingsStore>(null);
            Console.SetError(standardError);
            platform.Dispose();
            File.Delete(application);
        }

        /// <summary>
        /// Marks the board plugged and then connects; without an argument it acts on this test's
        /// own platform.
        /// </summary>
        private void Connect(BoardPlatform board = null)
        {
            (board ?? platform).SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            (board ?? platform).Connect();
        }

        /// <summary>A second board in the experiment, connected, on a device of its own.</summary>
        private BoardPlatform SecondBoard(string boardName)
        {
            // Shares the feature manager, so both boards see the same transactions, while its
            // device gets its own board name.
            var board = new BoardPlatform();
            board.Create(featureManager, null);
            board.PoName = "Second";
            ((StandInDevice)board.PoInternalInterfaces).BoardName = boardName;
            Connect(board);
            return board;
        }

        [Fact]
        public void RealTimeApplication_LoadRunStop_AndItsInformation()
        {
            // Starting from reset lets the plain load move the processor to Running.
            Device.Properties["ProcessorStatus"] = "reset";
            Connect();

            IRealTimeApplication loaded = platform.LoadRTApplication(application, LoadOption.None);
            Assert.Equal(application, loaded.FullPath);
            Assert.EndsWith(Path.GetFileName(application), loaded.Name);
            Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 58), loaded.BuildDateTime);
            Assert.Equal(ProcessorState.Running, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.Equal(application, platform.GetPlatformInformation(PlatformInformation.RealTimeApplicationPath));
            Assert.Equal(application, platform.RTApplications.Single().FullPath);

            // FlashLoad with StopRun first stops the running application and then loads to flash,
            // giving FlashRunning; StopRtp returns the processor to Reset and empties the
            // application list.
            Assert.NotNull(platform.LoadRTApplication(application, LoadOption.FlashLoad | LoadOption.StopRun));
            Assert.Equal(ProcessorState.FlashRunning, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.True(platform.StopRtp());
            Assert.Equal(ProcessorState.Reset, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
            Assert.Empty(platform.RTApplications);
            // The expected order is the first load, the StopRTP caused by StopRun, the flash load,
            // and the explicit StopRtp.
            Assert.Equal(new[] { "LoadRealtimeApplication " + application, "StopRTP", "LoadRealtimeApplicationToFlash " + application, "StopRTP" },
                Device.Commands.Where(c => c.StartsWith("Load") || c == "StopRTP"));

            // With the global state busy, the load returns null and leaves no transaction open.
            globalState.Busy = 1;
            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(featureManager.OpenTransaction);
        }

        [Fact]
        public void LoadRTApplication_RefusesARunningApplication_AMissingFile_AndAnOpenTransaction()
        {
            Device.Properties["ProcessorStatus"] = "reset";
            // Refused while disconnected.
            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Connect();
            Assert.NotNull(platform.LoadRTApplication(application, LoadOption.None));

            // A second plain load is refused while one runs, and StopRun with a missing file is
            // refused too. Another client's cleaning transaction then makes both StopRun and
            // StopRtp fail, and the first application keeps running.
            Assert.Null(platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(platform.LoadRTApplication(application + ".missing", LoadOption.StopRun));
            Assert.True(featureManager.RequestTransaction(TransactionType.Cleaning, new[] { "Other" }));
            Assert.Null(platform.LoadRTApplication(application, LoadOption.StopRun));
            Assert.False(platform.StopRtp());
            Assert.Equal(ProcessorState.Running, platform.GetPlatformInformation(PlatformInformation.ProcessorState));
        }

        [Fact]
        public void LoadRTApplication_OnAnUnpluggedBoard_ThrowsAndCancelsItsTransaction()
        {
            Connect();
            // Connected and then unplugged: here the load throws rather than returning null, and
            // the transaction it opened is cancelled.
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Unplugged);

            Assert.Throws<COMException>(() => platform.LoadRTApplication(application, LoadOption.None));
            Assert.Null(featureManager.OpenTransaction);
        }

        [Fact]
        public void LoadRTApplication_ThatTheBoardFailsUnderAutomation_EndsItsTransaction()
        {
            Connect();
            // The device fails the load command with this message; under automation the failure
            // surfaces as an exception, and the transaction is still ended.
            Device.ReportAt("LoadRealtimeApplication", true, "The application does not fit.");

            using (new AutomationFlag(true))
            {
                Assert.ThrowsAny<Exception>(() => platform.LoadRTApplication(application, LoadOption.None));
            }
            Assert.Null(featureManager.OpenTransaction);
        }

        [Fact]
        public void BoardName_OfEachBoard_IsReadFromItsDeviceOnConnect()
        {
            Device.BoardName = "rack1";
            Device.SerialNumber = 4711;
            Connect();
            Assert.Equal(4711, platform.GetPlatformInformation(PlatformInformation.PlatformInformationSerialNumber));
            // Each board reads the name from its own device on connect, so the two values differ.
            using (BoardPlatform second = SecondBoard("rack2"))
            {
                Assert.Equal(new[] { "rack1", "rack2" }, new[] { platform, second }.Select(b => b.GetPlatformInformation(PlatformInformation.BoardName)));
            }
        }

        [Fact]
        public void AnotherClientsActivation_PausesVerifyOfItsBoard_AndResetsTheBoardAtItsEnd()
        {
            Connect();
            using (BoardPlatform second = SecondBoard("rack2"))
            {
                var secondDevice = (StandInDevice)second.PoInternalInterfaces;
                Device.Commands.Clear();
                secondDevice.Commands.Clear();
                // The Activation transaction now counts as another client's, so Verify on the
                // activated board does nothing until the transaction finishes. Finishing sends the
                // board the two ExecuteCommand entries, and only the next Verify reaches it. The
                // second board is outside the transaction and verifies normally.
                featureManager.LocalClient = false;
                Assert.True(featureManager.RequestTransaction(TransactionType.Activation, new[] { "Board" }));
                platform.Verify();
                second.Verify();
                featureManager.FinishTransaction(TransactionType.Activation, new[] { "Board" }, application);
                platform.Verify();

                Assert.Equal(new[] { "ExecuteCommand 101 ", "ExecuteCommand 102 ", "Verify" }, Device.Commands);
                Assert.Equal(new[] { "Verify" }, secondDevice.Commands);
            }
        }

        /// <summary>A fresh board's assignment, and the settings store the recent network clients go to.</summary>
        private AssignmentBase NewAssignment()
        {
            // One store serves both reading and writing, so recent clients that are written can be
            // read back.
            var settings = new SettingsStore();
            new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(settings);
            new ServiceProvider().RegisterService<IWriteSettings, SettingsStore>(settings);
            // Emptied so that each assignment test starts from blank device values.
            Device.BoardName = string.Empty;
            Device.NetClient = string.Empty;
            Device.Properties["AssignmentMACAddress"] = string.Empty;
            Device.Properties["AssignmentAliasName"] = string.Empty;
            return new AssignmentBase(new AssignmentControllerBase(platform));
        }

        private static object Edit(object instance, string property, object value, Action<Control> user, bool single = false)
        {
            // Finds the editor attached to the property, as a property grid would.
            var editor = (UITypeEditor)TypeDescriptor.GetProperties(instance)[property].GetEditor(typeof(UITypeEditor));
            // The context's instance is an array, as for a multi-selection, unless single is true;
            // DropDown hands the dropped-down control to user.
            return editor.EditValue(new Context(single ? instance : new[] { instance }), new DropDown(user), value);
        }

        private static void Press(Control control, string handler, Keys key)
        {
            // The key handlers are protected, so reflection is used to deliver a key press.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void Assignment_IsWrittenToTheDevice_AndEditableOnlyOffline()
        {
            AssignmentBase assignment = NewAssignment();
            assignment.Mode = AssignmentMode.TARGET_ETHERNET_ADDRESS;
            assignment.ConnectionType = InterfaceConnectionType.Netclient;
            assignment.NetClient = "192.168.140.5";
            assignment.SerialNumber = 4711;
            // Edited through the port editor: its checkbox is cleared and the rotary switch is
            // set, and the string the editor returns is stored.
            assignment.PortAddressInternal = (string)Edit(assignment, "PortAddressInternal", assignment.PortAddressInternal, c =>
            {
                c.Controls.OfType<CheckBox>().Single().Checked = false;
                ((RotarySwitch)c).Value = "0x3F0";
            });
            assignment.BoardName = "rack1";
            assignment.MACAddress = "00:1A:2B:3C:4D:5E";
            assignment.AliasName = "left";

            // The device holds the mode and connection type as numbers, and the port text as the
            // number 0x3F0.
            Assert.Equal(new object[] { 2, 1, "192.168.140.5", 4711, 0x3F0, "rack1", "00:1A:2B:3C:4D:5E", "left" },
                new object[] { Device.AssignmentMode, Device.InterfaceConnection, Device.NetClient, Device.SerialNumber, Device.PortAddress, Device.BoardName, Device.Properties["AssignmentMACAddress"], Device.Properties["AssignmentAliasName"] });
            Assert.Equal(0x3F0, assignment.PortAddress);
            Assert.True(assignment.IsSwitchToNextPageAllowed);

            Connect();
            // Once connected, assignment is read-only: the category reports uneditable, and
            // setting a name throws and keeps the old one.
            Assert.False(assignment.ControlAssignmentCategory);
            Assert.Throws<COMException>(() => assignment.BoardName = "rack2");
            Assert.Equal("rack1", assignment.BoardName);
        }

        [Fact]
        public void NetClient_RecentClientsDropDown_OffersSelectsAndForgetsClients()
        {
            AssignmentBase assignment = NewAssignment();
            assignment.NetClient = "192.168.140.5";
            assignment.NetClient = "rtpc";
            // Not a valid client name, so it is rejected and the previous one stays; the recent
            // list keeps the newest client first.
            assignment.NetClient = "bad name!";
            Assert.Equal("rtpc", assignment.NetClient);
            Assert.Equal(new[] { "rtpc", "192.168.140.5" }, assignment.RecentNetworkClients);

            object chosen = Edit(assignment, "NetClientInternal", assignment.NetClientInternal, c =>
            {
                var list = (ListBox)c;
                Assert.Equal(new[] { "rtpc", "192.168.140.5" }, list.Items.Cast<string>());
                list.SelectedIndex = 1;
                // Return on row 1 makes that client the edited value.
                Press(list, "OnKeyDown", Keys.Return);
            });
            Assert.Equal("192.168.140.5", chosen);

            // Delete removes the current value from the recent list.
            Edit(assignment, "NetClientInternal", "192.168.140.5", c => Press(c, "OnKeyUp", Keys.Delete));
            Assert.Equal(new[] { "rtpc" }, assignment.RecentNetworkClients);

            // With single set, the current value is listed first again. Two deletes empty the
            // list, yet Return still yields the value passed in.
            object kept = Edit(assignment, "NetClientInternal", "192.168.140.5", c =>
            {
                Assert.Equal(new[] { "192.168.140.5", "rtpc" }, ((ListBox)c).Items.Cast<string>());
                Press(c, "OnKeyUp", Keys.Delete);
                Press(c, "OnKeyUp", Keys.Delete);
                Press(c, "OnKeyDown", Keys.Return);
            }, single: true);
            Assert.Equal("192.168.140.5", kept);
            Assert.Empty(assignment.RecentNetworkClients);
        }

        [Fact]
        public void Assignment_ChecksMacIpAndPortAddresses()
        {
            AssignmentBase assignment = NewAssignment();
            var controller = new AssignmentControllerBase(platform);
            // A MAC passes only as colon-separated two-digit hex groups, in either letter case;
            // null passes when the second argument is true, and empty fails when it is false.
            Assert.True(controller.IsValidMacAddress("00:1a:2B:3C:4D:FF", false));
            Assert.True(controller.IsValidMacAddress(null, true));
            Assert.False(controller.IsValidMacAddress(string.Empty, false));
            Assert.False(controller.IsValidMacAddress("00-1A-2B-3C-4D-5E", true));
            Assert.False(controller.IsValidMacAddress("00:1A:2B:3C:4D:1FF", true));
            // An IP passes only as dotted decimal with octets up to 255; a host name fails.
            Assert.True(controller.IsValidIpAddress("192.168.0.1", false));
            Assert.False(controller.IsValidIpAddress("192.168.0.256", false));
            Assert.False(controller.IsValidIpAddress("rtpc", false));

            // An invalid MAC throws and leaves the value empty; an undefined mode value throws
            // too.
            Assert.Throws<ArgumentException>(() => assignment.MACAddress = "00:1A:2B:3C:4D");
            Assert.Equal(string.Empty, assignment.MACAddress);
            Assert.Throws<ArgumentException>(() => assignment.Mode = (AssignmentMode)7);

            // The port reads back as hex text. Invalid text such as 0x3F1 is ignored and the
            // device keeps 0x300; empty text writes 0, and reading PortAddress then throws.
            assignment.PortAddress = 0x300;
            Assert.Equal("0x300", assignment.PortAddressInternal);
            assignment.PortAddressInternal = "0x3F1";
            Assert.Equal(0x300, Device.PortAddress);
            assignment.PortAddressInternal = string.Empty;
            Assert.Equal(0, Device.PortAddress);
            Assert.Throws<COMException>(() => assignment.PortAddress);
        }

        [Fact]
        public void WizardPage_RefusesAnIncompleteAssignment()
        {
            AssignmentBase assignment = NewAssignment();
            // In this mode with neither serial number nor board name set, the first check refuses
            // and reports the message, leaving the port at 0x300; asked again, it allows the
            // switch.
            assignment.Mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
            Assert.False(assignment.IsSwitchToNextPageAllowed);
            Assert.Contains("IDS_INVALID_ASSIGNMENT_PARAMS_ANYEQUAL", messages.ToString());
            Assert.Equal(0x300, Device.PortAddress);
            Assert.True(assignment.IsSwitchToNextPageAllowed);

            // This mode needs a serial number. Once one is set, a Netclient connection also needs
            // a client name, which NewAssignment emptied.
            assignment.Mode = AssignmentMode.ASSIGNMENT_EQUAL;
            Assert.False(assignment.IsSwitchToNextPageAllowed);
            Assert.Contains("IDS_INVALID_ASSIGNMENT_PARAMS_SERIAL_NUMBER", messages.ToString());

            assignment.SerialNumber = 4711;
            assignment.ConnectionType = InterfaceConnectionType.Netclient;
            Assert.False(assignment.IsSwitchToNextPageAllowed);
            Assert.Contains("IDS_INVALID_ASSIGNMENT_PARAMS_NET_CLIENT", messages.ToString());
        }

        [Fact]
        public void BoardDetails_Inventory_AndVersionTree_AreReadFromTheDevice()
        {
            Device.Properties["BoardVersion"] = "DS6001 2.0";
            Device.Properties["Clock"] = "1.2 GHz";
            Device.Properties["BusClock"] = "133MHz";
            Device.Properties["PortAddress"] = "0x300";
            Device.Properties["ProcessorTemperature"] = "45.5°C";
            Device.Properties["BoardTemperature"] = "38°C";
            Device.Properties["BatteryVoltage"] = "3.3 V";
            Device.Properties["ProcessorStatus"] = "flash running";
            Device.Properties["SlaveProcessorStatus"] = "reset";
            Device.Properties["SerialNumber"] = 4711;
            Device.Properties["ModuleVersion"] = " 5.2 ";
            Device.Properties["VersionStream"] = new[] { "5.2", "<Inventory><Module Name=\"Firmware\" Version=\"5.2\" Status=\"1\"><Module Name=\"FPGA\" Version=\"\" Status=\"0\" TypName=\"XC7\" /></Module></Inventory>" };
            Connect();

            var details = new BoardDetails(platform);
            // Frequencies come out in MHz: 1.2 GHz becomes 1200, and 133MHz becomes 133. Units are
            // stripped from the temperatures and the voltage. The flash running and reset status
            // strings map to the application states listed.
            Assert.Equal(new object[] { "DS6001 2.0", 1200.0, 133.0, 0x300, 45.5, 38.0, 3.3, 4711, ProcessorState.FlashRealtimeApplication, ProcessorState.ResetRealtimeApplication },
                new object[] { details.BoardVersion, details.ProcessorFrequency, details.BusFrequency, details.PortAddress, details.ProcessorTemperature, details.BoardTemperature, details.BatteryVoltage, details.SerialNumber, details.ProcessorState, details.SlaveProcessorState });

            var inventory = new InventoryInformation((IDeviceVersionStream)Device);
            Assert.Equal("5.2", inventory.ModuleVersion);
            Assert.StartsWith("<Inventory>", inventory.XMLInventoryInformation);
            // Status 1 reads initialized and 0 uninitialized; an empty Version reads [Default],
            // and a missing TypName gives a null Typ.
            VersionInfo firmware = Child(inventory.VersionInfo, "Firmware");
            Assert.Equal(new[] { "5.2", "initialized", null }, new[] { firmware.Version, firmware.Status, firmware.Typ });
            VersionInfo fpga = Child(firmware, "FPGA");
            Assert.Equal(new[] { "[Default]", "uninitialized", "XC7" }, new[] { fpga.Version, fpga.Status, fpga.Typ });

            // An XML comment between modules is skipped; VersionInfo is read again after the
            // stream changes, so the new modules appear.
            Device.Properties["VersionStream"] = new[] { "5.2", "<Inventory><Module Name=\"Boot\" Version=\"1.0\" Status=\"1\" /><!-- spare slot --><Module Name=\"IO\" Version=\"2.0\" Status=\"1\" /></Inventory>" };
            VersionInfo withComment = inventory.VersionInfo;
            Assert.Equal(new[] { "1.0", "2.0" }, new[] { Child(withComment, "Boot").Version, Child(withComment, "IO").Version });
        }

        [Fact]
        public void BoardDetails_RefuseWhileDisconnected_AndMissingOrMalformedValues()
        {
            Device.Properties["Clock"] = "fast";
            Device.Properties["SerialNumber"] = "0";
            var details = new BoardDetails(platform);
            // While disconnected, every read throws.
            Assert.Throws<COMException>(() => details.ProcessorFrequency);

            Connect();
            // A non-numeric clock gives the invalid-value message. Serial number 0 shows as
            // [Default] text but throws not-available as a number, and so does a missing board
            // temperature. An unset processor status reads Unknown.
            Assert.Equal(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE, Assert.Throws<COMException>(() => details.ProcessorFrequency).Message);
            Assert.Equal("[Default]", details.SerialNumberInternal);
            Assert.Equal(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE, Assert.Throws<COMException>(() => details.SerialNumber).Message);
            Assert.Equal(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE, Assert.Throws<COMException>(() => details.BoardTemperature).Message);
            Assert.Equal(ProcessorState.Unknown, details.ProcessorState);
        }

        [Fact]
        public void RegisterInfos_AreFoundByProcessorNameOrPort()
        {
            // Create fails until the feature manager supplies platform object access.
            Assert.False(new BoardRegisterInfo().Create(featureManager, null));
            featureManager.PlatformObjectAccess = new ObjectAccess();
            var master = new BoardRegisterInfo();
            Assert.True(master.Create(featureManager, null));
            var slave = new BoardRegisterInfo { ProcessorName = "Slave", PortAddress = 0x310, IPAddress = "10.0.0.2" };
            Assert.True(slave.Create(featureManager, null));
            // A register info created without a processor name gets MASTER.
            Assert.Equal(new object[] { "MASTER", "Slave" }, new object[] { master.Configuration["ProcessorName"], slave.Configuration["ProcessorName"] });

            var infos = new RegisterInfoCollection();
            infos.Add(master);
            infos.Add(slave);
            // Contains matches processor names regardless of case, or port addresses; the master
            // answers 0x300 and the slave 0x310.
            Assert.True(infos.Contains("slave"));
            Assert.True(infos.Contains(0x300));
            Assert.False(infos.Contains("Other"));
            Assert.False(infos.Contains(0x320));
            // A string index is taken as a position, so "1" finds the slave. An out-of-range index
            // or an object of another type throws.
            Assert.Same(slave, infos.Item("1"));
            Assert.Throws<ArgumentException>(() => infos.Item(2));
            Assert.Throws<ArgumentException>(() => infos.Item(new object()));
            Assert.Equal(new IPlatformRegisterInfo[] { master, slave }, (IEnumerable<IPlatformRegisterInfo>)infos);
        }

        private sealed class BoardRegisterInfo : RegisterInfoBase
        {
            public override PlatformType Type => torneTec.PlatformManagement.Automation.PlatformType.SCALEXIO;
        }

        private sealed class ObjectAccess : IPlatformObjectAccessInternal { }

        private static VersionInfo Child(VersionInfo parent, string name)
        {
            // Child modules are exposed as properties whose display name is the module name.
            return (VersionInfo)parent.GetProperties().Cast<PropertyDescriptor>().Single(p => p.DisplayName == name).GetValue(parent);
        }

        private sealed class BoardDetails : BoardDetailsBase
        {
            public BoardDetails(DeviceExtensionBase device) : base(device) { }
        }

        private sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance) { Instance = instance; }

            public IContainer Container => null;

            public object Instance { get; }

            public PropertyDescriptor PropertyDescriptor => null;

            public bool OnComponentChanging() => true;

            public void OnComponentChanged() { }

            public object GetService(Type serviceType) => null;
        }

        /// <summary>The grid's drop-down: the user works the control it shows.</summary>
        private sealed class DropDown : IWindowsFormsEditorService, IServiceProvider
        {
            /// <summary>
            /// Receives the control the editor drops down and acts on it as the user would.
            /// </summary>
            private readonly Action<Control> m_User;

            public DropDown(Action<Control> user) { m_User = user; }

            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;

            public void DropDownControl(Control control) => m_User(control);

            public void CloseDropDown() { }

            /// <summary>
            /// Any dialog is answered with Cancel.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }

        private sealed class GlobalState : IGlobalStateProvider
        {
            public int Busy { get; set; }

            public bool SendGlobalNotification(GlobalNotification notification, object[] args) => true;

            /// <summary>
            /// Reports the Busy value only for the Busy state, and 0 for every other state.
            /// </summary>
            public void GetGlobalState(torneTec.InterfaceDefinitions.PlatformManagement.GlobalState state, out int value) => value = state == torneTec.InterfaceDefinitions.PlatformManagement.GlobalState.Busy ? Busy : 0;
        }
    }
}
