/*
 * Exposes two CAN acknowledge settings of a device extension, whether acknowledge characters are
 * evaluated and their timeout, as property-grid properties and through the automation interface.
 * The public properties read and write the device properties "EvaluateACK" and "ACKTimeout"
 * through the platform object, throw ArgumentException when the platform reports failure, and
 * raise PropertyChanged only after a successful write. The explicit interface members marshal
 * through the STA invoker when needed, otherwise set an automation flag, check an AppDomain-wide
 * configuration gate before writes, and delegate to the public properties.
 */
using torneTec.PlatformManagement.Automation;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.XCP.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Automation object for the ExperimentSoftware module object 
    /// <see cref="IPmXCPCanAckSettings"/> for the XCP on CAN platform.
    /// </summary>
    /// <id>A0F47600-4D7C-4442-AE79-F70A7F8BA970</id>
    [ComDefaultInterface(typeof(IPmXCPCanAckSettings)), ComVisible(true)]
    [ClassInterface (ClassInterfaceType.AutoDispatch)]
    public class XCPCanAckSettings : IPmXCPCanAckSettings, INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// Stores the associated XCP on CAN platform object.
        /// </summary>
        private DeviceExtensionBase m_platform;

        /// <summary>
        /// Stores the STA invoker object to use for STA calls.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion
        #region Constructor
        /// <summary>
        /// Create a new instance of the XCP CAN ACK settings object.
        /// </summary>
        /// <param name="platform">The XCP on CAN platform.</param>
        /// <id>2C98344B-C65B-4c39-891A-5F7215B40635</id>
        public XCPCanAckSettings(DeviceExtensionBase platform)
        {
            // No null check here; every member except ConnectionState dereferences the platform
            // directly.
            this.m_platform = platform;
        }

        
        #endregion
        #region Properties

        /// <summary>
        /// Gets the current platform mode.
        /// </summary>
        /// <id>925AE571-9EF8-4ba9-8DF3-225F146EFD39</id>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Disconnected is the fallback whenever reading the platform state throws,
                // including on a null platform, so this getter never throws.
                ConnectionState state = ConnectionState.Disconnected;
                try
                {
                    state = this.m_platform.ConnectionState;
                }
                catch (Exception)
                {
                }
                return state;
            }
        }

        /// <summary>
        /// Specifies whether the command acknowledge characters used 
        /// in communications over the CAN bus will be evaluated.
        /// </summary>
        /// <id>9F691CEA-FE16-48a6-8E70-B9F3329E555F</id>
        [SortOrder(490)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50344062)]
        [DependencyMaster("463FE48C-31F6-422c-B8CB-9F5FD5C2115D")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CAN_EVAL_ACK",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_CAN_EVAL_ACK",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Browsable(true)]
        public bool UseAcknowledgeCheck
        {
            get
            {
                object value;
                // The platform reports success through the return value and hands the raw value
                // back as object.
                bool succes = this.m_platform.GetDevicePropertyValue("EvaluateACK", out value);

                if (succes == false)
                {
                    throw new System.ArgumentException();
                }
                
                // The stored value is unboxed as int, so a value of any other type throws
                // InvalidCastException; any nonzero value, such as 1 or 2, reads as true.
                if((int)value == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // Runs before anything is written, so if it throws the device value stays
                // unchanged and no event is raised.
                this.m_platform.CheckDeviceStateDisconnected();
                
                // The flag is stored as a boxed int 0 or 1, matching the int unboxing in the
                // getter.
                object val = value == false ? 0 : 1;
                bool succes = this.m_platform.SetDevicePropertyValue("EvaluateACK", val);

                if (succes == false)
                {
                    throw new System.ArgumentException();
                }

                // Raised only after the write succeeded; the null check covers the case of no
                // subscribers.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("UseAcknowledgeCheck"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the time-out for monitoring incoming command 
        /// acknowledge characters responding to commands sent 
        /// over the CAN bus.
        /// </summary>
        /// <id>CB7BDA00-CAC9-4af9-BCA0-ADBED33E53FB</id>
        [DependencyBindings("463FE48C-31F6-422c-B8CB-9F5FD5C2115D", true)]
        [SortOrder(489)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50344063)]
        [Unit("ms")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CAN_ACK_TIMEOUT",
        "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_CAN_ACK_TIMEOUT",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Browsable(true)]
        public int Timeout
        {
            get
            {
                object value;
                bool succes = this.m_platform.GetDevicePropertyValue("ACKTimeout", out value);

                if (succes == false)
                {
                    throw new System.ArgumentException();
                }

                // The device keeps the timeout scaled by 10000 and this getter returns
                // milliseconds with integer division, e.g. a stored 250000 gives 25 and a stored
                // 255000 also gives 25.
                return (int)value / 10000;
            }

            set
            {
                this.m_platform.CheckDeviceStateDisconnected();                

                // Inverse of the getter's scaling, e.g. 25 ms is stored as 250000; in an unchecked
                // context inputs above 214748 wrap past int.MaxValue.
                object val = value * 10000;
                bool succes = this.m_platform.SetDevicePropertyValue("ACKTimeout", val);

                if (succes == false)
                {
                    throw new System.ArgumentException();
                }

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Timeout"));
                }
            }
        }
        #endregion
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised when a property value has changed
        /// </summary>
        /// <id>891A398B-1F78-42f8-AD5B-192B68524760</id>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region IPmXCPCanAckSettings Members

        /// <summary>
        /// Explicit implementation reached by automation clients through the default COM interface;
        /// the public property of the same name holds the device logic.
        /// </summary>
        bool IPmXCPCanAckSettings.UseAcknowledgeCheck
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    // The delegate binds by name to this same explicit accessor, so the invoker
                    // re-enters it on its own thread; the string must match the accessor's
                    // metadata name or CreateDelegate throws ArgumentException.
                    STAInvoker.STACallWrapper<bool> staCallWrapper
                        = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPCanAckSettings.get_UseAcknowledgeCheck");
                    return m_STAInvoker.Call<bool>(staCallWrapper);
                }
                else
                {
                    // The using block disposes the automation flag as soon as the value is
                    // returned, even if the getter throws.
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.UseAcknowledgeCheck;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapperVoid<bool> staCallWrapper
                        = (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPCanAckSettings.set_UseAcknowledgeCheck");
                    m_STAInvoker.Call<bool>(staCallWrapper, value);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                    {
                        // Check workspace (state) associated to appDomain
                        object[] workSpaceSettings = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // The write is blocked only when the AppDomain data is an object array of
                        // exactly two items whose first is false and whose second is a string; a
                        // missing setting or any other shape lets the write proceed.
                        if (workSpaceSettings != null)
                            if (workSpaceSettings.Length == 2 && workSpaceSettings[0] is bool && !(bool)workSpaceSettings[0])
                            {
                                // A false gate without a string message falls through and the
                                // value is still written.
                                string error = workSpaceSettings[1] as string;
                                    if (error != null)
                                        throw new InvalidOperationException(error);
                            }

                        // Delegates to the public setter, which checks the disconnected state,
                        // writes the device property and raises PropertyChanged.
                        this.UseAcknowledgeCheck = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same marshalling and gating pattern as the acknowledge flag, carrying the timeout in
        /// milliseconds.
        /// </summary>
        int IPmXCPCanAckSettings.Timeout
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    // Bound by name to this getter's metadata name so the invoker repeats the call
                    // on its own thread.
                    STAInvoker.STACallWrapper<int> staCallWrapper
                        = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPCanAckSettings.get_Timeout");
                    return m_STAInvoker.Call<int>(staCallWrapper);
                }
                else
                {
                    // Returns the millisecond value computed by the public getter while the
                    // automation flag is active.
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.Timeout;
                }
            }
            set
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    // The void wrapper passes the new timeout on to this same setter when it runs
                    // on the invoker's thread.
                    STAInvoker.STACallWrapperVoid<int> staCallWrapper
                        = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPCanAckSettings.set_Timeout");
                    m_STAInvoker.Call<int>(staCallWrapper, value);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                    {
                        // Check workspace (state) associated to appDomain
                        object[] workSpaceSettings = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // The same configuration gate as for the acknowledge flag; only a two-item
                        // array with a false flag and a string message throws
                        // InvalidOperationException.
                        if (workSpaceSettings != null)
                            if (workSpaceSettings.Length == 2 && workSpaceSettings[0] is bool && !(bool)workSpaceSettings[0])
                            {
                                string error = workSpaceSettings[1] as string;
                                if (error != null)
                                    throw new InvalidOperationException(error);
                            }

                        // The public setter scales the value by 10000 before storing it, so the
                        // caller passes milliseconds.
                        this.Timeout = value;
                    }
                }
            }
        }

        #endregion

    }
}
