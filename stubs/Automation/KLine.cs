// Stand-in for the host tool's K-Line automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmKLineInterfaceSelection
    {
        bool AutomaticAssignment { get; set; }
        IPmKLineSelectedChannel SelectedChannel { get; }
        IPmKLineInterfaceVendors Vendors { get; }
        IPmKLineChannels AvailableChannels { get; }
    }

    /// <summary>The selected K-Line channel; the code names none of its members.</summary>
    public interface IPmKLineSelectedChannel
    {
    }

    public interface IPmKLineInterfaceVendors
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        bool Contains(string Vendor);
        IPmKLineInterfaceVendor Item(object Index);
    }

    public interface IPmKLineInterfaceVendor
    {
        string Name { get; }
        IPmKLineInterfaces AvailableInterfaces { get; }
    }

    public interface IPmKLineInterfaces
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmKLineInterface Item(object Index);
    }

    public interface IPmKLineInterface
    {
        string Name { get; }
        string SerialNumber { get; }
        IPmKLineInterfaceVendor Vendor { get; }
        bool FlashUserIdentifierSupported { get; }
        string UserIdentifier { get; set; }
        IPmKLineChannels Channels { get; }
    }

    public interface IPmKLineChannels
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmKLineChannel Item(object Index);
    }

    public interface IPmKLineChannel
    {
        IPmKLineInterface Interface { get; }
        int ControllerIndex { get; }
        void Select();
    }
}
