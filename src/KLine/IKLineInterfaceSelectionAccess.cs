using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// Advanced interface selection interface for KLine device.
    /// </summary>
    public interface IKLineInterfaceSelectionAccess
    {
        /// <summary>
        /// IPmKLineInterfaceSelection instance to query and configure channel parameters.
        /// </summary>
        IPmKLineInterfaceSelection KLineInterfaceSelection
        {
            // Returns the selection object used to read and set the channel parameters.
            get;
        }

        /// <summary>
        /// Valid property marking existance of a channel to be connected.
        /// </summary>
        bool Valid
        {
            // True only while a channel to connect to exists; it is kept in step by
            // UpdateAvailableChannelsAndCurrentSelection.
            get;
            set;
        }

        /// <summary>
        /// Checkup current selection of channel to be connected.
        /// </summary>
        void UpdateAvailableChannelsAndCurrentSelection();
    }
}
