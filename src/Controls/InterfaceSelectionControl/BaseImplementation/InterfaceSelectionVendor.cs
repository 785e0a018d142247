/*
 * Vendor node of the interface selection tree. It has no parent, lists its interfaces as children
 * and picks an icon by matching its name against known vendor names. Equality is by name only.
 * ParentInterfaceSelection leads to the protocol root, which interface and offline-configuration
 * nodes use to choose icons and captions.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.PlatformObjects.Common.Inheritance.Helpers;
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
    using torneTec.PlatformObjects.Controls.Resources;
    using torneTec.PlatformObjects.Ethernet.Resources;
    using System;
    using System.Collections.Generic;

    public abstract class InterfaceSelectionVendor : IInterfaceSelectionItem, IEquatable<IInterfaceSelectionItem>
    {
        #region IInterfaceSelectionItem Members

        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children { get { return ChildInterfaces; } }
        string IInterfaceSelectionItem.DisplayName { get { return Name; } }

        System.Drawing.Bitmap IInterfaceSelectionItem.Icon
        {
            get
            {
                // Exact, case-sensitive match on Name, and any unlisted name gets the
                // unknown-vendor icon. Three names share the network adapter icon from the
                // Ethernet resources, and two resources are returned without ToBitmap.
                switch (Name)
                {
                    case "torneTec":
                        return ControlResources.NodeIcon_Vendor_priveDor.ToBitmap();

                    case NAME_VENDOR_VECTOR:
                        return ControlResources.NodeIcon_Vendor_Vector.ToBitmap();

                    case NAME_VENDOR_KVASER:
                        return ControlResources.NodeIcon_Vendor_Kvaser.ToBitmap();

                    case NAME_VENDOR_EBERSPAECHER:
                        return ControlResources.NodeIcon_Vendor_Eberspaecher.ToBitmap();

                    case NAME_VENDOR_PEAK:
                        return ControlResources.NodeIcon_Vendor_PEAK;

                    case NAME_VENDOR_KPIT:
                        return ControlResources.NodeIcon_KPIT;

                    case NAME_VENDOR_INSECURE:
                    case NAME_VENDOR_RIVERBED:
                    case NAME_VENDOR_HOST_NETWORK_INTERFACES:
                        return EthernetResources.NetworkAdapter_InterfaceType;

                    default:
                        return ControlResources.NodeIcon_Vendor_Unknown.ToBitmap();
                }
            }
        }

        /// <summary>
        /// No parent above vendors.
        /// </summary>
        IInterfaceSelectionItem IInterfaceSelectionItem.Parent { get { return null; } }

        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only Name is compared, so vendors under different roots or of different derived
            // types are equal when their names match.
            if (other is InterfaceSelectionVendor otherVendor)
            {
                if (string.Equals(Name, otherVendor.Name))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        public bool IsVendordSPACE
        {
            get
            {
                // Decided by BamInterfaceNameParser from the vendor name alone.
                return BamInterfaceNameParser.IsVendor_torneTec(this.Name);
            }
        }

        public abstract string Name { get; }
        public abstract InterfaceSelectionRoot ParentInterfaceSelection { get; }
        protected abstract IReadOnlyList<InterfaceSelectionInterface> ChildInterfaces { get; }

        /// <summary>
        /// Names matched in the icon switch; a vendor whose Name differs in any character falls to
        /// the unknown icon.
        /// </summary>
        private const string NAME_VENDOR_HOST_NETWORK_INTERFACES = "Host Network Interfaces";
        private const string NAME_VENDOR_EBERSPAECHER = "Eberspaecher";
        private const string NAME_VENDOR_INSECURE = "Insecure.Com";
        private const string NAME_VENDOR_KPIT = "KPIT Technologies GmbH";
        private const string NAME_VENDOR_KVASER = "Kvaser";
        private const string NAME_VENDOR_RIVERBED = "Riverbed Technology";
        private const string NAME_VENDOR_VECTOR = "Vector Informatik";
        private const string NAME_VENDOR_PEAK = "PEAK-System";
    }
}
