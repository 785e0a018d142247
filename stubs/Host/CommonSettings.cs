// Stand-in for the device driver values of the general settings and the protocol logging
// (torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums, InternalDeviceEnumsLib), the XCP device's
// value check, optional commands and ECU states (DeviceInterfacesLib.XCP) and the host's list of longs (torneTec.Common.DataTypes).
namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    /// <summary>Online calibration commands of the device; codes equal to the automation enum's.</summary>
    public enum DevicePredefCalMemoryCommands
    {
        NoCommandActive, LoadFromNVRam, ApplyToWorkingPage, StoreToNVRam, EnterCalibrationWS, LeaveCalibrationWS,
        FromExpSetup, ControlPageSwitching, StopControlPageSwitching, ControlAndEnterWoksparce,
    }

    public enum DeviceAutomaticReconnectConcept { None, Partial, Complete, Prepared, PreparedAndNotAvailable }

    public enum DeviceCalibrationConcepts { Standard, ControlAutoLeaveWorkspace }

    public enum AutomaticPageSwitchValue { Disabled, Enabled }

    public enum SetActivePageBehaviour { Global, GroupSpecific, EcuSpecific, None }

    public enum StdPropertyUsage { StdPropertyUsageSelectableList }
}

namespace torneTec.Common.DataTypes
{
    /// <summary>A list of integers handed across the COM boundary.</summary>
    public interface ILongs
    {
        int Count { get; }
        int Item(int index);
    }
}

namespace torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib
{
    public enum LogLevel { LogLevelOff, LogLevelError, LogLevelErrorAndConfig, LogLevelAll }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP
{
    public interface IXcpPlatformBase
    {
        /// <summary>Leaves <paramref name="verifiedValue"/> null when the value is accepted, else sets the corrected value.</summary>
        void VerifyPropertyValue(int propertyId, object value, ref object verifiedValue);

        bool IsOptionalXcpCommandEnabled(int commandId);
        void EnableOptionalXcpCommand(int commandId, bool enable);

        int RsrcCALPAGAvailable();
        int RsrcDAQAvailable();
        int RsrcSTIMAvailable();
        int RsrcPGMAvailable();
        int RsrcCALPAGProtected();
        int RsrcDAQProtected();
        int RsrcSTIMProtected();
        int RsrcPGMProtected();

        int EcuStateStoreCalRequ();
        int EcuStateStoreDaqRequ();
        int EcuStateClrDaqRequ();
        int EcuStateDaqRunning();
        int EcuStateResume();
    }
}
