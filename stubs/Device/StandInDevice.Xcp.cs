// Stand-in device, XCP part: the optional commands it has enabled and the ECU's resource, protection and
// session states, as its caller hands them (by the name of the device method; a state not handed is 0).
using System.Collections.Generic;

namespace torneTec.StandIn
{
    public partial class StandInDevice
    {
        /// <summary>The ids of the optional XCP commands that are enabled.</summary>
        public HashSet<int> EnabledOptionalCommands { get; } = new HashSet<int>();

        /// <summary>The ECU's states by the name of the device method that reads them, e.g. "RsrcDAQAvailable".</summary>
        public Dictionary<string, int> EcuStates { get; } = new Dictionary<string, int>();

        public bool IsOptionalXcpCommandEnabled(int commandId) { return EnabledOptionalCommands.Contains(commandId); }

        public void EnableOptionalXcpCommand(int commandId, bool enable)
        {
            if (enable) EnabledOptionalCommands.Add(commandId); else EnabledOptionalCommands.Remove(commandId);
        }

        public int RsrcCALPAGAvailable() { return EcuState(nameof(RsrcCALPAGAvailable)); }
        public int RsrcDAQAvailable() { return EcuState(nameof(RsrcDAQAvailable)); }
        public int RsrcSTIMAvailable() { return EcuState(nameof(RsrcSTIMAvailable)); }
        public int RsrcPGMAvailable() { return EcuState(nameof(RsrcPGMAvailable)); }
        public int RsrcCALPAGProtected() { return EcuState(nameof(RsrcCALPAGProtected)); }
        public int RsrcDAQProtected() { return EcuState(nameof(RsrcDAQProtected)); }
        public int RsrcSTIMProtected() { return EcuState(nameof(RsrcSTIMProtected)); }
        public int RsrcPGMProtected() { return EcuState(nameof(RsrcPGMProtected)); }
        public int EcuStateStoreCalRequ() { return EcuState(nameof(EcuStateStoreCalRequ)); }
        public int EcuStateStoreDaqRequ() { return EcuState(nameof(EcuStateStoreDaqRequ)); }
        public int EcuStateClrDaqRequ() { return EcuState(nameof(EcuStateClrDaqRequ)); }
        public int EcuStateDaqRunning() { return EcuState(nameof(EcuStateDaqRunning)); }
        public int EcuStateResume() { return EcuState(nameof(EcuStateResume)); }

        private int EcuState(string name) { return EcuStates.TryGetValue(name, out int state) ? state : 0; }
    }
}
