using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an offline configurable interface selection item interface.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionOfflineConfigurableItem : IInterfaceSelectionItem
    {
        /// <summary>
        /// Gets the interface selection offline configuration item.
        /// </summary>
        IInterfaceSelectionOfflineConfigurationItem OfflineConfiguration { get; }
    }
}
