using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Provides attributes for search for connected target systems.
    /// </summary>
    public abstract class InterfaceSearchAttributesBase
    {
        /// <summary>
        /// Tries to get a valid IPv4 address (like "169.254.57.156") from an input string.
        /// </summary>
        /// <param name="input">The input string containing a valid IPv4 address (like "169.254.57.156").</param>
        /// <param name="ipAddress">The (trimmed and valid) IPv4 address retrieved from the input string.</param>
        /// <returns><c>true</c> if the input string contains a valid IPv4 address (like "169.254.57.156").</returns>
        /// <remarks>
        /// This method also trims the input string containing a valid IPv4 address (like "169.254.57.156").
        /// </remarks>
        public static bool TryGetIPv4Address(string input, out string ipAddress)
        {
            ipAddress = string.Empty;

            if (input is null)
            {
                return false;
            }

            // Trim first so surrounding spaces are accepted; IPv6 parses succeed but are rejected
            // by the family check.
            if (IPAddress.TryParse(input.Trim(), out var ipAddr) && AddressFamily.InterNetwork == ipAddr.AddressFamily)
            {
                // Returns the parsed form rather than the input text, so the caller gets the
                // normalised address.
                ipAddress = Convert.ToString(ipAddr);
                return true;
            }
            else
            {
                return false;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public object IPAddresses
        {
            get
            {
                // While addresses are inherited, automation may neither read nor write the list;
                // the grid still can.
                if (isIpAddressInheritanceEnabled && AutomationFlag.IsAutomated)
                {
                    throw new COMException(CommonResources.IDS_ERROR_PROPERTY_NOT_AVAILABLE_WHILE_INHERITANCE_IS_ENABLED);
                }

                return internalIpAddressesArray;
            }

            set
            {
                if (isIpAddressInheritanceEnabled && AutomationFlag.IsAutomated)
                {
                    throw new COMException(CommonResources.IDS_ERROR_PROPERTY_NOT_AVAILABLE_WHILE_INHERITANCE_IS_ENABLED);
                }

                List<string> ipAddresses = null;

                // Null, DBNull and an empty string all clear the list rather than fail.
                if (value == null || Convert.IsDBNull(value) || (value is string && string.IsNullOrEmpty(value as string)))
                {
                    ipAddresses = new List<string>();
                }
                else if (value is string)
                {
                    ipAddresses = new List<string> { (string)value };
                }
                else if (value is object[])
                {
                    ipAddresses = new List<string>();
                    // Non-string array elements are silently dropped, so a mixed array keeps only
                    // its strings.
                    foreach (object element in (object[])value)
                    {
                        if (element is string)
                        {
                            ipAddresses.Add((string)element);
                        }
                    }
                }

                // Null here means the value had an unsupported type: the list is left unchanged,
                // and only automation gets an error.
                if (ipAddresses != null)
                {
                    internalIpAddressesArray = ipAddresses.ToArray();
                    this.UpdateAvailableChannels();
                }
                else if (AutomationFlag.IsAutomated)
                {
                    throw new ArgumentException();
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        protected abstract bool isIpAddressInheritanceEnabled
        {
            get;
        }

        [System.ComponentModel.Browsable(false)]
        protected abstract string[] internalIpAddressesArray
        {
            get;
            set;
        }

        protected abstract void UpdateAvailableChannels();
    }
}
