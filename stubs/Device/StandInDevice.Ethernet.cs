// Stand-in for the property check of an XCP device driver (IXcpPlatformBase.VerifyPropertyValue), e.g. of
// the local port of XCP on Ethernet: the caller hands the allowed ranges by property id.
using System;
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IXcpPlatformBase
    {
        /// <summary>The allowed {minimum, maximum} of integer properties by property id.</summary>
        public Dictionary<int, int[]> ValueRanges { get; } = new Dictionary<int, int[]>();

        /// <summary>A value out of its range comes back clamped; a value that is no number throws.</summary>
        public void VerifyPropertyValue(int propertyId, object value, ref object adjustedValue)
        {
            int number = Convert.ToInt32(value);
            if (ValueRanges.TryGetValue(propertyId, out int[] range) && (number < range[0] || number > range[1]))
            {
                adjustedValue = Math.Min(Math.Max(number, range[0]), range[1]);
            }
        }
    }
}
