namespace torneTec.PlatformObjects.Controls.UserInfo
{
    /// <summary>
    /// Defines a user info setting interface.
    /// </summary>
    public interface IUserInfoSetting
    {
        /// <summary>
        /// Gets or sets enabled flag.
        /// </summary>
        bool Enabled { get; set; }
    }
}
