// Stand-in for the device driver's memory segment interfaces and values
// (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib, DeviceInterfacesEnums) and the host's list of
// COM objects (torneTec.Common.DataTypes).
using System.Collections;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    public interface IDeviceMemorySegment
    {
        string Name { get; }
        string DisplayName { get; set; }
        string Description { get; set; }
        int SegmentType { get; set; }
        int MemoryType { get; set; }
        int StartAddress { get; set; }
        int FlashStartAddress { get; set; }
        int ByteCount { get; set; }
    }

    public interface IDeviceMemorySegments
    {
        int GetMemorySegment(string name, out object segment);
        object GetMemorySegments(int index);
        int NewMemorySegment(string name, out object segment);
        int AddMemorySegment(string name, IDeviceMemorySegment segment);
        int RemoveMemorySegment(string name);
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum MemorySegmentTypes { MEMORYSEGMENTTYPE_A2L = 1, UserDefined = 2 }

    /// <summary>Requests of the device besides its commands; numbered apart from DeviceCommandId.</summary>
    public enum DeviceRequests { DRQ_REMOTE_COMMAND = 0x100, DRQ_NEW_MEMORY_SEGMENTS }

    /// <summary>Remote commands, sent with DRQ_REMOTE_COMMAND.</summary>
    public enum DMRemoteCommands
    {
        DMRC_PREPARE_NEW_SEGMENTS, RefreshListsStartingPoint, ResetMemoryAndMappingConflictFlags,
    }

    public enum DMRemoteCommandParameters { DMRCP_MEMORY_SEGMENTS, DMRCP_DELIVERED_MEMORY_SEGMENT, RefreshListsOfMemorySegments }
}

namespace torneTec.Common.DataTypes
{
    /// <summary>A list of COM objects handed across the COM boundary.</summary>
    public interface IUnknowns : IEnumerable
    {
    }
}
