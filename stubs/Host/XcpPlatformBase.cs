// Stand-in for the XCP device interface of the COM device driver
// (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP): the property check of the device.
namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP
{
    public interface IXcpPlatformBase
    {
        /// <summary>Checks a value for the property; a corrected value comes back in adjustedValue, null if it passes as given.</summary>
        void VerifyPropertyValue(int propertyId, object value, ref object adjustedValue);
    }
}
