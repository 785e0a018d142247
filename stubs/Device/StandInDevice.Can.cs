// Stand-in device: its CAN channels, from the vendors and channel infos its caller hands it
// ({vendor, interface name, 1-based channel index, serial number, supports-user-id 1/0, user id}).
using System.Collections.Generic;
using torneTec.PlatformManagement.Automation;

namespace torneTec.StandIn
{
    public partial class StandInDevice : ICANPlatformBase
    {
        public List<string> CanVendors { get; } = new List<string>();

        public List<object[]> CanChannels { get; } = new List<object[]>();

        public int CANPlatformBase_GetAvailableChannels(out string[] vendors, out object[] infos)
        {
            vendors = CanVendors.ToArray();
            infos = CanChannels.ToArray();
            return Call("CANPlatformBase_GetAvailableChannels");
        }

        /// <summary>The interface keeps the new user identifier on all its channels.</summary>
        public int CANPlatformBase_FlashUserID(string vendor, string interfaceName, string serialNumber, string userId)
        {
            foreach (object[] info in CanChannels)
            {
                if (vendor == (string)info[0] && interfaceName == (string)info[1] && serialNumber == (string)info[3])
                {
                    info[5] = userId;
                }
            }
            return Call("CANPlatformBase_FlashUserID " + userId);
        }

        public int CANPlatformBase_UpdateCANInterfaceView() { return Call("CANPlatformBase_UpdateCANInterfaceView"); }
    }
}
