/*
 * Exposes the three XCP timeouts T1, T2 and T7, in milliseconds, of an XcpBasePlatform to a
 * property grid and to COM automation. The public properties read values from the platform's
 * device properties by key. Their setters first call the platform's disconnected-state check, then
 * have the device verify the value, write it, and raise PropertyChanged. The explicit interface
 * members re-dispatch through STAInvoker when it reports that an invoke is required; otherwise
 * they run inside an AutomationFlag scope and call the public properties. Automated callers get
 * exceptions where interactive callers have the value replaced or the write skipped.
 */
using System;
using System.ComponentModel;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.XCP;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// XCP timeout settings
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IPmXCPTimeoutSettings))]
    public class XCPTimeoutSettings : 
        IPmXCPTimeoutSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning platform. Every read, write, verification and state query goes through it, and
        /// the constructor stores it without a null check.
        /// </summary>
        private XcpBasePlatform m_XcpBasePlatform;

        /// <summary>
        /// Tells the explicit interface members whether a call must be re-dispatched, and performs
        /// that call.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region Constructor

        public XCPTimeoutSettings(XcpBasePlatform platform)
        {
            m_XcpBasePlatform = platform;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// return connection state
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            // Starts from disconnected and swallows any exception from the platform, so an
            // unreachable platform reads as disconnected instead of throwing. The timeout
            // properties name this property and that value in their DependencyInvokeBinding
            // attribute.
            get
            {
                ConnectionState connectionState = ConnectionState.disconnected;
                try
                {
                    connectionState = m_XcpBasePlatform.ConnectionState;
                }
                catch (Exception)
                { }
                return connectionState;
            }
        }

        #endregion
        /// <summary>
        /// value of T1
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", ConnectionState.disconnected)]
        [HelpID(50343947)]
        [LocalizableDisplayName("XCP_PLATFORM_TIMEOUT_1_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_TIMEOUT_1_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-1)]
        [torneTec.Visualization.PropertyGrid.Unit("ms")]
        public int T1
        {
            get
            {
                // The cast unboxes the stored value. A null value throws NullReferenceException,
                // and a boxed value of another type throws InvalidCastException.
                return (int)(m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("TimeoutT1"));
            }
            set
            {
                // Runs before verification and the write, so whatever it enforces about the
                // connection state applies before the device is touched.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase device;
                object inval = value;
                object outval = null;
                bool verificationResult = true;
                try
                {
                    device = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // Each timeout passes its own ID here. The code below treats a null outval as
                    // acceptance of the value as given, and a non-null outval as a replacement
                    // value.
                    device.VerifyPropertyValue(16777223, inval, ref outval);
                }
                catch (Exception exc)
                {
                    // Automated callers see the verification exception. Interactive callers fall
                    // through with the write skipped, and the event below still fires.
                    if (m_XcpBasePlatform.IsAutomated)
                    {
                        throw exc;
                    }
                    verificationResult = false;
                }
                if (verificationResult)
                {
                    // An automated caller gets ArgumentException and nothing is stored. An
                    // interactive caller gets the device's value instead; for example, entering 5
                    // when the device returns 10 stores 10, and the getter then reads 10.
                    if (outval != null)
                    {
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            inval = outval;
                        }
                    }
                    // Uses the same key the getter reads, so a later read returns what was stored
                    // here.
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("TimeoutT1", inval);
                }
                // Also raised when verification failed and nothing was written, so bound views
                // re-read the stored value. It is not raised when an exception leaves the setter.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("T1"));
                }
            }
        }
       /// <summary>
        /// value of T2
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", ConnectionState.disconnected)]
        [HelpID(50343948)]
        [LocalizableDisplayName("XCP_PLATFORM_TIMEOUT_2_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_TIMEOUT_2_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-2)]
        [torneTec.Visualization.PropertyGrid.Unit("ms")]
        public int T2
        {
            get
            {
                return (int)(m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("TimeoutT2"));
            }
            set
            {
                // Same sequence as T1's setter. Only the verification ID and the "TimeoutT2" key
                // differ, and they must stay paired with the getter's key.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase device;
                object inval = value;
                object outval = null;
                bool verificationResult = true;
                try
                {
                    device = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // T2's own ID, one above T1's. Outval follows the same null-means-accepted
                    // rule.
                    device.VerifyPropertyValue(16777224, inval, ref outval);
                }
                catch (Exception exc)
                {
                    if (m_XcpBasePlatform.IsAutomated)
                    {
                        throw exc;
                    }
                    verificationResult = false;
                }
                if (verificationResult)
                {
                    if (outval != null)
                    {
                        // Same rule as T1: a replacement value throws for automated callers and is
                        // stored for interactive ones.
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            inval = outval;
                        }
                    }
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("TimeoutT2", inval);
                }
                // Fires whether or not the value was written, as with T1.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("T2"));
                }
            }
        }


        /// <summary>
        /// value of T7
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", ConnectionState.disconnected)]
        [HelpID(50343949)]
        [LocalizableDisplayName("XCP_PLATFORM_TIMEOUT_7_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_TIMEOUT_7_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-3)]
        [torneTec.Visualization.PropertyGrid.Unit("ms")]
        public int T7
        {
            get
            {
                return (int)(m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("TimeoutT7"));
            }
            set
            {
                // Same sequence as T1's setter, with T7's verification ID and the "TimeoutT7" key.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase device;
                object inval = value;
                object outval = null;
                bool verificationResult = true;
                try
                {
                    device = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // T7's own ID. A non-null outval again counts as a replacement value.
                    device.VerifyPropertyValue(16777225, inval, ref outval);
                }
                catch (Exception exc)
                {
                    if (m_XcpBasePlatform.IsAutomated)
                    {
                        throw exc;
                    }
                    verificationResult = false;
                }
                if (verificationResult)
                {
                    if (outval != null)
                    {
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            inval = outval;
                        }
                    }
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("TimeoutT7", inval);
                }
                // Fires on both the written and the skipped path, matching T1 and T2.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("T7"));
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised by each public setter with its property's name. It is not raised on the exception
        /// paths.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IPmXCPTimeoutSettings Members

        [HelpID(50343947)]
        int IPmXCPTimeoutSettings.T1
        {
            // When an invoke is required, this builds a delegate to this same accessor by its full
            // interface name and calls it through STAInvoker, so the accessor runs again via the
            // invoker. The name string must match the interface's namespace and accessor name, or
            // CreateDelegate throws ArgumentException at runtime.
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> d = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.get_T1");
                    return (int)(m_STAInvoker.Call(d));
                }
                else
                {
                    // Keeps the flag active for the public getter's call and disposes it when the
                    // value is returned or an exception leaves.
                    using (new AutomationFlag(true))
                    {
                        return this.T1;
                    }
                }
            }
            set
            {
                // Same re-dispatch as the getter. The delegate type returns nothing and passes the
                // value through to the re-entered setter.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> d = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.set_T1");
                    m_STAInvoker.Call(d, value);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        // Only a two-element array whose first item is the bool false and whose
                        // second is a string blocks the set, throwing InvalidOperationException
                        // with that string. For example, {false, "locked"} throws "locked". A null
                        // array, another length, true, a non-bool first item or a non-string
                        // message all let the set proceed.
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if ((data != null) && (data.Length == 2) && ((data[0] is bool) && (!((bool)data[0]))))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // Runs inside the AutomationFlag scope, so the public setter's state
                        // check, verification, write and event all happen while the flag is
                        // active.
                        this.T1 = value;
                    }
                }
            }
        }

        [HelpID(50343948)]
        int IPmXCPTimeoutSettings.T2
        {
            get
            {
                // Same re-dispatch as T1's getter. The delegate name targets get_T2, and a typo
                // there only fails at runtime.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> d = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.get_T2");
                    return (int)(m_STAInvoker.Call(d));
                }
                else
                {
                    // Same flag scope as T1's getter, around the public T2 getter.
                    using (new AutomationFlag(true))
                    {
                        return this.T2;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> d = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.set_T2");
                    m_STAInvoker.Call(d, value);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        // Same configuration gate as T1: only {false, string} blocks the set.
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if ((data != null) && (data.Length == 2) && ((data[0] is bool) && (!((bool)data[0]))))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // Delegates to the public T2 setter inside the flag scope.
                        this.T2 = value;
                    }
                }
            }
        }

        [HelpID(50343949)]
        int IPmXCPTimeoutSettings.T7
        {
            get
            {
                // Same re-dispatch as T1's getter, bound to get_T7 by name.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> d = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.get_T7");
                    return (int)(m_STAInvoker.Call(d));
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.T7;
                    }
                }
            }
            set
            {
                // Same re-dispatch as T1's setter, bound to set_T7 by name.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> d = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeoutSettings.set_T7");
                    m_STAInvoker.Call(d, value);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        // Same configuration gate as T1 and T2, read fresh from the AppDomain on
                        // each set.
                        object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if ((data != null) && (data.Length == 2) && ((data[0] is bool) && (!((bool)data[0]))))
                        {
                            string message = data[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // Delegates to the public T7 setter inside the flag scope.
                        this.T7 = value;
                    }
                }
            }
        }

        #endregion
    }
}
