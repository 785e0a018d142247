using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface offline configuration item which can be selected and configured.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionOfflineConfigurationItem : IInterfaceSelectionSelectableItem
    {
        /// <summary>
        /// Controller identifier
        /// </summary>
        string ControllerIdentifier { get; set; }

        /// <summary>
        /// User identifier
        /// </summary>
        string UserIdentifier { get; set; }

        /// <summary>
        /// Gets display name postfix with user identifier and controller identifier.
        /// </summary>
        /// <param name="userIdentifier">User identifier</param>
        /// <param name="controllerIdentifier">Controller identifier</param>
        /// <returns>Display name postfix</returns>
        string GetDisplayNamePostfix(string userIdentifier, string controllerIdentifier);
    }
}
