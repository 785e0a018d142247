using System;
using System.Runtime.InteropServices;
using System.Resources;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Small ATL external interface extension for DSDeviceResources CoClass. THIS INTERFACE
    /// SHOULD RESIDE IN ORDER NOT TO MIX CO-CLASS INTERFACES UP WITHIN DEVICE REGISTRY.
    /// </summary>
    [Guid("A5FB523A-4205-46FA-AC91-2A8E96F44F09")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IDSDeviceResourceSwitch
    {
        /// <summary>
        /// The getter returns a BSTR across the COM boundary; the Guid and IUnknown layout must
        /// match the native declaration.
        /// </summary>
        string Language { set; [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
