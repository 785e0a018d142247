/*
 * Checks platform inheritance: a child takes its IP address, group, real-time flag and enable
 * state from a parent chosen in the property grid, and gets its own values back when inheritance
 * is switched off. InheritingPlatform and ParentPlatform act as plug-in platforms. Add seeds each
 * one's StandInDevice, creates it with a feature manager carrying the shared ExperimentPlatforms
 * and registers it, and Dispose removes them in reverse order. Parent disconnect, unplug and
 * application unload, raised from ParentPlatform, are expected to run the stop sequences for the
 * child and close its connection. Editors are driven through a Context and an EditorService that
 * picks a drop-down entry by its text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.CDNGDialogLibrary;
using torneTec.CDNGPlatformManagementInterfaces;
using torneTec.Common.Automation;
using torneTec.Common.ServiceProvider;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Helpers;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.StandIn;
using Xunit;

namespace torneTec.PlatformObjects.Tests
{
    /// <summary>A plug-in's platform that can inherit from a parent: its device, its IP property and the parent types it takes.</summary>
    public class InheritingPlatform : InheritanceDeviceExtensionBase
    {
        /// <summary>
        /// Chooses the context the settings are built for. The VV test sets VVConvenience here and
        /// then gets VVConvenienceInheritanceSettings.
        /// </summary>
        public InheritanceContext InheritanceContext { get; set; } = InheritanceContext.BusAccessManager;

        public override InheritanceContext Context => InheritanceContext;

        /// <summary>
        /// Names the device property that own and inherited IP addresses are written to; Ip reads
        /// it back.
        /// </summary>
        public override string IPAddressPropertyName => "IPAddress";

        /// <summary>
        /// A child reports Simulator and lists only PFM_PLATFORM_CORE as a parent type, the type
        /// ParentPlatform provides.
        /// </summary>
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.Simulator;

        public override IReadOnlyCollection<PfmPlatformType> SupportedPlatforms => new[] { PfmPlatformType.PFM_PLATFORM_CORE };

        /// <summary>
        /// Every platform here uses the StandInDevice class id, and the tests cast its internal
        /// interfaces to StandInDevice.
        /// </summary>
        protected override Guid GetDeviceGuid() => new Guid(StandInDevice.ClassId);

        /// <summary>
        /// Device property change notifications are answered with 0.
        /// </summary>
        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames) => 0;

        public override int OnSingleDevicePropertyChanged(string propertyName) => 0;
    }

    /// <summary>A parent as a plug-in writes it: it tells its loaded application and its connection and application events.</summary>
    public class ParentPlatform : InheritingPlatform, IConnectionEvents, IRTPEvents
    {
        /// <summary>
        /// Providing PFM_PLATFORM_CORE is what lets this platform appear among a child's supported
        /// parents.
        /// </summary>
        public override PfmPlatformType ProvidedPlatformType => PfmPlatformType.PFM_PLATFORM_CORE;

        /// <summary>
        /// Keyed by application name. Add fills it from name@ip arguments, and UnloadApplication
        /// clears it.
        /// </summary>
        public Dictionary<string, IRealTimeApplicationPart> Application { get; } = new Dictionary<string, IRealTimeApplicationPart>();

        /// <summary>
        /// Only PlatformDisconnected and PlatformUnplugged are raised in this class.
        /// </summary>
        public event EventHandler<EventArgs> PlatformConnected, PlatformDisconnected, PlatformPlugged, PlatformUnplugged;

        /// <summary>
        /// Of these, only RealTimeApplicationUnloaded is raised in this class.
        /// </summary>
        public event EventHandler<RTPEventArgs> RealTimeApplicationLoaded, RealTimeApplicationStarted, RealTimeApplicationStopped, RealTimeApplicationUnloaded, RealTimeApplicationUnloadAttemptUpcoming;

        /// <summary>
        /// Adds the active application and all applications to the information the base reports.
        /// </summary>
        public override bool HasInformation(ExtensionInformation information) =>
            information == ExtensionInformation.ActiveApplication || information == ExtensionInformation.AllApplications || base.HasInformation(information);

        /// <summary>
        /// The active application is the Application dictionary itself. All applications is a
        /// one-element list holding that same dictionary.
        /// </summary>
        public override object GetInformation(ExtensionInformation information) =>
            information == ExtensionInformation.ActiveApplication ? Application
            : information == ExtensionInformation.AllApplications ? new List<Dictionary<string, IRealTimeApplicationPart>> { Application }
            : base.GetInformation(information);

        protected override void DisconnectInternal()
        {
            // The base disconnect runs before subscribers hear PlatformDisconnected.
            base.DisconnectInternal();
            PlatformDisconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises PlatformUnplugged and nothing else, with no plug state change here.
        /// </summary>
        public void Unplug() => PlatformUnplugged?.Invoke(this, EventArgs.Empty);

        public void UnloadApplication()
        {
            // The applications are cleared before RealTimeApplicationUnloaded is raised, so
            // handlers already see an empty dictionary.
            Application.Clear();
            RealTimeApplicationUnloaded?.Invoke(this, new RTPEventArgs("Model", "Model.sdf", DateTime.Now, false));
        }
    }

    public class InheritanceTests : IDisposable
    {
        // The library keeps the experiment service it first finds: every test registers this one.
        private static readonly ExperimentPlatforms experiment = new ExperimentPlatforms();
        /// <summary>
        /// Every platform Add created, in creation order.
        /// </summary>
        private readonly List<InheritingPlatform> platforms = new List<InheritingPlatform>();
        /// <summary>
        /// Holds the stop sequences a test puts into its Sequences table.
        /// </summary>
        private readonly SequenceController sequences = new SequenceController();
        /// <summary>
        /// The platform ids the stop sequences were run with.
        /// </summary>
        private readonly List<string> stopped = new List<string>();

        public InheritanceTests()
        {
            // Both services are registered before each test and set back to null in Dispose.
            new ServiceProvider().RegisterService<IExperimentPlatformAccess, ExperimentPlatforms>(experiment);
            new ServiceProvider().RegisterService<ISequenceController, SequenceController>(sequences);
        }

        public void Dispose()
        {
            // Goes newest first, so children added after their parents are disposed and removed
            // before those parents. The group table is then emptied.
            foreach (InheritingPlatform platform in Enumerable.Reverse(platforms))
            {
                platform.Dispose();
                experiment.Remove(platform);
            }
            experiment.Groups.Clear();
            new ServiceProvider().RegisterService<IExperimentPlatformAccess, ExperimentPlatforms>(null);
            new ServiceProvider().RegisterService<ISequenceController, SequenceController>(null);
        }

        /// <summary>Puts a platform of the library on the stand-in device into the experiment.</summary>
        private T Add<T>(T platform, string name, string ip, params string[] applications) where T : InheritingPlatform
        {
            // Device type DS6001, the platform's own IP and SynchronisationTyp 1 are seeded before
            // Create.
            var device = (StandInDevice)platform.PoInternalInterfaces;
            device.Properties["DeviceType"] = "DS6001";
            device.Properties["IPAddress"] = ip;
            device.Properties["SynchronisationTyp"] = 1;
            var featureManager = new PlatformFeatureManager();
            // The feature manager hands the shared ExperimentPlatforms to the platform under the
            // experiment support feature.
            featureManager.Features[PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport] = experiment;
            platform.Create(featureManager, null);
            // A fresh Guid becomes the experiment name, the id that ParentTypeEditor returns. The
            // display name is the text the editor lists.
            platform.PoExperimentName = Guid.NewGuid().ToString();
            platform.PoDisplayName = name;
            foreach (string application in applications)
            {
                var parts = application.Split('@');
                ((ParentPlatform)(object)platform).Application[parts[0]] = new ApplicationPart { Name = parts[0], IPAddress = parts[1] };
            }
            platforms.Add(platform);
            // Registering with the experiment makes the platform visible to the other platforms as
            // a parent or a child.
            experiment.Add(platform);
            return platform;
        }

        /// <summary>
        /// Reads the IP address now in the device, whether the platform's own or inherited.
        /// </summary>
        private static object Ip(InheritingPlatform platform) => ((StandInDevice)platform.PoInternalInterfaces).Properties["IPAddress"];

        private static string Choose(DropDownListEditor editor, object settings, string current, string text)
        {
            // Runs the drop-down editor as if the user picked the entry with this text, and
            // returns the value the editor stores.
            return (string)editor.EditValue(new Context(settings), new EditorService(text), current);
        }

        [Fact]
        public void Child_InheritsFromTheParentChosenInTheEditor_AndGetsItsOwnValuesBackWhenSwitchedOff()
        {
            // Rack A is added first. Enabling inheritance before any parent is chosen gives the
            // child Rack A's application IP, 192.168.0.10.
            Add(new ParentPlatform(), "Rack A", "192.168.0.1", "Model@192.168.0.10");
            ParentPlatform parent = Add(new ParentPlatform(), "Rack B", "192.168.0.2", "Model@192.168.0.20", "Bus@192.168.0.21");
            ((StandInDevice)parent.PoInternalInterfaces).Properties["SynchronisationTyp"] = 2;
            // Rack B is disabled, and the child shows EnablePlatform false once it inherits from
            // Rack B.
            parent.EnablePlatform = false;
            InheritingPlatform child = Add(new InheritingPlatform(), "ECU", "10.0.0.5");
            // Groups are keyed by experiment name, so the test can see which group the child ends
            // up in.
            experiment.Groups[parent.PoExperimentName] = "STG parent";
            experiment.Groups[child.PoExperimentName] = "STG own";
            InheritanceSettings settings = child.InheritanceSettings;

            settings.InheritanceEnabled = true;
            Assert.Equal("192.168.0.10", Ip(child));
            // The editor lists parents by display name but returns the chosen parent's experiment
            // name.
            string parentId = Choose(new ParentTypeEditor(), settings, null, "Rack B");
            Assert.Equal(parent.PoExperimentName, parentId);
            settings.InheritFromPlatform = parentId;

            // The getter shows the display name again, and ParentTypeConverter turns the id into
            // the same name.
            Assert.Equal("Rack B", settings.InheritFromPlatform);
            Assert.Equal("Rack B", new ParentTypeConverter().ConvertTo(null, null, parentId, typeof(string)));
            Assert.Equal("192.168.0.20|192.168.0.21", Ip(child));
            Assert.Equal("STG parent", experiment.Groups[child.PoExperimentName]);
            // The child takes the parent's group, and ModelIsExecutedInRealTime reads false.
            // EnablePlatform is false and not editable. The navigator name, default display name
            // and device node text all mention "hosted by Rack B".
            Assert.False(child.ModelIsExecutedInRealTime);
            Assert.False(child.EnablePlatform);
            Assert.False(child.EnablePlatformEditable);
            Assert.Contains("Rack B", experiment.NavigatorNames[child.PoExperimentName]);
            Assert.Contains("hosted by Rack B", DisplayNameBuilder.GetDefaultDisplayName(child));
            ((StandInDevice)child.PoInternalInterfaces).GetNodeText("Device", out string node);
            Assert.Contains("hosted by Rack B", node);

            // Switching off restores the child's own IP, group, real-time flag and enable state,
            // and a display name without the host.
            settings.InheritanceEnabled = false;
            Assert.Equal("10.0.0.5", Ip(child));
            Assert.Equal("STG own", experiment.Groups[child.PoExperimentName]);
            Assert.True(child.ModelIsExecutedInRealTime);
            Assert.True(child.EnablePlatform);
            Assert.Equal("ECU [DS6001]", DisplayNameBuilder.GetDefaultDisplayName(child));
        }

        [Fact]
        public void ParentDisconnectUnplugOrUnload_StopsTheChildAndDisconnectsIt()
        {
            ParentPlatform parent = Add(new ParentPlatform(), "Rack", "192.168.0.1", "Model@192.168.0.10");
            InheritingPlatform child = Add(new InheritingPlatform(), "ECU", "10.0.0.5");
            child.InheritanceSettings.InheritanceEnabled = true;
            // Each stop sequence records the ids it ran for and stops the child. The assert
            // therefore expects the child's id twice for each parent event.
            sequences.Sequences[SequenceTypes.StopLocalMeasurement] = new PlatformsSequence(ids => { stopped.AddRange(ids); child.StopMeasurement("Raster10ms"); });
            sequences.Sequences[SequenceTypes.StopLocalOnlineCalibration] = new PlatformsSequence(ids => { stopped.AddRange(ids); child.StopCalibration(); });
            // Both platforms are plugged before the loop.
            parent.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);
            child.SetPlatformState(PlatformStates.Plugged, PlugState.Plugged);

            // Three parent events are tried in turn: connect then disconnect, unplug, and unload
            // of the application. Before each one the child is connected and its calibration and
            // measurement are started again.
            foreach (Action parentEvent in new Action[] { () => { parent.Connect(); parent.Disconnect(); }, parent.Unplug, parent.UnloadApplication })
            {
                child.Connect();
                Assert.Equal(ConnectionState.CONNECTION_STATE_OPEN, child.ConnectionState);
                child.StartCalibration();
                child.StartMeasurement("Raster10ms");
                stopped.Clear();

                parentEvent();

                // Both stop sequences ran for the child only, its measurement is stopped and its
                // connection is closed.
                Assert.Equal(new[] { child.PoExperimentName, child.PoExperimentName }, stopped);
                Assert.Equal(MeasurementState.MEASURE_STATE_STOPPED, child.MeasurementState);
                Assert.Equal(ConnectionState.CONNECTION_STATE_CLOSED, child.ConnectionState);
            }
        }

        [Fact]
        public void ApplicationEditor_ListsTheParentsApplications_AndTheChosenOneGivesTheIPInVVContext()
        {
            ParentPlatform parent = Add(new ParentPlatform(), "Rack", "192.168.0.1", "Model@192.168.0.10", "Bus@192.168.0.11");
            // In the VVConvenience context the child picks one of the parent's applications,
            // rather than taking all of their IPs.
            InheritingPlatform child = Add(new InheritingPlatform { InheritanceContext = InheritanceContext.VVConvenience }, "ECU", "10.0.0.5");
            InheritanceSettings settings = child.InheritanceSettings;
            Assert.IsType<VVConvenienceInheritanceSettings>(settings);
            settings.InheritanceEnabled = true;
            Assert.Equal(new[] { "Model", "Bus" }, settings.ApplicationProcessNameList.Select(a => a.Name));

            settings.ApplicationProcess = Choose(new ApplicationProcessEditor(), settings, settings.ApplicationProcess, "Bus (running)");
            Assert.Equal("Bus", settings.ApplicationProcess);
            Assert.Equal("192.168.0.11", Ip(child));
            Assert.True(child.IsConnectPossible);
            // The chosen application is now listed first and marked as recently used.
            Assert.Equal(new[] { "Bus (running, recently used)", "Model (running)" }, settings.ApplicationProcessList);

            // A name that no parent application has makes connecting impossible and sets the IP to
            // InheritanceHelpers.DefaultIP.
            settings.ApplicationProcess = "Other";
            Assert.False(child.IsConnectPossible);
            Assert.Equal(InheritanceHelpers.DefaultIP, Ip(child));
        }

        [Fact]
        public void InheritanceNeedsAParentOfASupportedType_ChosenByItsName()
        {
            InheritingPlatform child = Add(new InheritingPlatform(), "ECU", "10.0.0.5");
            // Other is a StandInPlatform in the experiment but not a ParentPlatform. The finally
            // block removes and disposes it, since Dispose only tears down platforms made by Add.
            var other = new StandInPlatform();
            other.Create(new PlatformFeatureManager(), null);
            other.PoExperimentName = "Other";
            other.PoDisplayName = "Other";
            experiment.Add(other);
            try
            {
                var settings = (IPmInheritanceSettings)child.InheritanceSettings;
                // With no parent of a supported type the list is empty, and enabling throws
                // InvalidOperationException and leaves inheritance off.
                Assert.Empty(child.InheritanceSettings.InheritFromPlatformList);
                Assert.Throws<InvalidOperationException>(() => settings.InheritanceEnabled = true);
                Assert.False(settings.InheritanceEnabled);
                // An id that matches no platform converts to
                // InheritanceHelpers.NoPlatformAssigned.
                Assert.Equal(InheritanceHelpers.NoPlatformAssigned, new ParentTypeConverter().ConvertTo(null, null, "Removed", typeof(string)));

                Add(new ParentPlatform(), "Rack", "192.168.0.1", "Model@192.168.0.10");
                // Under AutomationFlag(true) the setter takes display names: Other is refused with
                // ArgumentException, while Rack is accepted and read back.
                using (new AutomationFlag(true))
                {
                    settings.InheritanceEnabled = true;
                    Assert.Throws<ArgumentException>(() => settings.InheritFromPlatform = "Other");
                    settings.InheritFromPlatform = "Rack";
                    Assert.Equal("Rack", settings.InheritFromPlatform);
                    // Assert.Throws<Exception> passes only when the exception type is exactly
                    // Exception, not a subclass.
                    Assert.Throws<Exception>(() => child.InheritanceSettings.CheckIfIpAddressIsKnown());
                }
            }
            finally
            {
                experiment.Remove(other);
                other.Dispose();
            }
        }

        [Fact]
        public void GeneralSettings_OfInheritingCalibrationAndMonitoringPlatforms_EnableAndResynchronizeInRealTimeOnly()
        {
            InheritingPlatform child = Add(new InheritingPlatform(), "ECU", "10.0.0.5");
            ((StandInDevice)child.PoInternalInterfaces).Properties["DeviceEnableResynchonisation"] = 0;
            ((StandInDevice)child.PoInternalInterfaces).Properties["CrossReadEnabled"] = 1;
            // Both wrappers act on the same child, so a change through one shows on the child and
            // through the other.
            var calibration = new InheritanceGeneralSettingsBaseCalibrationDevice(child);
            var monitoring = new Common.Inheritance.InheritanceGeneralSettingsBaseMonitoringDevice(child);

            calibration.EnablePlatform = false;
            Assert.False(child.EnablePlatform);
            Assert.False(monitoring.EnablePlatform);
            // Turning resynchronization on leaves cross read on.
            calibration.EnableResynchronizePlatform = true;
            Assert.True(calibration.EnableResynchronizePlatform);
            Assert.True(calibration.CrossRead);

            // Switching real-time off through the monitoring wrapper also turns resynchronization
            // off for calibration. Under automation, turning it back on throws COMException from
            // either wrapper.
            monitoring.ModelIsExecutedInRealTime = false;
            Assert.False(calibration.ModelIsExecutedInRealTime);
            Assert.False(calibration.EnableResynchronizePlatform);
            using (new AutomationFlag(true))
            {
                Assert.Throws<COMException>(() => calibration.EnableResynchronizePlatform = true);
                Assert.Throws<COMException>(() => monitoring.EnableResynchronizePlatform = true);
            }
        }

        [Fact]
        public void BamInterfaceNames_AndIPAddresses_AreParsedAndCombined()
        {
            // This display text, with its IP suffix, is not recognized as a BAM interface name.
            Assert.False(BamInterfaceNameParser.IsBamInterface("tornetec", "SCALEXIO (IP: 192.168.140.5)"));

            // Combine keeps the non-empty side when the other side is empty or null.
            Assert.Equal("10.0.0.2", IPAddressCombiner.Combine(string.Empty, "10.0.0.2"));
            Assert.Equal("10.0.0.1", IPAddressCombiner.Combine("10.0.0.1", null));

            // A null input yields false.
            Assert.False(InterfaceSearchAttributesBase.TryGetIPv4Address(null, out string ip));
        }

        private sealed class ApplicationPart : IRealTimeApplicationPart
        {
            /// <summary>
            /// Application entry as Add builds it from the name and IP of a name@ip argument.
            /// </summary>
            public string Name { get; set; }
            public string IPAddress { get; set; }
        }

        /// <summary>The property grid's context of the edited object.</summary>
        private sealed class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// Instance is the edited settings object. The other members return null or true, or do
            /// nothing.
            /// </summary>
            public Context(object instance) { Instance = instance; }
            public object Instance { get; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        /// <summary>The property grid's drop-down service: the user picks the entry with the given text.</summary>
        private sealed class EditorService : IWindowsFormsEditorService, IServiceProvider
        {
            private readonly string text;
            public EditorService(string text) { this.text = text; }
            /// <summary>
            /// The editor asks the provider for IWindowsFormsEditorService and gets this same
            /// object.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            public void DropDownControl(Control control)
            {
                var list = (ListBox)control;
                // Selects the entry with the exact text instead of showing the list.
                // FindStringExact returns -1 when nothing matches, and that index clears the
                // selection.
                list.SelectedIndex = list.FindStringExact(text);
            }
            public void CloseDropDown() { }
            /// <summary>
            /// Any dialog counts as cancelled.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }
    }
}
