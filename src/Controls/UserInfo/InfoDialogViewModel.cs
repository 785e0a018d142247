using System;

namespace torneTec.PlatformObjects.Controls.UserInfo
{
  /// <summary>
  /// Represents the info dialog view model.
  /// </summary>
  public class InfoDialogViewModel
  {
    private readonly Action deactivateDialog;

    /// <summary>
    /// Starts true, so the checkbox opens unchecked.
    /// </summary>
    private bool showDialogAgain = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="InfoDialogViewModel"/> class.
    /// </summary>
    /// <param name="title">The title.</param>
    /// <param name="info">The info.</param>
    /// <param name="deactivateDialog">The deactivate dialog.</param>
    public InfoDialogViewModel(string title, string info, Action deactivateDialog)
    {
      this.Title = title;
      this.Info = info;
      this.deactivateDialog = deactivateDialog;
    }

    /// <summary>
    /// Gets the information.
    /// </summary>
    /// <value>
    /// The information.
    /// </value>
    public string Info { get; }

    /// <summary>
    /// Gets or sets a value indicating whether to [show dialog not again].
    /// </summary>
    /// <value>
    /// <c>true</c> if [show dialog not again]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowDialogNotAgain
    {
      get => !this.showDialogAgain;
      // Checking the box calls the deactivation callback at once, before OK is clicked; unchecking
      // afterwards only flips the field and does not re-enable anything.
      set
      {
        this.showDialogAgain = !value;
        if (!this.showDialogAgain)
        {
          this.deactivateDialog();
        }
      }
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>
    /// The title.
    /// </value>
    public string Title { get; }
  }
}
