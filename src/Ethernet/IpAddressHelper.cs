using System;
using System.Net;

namespace torneTec.PlatformObjects.Ethernet
{
    public static class IpAddressHelper
    {
        /// <summary>
        /// Determines whether [is valid ip address or host name] [the specified address or host name].
        /// </summary>
        /// <param name="addressOrHostName">Name of the address or host.</param>
        /// <param name="addressOrHostNameWellFormatted">Name of the address or host well formatted.</param>
        /// <returns>
        /// True if [is valid IP address or host name] [the specified address or host name]; otherwise, false.
        /// </returns>
        public static bool IsValidIpAddressOrHostName(string addressOrHostName, out string addressOrHostNameWellFormatted)
        {
            addressOrHostNameWellFormatted = string.Empty;

            // Check for host name
            addressOrHostName = addressOrHostName.Replace(',', '.');
            var hostNameType = Uri.CheckHostName(addressOrHostName);
            switch (hostNameType)
            {
                case UriHostNameType.Dns:
                    // DNS names are kept as typed, after the comma replacement.
                    addressOrHostNameWellFormatted = addressOrHostName;
                    break;
                case UriHostNameType.IPv4:
                case UriHostNameType.IPv6:
                    if (IPAddress.TryParse(addressOrHostName, out var address))
                    {
                        // IP addresses are written in canonical form by IPAddress.ToString.
                        addressOrHostNameWellFormatted = address.ToString();
                    }

                    break;
                case UriHostNameType.Basic:
                // Basic and unknown host types leave the output empty, so the method returns
                // false.
                case UriHostNameType.Unknown:
                default:
                    break;
            }

            return string.IsNullOrEmpty(addressOrHostNameWellFormatted) == false;
        }
    }
}
