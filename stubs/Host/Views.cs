// Stand-in for the host services the WPF views use: the help desk, the wait cursor,
// the component services' application window, the hardware protocol types and the help ids.
using System;

namespace torneTec.Common.Help
{
    public interface IHelpDesk
    {
        void Open(string helpFile, string helpId);
    }
}

namespace torneTec.Common.WaitCursor
{
    public interface IDSWaitCursorManager
    {
        void Begin();
        void End();
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public interface IComponentServices
    {
        IntPtr ApplicationWindow { get; }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    public static class PlatformManagementHelpIDs
    {
        public const int IDS_HELP_ETHERNET_INTERFACE_SELECTION = 11176;
        public const int IDS_HELP_KLINE_INTERFACE_SELECTION = 11177;
    }
}

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement.HardwareInterface
{
    public enum ProtocolType { CAN, LIN, FlexRay, Ethernet, K_Line }
}
