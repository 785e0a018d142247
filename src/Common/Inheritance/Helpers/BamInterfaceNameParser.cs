using System.Text.RegularExpressions;

namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    /// <summary>
    /// BamInterfaceNameParser provides helper methods for getting information from interface names of bam interfaces.
    /// </summary>
    public static class BamInterfaceNameParser
    {
        /// <summary>
        /// Name of the interface vendor name tornetec.
        /// </summary>
        public const string NAME_VENDOR_TORNETEC = "torneTec";  

        private static readonly Regex BamInterfaceRegex = new Regex("^(?:.+?\\(IP:\\s(.+?)\\))$");

        /// <summary>
        /// <see cref="BamInterfaceNameParser"/>
        /// Returns the ip address of the bam interface which matching interface name.
        /// If the interface name is invalid for interface name format of a bam interface 
        /// then an empty string will be returned.
        /// </summary>
        /// <param name="interfaceName">Interface name to analyze.</param>
        /// <returns>Returns a string containing the ip of the interface or empty string if not able to resolve.</returns>
        public static string GetIpFromBamInterface(string interfaceName)
        {
            string ip = string.Empty;

            var match = BamInterfaceRegex.Match(interfaceName);
            
            // The group count is 2 even on a failed match, so a non-matching name returns the
            // empty value of the unsuccessful group rather than the initial empty string.
            if (match.Groups.Count == 2)
            {
                ip = match.Groups[1].Value;
            }

            return ip;
        }

        /// <summary>
        /// Checks whether the vendor and the interfaceName can be a bam interface.
        /// </summary>
        /// <param name="vendorName">Vendor name to check to be torneTec</param>
        /// <param name="interfaceName">Interface name to check </param>
        /// <returns>Returns true it the parameter are matching bam interface signature.</returns>
        public static bool IsBamInterface(string vendorName, string interfaceName)
        {
            // A null or empty name returns false before the regex runs.
            return IsVendor_torneTec(vendorName) &&
                   !string.IsNullOrEmpty(interfaceName) && 
                   BamInterfaceRegex.IsMatch(interfaceName);
        }

        /// <summary>
        /// Returns whether a string is matching torneTec
        /// </summary>
        /// <param name="vendorName">Vendor name to check for torneTec</param>
        /// <returns>Returns true if the vendor name is matching torneTec.</returns>
        public static bool IsVendor_torneTec(string vendorName)
        {
            // The comparison is ordinal and case-sensitive, so "tornetec" does not match.
            return !string.IsNullOrEmpty(vendorName) && 
                   string.Equals(vendorName, NAME_VENDOR_TORNETEC);
        }
    }
}
