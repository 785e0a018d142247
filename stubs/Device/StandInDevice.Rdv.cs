// Stand-in device: a real-time board: it loads an application into RAM or flash and runs it, stops it,
// clears its flash, and runs menu commands. The application's path and build date (the file's write
// time) and the processor state go to the properties "LoadedApplication", "LoadedApplicationDate" and
// "ProcessorStatus".
using System.IO;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IDeviceRealtimeApplication, IDeviceFlashManagement
    {
        public int LoadRealtimeApplication(string path) { return Run(path, "running", "LoadRealtimeApplication"); }

        public int LoadRealtimeApplicationToFlash(string path) { return Run(path, "flash running", "LoadRealtimeApplicationToFlash"); }

        public int StopRTP()
        {
            Properties["ProcessorStatus"] = "reset";
            return Call("StopRTP");
        }

        public int ClearCompleteFlash() { return Call("ClearCompleteFlash"); }
        public int ClearNonVolatileDataFlash() { return Call("ClearNonVolatileDataFlash"); }
        public int ClearApplicationFromFlash() { return Call("ClearApplicationFromFlash"); }

        public int CallMenuItemHandler(string nodeType, int menuId, ref object param1, ref object param2, ref object param3, ref object param4)
        {
            return Call($"CallMenuItemHandler {nodeType} {menuId}");
        }

        private int Run(string path, string state, string method)
        {
            if (!File.Exists(path))
            {
                return Error($"There is no application '{path}'.");
            }

            Properties["LoadedApplication"] = path;
            Properties["LoadedApplicationDate"] = File.GetLastWriteTime(path).ToString("yyyyMMddHHmmss");
            Properties["ProcessorStatus"] = state;
            return Call(method + " " + path);
        }
    }
}
