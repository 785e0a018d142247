/*
 * Shows an interface selection as a WPF dialog. The caller's data is wrapped in an
 * InterfaceSelectionData that serves as the DataContext. The OK button's enabled state follows
 * that wrapper's CanApplySettings on every property change, and the selection is applied only when
 * OK is clicked. Both F1 and the help button show the topic given by the dialog data's HelpId.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using torneTec.PlatformObjects.Controls.Base;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.View
{
    /// <summary>
    /// Dialog hosting the interface selection of the data it is given; OK applies the selection.
    /// </summary>
    [ComVisible(false)]
    public partial class InterfaceSelectionDialog : DialogBase
    {
        private readonly IInterfaceSelectionDialogData dialogData;
        private readonly InterfaceSelectionData data;

        public InterfaceSelectionDialog(IInterfaceSelectionDialogData dialogData)
        {
            this.dialogData = dialogData;
            this.data = new InterfaceSelectionData(dialogData.Data);
            this.DataContext = this.data;
            this.InitializeComponent();
            this.Title = dialogData.Caption;

            // CanApplySettings is internal, so the OK button follows it here rather than by binding.
            this.okButton.IsEnabled = this.data.CanApplySettings;
            // The handler runs for a change of any property, so the button is re-evaluated even
            // when the changed property does not affect CanApplySettings.
            this.data.PropertyChanged += (object sender, PropertyChangedEventArgs e) => this.okButton.IsEnabled = this.data.CanApplySettings;
        }

        public InterfaceSelectionViewHeaderPresenter HeaderPresenter => this.headerPresenter;

        public void DetectInterfaces()
        {
            this.data.DetectInterfaces();
        }

        public override bool? ShowDialog(IntPtr ownerHandle)
        {
            // The configure dialogs of the items open over this dialog.
            this.data.ShowDialogFunction = window =>
            {
                // Owner must be set before ShowDialog so the configure window stays above this
                // dialog and is modal to it.
                window.Owner = this;
                return window.ShowDialog();
            };

            return base.ShowDialog(ownerHandle);
        }

        protected override bool OnHelp(IntPtr hwnd)
        {
            Help.DisplayHelp(this.dialogData.HelpId);
            return true;
        }

        private void OnClickHelp(object sender, RoutedEventArgs e)
        {
            Help.DisplayHelp(this.dialogData.HelpId);
        }

        private void OnClickOK(object sender, RoutedEventArgs e)
        {
            // The settings are applied before DialogResult is set, because setting DialogResult to
            // true closes the window.
            this.data.ApplySettings();
            this.DialogResult = true;
        }
    }
}
