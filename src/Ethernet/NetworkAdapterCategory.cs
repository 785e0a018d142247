/*
 * Root node of the interface selection tree for one adapter interface type. Update keeps the
 * adapters of that type and creates one NetworkAdapterCard per distinct description, physical
 * address and default gateway. It hands each card the type-filtered list so the card gathers its
 * own adapters. The display name comes from the constructor or, failing that, from the enum
 * member's LocalizableEnumDescription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using torneTec.Common.PropertyGrid;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;
using torneTec.PlatformObjects.Ethernet.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    internal class NetworkAdapterCategory : IInterfaceSelectionItem
    {
        string name;
        NetworkAdapters.interfaceTypes type;
        List<NetworkAdapterCard> networkAdapterCardsList;

        public NetworkAdapterCategory(NetworkAdapters.interfaceTypes type, string name = null)
        {
            this.type = type;
            // A null, empty or whitespace name falls back to the enum display string.
            this.name = string.IsNullOrWhiteSpace(name) ? this.GetEnumValueDisplayString(type) : name;
            networkAdapterCardsList = new List<NetworkAdapterCard>();
        }

        public void Update(NetworkAdapters networkAdapters)
        {
            // Clearing first makes Update a full rebuild: cards from an earlier call are dropped,
            // not updated.
            this.networkAdapterCardsList.Clear();

            var filteredNetworkAdapters = new List<NetworkAdapter>();
            for (int i = 0; i < networkAdapters.Count; i++)
            {
                if (networkAdapters.Item(i) != null && networkAdapters.Item(i).Type == this.type)
                {
                    filteredNetworkAdapters.Add(networkAdapters.Item(i));
                }
            }

            // Tuples compare by value, so Distinct yields one entry per card. For example, three
            // adapters where two share all three values give two cards, the first holding two
            // adapters.
            var partitionedByCard = filteredNetworkAdapters.Select(adapter =>
                    (adapter.Description, adapter.physicalAddress, adapter.DefaultGateway)).Distinct();
            foreach (var (description, physicalAddress, defaultGateway) in partitionedByCard)
            {
                var networkAdapterCard = new NetworkAdapterCard(description, physicalAddress, defaultGateway);
                // The card re-filters the already type-filtered list, so it never picks up
                // adapters of another type.
                networkAdapterCard.Update(filteredNetworkAdapters);
                this.networkAdapterCardsList.Add(networkAdapterCard);
            }
        }

        /// <summary>
        /// True before the first Update and whenever no adapter of this type was found.
        /// </summary>
        public bool IsEmpty => this.networkAdapterCardsList.Count == 0;

        /// <summary>
        /// Falls back to the enum member name when the member has no LocalizableEnumDescription. A
        /// value with no named member yields its numeric text, since GetMember then finds nothing.
        /// </summary>
        private string GetEnumValueDisplayString(NetworkAdapters.interfaceTypes type)
        {
            string displayString = type.ToString();
            var enumMember = typeof(NetworkAdapters.interfaceTypes).GetMember(displayString);
            if (enumMember != null && enumMember.Any())
            {
                var displayAttributes = enumMember[0].GetCustomAttributes(typeof(LocalizableEnumDescription), false);
                if (displayAttributes != null && displayAttributes.Any())
                {
                    displayString = ((LocalizableEnumDescription)displayAttributes[0]).DisplayName;
                }
            }

            return displayString;
        }

        public IReadOnlyCollection<IInterfaceSelectionItem> Children
        {
            get { return networkAdapterCardsList; }
        }

        public string DisplayName
        {
            get { return this.name; }
        }

        public Bitmap Icon
        {
            get { return EthernetResources.NetworkAdapter_InterfaceType; }
        }

        public IInterfaceSelectionItem Parent
        {
            get { return null; }
        }

        public bool Equals(IInterfaceSelectionItem other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // As with the card, equality checks only the type and the display name.
            if ((other is NetworkAdapterCategory)
                && (string.Equals(this.DisplayName, other.DisplayName)))
            {
                return true;
            }

            return false;
        }
    }
}
