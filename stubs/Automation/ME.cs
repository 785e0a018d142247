// Stand-in for the host tool's ME automation interfaces (torneTec.PlatformManagement.Automation): declarations only.
using System.Collections;

namespace torneTec.PlatformManagement.Automation
{
    public interface IPmMeInterfaceSelection
    {
        IPmMeInterfaces AvailableInterfaces { get; }
        IPmMeInterface SelectedInterface { get; }
    }

    public interface IPmMeInterfaces
    {
        IPmMeInterface Item(object Index);
        int Count { get; }
        bool Contains(string Name);
        IEnumerator GetEnumerator();
    }

    public interface IPmMeInterface
    {
        string SerialNumber { get; }
        string Name { get; }
        string Comment { get; }
        void Select();
    }
}
