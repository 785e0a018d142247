/*
 * Adds an offline-configuration entry to a vendor node by exposing the derived class's
 * VendorOfflineConfiguration through the configurable-item interface.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;

    public abstract class InterfaceSelectionVendorWithOfflineConfiguration : InterfaceSelectionVendor, IInterfaceSelectionOfflineConfigurableItem
    {
        #region IInterfaceSelectionOfflineConfigurableItem Members

        IInterfaceSelectionOfflineConfigurationItem IInterfaceSelectionOfflineConfigurableItem.OfflineConfiguration { get { return VendorOfflineConfiguration; } }

        #endregion


        #region Properties

        /// <summary>
        /// Returned directly through
        /// IInterfaceSelectionOfflineConfigurableItem.OfflineConfiguration.
        /// </summary>
        protected abstract InterfaceSelectionOfflineConfiguration VendorOfflineConfiguration { get; }

        #endregion
    }
}
