// Stand-in device: its version information, from the properties "ModuleVersion" and "VersionStream" (the
// version strings, the last one the inventory XML).
using System.Collections.Generic;
using torneTec.Common.DataTypes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IDeviceVersionStream
    {
        public string ModuleVersion { get { return Get("ModuleVersion") as string; } }

        public object VersionStream { get { return Get("VersionStream") is string[] strings ? new Strings(strings) : null; } }

        private sealed class Strings : List<string>, IStrings
        {
            public Strings(IEnumerable<string> strings) : base(strings) { }

            public string Item(int index) { return this[index]; }
        }
    }
}
