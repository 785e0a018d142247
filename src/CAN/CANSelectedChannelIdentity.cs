/*
 * Holds a CAN channel selection as a sequential struct with two flags and a nested channel
 * identity. InitData fills it through an out parameter, setting both flags false, the channel
 * strings empty, the index zero and user-ID support false.
 */
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.CAN
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CANSelectedChannelIdentity
    {
        public bool AutomaticAssignment;
        public bool OfflineConfiguration;
        public CANChannelIdentity Channel;
 
        static public void InitData(out CANSelectedChannelIdentity Selection)
        {
            Selection.AutomaticAssignment = false;
            Selection.OfflineConfiguration   = false;
            Selection.Channel.VendorName = "";
            Selection.Channel.InterfaceName      = "";
            Selection.Channel.ChannelIndex       = 0;
            Selection.Channel.InterfaceSerialNumber    = "";
            Selection.Channel.InterfaceUserID          = "";
            Selection.Channel.InterfaceSupportsUserID  = false;
        }
    }
}
