namespace torneTec.PlatformObjects.Controls.UserInfo
{
    /// <summary>
    /// Interface for notifications.
    /// </summary>
    public interface IUserInfo
    {
        /// <summary>
        /// Show an info notification with title and information text.
        /// </summary>
        /// <param name="title">Notification title.</param>
        /// <param name="info">Notification information text.</param>
        void Show(string title, string info);
    }
}
