using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.DoIP
{
    /// <summary>
    /// Interface providing access to selectable list of interfaces.
    /// </summary>
    public interface IEthernetInterfaceSelectionAccess : IInterfaceSelectionAccess
    {
        /// <summary>
        /// Gets interface selection.
        /// </summary>
        IPmDoIPEntitySelection InterfaceSelection { get; }
    }
}
