using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Defines an interface selection item which provides user information.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionUserInfoProvider : IInterfaceSelectionItem
    {
        /// <summary>
        /// Gets user information. If no information is available this shall return null.
        /// </summary>
        IInterfaceSelectionUserInfo UserInfo { get; }

        /// <summary>
        /// Accepts a user information. That allows these items create messages with their related UI-representation.
        /// </summary>
        /// <param name="info">A user information.</param>
        void AcceptUserInfo(IInterfaceSelectionUserInfo info);
    }
}
