// Stand-in for a COM device driver: the one in-memory device behind the device interfaces. Its properties
// are a bag keyed by the names the platforms use, which it writes into a configuration stream and reads back
// from it; it keeps its states per state flag group, records the calls it gets, answers whether a memory
// command is allowed from the commands its caller allows, and reports the messages its caller hands it.
// The other StandInDevice.*.cs files extend this partial class.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.Common.DSERRORMODULEWRAPPERLib3;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using StateGroup = torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib.StateFlagsLib.StateFlagGroups;

namespace torneTec.StandIn
{
    [Guid(ClassId)]
    [ComVisible(true)]
    public partial class StandInDevice : _Device, IDeviceProperties2, IDeviceAssignment
    {
        /// <summary>The CLSID a platform names to get this device.</summary>
        public const string ClassId = "5E0F3A52-7C1B-4D8E-9B26-3A4C5D6E7F80";

        private readonly Dictionary<string, KeyValuePair<bool, string[]>> m_Messages = new Dictionary<string, KeyValuePair<bool, string[]>>();

        /// <summary>The device's properties by the names the platforms use.</summary>
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>The calls the device got, in order, e.g. "Create" or "ExecuteCommand DevCmdRelease".</summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary>The memory commands the device allows.</summary>
        public List<int> AllowedMemoryCommands { get; } = new List<int>();

        /// <summary>The next call of the method reports the texts on a message stack, as an error or as warnings.</summary>
        public void ReportAt(string method, bool isError, params string[] texts)
        {
            m_Messages[method] = new KeyValuePair<bool, string[]>(isError, texts);
        }

        public string DeviceName { get { return Get("DeviceName") as string; } set { Properties["DeviceName"] = value; } }
        public string DisplayName { get { return Get("DisplayName") as string; } set { Properties["DisplayName"] = value; } }
        public object FeatureManager { get; set; }

        public int Create() { return Call("Create"); }
        public int PreInit() { return Call("PreInit"); }
        public int Initialize() { return Call("Initialize"); }
        public int Destroy() { return Call("Destroy"); }
        public int CheckError() { return Call("CheckError"); }
        public int Verify() { return Call("Verify"); }
        public int PrepareDevice() { return Call("PrepareDevice"); }

        public int LoadConfigurationStream(object stream)
        {
            foreach (KeyValuePair<string, object> property in (Dictionary<string, object>)new BinaryFormatter().Deserialize((Stream)stream))
            {
                Properties[property.Key] = property.Value;
            }

            return Call("LoadConfigurationStream");
        }

        public int SerializeStream(object stream)
        {
            new BinaryFormatter().Serialize((Stream)stream, Properties);
            return Call("SerializeStream");
        }

        public int InsertDeviceInfo(ref object deviceInfo) { return Call("InsertDeviceInfo"); }

        public int ExecuteCommand(int commandId, ref object param1, ref object param2, ref object param3, ref object param4)
        {
            if (commandId == (int)DeviceCommandId.DevCmdVerifyMemoryCmd)
            {
                param2 = AllowedMemoryCommands.Contains((int)param1);
            }

            return Call("ExecuteCommand " + CommandName(commandId, param1, param2));
        }

        /// <summary>The device is found when it is plugged.</summary>
        public int DetectDevice(ref object param1, ref object param2, ref object param3, ref object param4)
        {
            param1 = State(StateGroup.stfStateFlagGroupPlugState) == (int)DevicePluggedStateValues.DevStatePlugged;
            return Call("DetectDevice");
        }

        public int ConnectDevice()
        {
            m_States[(int)StateGroup.stfStateFlagGroupCommunication] = (int)DeviceConnectionStateValues.DevStateConnected;
            return Call("ConnectDevice");
        }

        public int DisconnectDevice()
        {
            m_States[(int)StateGroup.stfStateFlagGroupCommunication] = (int)DeviceConnectionStateValues.DevStateDisconnected;
            return Call("DisconnectDevice");
        }

        public int GetProperty(string name, out object value)
        {
            value = Get(name);
            return Properties.ContainsKey(name) ? 0 : NotFound(name);
        }

        public int SetProperty(string name, object value)
        {
            if (!Properties.ContainsKey(name))
            {
                return NotFound(name);
            }

            Properties[name] = value;
            return 0;
        }

        public int AddProperty(string name, object value)
        {
            Properties[name] = value;
            return 0;
        }

        public int IsProperty(string name) { return Properties.ContainsKey(name) ? 1 : 0; }

        // Attributes (serialized, data type) of a property matter only to a device that stores its properties.
        public int SetPropertyAttribute(string name, int attribute, int value) { return IsProperty(name) == 1 ? 0 : NotFound(name); }

        public int RemoveProperty(string name) { return Properties.Remove(name) ? 0 : NotFound(name); }

        // The assignment to hardware, kept in the property bag.
        public int InterfaceConnection { get { return (int)(Get("DeviceConnection") ?? 0); } set { Properties["DeviceConnection"] = value; } }
        public string NetClient { get { return Get("NetworkClient") as string; } set { Properties["NetworkClient"] = value; } }
        public int PortAddress { get { return (int)(Get("PortAddress") ?? 0); } set { Properties["PortAddress"] = value; } }
        public int SerialNumber { get { return (int)(Get("SerialNumber") ?? 0); } set { Properties["SerialNumber"] = value; } }
        public int AssignmentMode { get { return (int)(Get("AssignmentMode") ?? 0); } set { Properties["AssignmentMode"] = value; } }
        public string BoardName { get { return Get("BoardName") as string; } set { Properties["BoardName"] = value; } }

        private object Get(string name) { return Properties.TryGetValue(name, out object value) ? value : null; }

        private static int NotFound(string name) { return Error($"The device has no property '{name}'."); }

        /// <summary>Puts the error on a message stack and returns the stack.</summary>
        private static int Error(string text) { return MessageModuleImplClass.CreateStack(true, text); }

        /// <summary>Records the call and returns the message stack handed for it, or 0.</summary>
        private int Call(string method)
        {
            Commands.Add(method);
            string name = method.Split(' ')[0];
            if (m_Messages.TryGetValue(name, out var messages))
            {
                m_Messages.Remove(name);
                return MessageModuleImplClass.CreateStack(messages.Key, messages.Value);
            }

            return 0;
        }
    }
}
