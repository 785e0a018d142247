// Stand-in device, settings part: the lists of values its properties allow and the checks of values,
// as its caller hands them.
using System;
using System.Collections.Generic;
using torneTec.Common.DataTypes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IXcpPlatformBase
    {
        /// <summary>Per property id, the check of a value: null when accepted, else the corrected value.</summary>
        public Dictionary<int, Func<object, object>> Checks { get; } = new Dictionary<int, Func<object, object>>();

        public void VerifyPropertyValue(int propertyId, object value, ref object verifiedValue)
        {
            verifiedValue = Checks.TryGetValue(propertyId, out var check) ? check(value) : null;
        }

        /// <summary>The codes each property allows, by property name.</summary>
        public Dictionary<string, int[]> SelectableLists { get; } = new Dictionary<string, int[]>();

        public int GetPropertyVisualisation(string name, int usage, out object value)
        {
            value = SelectableLists.TryGetValue(name, out int[] codes) ? new Longs(codes) : null;
            return value == null ? NotFound(name) : 0;
        }

        private class Longs : ILongs
        {
            private readonly int[] m_Codes;
            public Longs(int[] codes) { m_Codes = codes; }
            public int Count { get { return m_Codes.Length; } }
            public int Item(int index) { return m_Codes[index]; }
        }
    }
}
