using System;
using System.ComponentModel;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.Controls.InterfaceSelectionControl.Interfaces;

namespace torneTec.PlatformObjects.Ethernet
{
    /// <summary>
    /// Provides the management interface to manage a network adapter.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmNetworkAdapter))]
    public class NetworkAdapter : torneTec.PlatformManagement.Automation.IPmNetworkAdapter, IInterfaceSelectionItem
    {
        string m_name;
        string m_descr;
        string m_IP;
        string m_physicalAddr;
        string m_gateway;
        NetworkAdapters.interfaceTypes m_Type;

        NetworkAdapterSelection m_NetworkAdapterSelection = null;
        /// <summary>
        /// Marshals automation calls onto the STA thread that owns the control.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Initialises an instance of NetworkAdapter.
        /// </summary>
        public NetworkAdapter(NetworkAdapterSelection networkAdapterSelection)
        {
            m_NetworkAdapterSelection = networkAdapterSelection;
            // Fields start empty rather than null so Equals and GetHashCode can call methods on
            // IPAddress without a null check.
            m_name = "";
            m_descr = "";
            m_IP = "";
            m_physicalAddr = "";
            m_gateway = "";
            m_Type = NetworkAdapters.interfaceTypes.undefined;
        }

        internal NetworkAdapters.interfaceTypes Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>A string contains the description.</value>
        [Browsable(true)]
        public string Description
        {
            get { return m_descr; }
            set { m_descr = value; }
        }
        /// <summary>
        /// Gets the name of network adapter.
        /// </summary>
        /// <value>A string contains the name.</value>
        [Browsable(true)]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        /// <summary>
        /// Gets the IP address for this network adapter.
        /// </summary>
        /// <value>A string contains the IP address.</value>
        [Browsable(true)]
        public string IPAddress
        {
            get { return m_IP; }
            set { m_IP = value; }
        }
        /// <summary>
        /// Gets the physical address for this network adapter.
        /// </summary>
        /// <value>A string contains the address.</value>
        public string physicalAddress
        {
            get { return m_physicalAddr; }
            set { m_physicalAddr = value; }
        }
        /// <summary>
        /// Gets the default gateway.
        /// </summary>
        /// <value>A string contains the gateway IP address.</value>
        public string DefaultGateway
        {
            get { return m_gateway; }
            set { m_gateway = value; }
        }
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>
        /// true if the specified System.Object is equal to the current System.Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Two adapters are equal when their IP strings match exactly; name, description and
            // MAC address are ignored. GetHashCode uses the same field, so both stay consistent
            // when adapters are used as dictionary keys.
            bool bSame = false;
            NetworkAdapter other = obj as NetworkAdapter;

            // currently: use only IP to check for equal adapter
            if (null != other && this.IPAddress.Equals(other.IPAddress))
            {
                bSame = true;
            }

            return bSame;
        }
        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable for use
        ///  in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        public override int GetHashCode()
        {
            return this.IPAddress.GetHashCode();
        }
        /// <summary>
        /// Select this network adapter.
        /// </summary>
        public void Select()
        {
            // Changing the adapter is only allowed while the device is disconnected; the check
            // comes before the property write.
            m_NetworkAdapterSelection.GetPlatform().CheckDeviceStateDisconnected();

            // The adapter's IP address, not its name, is what gets stored in the device
            // configuration.
            bool bRetVal = m_NetworkAdapterSelection.GetPlatform().SetDevicePropertyValue("XCPTLNetwAdapter", m_IP);

            if (false == bRetVal)
            {
                throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
            }

            // Refreshes the property grid entry so the new selection shows up after the write.
            m_NetworkAdapterSelection.UpdateXGridProperty("AvailableNetworkAdaptersForPropertyGrid");
        }

        #region IInterfaceSelectionItem

        // An adapter is a leaf under its card and is shown by its IP address.
        System.Collections.Generic.IReadOnlyCollection<IInterfaceSelectionItem> IInterfaceSelectionItem.Children { get { return null; } }

        string IInterfaceSelectionItem.DisplayName { get { return m_IP; } }

        System.Drawing.Bitmap IInterfaceSelectionItem.Icon { get { return null; } }

        IInterfaceSelectionItem IInterfaceSelectionItem.Parent { get { return null; } }

        bool IEquatable<IInterfaceSelectionItem>.Equals(IInterfaceSelectionItem other) { return Equals(other); }

        #endregion

        #region IPmNetworkAdapter

        string torneTec.PlatformManagement.Automation.IPmNetworkAdapter.Description
        {
            get 
            {
                // When called from a thread other than the STA one, the call is redirected there
                // through a delegate bound to this explicit interface getter by its full name.
                // That string has to match the interface's namespace and property name exactly.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> del;
                    del = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmNetworkAdapter.get_Description");
                    return m_STAInvoker.Call<string>(del);
                }
                else
                {
                    // AutomationFlag marks the read as coming from automation for as long as the
                    // using block lasts.
                    using (new AutomationFlag(true))
                    {
                        return this.Description;
                    }
                }
            }
        }

        string torneTec.PlatformManagement.Automation.IPmNetworkAdapter.IPAddress
        {
            get 
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> del;
                    del = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmNetworkAdapter.get_IPAddress");
                    return m_STAInvoker.Call<string>(del);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.IPAddress;
                    }
                }
            }
        }

        void torneTec.PlatformManagement.Automation.IPmNetworkAdapter.Select()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid del;
                // Re-enters this same method on the STA thread, which then takes the else branch.
                del = new STAInvoker.STACallWrapperVoid(((torneTec.PlatformManagement.Automation.IPmNetworkAdapter)this).Select);
                m_STAInvoker.Call(del);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    // Automation can be blocked through a two-element array in the AppDomain data:
                    // a false bool followed by a reason string. It only throws when the reason is
                    // a string; otherwise the selection goes ahead.
                    object[] configurationAllowed = System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (configurationAllowed != null &&
                        configurationAllowed.Length == 2 &&
                        configurationAllowed[0] is bool &&
                        !(bool)configurationAllowed[0])
                    {
                        string cause = configurationAllowed[1] as string;
                        if (cause != null)
                        {
                            throw new System.InvalidOperationException(cause);
                        }
                    }
                    this.Select();
                }
            }
        }

        #endregion
    }

}
