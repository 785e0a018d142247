/*
 * Exposes the protocol-layer logging settings of a calibration platform (communication and
 * configuration log levels, log file directory and maximum log file size) to a property grid and
 * to COM automation. Every value is stored on the wrapped DeviceExtensionBase under a string
 * property name, and the public properties translate between the device's LogLevel values and the
 * protocol enums on each read and write. The directory and size setters first ask the device,
 * through IXcpPlatformBase.VerifyPropertyValue, whether the value is acceptable; automated callers
 * then get exceptions where interactive callers get the corrected value. The explicit interface
 * members are the automation entry points: they marshal to the STA thread when needed, honour an
 * AppDomain-wide configuration lock, and then call the public properties. Each successful setter
 * raises PropertyChanged.
 */
#region Using Directives
using STAInvoker = torneTec.Common.Automation.STAInvoker;
using System;
#endregion

namespace torneTec.PlatformObjects.Common
{
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformObjects.UITypeEditors;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using LogLevel = torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib.LogLevel;
    using torneTec.Common.Automation;

    /// <summary>
    /// AutoDispatch with IPmCalibrationPlatformProtocolLogging as the default interface lets COM
    /// clients late-bind to these members, and the explicit implementations below are what those
    /// calls reach.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmCalibrationPlatformProtocolLogging))]
    public class CalibrationPlatformProtocolLogging : IPmCalibrationPlatformProtocolLogging, INotifyPropertyChanged
    {
        /// <summary>
        /// Stores the platform without a null check, so a null argument only fails later, on the
        /// first property access.
        /// </summary>
        public CalibrationPlatformProtocolLogging(DeviceExtensionBase platform)
        {
            m_BasePlatform = platform;
        }

        #region Helpers

        /// <summary>
        /// Maps a stored LogLevel to the communication enum. LogLevelErrorAndConfig and any other
        /// unlisted level fall to the default and read as Off, so the getter never throws on an
        /// unexpected stored value.
        /// </summary>
        private ProtocolCommunicationLogging TranslateToCommsLog(LogLevel logLevel)
        {
            ProtocolCommunicationLogging commsLogLevel;
            switch (logLevel)
            {
                case LogLevel.LogLevelOff:
                    commsLogLevel = ProtocolCommunicationLogging.pi_Communicationlog_Off;
                    break;
                case LogLevel.LogLevelAll:
                    commsLogLevel = ProtocolCommunicationLogging.pi_Communicationlog_All;
                    break;
                case LogLevel.LogLevelError:
                    commsLogLevel = ProtocolCommunicationLogging.pi_Communicationlog_ErrorsOnly;
                    break;
                default:
                    commsLogLevel = ProtocolCommunicationLogging.pi_Communicationlog_Off;
                    break;
            }
            return commsLogLevel;
        }

        /// <summary>
        /// Only LogLevelErrorAndConfig reads as On; for example, a stored LogLevelAll or
        /// LogLevelError reads as pi_Configurationlog_Off.
        /// </summary>
        private ProtocolConfigurationLogging TranslateToConfigLog(LogLevel logLevel)
        {
            ProtocolConfigurationLogging configLogLevel;
            switch (logLevel)
            {
                case LogLevel.LogLevelOff:
                    configLogLevel = ProtocolConfigurationLogging.pi_Configurationlog_Off;
                    break;
                case LogLevel.LogLevelErrorAndConfig:
                    configLogLevel = ProtocolConfigurationLogging.pi_Configurationlog_On;
                    break;
                default:
                    configLogLevel = ProtocolConfigurationLogging.pi_Configurationlog_Off;
                    break;
            }
            return configLogLevel;
        }

