// Stand-in for the FlexRay device interface of the COM device driver
// (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP): the FlexRay channels the device finds and
// its communication-controller parameters.
namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP
{
    public interface IFlexRayPlatformBase
    {
        /// <summary>The vendors and the controllers, each {vendor, interface, serial, user id, int controller index, int supports-user-id}; returns 0 or a message stack.</summary>
        int GetAvailableFlexRayChannels(out string[] vendors, out object[] controllers);

        int SetCCParameter(string name, string value);

        int GetCCParameters(out string[] names, out string[] values);
    }
}
