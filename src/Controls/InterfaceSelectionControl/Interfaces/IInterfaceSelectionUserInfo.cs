using System;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces
{
    /// <summary>
    /// Enumerates the severity of a user information.
    /// </summary>
    [ComVisible(false)]
    public enum UserInfoSeverity
    {
        /// <summary>
        /// Specifies an user information which is only of informational nature.
        /// </summary>
        Info = 0
    }

    /// <summary>
    /// Defines an interface selection user info interface.
    /// </summary>
    [ComVisible(false)]
    public interface IInterfaceSelectionUserInfo : IEquatable<IInterfaceSelectionUserInfo>
    {
        /// <summary>
        /// Gets a message
        /// </summary>
        String Message { get; }

        /// <summary>
        /// Gets severity of the message.
        /// </summary>
        UserInfoSeverity Severity { get; }
    }
}
