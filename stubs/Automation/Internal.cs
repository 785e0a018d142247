// Stand-in for the host tool's internal automation interfaces (torneTec.PlatformManagement.Automation.Internal): declarations only.
namespace torneTec.PlatformManagement.Automation.Internal
{
    public interface IPmBasePlatform
    {
        bool IsAutomated { get; }
    }

    /// <summary>Internal side of a real-time application; the code names none of its members.</summary>
    public interface IPmRealTimeApplicationBase
    {
    }

    public interface IPmXCPCounterSettingsInternal
    {
        bool PacketCounterValidation { get; set; }
    }
}
