// Stand-in for the host tool's CAN automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmCANInterfaceSelection
    {
        bool AutomaticAssignment { get; set; }
        IPmCANSelectedChannel SelectedChannel { get; }
        IPmCANInterfaceVendors Vendors { get; }
        IPmCANChannels AvailableChannels { get; }
    }

    public interface IPmCANSelectedChannel
    {
        IPmCANOfflineConfiguration OfflineConfiguration { get; }
        IPmCANChannel Channel { get; }
    }

    public interface IPmCANInterfaceVendors
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        bool Contains(string Vendor);
        IPmCANInterfaceVendor Item(object Index);
    }

    public interface IPmCANInterfaceVendor
    {
        string Name { get; }
        IPmCANOfflineConfiguration OfflineConfiguration { get; }
        IPmCANInterfaces AvailableInterfaces { get; }
    }

    public interface IPmCANOfflineConfiguration
    {
        IPmCANInterfaceVendor Vendor { get; }
        string UserIdentifier { get; }
        int ControllerIndex { get; }
        void Select(string UserIdentifier, int ControllerIndex);
    }

    public interface IPmCANInterfaces
    {
        int Count { get; }
        bool Contains(string UserIdentifer);
        IEnumerator GetEnumerator();
        IPmCANInterface Item(object Index);
    }

    public interface IPmCANInterface
    {
        string Name { get; }
        string SerialNumber { get; }
        IPmCANInterfaceVendor Vendor { get; }
        bool FlashUserIdentifierSupported { get; }
        string UserIdentifier { get; set; }
        IPmCANChannels Channels { get; }
    }

    public interface IPmCANChannels
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmCANChannel Item(object Index);
        IPmCANChannel ItemByControllerIndex(int ControllerIndex);
    }

    public interface IPmCANChannel
    {
        IPmCANInterface Interface { get; }
        int ControllerIndex { get; }
        void Select();
    }

    public interface IPmCANSettings
    {
        int BaudRate { get; set; }
        byte BTR0 { get; }
        byte BTR1 { get; }
        CANSampleCount Samples { get; set; }
        int SamplePoint { get; }
        int NominalBitTime { get; }
        int Prescaler { get; }
        int SynchronizationJumpWidth { get; }
        int BitTimeSegment1 { get; }
        int BitTimeSegment2 { get; }
        void SetBitTimingRegister(byte BTR0, byte BTR1);
    }

    public interface IPmCANInterfaceSearchAttributes
    {
        object IPAddresses { get; set; }
    }

    public interface IPmCANbasedDAQSettings
    {
        DAQMotorolaByteOrder MotorolaFormat { get; set; }
        DAQIntelByteOrder IntelFormat { get; set; }
    }

    /// <summary>Samples per CAN bit; the value is the sample count (SAM bit clear: 1, set: 3).</summary>
    public enum CANSampleCount
    {
        One = 1,
        CANSampleCount_1 = One,
        Three = 3,
        CANSampleCount_3 = Three,
    }

    /// <summary>Byte order in which CAN based DAQ transfers Intel variables.</summary>
    public enum DAQIntelByteOrder
    {
        Intel,
        Motorola,
    }

    /// <summary>Byte order in which CAN based DAQ transfers Motorola variables.</summary>
    public enum DAQMotorolaByteOrder
    {
        Intel,
        Motorola,
    }
}
