/*
 * Models one hardware interface node in the interface selection tree, between a vendor node above
 * and channel nodes below. Derived classes supply the name, serial number, parent vendor and
 * channel list, and the tree-facing members are explicit interface implementations built on them.
 * When the BAM parser recognizes the vendor name and interface name together, the channels are
 * regrouped by application name under intermediate BAM nodes; otherwise they are shown directly.
 * Equality uses the parent vendor, name and serial number. The icon follows the protocol of the
 * root, which is reached through the vendor.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement.HardwareInterface;
    using torneTec.PlatformObjects.Common.Inheritance.Helpers;
    using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public abstract class InterfaceSelectionInterface : IInterfaceSelectionItem, IEquatable<IInterfaceSelectionItem>
    {
        /// <summary>
        /// Under CAN, FlexRay and LIN, an interface with exactly this name gets the virtual icon;
        /// the == comparison is ordinal and case-sensitive.
        /// </summary>
        private const string NAME_INTERFACE_VIRTUAL = "Virtual";


        #region IInterfaceSelectionItem Members

        /// <summary>
        /// Evaluated on every read, so for BAM interfaces new grouping nodes are built each time
        /// Children is accessed.
        /// </summary>
        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children { get { return GetChildren(); } }
        string IInterfaceSelectionItem.DisplayName { get { return Name; } }

        Bitmap IInterfaceSelectionItem.Icon
        {
            get
            {
                // The protocol is read through ParentVendor.ParentInterfaceSelection, so both must
                // be non-null before the icon is requested. FlexRay shares the CAN icons, and
                // Ethernet and K-Line ignore the virtual name.
                switch (this.ParentVendor.ParentInterfaceSelection.Protocol)
                {
                    
                    case ProtocolType.CAN:
                    case ProtocolType.FlexRay:
                        if (Name == NAME_INTERFACE_VIRTUAL)
                        {
                            return Resources.ControlResources.NodeIcon_Interface_Virtual.ToBitmap();
                        }
                        else
                        {
                            return Resources.ControlResources.NodeIcon_Interface_CAN.ToBitmap();
                        }
                    case ProtocolType.Ethernet:
                        // This resource is returned as is, without the ToBitmap conversion used
                        // for the other icons.
                        return Resources.ControlResources.Ethernet;
                    case ProtocolType.LIN:
                        if (Name == NAME_INTERFACE_VIRTUAL)
                        {
                            return Resources.ControlResources.NodeIcon_Interface_Virtual.ToBitmap();
                        }
                        else
                        {
                            return Resources.ControlResources.NodeIcon_Interface_LIN.ToBitmap();
                        }
                    case ProtocolType.K_Line:
                        return Resources.ControlResources.NodeIcon_Interface_KLine.ToBitmap();
                }

                // Any protocol without a case gets no icon.
                return null;
            }
        }

        IInterfaceSelectionItem IInterfaceSelectionItem.Parent { get { return ParentVendor; } }

        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Any other node type, including null, is unequal. Two interfaces are equal when their
            // vendors are equal through the vendor's IEquatable implementation and Name and
            // SerialNumber match ordinally. A null ParentVendor gives false even if both names
            // match.
            if (other is InterfaceSelectionInterface otherInterface)
            {
                if (((ParentVendor as IEquatable<IInterfaceSelectionItem>)?.Equals(otherInterface.ParentVendor) ?? false)
                    && string.Equals(Name, otherInterface.Name)
                    && string.Equals(SerialNumber, otherInterface.SerialNumber))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion


        #region Properties

        public bool IsBamInterface
        {
            get
            {
                // Depends on the vendor name together with the interface name; IPAddress and
                // GetChildren both branch on this result.
                return BamInterfaceNameParser.IsBamInterface(ParentVendor.Name, Name);
            }
        }

        public string IPAddress
        {
            get
            {
                if(IsBamInterface)
                {
                    return BamInterfaceNameParser.GetIpFromBamInterface(Name);
                }
                // Non-BAM interfaces report an empty string rather than null.
                return string.Empty;
            }
        }

        public abstract string Name { get; }
        public abstract string SerialNumber { get; }
        protected abstract IReadOnlyList<InterfaceSelectionChannel> ChildChannels { get; }
        protected abstract InterfaceSelectionVendor ParentVendor { get; }

        #endregion


        #region Methods

        /// <summary>
        /// Channels whose DisplayName DevideBamString can split are grouped by application name, in
        /// the order the applications are first seen. Channels it cannot split are left out of the
        /// grouped view. For example, channels A and B for application X and C for application Y
        /// give two BAM nodes: X holding A and B, and Y holding C.
        /// </summary>
        private IReadOnlyCollection<IInterfaceSelectionItem> GetChildren()
        {
            if (IsBamInterface)
            {
                List<InterfaceSelectionBamInterface> bamInterfaces = new List<InterfaceSelectionBamInterface>();
                Dictionary<string, List<InterfaceSelectionChannel>> bamInterfaceToChannels = new Dictionary<string, List<InterfaceSelectionChannel>>();

                foreach (InterfaceSelectionChannel interfaceSelectionChannel in ChildChannels)
                {
                    if (InterfaceSelectionBamInterface.DevideBamString(interfaceSelectionChannel.DisplayName, out string applicationName, out string channelName))
                    {
                        // The first channel of an application creates both the node and its list,
                        // so every node in bamInterfaces has a dictionary entry.
                        if (!bamInterfaceToChannels.ContainsKey(applicationName))
                        {
                            bamInterfaces.Add(new InterfaceSelectionBamInterface(this, applicationName));
                            bamInterfaceToChannels.Add(applicationName, new List<InterfaceSelectionChannel>() { interfaceSelectionChannel });
                        }
                        else
                        {
                            bamInterfaceToChannels[applicationName].Add(interfaceSelectionChannel);
                        }
                    }
                }

                // If no channel name could be split, a BAM interface falls back to showing its
                // plain channels.
                if (bamInterfaces.Count > 0)
                {
                    foreach (InterfaceSelectionBamInterface bamInterface in bamInterfaces)
                    {
                        // This lookup cannot miss, because each node was added together with its
                        // key above.
                        bamInterfaceToChannels.TryGetValue(bamInterface.ApplicationName, out List<InterfaceSelectionChannel> channels);
                        bamInterface.SetChildren(channels);
                    }

                    return bamInterfaces;
                }               
            }

            return ChildChannels;
        }

        #endregion
    }
}