        /// <summary>
        /// Reverse of TranslateToCommsLog used by the Communication setter, so All, ErrorsOnly and
        /// Off round-trip unchanged. An enum value outside those three, for example an integer cast
        /// in by a COM client, throws ArgumentException with parameter name "SetCommunication"
        /// before anything is written.
        /// </summary>
        private LogLevel Translate(ProtocolCommunicationLogging commsLogLevel)
        {
            LogLevel logLevel;
            switch (commsLogLevel)
            {
                case ProtocolCommunicationLogging.pi_Communicationlog_Off:
                    logLevel = LogLevel.LogLevelOff;
                    break;
                case ProtocolCommunicationLogging.pi_Communicationlog_ErrorsOnly:
                    logLevel = LogLevel.LogLevelError;
                    break;
                case ProtocolCommunicationLogging.pi_Communicationlog_All:
                    logLevel = LogLevel.LogLevelAll;
                    break;
                default:
                    string msg = "Invalid platform communication logging level: " + commsLogLevel;
                    throw new ArgumentException(msg, "SetCommunication");
            }
            return logLevel;
        }

        /// <summary>
        /// Reverse of TranslateToConfigLog: On is stored as LogLevelErrorAndConfig, so reading it
        /// back yields On again. Unlisted values throw before the device is touched.
        /// </summary>
        private LogLevel Translate(ProtocolConfigurationLogging configLogLevel)
        {
            LogLevel logLevel;
            switch (configLogLevel)
            {
                case ProtocolConfigurationLogging.pi_Configurationlog_Off:
                    logLevel = LogLevel.LogLevelOff;
                    break;
                case ProtocolConfigurationLogging.pi_Configurationlog_On:
                    logLevel = LogLevel.LogLevelErrorAndConfig;
                    break;
                default:
                    string msg = "Invalid platform configuration logging level: " + configLogLevel;
                    throw new ArgumentException(msg, "SetConfiguration");
            }
            return logLevel;
        }

        /// <summary>
        /// Turns a false result from the device property accessors into an ArgumentException
        /// without a message, so every getter and setter reports a failed read or write the same
        /// way.
        /// </summary>
        private void EvalBool(bool ok)
        {
            if (!ok)
            {
                throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// Hidden from the grid. The DependencyInvokeBinding attributes on the editable properties
        /// name this property together with the Disconnected state.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Disconnected is the fallback: if the platform throws while reporting its state,
                // the exception is swallowed and the property reads as Disconnected instead.
                ConnectionState state = ConnectionState.pi_ConnectionState_Disconnected;

                try
                {
                    state = m_BasePlatform.ConnectionState;
                }
                catch (System.Exception)
                {
                }

                return state;
            }
        }

        #endregion

