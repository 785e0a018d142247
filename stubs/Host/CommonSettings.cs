// Stand-in for the device driver values of the general settings (torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums)
// and the host's list of longs (torneTec.Common.DataTypes).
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
