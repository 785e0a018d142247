/*
 * Builds and maintains a tree of interface items for selection, backed by an
 * IInterfaceSelectionData source whose reads, writes and calls all pass through LogError.
 * Detection collects the entered IP address and the checked channel's address, asks the source to
 * detect, then rebuilds the tree. The rebuild wraps every source item and collects items that
 * carry user messages. It then restores the checked item, adding invalid placeholder nodes when
 * only an ancestor still exists. offlineConfigurableItems carries user and controller identifiers
 * of offline configuration nodes from one rebuild to the next. AutomaticAssignment and CheckedItem
 * together decide CanApplySettings, and ApplySettings writes the choice back to the source.
 */
using torneTec.Common.MessageHandler;
using torneTec.Common.Types.Utilities;
using torneTec.Common.WaitCursor;
using torneTec.PlatformBase.Messages;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Controls.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.ViewModel
{
    /// <summary>
    /// Defines the <see cref="InterfaceSelectionData" />.
    /// </summary>
    [ComVisible(false)]
    public class InterfaceSelectionData : ViewModelBase, IRelated
    {
        #region Fields

        /// <summary>
        /// Defines the data.
        /// </summary>
        private readonly IInterfaceSelectionData data;

        /// <summary>
        /// Defines the offlineConfigurableItems.
        /// </summary>
        private readonly List<InterfaceSelectionItem> offlineConfigurableItems;

        /// <summary>
        /// Defines the automaticAssignment.
        /// </summary>
        private bool automaticAssignment = true;

        /// <summary>
        /// Defines the canApplySettings.
        /// </summary>
        private bool canApplySettings;

        /// <summary>
        /// Defines the checkedItem.
        /// </summary>
        private InterfaceSelectionItem checkedItem;

        /// <summary>
        /// Defines the children.
        /// </summary>
        private IList<IRelated> children;

        /// <summary>
        /// Defines the cursor.
        /// </summary>
        private Cursor cursor;

        /// <summary>
        /// Defines the ipAddress.
        /// </summary>
        private string ipAddress;

        /// <summary>
        /// Defines the userInfos.
        /// </summary>
        private IList<IInterfaceSelectionUserInfoProvider> userInfos;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InterfaceSelectionData"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IInterfaceSelectionData"/>.</param>
        public InterfaceSelectionData(IInterfaceSelectionData data)
        {
            // Detect and Enter-IP are usable only while automatic assignment is off. Check needs a
            // selected item that both allows and enables checking. Removing a message has no
            // can-execute condition.
            CheckCmd = new InterfaceSelectionCommand(ExecuteCheckCmd, CanExecuteCheckCmd);
            EnterIpCmd = new InterfaceSelectionCommand(ExecuteEnterIpCmd, CanExecuteEnterIpCmd);
            DetectInterfaceCmd = new InterfaceSelectionCommand(ExecuteDetectInterfaceCmd, CanExecuteDetectInterfaceCmd);
            RemoveCurrentMessageCmd = new InterfaceSelectionCommand(ExecuteRemoveCurrentMessage);

            // This must be set before the LogError calls below, because LogError hands data, cast
            // to the message supporter, to HandleDataException and the lambdas read this.data.
            this.data = data;

            // Columns is read only here, so later changes in the source are not reflected.
            Columns = LogError(() => this.data.Columns, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("Columns", x));

            // When supported, the property setter is used, so CanApplySettings is recomputed;
            // CheckedItem is still null here, so it becomes true exactly when automatic assignment
            // is on.
            if (LogError(() => this.data.AutomaticAssignmentSupported, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("AutomaticAssignmentSupported", x)))
            {
                AutomaticAssignmentSupported = true;
                AutomaticAssignment = LogError(() => this.data.AutomaticAssignment, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("AutomaticAssignment", x));
            }
            else
            {
                AutomaticAssignmentSupported = false;
                // The field is written directly, overriding its initializer of true without a
                // change notification; CanApplySettings keeps its default of false.
                automaticAssignment = false;
            }

            offlineConfigurableItems = new List<InterfaceSelectionItem>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether AutomaticAssignment.
        /// </summary>
        public bool AutomaticAssignment
        {
            get => automaticAssignment;
            set
            {
                // Notification is raised only on a real change, but CanApplySettings is recomputed
                // on every assignment. For example, with the value false and CheckedItem null it
                // becomes false.
                if (value != automaticAssignment)
                {
                    automaticAssignment = value;
                    OnPropertyChanged(nameof(AutomaticAssignment));
                }

                CanApplySettings = automaticAssignment || CheckedItem != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether AutomaticAssignmentSupported.
        /// </summary>
        public bool AutomaticAssignmentSupported { get; }

        /// <summary>
        /// Gets the CheckCmd.
        /// </summary>
        public ICommand CheckCmd { get; private set; }

        /// <summary>
        /// Gets the RemoveCurrentMessageCmd.
        /// </summary>
        public ICommand RemoveCurrentMessageCmd { get; private set; }

        /// <summary>
        /// Gets or sets the CheckedItem.
        /// </summary>
        public InterfaceSelectionItem CheckedItem
        {
            get => checkedItem;
            set
            {
                // No change notification is raised for CheckedItem itself; only CanApplySettings
                // may raise one.
                checkedItem = value;
                CanApplySettings = automaticAssignment || CheckedItem != null;
            }
        }

        /// <summary>
        /// Gets the UserInfos.
        /// </summary>
        public IList<IInterfaceSelectionUserInfo> UserInfos => this.userInfos?.Select(x => x.UserInfo).ToList();

        /// <summary>
        /// The UpdateUserInfo.
        /// </summary>
        /// <param name="userInfos">The userInfos<see cref="IList{IInterfaceSelectionUserInfoProvider}"/>.</param>
        private void UpdateUserInfo(IList<IInterfaceSelectionUserInfoProvider> userInfos)
        {
            // The UserInfos getter projects each provider's UserInfo into a new list on every
            // read, so notifying after storing the providers is enough. Passing null makes
            // UserInfos null.
            this.userInfos = userInfos;
            OnPropertyChanged(nameof(UserInfos));
        }

        /// <summary>
        /// Gets the Children.
        /// </summary>
        public IList<IRelated> Children
        {
            get => children;
            private set
            {
                children = value;
                OnPropertyChanged(nameof(Children));
            }
        }

        /// <summary>
        /// Gets the Columns.
        /// </summary>
        public IReadOnlyCollection<InterfaceSelectionColumn> Columns { get; private set; }

        /// <summary>
        /// Gets or sets the Cursor.
        /// </summary>
        public Cursor Cursor
        {
            get => cursor;
            set
            {
                // Unlike most setters here, this notifies even when the value is unchanged.
                cursor = value;
                OnPropertyChanged(nameof(Cursor));
            }
        }

        /// <summary>
        /// Gets the DetectInterfaceCmd.
        /// </summary>
        public ICommand DetectInterfaceCmd { get; private set; }

        /// <summary>
        /// Gets the EnterIpCmd.
        /// </summary>
        public ICommand EnterIpCmd { get; private set; }

        /// <summary>
        /// Gets or sets the IpAddress.
        /// </summary>
        public string IpAddress
        {
            get => ipAddress;
            set
            {
                if (value != ipAddress)
                {
                    string oldValue = ipAddress;

                    if (string.IsNullOrEmpty(value))
                    {
                        value = null;
                    }
                    else
                    {
                        // The out variable shadows the field, which is why the fallback below
                        // reads this.ipAddress.
                        if (InterfaceSearchAttributesBase.TryGetIPv4Address(value, out string ipAddress))
                        {
                            value = ipAddress;
                        }
                        else
                        {
                            value = this.ipAddress;
                        }
                    }

                    ipAddress = value;
                    OnPropertyChanged(nameof(IpAddress));
                    // Detection runs only when the stored address really changes, including a
                    // change to null. Passing false restores the selection from CheckedItem and
                    // carries over offline configuration identifiers.
                    if (!string.Equals(ipAddress, oldValue))
                    {
                        DetectInterfaces(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Parent.
        /// </summary>
        public IRelated Parent => null;

        /// <summary>
        /// Gets a value indicating whether RemoteInterfacesEnabled.
        /// </summary>
        public bool RemoteInterfacesEnabled => LogError(() => data.RemoteInterfacesEnabled, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("RemoteInterfacesEnabled", x));

        /// <summary>
        /// Gets a value indicating whether RemoteInterfacesSupported.
        /// </summary>
        public bool RemoteInterfacesSupported => LogError(() => data.RemoteInterfacesSupported, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("RemoteInterfacesSupported", x));

        /// <summary>
        /// Gets or sets the SelectedItem.
        /// </summary>
        public InterfaceSelectionItem SelectedItem { get; set; }

        /// <summary>
        /// Gets the CanApplySettings.
        /// </summary>
        internal bool CanApplySettings
        {
            get => canApplySettings;
            private set
            {
                // Notification is raised only when the computed value actually flips.
                if (value != canApplySettings)
                {
                    canApplySettings = value;
                    OnPropertyChanged(nameof(CanApplySettings));
                }
            }
        }

        /// <summary>
        /// Gets or sets the ShowDialogFunction.
        /// </summary>
        internal Func<Window, bool?> ShowDialogFunction { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The DetectInterfaces.
        /// </summary>
        public void DetectInterfaces() => DetectInterfaces(true);

        /// <summary>
        /// The ApplySettings.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        internal bool ApplySettings()
        {
            // Support is read again from the source rather than from AutomaticAssignmentSupported,
            // which was cached at construction.
            if (LogError(() => this.data.AutomaticAssignmentSupported, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("AutomaticAssignmentSupported", x)))
            {
                // The view's choice is written first and then read back, so the result follows
                // what the source actually accepted. If the source reads back false and an item is
                // checked, the item applies its settings. Otherwise the read-back value is
                // returned, for example true when the source keeps automatic assignment on.
                LogError(() => this.data.AutomaticAssignment = AutomaticAssignment, x => new IDS_ERROR_WRITING_FOLLOWING_PROPERTY("AutomaticAssignment", x));
                if (!LogError(() => this.data.AutomaticAssignment, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("AutomaticAssignment", x)) && CheckedItem != null)
                {
                    return CheckedItem.ApplySettings(data);
                }

                return LogError(() => this.data.AutomaticAssignment, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("AutomaticAssignment", x));
            }

            // Without support, the result is true only when a checked item exists and its
            // ApplySettings returns true.
            return checkedItem?.ApplySettings(data) == true;
        }

        /// <summary>
        /// The LogError.
        /// </summary>
        /// <typeparam name="T">.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="messageFunctor">The messageFunctor.</param>
        /// <returns>The <see cref="T"/>.</returns>
        internal T LogError<T>(Func<T> function, Func<string, BaseMessage> messageFunctor)
        {
            // messageFunctor receives a string and builds the message that names the property or
            // function involved. The cast yields null when the source does not implement
            // IInterfaceSelectionDataMessageSupporter.
            return HandleDataException(function, data as IInterfaceSelectionDataMessageSupporter, messageFunctor);
        }

        /// <summary>
        /// The LogError.
        /// </summary>
        /// <param name="function">The function<see cref="Action"/>.</param>
        /// <param name="messageFunctor">The messageFunctor.</param>
        internal void LogError(Action function, Func<string, BaseMessage> messageFunctor)
        {
            HandleDataException(function, data as IInterfaceSelectionDataMessageSupporter, messageFunctor);
        }

        /// <summary>
        /// The GetBitmapFromUserInfoSeverity.
        /// </summary>
        /// <param name="userInfoSeverity">The userInfoSeverity<see cref="UserInfoSeverity"/>.</param>
        /// <returns>The <see cref="Bitmap"/>.</returns>
        internal static Bitmap GetBitmapFromUserInfoSeverity(UserInfoSeverity userInfoSeverity)
        {
            Bitmap bitmap = null;
            // Only the Info severity maps to an image; every other severity returns null.
            if (userInfoSeverity == UserInfoSeverity.Info)
            {
                bitmap = ControlResources.Info;
            }

            return bitmap;
        }

        /// <summary>
        /// The BuildTree.
        /// </summary>
        /// <param name="refreshOfflineConfig">The refreshOfflineConfig.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="items">The items<see cref="IReadOnlyCollection{IInterfaceSelectionItem}"/>.</param>
        /// <param name="userInfos">The userInfos.</param>
        /// <returns>The <see cref="IList{IRelated}"/>.</returns>
        private IList<IRelated> BuildTree(bool refreshOfflineConfig, IRelated parent, IReadOnlyCollection<IInterfaceSelectionItem> items, IList<IInterfaceSelectionUserInfoProvider> userInfos)
        {
            // A null collection gives null rather than an empty list, so callers and the existing
            // insert logic must handle a null child list.
            if (items == null)
            {
                return null;
            }

            List<IRelated> result = new List<IRelated>();
            foreach (IInterfaceSelectionItem currentItem in items)
            {
                // Each source item is wrapped with its new parent, and its subtree is built
                // depth-first before the offline configuration is handled. This passes the same
                // refresh flag down every level.
                InterfaceSelectionItem isItem = new InterfaceSelectionItem(this, parent, currentItem);
                IList<IRelated> children = BuildTree(refreshOfflineConfig, isItem, LogError(() => currentItem?.Children, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("Children", x)), userInfos);

                if (currentItem is IInterfaceSelectionOfflineConfigurableItem offlineConfigurableItem)
                {
                    IInterfaceSelectionOfflineConfigurationItem offlineConfig = LogError(() => offlineConfigurableItem.OfflineConfiguration, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("OfflineConfiguration", x));

                    // The node is created with isItem as parent, since it is inserted among isItem's
                    // children.
                    InterfaceSelectionItem offlineConfigurationSelectionItem = new InterfaceSelectionItem(this, isItem, offlineConfig);

                    // When not refreshing, an earlier node for the same offline configuration,
                    // matched by IsDataItemEqual, hands its UserIdentifier and
                    // ControllerIdentifier to the new node. The earlier node is then removed so it
                    // cannot match twice. For example, with an old node A for configuration X at
                    // index 0, the new X node takes A's identifiers, A is removed, and the new
                    // node is appended below.
                    if (!refreshOfflineConfig)
                    {
                        int index = this.offlineConfigurableItems.FindIndex(x => x.IsDataItemEqual(offlineConfig));

                        if (index > -1)
                        {
                            offlineConfigurationSelectionItem.UserIdentifier = this.offlineConfigurableItems[index].UserIdentifier;
                            offlineConfigurationSelectionItem.ControllerIdentifier = this.offlineConfigurableItems[index].ControllerIdentifier;
                            offlineConfigurationSelectionItem.UpdateCheckingEnabled();
                            offlineConfigurationSelectionItem.UpdateDisplayName();
                            this.offlineConfigurableItems.RemoveAt(index);
                        }
                    }

                    // The offline configuration is placed as the first child of its configurable
                    // item, ahead of the detected children. The recursive call returns null when
                    // currentItem.Children is null or its read fails, so an empty list is created
                    // first in that case.
                    if (children == null)
                    {
                        children = new List<IRelated>();
                    }

                    children.Insert(0, offlineConfigurationSelectionItem);
                    // Every new offline configuration node is remembered here, whether or not
                    // identifiers were carried over.
                    this.offlineConfigurableItems.Add(offlineConfigurationSelectionItem);
                }

                // This runs after the recursive call has already collected the descendants, so
                // providers deeper in a branch come before their ancestors in the message list.
                // Offline configuration nodes are never checked as providers.
                AddUserInfoFromProvider(userInfos, currentItem);
                // This is assigned after the insert, so the offline configuration node is part of
                // the item's children.
                isItem.Children = children;
                result.Add(isItem);
            }

            return result;
        }

        /// <summary>
        /// The AddUserInfoFromProvider.
        /// </summary>
        /// <param name="userInfos">The userInfos.</param>
        /// <param name="currentItem">The currentItem.</param>
        private void AddUserInfoFromProvider(IList<IInterfaceSelectionUserInfoProvider> userInfos, IInterfaceSelectionItem currentItem)
        {
            if (currentItem is IInterfaceSelectionUserInfoProvider userInfoProviderItem)
            {
                // Only providers with a non-null UserInfo are queued, and Contains stops the same
                // provider object from being queued twice.
                if (LogError(() => userInfoProviderItem.UserInfo, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("UserInfo", x)) != null && !userInfos.Contains(userInfoProviderItem))
                {
                    userInfos.Add(userInfoProviderItem);
                }
            }
        }

        /// <summary>
        /// The CanExecuteCheckCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanExecuteCheckCmd(object obj)
        {
            return SelectedItem != null && SelectedItem.IsCheckingPossible && SelectedItem.IsCheckingEnabled;
        }

        /// <summary>
        /// The CanExecuteDetectInterfaceCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanExecuteDetectInterfaceCmd(object obj)
        {
            return !AutomaticAssignment;
        }

        /// <summary>
        /// The CanExecuteEnterIpCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanExecuteEnterIpCmd(object obj)
        {
            return !AutomaticAssignment;
        }

        /// <summary>
        /// The DetectInterfaces.
        /// </summary>
        /// <param name="refreshSelected">The refreshSelected.</param>
        private void DetectInterfaces(bool refreshSelected)
        {
            // The wait cursor service may be missing, hence the null checks. End sits in finally
            // so the cursor is restored even if detection or the rebuild throws.
            IDSWaitCursorManager waitCursor = ServiceAccess.GetService<IDSWaitCursorManager>();
            waitCursor?.Begin();
            try
            {
                // Addresses are gathered from the checked item of the current tree before the
                // rebuild replaces it. The tree is rebuilt after the detection call without
                // checking its outcome.
                string[] ipAddresses = GetIPAddressesForDetect();
                LogError(() => data?.DetectInterfaces(ipAddresses), x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION("DetectInterfaces", x));
                RefreshInterfaceTree(refreshSelected);
            }
            finally
            {
                waitCursor?.End();
            }
        }

        /// <summary>
        /// The ExecuteCheckCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void ExecuteCheckCmd(object obj)
        {
            if (SelectedItem != null)
            {
                SelectedItem.IsChecked = true;
            }
        }

        /// <summary>
        /// The ExecuteDetectInterfaceCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void ExecuteDetectInterfaceCmd(object obj)
        {
            DetectInterfaces(false);
        }

        /// <summary>
        /// The ExecuteEnterIpCmd.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void ExecuteEnterIpCmd(object obj)
        {
            // Convert.ToString turns a null parameter into an empty string, which the IpAddress
            // setter stores as null.
            string ip = Convert.ToString(obj);
            IpAddress = ip;
        }

        /// <summary>
        /// The ExecuteRemoveCurrentMessage.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void ExecuteRemoveCurrentMessage(object obj)
        {
            // The first queued message is accepted at its provider, and the matching tree node
            // refreshes its message. The message is then dropped from the queue. A copy of the
            // remaining list is passed on so UserInfos is rebuilt and notified. For example, with
            // two messages queued, one call leaves one. An empty or null queue resets UserInfos to
            // null.
            if (UserInfos?.Count > 0)
            {
                IInterfaceSelectionUserInfoProvider userInfo = userInfos[0];

                LogError(() => userInfo.AcceptUserInfo(userInfo.UserInfo), x => new IDS_ERROR_CALLING_FOLLOWING_FUNCTION("AcceptUserInfo", x));

                FindFirstEqualItem(Children, userInfo)?.UpdateUserInfo();

                userInfos.RemoveAt(0);

                UpdateUserInfo(new List<IInterfaceSelectionUserInfoProvider>(userInfos));
            }
            else
            {
                UpdateUserInfo(null);
            }
        }

        /// <summary>
        /// The FindFirstEqualItem.
        /// </summary>
        /// <param name="tree">The tree.</param>
        /// <param name="selectedItem">The selectedItem.</param>
        /// <returns>The <see cref="InterfaceSelectionItem"/>.</returns>
        private InterfaceSelectionItem FindFirstEqualItem(IList<IRelated> tree, IInterfaceSelectionItem selectedItem)
        {
            // The search is post-order: each node's descendants are searched before the node
            // itself, and the first hit ends the search. For example, in a tree A with child B
            // where both match, B is returned.
            InterfaceSelectionItem result = null;
            if (tree != null)
            {
                foreach (IRelated isItem in tree)
                {
                    result = FindFirstEqualItem(isItem.Children, selectedItem);
                    if (result != null)
                    {
                        break;
                    }

                    InterfaceSelectionItem treeItem = isItem as InterfaceSelectionItem;
                    if (treeItem?.IsDataItemEqual(selectedItem) == true)
                    {
                        return treeItem;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The GetIPAddressesForDetect.
        /// </summary>
        /// <returns>The <see cref="string[]"/>.</returns>
        private string[] GetIPAddressesForDetect()
        {
            // The entered address comes first, then the checked channel's address. Duplicates are
            // kept, so equal addresses appear twice, and with neither present the array is empty.
            List<string> ipAddresses = new List<string>();

            if (!string.IsNullOrEmpty(IpAddress))
            {
                ipAddresses.Add(IpAddress);
            }

            if (this.checkedItem != null)
            {
                // Only checked items whose data item is a channel item contribute an address.
                string foundIpAddress = (this.checkedItem.DataItem as IInterfaceSelectionChannelItem)?.IPAddress;
                if (!string.IsNullOrEmpty(foundIpAddress))
                {
                    ipAddresses.Add(foundIpAddress);
                }
            }

            return ipAddresses.ToArray();
        }

        /// <summary>
        /// The RefreshInterfaceTree.
        /// </summary>
        /// <param name="refreshSelected">The refreshSelected.</param>
        private void RefreshInterfaceTree(bool refreshSelected)
        {
            // The refresh flag doubles as BuildTree's refreshOfflineConfig, so a refresh from the
            // data source also skips carrying over offline configuration identifiers.
            List<IInterfaceSelectionUserInfoProvider> newUserInfos = new List<IInterfaceSelectionUserInfoProvider>();

            IList<IRelated> tree = BuildTree(refreshSelected, this, LogError(() => data.Children, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("Children", x)), newUserInfos);

            UpdateUserInfo(newUserInfos);

            IInterfaceSelectionItem selectedDataItem = null;

            // A refresh restores the source's own selection; otherwise the previously checked
            // item's data item is looked up in the new tree.
            if (refreshSelected)
            {
                selectedDataItem = LogError(() => data.SelectedItem, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("SelectedItem", x));
            }
            else
            {
                selectedDataItem = CheckedItem?.DataItem;
            }

            InterfaceSelectionItem validItem = null;

            Stack<IInterfaceSelectionItem> selectionStack = new Stack<IInterfaceSelectionItem>();
            bool selectionIsValid = true;

            // The selection's ancestor chain is walked until some item exists in the new tree,
            // pushing each missing item on the way. For example, with C under B under A, where
            // only A is found, the stack holds B on top of C and validItem is A. If nothing in the
            // chain is found, validItem stays null.
            while (selectedDataItem != null)
            {
                validItem = FindFirstEqualItem(tree, selectedDataItem);
                if (validItem != null)
                {
                    break;
                }

                selectionStack.Push(selectedDataItem);
                selectionIsValid = false;
                selectedDataItem = LogError(() => selectedDataItem.Parent, x => new IDS_ERROR_READING_FOLLOWING_PROPERTY("Parent", x));
            }

            // A direct match is simply checked, with no placeholders.
            if (selectionIsValid && validItem != null)
            {
                validItem.IsChecked = true;
            }

            // Missing items are recreated top-down as invalid, checked placeholders under the last
            // found node. In the example, B is added under A and C under B, and validItem ends as
            // the C placeholder.
            if (!selectionIsValid && (validItem != null))
            {
                IInterfaceSelectionItem iisItem = selectionStack.Pop();
                while (iisItem != null)
                {
                    InterfaceSelectionItem treeItem = new InterfaceSelectionItem(this, validItem, iisItem)
                    {
                        IsValid = false
                    };

                    if (validItem.Children == null)
                    {
                        validItem.Children = new List<IRelated>();
                    }

                    validItem.Children.Add(treeItem);

                    treeItem.IsChecked = true;

                    iisItem = selectionStack.Count > 0 ? selectionStack.Pop() : null;
                    validItem = treeItem;
                }
            }

            // The tree is published only after the placeholders are attached, so the view receives
            // the complete tree with a single notification.
            Children = tree;

            // CheckedItem goes through its setter so CanApplySettings is recomputed. It is cleared
            // when no node was found or when the final node does not report itself checked.
            if ((validItem != null) && validItem.IsChecked)
            {
                CheckedItem = validItem;
            }
            else
            {
                CheckedItem = null;
            }
        }

        #endregion
    }
}
