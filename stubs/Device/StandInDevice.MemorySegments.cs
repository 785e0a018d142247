// Stand-in device, memory segments part: the segments its caller hands it, kept by name; remote commands
// are recorded with their request and parameter, memory commands with the command and the page (or answer) they carry.
using System.Collections.Generic;
using torneTec.Common.DataTypes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IDeviceMemorySegments
    {
        /// <summary>The memory segments of the device.</summary>
        public List<StandInMemorySegment> MemorySegments { get; } = new List<StandInMemorySegment>();

        public int GetMemorySegment(string name, out object segment)
        {
            segment = MemorySegments.Find(s => s.Name == name);
            return 0;
        }

        public object GetMemorySegments(int index) { return new Unknowns(MemorySegments.ToArray()); }

        public int NewMemorySegment(string name, out object segment)
        {
            segment = new StandInMemorySegment(name);
            return 0;
        }

        public int AddMemorySegment(string name, IDeviceMemorySegment segment)
        {
            MemorySegments.Add((StandInMemorySegment)segment);
            return 0;
        }

        public int RemoveMemorySegment(string name)
        {
            return MemorySegments.RemoveAll(s => s.Name == name) > 0 ? 0 : NotFound(name);
        }

        private static string CommandName(int commandId, object param1, object param2)
        {
            return commandId == (int)DeviceRequests.DRQ_REMOTE_COMMAND ? $"{(DeviceRequests)commandId} {param1} {param2}"
                : commandId == (int)DeviceRequests.DRQ_NEW_MEMORY_SEGMENTS ? ((DeviceRequests)commandId).ToString()
                : commandId == (int)DeviceCommandId.DevCmdExecuteMemoryCmd || commandId == (int)DeviceCommandId.DevCmdVerifyMemoryCmd ? $"{(DeviceCommandId)commandId} {param1} {param2}"
                : System.Enum.IsDefined(typeof(DeviceCommandId), commandId) ? ((DeviceCommandId)commandId).ToString() : $"{commandId} {param1}";
        }

        private class Unknowns : List<object>, IUnknowns
        {
            public Unknowns(object[] items) : base(items) { }
        }
    }

    public class StandInMemorySegment : IDeviceMemorySegment
    {
        public StandInMemorySegment(string name) { Name = name; DisplayName = name; }

        public string Name { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int SegmentType { get; set; }
        public int MemoryType { get; set; }
        public int StartAddress { get; set; }
        public int FlashStartAddress { get; set; }
        public int ByteCount { get; set; }
    }
}
