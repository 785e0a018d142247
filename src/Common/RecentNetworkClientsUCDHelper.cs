using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Keeps the recently used network clients in the settings store: one value in the section of
    /// the identifier, the names separated by ';', the most recent first.
    /// </summary>
    public static class RecentNetworkClientsUCDHelper
    {
        private const string ValueName = "RecentNetworkClients";

        /// <summary>
        /// The most network clients kept.
        /// </summary>
        private const int MaxCount = 10;

        /// <summary>
        /// Reads the recent network clients stored under the identifier.
        /// </summary>
        public static List<string> ReadRecentNetworkClientsFromUCD(string ucdIdentifier)
        {
            return ConfigurationAccess.ReadString(ucdIdentifier, ValueName, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Stores the network clients under the identifier.
        /// </summary>
        public static void WriteRecentNetworkClientsToUCD(List<string> networkClients, string ucdIdentifier)
        {
            ConfigurationAccess.WriteString(ucdIdentifier, ValueName, string.Join(";", networkClients));
        }

        /// <summary>
        /// Puts the network client first in the recent network clients stored under the identifier.
        /// </summary>
        public static void AddToRecentNetworkClientsInUCD(string networkClient, string ucdIdentifier)
        {
            List<string> networkClients = ReadRecentNetworkClientsFromUCD(ucdIdentifier);
            networkClients.RemoveAll(client => string.Equals(client, networkClient, StringComparison.OrdinalIgnoreCase));
            networkClients.Insert(0, networkClient);
            WriteRecentNetworkClientsToUCD(networkClients.Take(MaxCount).ToList(), ucdIdentifier);
        }
    }
}
