// Stand-in for the host tool's RDV automation interfaces and enums (torneTec.PlatformManagement.Automation): declarations only.
using System;
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmRealTimeApplication
    {
        string FullPath { get; }
        string Name { get; }
        DateTime BuildDateTime { get; }
    }

    public interface IPmInventoryInformation
    {
        string XMLInventoryInformation { get; }
        string ModuleVersion { get; }
    }

    public interface IPmRegisterInfos
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        bool Contains(object Index);
        object Item(object Index);
        void Add(object registerInfo);
        void Remove(object Index);
        bool RemoveAll();
    }

    /// <summary>How a platform is assigned to a board; the value is the device's assignment code.</summary>
    public enum AssignmentMode
    {
        ASSIGNMENT_AUTOMATIC = 0,
        ASSIGNMENT_EQUAL_OR_ANY = 1,
        SERIAL_NUMBER_OR_BOARD_NAME = ASSIGNMENT_EQUAL_OR_ANY,
        ASSIGNMENT_EQUAL = 2,
        TARGET_ETHERNET_ADDRESS = ASSIGNMENT_EQUAL,
    }

    /// <summary>How a board is reached; the value is the device's connection code.</summary>
    public enum InterfaceConnectionType
    {
        Local = 0,
        BOARD_ON_GUEST_OS = Local,
        Netclient = 1,
        GUEST_OS_CLIENT = Netclient,
    }

    public enum ProcessorState
    {
        Unknown,
        Running,
        RunRealtimeApplication = Running,
        FlashRunning,
        FlashRealtimeApplication = FlashRunning,
        Reset,
        ResetRealtimeApplication = Reset,
        LoopMode,
        ShutdownRealtimeApplication = LoopMode,
    }
}
