/*
 * Exposes the advanced XCP platform settings to a property grid and to COM automation, reading and
 * writing each value through the shared XcpBasePlatform's named device properties. The grouped
 * settings (communication modes, optional commands, protocol logging, timeouts, timestamps) are
 * separate objects built once in the constructor over the same platform, and are returned as
 * expandable grid nodes. The scalar setters run the platform's disconnected-state check, convert
 * the value to its stored form (0/1 for booleans, "Intel"/"Motorola" for byte order), write it and
 * raise PropertyChanged. The explicit IPmXCPSettingsAdvanced members are the automation entry
 * points. They move the call onto the STAInvoker when it is required, and their setters refuse
 * writes when the app domain's ConfigurationAllowed data forbids them. They then call the matching
 * public property inside an AutomationFlag scope.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformObjects.Common;
using System.Windows.Forms;
using torneTec.Common.Automation;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Registered for COM with IPmXCPSettingsAdvanced as its default interface, so COM clients
    /// reach the explicit interface members at the end of the class, while the property grid binds
    /// to the public properties.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmXCPSettingsAdvanced))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class XCPSettingsAdvanced : IPmXCPSettingsAdvanced, INotifyPropertyChanged
    {
        // property classes
        private XCPOptionalCommands m_XcpOptCmds;
        /// <summary>
        /// Each sub-settings object is created once in the constructor and returned by reference,
        /// so a grid or automation client always edits the same instance for the life of this
        /// object.
        /// </summary>
        private XCPCommunicationModes m_XcpCommModes;
        private CalibrationPlatformProtocolLogging m_ProtocolLogging;
        private XCPTimeoutSettings m_XcpTimeoutSettings;
        private XCPTimeStampSettings m_XcpTimestampSettings;
        /// <summary>
        /// Shared platform that owns the device properties; every getter and setter below reads or
        /// writes through it, and it is also handed to each sub-settings object.
        /// </summary>
        private XcpBasePlatform m_XcpBasePlatform;
        /// <summary>
        /// Decides whether an automation call must be re-dispatched to another thread; one instance
        /// serves all the explicit interface accessors of this object.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// basePlatform is stored first because each sub-settings constructor receives the same
        /// platform reference and keeps no settings of its own here.
        /// </summary>
        public XCPSettingsAdvanced(XcpBasePlatform basePlatform)
        {
            m_XcpBasePlatform = basePlatform;
            m_XcpTimestampSettings = new XCPTimeStampSettings(m_XcpBasePlatform);
            m_XcpTimeoutSettings = new XCPTimeoutSettings(m_XcpBasePlatform);
            m_ProtocolLogging = new CalibrationPlatformProtocolLogging(m_XcpBasePlatform);
            m_XcpOptCmds = new XCPOptionalCommands(m_XcpBasePlatform);
            m_XcpCommModes = new XCPCommunicationModes(m_XcpBasePlatform);

        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised by the scalar setters with the public property name, for example
        /// "SplitArrayIntoBaseTypes" rather than the device property name
        /// "SplitMeaArrayIntoBaseTypes".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Gets a value that indicates whether required calibration platform is connected or disconnected
        /// </summary>
        /// <remarks>
        /// For accessing/setting property values of the driver, they must be in connected state
        /// </remarks>
        /// <seealso cref="IPmXCPSettingsAdvanced.ConnectionState"/>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            // Unlike the other getters, this one never lets a platform exception escape: any
            // failure reads as csDisconnected, which also drives the DependencyInvokeBinding
            // attributes on the properties below.
            get
            {
                ConnectionState cs = ConnectionState.csDisconnected;
                try
                {
                    cs = m_XcpBasePlatform.ConnectionState;
                }
                // in case of an error return the connection state disconnected
                catch (Exception)
                {
                }
                return cs;
            }
        }

        /// <summary>
        /// Expandable node: the grid shows the properties of the returned XCPCommunicationModes
        /// object, and only the getter exists, so the object itself cannot be replaced.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_COMMMODES_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_COMMMODES_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343950)]
        [SortOrder(-44)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public XCPCommunicationModes CommunicationModes
        {
            get
            {
                return m_XcpCommModes;
            }
        }

        /// <summary>
        /// Stored on the device as the integer property "GetStatusEnabled", where any non-zero
        /// value reads as true.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_GETSTATUS_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_GETSTATUS_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343951)]
        [SortOrder( -2)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public bool CyclicStatusDetection
        {
            get
            {
                int intValue = (int) m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("GetStatusEnabled");
                return (intValue == 0) ? false : true;
            }
            set
            {
                // The disconnected-state check is skipped only when the EnableEnhancedSet
                // configuration value is non-zero, which lets this one setting be written in any
                // connection state.
                if (!this.EnableEnhancedSet())
                {
                    m_XcpBasePlatform.CheckDeviceStateDisconnected();
                }
                // Booleans are stored as 0 or 1; the getter treats any non-zero value as true, so
                // a stored 2 would read back as true and be written back as 1.
                int intValue = (value == false) ? 0 : 1; 
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("GetStatusEnabled", intValue);

                // The event is raised only after the device write returns; if the state check or
                // the write throws, no listener is notified.
                if ( PropertyChanged != null)
                     PropertyChanged( this, new PropertyChangedEventArgs ("CyclicStatusDetection"));
             }
        }

        /// <summary>
        /// Checks whether the EnhancedSet Test is activ or not
        /// </summary>
        /// <returns>active or not (true or false)</returns>
        private bool EnableEnhancedSet()
        {
            // Reads key "EnableEnhancedSet" under "Platforms\XCPonCAN" with a default of 0, so a
            // missing entry disables the bypass; any non-zero value, such as 1 or -1, enables it.
            int iRet = ConfigurationAccess.ReadInt32("Platforms\\XCPonCAN", "EnableEnhancedSet", 0);

            if (iRet != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stored as device property "maxcto"; the getter casts the stored object straight to int,
        /// so the stored value must be a boxed int.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_MAXCTO_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_MAXCTO_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343952)]
        [SortOrder(-28)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public int MAX_CTO
        {
            get
            {
                return (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("maxcto");
            }
            set
            {
                // Runs before the verification, so a rejected state stops the setter before the
                // driver is asked about the value.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();

                // try to set MAX_CTO property to driver (through devicelib)
                object objValue = value;
                object objValueCorrect = null;
                bool isValidValue = true;
                try
                {
                    // The device object must implement IXcpPlatformBase; otherwise the cast throws
                    // and is handled by the catch below like a rejected value.
                    IXcpPlatformBase XCPDev = (IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // The driver may leave objValueCorrect null, meaning the value is accepted as
                    // is, or fill it with an adjusted value it would use instead.
                    XCPDev.VerifyPropertyValue(16777218, objValue, ref objValueCorrect);
                }
                catch (Exception ex)
                {
                    // Automation callers get the driver's exception; interactive callers instead
                    // get a silent skip of the write.
                    if (m_XcpBasePlatform.IsAutomated)
                    {
                        throw ex;
                    }
                    // Marks the value as rejected so the write is skipped, while the
                    // PropertyChanged event below still fires.
                    isValidValue = false;
                }

                if (isValidValue)
                {
                    // value could be corrected, but the property-browser is not allowed to correct the value. Automation-API could correct the value
                    if (objValueCorrect != null)
                    {
                        // For example, if the driver returns an adjusted value for the one
                        // entered, an automation caller gets an ArgumentException and nothing is
                        // written, whereas the grid writes the adjusted value.
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            objValue = objValueCorrect;
                        }
                    }

                    // Writes either the caller's value or, in the interactive case, the driver's
                    // adjusted value.
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("maxcto", objValue);
                }

                // Fires even when the write was skipped after a rejected value, so listeners are
                // notified in both cases.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MAX_CTO"));
            }
        }

        /// <summary>
        /// Same verify-then-write flow as MAX_CTO, but against device property "maxdto" and with
        /// its own property identifier passed to VerifyPropertyValue.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_MAXDTO_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_MAXDTO_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343953)]
        [SortOrder(-24)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public int MAX_DTO
        {
            get
            {
                return (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("maxdto");
            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();

                // try to set MAX_DTO property to driver (through DeviceLib)
                object objValue = value;
                object objValueCorrect = null;
                bool isValidValue = true;
                try
                {
                    IXcpPlatformBase XCPDev = (IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // The identifier differs from the one MAX_CTO uses, so copying this block for
                    // a new property needs the matching identifier.
                    XCPDev.VerifyPropertyValue(16777219, objValue, ref objValueCorrect);
                }
                catch (Exception ex)
                {
                    // As in MAX_CTO: automation rethrows the verification failure, while the grid
                    // only skips the write.
                    if (m_XcpBasePlatform.IsAutomated)
                    {
                        throw ex;
                    }
                    isValidValue = false;
                }

                if (isValidValue)
                {
                    // value could be corrected, but the property-browser is not allowed to correct the value. Automation-API could correct the value
                    if (objValueCorrect != null)
                    {
                        // An adjusted value is accepted only from the grid; automation callers get
                        // an ArgumentException and the device keeps its old value.
                        if (m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            objValue = objValueCorrect;
                        }
                    }

                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("maxdto", objValue);
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MAX_DTO"));
            }
        }

        /// <summary>
        /// Expandable node: only the getter exists, so edits go through the returned
        /// XCPOptionalCommands object.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_OPTCMDS_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_OPTCMDS_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343954)]
        [SortOrder(-52)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public XCPOptionalCommands OptionalCommands
        {
            get
            {
                return m_XcpOptCmds;
            }
        }

        /// <summary>
        /// Stored on the device as the integer "PID_OFF"; the setter writes 0 or 1, and the getter
        /// treats any non-zero value as true.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_PIDOFF_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_PIDOFF_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343955)]
        [SortOrder(-16)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public bool PID_OFF
        {
            get
            {
                int intValue = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("PID_OFF");
                return (intValue == 0) ? false : true;
            }
            set
            {
                // Unlike CyclicStatusDetection, this setter has no configuration bypass: the
                // disconnected-state check always runs first.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                int intValue = (value == false) ? 0 : 1; 
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("PID_OFF", intValue);

                if ( PropertyChanged != null)
                     PropertyChanged( this, new PropertyChangedEventArgs ("PID_OFF"));
            }
        }

        /// <summary>
        /// Expandable node for the protocol-layer logging settings; the object is created in the
        /// constructor over the same platform.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_PROTOCOLLOG_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_PROTOCOLLOG_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343956)]
        [SortOrder(-56)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CalibrationPlatformProtocolLogging ProtocolLayerLogging
        {
            get
            {
                return m_ProtocolLogging;
            }
        }

        /// <summary>
        /// Integer device property "ReadXCPSettingsFromECU", mapped to a boolean with the same
        /// 0/non-zero rule as the other flags.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_READXCPSETTINGS_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_READXCPSETTINGS_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343957)]
        [SortOrder(-8)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public bool ReadXCPSettingsFromECU
        {
            get
            {
                int intValue = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("ReadXCPSettingsFromECU");
                return (intValue == 0) ? false : true;
            }
            set
            {
                // The state check runs before the value is converted, so a rejected state leaves
                // the device untouched and raises no event.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                int intValue = (value == false) ? 0 : 1; 
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("ReadXCPSettingsFromECU", intValue);

                if ( PropertyChanged != null)
                     PropertyChanged( this, new PropertyChangedEventArgs ("ReadXCPSettingsFromECU"));
       
            }
        }

        /// <summary>
        /// The grid name and the device property name differ: the setting is stored as
        /// "SplitMeaArrayIntoBaseTypes", so both strings below must stay in step with the device.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_USEBASETYPES_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_USEBASETYPES_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343958)]
        [SortOrder(-12)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public bool SplitArrayIntoBaseTypes 
        {
            get
            {
                int intValue = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("SplitMeaArrayIntoBaseTypes");
                return (intValue == 0) ? false : true;
            }
            set
            {
                // Same flow as the other boolean flags: state check, 0/1 conversion, device write,
                // then the event.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                int intValue = (value == false) ? 0 : 1; 
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("SplitMeaArrayIntoBaseTypes", intValue);

                if ( PropertyChanged != null)
                     PropertyChanged( this, new PropertyChangedEventArgs ("SplitArrayIntoBaseTypes"));
            }
        }

        /// <summary>
        /// Expandable node for the timeout settings; only the getter exists, so the instance stays
        /// fixed.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_SETTIMEOUT_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_SETTIMEOUT_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343959)]
        [SortOrder(-40)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public XCPTimeoutSettings TimeoutSettings 
        {
            get { return m_XcpTimeoutSettings;}
        }

        /// <summary>
        /// Expandable node for the timestamp settings, built in the constructor with the shared
        /// platform.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_SETTIMESTAMP_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_SETTIMESTAMP_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343960)]
        [SortOrder(-48)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public XCPTimeStampSettings TimeStampSettings 
        {
            get { return m_XcpTimestampSettings;}
        }

        /// <summary>
        /// Maps the interface enum to the device's stored string: bcmIntel becomes "Intel" and
        /// bcmMotorola becomes "Motorola"; any other ByteOrder value throws ArgumentException, so
        /// nothing is written.
        /// </summary>
        private string Translate(ByteOrder itfByteOrder)
        {
            string sRes;
            if (itfByteOrder == ByteOrder.bcmIntel)
            {
                sRes = "Intel";
            }
            else if (ByteOrder.bcmMotorola == itfByteOrder)
            {
                sRes = "Motorola";
            }
            else
            {
                throw new ArgumentException();
            }
            return sRes;
        }

        /// <summary>
        /// Reverse mapping; the comparison is case-sensitive, so a stored "intel" or "INTEL" throws
        /// ArgumentException instead of mapping to bcmIntel.
        /// </summary>
        private ByteOrder Translate(string internByteOrder)
        {
            ByteOrder itfByteOrder;

            // Equals is an instance call, so a null stored value throws here before any mapping is
            // tried.
            if (internByteOrder.Equals("Intel"))
            {
                itfByteOrder = ByteOrder.bcmIntel;
            }
            else if (internByteOrder.Equals("Motorola"))
            {
                itfByteOrder = ByteOrder.bcmMotorola;
            }
            else
            {
                throw new ArgumentException();
            }
            return itfByteOrder;
        }

        /// <summary>
        /// Stored on the device as the string property "XCPByteOrder" and converted to and from the
        /// enum by the two Translate overloads.
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_XCPBYTEORDER_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_XCPBYTEORDER_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343961)]
        [SortOrder(-20)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public ByteOrder ServiceByteOrder
        {
            get
            {
                // The bcmMotorola starting value is always overwritten by the translation, which
                // either returns a value or throws; it is never a fallback.
                ByteOrder internByteOrder = ByteOrder.bcmMotorola;

                // The stored value must be a string; the cast and Translate both throw on anything
                // they cannot map, so an unexpected device value surfaces as an exception from the
                // getter.
                string internXCPByteOrder = (string)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("XCPByteOrder");
                internByteOrder = this.Translate(internXCPByteOrder);

                return internByteOrder;
            }
            set
            {
                // Only after the state check does the enum get translated, so an out-of-range enum
                // value is rejected by Translate and nothing is written.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                string sByteOrder;

                sByteOrder = this.Translate(value);
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("XCPByteOrder", sByteOrder);
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ServiceByteOrder"));
            }
        }

        /// <summary>
        /// Read-only; the value comes straight from the device property "XCPDriverVersion".
        /// </summary>
        [LocalizableDescription("XCP_PLATFORM_XCPDRIVERVER_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("XCP_PLATFORM_XCPDRIVERVER_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Visualization.HelpID(50343962)]
        [SortOrder(-1)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.csDisconnected)]
        public string XCPDriverVersion
        {
            get
            {
                object value;
                // The success flag is passed to the platform's EvalBool before the value is used.
                bool bRet = m_XcpBasePlatform.GetDevicePropertyValue("XCPDriverVersion", out value);
                m_XcpBasePlatform.EvalBool(bRet);

                // When the driver reports the placeholder default-value text, automation callers
                // get a COMException saying the property is not available, while the grid shows
                // the placeholder as the version.
                if (((string)value).Equals(CommonResources.IDS_DEFAULT_VALUE) &&
                    m_XcpBasePlatform.IsAutomated)
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }

                return (string)value;
            }
        }


        #region IXCPSettingsAdvanced support

        /// <summary>
        /// Each explicit member below follows the same pattern. If m_STAInvoker reports
        /// InvokeRequired, the call is handed to STAInvoker.Call with a delegate bound to this same
        /// accessor; otherwise the public property runs inside an AutomationFlag scope.
        /// </summary>
        ByteOrder IPmXCPSettingsAdvanced.ServiceByteOrder
        {
            get
            {
                // Delegate.CreateDelegate finds the accessor by this full name string, so renaming
                // the interface, its namespace or the property without updating the string makes
                // CreateDelegate throw an ArgumentException at run time.
                if(m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<ByteOrder>((STAInvoker.STACallWrapper<ByteOrder>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ByteOrder>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_ServiceByteOrder"));
                else
                {
                    // The using block disposes the AutomationFlag when the getter returns or
                    // throws, so the flag covers only this one read.
                    using(new AutomationFlag(true))
                        return ServiceByteOrder;
                }
            }
            set
            {
                // Setters use the STACallWrapperVoid delegate type and pass the new value as the
                // second argument to Call.
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<ByteOrder>((STAInvoker.STACallWrapperVoid<ByteOrder>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<ByteOrder>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_ServiceByteOrder"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        // Configuration permission is published as app domain data under this key;
                        // when no data is set, GetData yields null, the check is skipped and the
                        // write is allowed.
                        appData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed")
                            as object[];
                        // Writes are refused only for an object[] of exactly two items whose first
                        // is the boolean false: for example {false, "text"} throws, while {true,
                        // "text"}, {false} or a three-item array all let the write go ahead.
                        if (appData != null 
                            && appData.Length == 2 
                            && appData[0] is bool 
                            && (bool) appData[0] == false)
                        {
                            // If the second item is not a string, errorMessage is null and the
                            // write still goes ahead despite the false flag.
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        // The public setter runs inside the AutomationFlag scope, so its own state
                        // check, conversion, any exception and the PropertyChanged event all
                        // happen within that scope.
                        ServiceByteOrder = value;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only automation access to the driver version, dispatched through the STAInvoker
        /// when required; in the direct path, the public getter's placeholder check decides whether
        /// a COMException is thrown.
        /// </summary>
        string IPmXCPSettingsAdvanced.XCPDriverVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<string>((STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_XCPDriverVersion"));
                else
                {
                    using (new AutomationFlag(true))
                        return XCPDriverVersion;
                }
            }
        }
        /// <summary>
        /// Automation wrapper for ReadXCPSettingsFromECU; the setter repeats the
        /// ConfigurationAllowed check before writing through the public property.
        /// </summary>
        bool IPmXCPSettingsAdvanced.ReadXCPSettingsFromECU
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<bool>((STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_ReadXCPSettingsFromECU"));
                else
                {
                    using (new AutomationFlag(true))
                        return ReadXCPSettingsFromECU;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<bool>((STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_ReadXCPSettingsFromECU"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        // Reached when the permission data is missing, malformed, allows
                        // configuration, or lacks a string message.
                        ReadXCPSettingsFromECU = value;
                    }
                }
            }
        }
        /// <summary>
        /// Automation wrapper for CyclicStatusDetection; the public setter's EnableEnhancedSet
        /// bypass still applies after the permission check passes.
        /// </summary>
        bool IPmXCPSettingsAdvanced.CyclicStatusDetection
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<bool>((STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_CyclicStatusDetection"));
                else
                {
                    using (new AutomationFlag(true))
                        return CyclicStatusDetection;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<bool>((STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_CyclicStatusDetection"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        CyclicStatusDetection = value;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the same XCPTimeStampSettings instance the grid uses, typed as its automation
        /// interface.
        /// </summary>
        IPmXCPTimeStampSettings IPmXCPSettingsAdvanced.TimeStampSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<IPmXCPTimeStampSettings>((STAInvoker.STACallWrapper<IPmXCPTimeStampSettings>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmXCPTimeStampSettings>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_TimeStampSettings"));
                else
                {
                    using (new AutomationFlag(true))
                        return TimeStampSettings;
                }
            }
        }
        /// <summary>
        /// Automation wrapper for PID_OFF, with the same thread dispatch, permission check and
        /// AutomationFlag scope as the other boolean settings.
        /// </summary>
        bool IPmXCPSettingsAdvanced.PID_OFF
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<bool>((STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_PID_OFF"));
                else
                {
                    using (new AutomationFlag(true))
                        return PID_OFF;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<bool>((STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_PID_OFF"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        PID_OFF = value;
                    }
                }
            }
        }
        /// <summary>
        /// Automation wrapper for SplitArrayIntoBaseTypes; the public setter stores the value under
        /// the device name "SplitMeaArrayIntoBaseTypes".
        /// </summary>
        bool IPmXCPSettingsAdvanced.SplitArrayIntoBaseTypes
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<bool>((STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_SplitArrayIntoBaseTypes"));
                else
                {
                    using (new AutomationFlag(true))
                        return SplitArrayIntoBaseTypes;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<bool>((STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_SplitArrayIntoBaseTypes"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        SplitArrayIntoBaseTypes = value;
                    }
                }
            }
        }
        /// <summary>
        /// Automation wrapper for MAX_DTO; the public setter's verify step rethrows driver
        /// rejections and turns an adjusted value into an ArgumentException when IsAutomated is
        /// set.
        /// </summary>
        int IPmXCPSettingsAdvanced.MAX_DTO
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_MAX_DTO"));
                else
                {
                    using (new AutomationFlag(true))
                        return MAX_DTO;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_MAX_DTO"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        // Any exception from the verify step or the write propagates out of the
                        // using block after the AutomationFlag is disposed.
                        MAX_DTO = value;
                    }
                }
            }
        }
        /// <summary>
        /// Automation wrapper for MAX_CTO, identical to MAX_DTO apart from the accessor names in
        /// the delegate strings.
        /// </summary>
        int IPmXCPSettingsAdvanced.MAX_CTO
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<int>((STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_MAX_CTO"));
                else
                {
                    using (new AutomationFlag(true))
                        return MAX_CTO;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                    m_STAInvoker.Call<int>((STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.set_MAX_CTO"), value);
                else
                {
                    object[] appData;
                    string errorMessage;
                    using (new AutomationFlag(true))
                    {
                        appData = AppDomain.CurrentDomain.GetData(
                            "torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (appData != null && appData.Length == 2 &&
                            appData[0] is bool && (bool)appData[0] == false)
                        {
                            errorMessage = appData[1] as string;
                            if (errorMessage != null)
                                throw new InvalidOperationException(errorMessage);
                        }
                        // The public setter runs the disconnected-state check, so the permission
                        // check here is only the first of two gates a write must pass.
                        MAX_CTO = value;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the shared logging settings object created in the constructor, exposed through
        /// its automation interface.
        /// </summary>
        IPmCalibrationPlatformProtocolLogging IPmXCPSettingsAdvanced.ProtocolLayerLogging
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<IPmCalibrationPlatformProtocolLogging>((STAInvoker.STACallWrapper<IPmCalibrationPlatformProtocolLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmCalibrationPlatformProtocolLogging>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_ProtocolLayerLogging"));
                else
                {
                    using (new AutomationFlag(true))
                        return ProtocolLayerLogging;
                }
            }
        }
        /// <summary>
        /// Returns the shared optional-commands object; with no setter, automation clients cannot
        /// replace it, only change its properties.
        /// </summary>
        IPmXCPOptionalCommands IPmXCPSettingsAdvanced.OptionalCommands
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<IPmXCPOptionalCommands>((STAInvoker.STACallWrapper<IPmXCPOptionalCommands>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmXCPOptionalCommands>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_OptionalCommands"));
                else
                {
                    using (new AutomationFlag(true))
                        return OptionalCommands;
                }
            }
        }
        /// <summary>
        /// Returns the shared timeout settings object through its automation interface, dispatched
        /// through the STAInvoker when required.
        /// </summary>
        IPmXCPTimeoutSettings IPmXCPSettingsAdvanced.TimeoutSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<IPmXCPTimeoutSettings>((STAInvoker.STACallWrapper<IPmXCPTimeoutSettings>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmXCPTimeoutSettings>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_TimeoutSettings"));
                else
                {
                    using (new AutomationFlag(true))
                        return TimeoutSettings;
                }
            }
        }
        /// <summary>
        /// Returns the shared communication modes object; like the other sub-settings getters, it
        /// is read-only and has no permission check.
        /// </summary>
        IPmXCPCommunicationModes IPmXCPSettingsAdvanced.CommunicationModes
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call<IPmXCPCommunicationModes>((STAInvoker.STACallWrapper<IPmXCPCommunicationModes>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmXCPCommunicationModes>), this, "torneTec.PlatformManagement.Automation.IPmXCPSettingsAdvanced.get_CommunicationModes"));
                else
                {
                    using (new AutomationFlag(true))
                        return CommunicationModes;
                }
            }
        }


        #endregion
    }
}
