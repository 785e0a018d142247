// Stand-in for the host tool's inheritance automation interface (torneTec.PlatformManagement.Automation): declarations only.
namespace torneTec.PlatformManagement.Automation
{
    public interface IPmInheritanceSettings
    {
        bool InheritanceEnabled { get; set; }
        string InheritFromPlatform { get; set; }
        string ApplicationProcess { get; set; }
        bool IPAddressEnabled { get; set; }
        bool SimulationTimeGroupEnabled { get; set; }
        bool ModelIsExecutedInRealTimeEnabled { get; set; }
    }
}
