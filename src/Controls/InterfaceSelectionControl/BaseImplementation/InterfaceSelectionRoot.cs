/*
 * Top of the interface selection tree and data source for the selection dialog. It gives the
 * control the vendors as children, plus the columns and remote-interface flags, and gives the
 * dialog a caption, a help id and itself as data. Caption and help id are chosen by the Protocol
 * that the derived class reports. Detection requests go to the derived class's
 * UpdateAvailableInterfaces. The selected item is the offline configuration when one is selected,
 * otherwise the selected channel.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement.HardwareInterface;
    using torneTec.InterfaceDefinitions.PlatformManagement;
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
    using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;
    using torneTec.PlatformObjects.Controls.Resources;
    using System.Collections.Generic;

    public abstract class InterfaceSelectionRoot : IInterfaceSelectionData, IInterfaceSelectionDialogData
    {
        /// <summary>
        /// Help ids for CAN, which FlexRay shares, and for LIN; the Ethernet and K-Line ids come
        /// from PlatformManagementHelpIDs.
        /// </summary>
        private const int CAN_HelpId = 11171;
        private const int LIN_HelpId = 11175;

        #region IInterfaceSelectionData Members

        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionData.Children { get { return ChildVendors; } }
        IReadOnlyCollection<InterfaceSelectionColumn> IInterfaceSelectionData.Columns { get { return Columns; } }
        bool IInterfaceSelectionData.RemoteInterfacesEnabled { get { return RemoteInterfacesEnabled; } }
        bool IInterfaceSelectionData.RemoteInterfacesSupported { get { return RemoteInterfacesSupported; } }

        IInterfaceSelectionSelectableItem IInterfaceSelectionData.SelectedItem
        {
            get
            {
                // Read once into a local so the abstract getter runs only once. An offline
                // configuration wins over a channel, and the result is null when both are null.
                InterfaceSelectionOfflineConfiguration selectedOfflineConfiguration = SelectedOfflineConfiguration;

                if (selectedOfflineConfiguration != null)
                {
                    return selectedOfflineConfiguration;
                }

                return SelectedInterfaceChannel;
            }
        }

        bool IInterfaceSelectionData.AutomaticAssignmentSupported
        {
            get
            {
                // Reported for every protocol; storing the AutomaticAssignment value is left to
                // derived classes.
                return true;
            }
        }

        public abstract bool AutomaticAssignment
        { get; set; }

        void IInterfaceSelectionData.DetectInterfaces(params string[] searchAttributes)
        {
            // The params array is passed on as is and can be empty.
            UpdateAvailableInterfaces(searchAttributes);
        }

        #endregion


        #region IInterifaceSelectionDialogData Members

        string IInterfaceSelectionDialogData.Caption
        {
            get
            {
                string caption = ControlResources.IDS_INTERFACE_SELECTION_CAPTION;
                // Every branch, including default, overwrites the initial value. For LIN, for
                // example, the result is the LIN display text, a space, then the generic caption.
                switch (this.Protocol)
                {
                    case ProtocolType.FlexRay:
                    case ProtocolType.CAN:
                        caption = ControlResources.IDS_DISPLAYNAME_CAN + " " + ControlResources.IDS_INTERFACE_SELECTION_CAPTION;
                        break;
                    case ProtocolType.Ethernet:
                        caption = ControlResources.IDS_DISPLAYNAME_ETHERNET + " " + ControlResources.IDS_INTERFACE_SELECTION_CAPTION;
                        break;
                    case ProtocolType.LIN:
                        caption = ControlResources.IDS_DISPLAYNAME_LIN + " " + ControlResources.IDS_INTERFACE_SELECTION_CAPTION;
                        break;
                    default:
                        caption = ControlResources.IDS_INTERFACE_SELECTION_CAPTION;
                        break;
                }

                return caption;
            }
        }

        IInterfaceSelectionData IInterfaceSelectionDialogData.Data
        {
            get
            {
                return this;
            }
        }

        int IInterfaceSelectionDialogData.HelpId
        {
            get
            {
                // Any protocol without a case keeps -1.
                int helpID = -1;
                switch (this.Protocol)
                {
                    case ProtocolType.CAN:
                    case ProtocolType.FlexRay:
                        helpID = CAN_HelpId;
                        break;
                    case ProtocolType.Ethernet:
                        helpID = PlatformManagementHelpIDs.IDS_HELP_ETHERNET_INTERFACE_SELECTION;
                        break;
                    case ProtocolType.LIN:
                        helpID = LIN_HelpId;
                        break;
                    case ProtocolType.K_Line:
                        helpID = PlatformManagementHelpIDs.IDS_HELP_KLINE_INTERFACE_SELECTION;
                        break;
                    default:
                        helpID = -1;
                        break;
                }

                return helpID;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Called from DetectInterfaces; derived classes refresh the vendors, interfaces and
        /// channels they expose.
        /// </summary>
        protected abstract void UpdateAvailableInterfaces(params string[] searchAttributes);

        #endregion

        #region Properties

        public abstract ProtocolType Protocol { get; }

        protected abstract IReadOnlyList<InterfaceSelectionVendor> ChildVendors { get; }
        protected abstract IReadOnlyList<InterfaceSelectionColumn> Columns { get; }
        protected abstract bool RemoteInterfacesEnabled { get; }
        protected abstract bool RemoteInterfacesSupported { get; }
        protected abstract InterfaceSelectionChannel SelectedInterfaceChannel { get; }
        /// <summary>
        /// When this returns non-null it takes precedence in SelectedItem over
        /// SelectedInterfaceChannel.
        /// </summary>
        protected abstract InterfaceSelectionOfflineConfiguration SelectedOfflineConfiguration { get; }

        #endregion
    }
}
