/*
 * Represents the offline-configuration entry under a vendor: a selectable leaf with a fixed
 * display name and the channel icon. Callers can override the user and controller identifiers
 * through the explicit interface setters. Those overrides shadow the abstract values from derived
 * classes and are what the parameterless Select passes to the abstract Select.
 * GetDisplayNamePostfix formats a parenthesized suffix from a user and controller identifier, and
 * names the controller by protocol when it is numeric.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement.HardwareInterface;
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
    using torneTec.PlatformObjects.Controls.Resources;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    public abstract class InterfaceSelectionOfflineConfiguration : IInterfaceSelectionOfflineConfigurationItem, IInterfaceSelectionSelectableItem
    {
        /// <summary>
        /// Null until set through the explicit setter; Select passes it on unchanged, so it may
        /// arrive as null.
        /// </summary>
        string controllerIdentifier;
        /// <summary>
        /// Override for UserIdentifier with the same rules as controllerIdentifier.
        /// </summary>
        string userIdentifier;

        /// <summary>
        /// The setter stores the value in a private field that Select passes on; the getter reads
        /// that value back once set, else the abstract property.
        /// </summary>
        string IInterfaceSelectionOfflineConfigurationItem.ControllerIdentifier
        {
            get
            {
                return controllerIdentifier ?? ControllerIdentifier;
            }
            set
            {
                controllerIdentifier = value;
            }
        }

        public abstract string ControllerIdentifier { get; }

        /// <summary>
        /// Null children make this node a leaf.
        /// </summary>
        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children { get { return null; } }

        string IInterfaceSelectionItem.DisplayName
        {
            get
            {
                return ControlResources.IDS_OFFLINE_CONFIGURATION;
            }
        }

        Bitmap IInterfaceSelectionItem.Icon
        {
            get
            {
                return ControlResources.NodeIcon_Channel.ToBitmap();
            }
        }

        IInterfaceSelectionItem IInterfaceSelectionItem.Parent { get { return ParentVendor; } }

        public abstract InterfaceSelectionVendor ParentVendor { get; }

        string IInterfaceSelectionOfflineConfigurationItem.UserIdentifier
        {
            get
            {
                // Falls back to the abstract UserIdentifier while no override is set; setting null
                // brings the fallback back.
                return userIdentifier ?? UserIdentifier;
            }
            set
            {
                userIdentifier = value;
            }
        }

        public abstract string UserIdentifier { get; }

        /// <summary>
        /// Compares the abstract identifiers rather than the overrides, so values set through the
        /// explicit setters do not affect equality. A null ParentVendor makes the result false.
        /// </summary>
        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is InterfaceSelectionOfflineConfiguration otherCombination)
            {
                if (((ParentVendor as IEquatable<IInterfaceSelectionItem>)?.Equals(otherCombination.ParentVendor) ?? false)
                    && string.Equals(UserIdentifier, otherCombination.UserIdentifier)
                    && string.Equals(ControllerIdentifier, otherCombination.ControllerIdentifier))
                {
                    return true;
                }
            }

            return false;
        }

        // We have to seperate here between the offline configuration item and the show to choose channel entry
        // The selection for the offline configuration item could be depended of the item
        string IInterfaceSelectionOfflineConfigurationItem.GetDisplayNamePostfix(string userIdentifier, string controllerIdentifier)
        {
            StringBuilder builder = new StringBuilder();

            // When the controller identifier is null or whitespace the result is an empty string,
            // even if a user identifier is given.
            if (!string.IsNullOrWhiteSpace(controllerIdentifier))
            {
                builder.Append("(");
                if (!string.IsNullOrWhiteSpace(userIdentifier))
                {
                    builder.Append(userIdentifier.Trim());
                    builder.Append(", ");
                }

                // Example: user " Bus1 " and controller "2" under CAN give "(Bus1, " + CAN display
                // text + " 2)". A non-numeric controller such as " ch A " is trimmed and appended
                // as is, giving "(Bus1, ch A)".
                if (int.TryParse(controllerIdentifier, out int iControllerIndex))
                {
                    string displayName = string.Empty;
                    switch (this.ParentVendor.ParentInterfaceSelection.Protocol)
                    {
                        case ProtocolType.FlexRay:                         
                        case ProtocolType.CAN:
                            displayName = ControlResources.IDS_DISPLAYNAME_CAN;
                            break;
                        case ProtocolType.Ethernet:
                            displayName = ControlResources.IDS_DISPLAYNAME_ETHERNET;
                            break;
                        case ProtocolType.LIN:
                            displayName = ControlResources.IDS_DISPLAYNAME_LIN;
                            break;
                        // For a protocol without a case, such as K_Line, the name stays empty and
                        // a controller "2" yields "( 2)".
                        default:
                            break;
                    }

                    builder.Append(displayName);
                    builder.Append(" ");
                    // The parsed integer is appended, not the original text, so "02" shows as 2.
                    builder.Append(iControllerIndex);
                }
                else
                {
                    builder.Append(controllerIdentifier.Trim());
                }

                builder.Append(")");
            }

            return builder.ToString();
        }

        void IInterfaceSelectionSelectableItem.Select()
        {
            // Passes the override fields rather than the abstract fallbacks, so an identifier that
            // was never set arrives as null.
            this.Select(userIdentifier, controllerIdentifier);
        }

        public abstract void Select(string userIdentifier, string controllerIdentifier);
    }
}
