namespace torneTec.PlatformObjects.Controls.UserInfo
{
  internal class UserInfoSetting : IUserInfoSetting
  {
    private readonly Common.IConfigurationAccess configurationAccess;
    private readonly string userInfoName;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserInfoSetting" /> class.
    /// </summary>
    /// <param name="userInfoName">Name of the user information.</param>
    /// <param name="configurationAccess">The configuration access.</param>
    public UserInfoSetting(string userInfoName, Common.IConfigurationAccess configurationAccess)
    {
      this.userInfoName = userInfoName;
      this.configurationAccess = configurationAccess;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="UserInfoSetting" /> is enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if enabled; otherwise, <c>false</c>.
    /// </value>
    public bool Enabled
    {
      get
      {
        // A missing entry reads as 1, so a dialog is enabled until it is turned off; any nonzero
        // value counts as enabled.
        return this.configurationAccess.ReadInt32(this.Section, this.Name, valueDefault: 1) != 0;
      }

      set => this.configurationAccess.WriteInt32(this.Section, this.Name, value ? 1 : 0);
    }

    private string Name => "Enabled";

    /// <summary>
    /// For example, the name "Foo" is stored under section "UserInfo\Foo", key "Enabled".
    /// </summary>
    private string Section => "UserInfo\\" + this.userInfoName;
  }
}
