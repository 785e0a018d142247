using System;
using System.Runtime.InteropServices;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformManagement.Automation;
using System.ComponentModel;
using torneTec.PlatformObjects;
using torneTec.Common.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Represents CAN based data acquisition settings.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch), 
    ComDefaultInterface(typeof(IPmCANbasedDAQSettings)), 
    ComVisible(true)]
    public class PmCANbasedDAQSettings : IPmCANbasedDAQSettings, INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// The resource namespace of the project.
        /// </summary>
        public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.CAN.Resources.CanBasedDaqResources";
        public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        //settings attribute names:
        private const string DEV_PROP_MOTOROLA_FORMAT = "DAQSettings_MotorolaFormat";
        /// <summary>
        /// Settings keys under which both byte orders are stored in the platform settings.
        /// </summary>
        private const string DEV_PROP_INTEL_FORMAT = "DAQSettings_IntelFormat";

        #endregion

        #region Member variables

        private DeviceExtensionBase m_Platform;

        #endregion

        /// <summary>
        /// Hidden from the property grid. The DependencyInvokeBinding attributes below name this
        /// property by its string, so renaming it breaks them.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // When exporting platform using COM interface only, it involves no live
                // instance. This will cause problems if call the PmCANBasedDSP.Connectionstate
                // under this situation, because the instance is absent.
                // We assume that if the instance is absent, the device must be disconnected.
                torneTec.PlatformManagement.Automation.ConnectionState result = ConnectionState.ConnectionState_Disconnected;
                // Any exception while reading the platform state is swallowed and reported as
                // Disconnected.
                try
                {
                    result = (m_Platform.ConnectionState);
                }
                catch (Exception)
                {
                }
                return result;
            }
        }

        /// <summary>
        /// The STAInvoker which proxies all public calls a STA thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// This constructor should be used by the platform only.
        /// </summary>
        /// <param name="Platform">The platform object this instance belongs to.</param>
        public PmCANbasedDAQSettings(DeviceExtensionBase Platform)
        {
            m_Platform = Platform;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the byte order for Motorola variables.
        /// </summary>
        /// <value>
        /// <see cref="DAQMotorolaByteOrder"/>
        /// </value>
        /// <exception cref="T:COMException">
        /// Thrown when the current state of the platform doesn't allow to set the value.
        /// </exception>
        /// <exception cref="T:ArgumentException">
        /// One or more passed parameters are invalid.
        /// </exception>
        [HelpID(0x3003006)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MOTOROLAFORMAT", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_MOTOROLAFORMAT", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [SortOrder(-1)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.ConnectionState_Disconnected)]
        public DAQMotorolaByteOrder MotorolaFormat
        {
            get
            {
                object result = null;
                // Perform device access.
                if (!this.m_Platform.GetDevicePropertyValue(DEV_PROP_MOTOROLA_FORMAT, out result))
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                // The stored object must unbox to DAQMotorolaByteOrder. A null or a value of
                // another type throws here.
                return ((DAQMotorolaByteOrder)(result));
            }
            // The order is: platform state, then value range, then write, then notification.
            // Listeners are only told after a successful write.
            set
            {
                // check platform state:
                m_Platform.CheckDeviceStateDisconnected();

                // check if value passed in is valid
                if (!Enum.IsDefined(typeof(DAQMotorolaByteOrder), value))
                {
                    throw new ArgumentException();
                }

                // Perform device access.
                if (!this.m_Platform.SetDevicePropertyValue(DEV_PROP_MOTOROLA_FORMAT, value))
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MotorolaFormat"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the byte order for intel process variables.
        /// </summary>
        /// <value>
        /// <see cref="DAQIntelByteOrder"/>
        /// </value>
        /// <exception cref="T:COMException">
        /// Thrown when the current state of the platform doesn't allow to set the value.
        /// </exception>
        /// <exception cref="T:ArgumentException">
        /// One or more passed parameters are invalid.
        /// </exception>
        [HelpID(0x3003005)]
        [SortOrder(0)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_INTELFORMAT", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.ConnectionState_Disconnected)]
        [LocalizableDescription("IDS_DESCRIPTION_INTELFORMAT", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        public DAQIntelByteOrder IntelFormat
        {
            get
            {
                object result = null;
                // Perform device access.
                if (!this.m_Platform.GetDevicePropertyValue(DEV_PROP_INTEL_FORMAT, out result))
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                // Same unboxing rule as MotorolaFormat. A null or a value of another type throws.
                return ((DAQIntelByteOrder)(result));
            }
            set
            {
                // check platform state:
                m_Platform.CheckDeviceStateDisconnected();

                // check if value passed in is valid
                if (!Enum.IsDefined(typeof(DAQIntelByteOrder), value))
                {
                    throw new ArgumentException();
                }

                if (!this.m_Platform.SetDevicePropertyValue(DEV_PROP_INTEL_FORMAT, value))
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }
                // No event is raised when the write fails, because the exception above leaves
                // first.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IntelFormat"));
                }
            }
        }

        #endregion

        #region Events

        //Implementation of INotifyPropertyChanged interface
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IPmCANbasedDAQSettings Members

        #region Interface WRAPs

        DAQMotorolaByteOrder IPmCANbasedDAQSettings.MotorolaFormat
        {
            get
            {
                // From an MTA thread the same explicit member is called again on the STA thread,
                // which then takes the else branch.
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapper<DAQMotorolaByteOrder> GetMotorolaFormatCall = () => ((IPmCANbasedDAQSettings)this).MotorolaFormat;
                    return m_STAInvoker.Call(GetMotorolaFormatCall);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                    {
                        return this.MotorolaFormat;
                    }
                }
            }

            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapperVoid<DAQMotorolaByteOrder> SetMotorolaFormatCall = newValue => ((IPmCANbasedDAQSettings)this).MotorolaFormat = newValue;
                    m_STAInvoker.Call(SetMotorolaFormatCall, value);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                    {
                        // The configuration veto only applies to automation set calls. The public
                        // property skips it, and getters ignore it. It blocks only when the data
                        // is a two-element array whose first item is false and whose second item
                        // is a string. Any other shape, or a null reason, lets the set go through.
                        object[] avStatus = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (avStatus != null && avStatus.Length == 2)
                        {
                            if (avStatus[0] is Boolean && (Boolean)avStatus[0] == false)
                            {
                                string reason = avStatus[1] as String;
                                if (reason != null)
                                {
                                    throw new InvalidOperationException(reason);
                                }
                            }
                        }
                        // Even after the veto check passes, the public setter still demands a
                        // disconnected platform and a defined value.
                        this.MotorolaFormat = value;
                    }
                }
            }
        }

        DAQIntelByteOrder IPmCANbasedDAQSettings.IntelFormat
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapper<DAQIntelByteOrder> GetIntelFormatCall = () => ((IPmCANbasedDAQSettings)this).IntelFormat;
                    return m_STAInvoker.Call(GetIntelFormatCall);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                    {
                        return this.IntelFormat;
                    }
                }
            }

            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invokes from MTA thread.
                    STAInvoker.STACallWrapperVoid<DAQIntelByteOrder> SetIntelFormatCall = newValue => ((IPmCANbasedDAQSettings)this).IntelFormat = newValue;
                    m_STAInvoker.Call(SetIntelFormatCall, value);
                }
                else
                {
                    // Invokes from STA thread.
                    using (new AutomationFlag(true))
                    {
                        // Same configuration veto as for MotorolaFormat. It blocks only for a
                        // two-element array holding false and a string reason.
                        object[] avStatus = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (avStatus != null && avStatus.Length == 2)
                        {
                            if (avStatus[0] is Boolean && (Boolean)avStatus[0] == false)
                            {
                                string reason = avStatus[1] as String;
                                if (reason != null)
                                {
                                    throw new InvalidOperationException(reason);
                                }
                            }
                        }
                        this.IntelFormat = value;
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
