using System.Collections.Generic;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformManagement.Foundation
{
    /// <summary>
    /// What a board registers with the platform management: its connection and further configuration
    /// entries by name.
    /// </summary>
    public abstract class PlatformRegisterInfo : IPlatformRegisterInfo, IPlatformRegistrationInfo
    {
        /// <summary>
        /// Gets or sets whether the registration is active.
        /// </summary>
        public bool Active { get; set; } = true;

        public abstract InterfaceConnectionType ConnectionType { get; set; }

        public abstract string IPAddress { get; set; }

        public abstract int PortAddress { get; set; }

        public abstract string PlatformType { get; set; }

        /// <summary>
        /// Gets or sets the further configuration entries by name.
        /// </summary>
        public IDictionary<string, object> Configuration { get; set; } = new Dictionary<string, object>();
    }
}
