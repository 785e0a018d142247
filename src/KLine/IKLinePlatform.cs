using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// KLine platform wrapper interface.
    /// </summary>
    public interface IKLinePlatform
    {
        /// <summary>
        /// Gets or sets information about the bus-savvy hardware channel that is selected for use with a K-Line ASM platform
        /// </summary>
        KLineSelectedChannelIdentity SelectedChannel
        {
            // The channel chosen for use, which may differ from ConnectedChannel until the
            // platform reconnects.
            get;
            set;
        }

        /// <summary>
        /// Gets information about the bus-savvy hardware channel that already is connected to a K-Line ASM platform (when the platform is currently connected to a KLine HardwareCN provider)
        /// </summary>
        KLineChannelIdentity ConnectedChannel
        {
            // Meaningful only while IsPlatformConnectedToHardware is true.
            get;
        }

        /// <summary>
        /// Gets a listing of the detected KLine channels
        /// </summary>
        KLineChannelIdentity[] AvailableKLineChannels
        {
            // A snapshot of the channels detected at the time of the call.
            get;
        }

        /// <summary>
        /// Gets a flag that only returns true when a ASM KLine platform is currently connected to a real KLine interface
        /// </summary>
        bool IsPlatformConnectedToHardware
        {
            get;
        }

        /// <summary>
        /// Determine the connectivity state of this ASM platform
        /// </summary>
        ConnectionState ConnectionState
        {
            get;
        }
    }
}
