namespace torneTec.PlatformObjects.Controls.UserInfo
{
    /// <summary>
    /// Interface for creating user info.
    /// </summary>
    public interface IUserInfoFactory
    {
        /// <summary>
        /// Create an user information for specific notifications.
        /// </summary>
        /// <param name="name">Notifications name.</param>
        /// <returns>An user info instance.</returns>
        IUserInfo Create(string name);
    }
}
