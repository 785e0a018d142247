// Stand-in for the host tool's automation interfaces of the general settings and memory segments (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmBusPlatformGeneralSettings
    {
        bool ReadSettingsFromVariableDescription { get; set; }
        bool PreferSettingsFromVariableDescription { get; set; }
        bool EnableResynchronizePlatform { get; set; }
        bool EnablePlatform { get; set; }
    }

    public interface IPmCalibrationPlatformGeneralSettings
    {
        bool ConfirmAutomaticPageSwitch { get; set; }
        bool VerifyPageConsistency { get; set; }
        InitialPageType InitialPage { get; set; }
        bool CrossRead { get; set; }
        bool DisplayStatusInformation { get; set; }
        OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }
        AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }
        OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }
        bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior);
        bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior);
    }

    public interface IPmCalibrationPlatformProtocolLogging
    {
        string LogFilesDirectoryName { get; set; }
        int MaximumFileSize { get; set; }
        ProtocolConfigurationLogging Configuration { get; set; }
        ProtocolCommunicationLogging Communication { get; set; }
    }

    public interface IPmMemorySegment
    {
        string Name { get; set; }
        string Description { get; set; }
        int StartAddress { get; set; }
        int Size { get; set; }
        int EndAddress { get; }
        MemorySegmentType Type { get; set; }
    }

    public interface IPmMemorySegments
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmMemorySegment Add(int StartAddress, int Size);
        void Remove(object Index);
        IPmMemorySegment Item(object Index);
        bool Contains(string MemorySegmentName);
    }

    /// <summary>Sub-platform object handed out by a device's sub-device factory.</summary>
    public interface IPmIOPlatform
    {
    }

    public interface IPmIOPlatforms
    {
        bool Contains(string Name);
        IPmIOPlatform Item(object Index);
    }

    /// <summary>Online calibration command; the value is the device's command code.</summary>
    public enum OnlineCalibrationBehavior
    {
        NoCommandActive,
        LoadFromNVRam,
        ApplyToWorkingPage,
        StoreToNVRam,
        EnterCalibrationWS,
        LeaveCalibrationWS,
        FromExpSetup,
        ControlPageSwitching,
        StopControlPageSwitching,
        ControlAndEnterWorkspace,
        StopControlAndLeaveWorkspace,
    }

    public enum InitialPageType
    {
        All,
        GroupSpecific,
        EcuSpecific,
        None,
        LastUsedPage = None,
    }

    public enum AutomaticReconnectBehavior
    {
        NotAvailable,
        PartialReconnect,
        CompleteReconnect,
    }

    public enum ProtocolCommunicationLogging
    {
        pi_Communicationlog_Off,
        pi_Communicationlog_ErrorsOnly,
        pi_Communicationlog_All,
    }

    public enum ProtocolConfigurationLogging
    {
        pi_Configurationlog_Off,
        pi_Configurationlog_On,
    }

    public enum MemorySegmentType
    {
        msRead,
    }
}
