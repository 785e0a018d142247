using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using torneTec.ExceptionLogger;
using torneTec.PlatformBase.Messages;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.View;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// This class represents an item in the tree of available objects.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InterfaceSelectionItem : ViewModelBase, IRelated
    {
        private bool isCheckingEnabled = true;
        private string controllerIdentifier;
        private string displayName;
        private bool isChecked;
        private bool isSelected;
        private bool isValid = true;
        private IInterfaceSelectionItem item;
        private string userIdentifier;

        /// <summary>
        /// Constructor of the class. This class wrapps a <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see>.
        /// </summary>
        /// <param name="root">The root object.</param>
        /// <param name="parent">The parent item.</param>
        /// <param name="item">The wrapped <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see>.</param>
        public InterfaceSelectionItem(InterfaceSelectionData root, IRelated parent, IInterfaceSelectionItem item)
        {
            // Root must be assigned before any Root.LogError call below, because every property
            // read through the wrapped item is routed through it.
            this.Root = root;
            this.Parent = parent;
            this.item = item;
            
            this.ConfigureCmd = new InterfaceSelectionCommand(this.ExecuteConfigure, this.CanExecuteConfigure);
            this.DisplayName = item.DisplayName;

            // The cast yields null for items that are not offline-configurable; the
            // null-conditional reads below then produce null identifiers instead of throwing.
            var offlineConfigurationItem = this.item as IInterfaceSelectionOfflineConfigurationItem;

            this.UserIdentifier = Root.LogError(() => offlineConfigurationItem?.UserIdentifier,
                                                x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionOfflineConfigurationItem.UserIdentifier), x));

            this.ControllerIdentifier = Root.LogError(() => offlineConfigurationItem?.ControllerIdentifier,
                                                      x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionOfflineConfigurationItem.ControllerIdentifier), x));

            // This runs after both identifiers are set, because checking is enabled only once an
            // offline-configurable item has a non-blank controller identifier.
            UpdateCheckingEnabled();
            // The display name is recomputed after the identifiers are loaded, since an
            // offline-configurable item appends a postfix built from them.
            UpdateDisplayName();
        }

        /// <summary>
        /// A list of all children of this item.
        /// </summary>
        public IList<IRelated> Children { get; set; }

        /// <summary>
        /// A command object implementing the <see cref="ICommand">ICommand</see> interface. This command will open a context dialog for configuration, if present.
        /// </summary>
        public ICommand ConfigureCmd { get; private set; }

        /// <summary>
        /// An identifier of the controller to which this interface is connected.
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
        /// The display name of the item used by view controls.
        /// </summary>
        public string DisplayName
        {
            get => displayName;
            set
            {
                // PropertyChanged is raised only on a real change, so setting the same name again
                // does not refresh the view.
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The icon of the wrapped item.
        /// </summary>
        public System.Drawing.Bitmap Icon
        {
            get => Root.LogError(() => item.Icon,
                                 x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(Icon), x));
        }

        /// <summary>
        /// The icon overlay of the wrapped item if present.
        /// </summary>
        public System.Drawing.Bitmap IconOverlay
        {
            get
            {
                System.Drawing.Bitmap image = null;
                // Only items that provide user info get an overlay; otherwise, or when the read
                // fails or returns null, no overlay is shown.
                if (item is IInterfaceSelectionUserInfoProvider provider)
                {
                    var userInfo = Root.LogError(() => provider.UserInfo,
                                                 x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionUserInfoProvider.UserInfo), x));
                    if (userInfo != null)
                    {
                        image = InterfaceSelectionData.GetBitmapFromUserInfoSeverity(userInfo.Severity);
                    }
                }
                return image;
            }
        }

        /// <summary>
        /// The message of the user info if present.
        /// </summary>
        public string UserInfoMessage
        {
            get
            {
                string userInfoText = null;
                if (item is IInterfaceSelectionUserInfoProvider provider)
                {
                    var userInfo = Root.LogError(() => provider.UserInfo,
                                                 x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionUserInfoProvider.UserInfo), x));
                    if (userInfo != null)
                    {
                        var stringBuilder = new System.Text.StringBuilder();
                        // Link markup is flattened to its visible text, so a message like "See <a
                        // href="x">help</a>" becomes "See help" and no link target is kept.
                        foreach (var textFragment in HyperlinkParser.HyperlinkParser.ParseTextFragments(userInfo.Message))
                        {
                            stringBuilder.Append(textFragment.Text);
                        }
                        userInfoText = stringBuilder.ToString();
                    }
                }
                return userInfoText;
            }
        }

        /// <summary>
        /// The two properties are computed on every read from the wrapped item, so the view only
        /// picks up new user info when this method is called.
        /// </summary>
        internal void UpdateUserInfo()
        {
            OnPropertyChanged(nameof(UserInfoMessage));
            OnPropertyChanged(nameof(IconOverlay));
        }

        /// <summary>
        /// The user has checked this item in the view.
        /// </summary>
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // Items that are not selectable ignore every assignment, including the selected
                // state that is normally set alongside the check.
                if (this.IsCheckingPossible)
                {
                    // Checking or unchecking also moves focus to this item, even when the checked
                    // state itself does not change.
                    this.IsSelected = value;
                    if (value != isChecked)
                    {
                        isChecked = value;
                        if (isChecked)
                        {
                            // Only checking updates Root.CheckedItem; unchecking leaves the
                            // reference on this item.
                            this.Root.CheckedItem = this;
                        }
                        OnPropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the user is allowed to check this item in the view.
        /// </summary>
        public bool IsCheckingEnabled
        {
            get => isCheckingEnabled;
            set
            {
                if (value != isCheckingEnabled)
                {
                    isCheckingEnabled = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// <see langword="true">true</see> if the item is derived from <see cref="IInterfaceSelectionSelectableItem"/>.
        /// Use this property to enable/disable checkbox of the user interface.
        /// </summary>
        public bool IsCheckingPossible
        {
            get => item is IInterfaceSelectionSelectableItem;
        }

        /// <summary>
        /// <see langword="true">true</see> if the item is derived from <see cref="IInterfaceSelectionConfigurableItem"/>.
        /// Use this property to enable/disable Configuration button of the user interface.
        /// </summary>
        public bool IsConfigurable
        {
            get
            {
                // Implementing the interface is not enough; the item's own IsConfigurable value
                // decides, and it falls back to false when that read fails.
                if (item is IInterfaceSelectionConfigurableItem configurableItem)
                {
                    return Root.LogError(() => configurableItem.IsConfigurable,
                                         x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionConfigurableItem.IsConfigurable), x));

                }
                return false;
            }
        }

        /// <summary>
        /// <see langword="true">true</see> if the item is derived from <see cref="IInterfaceSelectionOfflineConfigurationItem"/>.
        /// Use this property to enable/disable Configuration button of the user interface.
        /// A special Configuration dialog will be opened.
        /// </summary>
        public bool IsOfflineConfigurable
        {
            get => item is IInterfaceSelectionOfflineConfigurationItem;
        }

        /// <summary>
        /// Notifies the view that this item has gotten focus.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    if (isSelected)
                    {
                        // Only gaining focus updates Root.SelectedItem; losing it leaves the
                        // reference unchanged.
                        this.Root.SelectedItem = this;
                    }
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// If the dialog is started with OfflineConfigurationSupport this property shows if an item has valid data.
        /// </summary>
        public bool IsValid
        {
            get => isValid;
            set
            {
                if (value != isValid)
                {
                    isValid = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Get/set property of parent item. It can be <see langword="null">null</see> if this is the root item.
        /// </summary>
        public IRelated Parent { get; private set; }

        /// <summary>
        /// Get/set the root item.
        /// </summary>
        public InterfaceSelectionData Root { get; private set; }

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

        /// <summary>
        /// This method delivers the wrapped <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see> of this object.
        /// </summary>
        internal IInterfaceSelectionItem DataItem
        {
            get => item;
        }

        /// <summary>
        /// This method indicates whether this item is the same as another <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see>.
        /// </summary>
        /// <param name="other">The other <see cref="IInterfaceSelectionItem">IInterfaceSelectionItem</see>.</param>
        /// <returns><see langword="true">true</see> if both items are equal</returns>
        public bool IsDataItemEqual(IInterfaceSelectionItem other)
        {
            // A null on either side counts as not equal; otherwise the comparison uses the wrapped
            // item's Equals, and a failing Equals yields false through LogError.
            if (item != null && other != null)
            {
                return Root.LogError(() => item.Equals(other),
                                     x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION(nameof(IInterfaceSelectionItem.Equals), x));
            }
            return false;
        }

        /// <summary>
        /// Gives back the display name of the item.
        /// </summary>
        /// <returns>The display name of the item.</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// This method is used for implementing the extended properties if needed.
        /// The purpose is to give binding information of <see cref="InterfaceSelectionData.Columns">Column</see> objects to
        /// the wrapped item that can be used in the view.
        /// </summary>
        /// <param name="binder">A <see cref="GetMemberBinder">GetMemberBinder</see> to specify the property</param>
        /// <param name="result">The value of the property.</param>
        /// <returns>A value whether the request is valid.</returns>
        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            // A dynamic member is resolved by reflection only when a column names it; any other
            // name falls back to the base behaviour.
            if (Root.Columns != null)
            {
                if (Root.Columns.Any(x => x.Property == binder.Name))
                {
                    PropertyInfo propInfo = this.item.GetType().GetProperty(binder.Name);
                    if (propInfo != null)
                    {
                        result = Root.LogError(() => propInfo.GetValue(this.item),
                                               x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(binder.Name, x));
                        return true;
                    }
                }
            }
            return base.TryGetMember(binder, out result);
        }

        internal bool ApplySettings(IInterfaceSelectionData data)
        {
            // Settings are applied only to an item that is checked. The identifiers are written
            // back before Select, so the item is selected with its final identifiers.
            if (IsCheckingPossible && IsChecked)
            {
                if (item is IInterfaceSelectionOfflineConfigurationItem offlineConfigurationItem)
                {
                    Root.LogError(() => offlineConfigurationItem.UserIdentifier = UserIdentifier,
                                  x => new IDS_ERROR_WRITING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionOfflineConfigurationItem.UserIdentifier), x));

                    Root.LogError(() => offlineConfigurationItem.ControllerIdentifier = ControllerIdentifier,
                                  x => new IDS_ERROR_WRITING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionOfflineConfigurationItem.ControllerIdentifier), x));
                }

                if (item is IInterfaceSelectionSelectableItem selectionItem)
                {
                    Root.LogError(selectionItem.Select,
                                  x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION(nameof(IInterfaceSelectionSelectableItem.Select), x));

                    // True means a selection was made, even when Select threw and LogError only
                    // reported the error.
                    return true;
                }
            }
            return false;
        }

        internal void UpdateCheckingEnabled()
        {
            // Items that are not offline-configurable can always be checked. An
            // offline-configurable item needs a non-blank controller identifier first, for example
            // "" or " " keeps it disabled.
            IsCheckingEnabled = !IsOfflineConfigurable || !string.IsNullOrWhiteSpace(ControllerIdentifier);
        }

        internal void UpdateDisplayName()
        {
            if (item is IInterfaceSelectionOfflineConfigurationItem offlineConfigurationItem)
            {
                // The postfix is appended after a space, so a null postfix leaves the name with a
                // trailing space.
                this.DisplayName = Root.LogError(() => item.DisplayName,
                                                 x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionItem.DisplayName), x)) + " " +
                                   Root.LogError(() => offlineConfigurationItem?.GetDisplayNamePostfix(UserIdentifier, ControllerIdentifier),
                                                 x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION(nameof(IInterfaceSelectionOfflineConfigurationItem.GetDisplayNamePostfix), x));
            }
        }

        /// <exclude/>
        private bool CanExecuteConfigure(object obj)
        {
            return this.IsConfigurable || this.IsOfflineConfigurable;
        }

        /// <exclude/>
        private void ExecuteConfigure(object obj)
        {
            // The item is focused before either dialog opens, so the dialog relates to the current
            // selection.
            this.IsSelected = true;
            if (this.IsOfflineConfigurable)
            {
                var dialog = new OfflineConfigurationDialog(this);
                var result = Root.ShowDialogFunction(dialog);
                // The checking state is refreshed even when the dialog is cancelled, since it
                // depends on the controller identifier.
                this.UpdateCheckingEnabled();
                // Only a confirmed dialog checks the item, and that check also makes it
                // Root.CheckedItem.
                if (result.HasValue && result.Value)
                {
                    this.IsChecked = true;
                    this.UpdateDisplayName();
                }
            }
            else if (item is IInterfaceSelectionConfigurableItem configurableItem)
            {
                var configureDlg = Root.LogError(() => configurableItem?.ConfigureDlg,
                                                 x => new IDS_ERROR_READING_FOLLOWING_PROPERTY(nameof(IInterfaceSelectionConfigurableItem.ConfigureDlg), x));
                if (configureDlg != null)
                {
                    Root.LogError(() => Root.ShowDialogFunction(configureDlg),
                                  x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION(nameof(Root.ShowDialogFunction), x));
                }
            }
        }
    }
}
