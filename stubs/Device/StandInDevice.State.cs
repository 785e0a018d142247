// Stand-in device: its states per state flag group (communication, calibration, measurement, plug, ...).
using System;
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using StateGroup = torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib.StateFlagsLib.StateFlagGroups;

namespace torneTec.StandIn
{
    public partial class StandInDevice : IDeviceState2
    {
        private readonly Dictionary<int, int> m_States = new Dictionary<int, int>();

        public int GetState(int stateFlagGroup, out object state)
        {
            state = State((StateGroup)stateFlagGroup);
            return 0;
        }

        public int SetState(int stateFlagGroup, object state)
        {
            m_States[stateFlagGroup] = Convert.ToInt32(state);
            return Call("SetState " + (StateGroup)stateFlagGroup);
        }

        private int State(StateGroup group) { return m_States.TryGetValue((int)group, out int state) ? state : 0; }
    }
}
