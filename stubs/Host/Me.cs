// Stand-in for the ME device interface of the COM device driver (DEVICELib): the hardware the device finds.
namespace DEVICELib
{
    public interface IMEPlatformBase
    {
        /// <summary>The hardware found, each entry {name, serial number, comment}; returns 0 or a message stack.</summary>
        int MEPlatformBase_GetAvailableHardware(out object[] hardware);
    }
}
