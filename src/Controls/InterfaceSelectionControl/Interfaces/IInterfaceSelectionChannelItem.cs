using System;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface selection channel item which can be selected and hold IP-address.
    /// </summary>
    internal interface IInterfaceSelectionChannelItem : IInterfaceSelectionSelectableItem
    {
        /// <summary>
        /// Gets IP-address.
        /// </summary>
        String IPAddress { get; }
    }
}
