using System.Windows.Input;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// This is the ViewModel for the in-place configuration dialog of a special <see cref="InterfaceSelectionItem">InterfaceSelectionItem</see>.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OfflineConfigurationViewModel : ViewModelBase
    {
        private readonly InterfaceSelectionItem item;
        private string controllerIdentifier;
        private string userIdentifier;
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="item"></param>
        public OfflineConfigurationViewModel(InterfaceSelectionItem item)
        {
            // A null item is tolerated: both identifiers start as null and OK writes nothing back.
            this.item = item;
            this.UserIdentifier = item?.UserIdentifier;
            this.ControllerIdentifier = item?.ControllerIdentifier;
            this.OKCmd = new InterfaceSelectionCommand(this.ExecuteOK, this.CanExecuteOK);
        }

        /// <summary>
        /// The identifier of the controller that is located at the interface.
        /// </summary>
        public string ControllerIdentifier
        {
            get => controllerIdentifier;
            set
            {
                controllerIdentifier = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A command object implementing the <see cref="ICommand">ICommand</see> interface. This command will close the dialog when OK button was pressed.
        /// </summary>
        public ICommand OKCmd { get; private set; }

        /// <summary>
        /// A user identifier in case of special configuration like hotswap.
        /// </summary>
        public string UserIdentifier
        {
            get => userIdentifier;
            set
            {
                userIdentifier = value;
                OnPropertyChanged();
            }
        }

        /// <exclude/>
        private bool CanExecuteOK(object obj)
        {
            // OK stays disabled until the controller identifier has non-whitespace text; the user
            // identifier may stay empty.
            return !string.IsNullOrWhiteSpace(ControllerIdentifier);
        }

        /// <exclude/>
        private void ExecuteOK(object obj)
        {
            // Values are copied back only on OK, so cancelling leaves the item unchanged.
            if (item != null)
            {
                item.UserIdentifier = this.UserIdentifier;
                item.ControllerIdentifier = this.ControllerIdentifier;
            }
        }
    }
}
