// Stand-in for the host's platform management interfaces (torneTec.InterfaceDefinitions.PlatformManagement
// and its Internal and CDNG parts): what a platform is to the host, the feature manager, platform states,
// properties and information, and the constants the platforms use.
using System;
using System.Collections.Generic;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public interface IPlatformObject
    {
        string PoName { get; set; }
        string PoExperimentName { get; set; }
        string PoDisplayName { get; set; }
        object PoInternalInterfaces { get; }
        PfmPlatformType ProvidedPlatformType { get; }
        bool PoActive { get; set; }
        bool Create(object featureManager, object configuration);
        object[] ProvideWizardPages(WizardPurpose purpose, int commandID);
        ErrorStates VerifyConfiguration();
    }

    public interface IPlatformObjectEvents
    {
        event EventHandler<EventArgs> OnRecreate;
        event EventHandler<PlatformDirtyEventArgs> OnPlatformDirty;
    }

    public interface IPlatformProperties
    {
        bool GetProperty(PlatformProperty propertyType, out object property);
    }

    public interface IBasePlatform
    {
        void Connect();
        void Disconnect();
        object GetPlatformState(PlatformStates state);
        object GetPlatformObjectByName(string name, string type);
    }

    public interface IPlatformInformation
    {
        object GetPlatformInformation(PlatformInformation poInformation);
        bool HasPlatformInformation(PlatformInformation poInformation);
    }

    /// <summary>The host's feature manager as the platforms see it.</summary>
    public interface IFeatureManager
    {
        object GetFeature(string name);
        object GetSTAInvoker();
        object GetPlatformObjectAccess();
        void DisplayHelpMessage(string message, int helpId, IntPtr handle);
    }

    /// <summary>
    /// The host's feature manager: the features handed to it by name, the STA invoker of the thread that
    /// created it, and the platform object access.
    /// </summary>
    public class PlatformFeatureManager : IFeatureManager
    {
        private readonly torneTec.Common.Automation.STAInvoker m_Invoker = new torneTec.Common.Automation.STAInvoker();

        public Dictionary<string, object> Features { get; } = new Dictionary<string, object>();

        public object PlatformObjectAccess { get; set; }

        public object GetFeature(string name) { return Features.TryGetValue(name, out object feature) ? feature : null; }

        public object GetSTAInvoker() { return m_Invoker; }

        public object GetPlatformObjectAccess() { return PlatformObjectAccess; }

        public void DisplayHelpMessage(string message, int helpId, IntPtr handle) { Console.Error.WriteLine("{0} (help {1})", message, helpId); }
    }

    public interface IPlatformObjectManager2
    {
        IPlatformSeeker GetSeeker(IPlatformObject platform);
    }

    public interface IPlatformSeeker
    {
        IPlatformObject ApplyPlatformAssignment(object stream, IPlatformObject platform);
    }

    public interface IPlatformTree { }

    /// <summary>The I/O sub-platforms of a device, by type.</summary>
    public interface IIOPlatforms
    {
        int Count { get; }
        bool Contains(string type);
        object Item(string type);
    }

    // Roles a platform takes for the host; the host asks for them by type.
    public interface IPlatformVerification { }
    public interface IPrepareCalibrationMeasurement { }
    public interface IPlatformCalibration { }
    public interface IPlatformMeasurement { }

    public interface IPlatformIconProvider
    {
        System.Drawing.Image GetIcon(object index);
        System.Drawing.Image GetStateIcon(int index);
        System.Drawing.Image GetMenuIcon(object index);
        System.Drawing.Image GetMembershipIcon(object state);
    }

    public interface IContextMenuInvoke
    {
        bool GetMenuItemEnabled(object source, string nodeType, string platformName, int command, int menuId);
        void InvokeMenuCommand(string nodeType, string platformName, int command, int menuId);
    }

    /// <summary>Further information a platform extension may carry, such as inheritance settings.</summary>
    public interface IExtensionInformation
    {
        bool HasInformation(ExtensionInformation information);
        object GetInformation(ExtensionInformation information);
    }

    public enum ExtensionInformation { DisplayName, TaskReservation, ActiveApplication, AllApplications, ApplicationProcess, InheritanceSettings }

    public interface IGlobalStateProvider
    {
        bool SendGlobalNotification(GlobalNotification notification, object[] args);
        void GetGlobalState(GlobalState state, out int value);
    }

    public enum GlobalNotification { PlatformHasChanged, SystemIsConnected, SystemIsVerified }

    public enum GlobalState { Busy, Calibration, Measurement }

    public enum BoolState { Unknown = -1, Off, On }

    public enum MeasureState { UndefinedState = -1, Stopped, Measuring }

    public class RTPEventArgs : EventArgs
    {
        public RTPEventArgs(string name, string path, DateTime date, bool inFlash) { }
    }

    public interface IPlatformRegistrationInfo { }

    public class PlatformDirtyEventArgs : EventArgs
    {
        public PlatformDirtyEventArgs(List<string> propertyNames, string description) { }
    }

    public enum PlatformStates
    {
        Calibration, Connection, Measurement, Plugged, ProposedCalibration, Online,
        PlatformStateCalibration = Calibration, PScalibrationState = Calibration,
        PlatformStateConnection = Connection, PSconnectionState = Connection, ConnectionState = Connection,
        PlatformStateMeasurement = Measurement, PSmeasurementState = Measurement,
        PlatformStatePlug = Plugged,
        PlatformStateProposedCalibration = ProposedCalibration,
    }

    public enum PlatformProperty
    {
        DeviceType, VariableDescription, QuickStartEnabled, DeviceConnection, EnableRefreshInterfaceConnection,
        DeviceApplicationConcept, AssignHardwareType, AssignedDeviceSeriesName, DeviceUniqueName, DeviceDefaultRegName,
        IsMPSystemDevice, NetworkClient, HostName, PortAddress, DeviceMemoryPage, DeviceMemoryPageNames,
        DeviceMemoryPageCMD, DeviceMemoryPageDescripton, IsDeviceInExperiment, DeviceDriverName, SerialNumber,
        AssignmentMode, ProcessorName, EnableTopologyCheck, DisplayName, DeviceStatusMask, DeviceCalibrationStateMask,
        DeviceConnectionType, NetClientName, PortNumber, AssignedBoardName, AssignedBoardSerialNumber, propState, BoardName,
        PlatformPropertyDisplayName = DisplayName, CHANNEL = ProcessorName, VariableDescriptionPath = VariableDescription,
    }

    public enum PlatformInformation
    {
        PlatformInformationInstanceImage, PlatformInformationOverlayImage, PlatformInformationExperimentName,
        PlatformInformationDisplayName, PlatformInformationUseDefaultPlatformData, PlatformInformationDeviceDriver,
        PlatformInformationDeviceConnection, PlatformInformationDeviceFileExtensions, PlatformInformationDeviceFileFilter,
        PlatformInformationIsImageBasedPlatform, PlatformInformationNetworkClient, PlatformInformationPlatformName,
        PlatformInformationPlatformType, PlatformInformationSerialNumber, PlatformInformationDeviceType,
        ProcessorState, RealTimeApplicationPath, VariableDescriptionPath, BoardName,
        PlatformType = PlatformInformationPlatformType,
    }

    public enum PlatformCalibrationState
    {
        Inactive, Active,
        CALIB_STATE_STOPPED = Inactive, PlatformUncalibrated = Inactive, Released = Inactive,
        CALIB_STATE_STARTED = Active, OnlineCalibrationRunning = Active,
    }

    public enum MeasurementState
    {
        Stopped, Started,
        MEASURE_STATE_STOPPED = Stopped, MeasurementStopped = Stopped,
        MEASURE_STATE_STARTED = Started, MeasurementRunning = Started,
    }

    public enum PlugState { Unplugged, Plugged, PlugStateNoPlugConnected = Unplugged }

    public enum PlatformProposedCalibrationState { Inactive, CalibrationOfTheModelPending }

    [Flags]
    public enum Capabilities { None = 0, Calibration = 1, Measurement = 2 }

    public enum ErrorStates { NoError, DeviceObjectNotCreated }

    public enum WizardPurpose { Configuration, DeviceConfiguration, ShowECUMemorySegments }

    /// <summary>Names and numbers the host gives the platform management.</summary>
    public static class PlatformManagementConstants
    {
        public const int s_PlatformManagement = 6;
        public const string s_FeatureProviderGlobaleStateManager = "GlobalStateManager";
        public const string s_FeatureProviderProjectExperimentSupport = "ProjectExperimentSupport";
        public const string s_FeatureProviderContextmenuProvider = "ContextMenuProvider";

        public static string GetComponentName() { return "PlatformManagement"; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    /// <summary>Inheritance of settings from a parent platform in the experiment.</summary>
    public interface IPropertiesInheritanceInternal
    {
        bool InheritanceEnabled { get; }
        string InheritFromPlatform { get; }
        string GetParentDisplayNameFromID(string id);
    }

    /// <summary>A platform that can be enabled and disabled.</summary>
    public interface IEnablePlatformProperty
    {
        bool EnablePlatform { get; set; }
        bool EnablePlatformEditable { get; }
        event EventHandler<EnablePlatformEventArgs> EnablePlatformChanged;
    }

    public class EnablePlatformEventArgs : EventArgs
    {
        public IPlatformObject PlatformObject { get; set; }
    }

    public interface IAddPlatformProviderInternal
    {
        bool IsAssignablePlatform(IPlatformObject platform);
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Assignment
{
    public interface IPlatformAssignment2
    {
        IPlatformObject AssignedPlatform { get; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces
{
    public enum SystemType { SinglePlatform, SPM }

    /// <summary>Reads system description files of real-time applications.</summary>
    public interface ISdfParser
    {
        SystemType GetSystemType(string sdfPath);
        string GetTargetPath(string sdfPath);
        int GetPlatformType(string sdfPath);
    }

    public interface IOnlineCalibrationProvider
    {
        void StartOnlineCalibration(IPlatformObject platform);
        void StopOnlineCalibration(IPlatformObject platform);
        void StartMeasurement(IPlatformObject platform);
        void StopMeasurement(IPlatformObject platform);
    }
}

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    using torneTec.PlatformManagement.Automation;

    /// <summary>The host's platform types; shared names keep the values of the automation's PlatformType.</summary>
    public enum PfmPlatformType
    {
        PFM_PLATFORM_NONE = -1, PFM_PLATFORM_CORE = -2, RealEcu = -3, Simulator = -4, EventSimulator = -5, CalibrationService = -6,
        ScalexIO = PlatformType.SCALEXIO,
    }

    [Flags]
    public enum PfmCapabilities { None = 0, Calibration = 1, Measurement = 2 }

    public enum PfmConnectionState { Disconnected = ConnectionState.Disconnected, Connected = ConnectionState.Connected }
}
