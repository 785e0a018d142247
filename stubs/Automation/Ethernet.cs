// Stand-in for the host tool's Ethernet and DoIP automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmNetworkAdapterSelection
    {
        IPmNetworkAdapters AvailableNetworkAdapters { get; }
        IPmNetworkAdapter SelectedNetworkAdapter { get; }
        bool BindToLocalPort { get; set; }
        int LocalPort { get; set; }
    }

    public interface IPmNetworkAdapters
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmNetworkAdapter Item(object Index);
    }

    public interface IPmNetworkAdapter
    {
        string Description { get; }
        string IPAddress { get; }
        void Select();
    }

    public interface IPmDoIPEntitySelection
    {
        bool AutomaticAssignment { get; }
    }
}
