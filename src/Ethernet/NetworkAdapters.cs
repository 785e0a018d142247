using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Automation;

using torneTec.PlatformObjects.Ethernet.Resources;

using torneTec.Common.PropertyGrid;
using torneTec.Common.Types.Automation;
using torneTec.Common.Automation;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// Class holding the collection of physical network adapters installed on the local platform.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmNetworkAdapters))]
    [LocalizableDisplayName("IDS_CATEGORY_NetworkAdapterSelection", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
    public class NetworkAdapters : IPmNetworkAdapters
    {
        /// <summary>
        /// Copy of the names for countermeasures needed eg. for XCOBuilder.
        /// </summary>
        public const string RESOURCES_NAMESPACE = @"torneTec.PlatformObjects.Ethernet.Resources.EthernetResources";
        public const string RESOURCES_ASSEMBLY = @"torneTec.PlatformBase";

        #region private members

        /// <summary>
        /// Owner of the current selection; SelectedNetworkAdapter and every adapter built by
        /// UpdateCollection hand back to this object.
        /// </summary>
        NetworkAdapterSelection m_NetworkAdapterSelection;
        List<NetworkAdapter> m_NetworkAdapterList;
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        #region resources

        /// <summary>
        /// Stored as a byte; the numeric values must stay stable because each member is tied to a
        /// localized description resource.
        /// </summary>
        internal enum interfaceTypes: Byte
        {
            [LocalizableEnumDescription("IDS_NetworkAdapterInterfaceType_Undefined", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
            undefined = 0,
            [LocalizableEnumDescription("IDS_NetworkAdapterInterfaceType_Loopback", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
            loopback = 1,
            [LocalizableEnumDescription("IDS_NetworkAdapterInterfaceType_Ethernet", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
            ethernet = 2,
            [LocalizableEnumDescription("IDS_NetworkAdapterInterfaceType_Other", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
            other = 3
        }

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new NetworkAdapters instance. THIS CONSTRUCTOR IS FOR INTERNAL USE ONLY.
        /// </summary>
        public NetworkAdapters(NetworkAdapterSelection networkAdapterSelection)
        {
            m_NetworkAdapterList = new List<NetworkAdapter>();
            m_NetworkAdapterSelection = networkAdapterSelection;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only loopback and Ethernet are told apart; every other NetworkInterfaceType, wireless
        /// included, maps to other, so undefined is never returned.
        /// </summary>
        private interfaceTypes TranslateNetworkInterfaceType(NetworkInterfaceType netInterfaceType)
        {
            interfaceTypes type = interfaceTypes.undefined;

            if (netInterfaceType == NetworkInterfaceType.Loopback)
            {
                type = interfaceTypes.loopback;
            }
            else if (netInterfaceType == NetworkInterfaceType.Ethernet)
            {
                type = interfaceTypes.ethernet;
            }
            else
            {
                type = interfaceTypes.other;
            }

            return type;
        }

        /// <summary>
        /// Rebuilds the list from scratch, so indexes handed out earlier may point at a different
        /// adapter afterwards. Interfaces without IPv4 support, or without an IPv4 unicast address,
        /// are left out.
        /// </summary>
        internal void UpdateCollection()
        {
            // The collection needs an update each time the selection dialog has been opened.
            // This guarantees that it shows an up-to-date list.
            NetworkInterface[] allNInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            m_NetworkAdapterList.Clear();
            // Sized for the worst case of every interface being kept; the list may end up shorter.
            m_NetworkAdapterList.Capacity = allNInterfaces.Length;

            foreach (NetworkInterface nInterface in allNInterfaces)
            {
                if (nInterface.Supports(NetworkInterfaceComponent.IPv4))
                {
                    IPInterfaceProperties properties = nInterface.GetIPProperties();
                    UnicastIPAddressInformationCollection uniAddresses = properties.UnicastAddresses;
                    GatewayIPAddressInformationCollection gateways = properties.GatewayAddresses;

                    NetworkAdapter netAdapter = new NetworkAdapter(m_NetworkAdapterSelection);

                    // The empty string marks "no IPv4 address found" and is tested after the loop.
                    netAdapter.IPAddress = "";
                    // Only the first IPv4 address is kept; IPv6 and later IPv4 addresses of the
                    // same interface are ignored.
                    for (Int16 i = 0; i < uniAddresses.Count; i++)
                    {
                        if (AddressFamily.InterNetwork == uniAddresses[i].Address.AddressFamily)
                        {
                            netAdapter.IPAddress = uniAddresses[i].Address.ToString();
                            break;
                        }
                    }

                    if ("" != netAdapter.IPAddress)
                    {
                        netAdapter.Name = nInterface.Name;
                        netAdapter.Description = nInterface.Description;
                        // Only the first gateway is shown; an interface without a gateway gets an
                        // empty string.
                        netAdapter.DefaultGateway = (0 < gateways.Count) ? gateways[0].Address.ToString() : "";
                        netAdapter.Type = this.TranslateNetworkInterfaceType(nInterface.NetworkInterfaceType);
                        netAdapter.physicalAddress = physicalAddressString(nInterface.GetPhysicalAddress().GetAddressBytes());

                        m_NetworkAdapterList.Add(netAdapter);
                    }
                }
            }
        }

        /// <summary>
        /// Formats bytes as upper-case hex pairs joined by dashes, e.g. {0x00, 0x1A, 0xFF} gives
        /// "00-1A-FF". An empty array gives an empty string.
        /// </summary>
        private string physicalAddressString(Byte[] addressBytes)
        {
            Byte[] ab = addressBytes;
            string str = "";

            for (int i = 0; i < ab.Length; i++)
            {
                str += (i != 0) ? "-" : "";
                str += ab[i].ToString("X2");
            }

            return str;
        }
        #endregion

        #region IPmNetworkAdapters Members

        /// <summary>
        /// Returns the number of network adapters installed on this platform.
        /// </summary>
        int IPmNetworkAdapters.Count
        {
            get
            {
                // COM callers may arrive on a thread other than the STA one; the call is then
                // marshalled back through the STA invoker, which re-enters this same explicit
                // member on the right thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    // The property getter in the base class is a method with a return value
                    // so it must be called in the from STAInvoker created explicit delegate:
                    STAInvoker.STACallWrapper<int> call =
                        (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>),
                                                                                this,
                                                                                "torneTec.PlatformManagement.Automation.IPmNetworkAdapters.get_Count");

                    return m_STAInvoker.Call<int>(call);
                }
                else
                {
                    // Marks the call as coming from automation while the public member runs; the
                    // flag is reset on leaving the using block.
                    using (new AutomationFlag(true))
                    {
                        return (this).Count;
                    }
                }
            }
        }

        /// <summary>
        /// Gets an enumerator for the <code>NetworkAdapter</code>s.</summary>
        /// <returns>The enumerator object.</returns>
        /// <seealso cref="Count"/>
        /// <seealso cref="NetworkAdapter"/>
        IEnumerator IPmNetworkAdapters.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The property getter in the base class is a method with a return value
                // so it must be called in the from STAInvoker created explicit delegate:
                STAInvoker.STACallWrapper<IEnumerator> call =
                    (STAInvoker.STACallWrapper<IEnumerator>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IEnumerator>),
                                                                                    this,
                                                                                    "torneTec.PlatformManagement.Automation.IPmNetworkAdapters.GetEnumerator");

                return m_STAInvoker.Call<IEnumerator>(call);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    return (this).GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Returns the <code>NetworkAdpater</code> object of the network adapter at a given index,
        /// beginning at 0.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <seealso cref="Count"/>
        /// <seealso cref="NetworkAdapter"/>
        IPmNetworkAdapter IPmNetworkAdapters.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The property getter in the base class is a method with a return value
                // so it must be called in the from STAInvoker created explicit delegate:
                STAInvoker.STACallWrapper<IPmNetworkAdapter, object> call =
                    (STAInvoker.STACallWrapper<IPmNetworkAdapter, object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmNetworkAdapter, object>),
                                                                                                  this,
                                                                                                  "torneTec.PlatformManagement.Automation.IPmNetworkAdapters.Item");

                return m_STAInvoker.Call<IPmNetworkAdapter, object>(call, Index);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    return this.Item(Index);
                }
            }
        }
        #endregion

        #region public PropertyGrid support

        /// <summary>
        /// Overrides ToString, returning the selected network adapter's ip address. THIS WILL ONLY BE USED BY THE PROPERTY GRID.
        /// </summary>
        /// <returns>String representation of this class instance - the ip address of the selected network adapter at the platform</returns>
        override public string ToString()
        {
            // Goes through the selection owner; this throws if no adapter is selected yet.
            return this.SelectedNetworkAdapter.IPAddress;
        }

        #endregion

        #region public type properties

        /// <summary>
        /// Gets the number of network adapters installed on this platform.
        /// </summary>
        public int Count
        {
            get
            {
                return m_NetworkAdapterList.Count;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets an enumerator for the <code>NetworkAdapter</code>s.
        /// </summary>
        /// <returns>The enumerator object.</returns>
        /// <seealso cref="Count"/>
        /// <seealso cref="NetworkAdapter"/>
        public IEnumerator GetEnumerator()
        {
            // Wraps the list enumerator so COM clients get a non-generic IEnumerator; it reads the
            // live list, so calling UpdateCollection while enumerating invalidates it.
            return new GenericEnumeratorWrapper(m_NetworkAdapterList.GetEnumerator());
        }

        /// <summary>
        /// Returns the <code>NetworkAdpater</code> object of the network adapter at a given index,
        /// beginning at 0.
        /// </summary>
        /// <param name="Index">The index.</param>
        /// <seealso cref="Count"/>
        /// <seealso cref="NetworkAdapter"/>
        public NetworkAdapter Item(object Index)
        {
            // Accepts any numeric COM variant as a zero-based index but rejects strings outright,
            // so adapters cannot be looked up by name.
            TypeCode typeCode = Convert.GetTypeCode(Index);

            if (TypeCode.String == typeCode)
            {
                throw new ArgumentException();
            }

            try
            {
                // Non-convertible values surface as ArgumentException; an out-of-range index still
                // throws ArgumentOutOfRangeException from the list.
                Int32 nIndex = (Int32)Convert.ChangeType(Index, typeof(Int32));

                return m_NetworkAdapterList[nIndex];
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }
        }

        #endregion

        #region PropertyGrid stuff

        /// <summary>
        /// NetworkAdapter instance for selected network adapter - to be used in PropertyGrid.</summary>
        /// <seealso cref="IPmNetworkAdapterSelection.SelectedNetworkAdapter"/>
        [Browsable(false)]
        public NetworkAdapter SelectedNetworkAdapter
        {
            get
            {
                return m_NetworkAdapterSelection.SelectedNetworkAdapter; 
            }
        }
        /// <summary>
        /// Returns the host name of the system.
        /// </summary>
        public string HostName
        {
            get
            {
                // Read fresh on every access, so a renamed host shows up without a rebuild.
                return Dns.GetHostName();
            }
        }

        #endregion
    }
}
