// Stand-in for the FlexRay part of a COM device driver: the vendors and controllers it finds are what its
// caller hands it; its communication-controller parameters are kept in order of first setting.
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IFlexRayPlatformBase
    {
        /// <summary>The FlexRay vendors the device finds.</summary>
        public string[] FlexRayVendors { get; set; } = new string[0];

        /// <summary>The FlexRay controllers, each {vendor, interface, serial, user id, int controller index, int supports-user-id}.</summary>
        public object[] FlexRayControllers { get; set; } = new object[0];

        /// <summary>The communication-controller parameters by name.</summary>
        public Dictionary<string, string> CCParameters { get; } = new Dictionary<string, string>();

        public int GetAvailableFlexRayChannels(out string[] vendors, out object[] controllers)
        {
            vendors = FlexRayVendors;
            controllers = FlexRayControllers;
            return Call("GetAvailableFlexRayChannels");
        }

        public int SetCCParameter(string name, string value)
        {
            CCParameters[name] = value;
            return Call("SetCCParameter");
        }

        public int GetCCParameters(out string[] names, out string[] values)
        {
            names = CCParameters.Keys.ToArray();
            values = CCParameters.Values.ToArray();
            return Call("GetCCParameters");
        }
    }
}
