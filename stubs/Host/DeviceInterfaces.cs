// Stand-in for the COM device driver interfaces (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib,
// DeviceInterfacesEnums, InternalDeviceEnumsLib): the interfaces and values through which the platforms
// drive a device, the typed access to its properties (torneTec.ControlDesk.Devices.Properties) and the host's
// list of strings (torneTec.Common.DataTypes). The one device behind them is stubs/Device/StandInDevice.
using System;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;

    public interface _Device
    {
        string DeviceName { get; set; }
        string DisplayName { get; set; }
        object FeatureManager { get; set; }

        int Create();
        int PreInit();
        int Initialize();
        int Destroy();
        int ExecuteCommand(int commandId, ref object param1, ref object param2, ref object param3, ref object param4);
        int LoadConfigurationStream(object stream);
        int SerializeStream(object stream);
        int CheckError();
        int Verify();
        int InsertDeviceInfo(ref object deviceInfo);
        int PrepareDevice();
        int DetectDevice(ref object param1, ref object param2, ref object param3, ref object param4);
        int ConnectDevice();
        int DisconnectDevice();
    }

    public interface IDeviceProperties
    {
        int GetProperty(string name, out object value);
        int SetProperty(string name, object value);
        int GetPropertyVisualisation(string name, int usage, out object value);
    }

    public interface IDeviceProperties2 : IDeviceProperties
    {
        int AddProperty(string name, object value);
        int IsProperty(string name);
        int RemoveProperty(string name);
        int SetPropertyAttribute(string name, int attribute, int value);
    }

    public interface IDeviceAssignment
    {
        int InterfaceConnection { get; set; }
        string NetClient { get; set; }
        int PortAddress { get; set; }
        int SerialNumber { get; set; }
        int AssignmentMode { get; set; }
        string BoardName { get; set; }
    }

    public interface IDeviceState2
    {
        int GetState(int stateFlagGroup, out object state);
        int SetState(int stateFlagGroup, object state);
    }

    public interface IDeviceCalibration
    {
        int Upload();
        int Download();
        int GetActiveMemoryImage(out int imageId);
        int GetMemoryImageId(int imageType, out int imageId);
        int RemoveMemoryImage(int imageId);
        int ExportMemoryImage(int imageId, string pathName, int fileFormat);
    }

    public interface IDeviceCalibration2
    {
        int AddMemoryImage(MemoryImageType imageType, int sourceImage, out int imageId);
        int GetMemoryImageAttribute(int imageId, int attribute, out object value);
        int LoadMemoryImage(int imageId, string pathName, int fileFormat);
    }

    public interface IDeviceCalibration3
    {
        int ActivateCalibrationConcept();
        int DeactivateCalibrationConcept();
    }

    public interface IDeviceMeasurement2
    {
        int FetchData();
        int PreStartMeasurement(string rasterName);
        int PostStartMeasurement(object startTime, string rasterName);
        int StartMeasurement(string rasterName);
        int StopMeasurement(string rasterName);
        int Synchronize();
    }

    public interface INavigatorNodes
    {
        int GetNodeTreeIcon(string nodeType, out int imageIndex);
        int GetNodeStateOverlay(string nodeType, out int imageIndex);
    }

    public interface INavigatorNodes2 : INavigatorNodes
    {
        int GetFirstRootNode(ref long id, ref string nodeType);
        int GetNextRootNode(ref long id, ref string nodeType);
        int GetFirstSubNode(string nodeType, out long id, out string childType);
        int GetNextSubNode(string nodeType, ref long id, ref string childType);
        int GetNodeAttribute(string nodeType, int attribute, out object value);
        int SetNodeAttribute(string nodeType, int attribute, object value);
        int GetNodeText(string nodeType, out string text);
        int GetFirstMenuItem(string nodeType, out int menuId);
        int GetNextMenuItem(string nodeType, ref int menuId);
        int GetFirstSubMenuItem(string nodeType, int menuId, out int subMenuId);
        int GetMenuItemAttribute(string nodeType, int menuId, int attribute, out object value);
        int CallMenuItemHandler(string nodeType, int menuId, ref object param1, ref object param2, ref object param3, ref object param4);
    }

    public interface INavigatorNodes3
    {
        int SetPlatformName(string name);
    }

    public interface _SubDevice
    {
        int GetSubDeviceType(string nodeType);
    }

    public interface ISubDeviceFactorySupport
    {
        int GetSubDeviceFactory(out object factory);
    }

    public interface IDeviceVersionStream
    {
        string ModuleVersion { get; }
        object VersionStream { get; }
    }

    public interface IDeviceRealtimeApplication
    {
        int LoadRealtimeApplication(string path);
        int StopRTP();
    }

    public interface IDeviceControllableRealtimeApplication
    {
        int LoadRealtimeApplication(string path);
    }

    public interface IDeviceFlashManagement
    {
        int ClearCompleteFlash();
        int ClearNonVolatileDataFlash();
        int LoadRealtimeApplicationToFlash(string path);
        int ClearApplicationFromFlash();
    }

    public interface IDeviceFlightRecorder
    {
        int ClearFlightRecorderFlashMemory();
        int UploadFlightRecorderData();
    }

    // Event interfaces of the drivers: the platforms are advised on them through connection points.
    public interface IDeviceDataSink { }
    public interface IDeviceDataSink2 { }
    public interface IDevicePropertyChangedEvents { }
    public interface IRTPDeviceEvents { }
    public interface IConnectionDeviceEvents { }
    public interface ICalibrationDeviceEvents { }
    public interface IMeasurementDeviceEvents { }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums
{
    public enum DeviceCommandId
    {
        DevCmdRelease, DevCmdResReserve, DevCmdExperimentClosing, DevCmdExperimentClosed,
        DevCmdExecuteMemoryCmd, DevCmdVerifyMemoryCmd, DevCmdPredefinedOnlineTransition,
    }

