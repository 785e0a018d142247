using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using torneTec.ExceptionLogger;
using torneTec.PlatformObjects.Misc;

namespace torneTec.PlatformObjects.Controls.LogFileSelectionDialog
{
  /// <summary>
  /// Interaction logic for IndicatorTextBoxControl.xaml
  /// </summary>
  public partial class IndicatorTextBoxControl : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="IndicatorTextBoxControl"/> class.
    /// </summary>
    public IndicatorTextBoxControl()
    {
      this.InitializeComponent();
      // Binding to itself lets the XAML trigger read PathInterpretation directly.
      this.DataContext = this;
    }

    /// <summary>
    /// Gets the path interpretation.
    /// </summary>
    public uint PathInterpretation
    {
      // 0 means missing or not writable (red border), 1 means writable and equal to MatchText or
      // no MatchText set, and 2 means writable but different (green border).
      get
      {
        uint interpretation = 0;
        var text = this.Text;
        // Environment variables are expanded first, so a text like "%TEMP%\logs" is checked at its
        // resolved location.
        if (FileSystemHelper.ResolveEnvironmentVariable(out var resolvedPath, this.Text))
        {
          text = resolvedPath;
        }

        if (Directory.Exists(text))
        {
          try
          {
            // Writability is probed by creating and deleting a file; an existing "check.tmp" in
            // the folder is overwritten and then removed.
            var filename = Path.Combine(text, "check.tmp");
            using (File.Create(filename))
            {
            }

            File.Delete(filename);

            // The comparison uses the raw, unresolved text, so a variable form and its expanded
            // path count as different.
            if (this.MatchText == null || this.MatchText.Equals(this.Text))
            {
              interpretation = 1;
            }
            else
            {
              interpretation = 2;
            }
          }
          catch (Exception ex)
          {
            var logger = UnexpectedExceptionLogFactory.CreateLogger(MethodBase.GetCurrentMethod()
              .DeclaringType?.Name);
            logger.Error(ex);
          }
        }

        return interpretation;
      }
    }

    /// <summary>
    /// Gets or sets the match text.
    /// </summary>
    public string MatchText { get; set; }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>
    /// The text.
    /// </value>
    public string Text
    {
      get => this.TextBox.Text;
      set
      {
        this.TextBox.Text = value;
        // Raising the event lets the trigger and the owning window re-evaluate the path.
        this.OnPropertyChanged("PathInterpretation");
      }
    }

    /// <summary>
    /// Resets to the default value.
    /// </summary>
    public void ResetToDefault()
    {
      this.Text = this.MatchText;
    }

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when a property gets changed.
    /// </summary>
    internal void OnPropertyChanged(string name)
    {
      this.PropertyChanged?.Invoke(
        this,
        new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// Handles textbox keyup.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
    private void TextBox_KeyUp(object sender, KeyEventArgs e)
    {
      // Typing does not go through the Text setter, so key-up re-raises the event to update the
      // indicator.
      this.OnPropertyChanged("PathInterpretation");
    }

    private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // The first click only moves focus into the box and is handled there, so it does not also
      // place the caret.
      if (!this.TextBox.IsKeyboardFocusWithin)
      {
        this.TextBox.Focus();
        e.Handled = true;
      }
    }
  }
}
