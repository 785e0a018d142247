/*
 * Builds an offline configuration view model from the given item as the window's data context, and
 * closes the window with a true result when OK is clicked.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View
{
    /// <summary>
    /// Interaction logic for OfflineConfigurationDialog.xaml
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "XAML requires this middle mouse button.")]
    public partial class OfflineConfigurationDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineConfigurationDialog"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public OfflineConfigurationDialog(InterfaceSelectionItem item)
        {
            // The data context is set before InitializeComponent, so the markup's bindings find
            // the view model as soon as they load.
            this.DataContext = new OfflineConfigurationViewModel(item);

            this.InitializeComponent();
        }

        private void OnClickOK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }
    }
}