    [Flags]
    public enum DeviceStateMask { StateMaskPrepared = 0x2, StateMaskActivatedC = 0x4 }

    public enum DeviceState
    {
        DevStateReleased, DevStateCreated, DevStatePrepared, DevStateConnected, DevStateOnline, DevStateVerified,
        DevStateActivatedC, DevStateActivatedM, DevStateMemoryPage, DevStateMemoryPageCMDs,
        DevStateDisplayMessage, DevStateFlightRecorderCalling,
    }

    public enum DeviceConnectionStateValues { DevStateDisconnected, DevStateConnected }
    public enum DeviceCalibrationStateValues { DevStateNotActivatedC, DevStateActivatedC }
    public enum DeviceMeasurementStateValues { DevStateMeasurementIsStopped, DevStateMeasurementIsRunning }
    public enum DevicePluggedStateValues { DevStateUnplugged, DevStatePlugged }
    public enum DeviceProposedCalibrationStateValues { DevStateCalibrationInactive, DevStateCalibrationPending }

    public enum MemoryImageType { ImageTypeWorkingPage, ImageTypeReferencePage }

    public enum HexFileFormats { Srec, IntelHex }

    public enum NAVNodeAttributes { attrText, attrExpanded, attrToolTip }

    public enum NAVMenuItemAttrs { attrType, attrCommand, attrText, attrImageIndex, attrFlags }

    public enum SubDeviceType { subdevTypeAutomationApplication, subdevTypeExperimentGUIExt, subdevTypeDevicePanelConfigDescriptionSet }
}

namespace torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib
{
    public static class StateFlagsLib
    {
        public enum StateFlagGroups
        {
            stfStateFlagGroupCommunication, stfStateFlagGroupCalibration, stfStateFlagGroupMeasurement,
            stfStateFlagGroupPlugState, stfStateFlagGroupProposedCalibration, stfStateFlagGroupOnline,
        }
    }
}

namespace torneTec.ControlDesk.Devices.Properties
{
    /// <summary>Typed access to the properties of a device.</summary>
    public interface IDeviceProperties
    {
        bool IsProperty(string name);
        T GetProperty<T>(string name);
        void SetProperty<T>(string name, T value);
        void AddProperty<T>(string name, T value);
        void RemoveProperty(string name);
        void SetDirty();
    }

    public class DevicePropertyException : Exception
    {
        public DevicePropertyException(string message) : base(message) { }
    }
}

namespace torneTec.Common.DataTypes
{
    /// <summary>A list of strings handed across the COM boundary.</summary>
    public interface IStrings
    {
        int Count { get; }
        [System.Runtime.CompilerServices.IndexerName("Strings")]
        string this[int index] { get; }
        string Item(int index);
    }
}