        #region IPmCalibrationPlatformProtocolLogging Members

        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_COMM_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_COMM_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.pi_ConnectionState_Disconnected)]
        [HelpID(50344050)]
       [SortOrder(-2)]
        public ProtocolCommunicationLogging Communication
        {
            get
            {
                object res = null;
                // The device stores the level as a LogLevel under
                // "ProtocolLayerLoggingLevelCommunications". EvalBool runs before the cast, so a
                // failed read surfaces as ArgumentException rather than as an unboxing error on a
                // null result.
                bool ok = m_BasePlatform.GetDevicePropertyValue("ProtocolLayerLoggingLevelCommunications", out res);
                EvalBool(ok);
                return TranslateToCommsLog((LogLevel)res);
            }
            set
            {
                // The disconnected check comes before translation and writing, so if it throws,
                // the device value is left unchanged.
                m_BasePlatform.CheckDeviceStateDisconnected();

                LogLevel logLevel = Translate(value);
                bool ok = m_BasePlatform.SetDevicePropertyValue("ProtocolLayerLoggingLevelCommunications", logLevel);
                EvalBool(ok);

                //notify changes
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Communication"));
                }
            }
        }

        
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_CONF_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_CONF_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.pi_ConnectionState_Disconnected)]
        [HelpID(50344051)]
        [SortOrder(-1)]
        public ProtocolConfigurationLogging Configuration
        {
            get
            {
                object res = null;
                // Reads a separate device property from Communication, so the two levels are
                // independent even though both are stored as LogLevel.
                bool ok = m_BasePlatform.GetDevicePropertyValue("ProtocolLayerLoggingLevelConfig", out res);
                EvalBool(ok);
                return TranslateToConfigLog((LogLevel)res);
            }
            set
            {
                // Same order as the Communication setter: state check, translation (which may
                // throw), write, then notification.
                m_BasePlatform.CheckDeviceStateDisconnected();

                LogLevel logLevel = Translate(value);
                bool ok = m_BasePlatform.SetDevicePropertyValue("ProtocolLayerLoggingLevelConfig", logLevel);
                EvalBool(ok);

                //notify changes
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Configuration"));
                }
            }
        }

        [Editor(typeof(LogFilesDirectoryDialogUIEditor), typeof(UITypeEditor))]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_DIR_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.pi_ConnectionState_Disconnected)]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_DIR_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [HelpID(50344052)]
        [SortOrder(-4)]
       public string LogFilesDirectoryName
        {
            get 
            {
                object res;
                bool ok = m_BasePlatform.GetDevicePropertyValue("LogFileDir", out res);
                EvalBool(ok);
                return (string) res;
            }
            set 
            {
                m_BasePlatform.CheckDeviceStateDisconnected();
                // VerifyPropertyValue identifies the property by this numeric id, while
                // SetDevicePropertyValue below uses the name "LogFileDir"; both must refer to the
                // same device property for the verified value to be meaningful.
                const int DevPropIdLogFileDir = 0x0100000b;
                IXcpPlatformBase xcpPlatform;
                object tvalue = value;
                object verifiedValue = null;
                bool verificationSupported = true;
                try
                {
                    // The cast sits inside the try, so a device that does not implement
                    // IXcpPlatformBase is handled like any other verification failure.
                    xcpPlatform = (IXcpPlatformBase)m_BasePlatform.Device;
                    xcpPlatform.VerifyPropertyValue(DevPropIdLogFileDir, tvalue, ref verifiedValue);
                }
                catch (Exception ex)
                {
                    // Automated callers get the verification exception back. Interactive callers
                    // continue, and the unverified value is sent to the device as it is.
                    if (m_BasePlatform.IsAutomated)
                    {
                        //could not verify, rethrow
                        throw ex;
                    }
                    else
                    {
                        //could not verify, let the device set the value even if it's not accepted
                        verificationSupported = false;
                    }
                }

                //if verification was successful, use corrected value
                if (verificationSupported)
                {
                    // A non-null verifiedValue means the device proposed a replacement. Automated
                    // callers get an ArgumentException and nothing is written; interactive callers
                    // have the replacement written instead, so reading the property back can
                    // return something other than what was typed.
                    if (verifiedValue != null)
                    {
                        //previously incorrect value, please set it correctly
                        if (m_BasePlatform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        else
                        {
                            tvalue = verifiedValue;
                        }
                    }
                }
                //set the value to the device
                bool ok = m_BasePlatform.SetDevicePropertyValue("LogFileDir", tvalue);
                // Reached with either the caller's value or the device's correction; a rejected
                // write throws here, before PropertyChanged is raised.
                EvalBool(ok);

                //notify changes
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("LogFilesDirectoryName"));
                }
            }

        }

        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_MAXSIZ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Unit("MB")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.pi_ConnectionState_Disconnected)]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_MAXSIZ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [HelpID(50344053)]
        [SortOrder(-8)]
        public int MaxFileSizeForGrid
        {
            get
            {
                // Converts the byte count stored on the device into whole megabytes using integer
                // division. For example, 5242880 bytes reads as 5, and 1572864 bytes (1.5 MB)
                // truncates to 1.
                return MaximumFileSize / 1024 / 1024;
            }
            set
            {
                // Converts megabytes to bytes, for example 5 becomes 5 * 1024 * 1024 = 5242880.
                // The product must fit in an int, so only values up to 2047 convert without
                // overflow. The MaximumFileSize setter performs the verification and the device
                // write, so a corrected value may read back as a different number of megabytes.
                MaximumFileSize = value * 1024 * 1024;

                //notify changes
                if (PropertyChanged != null)
                {
                    // The MaximumFileSize setter has already raised this same name, so one edit
                    // through the grid produces two notifications for MaxFileSizeForGrid.
                    PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }
            }
        }

        /// <summary>
        /// Byte-valued form of the size, hidden from the grid; the automation interface uses this
        /// property, and the grid uses the megabyte wrapper.
        /// </summary>
        [Browsable(false)]
        public int MaximumFileSize
        {
            get
            {
                object res;
                bool ok = m_BasePlatform.GetDevicePropertyValue("MaxFileSize", out res);
                EvalBool(ok);
                // The device value is unboxed directly to int; EvalBool beforehand ensures a
                // failed read throws ArgumentException first.
                return (int)res;
            }
            set
            {
                m_BasePlatform.CheckDeviceStateDisconnected();
                // Numeric id used only for verification; the write below uses the name
                // "MaxFileSize".
                const int DevPropIdMaxFileSize = 0x0100000a;
                IXcpPlatformBase xcpPlatform;
                object tvalue = value;
                object verifiedValue = null;
                bool verificationSupported = true;
                try
                {
                    xcpPlatform = (IXcpPlatformBase)m_BasePlatform.Device;
                    xcpPlatform.VerifyPropertyValue(DevPropIdMaxFileSize, tvalue, ref verifiedValue);
                }
                catch (Exception ex)
                {
                    // Same policy as the directory setter: automated callers see the verification
                    // failure, and interactive callers write the unverified value.
                    if (m_BasePlatform.IsAutomated)
                    {
                        //could not verify, rethrow
                        throw ex;
                    }
                    else
                    {
                        //could not verify, let the device set the value even if it's not accepted
                        verificationSupported = false;
                    }
                }

                //if verification was successful, use corrected value
                if (verificationSupported)
                {
                    // A device-proposed correction is rejected for automation and accepted
                    // silently for interactive use.
                    if (verifiedValue != null)
                    {
                        //previously incorrect value, please set it correctly
                        if (m_BasePlatform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        else
                        {
                            tvalue = verifiedValue;
                        }
                    }
                }
                //set the value to the device
                bool ok = m_BasePlatform.SetDevicePropertyValue("MaxFileSize", tvalue);
                EvalBool(ok);

                //notify changes
                if (PropertyChanged != null)
                {
                    // Raised under the grid-facing name rather than "MaximumFileSize", so bound
                    // views that show the megabyte value refresh after writes from either path.
                    PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }
            }
        }

        #endregion

        #region IPmCalibrationPlatformProtocolLogging Automation Members

        /// <summary>
        /// Each automation accessor follows the same pattern. When the current thread is not the
        /// invoker's thread, the accessor calls itself again through m_STAInvoker; otherwise it
        /// runs the public property inside an AutomationFlag scope.
        /// </summary>
        string IPmCalibrationPlatformProtocolLogging.LogFilesDirectoryName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // CreateDelegate binds by the accessor's compiled name, which for an explicit
                    // implementation is the full interface name plus get_ or set_. Renaming the
                    // interface or its namespace makes this throw ArgumentException at run time.
                    STAInvoker.STACallWrapper<string> call = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.get_LogFilesDirectoryName");
                    return m_STAInvoker.Call<string>(call);
                }
                string result;
                // The using block disposes the flag even when the inner getter throws.
                using (new AutomationFlag(true))
                {
                    result = LogFilesDirectoryName;
                }
                return result;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> call = (STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.set_LogFilesDirectoryName");
                    m_STAInvoker.Call<string>(call, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // An AppDomain-wide lock lets another component forbid configuration changes
                    // through automation. Any data of a different shape leaves the setter
                    // unrestricted.
                    object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Blocks only when element 0 is exactly false and element 1 is a string; for
                    // example, { false, null } or { true, "x" } lets the write proceed.
                    if (allowed != null && allowed.Length == 2 && allowed[0] is bool && !(bool)allowed[0])
                    {
                        string reason = allowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }
                    // Verification, the disconnected check and change notification all happen in
                    // the public setter this calls.
                    LogFilesDirectoryName = value;
                }
            }
        }

        /// <summary>
        /// Exposes the byte-valued size, not the megabyte grid value, with the same
        /// thread-marshalling and lock pattern as the directory property.
        /// </summary>
        int IPmCalibrationPlatformProtocolLogging.MaximumFileSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> call = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.get_MaximumFileSize");
                    return m_STAInvoker.Call<int>(call);
                }
                int result;
                using (new AutomationFlag(true))
                {
                    result = MaximumFileSize;
                }
                return result;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> call = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.set_MaximumFileSize");
                    m_STAInvoker.Call<int>(call, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (allowed != null && allowed.Length == 2 && allowed[0] is bool && !(bool)allowed[0])
                    {
                        string reason = allowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }
                    // Goes through the verifying setter, so a device correction becomes an
                    // ArgumentException for automated callers.
                    MaximumFileSize = value;
                }
            }
        }

        /// <summary>
        /// Same marshalling, AutomationFlag and configuration-lock pattern, delegating to the
        /// public Configuration property.
        /// </summary>
        ProtocolConfigurationLogging IPmCalibrationPlatformProtocolLogging.Configuration
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ProtocolConfigurationLogging> call = (STAInvoker.STACallWrapper<ProtocolConfigurationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ProtocolConfigurationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.get_Configuration");
                    return m_STAInvoker.Call<ProtocolConfigurationLogging>(call);
                }
                ProtocolConfigurationLogging result;
                using (new AutomationFlag(true))
                {
                    result = Configuration;
                }
                return result;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<ProtocolConfigurationLogging> call = (STAInvoker.STACallWrapperVoid<ProtocolConfigurationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<ProtocolConfigurationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.set_Configuration");
                    m_STAInvoker.Call<ProtocolConfigurationLogging>(call, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (allowed != null && allowed.Length == 2 && allowed[0] is bool && !(bool)allowed[0])
                    {
                        string reason = allowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }
                    // Invalid enum values are rejected by Translate inside the public setter
                    // before anything is written.
                    Configuration = value;
                }
            }
        }

        /// <summary>
        /// Same pattern again for the communication level.
        /// </summary>
        ProtocolCommunicationLogging IPmCalibrationPlatformProtocolLogging.Communication
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ProtocolCommunicationLogging> call = (STAInvoker.STACallWrapper<ProtocolCommunicationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ProtocolCommunicationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.get_Communication");
                    return m_STAInvoker.Call<ProtocolCommunicationLogging>(call);
                }
                ProtocolCommunicationLogging result;
                using (new AutomationFlag(true))
                {
                    result = Communication;
                }
                return result;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<ProtocolCommunicationLogging> call = (STAInvoker.STACallWrapperVoid<ProtocolCommunicationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<ProtocolCommunicationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging.set_Communication");
                    m_STAInvoker.Call<ProtocolCommunicationLogging>(call, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (allowed != null && allowed.Length == 2 && allowed[0] is bool && !(bool)allowed[0])
                    {
                        string reason = allowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }
                    // Invalid enum values are rejected in the public setter's translation, so a
                    // blocked or invalid call never reaches the device.
                    Communication = value;
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised synchronously on the setting thread, and only after the device write has
        /// succeeded.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Members

        /// <summary>
        /// The single backing store for every property here: all reads and writes go through its
        /// device property accessors, and the setters use its state check and IsAutomated flag.
        /// </summary>
        private DeviceExtensionBase m_BasePlatform;
        /// <summary>
        /// Created per instance and used only by the automation members to decide whether a call
        /// must be marshalled to another thread and to perform that call.
        /// </summary>
        STAInvoker m_STAInvoker = new STAInvoker();
 
        #endregion
    }
}
