/*
 * Forms the abstract base for channel items. Derived classes supply the full display name, the
 * parent interface and the action that Select performs. When the parent is a bam interface, the
 * tree shows only the part of the name after the first dot. The part before that dot becomes the
 * application node, a new InterfaceSelectionBamInterface, which is returned as this channel's
 * parent. Equality uses the parent and the full, unsplit display name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Controls.Resources;

using PlatformObjectResources = torneTec.PlatformObjects.Controls.Resources.ControlResources;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    /// <summary>
    /// This is the generic implementation of IInterfaceSelectionChannelItem that needs also specific automation interface.
    /// </summary>
    public abstract class InterfaceSelectionChannel : IInterfaceSelectionChannelItem, IEquatable<IInterfaceSelectionItem>
    {
        /// <summary>
        /// Get the IP address of the channel.
        /// </summary>
        public string IPAddress
        {
            // Reads the address from the parent interface, so ParentInterface must not be null.
            get => ParentInterface.IPAddress;
        }

        /// <summary>
        /// Get the display name of the channel.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Get the parent interface.
        /// </summary>
        protected abstract InterfaceSelectionInterface ParentInterface { get; }
        
        /// <summary>
        /// Start selection of this specific interface.
        /// </summary>
        public abstract void Select();

        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children
        {
            get => null;
        }

        string IInterfaceSelectionItem.DisplayName
        {
            get
            { 
                // On a bam interface, "Motor.Speed" is shown as "Speed". A name that the split
                // cannot divide, such as "Speed", is shown in full.
                if (ParentInterface.IsBamInterface && InterfaceSelectionBamInterface.DevideBamString(DisplayName, out _, out var channel))
                {
                    return channel;
                }
                return DisplayName;
            }
        }

        Bitmap IInterfaceSelectionItem.Icon
        {
            get => PlatformObjectResources.NodeIcon_Channel.ToBitmap();
        }

        // ReSharper disable once StyleCop.SA1125
        IInterfaceSelectionItem IInterfaceSelectionItem.Parent
        {
            get
            { 
                // Builds the application node from the part of the name before the first dot.
                // Channels with the same prefix therefore get parents that are equal by value,
                // though they are not the same object.
                if (ParentInterface.IsBamInterface && InterfaceSelectionBamInterface.DevideBamString(DisplayName, out var application, out _))
                {
                    return new InterfaceSelectionBamInterface(ParentInterface, application);
                }
                return this.ParentInterface;
            }
        }

        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
              return true;
            }
            if (other is InterfaceSelectionChannel interfaceSelectionChannel)
            {
                // Compares the full DisplayName, not the shortened tree name. Channels of two
                // different applications that share a channel part therefore stay distinct.
                IEquatable<IInterfaceSelectionItem> parent = this.ParentInterface;
                if (parent != null && parent.Equals(interfaceSelectionChannel.ParentInterface) &&
                    string.Equals(DisplayName, interfaceSelectionChannel.DisplayName))
                {
                  return true;
                }
            }
            return false;
        }
    }
}
