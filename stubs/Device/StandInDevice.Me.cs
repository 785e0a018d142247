// Stand-in for the ME part of a COM device driver: the hardware the device finds is what its caller hands it.
using DEVICELib;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IMEPlatformBase
    {
        /// <summary>The ME hardware the device finds, each entry {name, serial number, comment}.</summary>
        public object[] MeHardware { get; set; }

        public int MEPlatformBase_GetAvailableHardware(out object[] hardware)
        {
            hardware = MeHardware;
            return Call("MEPlatformBase_GetAvailableHardware");
        }
    }
}
