/*
 * Groups the channels of a bam interface under one application name, so the selection tree can
 * show an interface, then an application, then that application's channels. DevideBamString splits
 * a full "application.channel" name at its first dot. The channel class uses that split both for a
 * channel's shown name and to build this class as the channel's parent. Children stays null until
 * SetChildren stores the list of channels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Controls.Resources;

using PlatformObjectResources = torneTec.PlatformObjects.Controls.Resources.ControlResources;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.BaseImplementation
{
    /// <summary>
    /// This is the default implementation of a bam interface used in the InterfaceSelection control.
    /// </summary>
    public sealed class InterfaceSelectionBamInterface : IInterfaceSelectionItem, IEquatable<IInterfaceSelectionItem>
    {
        private readonly string applicationName;
        private readonly InterfaceSelectionInterface parentInterface;
        private IReadOnlyList<InterfaceSelectionChannel> connectors;

        public InterfaceSelectionBamInterface(InterfaceSelectionInterface parentInterface, string applicationName)
        {
            this.parentInterface = parentInterface;
            this.applicationName = applicationName;
        }

        public string ApplicationName
        {
            get => applicationName;
        }

        /// <summary>
        /// Returns null until SetChildren has been called, and after that whatever list was passed
        /// in.
        /// </summary>
        IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children
        {
            get => this.connectors;
        }

        string IInterfaceSelectionItem.DisplayName
        {
            get => applicationName;
        }

        Bitmap IInterfaceSelectionItem.Icon
        {
            // Each read calls ToBitmap again, so each caller gets its own bitmap.
            get => PlatformObjectResources.NodeIcon_Channel.ToBitmap();
        }

        IInterfaceSelectionItem IInterfaceSelectionItem.Parent
        {
            get => parentInterface;
        }

        public void SetChildren(IReadOnlyList<InterfaceSelectionChannel> connectors)
        {
            this.connectors = connectors;
        }

        /// <summary>
        /// Channels create a new instance of this class on every Parent read, so two reads are
        /// matched by value here, not by identity. Two instances are equal when their parents are
        /// equal and their application names match with an ordinal, case-sensitive compare. With a
        /// null parent, only the same reference counts as equal.
        /// </summary>
        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other is InterfaceSelectionBamInterface interfaceSelectionBamInterface)
            {
                IEquatable<IInterfaceSelectionItem> parent = this.parentInterface;
                if (parent != null && parent.Equals(interfaceSelectionBamInterface.parentInterface) &&
                    string.Equals(this.applicationName, interfaceSelectionBamInterface.applicationName))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool DevideBamString(string bam, out string application, out string channel)
        { 
            if (bam != null)
            {
                // The lazy first group takes at least one character and stops at the first dot,
                // and the second group takes all the rest. For example, "Motor.Speed.Set" gives
                // application "Motor" and channel "Speed.Set". Neither ".Speed" nor "Motor."
                // matches, because each group needs at least one character.
                var regex = new Regex(@"^([^\.]+?)\.(.+)$");
                var match = regex.Match(bam);
                if (match.Success)
                {
                    application = match.Groups[1].Value;
                    channel = match.Groups[2].Value;
                    return true;
                }
            }
            // Covers a null input and a name without a usable dot; both out values become null.
            application = null;
            channel = null;
            return false;
        }
    }
}
