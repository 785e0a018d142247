using System;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Represents the identity data of a CAN hardware channel.
    /// </summary>
    public struct CANChannelIdentity
    {
        /// <summary>
        /// Vendor name of the channel's interface
        /// </summary>
        public string VendorName;

        /// <summary>
        /// Name of the channel's interface
        /// </summary>
        public string InterfaceName;

        /// <summary>
        /// Channel index. On an interface with two channels, this would be 0 or 1
        /// </summary>
        public int ChannelIndex;

        /// <summary>
        /// The interface's serial number
        /// </summary>
        public string InterfaceSerialNumber;

        /// <summary>
        /// Boolean flag that indicates if the interface supports a user-configurable identification
        /// string, so that its physical location can be detected out of the box
        /// </summary>
        public bool InterfaceSupportsUserID;

        /// <summary>
        /// The user-id string, if the interface supports that
        /// </summary>
        public string InterfaceUserID;
    }
}
