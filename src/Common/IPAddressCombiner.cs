using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Combines IP Addresses into one string.
    /// </summary>
    public class IPAddressCombiner
    {
        /// <summary>
        /// Combine in IPv4 addresses.
        /// </summary>
        /// <param name="ipAddress1">First IP Address.</param>
        /// <param name="ipAddress2">Second IP Address.</param>
        /// <returns>Combined IP Addresses with "|" altered between in case second IP address is valid.</returns>
        public static string Combine(string ipAddress1, string ipAddress2)
        {
            // HasAddress only checks for a non-empty string; no address syntax is checked.
            if (HasAddress(ipAddress2))
            {
                ipAddress1 = HasAddress(ipAddress1) ? ipAddress1 + "|" + ipAddress2 : ipAddress2;
            }

            // When the second address is empty or null, the first is returned unchanged, even if
            // it is null.
            return ipAddress1;
        }

        private static bool HasAddress(string ip)
        {
            return !string.IsNullOrEmpty(ip);
        }
    }
}
