/*
 * Presents one platform's XCP block-mode settings both to a property grid and to COM automation,
 * storing each value as a named device property on the owning XcpBasePlatform. The public
 * properties do the work: each setter first requires a disconnected device, the block-size and
 * separation-time setters also ask the device to verify the value, and each setter raises
 * PropertyChanged. The explicit interface members marshal through the STA invoker when needed and
 * refuse writes when the application domain marks configuration as not allowed. Otherwise they
 * forward to the public properties inside an AutomationFlag scope. A separate grid-only property
 * shows the separation time scaled by 100.
 */
using System;
using System.ComponentModel;
using torneTec.PlatformManagement.Automation;


namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Implements the IPmXCPCommunicationModes interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(PlatformManagement.Automation.IPmXCPCommunicationModes))]
    public class XCPCommunicationModes :  PlatformManagement.Automation.IPmXCPCommunicationModes, INotifyPropertyChanged
    {
        #region Member

        /// <summary>
        /// Set once by the constructor; all the property reads and writes below go through it.
        /// </summary>
        private XcpBasePlatform m_XcpBasePlatform;

        
		/// <summary>
		/// Decides on each call whether an automation member must be marshaled to another thread
		/// before it touches the platform.
		/// </summary>
		private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
		/// <summary>
	    /// Gets or sets a value indicating whether to activate the Slave Block Mode (only selectable for XCP master).
	    /// </summary>
        bool PlatformManagement.Automation.IPmXCPCommunicationModes.SLAVE_BLOCK_MODE {
            get {
                // When marshaling is needed, the delegate casts back to the interface and reads
                // the same member again. That call then takes the else branch on the invoker's
                // thread and reads the public property inside the flag scope.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(delegate { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; return objectWithProperties.SLAVE_BLOCK_MODE; });
                    return m_STAInvoker.Call<bool>(sTACallWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        return SLAVE_BLOCK_MODE;
			        }
                }
		    }
		    set {
                // Writes follow the same two-step route: the value is marshaled as a delegate
                // argument if needed; otherwise the configuration lock is checked and the public
                // property is assigned.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> sTACallWrapperVoid = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(delegate(System.Boolean value1) { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; objectWithProperties.SLAVE_BLOCK_MODE = value1; });
                    m_STAInvoker.Call<bool>(sTACallWrapperVoid, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        // The lock is read from application-domain data, not from this object. It
				        // blocks the write only when the entry is an object[] of exactly two
				        // elements, the first being the boolean false and the second a string,
				        // which becomes the exception message. Any other shape lets the write
				        // proceed, including a false flag paired with a non-string second element.
				        object[] objArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
				        if (objArray != null && objArray.Length == 2 && objArray[0] is bool && !((bool)objArray[0])) {
					        string text = objArray[1] as string;
					        if (text != null) {
						        throw new InvalidOperationException(text);
					        }
				        }
				        // Runs the public setter, which still applies the disconnected-state check
				        // and raises PropertyChanged.
				        SLAVE_BLOCK_MODE = value;
			        }
                }
               
		    }
		}

	    /// <summary>
	    /// Gets or sets a value indicating whether to activate the Master Block Mode (only selectable for XCP slaves).
	    /// </summary>
        bool PlatformManagement.Automation.IPmXCPCommunicationModes.MASTER_BLOCK_MODE {
            get {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(delegate { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; return objectWithProperties.MASTER_BLOCK_MODE; });
                    return m_STAInvoker.Call<bool>(sTACallWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        return MASTER_BLOCK_MODE;
			        }
                }
		    }
		    set {
                 if (m_STAInvoker.InvokeRequired)
                {
            torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> sTACallWrapperVoid = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(delegate(System.Boolean value1) { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; objectWithProperties.MASTER_BLOCK_MODE = value1; });
                    m_STAInvoker.Call<bool>(sTACallWrapperVoid, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        // Same configuration-lock check as the other automation setters. It runs
				        // before the public setter, so a locked configuration never reaches the
				        // device-state check.
				        object[] objArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
				        if (objArray != null && objArray.Length == 2 && objArray[0] is bool && !((bool)objArray[0])) {
					        string text = objArray[1] as string;
					        if (text != null) {
						        throw new InvalidOperationException(text);
					        }
				        }
				        MASTER_BLOCK_MODE = value;
			        }
                }
		    }
		}

	    /// <summary>
	    /// Gets or sets the maximum block size that can be requested by an XCP master.
	    /// </summary>
        int PlatformManagement.Automation.IPmXCPCommunicationModes.MASTER_BLOCK_MODE_MAX_BS {
            get {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>(delegate { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; return objectWithProperties.MASTER_BLOCK_MODE_MAX_BS; });
                    return m_STAInvoker.Call<int>(sTACallWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        return MASTER_BLOCK_MODE_MAX_BS;
			        }
                }
		    }
		    set {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> sTACallWrapperVoid = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>(delegate(System.Int32 value1) { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; objectWithProperties.MASTER_BLOCK_MODE_MAX_BS = value1; });
                    m_STAInvoker.Call<int>(sTACallWrapperVoid, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        // A locked configuration throws here, before any device verification runs.
				        object[] objArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
				        if (objArray != null && objArray.Length == 2 && objArray[0] is bool && !((bool)objArray[0])) {
					        string text = objArray[1] as string;
					        if (text != null) {
						        throw new InvalidOperationException(text);
					        }
				        }
				        // The public setter can still throw ArgumentException for automated
				        // callers if the device proposes a different value.
				        MASTER_BLOCK_MODE_MAX_BS = value;
			        }
                }
		        
		    }
		}

	    /// <summary>
	    /// Gets or sets the minimum separation time in microseconds that can be requested by an XCP master.
	    /// </summary>
        int PlatformManagement.Automation.IPmXCPCommunicationModes.MASTER_BLOCK_MODE_MIN_ST {
            get {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>(delegate { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; return objectWithProperties.MASTER_BLOCK_MODE_MIN_ST; });
                    return m_STAInvoker.Call<int>(sTACallWrapper);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        return MASTER_BLOCK_MODE_MIN_ST;
			        }
                }
		    }
		    set {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> sTACallWrapperVoid = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>(delegate(System.Int32 value1) { PlatformManagement.Automation.IPmXCPCommunicationModes objectWithProperties = (PlatformManagement.Automation.IPmXCPCommunicationModes)this; objectWithProperties.MASTER_BLOCK_MODE_MIN_ST = value1; });
                    m_STAInvoker.Call<int>(sTACallWrapperVoid, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        // Automation writes go to the unscaled MASTER_BLOCK_MODE_MIN_ST, not to
				        // the grid property that multiplies by 100.
				        object[] objArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
				        if (objArray != null && objArray.Length == 2 && objArray[0] is bool && !((bool)objArray[0])) {
					        string text = objArray[1] as string;
					        if (text != null) {
						        throw new InvalidOperationException(text);
					        }
				        }
				        MASTER_BLOCK_MODE_MIN_ST = value;
			        }
                }
		        
		    }
		}
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the XCPCommunicationModes class.
        /// </summary>
        /// <param name="platform">XCP platform object the communication modes belongs to.</param>
        public XCPCommunicationModes(XcpBasePlatform platform)
        {
            // Only stores the platform; no device values are read until a property is accessed.
            m_XcpBasePlatform = platform;
            
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the connection state of the platform.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Defaults to Disconnected and swallows any exception from the platform, so this
                // getter never throws and any failure reads as Disconnected. The grid attributes
                // on the properties below name this property together with
                // ConnectionState.Disconnected.
                ConnectionState CurrentConnectionState = ConnectionState.Disconnected;
                try
                {
                    CurrentConnectionState = m_XcpBasePlatform.ConnectionState;
                }
                catch (Exception) {}
                return CurrentConnectionState;
            }
        }

        #endregion

        


        

        #region IPmXCPCommunicationModes Member

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmXCPCommunicationModes"/>
        /// </summary>
        [Visualization.PropertyGrid.LocalizableDescriptionAttribute("XCP_PLATFORM_MBM_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.DependencyMasterAttribute("6399E8A0-300F-4f9a-8988-235ADC06603F"),
        Visualization.PropertyGrid.LocalizableDisplayNameAttribute("XCP_PLATFORM_MBM_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected),
        Visualization.HelpID(50343982),
        Visualization.PropertyGrid.SortOrder(-2)]
        public bool MASTER_BLOCK_MODE
        {
            get
            {

                // The stored device property is unboxed as int, so it must hold a boxed Int32. Any
                // nonzero value reads as true; for example, 2 gives true.
                int Value = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("MBMenable");
                bool bRetVal;
                if (Value == 0) bRetVal = false; else bRetVal = true;

                return bRetVal;
            }
            set
            {
                // Runs before anything is stored, so if this check throws, the stored value and
                // the listeners are left untouched.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
				
				// Stored as an int, as the getter reads it.
				m_XcpBasePlatform.SetPropertyValueToDeviceProperties("MBMenable", value ? 1 : 0);
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("MASTER_BLOCK_MODE"));
                }
            }
        }
        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmXCPCommunicationModes"/>
        /// </summary>
        [Visualization.PropertyGrid.LocalizableDisplayNameAttribute("XCP_PLATFORM_MBM_MAXBS_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.SortOrder(-3),
        Visualization.PropertyGrid.DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected),
        Visualization.HelpID(50343983),
        Visualization.PropertyGrid.DependencyBindingsAttribute("6399E8A0-300F-4f9a-8988-235ADC06603F", true),
        Visualization.PropertyGrid.LocalizableDescriptionAttribute("XCP_PLATFORM_MBM_MAXBS_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public int MASTER_BLOCK_MODE_MAX_BS
        {
            get
            {
                // Returns the stored value as is; only the setter consults the device.
                return (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("MBMmaxBS");

            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
				
				torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase device;
				// Boxed up front so that the device's replacement value, also an object, can take
				// its place before storing.
				object inValue = value;
				object outValue = null;
	            bool isValid = true;
				try
				{
					device = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_XcpBasePlatform.Device;
					// The code treats an exception from this call as rejection, and a non-null
					// outValue as a replacement value proposed by the device.
					device.VerifyPropertyValue(0x1000004, inValue, ref outValue);
				}
				catch (Exception ex)
				{
				    // Automated callers receive the device's exception. Interactive callers get no
				    // error: the value is not stored, and PropertyChanged is still raised below.
				    if (m_XcpBasePlatform.IsAutomated)
				    {
						throw ex;
				    }
				    else
				    {
				        isValid = false;
				    }
				}
                if (isValid)
                {
                    // When the device proposes a replacement, automation fails with
                    // ArgumentException and nothing is stored. The grid instead stores the
                    // device's value in place of the typed one; for example, if the device answers
                    // 8 for an entry of 10, 8 is stored.
                    if (outValue != null)
                    {
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        inValue = outValue;
                    }

                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("MBMmaxBS", inValue);
                }
                // Raised whether or not the value was stored.
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("MASTER_BLOCK_MODE_MAX_BS"));
                }
               

            }
        }

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmXCPCommunicationModes"/>
        /// </summary>
        [Visualization.PropertyGrid.Unit("µs"),
        Visualization.PropertyGrid.DependencyBindingsAttribute("6399E8A0-300F-4f9a-8988-235ADC06603F", true),
        Visualization.PropertyGrid.LocalizableDisplayNameAttribute("XCP_PLATFORM_MBM_MINST_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.LocalizableDescriptionAttribute("XCP_PLATFORM_MBM_MINST_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.SortOrder(-4),
        Visualization.PropertyGrid.DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected),
        Visualization.HelpID(50344035)]
        public int MASTER_BLOCK_MODE_MIN_STForGrid
        {
            get
            {
                // Shows the stored value multiplied by 100; a stored 5 appears as 500.
                return MASTER_BLOCK_MODE_MIN_ST * 100;
            }
            set
            {
                // Integer division truncates, so grid entries are kept only in steps of 100.
                // Entering 250 stores 2, which reads back as 200, and entering 99 stores 0. The
                // disconnected check and device verification all happen in
                // MASTER_BLOCK_MODE_MIN_ST.
                MASTER_BLOCK_MODE_MIN_ST = value / 100;
                // Listeners receive this name twice for each grid edit: once from the raw setter
                // and once here.
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("MASTER_BLOCK_MODE_MIN_STForGrid"));
                }
                
            }
        }

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmXCPCommunicationModes"/>
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int MASTER_BLOCK_MODE_MIN_ST
        {
            get
            {
                return (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("MBMminST");

            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
				
				torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase device;
				object inValue = value;
				object outValue = null;
				bool isValid = true;
                try
				{
					device = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_XcpBasePlatform.Device;
					// Verified under its own property identifier; rejection and replacement are
					// handled the same way as in MASTER_BLOCK_MODE_MAX_BS.
					device.VerifyPropertyValue(0x1000005, inValue, ref outValue);
				}
				catch (Exception ex)
				{
				    if (m_XcpBasePlatform.IsAutomated)
				    {
						throw ex;
				    }
				    else
				    {
				        isValid = false;
				    }

				}
                if (isValid)
                {
                    if (outValue != null)
                    {
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        inValue = outValue;
                    }
                    // Stored under the device property name MBMminST, which the getter reads back
                    // unchanged.
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("MBMminST", inValue);
                 }
                if (PropertyChanged != null)
                {
                    // Announces the grid property, not this one, which is marked Browsable(false).
                    // Listeners that watch for MASTER_BLOCK_MODE_MIN_ST by name get no event from
                    // this setter.
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("MASTER_BLOCK_MODE_MIN_STForGrid"));
                }

            }
        }
        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmXCPCommunicationModes"/>
        /// </summary>	
        [Visualization.PropertyGrid.SortOrder(-1),
        Visualization.HelpID(50343985),
        Visualization.PropertyGrid.LocalizableDisplayNameAttribute("XCP_PLATFORM_SBM_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase"),
        Visualization.PropertyGrid.DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected),
        Visualization.PropertyGrid.LocalizableDescriptionAttribute("XCP_PLATFORM_SBM_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public bool SLAVE_BLOCK_MODE
        {
            get
            {
                // Same int-to-bool mapping as MASTER_BLOCK_MODE, applied to the SlaveBlockMode
                // device property.
                int Value = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("SlaveBlockMode");
                bool bRetVal;
                if (Value == 0) bRetVal = false; else bRetVal = true;

                return bRetVal;
            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
				
				// Stores 1 or 0 so that the getter's int unboxing succeeds. Unlike the numeric
				// settings, no device verification is done.
				m_XcpBasePlatform.SetPropertyValueToDeviceProperties("SlaveBlockMode", value ? 1 : 0);

                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("SLAVE_BLOCK_MODE"));
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised by each public setter after a write attempt that does not throw. The automation
        /// members raise it only by calling those setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
