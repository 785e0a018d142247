using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using torneTec.Common.Help;
using torneTec.Common.Types.Utilities;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel;
using torneTec.ExceptionLogger;
using torneTec.PlatformObjects.Misc;
using Forms = System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls.LogFileSelectionDialog
{
  /// <summary>
  /// Interaction logic for LogFileBrowser.xaml
  /// </summary>
  public partial class LogFileBrowser : Window, INotifyPropertyChanged
  {
    private const string PropertyNameIsOkAllowed = "IsOkAllowed";

    private InterfaceSelectionCommand helpCommand;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogFileBrowser"/> class.
    /// </summary>
    public LogFileBrowser()
    {
      this.InitializeComponent();
      this.DataContext = this;
    }

    /// <summary>
    /// Gets or sets the warning.
    /// </summary>
    /// <value>
    /// The warning.
    /// </value>
    public string Warning { get; set; }

    /// <summary>
    /// Gets or sets the default path.
    /// </summary>
    /// <value>
    /// The default path.
    /// </value>
    public string DefaultPath { get; set; }

    /// <summary>
    /// Gets or sets the user path.
    /// </summary>
    /// <value>
    /// The user path.
    /// </value>
    public string UserPath { get; set; }

    /// <summary>
    /// Gets or sets the folder browser dialog info text.
    /// </summary>
    /// <value>
    /// The folder browser dialog info text.
    /// </value>
    public string FolderBrowserDialogInfoText { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is ok allowed.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is ok allowed; otherwise, <c>false</c>.
    /// </value>
    public bool IsOkAllowed
    {
      get
      {
        var pathInterpretation = this.PathTextBox.PathInterpretation;
        // PathInterpretation never returns 3, so in effect OK is allowed for 1 and 2.
        return pathInterpretation != 0 && pathInterpretation != 3;
      }
    }

    /// <summary>
    /// Gets the help command.
    /// </summary>
    /// <value>
    /// The help command.
    /// </value>
    public InterfaceSelectionCommand HelpCommand => this.helpCommand ?? (this.helpCommand = new InterfaceSelectionCommand(this.HelpExecuted));

    /// <summary>
    /// Opens the help for this dialog.
    /// </summary>
    /// <param name="notUsed">Not used.</param>
    private void HelpExecuted(object notUsed)
    {
      // GetService may return null if no help desk is registered; that case is not checked here.
      var helpDesk = ServiceAccess.GetService<IHelpDesk>();
      helpDesk.Open(string.Empty, "torneTec.PlatformObjects.Controls.LogFileSelectionDialog");
    }

    /// <summary>
    /// Properties are copied into the controls on load, so values set after the window is loaded
    /// are not shown.
    /// </summary>
    private void WindowLoaded(object sender, object e)
    {
      this.WarningTextBlock.Text = this.Warning;

      this.PathTextBox.Text = this.UserPath;
      // MatchText is assigned after Text, so the Text setter's notification is raised before the
      // default path is known; the explicit notifications below repeat it.
      this.PathTextBox.MatchText = this.DefaultPath;

      this.DefaultPathTextBlock.Text = this.DefaultPath;

      this.OnPropertyChanged(PropertyNameIsOkAllowed);
      // Passing null for both arguments is fine because the handler ignores them.
      this.PathTextBoxPropertyChanged(null, null);
    }

    /// <summary>
    /// Event handler for the reset button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Handler_ResetButtonClicked(object sender, RoutedEventArgs e)
    {
      this.PathTextBox.ResetToDefault();

      this.OnPropertyChanged(PropertyNameIsOkAllowed);
    }

    /// <summary>
    /// Event handler for the browse button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Handler_BrowseButtonClicked(object sender, RoutedEventArgs e)
    {
      var folderDlg = new Forms.FolderBrowserDialog
      {
        SelectedPath = this.UserPath,
        Description = this.FolderBrowserDialogInfoText
      };

      // When the user cancels, the text is left unchanged.
      if (folderDlg.ShowDialog() == Forms.DialogResult.OK)
      {
        this.PathTextBox.Text = folderDlg.SelectedPath;
      }

      this.OnPropertyChanged(PropertyNameIsOkAllowed);
    }

    /// <summary>
    /// Event handler for OK button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Handler_OkButtonClicked(object sender, RoutedEventArgs e)
    {
      // The raw text is stored without expanding environment variables, so callers receive
      // unresolved forms such as "%TEMP%\logs".
      this.UserPath = this.PathTextBox.Text;

      // Setting DialogResult on a window shown with ShowDialog already closes it; the Close call
      // follows that.
      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// Event handler for cancel button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Handler_CancelButtonClicked(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when a property value changes.
    /// </summary>
    /// <param name="name">The name.</param>
    internal void OnPropertyChanged(string name)
    {
      this.PropertyChanged?.Invoke(
        this,
        new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Gets called when the path textbox has a new text value.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    public void PathTextBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.OnPropertyChanged(PropertyNameIsOkAllowed);
    }

    private void DefaultPathTextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Shell execute opens the folder in the associated program; a missing path throws, and
        // that error is logged.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.DefaultPath) { UseShellExecute = true });
      }
      catch (Exception ex)
      {
        var logger = UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod()
          .DeclaringType?.Name);
        logger.Error(ex);
      }
    }
  }
}
