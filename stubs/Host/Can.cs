// Stand-in for the host's CAN pieces: the CAN device driver interface (ICANPlatformBase), the owner window
// service (torneTec.Common.WindowServices) and the property-grid collection descriptor: declarations only.
using System;

namespace torneTec.PlatformManagement.Automation
{
    /// <summary>The CAN part of a device driver: its channels, flashing a user identifier, its interface view.</summary>
    public interface ICANPlatformBase
    {
        /// <summary>Each info is {vendor, interface name, boxed int 1-based channel index, serial number,
        /// boxed int supports-user-id, user id}.</summary>
        int CANPlatformBase_GetAvailableChannels(out string[] vendors, out object[] infos);

        int CANPlatformBase_FlashUserID(string vendor, string interfaceName, string serialNumber, string userId);

        int CANPlatformBase_UpdateCANInterfaceView();
    }
}

namespace torneTec.Common.WindowServices
{
    public interface IOwnerWindowProvider
    {
        IntPtr GetDefaultOwnerWindowHandle();
    }
}

namespace torneTec.Visualization.PropertyGrid
{
    /// <summary>Describes a list property of the grid whose entries can be added and removed.</summary>
    public abstract class CollectionDescriptor
    {
        protected CollectionDescriptor(object instance) { Instance = instance; }

        public object Instance { get; }

        public virtual bool IsAddingSupported { get { return false; } }

        public virtual void Add() { }

        public virtual bool IsRemovingSupported { get { return false; } }

        public virtual void RemoveAt(int index) { }
    }
}
