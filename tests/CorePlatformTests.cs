/*
 * Exercises a platform object built on DeviceExtensionBase against the StandInDevice it reaches
 * through PoInternalInterfaces, checking which commands the base class sends to the device and
 * what it reports back. Every test gets a fresh StandInPlatform and PlatformFeatureManager, and
 * most call Create before driving connection, properties, calibration, the navigator tree,
 * serialization, settings or licensing. Console.Error is redirected into a StringWriter for the
 * test's lifetime, so messages the platform writes there can be asserted as text. Dispose restores
 * the earlier writer and disposes the platform. Services registered on a ServiceProvider are
 * cleared again in finally blocks, so they can't leak into other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using torneTec.Common.Automation;
using torneTec.Common.PlatformServices;
using torneTec.Common.Configuration;
using torneTec.Common.ServiceProvider;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.ControlDeskSequenceController.Interfaces.DoNotUseExceptions;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.ControlDeskPlatform;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>A platform as a plug-in writes it: the device it drives and the type it provides.</summary>
    public class StandInPlatform : DeviceExtensionBase
    {
        /// <summary>
        /// SerializeHardware writes the name of this type as the Type element, and Create reads
        /// initial properties from the settings path named after it.
        /// </summary>
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.ScalexIO;

        /// <summary>
        /// The Device properties in both test classes cast PoInternalInterfaces to StandInDevice,
        /// so this id and those casts belong together.
        /// </summary>
        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        /// <summary>
        /// Both property-change callbacks do nothing and return 0, so the tests check property
        /// writes on the device itself rather than through a reaction here.
        /// </summary>
        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public override int OnSingleDevicePropertyChanged(string propertyName) => 0;
    }

    public class CorePlatformTests : IDisposable
    {
        private readonly StandInPlatform platform = new StandInPlatform();
        private readonly PlatformFeatureManager featureManager = new PlatformFeatureManager();
        /// <summary>
        /// Collects everything written to Console.Error during one test; assertions search its
        /// whole text with Contains.
        /// </summary>
        private readonly StringWriter messages = new StringWriter();
        /// <summary>
        /// Captured before the constructor redirects the error stream, so Dispose can put it back.
        /// </summary>
        private readonly TextWriter standardError = Console.Error;

        public CorePlatformTests()
        {
            Console.SetError(messages);
        }

        /// <summary>
        /// The device is read again on every use; the lifecycle test keeps a local reference before
        /// Dispose and reads the commands from that.
        /// </summary>
        private StandInDevice Device => (StandInDevice)platform.PoInternalInterfaces;

        public void Dispose()
        {
            // Console.Error is process-wide, and xUnit calls Dispose even after a failed test, so
            // the stream is always restored.
            Console.SetError(standardError);
            platform.Dispose();
        }

        [Fact]
        public void Lifecycle_CreateInitialisesTheDevice_AndDisposeReleasesIt()
        {
            Assert.Empty(Device.Commands);
            Assert.True(platform.Create(featureManager, null));
            // Create sends exactly these three commands, in this order.
            Assert.Equal(new[] { "Create", "PreInit", "Initialize" }, Device.Commands);

            StandInDevice device = Device;
            platform.Dispose();
            // Skip(3) drops the three commands from Create, so after Dispose the device has
            // received exactly a release followed by a destroy.
            Assert.Equal(new[] { "ExecuteCommand DevCmdRelease", "Destroy" }, device.Commands.Skip(3));
            Assert.Null(platform.PlatformTree);
            // Once disposed, the platform has no tree, and a refresh reports no change.
            Assert.False(platform.RefreshPlatformTree());
        }

        [Fact]
        public void ConnectVerifyCheckErrorDisconnect_HandDriverMessagesToTheMessageStack()
        {
            platform.Create(featureManager, null);
            // Connect only reaches the device while the platform is plugged;
            // Connect_WithoutThePlug_DetectsNoDevice covers the other case.
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            // With false, the connection still opens and the driver's text only reaches the error
            // stream.
            Device.ReportAt("ConnectDevice", false, "Firmware is old.");

            platform.Connect();
            Assert.Equal(ConnectionState.CONNECTION_STATE_OPEN, platform.ConnectionState);
            Assert.Contains("Firmware is old.", messages.ToString());

            Device.ReportAt("Verify", true, "Variable description does not match.");
            // Verify is expected to return normally here; the message only shows up in the
            // captured text.
            platform.Verify();
            Assert.Contains("Variable description does not match.", messages.ToString());

            Device.ReportAt("CheckError", true, "ECU does not answer.");
            // Inside an AutomationFlag(true) scope the reported error is thrown instead:
            // CheckError throws a COMException and Disconnect throws a LegacyErrorStackException,
            // each carrying the driver's text.
            using (new AutomationFlag(true))
            {
                Assert.Contains("ECU does not answer.", Assert.Throws<COMException>(() => platform.CheckError()).Message);
                Device.ReportAt("DisconnectDevice", true, "Link lost.");
                Assert.Contains("Link lost.", Assert.Throws<LegacyErrorStackException>(() => platform.Disconnect()).Message);
            }

            // Even though Disconnect threw, the connection ends up closed.
            Assert.Equal(ConnectionState.CONNECTION_STATE_CLOSED, platform.ConnectionState);
        }

        [Fact]
        public void Connect_WithoutThePlug_DetectsNoDevice()
        {
            platform.Create(featureManager, null);
            platform.Connect();
            Assert.DoesNotContain("ConnectDevice", Device.Commands);
            Assert.Equal(ConnectionState.CONNECTION_STATE_CLOSED, platform.ConnectionState);
        }

        [Fact]
        public void Connect_AfterADisconnect_HandsTheStoredConfigurationToTheSeeker()
        {
            // On the next Connect the platform gets its assignment through this seeker, which
            // deserializes the stream it is handed back into the platform.
            featureManager.PlatformObjectAccess = new Seeker();
            platform.Create(featureManager, null);
            platform.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            platform.Connect();
            Device.NetClient = "Bench";
            platform.Disconnect();
            // NetClient is overwritten after Disconnect; the second Connect restoring the value
            // shows that the configuration was stored at Disconnect and handed back through
            // ApplyPlatformAssignment.
            Device.NetClient = "-";

            platform.Connect();
            Assert.Equal("Bench", Device.NetClient);
        }

        [Fact]
        public void HostRename_ReachesThePlatformsName()
        {
            var names = new PlatformNames();
            // The registration made through a fresh ServiceProvider is the one the platform finds,
            // and the finally block clears it the same way.
            new ServiceProvider().RegisterService<IPlatformNameProvider, PlatformNames>(names);
            try
            {
                platform.Create(featureManager, null);
                platform.PoDisplayName = "Board";
                platform.PoExperimentName = "Board_1";
                // The experiment name "Board_1" is passed as the id, so the rename of "Board" to
                // "Bench" reaches this platform.
                names.Rename("Board_1", "Board", "Bench");
                Assert.True(platform.GetProperty(PlatformProperty.DisplayName, out object name));
                Assert.Equal("Bench", name);
            }
            finally
            {
                // Registering null removes the provider again.
                new ServiceProvider().RegisterService<IPlatformNameProvider, PlatformNames>(null);
            }
        }

        [Fact]
        public void Properties_Information_AndDisplayNames_ComeFromTheDevice()
        {
            platform.Create(featureManager, null);
            Assert.True(platform.AddProperty(PlatformProperty.DeviceType, "DS6001"));
            // DeviceDriverName is put on the device empty before SetProperty writes it.
            Device.Properties["DeviceDriverName"] = string.Empty;
            Assert.True(platform.SetProperty(PlatformProperty.DeviceDriverName, "standin.drv"));
            platform.PoDisplayName = "Board";
            platform.PoExperimentName = "Board_1";

            Assert.True(platform.GetProperty(PlatformProperty.DeviceDriverName, out object driver));
            Assert.Equal("standin.drv", driver);
            // The device has no ProcessorName, so GetProperty returns false.
            Assert.False(platform.GetProperty(PlatformProperty.ProcessorName, out object processor));
            Assert.Equal("DS6001", platform.TypeInternal);
            Assert.Equal("Board", platform.GetPlatformInformation(PlatformInformation.PlatformInformationDisplayName));
            Assert.Equal("standin.drv", platform.GetPlatformInformation(PlatformInformation.PlatformInformationDeviceDriver));
            // Both builders write the display name followed by the device type in square brackets:
            // "Board" and the type added above.
            Assert.Equal("Board [DS6001]", DisplayNameBuilder.GetDefaultDisplayName(platform));
            Assert.Equal("Board [DS6001]", DisplayNameBuilder.GetExperimentDisplayName(platform, featureManager));
        }

        [Fact]
        public void CalibrationAndMeasurement_StartStopAndMemoryImages()
        {
            platform.Create(featureManager, null);
            platform.StartCalibration();
            Assert.Equal(PlatformCalibrationState.CALIB_STATE_STARTED, platform.CalibrationState);
            platform.StartMeasurement("Raster10ms");
            Assert.Equal(MeasurementState.MEASURE_STATE_STARTED, platform.MeasurementState);
            platform.Download();
            platform.Upload();
            platform.StopMeasurement("Raster10ms");
            platform.StopCalibration();
            Assert.Equal(PlatformCalibrationState.CALIB_STATE_STOPPED, platform.CalibrationState);
            Assert.Equal(MeasurementState.MEASURE_STATE_STOPPED, platform.MeasurementState);

            // AddMemoryImage returns the new id through out, and GetMemoryImageId finds the same
            // id again by image type.
            Assert.True(platform.AddMemoryImage((int)MemoryImageType.ImageTypeWorkingPage, 0, out int image));
            Assert.Equal(image, platform.GetMemoryImageId((int)MemoryImageType.ImageTypeWorkingPage));
            Assert.True(platform.LoadMemoryImage(image, "ecu.hex", HexFileFormats.IntelHex));
            Assert.True(platform.RemoveMemoryImage(image));
            // With the image removed none is active, so GetActiveMemoryImage returns -1 and a
            // message is written to the error stream.
            Assert.Equal(-1, platform.GetActiveMemoryImage());
            Assert.Contains("There is no active memory image.", messages.ToString());
            Assert.Contains("Download", Device.Commands);
            Assert.Contains("Upload", Device.Commands);
            // The device logs the image id and the file name, but not the hex format.
            Assert.Contains("LoadMemoryImage " + image + " ecu.hex", Device.Commands);
        }

        [Fact]
        public void CalibrationMemoryCommands_AreVerifiedByTheDevice_AndReachItWithTheirPage()
        {
            // The device accepts only the commands added here during verification; 4 was not
            // added, so VerifyCalibrationMemoryCmd(4) returns false.
            Device.AllowedMemoryCommands.Add(3);
            platform.Create(featureManager, null);
            Assert.True(platform.VerifyCalibrationMemoryCmd(3));
            Assert.False(platform.VerifyCalibrationMemoryCmd(4));
            platform.ExecuteCalibrationMemoryCmd(3, 1);
            // The command goes through ExecuteCommand with the command number first and the page
            // second: 3, then 1.
            Assert.Equal("ExecuteCommand DevCmdExecuteMemoryCmd 3 1", Device.Commands.Last());
        }

        [Fact]
        public void NavigatorTree_IsBuiltFromTheDeviceNodesAndMenus()
        {
            // Nodes and menu items are registered on the device before Create, each naming its
            // parent node; AddMenuItem returns an id that later items can pass to nest under it.
            Device.AddNode(null, "Device", "Board");
            Device.AddNode("Device", "Pages", "Memory pages");
            Device.AddMenuItem("Device", "Reset", 7, true);
            Device.AddMenuItem("Device", "Flash", 8, false);
            int tools = Device.AddMenuItem("Device", "Tools", 9, true);
            Device.AddMenuItem("Device", "Trace", 10, true, tools);
            Device.AddMenuItem("Device", "Log", 11, true, tools);
            platform.Create(featureManager, null);

            // The first refresh builds the tree and reports a change, and a second refresh with
            // nothing new reports false.
            Assert.True(platform.RefreshPlatformTree());
            Assert.False(platform.RefreshPlatformTree());
            var root = (PlatformNode<INavigatorNodes2>)((PlatformTree<INavigatorNodes2>)platform.PlatformTree).RootNodes.Single();
            Assert.Equal("Board", root.DisplayText);
            Assert.Equal("Memory pages", ((PlatformNode<INavigatorNodes2>)root.Children.Single()).DisplayText);
            var menu = (PlatformContextMenu<INavigatorNodes2>)root.ContextMenu;
            Assert.Equal(new[] { "Reset", "Flash", "Tools" }, menu.Items.Select(i => i.DisplayText));
            // Enabled follows the fourth argument of AddMenuItem.
            Assert.Equal(new[] { true, false, true }, menu.Items.Select(i => i.Enabled));
            // Trace and Log were given the Tools id, so they appear under Tools rather than at the
            // top level.
            Assert.Equal(new[] { "Trace", "Log" }, menu.Items[2].Items.Select(i => i.DisplayText));

            platform.Update(1);
            // After Update(1), a refresh reports a change again.
            Assert.True(platform.RefreshPlatformTree());
        }

        [Fact]
        public void SerializeHardware_WritesTheSupportInformation()
        {
            platform.Create(featureManager, null);
            // These are set after Create, so SerializeHardware must read them at the time of the
            // call.
            Device.Properties["DeviceType"] = "DS6001";
            Device.Properties["SerialNumber"] = 4711;
            Device.Properties["NetworkClient"] = "-";
            Device.Properties["VersionStream"] = new[] { "<Inventory><Module Name=\"Firmware\" Version=\"5.2\" Status=\"ok\" /></Inventory>" };
            var document = new XmlDocument();
            XmlNode node = document.AppendChild(document.CreateElement("Platform"));

            platform.SerializeHardware(node);

            // Children come in this order; NetworkClient and VersionStream get no elements of
            // their own, and the version XML becomes the content of the VCM element.
            Assert.Equal(new[] { "Name", "Type", "DeviceType", "SerialNumber", "PeripheryBoardCount", "VCM" }, node.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            Assert.Equal("SCALEXIO", node["Type"].InnerText);
            Assert.Equal("4711", node["SerialNumber"].InnerText);
            // No periphery boards are set up, so the count is written as "0".
            Assert.Equal("0", node["PeripheryBoardCount"].InnerText);
            Assert.Equal("5.2", node["VCM"]["Module"].GetAttribute("Version"));
        }

        [Fact]
        public void Create_TakesInitialPropertyValuesFromTheSettingsStore()
        {
            var settings = new SettingsStore();
            // A value directly under InitialProperties sets a platform property, and the Device
            // subkey sets a device property.
            settings.WriteString(@"Platforms\SCALEXIO\InitialProperties", "MeasurementOnlyModeEnabled", "True");
            settings.WriteString(@"Platforms\SCALEXIO\InitialProperties\RegistrationInfo", "Name", "Bench");
            settings.WriteString(@"Platforms\SCALEXIO\InitialProperties\Device", "NetClient", "Bench");
            new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(settings);
            try
            {
                // The value is false before Create, which shows that Create is what reads the
                // store.
                Assert.False(platform.MeasurementOnlyModeEnabled);
                platform.Create(featureManager, null);
                Assert.True(platform.MeasurementOnlyModeEnabled);
                Assert.Equal("Bench", Device.NetClient);
            }
            finally
            {
                new ServiceProvider().RegisterService<IReadSettings, SettingsStore>(null);
            }
        }

        [Fact]
        public void LicenseCheck_Refuses()
        {
            platform.Create(featureManager, null);
            // Both checks are read through the ILicenseCheck interface and both are false.
            ILicenseCheck licence = platform;
            Assert.False(licence.IsLicenseValidForOnlineTransition);
            Assert.False(licence.IsLicenseValidForMeasurement);
        }

        /// <summary>The host's assignment to hardware: it assigns the platform and gives it the stored configuration back.</summary>
        private sealed class Seeker : IPlatformObjectManager2, IPlatformSeeker
        {
            public IPlatformSeeker GetSeeker(IPlatformObject platform) => this;

            /// <summary>
            /// A null stream returns the platform unchanged; otherwise the platform is returned
            /// only if Deserialize accepts the stream, and null if it doesn't.
            /// </summary>
            public IPlatformObject ApplyPlatformAssignment(object stream, IPlatformObject platform) => stream == null || ((BasePlatform)platform).Deserialize(stream) ? platform : null;
        }

        /// <summary>The host's platform names: a rename goes to the subscribed platforms.</summary>
        private sealed class PlatformNames : IPlatformNameProvider, IPlatformNameProviderEvents
        {
            public event PlatformRenamedHandler PlatformRenamed;

            /// <summary>
            /// Raises PlatformRenamed only when a platform has subscribed; without a subscriber the
            /// rename does nothing.
            /// </summary>
            public void Rename(string id, string oldDisplayName, string newDisplayName) => PlatformRenamed?.Invoke(id, oldDisplayName, newDisplayName);
        }
    }
}
