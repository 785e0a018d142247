/*
 * Exposes the XCP transport-layer logging settings of a platform as four editable properties: log
 * directory, maximum file size, configuration logging and communication logging. Each value lives
 * on the device behind m_platform and is read or written by string key on every access, so nothing
 * is cached here. Configuration and Communication are two views of one device string, TLLogLevel,
 * which holds LEVEL_0, LEVEL_1 or LEVEL_2. Each of those setters therefore rebuilds the string
 * from the other property's current value, and may then set the other property to keep the pair
 * consistent. The explicit interface members serve COM automation callers: they move the call to
 * the STA thread when needed, refuse writes that the application-domain ConfigurationAllowed data
 * forbids, and then delegate to the public properties, which raise PropertyChanged for bound
 * views.
 */
using System;

using System.Runtime.InteropServices;
using System.ComponentModel;

using torneTec.Common.Automation;

using torneTec.PlatformObjects.XCP;

using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;


namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// COM clients get IPmCalibrationPlatformTransportLayerLogging as the default interface, and
    /// AutoDispatch also exposes a late-bound dispatch class interface.
    /// </summary>
    [ComVisible(true), ComDefaultInterface(typeof(IPmCalibrationPlatformTransportLayerLogging)), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class TransportLayerLogging : IPmCalibrationPlatformTransportLayerLogging, INotifyPropertyChanged
    {
        /// <summary>
        /// One invoker per instance, shared by all four explicit interface members to detect calls
        /// from another thread and replay them through the STA invoker.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        /// <summary>
        /// Every device read and write, the disconnected-state check, the IsAutomated switch and
        /// the connection state come from this platform. It is not checked for null, so a null
        /// platform fails only at first use, except in ConnectionState, which swallows the failure.
        /// </summary>
        private XcpBasePlatform m_platform;
        public TransportLayerLogging(XcpBasePlatform platform)
        {
            m_platform = platform;
        }

        /// <summary>
        /// Callback called by the platform. Indicates if the associated device has changed a property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns>returns 0.</returns>
        public int OnSingleDevicePropertyChanged(string propertyName)
        {
            // we don't distinguish between the different properties, because when one
            // this property will be changed the configuration desk can change too.
            if (PropertyChanged != null)
            {
                // Only the directory and size names are raised here. The level properties get no
                // notification from this callback.
                PropertyChanged(this, new PropertyChangedEventArgs("LogFilesDirectoryName"));
                PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
            }

            // return 0 is ok
            return 0;
        }

        /// <summary>
        /// Turns a false success flag from the platform's device property calls into an
        /// ArgumentException with no message, so a caller never continues with the out value of a
        /// failed read.
        /// </summary>
        private void EvalBool(bool ok)
        {
            if (!ok) throw new ArgumentException();
        }
        /// <summary>
        /// Maps the device level string to the communication view. Only LEVEL_2 means frames are
        /// logged; LEVEL_0 and LEVEL_1 both read as disabled, because LEVEL_1 carries configuration
        /// logging alone. Matching is case-sensitive, and any other string, including null, falls
        /// to the default branch and throws.
        /// </summary>
        private TransportLayerCommunicationLogging TranslateComms(string LogLevelString)
        {
            TransportLayerCommunicationLogging v = TransportLayerCommunicationLogging.CommunicationLogDisabled;
            switch (LogLevelString)
            {
                case "LEVEL_0": v = TransportLayerCommunicationLogging.CommunicationLogDisabled; break;
                case "LEVEL_1": v = TransportLayerCommunicationLogging.CommunicationLogDisabled; break;
                case "LEVEL_2": v = TransportLayerCommunicationLogging.CommunicationLogFrames; break;
                default:
                    string msg = "Invalid transport layer communication logging level: " + LogLevelString;
                    throw new ArgumentException(msg);
            }
            return v;
        }
        /// <summary>
        /// Builds the level string for a new communication setting. Because one string encodes both
        /// settings, disabling communication has to keep the current configuration half. Example:
        /// with the device at LEVEL_2, Configuration reads Enabled, so disabling communication
        /// yields LEVEL_1; at LEVEL_0 it stays LEVEL_0.
        /// </summary>
        private string TranslateComms(TransportLayerCommunicationLogging CommsLog)
        {
            string v;
            switch (CommsLog)
            {
                case TransportLayerCommunicationLogging.CommunicationLogFrames: v = "LEVEL_2"; break;
                case TransportLayerCommunicationLogging.CommunicationLogDisabled:
                    // Reads Configuration from the device at this moment, so the result depends on
                    // what the device holds before the write.
                    if (TransportLayerConfigurationLogging.ConfigurationLogEnabled == Configuration)
                    {
                        v = "LEVEL_1";
                    }
                    else
                    {
                        v = "LEVEL_0";
                    }
                    break;
                // Reached only by numeric values outside the enum's named members, which an
                // integer cast can produce.
                default:
                    string msg = "Invalid transport layer communication logging level: " + CommsLog;
                    throw new ArgumentException(msg);
            }
            return v;
        }

        /// <summary>
        /// Configuration view of the same string: LEVEL_1 and LEVEL_2 both mean configuration
        /// logging is on, and LEVEL_0 means off. Unknown or null strings throw ArgumentException.
        /// </summary>
        private TransportLayerConfigurationLogging TranslateCfg(string LogLevelString)
        {
            TransportLayerConfigurationLogging v = TransportLayerConfigurationLogging.ConfigurationLogDisabled;
            switch (LogLevelString)
            {
                case "LEVEL_0": v = TransportLayerConfigurationLogging.ConfigurationLogDisabled; break;
                case "LEVEL_1": v = TransportLayerConfigurationLogging.ConfigurationLogEnabled; break;
                case "LEVEL_2": v = TransportLayerConfigurationLogging.ConfigurationLogEnabled; break;
                default:
                    string msg = "Invalid transport layer communication logging level: " + LogLevelString;
                    throw new ArgumentException(msg);
            }
            return v;
        }
        /// <summary>
        /// Builds the level string for a new configuration setting while keeping frame logging.
        /// Enabling configuration while Communication reads Frames (device at LEVEL_2) keeps
        /// LEVEL_2, and otherwise gives LEVEL_1. Disabling gives LEVEL_0, which drops frame logging
        /// as well.
        /// </summary>
        private string TranslateCfg(TransportLayerConfigurationLogging CfgLog)
        {
            string v;
            switch (CfgLog)
            {
                case TransportLayerConfigurationLogging.ConfigurationLogEnabled:
                    if (TransportLayerCommunicationLogging.CommunicationLogFrames == Communication)
                    {
                        v = "LEVEL_2";
                    }
                    else
                    {
                        v = "LEVEL_1";
                    }
                    break;
                case TransportLayerConfigurationLogging.ConfigurationLogDisabled: v = "LEVEL_0"; break;
                default:
                    string msg = "Invalid transport layer communication logging level: " + CfgLog;
                    throw new ArgumentException(msg);
            }
            return v;
        }
        /// <summary>
        /// Hidden from the property grid. The editable properties below name this property and the
        /// Disconnected value in their DependencyInvokeBinding attributes.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Default returned when reading the platform's state throws any exception.
                ConnectionState ConnState = ConnectionState.Disconnected;
                try
                {
                    ConnState = m_platform.ConnectionState;
                }
                catch (Exception)
                {
                    //  connection state isn't easy to get when no platform is active
                    //  so if there is no platform, we consider the state as disconnected
                }

                return ConnState;
            }
        }



        /// <summary>
        /// Edited in the grid through LogFilesDirectoryDialogUIEditor, with display name and
        /// description looked up from the XcpResources resource set.
        /// </summary>
        [System.ComponentModel.Editor(typeof(LogFilesDirectoryDialogUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [HelpIDAttribute(50344056)]
        [SortOrder(-4)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_DIR_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_DIR_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        public string LogFilesDirectoryName
        {
            get
            {
                //  the platform ensures that always the correct value is stored in the attribute
                //  since platform version 3.3
                object DirName;
                // Reads the TlLogDir device property, and a failed read throws via EvalBool. A
                // stored value that is not a string makes the cast throw InvalidCastException,
                // while null is returned as null.
                bool OK = m_platform.GetDevicePropertyValue("TlLogDir", out DirName);
                EvalBool(OK);
                return (string)DirName;
            }
            set
            {
                m_platform.CheckDeviceStateDisconnected();

                object NewValue = value;
                object ModifiedValue = null;
                // Stays true unless VerifyPropertyValue throws in a non-automated session; only
                // then is the write skipped.
                bool VerificationSuccessful = true;
                try
                {
                    IXcpPlatformBase device = m_platform.Device as IXcpPlatformBase;
                    // The device checks the value and can hand back a different one in
                    // ModifiedValue, which the code below treats as a correction. The device comes
                    // from an as-cast, so a device without IXcpPlatformBase gives a null reference
                    // here, and the resulting exception goes through the same catch.
                    device.VerifyPropertyValue(16777227, NewValue, ref ModifiedValue);
                }
                catch (Exception ex)
                {
                    //  ignore this error in a non-automation scenario because
                    //  a user UI can iterate through property descriptors in the
                    //  middle of an editing process
                    //  the value is checked again membership AfterChangingProperties.
                    if (m_platform.IsAutomated)
                    {
                        // Automation callers receive the verification exception; interactive
                        // callers fall through without any write.
                        throw ex;
                    }
                    VerificationSuccessful = false;
                }
                if (VerificationSuccessful)
                {
                    // In automation a proposed correction counts as a rejection: an
                    // ArgumentException is thrown and nothing is written. Interactively, the value
                    // returned by VerifyPropertyValue replaces the typed one and is what reaches
                    // the device.
                    if (ModifiedValue != null)
                    {
                        if (m_platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            NewValue = ModifiedValue;
                        }
                    }
                    //  only set the corrected value
                    bool OK = m_platform.SetDevicePropertyValue("TlLogDir", NewValue);
                    // A false result from the write throws, which also skips the notification
                    // below.
                    EvalBool(OK);

                }
                // In the interactive path this is raised whether or not a write happened; only a
                // thrown exception skips it.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("LogFilesDirectoryName"));
                }

            }
        }

        [HelpIDAttribute(50344054)]
        [SortOrder(-2)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_COMM_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_COMM_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        public TransportLayerCommunicationLogging Communication
        {
            get
            {
                TransportLayerCommunicationLogging v = TransportLayerCommunicationLogging.CommunicationLogDisabled;
                object TL_Level;
                // Reads the same TLLogLevel string as the Configuration getter; this view reports
                // only whether frames are logged.
                bool OK = m_platform.GetDevicePropertyValue("TLLogLevel", out TL_Level);
                m_platform.EvalBool(OK);
                v = TranslateComms((string)TL_Level);
                return v;
            }
            set
            {
                m_platform.CheckDeviceStateDisconnected();
                // Combines the requested value with the current Configuration. For example, Frames
                // always gives LEVEL_2, while Disabled gives LEVEL_1 or LEVEL_0.
                string SDLevel = TranslateComms(value);
                bool OK = m_platform.SetDevicePropertyValue("TLLogLevel", SDLevel);
                m_platform.EvalBool(OK);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Communication"));
                }
                // Cascade: after LEVEL_2 is written, setting Configuration to enabled computes
                // LEVEL_2 again from the Communication value just stored. The device keeps LEVEL_2
                // and a Configuration notification follows. The chain stops there, because
                // enabling configuration triggers nothing further.
                if (TransportLayerCommunicationLogging.CommunicationLogFrames == value)
                {
                    //  there are restrictions at some links when communication is activated but not configuration
                    Configuration = TransportLayerConfigurationLogging.ConfigurationLogEnabled;
                }
            }
        }

        [HelpIDAttribute(50344055)]
        [SortOrder(-1)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_CONF_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_CONF_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        public TransportLayerConfigurationLogging Configuration
        {
            get
            {
                TransportLayerConfigurationLogging v = TransportLayerConfigurationLogging.ConfigurationLogDisabled;
                object TL_Level;
                bool OK = m_platform.GetDevicePropertyValue("TLLogLevel", out TL_Level);
                m_platform.EvalBool(OK);
                v = TranslateCfg((string)TL_Level);
                return v;
            }
            set
            {
                m_platform.CheckDeviceStateDisconnected();
                // Enabled gives LEVEL_1, or LEVEL_2 if frames are currently logged; Disabled gives
                // LEVEL_0.
                string SDLevel = TranslateCfg(value);
                bool OK = m_platform.SetDevicePropertyValue("TLLogLevel", SDLevel);
                m_platform.EvalBool(OK);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Configuration"));
                }
                // Cascade: the device already holds LEVEL_0 here, so setting Communication to
                // disabled reads Configuration as disabled, rewrites LEVEL_0 and raises a
                // Communication notification. Nothing follows, since disabling communication
                // triggers no further step.
                if (value == TransportLayerConfigurationLogging.ConfigurationLogDisabled)
                {
                    //  there are restrictions at some links when communication is activated but not configuration

                    Communication = TransportLayerCommunicationLogging.CommunicationLogDisabled;
                }
            }
        }
        /// <summary>
        /// Grid-facing size in megabytes, layered over the byte count in MaximumFileSize; it has no
        /// device access of its own.
        /// </summary>
        [HelpIDAttribute(50344057)]
        [Unit("MB")]
        [SortOrder(-8)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_MAXSIZ_DISPLAYNAME",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_MAXSIZ_DESCRIPTION",
            "torneTec.PlatformObjects.XCP.Resources.XcpResources",
            "torneTec.PlatformBase"
            )]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        public int MaxFileSizeForGrid
        {
            // Integer division truncates: 5,242,880 bytes shows as 5 and 1,500,000 bytes as 1, so
            // any size below 1,048,576 bytes shows as 0.
            get { return MaximumFileSize / 1024 / 1024; }
            set
            {
                // Multiplies by 1,048,576 in Int32 arithmetic, so only inputs up to 2047 give a
                // byte count that fits; 10 becomes 10,485,760. The byte setter then does the
                // device check and write.
                MaximumFileSize = value * 1024 * 1024;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }


            }
        }
        /// <summary>
        /// Hidden from the grid; holds the byte count stored in the TlLogMaxSize device property.
        /// </summary>
        [Browsable(false)]
        public Int32 MaximumFileSize
        {
            get
            {
                //  the platform ensures that always the correct value is stored in the attribute
                //  since platform version 3.3
                object MaxSize;
                bool OK = m_platform.GetDevicePropertyValue("TlLogMaxSize", out MaxSize);
                EvalBool(OK);
                // Unboxing needs a boxed int; a null or any other stored type throws.
                return (int)MaxSize;
            }
            set
            {
                m_platform.CheckDeviceStateDisconnected();
                object NewValue = value;
                object ModifiedValue = null;
                bool VerificationSuccessful = true;
                try
                {
                    IXcpPlatformBase device = m_platform.Device as IXcpPlatformBase;
                    // Same verify-then-write sequence as the directory setter, with this
                    // property's identifier and the TlLogMaxSize key.
                    device.VerifyPropertyValue(16777226, NewValue, ref ModifiedValue);
                }
                catch (Exception ex)
                {
                    //  ignore this error in a non-automation scenario because
                    //  a user UI can iterate through property descriptors in the
                    //  middle of an editing process
                    //  the value is checked again membership AfterChangingProperties.
                    if (m_platform.IsAutomated)
                    {
                        throw ex;
                    }
                    VerificationSuccessful = false;
                }
                if (VerificationSuccessful)
                {
                    if (ModifiedValue != null)
                    {
                        if (m_platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            NewValue = ModifiedValue;
                        }
                    }
                    //  only set the corrected value
                    bool OK = m_platform.SetDevicePropertyValue("TlLogMaxSize", NewValue);
                    EvalBool(OK);

                }
                // Raised under the grid property's name; no notification is raised under
                // MaximumFileSize itself.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }

            }
        }

        #region IPmCalibrationPlatformTransportLayerLogging
        /// <summary>
        /// Raised by the setters and by OnSingleDevicePropertyChanged. Each raise site checks for
        /// null first, so an instance without subscribers works the same way.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// COM-facing directory property: a cross-thread call goes through the STA invoker, and
        /// otherwise the call delegates to the public property.
        /// </summary>
        string IPmCalibrationPlatformTransportLayerLogging.LogFilesDirectoryName
        {
            get
            {
                // CreateDelegate binds by method name, so the string must match the explicit
                // accessor's full name, interface namespace included. If it does not, no delegate
                // can be created and CreateDelegate throws.
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapper<String> wrapper = (STAInvoker.STACallWrapper<String>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<String>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.get_LogFilesDirectoryName");
                    // Returns the result of running this accessor through the invoker rather than
                    // running the body below on the calling thread.
                    return m_STAInvoker.Call<String>(wrapper);
                }
                // The AutomationFlag scope is disposed on leaving the block, also when the
                // property read throws.
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return LogFilesDirectoryName;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapperVoid<String> wrapper = (STAInvoker.STACallWrapperVoid<String>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<String>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.set_LogFilesDirectoryName");
                    m_STAInvoker.Call(wrapper, value);
                    return;
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // check if platform configuration try to change the protected property
                    object[] Status = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Write guard shared by all four interface setters. A write is refused only
                    // when the domain data is a two-element object array whose first element is
                    // false and whose second is a non-null string; that string becomes the
                    // InvalidOperationException message. A missing entry, another shape, or a
                    // false flag without a message lets the write go through, and getters do no
                    // such check.
                    if (Status != null &&
                        Status.Length == 2 &&
                        Status[0] is bool &&
                        (bool)Status[0] == false)
                    {
                        string msg = Status[1] as string;
                        if (msg != null) { throw new InvalidOperationException(msg); }


                    }

                    // Goes through the public setter's verification and notification inside the
                    // AutomationFlag scope.
                    LogFilesDirectoryName = value;
                }
            }
        }

        /// <summary>
        /// COM callers work in bytes here, not in the megabytes shown in the grid.
        /// </summary>
        int IPmCalibrationPlatformTransportLayerLogging.MaximumFileSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.get_MaximumFileSize");
                    // Same name-bound delegate pattern as the directory getter, with the
                    // MaximumFileSize accessor name.
                    return m_STAInvoker.Call<int>(wrapper);
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return MaximumFileSize;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapperVoid<int> wrapper = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.set_MaximumFileSize");
                    m_STAInvoker.Call<int>(wrapper, value);
                    return;
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // check if platform configuration try to change the protected property
                    object[] Status = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same write guard as the directory setter.
                    if (Status != null &&
                        Status.Length == 2 &&
                        Status[0] is bool &&
                        (bool)Status[0] == false)
                    {
                        string msg = Status[1] as string;
                        if (msg != null) { throw new InvalidOperationException(msg); }
                    }

                    // Delegates to the byte setter, so no megabyte conversion happens on this
                    // path.
                    MaximumFileSize = value;
                }
            }
        }

        /// <summary>
        /// COM view of the configuration flag. Writing it can also change Communication through the
        /// cascade in the public setter, so a caller may see both properties change from one write.
        /// </summary>
        TransportLayerConfigurationLogging IPmCalibrationPlatformTransportLayerLogging.Configuration
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapper<TransportLayerConfigurationLogging> wrapper = (STAInvoker.STACallWrapper<TransportLayerConfigurationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<TransportLayerConfigurationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.get_Configuration");
                    return m_STAInvoker.Call<TransportLayerConfigurationLogging>(wrapper);
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return Configuration;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapperVoid<TransportLayerConfigurationLogging> wrapper = (STAInvoker.STACallWrapperVoid<TransportLayerConfigurationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<TransportLayerConfigurationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.set_Configuration");
                    // The value is passed to the invoker together with the name-bound delegate of
                    // this setter.
                    m_STAInvoker.Call<TransportLayerConfigurationLogging>(wrapper, value);
                    return;
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // check if platform configuration try to change the protected property
                    object[] Status = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same write guard as the directory setter.
                    if (Status != null &&
                        Status.Length == 2 &&
                        Status[0] is bool &&
                        (bool)Status[0] == false)
                    {
                        string msg = Status[1] as string;
                        if (msg != null) { throw new InvalidOperationException(msg); }
                    }

                    // The cascade in the public setter runs inside this same AutomationFlag scope.
                    Configuration = value;
                }
            }
        }

        /// <summary>
        /// COM view of the communication flag; setting Frames here also enables configuration
        /// through the public setter.
        /// </summary>
        TransportLayerCommunicationLogging IPmCalibrationPlatformTransportLayerLogging.Communication
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapper<TransportLayerCommunicationLogging> wrapper = (STAInvoker.STACallWrapper<TransportLayerCommunicationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<TransportLayerCommunicationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.get_Communication");
                    return m_STAInvoker.Call<TransportLayerCommunicationLogging>(wrapper);
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return Communication;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // stack is different ->call from the thread different from the main window thread
                    STAInvoker.STACallWrapperVoid<TransportLayerCommunicationLogging> wrapper = (STAInvoker.STACallWrapperVoid<TransportLayerCommunicationLogging>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<TransportLayerCommunicationLogging>), this, "torneTec.PlatformManagement.Automation.IPmCalibrationPlatformTransportLayerLogging.set_Communication");
                    m_STAInvoker.Call<TransportLayerCommunicationLogging>(wrapper, value);
                    return;
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // check if platform configuration try to change the protected property
                    object[] Status = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same write guard as the directory setter.
                    if (Status != null &&
                        Status.Length == 2 &&
                        Status[0] is bool &&
                        (bool)Status[0] == false)
                    {
                        string msg = Status[1] as string;
                        if (msg != null) { throw new InvalidOperationException(msg); }
                    }

                    // Disabling communication here keeps the configuration half of the level
                    // string, for example LEVEL_2 becomes LEVEL_1.
                    Communication = value;
                }
            }
        }
        #endregion
    }
}
