/*
 * Root node of the interface selection tree for one physical card. It collects the adapters that
 * share its description, physical address and default gateway. The owner passes those three values
 * to the constructor, then calls Update to fill the children.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Ethernet.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    internal class NetworkAdapterCard : IInterfaceSelectionItem
    {
        private string description;
        private List<NetworkAdapter> networkAdaptersList;

        public NetworkAdapterCard(string description, string physicalAddress, string defaultGateway)
        {
            this.description = description;
            this.DisplayPhysicalAddress = physicalAddress;
            this.DisplayDefaultGateway = defaultGateway;
            this.networkAdaptersList = new List<NetworkAdapter>();
        }

        public string DisplayPhysicalAddress { get; }

        public string DisplayDefaultGateway { get; }

        /// <summary>
        /// Clears first, so each call replaces the children. Null entries are skipped and all three
        /// values must match exactly: a card for gateway G keeps an adapter with gateway G and
        /// drops one with equal description and address but gateway H.
        /// </summary>
        public void Update(List<NetworkAdapter> networkAdapters)
        {
            this.networkAdaptersList.Clear();
            var filterdByCard = networkAdapters.Where(networkAdapter => networkAdapter != null && networkAdapter.Description == this.description
                            && networkAdapter.physicalAddress == this.DisplayPhysicalAddress
                            && networkAdapter.DefaultGateway == this.DisplayDefaultGateway);
            networkAdaptersList.AddRange(filterdByCard);
        }

        public IReadOnlyCollection<IInterfaceSelectionItem> Children
        {
            // Returns the internal list itself, so a later Update changes what earlier callers
            // see.
            get { return networkAdaptersList; }
        }

        public string DisplayName
        {
            get { return this.description; }
        }

        public Bitmap Icon
        {
            get { return EthernetResources.NetworkAdapter; }
        }

        public IInterfaceSelectionItem Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Equality rests on the display name only, so two cards with the same description but
        /// different addresses compare equal.
        /// </summary>
        public bool Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other is NetworkAdapterCard
                && string.Equals(this.DisplayName, other.DisplayName);
        }

    }
}
