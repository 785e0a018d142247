using System;

namespace torneTec.PlatformObjects.Controls.UserInfo
{
  internal class UserInfo : IUserInfo
  {
    private readonly IUserInfoSetting setting;
    /// <summary>
    /// Stops a second dialog opening while one is still shown; Closed resets it.
    /// </summary>
    private bool isShown;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserInfo" /> class.
    /// </summary>
    /// <param name="setting">The setting.</param>
    public UserInfo(IUserInfoSetting setting)
    {
      this.setting = setting;
    }

    /// <summary>
    /// Gets called while closing the dialog.
    /// </summary>
    public void Closed(object sender, EventArgs e)
    {
      this.isShown = false;
      // Unsubscribes so the closed dialog no longer holds a reference to this instance.
      if (sender is Dialog.InfoDialog dialog)
      {
        dialog.Closed -= this.Closed;
      }
    }

    /// <summary>
    /// Shows the user info.
    /// </summary>
    /// <param name="title">The title.</param>
    /// <param name="info">The info.</param>
    public void Show(string title, string info)
    {
      // Skipped when disabled in the configuration, during automation, or while a dialog is
      // already open.
      if (!this.setting.Enabled || torneTec.Common.Automation.AutomationFlag.IsAutomated || this.isShown)
      {
        return;
      }

      // Set before the service lookup, so if no component service is found no dialog opens, Closed
      // never runs, and later Show calls return early.
      this.isShown = true;
      var dialog = new Dialog.InfoDialog();
      var dialogViewModel = new InfoDialogViewModel(
        title,
        info,
        () => { this.setting.Enabled = false; });

      dialog.DataContext = dialogViewModel;
      var componentService = torneTec.Common.Types.Utilities.ServiceAccess.GetService<torneTec.InterfaceDefinitions.PlatformManagement.Internal.IComponentServices>();
      if (componentService != null)
      {
        dialog.Closed += Closed;
        dialog.Show(componentService.ApplicationWindow);
      }
    }
  }
}
