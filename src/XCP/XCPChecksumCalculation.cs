/*
 * Exposes an XCP platform's checksum settings (on/off switch, algorithm, external checksum DLL
 * path and maximum block size) to both a property grid and COM automation, keeping every value in
 * the device properties of an XcpBasePlatform. The public properties read and write those device
 * properties directly, translating the algorithm between enum values and the display strings
 * stored on the device. Switching the checksum off stores the string "disabled" and remembers the
 * previous algorithm in one field, so switching it on again can restore that algorithm. The
 * explicit IPmXCPChecksumCalculation members move calls onto the STA thread when needed, check
 * whether configuration changes are currently allowed, and then delegate to the public properties.
 */
using torneTec.PlatformManagement.Automation;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using torneTec.PlatformObjects.UITypeEditors;
using System;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// COM clients see the IPmXCPChecksumCalculation interface by default; AutoDispatch also gives
    /// late-bound access to the public members.
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDispatch),
     ComDefaultInterface(typeof(IPmXCPChecksumCalculation))]
    public class XCPChecksumCalculation : IPmXCPChecksumCalculation, INotifyPropertyChanged
    {
        #region Private member
        /// <summary>
        /// Decides whether an automation call arrives on a thread that must be marshalled, and
        /// performs that marshalled call.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        /// <summary>
        /// The one backing store for all settings; every getter and setter goes through its
        /// device-property access.
        /// </summary>
        private XcpBasePlatform m_XcpBasePlatform;
        /// <summary>
        /// The algorithm to restore when checksum calculation is switched back on, and the value
        /// that Algorithm reports while it is switched off.
        /// </summary>
        private XCPChecksumCalculationType m_LastSelectedChecksumType;
        #endregion

        #region XCPChecksumCalculation

        /// <summary>
        /// Starts with the ECU-defined algorithm as the remembered choice, so switching on after
        /// the checksum was stored as "disabled" restores the ECU-defined algorithm unless another
        /// algorithm has been remembered since.
        /// </summary>
        public XCPChecksumCalculation(XcpBasePlatform basePlatform)
        {
            this.m_XcpBasePlatform = basePlatform;
            this.m_LastSelectedChecksumType = XCPChecksumCalculationType.XCP_CS_ECU;
        }

        /// <summary>
        /// Hidden from the grid, but the DependencyInvokeBinding attributes below refer to it by
        /// the name "ConnectionState", so a rename breaks those bindings.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Any exception from the platform is swallowed and reported as Disconnected, so
                // this getter never throws.
                ConnectionState connectionState = ConnectionState.Disconnected;
                try
                {
                    connectionState = m_XcpBasePlatform.ConnectionState;
                }
                catch (Exception) 
                { 
                }
                return connectionState;
            }
        }
        
        #region Helper methods

        /// <summary>
        /// Maps a stored device string to the enum, for example "ADD_24" gives XCP_CS_ADD_24. It is
        /// the inverse of the overload below, and the two string sets must match exactly or values
        /// written by one overload will not read back through the other.
        /// </summary>
        private XCPChecksumCalculationType Translate(string csAlgorithm)
        {
            XCPChecksumCalculationType csType = XCPChecksumCalculationType.XCP_CS_ECU;
            // String.Equals on an instance compares case-sensitively, so "crc_32" falls through to
            // the exception, and a null string throws NullReferenceException here.
            if (csAlgorithm.Equals("ECU defined"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ECU;
            }
            else if (csAlgorithm.Equals("user defined (DLL)"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_USER;
            }
            else if (csAlgorithm.Equals("ADD_11"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_11;
            }
            else if (csAlgorithm.Equals("ADD_12"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_12;
            }
            else if (csAlgorithm.Equals("ADD_14"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_14;
            }
            else if (csAlgorithm.Equals("ADD_22"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_22;
            }
            else if (csAlgorithm.Equals("ADD_24"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_24;
            }
            else if (csAlgorithm.Equals("ADD_44"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_ADD_44;
            }
            else if (csAlgorithm.Equals("CRC_16"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_CRC_16;
            }
            else if (csAlgorithm.Equals("CRC16_CITT"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_CRC_16_CITT;
            }
            else if (csAlgorithm.Equals("CRC_32"))
            {
                csType = XCPChecksumCalculationType.XCP_CS_CRC_32;
            }
            else if (csAlgorithm.Equals("disabled"))
            {
                // The stored value does not record which algorithm was in use while disabled, so
                // the remembered field fills the gap; for example, after disabling ADD_12 this
                // returns XCP_CS_ADD_12.
                csType = this.m_LastSelectedChecksumType;
            }
            else
            {
                // Any string outside this table throws, which makes the Algorithm getter throw
                // too.
                throw new ArgumentException("Invalid argument value.");
            }
            return csType;
        }

        /// <summary>
        /// Produces the device string for an enum value; it never produces "disabled", because
        /// disabling is done only through UseChecksumCalculation.
        /// </summary>
        private string Translate(XCPChecksumCalculationType csType)
        {
            string csAlgorithm = "ECU defined";
            switch(csType)
            {
                case XCPChecksumCalculationType.XCP_CS_ECU:
                    {
                        csAlgorithm = "ECU defined";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_USER:
                    {
                        csAlgorithm = "user defined (DLL)";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_11:
                    {
                        csAlgorithm = "ADD_11";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_12:
                    {
                        csAlgorithm = "ADD_12";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_14:
                    {
                        csAlgorithm = "ADD_14";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_22:
                    {
                        csAlgorithm = "ADD_22";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_24:
                    {
                        csAlgorithm = "ADD_24";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_ADD_44:
                    {
                        csAlgorithm = "ADD_44";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_CRC_16:
                    {
                        csAlgorithm = "CRC_16";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_CRC_16_CITT:
                    {
                        csAlgorithm = "CRC16_CITT";
                        break;
                    }
                case XCPChecksumCalculationType.XCP_CS_CRC_32:
                    {
                        csAlgorithm = "CRC_32";
                        break;
                    }
                // Reached by enum values without a matching string, such as an integer cast to the
                // enum from a COM caller.
                default:
                    throw new ArgumentException("Invalid argument value.");
            }
            return csAlgorithm;
        }
        #endregion

        #region PropertyGrid properties
        /// <summary>
        /// The DependencyMaster identifier is repeated in DependencyBindings on the other three
        /// grid properties, so it links them to this switch.
        /// </summary>
        [SortOrder(55)]
        [LocalizableDisplayName("XCP_PLATFORM_CS_USE_CHECKSUM_CALCULATION_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_CS_USE_CHECKSUM_CALCULATION_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyMaster("55D10372-B3F9-4de5-BD58-1BA3CB835E84")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360380)]
        public bool UseChecksumCalculation
        {
            get
            {
                // The cast assumes the device property holds a string; a null value makes the
                // Equals call throw.
                string tmp = (string)this.m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("SelectedCSAlgorithm");
                // Any stored value other than exactly "disabled" counts as enabled, including an
                // unknown string.
                return ((tmp.Equals("disabled"))? false : true);
            }
            set
            {
                // Called first, so a device in the wrong state rejects the change before anything
                // is written.
                this.m_XcpBasePlatform.CheckDeviceStateDisconnected();
                if(value == false)
                {
                    // Reads Algorithm before overwriting the stored value; if checksums are
                    // already disabled, Algorithm returns the remembered type, so the remembered
                    // type stays unchanged.
                    this.m_LastSelectedChecksumType = this.Algorithm;
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("SelectedCSAlgorithm",
                        "disabled");
                }
                else if (!this.UseChecksumCalculation)
                {
                    // Runs only when enabling from the disabled state; enabling while already
                    // enabled leaves the current algorithm untouched rather than restoring the
                    // remembered one.
                    string tmp = this.Translate(this.m_LastSelectedChecksumType);
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties("SelectedCSAlgorithm",
                        tmp);
                }
                // Raised after every set, even when nothing was written.
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UseChecksumCalculation"));
                }
            }
        }

        /// <summary>
        /// The enum value shown in the grid and in automation, backed by the same
        /// "SelectedCSAlgorithm" device property as UseChecksumCalculation.
        /// </summary>
        [SortOrder(50)]
        [LocalizableDisplayName("XCP_PLATFORM_CSALGORITHM_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_CSALGORITHM_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyBindings("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50343975)]
        public XCPChecksumCalculationType Algorithm
        {
            get
            {
                XCPChecksumCalculationType algorithm = XCPChecksumCalculationType.XCP_CS_ECU;
                string tmp = (string)this.m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("SelectedCSAlgorithm");
                // While the stored value is "disabled", this yields m_LastSelectedChecksumType
                // instead of a disabled state.
                algorithm = this.Translate(tmp);
                return algorithm;
            }
            set
            {
                this.m_XcpBasePlatform.CheckDeviceStateDisconnected();
                // Writing an algorithm string replaces "disabled", so setting Algorithm also
                // switches checksum calculation on; m_LastSelectedChecksumType is not updated
                // here.
                string csAlgorithm = this.Translate(value);
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties("SelectedCSAlgorithm", 
                    csAlgorithm);
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Algorithm"));
                }
            }
        }

        /// <summary>
        /// The path is edited with a path dialog in the grid and stored in the "ASAP1aExternalDll"
        /// device property.
        /// </summary>
        [SortOrder(40)]
        [LocalizableDisplayName("XCP_PLATFORM_CSPATH_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_CSPATH_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [Editor(typeof(PathDialogUIEditor), typeof(UITypeEditor))]
        [DependencyBindings("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50343976)]
        public string ChecksumDLLFullPath
        {
            get
            {
                return (string)this.m_XcpBasePlatform.GetPropertyValueFromDeviceProperty(
                    "ASAP1aExternalDll");
            }
            set
            {
                // The device must be in the required state before the value is checked or stored.
                this.m_XcpBasePlatform.CheckDeviceStateDisconnected();
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase platformBase;
                object val = value;
                object normVal = null;
                bool continueWithSet = true;
                // throw exception, if the device does not support the value
                try
                {
                    // If the device does not implement this interface, the InvalidCastException is
                    // handled by the same catch as a rejected value.
                    platformBase = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)this.m_XcpBasePlatform.Device;
                    // The device checks the value for this numeric property id; normVal stays null
                    // when the value is accepted as it is and is filled when the device proposes a
                    // different value.
                    platformBase.VerifyPropertyValue(16777227, val, ref normVal);
                }
                catch (Exception ex)
                {
                    // Automation callers get the device's exception; interactive callers get no
                    // error, and the stored path stays unchanged.
                    if (this.m_XcpBasePlatform.IsAutomated)
                    {
                        throw ex;
                    }
                    continueWithSet = false;
                }

                if (continueWithSet)
                {
                    // set the normalized value, if any
                    if (normVal != null)
                    {
                        // Automation must pass a value the device accepts exactly, so any
                        // normalization becomes an ArgumentException; the grid instead stores the
                        // normalized value silently.
                        if (this.m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            val = normVal;
                        }
                    }
                    this.m_XcpBasePlatform.SetPropertyValueToDeviceProperties("ASAP1aExternalDll",
                        val);
                }

                // Raised even when verification failed and nothing was stored, so the grid rereads
                // the unchanged value.
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ChecksumDLLFullPath"));
                }
            }
        }

        /// <summary>
        /// Shown in hex in the grid; follows the same verify-then-store steps as
        /// ChecksumDLLFullPath, with a different property id and device property.
        /// </summary>
        [SortOrder(30)]
        [LocalizableDisplayName("XCP_PLATFORM_CSMAX_BLK_SIZ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_CSMAX_BLK_SIZ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyBindings("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [DisplayFormat(DisplayFormat.Hex)]
        [HelpID(50343977)]
        public int MAX_BLOCK_SIZE
        {
            get
            {
                // Unboxes directly to int, so the device property must hold a boxed int; any other
                // type throws InvalidCastException.
                return (int)this.m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("MaxBlockSizeCS");
            }
            set
            {
                this.m_XcpBasePlatform.CheckDeviceStateDisconnected();
                torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase platformBase;
                object val = value;
                object normVal = null;
                bool continueWithSet = true;
                // throw exception, if the device does not support the value
                try
                {
                    platformBase = (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP.IXcpPlatformBase)this.m_XcpBasePlatform.Device;
                    // For example, if the device normalizes a requested size, an automation caller
                    // gets an ArgumentException and the grid stores the device's value instead.
                    platformBase.VerifyPropertyValue(16777217, val, ref normVal);
                }
                catch (Exception ex)
                {
                    // Automated calls rethrow; interactive calls skip the store and still raise
                    // PropertyChanged below.
                    if (this.m_XcpBasePlatform.IsAutomated)
                    {
                        throw ex;
                    }
                    continueWithSet = false;
                }

                if (continueWithSet)
                {
                    // set the normalized value, if any
                    if (normVal != null)
                    {
                        if (this.m_XcpBasePlatform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            val = normVal;
                        }
                    }
                    this.m_XcpBasePlatform.SetPropertyValueToDeviceProperties("MaxBlockSizeCS",
                        val);
                }

                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MAX_BLOCK_SIZE"));
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised by each public setter after it runs, with the property name as it is declared
        /// here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion

        #region IPmXCPChecksumCalculation Members

        /// <summary>
        /// The COM entry point for Algorithm; the getter and setter below follow the same pattern
        /// as the other three interface properties.
        /// </summary>
        XCPChecksumCalculationType IPmXCPChecksumCalculation.Algorithm
        {
            get
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    // The method name string must match the compiler-generated name of this
                    // explicit interface accessor, including the interface namespace; if it does
                    // not match, CreateDelegate throws at run time.
                    STAInvoker.STACallWrapper<XCPChecksumCalculationType> @delegate =
                        (STAInvoker.STACallWrapper<XCPChecksumCalculationType>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapper<XCPChecksumCalculationType>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.get_Algorithm");
                    // Re-enters this same accessor through m_STAInvoker, where InvokeRequired is
                    // expected to be false, so the code below runs on the STA thread.
                    return m_STAInvoker.Call(@delegate);
                }

                XCPChecksumCalculationType val;
                // The AutomationFlag scope is disposed when the block exits, even if the public
                // getter throws.
                using (new AutomationFlag(true))
                {
                    val = this.Algorithm;
                }
                return val;
            }
            set
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<XCPChecksumCalculationType> @delegate =
                        (STAInvoker.STACallWrapperVoid<XCPChecksumCalculationType>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapperVoid<XCPChecksumCalculationType>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.set_Algorithm");
                    m_STAInvoker.Call(@delegate, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // check, if changes are allowed
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // The check blocks a change only when the AppDomain holds a two-element array
                    // whose first element is the boolean false.
                    if (data != null && data.Length == 2 && data[0] is bool &&
                        (bool)data[0] == false)
                    {
                        // if not, throw the exception with the notification comment
                        string comment = data[1] as string;
                        // If no message string is present, the change goes ahead even though
                        // changes are marked as not allowed.
                        if (comment != null)
                        {
                            throw new InvalidOperationException(comment);
                        }
                    }
                    // Runs the public setter with its own state check and PropertyChanged
                    // notification inside the automation scope.
                    this.Algorithm = value;
                }

                return;
            }
        }

        /// <summary>
        /// COM entry point for the DLL path; it follows the same marshalling, permission check and
        /// automation scope as Algorithm.
        /// </summary>
        string IPmXCPChecksumCalculation.ChecksumDLLFullPath
        {
            get
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name string must track the explicit accessor name for
                    // ChecksumDLLFullPath.
                    STAInvoker.STACallWrapper<string> @delegate =
                        (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapper<string>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.get_ChecksumDLLFullPath");
                    return m_STAInvoker.Call(@delegate);
                }

                string val;
                using (new AutomationFlag(true))
                {
                    // Reads the device property on the STA thread inside the automation scope.
                    val = this.ChecksumDLLFullPath;
                }
                return val;
            }
            set
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> @delegate =
                        (STAInvoker.STACallWrapperVoid<string>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapperVoid<string>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.set_ChecksumDLLFullPath");
                    m_STAInvoker.Call(@delegate, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // check, if changes are allowed
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same rule as the other setters: the block needs a false boolean flag and a
                    // message string.
                    if (data != null && data.Length == 2 && data[0] is bool &&
                        (bool)data[0] == false)
                    {
                        // if not, throw the exception with the notification comment
                        string comment = data[1] as string;
                        if (comment != null)
                        {
                            throw new InvalidOperationException(comment);
                        }
                    }
                    // Inside this scope, a path the device rejects or normalizes raises an
                    // exception from the public setter.
                    this.ChecksumDLLFullPath = value;
                }

                return;
            }
        }

        /// <summary>
        /// COM entry point for the maximum block size, with the same structure as the other
        /// interface properties.
        /// </summary>
        int IPmXCPChecksumCalculation.MAX_BLOCK_SIZE
        {
            get
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name string must match the explicit accessor name for MAX_BLOCK_SIZE.
                    STAInvoker.STACallWrapper<int> @delegate =
                        (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapper<int>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.get_MAX_BLOCK_SIZE");
                    return m_STAInvoker.Call(@delegate);
                }

                int val;
                using (new AutomationFlag(true))
                {
                    // The public getter throws if the device property does not hold an int.
                    val = this.MAX_BLOCK_SIZE;
                }
                return val;
            }
            set
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> @delegate =
                        (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapperVoid<int>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.set_MAX_BLOCK_SIZE");
                    m_STAInvoker.Call(@delegate, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // check, if changes are allowed
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Only a false flag paired with a message string stops the change.
                    if (data != null && data.Length == 2 && data[0] is bool &&
                        (bool)data[0] == false)
                    {
                        // if not, throw the exception with the notification comment
                        string comment = data[1] as string;
                        if (comment != null)
                        {
                            throw new InvalidOperationException(comment);
                        }
                    }
                    // The device's verification of the size and the state check both run in the
                    // public setter.
                    this.MAX_BLOCK_SIZE = value;
                }

                return;
            }
        }

        /// <summary>
        /// COM entry point for the on/off switch; it forwards to UseChecksumCalculation, which
        /// saves and restores the remembered algorithm.
        /// </summary>
        bool IPmXCPChecksumCalculation.UseChecksumCalculation
        {
            get
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name string must match the explicit accessor name for
                    // UseChecksumCalculation.
                    STAInvoker.STACallWrapper<bool> @delegate =
                        (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapper<bool>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.get_UseChecksumCalculation");
                    return m_STAInvoker.Call(@delegate);
                }

                bool val;
                using (new AutomationFlag(true))
                {
                    // True for any stored algorithm string other than "disabled".
                    val = this.UseChecksumCalculation;
                }
                return val;
            }
            set
            {
                // support COM (STA)
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> @delegate =
                        (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(
                            typeof(STAInvoker.STACallWrapperVoid<bool>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPChecksumCalculation.set_UseChecksumCalculation");
                    m_STAInvoker.Call(@delegate, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // check, if changes are allowed
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // The same AppDomain permission rule as the other interface setters.
                    if (data != null && data.Length == 2 && data[0] is bool &&
                        (bool)data[0] == false)
                    {
                        // if not, throw the exception with the notification comment
                        string comment = data[1] as string;
                        if (comment != null)
                        {
                            throw new InvalidOperationException(comment);
                        }
                    }
                    // Disabling here remembers the current algorithm; enabling restores the
                    // remembered algorithm only if checksums are currently disabled.
                    this.UseChecksumCalculation = value;
                }
                return;

            }
        }
        #endregion
    }
}
