namespace torneTec.PlatformObjects.Controls.UserInfo
{
  /// <summary>
  /// Represents the user information factory.
  /// </summary>
  public class UserInfoFactory : IUserInfoFactory
  {
    /// <summary>
    /// Each Create builds a fresh setting over this shared configuration, so infos created with the
    /// same name share one stored flag.
    /// </summary>
    private readonly Common.IConfigurationAccess configurationAccess;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserInfoFactory" /> class.
    /// </summary>
    /// <param name="configurationAccess">The configuration access.</param>
    public UserInfoFactory(Common.IConfigurationAccess configurationAccess)
    {
      this.configurationAccess = configurationAccess;
    }

    /// <summary>
    /// Creates an user info by the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>
    /// The user info.
    /// </returns>
    public IUserInfo Create(string name)
    {
      return new UserInfo(new UserInfoSetting(name, this.configurationAccess));
    }
  }
}
