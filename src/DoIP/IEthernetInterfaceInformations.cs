using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.DoIP
{
    /// <summary>
    /// Defines access to informations about Ethernet-Interface.
    /// </summary>
    public interface IEthernetInterfaceInformations
    {
        /// <summary>
        /// Gets or sets value defining, if an ECU will be assigned automatically.
        /// </summary>
        bool Automatic
        {
            // When this is set, the ECU is assigned without the user choosing one, and
            // SelectedInterface may then be ignored by consumers.
            get;
            set;
        }

        /// <summary>
        /// Gets the actual connection state.
        /// </summary>
        ConnectionState ConnectionState
        {
            get;
        }

        /// <summary>
        /// Gets an array of names of selectable Ethernet-Interfaces.
        /// </summary>
        string[] Interfaces
        {
            // These names are the values expected by SelectedInterface, which should be one of
            // them.
            get;
        }

        /// <summary>
        /// Gets or sets the name of part of selected Ethernet-Interface.
        /// </summary>
        string SelectedInterface
        {
            get;
            set;
        }
    }
}
