using System;

using torneTec.PlatformObjects.FlexRay;

namespace torneTec.PlatformObjects.FlexRay
{
    /// <summary>
    /// Hashtable entry used in FlexRay.GetParameterListArray
    /// </summary>
    public struct ParameterListEntry
    {
        /// <summary>
        /// Hashtable key - the parameter name
        /// </summary>
        public string Name;

        /// <summary>
        /// Hashtable value - the value
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// Structure holding various information about a particular vendor.
    /// </summary>
    public struct VendorInfo
    {
        /// <summary>
        /// Vendor name
        /// </summary>
        public string Name;

        /// <summary>
        /// Vendor index - community defined - vendors may have same names - only the index is unique
        /// </summary>
        public int Index;
    }
}
