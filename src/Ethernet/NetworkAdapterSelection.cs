/*
 * Exposes one device platform's Ethernet connection settings to a property grid and to COM
 * automation: the adapter list, the adapter in use, local-socket binding and the local port.
 * Device values are read or written by name through GetDevicePropertyValue or
 * SetDevicePropertyValue, and a false result becomes a COMException. Both public setters first
 * call CheckDeviceStateDisconnected and end by raising PropertyChanged so bound views refresh. The
 * explicit IPmNetworkAdapterSelection members marshal through m_STAInvoker when required.
 * Otherwise they run the public members inside an AutomationFlag(true) scope, and their setters
 * also honour a ConfigurationAllowed entry in the AppDomain data.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;
using torneTec.PlatformObjects.Ethernet.Resources;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// Standard configuration dialog for all XCP on Ethernet devices.
    /// Contains two properties for configuration
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmNetworkAdapterSelection))]
    public class NetworkAdapterSelection : IPmNetworkAdapterSelection, INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// Resource names used by the localized attributes below; attribute arguments must be
        /// compile-time constants, hence const.
        /// </summary>
        public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.Ethernet.Resources.EthernetResources";
        public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";
        #endregion

        #region Variables
        /// <summary>
        /// Target of every device read and write, stored as given. Every property except
        /// ConnectionState fails if it is null.
        /// </summary>
        DeviceExtensionBase m_platform;
        /// <summary>
        /// Created once with a back-reference to this object and refreshed in place on each read,
        /// so all callers share one collection instance.
        /// </summary>
        NetworkAdapters m_NetworkAdapters;
        STAInvoker m_STAInvoker = new STAInvoker();
        #endregion

        #region Public Methods
        public NetworkAdapterSelection(DeviceExtensionBase platform)
        {
            m_platform = platform;
            m_NetworkAdapters = new NetworkAdapters(this);
        }

        public DeviceExtensionBase GetPlatform()
        {
            return m_platform;
        }
        #endregion

        #region Public Properties

        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Starts at csDisconnected, which is returned when reading the platform throws for
                // any reason, so this getter itself never throws.
                ConnectionState conState = ConnectionState.csDisconnected;
                try
                {
                    conState = m_platform.ConnectionState;
                }
                catch (Exception)
                {
                    // Do not thoe any exception here
                }
                return conState;
            }
        }

        private NetworkAdapters GetNetworkAdapters()
        {
            // Re-enumerates before returning, so both adapter properties and
            // SelectedNetworkAdapter see the current adapters on every read.
            m_NetworkAdapters.UpdateCollection();
            return m_NetworkAdapters;
        }

        /// <summary>
        /// Grid-visible twin of AvailableNetworkAdapters with a custom editor; both return the same
        /// refreshed collection.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_Property_NetworkAdapterSelection", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        [Editor(typeof(NetworkAdapterSelectionUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDescription("IDS_DESCRIPTION_Property_NetworkAdapterSelection", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [HelpID(0x0300F00B)]
        [Browsable(true)]
        [SortOrder(-1)]
        public NetworkAdapters AvailableNetworkAdaptersForPropertyGrid
        {
            get
            {
                return GetNetworkAdapters();
            }
        }

        [Browsable(false)]
        public NetworkAdapters AvailableNetworkAdapters
        {
            get
            {
                return GetNetworkAdapters();
            }
        }

        [LocalizableDescription("IDS_DESCRIPTION_Property_BindToLocalPort", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [HelpID(0x0300F000)]
        [DependencyMaster("6180A5CD-E06B-40fb-9E64-7F337765B71A")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_Property_BindToLocalPort", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        [SortOrder(-6)]
        public bool BindToLocalPort
        {
            get
            {
                object _value;
                // A false return becomes a COMException. A stored value that is not a boxed int
                // makes the unboxing below throw InvalidCastException.
                bool BindToLocalSocket = m_platform.GetDevicePropertyValue("NameLocalSoc", out _value);
                if (BindToLocalSocket == false)
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                // The Local Socket has to be interpreted
                // 0 = OFF -> Do not bind to local port
                // !=0 = ON -> Bind to local port

                if (0 != (int)_value)
                {
                    // bind to local port
                    return true;
                }
                return false;
            }
            set
            {
                // accept only changes if platform is disconnected
                m_platform.CheckDeviceStateDisconnected();

                // Set NameLocalSoc: 0 means off =>bind to portmapper, 1 means on=> bind to local Port
                int _value = (value == false) ? 0 : 1;
                bool Set_NameLocalSoc;
                Set_NameLocalSoc = m_platform.SetDevicePropertyValue("NameLocalSoc", _value);
                if (Set_NameLocalSoc == false)
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }

                // LocalPort's DependencyBindings name the same GUID as this property's
                // DependencyMaster, with true, so its row depends on this value and is refreshed
                // as well.
                UpdateXGridProperty("BindToLocalPort");
                UpdateXGridProperty("LocalPort");

            }
        }


        [SortOrder(-12)]
        [LocalizableDescription("IDS_DESCRIPTION_Property_LocalPort", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_Property_LocalPort", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyBindings("6180A5CD-E06B-40fb-9E64-7F337765B71A", (object)true)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        [HelpID(0x0300F001)]
        public int LocalPort
        {
            get
            {
                object _value;
                // Same read pattern as BindToLocalPort: a failed read becomes a COMException, and
                // the result must be a boxed int.
                bool GetLocalPort = m_platform.GetDevicePropertyValue("LocalPort", out _value);
                if (GetLocalPort == false)
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                return (int)_value;
            }
            set
            {
                // accept only changes if platform is disconnected
                m_platform.CheckDeviceStateDisconnected();

                // Set local port number if allowed, otherwise give back user value
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase XCPPlatformDevice = null;
                // _adjustedValue stays null when the device accepts the value as given. _verified
                // turns false only when verification throws outside automation.
                object _userValue = value;
                object _adjustedValue = null;
                bool _verified = true;
                try
                {
                    // Throws InvalidCastException when the platform's device does not implement
                    // IXcpPlatformBase; that is handled like any verification error below.
                    XCPPlatformDevice = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_platform.Device;
                    XCPPlatformDevice.VerifyPropertyValue(0x02000005, _userValue, ref _adjustedValue);
                }
                catch (Exception exception)
                {
                    // Automated callers get the verification error. Interactive use swallows it,
                    // writes nothing and only refreshes the grid.
                    if (m_platform.IsAutomated)
                    {
                        throw exception;
                    }
                    else
                    {
                        _verified = false;
                    }
                }
                if (_verified == true)
                {
                    // Example: if the verifier adjusts a user value of 5000 to 6000, interactive
                    // use stores 6000, while an automated caller gets ArgumentException and
                    // nothing is stored. Without an adjustment, 5000 itself is stored.
                    if (_adjustedValue != null)
                    {
                        if (m_platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                    }
                    else
                    {
                        _adjustedValue = _userValue;
                    }
                    bool SetLocalPort;
                    SetLocalPort = m_platform.SetDevicePropertyValue("LocalPort", _adjustedValue);
                    if (SetLocalPort == false)
                    {
                        throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                    }
                }
                // Raised whether or not a value was written, so a bound view can re-read the
                // stored port instead of keeping a rejected entry.
                UpdateXGridProperty("LocalPort");
            }
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Event raised if a platform property was changed, for example by a preset.
        /// This property has been implemented in order to support property handling of
        /// the property grid in Control Desk.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends a signal that a property changed in order to update xgrid control (Control Desk 1.0 SP1)
        /// </summary>
        /// <param name="InterfacePropertyName">The interface property name which is bound to the xgrid.</param>
        public void UpdateXGridProperty(string InterfacePropertyName)
        {
            // With no subscribers nothing is raised; handlers run synchronously on the calling
            // thread.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(InterfacePropertyName));
            }
        }

        #endregion

        #region PM Interface
        /// <summary>
        /// Returns the currently selected master interface.
        /// </summary>
        [Browsable(false)]
        public NetworkAdapter SelectedNetworkAdapter
        {
            get
            {
                NetworkAdapters availNetworkAdapters = AvailableNetworkAdapters;
                object _value;
                // The stored value is an IP address string. A non-string value throws
                // InvalidCastException at the cast, and a null one throws NullReferenceException
                // at Equals.
                bool GetSelectedNetworkAdapter = m_platform.GetDevicePropertyValue("XCPTLNetwAdapter", out _value);
                if (GetSelectedNetworkAdapter == false)
                {
                    throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                int numAdapters = availNetworkAdapters.Count;
                int i = 0;
                bool found = false;
                // Compares the stored address exactly with each adapter's IPAddress; on a match
                // the loop breaks and i keeps that index. Example: with 3 adapters matching at
                // index 1, Item(1) is returned; with no match, i ends at 3 and the placeholder
                // branch runs.
                for (i = 0; i < numAdapters; i++)
                {
                    if (((string)_value).Equals(availNetworkAdapters.Item(i).IPAddress) == true)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)   // Return Empty
                {
                    // Builds a new placeholder on each call that keeps the stored address, so an
                    // address absent from the list is still reported.
                    return new NetworkAdapter(this)
                    {
                        IPAddress = (string)_value,
                        Description = EthernetResources.IDS_DISPLAY_NAME_Property_NetworkAdapterSelection,
                        Type = NetworkAdapters.interfaceTypes.ethernet
                    };
                }
                return availNetworkAdapters.Item(i);
            }
        }
        #endregion

        #region PM ---- Interface IPmNetworkAdapterSelection ----

        /// <summary>
        /// When marshalling is required, the delegate re-enters this same member through the
        /// interface on the invoker's side. Otherwise the public property runs inside an
        /// AutomationFlag(true) scope that is disposed after the read. The other explicit members
        /// follow the same shape.
        /// </summary>
        IPmNetworkAdapters IPmNetworkAdapterSelection.AvailableNetworkAdapters
        { get { return m_STAInvoker.InvokeRequired ? m_STAInvoker.Call(new STAInvoker.STACallWrapper<IPmNetworkAdapters>(delegate { return ((IPmNetworkAdapterSelection)this).AvailableNetworkAdapters; })) : ((Func<IPmNetworkAdapters>)(() => { using (new AutomationFlag(true)) { return AvailableNetworkAdapters; } }))(); } }

        IPmNetworkAdapter IPmNetworkAdapterSelection.SelectedNetworkAdapter
        { get { return m_STAInvoker.InvokeRequired ? m_STAInvoker.Call(new STAInvoker.STACallWrapper<IPmNetworkAdapter>(delegate { return ((IPmNetworkAdapterSelection)this).SelectedNetworkAdapter; })) : ((Func<IPmNetworkAdapter>)(() => { using (new AutomationFlag(true)) { return SelectedNetworkAdapter; } }))(); } }

        bool IPmNetworkAdapterSelection.BindToLocalPort
        {
            get { return m_STAInvoker.InvokeRequired ? m_STAInvoker.Call(new STAInvoker.STACallWrapper<bool>(delegate { return ((IPmNetworkAdapterSelection)this).BindToLocalPort; })) : ((Func<bool>)(() => { using (new AutomationFlag(true)) { return BindToLocalPort; } }))(); }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<bool>(delegate (bool _param1) { ((IPmNetworkAdapterSelection)this).BindToLocalPort = _param1; }), value);
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // Only an entry shaped as an object[2] with false first and a string
                        // second blocks the write: {false, "text"} throws
                        // InvalidOperationException("text"). A missing entry, {true, ...} or
                        // {false, null} lets the write proceed.
                        object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
                        {
                            string message = configurationAllowed[1] as string;
                            if (message != null) throw new System.InvalidOperationException(message);
                        }
                        // Delegates to the public setter, so the disconnect check and both
                        // PropertyChanged notifications still apply.
                        BindToLocalPort = value;
                    }
                }
            }
        }

        int IPmNetworkAdapterSelection.LocalPort
        {
            get { return m_STAInvoker.InvokeRequired ? m_STAInvoker.Call(new STAInvoker.STACallWrapper<int>(delegate { return ((IPmNetworkAdapterSelection)this).LocalPort; })) : ((Func<int>)(() => { using (new AutomationFlag(true)) { return LocalPort; } }))(); }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<int>(delegate (int _param1) { ((IPmNetworkAdapterSelection)this).LocalPort = _param1; }), value);
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // Same ConfigurationAllowed gate as the BindToLocalPort setter.
                        object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
                        {
                            string message = configurationAllowed[1] as string;
                            if (message != null) throw new System.InvalidOperationException(message);
                        }
                        // Delegates to the public setter, so the disconnect check, device
                        // verification and PropertyChanged still apply.
                        LocalPort = value;
                    }
                }
            }
        }

        #endregion
    }
}
