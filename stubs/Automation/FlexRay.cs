// Stand-in for the host tool's FlexRay automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmFlexRayInterfaceSelection
    {
        bool AutomaticAssignment { get; set; }
        IPmFlexRaySelectedController SelectedController { get; }
        IPmFlexRayInterfaceVendors Vendors { get; }
        IPmFlexRayControllers AvailableControllers { get; }
    }

    public interface IPmFlexRaySelectedController
    {
        IPmFlexRayOfflineConfiguration OfflineConfiguration { get; }
        IPmFlexRayController Controller { get; }
    }

    public interface IPmFlexRayInterfaceVendors
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        bool Contains(string Vendor);
        IPmFlexRayInterfaceVendor Item(object Index);
    }

    public interface IPmFlexRayInterfaceVendor
    {
        string Name { get; }
        IPmFlexRayOfflineConfiguration OfflineConfiguration { get; }
        IPmFlexRayInterfaces AvailableInterfaces { get; }
    }

    public interface IPmFlexRayOfflineConfiguration
    {
        IPmFlexRayInterfaceVendor Vendor { get; }
        string UserIdentifier { get; }
        int ControllerIndex { get; }
        void Select(string UserIdentifier, int ControllerIndex);
    }

    public interface IPmFlexRayInterfaces
    {
        int Count { get; }
        bool Contains(string UserIdentifer);
        IEnumerator GetEnumerator();
        IPmFlexRayInterface Item(object Index);
    }

    /// <summary>A FlexRay interface; the code names none of its members.</summary>
    public interface IPmFlexRayInterface
    {
    }

    public interface IPmFlexRayControllers
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        IPmFlexRayController Item(object Index);
        IPmFlexRayController ItemByControllerIndex(int ControllerIndex);
    }

    public interface IPmFlexRayController
    {
        IPmFlexRayInterface Interface { get; }
        int ControllerIndex { get; }
        void Select();
    }
}
