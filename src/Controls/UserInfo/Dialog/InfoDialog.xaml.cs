using System.Windows;
using torneTec.PlatformObjects.Controls.Base;

namespace torneTec.PlatformObjects.Controls.UserInfo.Dialog
{
  /// <summary>
  /// Interaction logic for InfoDialog.xaml
  /// </summary>
  public partial class InfoDialog : DialogBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InfoDialog"/> class.
    /// </summary>
    public InfoDialog()
    {
      this.InitializeComponent();
      // With no close button, the OK button is how the user leaves, and its handler closes the
      // dialog.
      this.ShowCloseButton = false;
    }

    /// <summary>
    /// Gets called if the button okay gets clicked.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
