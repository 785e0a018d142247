/*
 * Exposes device-wide settings as properties for a property grid and for automation, each getter
 * and setter reading or writing one named platform property through the device extension given to
 * the constructor. Values are converted between the automation enums or bools and the device's own
 * enums or 0/1 integers, and enum choices are checked against the device's selectable list in
 * IsSelectableCmd before writing. Most accessors catch every exception and rethrow it only when
 * the device extension reports IsAutomated; otherwise they return a default or do nothing.
 * Successful setters raise PropertyChanged under AutomationFlag.IsAutomated, and read-only flags
 * derived from connection state gate editing through DependencyInvokeBinding attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common;
using torneTec.PlatformObjects.RDV.Resources;
using Implementation = torneTec.PlatformObjects;
using Automation = torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.DataTypes;

namespace torneTec.PlatformObjects
{
    using torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums;
    using torneTec.Common.Automation;
    using torneTec.PlatformManagement.Foundation;

    /// <summary>
    /// Implements general PlatformManagement settings that are common for all devices.
    /// </summary>
    public abstract class GeneralSettingsBase : IRestrictEnumeration, INotifyPropertyChanged
    {
        #region private members
        /// <summary>
        /// Resource assembly and resource namespace passed to every Localizable attribute below, so
        /// display names, categories and descriptions are looked up by key in that resource set.
        /// </summary>
        private const string IDS_RESOURCES_ASSEMBLY="torneTec.PlatformBase";
        private const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";
        /// <summary>
        /// Device extension supplied once by the constructor; every property reads and writes
        /// through it. Setters call CheckDeviceStateDisconnected on this field directly, and all
        /// other calls go through the DeviceExtension property.
        /// </summary>
        private DeviceExtensionBase m_device;
        #endregion

        #region Implementation constructor
        /// <summary>
        /// Implementation constructor.
        /// </summary>
        /// <param name="device">Device Extension</param>
        public GeneralSettingsBase(DeviceExtensionBase device)
        {
            // take instance of already created device extension
            m_device = device;
            // A null device is rejected at construction with a COMException, so this private field
            // is only ever assigned a non-null reference.
            if (m_device == null)
            {
                // The message is the creation-failed resource formatted with a fixed object name
                // as its single argument.
                throw (new COMException(String.Format(RDVResources.IDS_CREATION_FAILED, "RealtimeApplication")));
            }
        }
        #endregion

        /// <summary>
        /// Returns device extension
        /// </summary>
        [Browsable(false)]
        protected DeviceExtensionBase DeviceExtension
        {
            // Guards every access to the stored device: with no device it throws
            // NullReferenceException carrying the no-platform resource message instead of
            // returning null.
            get
            {
                // check consistency
                if (m_device == null) 
                {
                    throw new NullReferenceException(CommonResources.IDS_NO_PLATFORM_EXCEPTION);
                }
                return m_device;
            }
        }

        /// <summary>
        /// Returns the connection state of device extension
        /// </summary>
        [Browsable(false)]
        public Automation.ConnectionState ConnectionState
        { 
           // Falls back to Connected: any exception while reading the device state is swallowed
           // and the initial value is returned. Callers such as MeasurementServiceCmbEnabled,
           // ControlMeasurementsOnline and ControlResumeOnlineCalibrationBehavior therefore treat
           // an unreadable state as connected.
           get 
           {
               Automation.ConnectionState connectionState = Automation.ConnectionState.Connected; // Connected is the default value
               // A failure here can come from the DeviceExtension guard or from the device's own
               // ConnectionState getter; both are handled by the same empty catch.
               try
               {
                    // return the current device connection state.
                    connectionState = DeviceExtension.ConnectionState;
               }
               catch (Exception)
               {
                    // do nothing
               }
               // Returns either the value read from the device or the Connected default set above.
               return connectionState;
           }
        }

        /// <summary>
        /// Propertychanged evethandler
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Updates the propertygird with current property values
        /// </summary>
        /// <param name="propertyName">Property to be updated</param>
        public void UpdateGridProperty(string propertyName)
        {

            // With no subscribers the field is null and nothing is raised. The name passed in must
            // be the public property name, because the grid uses it to decide which row to
            // refresh.
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); // updates the PropertyGrid
            }

        }

        #region IGeneralSettings
        /// <summary>
        /// Gets or sets the online calibration behavior that is used during measurement is resumed.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [HelpID(50344006)]
        [DependencyInvokeBinding("ControlResumeOnlineCalibrationBehavior", true)]    
        [SortOrder(-10500)]
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [LocalizableDescription("IDS_DESCRIPTION_RESUME_ONLINE_CALIBRATION_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        public virtual Automation.OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior
        {
            // Reads the device property "AutomaticReconnectBehaviour" and casts its integer
            // straight to the automation enum, without going through a Translate overload. Any
            // failure ends in the catch below, and the method then returns NoCommandActive unless
            // the device extension is automated.
            [DebuggerStepThrough()]
            get 
            {
                // Filled by GetDevicePropertyValue through its out parameter and only trusted
                // after the checks that follow.
                object oPropertyValue;
                // Holds the success flag of the device read. A false result makes the code fall
                // through to the COMException even when a value was returned.
                bool bResult = false;
                // The try covers the device read and the cast, so an InvalidCastException from a
                // value that is not a boxed int takes the same path as a failed read.
                try 
                {
                    // gets the predefind behaviour from device.
                    bResult=DeviceExtension.GetDevicePropertyValue("AutomaticReconnectBehaviour", out oPropertyValue);
                    // Both a non-null value and a successful read are required; either one missing
                    // skips the return and reaches the COMException below.
                    if (oPropertyValue != null)
                    {
                        if (bResult)
                        {
                            // Unboxes to int first, which needs the device to return a boxed int,
                            // then reinterprets that number as the automation enum.
                            return (Automation.OnlineCalibrationBehavior)(int)oPropertyValue; 
                        }
                    }
                    // Raised on purpose so that the missing property goes through the same catch
                    // as real failures.
                    throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller. Interactively it is
                    // dropped and the NoCommandActive default is shown instead.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
                // Reached only after a swallowed exception in non-automated use.
                return Automation.OnlineCalibrationBehavior.NoCommandActive;
            }
            // Order matters: state check, translation, list check, write, notification. An
            // exception at any step skips every later step, including the write.
            [DebuggerStepThrough()]
            set 
            {
                // Success flag of the device write, tested right after the write.
                bool bResult = false;
                // Every exception raised below, including the ArgumentException for an unlisted
                // value, is caught at the end of this setter and rethrown only under automation.
                try
                {
                    // Runs before anything is translated or written; an exception from it is
                    // handled by the catch at the end of this setter.
                    m_device.CheckDeviceStateDisconnected();
                    // translate to Platformbase type
                    object nValue= Translate(value);
                    // check if the value is selectable
                    if (IsSelectableCmd("AutomaticReconnectBehaviour", value))
                    {
                        // set the predefind calibration behaviour to device
                        bResult = DeviceExtension.SetDevicePropertyValue("AutomaticReconnectBehaviour", nValue);                  
                        // A rejected write becomes a COMException with the write-error message,
                        // which goes through the same automation-dependent catch.
                        if (!bResult)
                        { 
                            throw (new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR));
                        }
                        // update propertygrid for automation
                        if (AutomationFlag.IsAutomated)
                        {
                            // Notification is controlled by AutomationFlag.IsAutomated, while the
                            // catch blocks test DeviceExtension.IsAutomated; the two flags are
                            // read separately.
                            UpdateGridProperty("ResumeOnlineCalibrationBehavior");
                        }
                        
                    }
                    else
                    {
                        // The value is not in the device's selectable list. Outside automation
                        // this exception is swallowed, so an unlisted choice leaves the device
                        // unchanged without any visible error.
                        throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE));  
                    }
                }
                catch (Exception exc)
                {
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the automatic reconnect behavior of the device.
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]    
        [Browsable(false)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [HelpID(50344007)]
        [SortOrder(-10400)]
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_AUTOMATIC_RECONNECT_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_AUTOMATIC_RECONNECT_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        public virtual  Automation.AutomaticReconnectBehavior AutomaticReconnectBehavior
        {
            // Reads "AutomaticReconnectConcept" and maps it to the automation enum. None, Prepared
            // and PreparedAndNotAvailable all come back as NotAvailable, and so does any swallowed
            // failure.
            [DebuggerStepThrough()]
            get 
            {
                // A value that is not one of the five handled device members makes Translate throw
                // ArgumentException, which is handled here like a failed read.
                try
                {
                    object oPropertyValue;
                    // The success flag is the only check; a value of the wrong type fails in the
                    // cast below and lands in the catch.
                    bool bResult = DeviceExtension.GetDevicePropertyValue("AutomaticReconnectConcept", out oPropertyValue);
                    if (bResult)
                    {
                        // The raw value must unbox to DeviceAutomaticReconnectConcept before the
                        // device-to-automation Translate overload is applied.
                        return Translate((DeviceAutomaticReconnectConcept)oPropertyValue);

                    }
                    // Raised on purpose so that an unavailable property goes through the same
                    // catch as real failures.
                    throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; interactively the
                    // NotAvailable default below is returned.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }

                }
                // Reached only after a swallowed exception. ControlResumeOnlineCalibrationBehavior
                // then reads NotAvailable and becomes false.
                return Automation.AutomaticReconnectBehavior.NotAvailable;
            }
            // Same sequence as the other enum setters: state check, translation, list check,
            // write, notification.
            [DebuggerStepThrough()]
            set 
            { 
                // Success flag of the device write, tested after the write.
                bool bResult = false;
                try
                {
                    // Runs first, before any translation or write; an exception from it is handled
                    // by the catch at the end of this setter.
                    m_device.CheckDeviceStateDisconnected();
                    // Translation happens before the list check, because the device's selectable
                    // list holds device concept values. For example, NotAvailable becomes
                    // PreparedAndNotAvailable, and that is the value looked up and written.
                    DeviceAutomaticReconnectConcept automode= Translate(value);
                    // The device receives the concept as a boxed int rather than as the enum.
                    object nValue = (int)automode;
                    // An unlisted concept skips the write and throws ArgumentException in the else
                    // branch.
                    if (IsSelectableCmd("AutomaticReconnectConcept", automode))
                    {
                        bResult = DeviceExtension.SetDevicePropertyValue("AutomaticReconnectConcept", nValue);
                        // A false write result becomes a COMException and follows the
                        // automation-dependent catch.
                        if (!bResult)
                        {
                            // The error message here is the property-not-available resource.
                            throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                        }
                        // update propertygrid for automation
                        if (AutomationFlag.IsAutomated)
                        {
                            // The notification uses the public property name so that the grid
                            // refreshes the right row.
                            UpdateGridProperty("AutomaticReconnectBehavior");
                        }
                        
                    }
                    else
                    {
                        // Raised when the translated concept is not in the device's list;
                        // swallowed outside automation.
                        throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE));  
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and leaves the device unchanged.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether status information is displayed.
        /// </summary>
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]    
        [LocalizableDescription("IDS_DESCRIPTION_DISPLAY_STATUS_INFORMATION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [HelpID(50344008)]    
        [SortOrder(-10300)]
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_STATUS_INFORMATION", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        public virtual bool DisplayStatusInformation
        {
            // Maps the device's integer "EnableVerificationMsg" to a bool. Only 1 gives true, so a
            // stored 0 or 2 both read as false.
            [DebuggerStepThrough()]
            get 
            {
                // The default is true, and it is what the caller gets whenever the read fails
                // outside automation.
                bool bDisplayStatusInformation = true; // Default value.
                try
                {
                    object oValue;
                    // gets the current value from device.
                    bool result = DeviceExtension.GetDevicePropertyValue("EnableVerificationMsg",out oValue);
                    if (result)
                    {
                        // Worked example: a device value of 1 yields true, and 0 yields false.
                        bDisplayStatusInformation = ((int)oValue == 1) ? true : false;
                    }
                    else
                    {
                        // Raised on purpose so that a failed read goes through the same catch as
                        // real failures.
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; interactively the true
                    // default is returned.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
                // Returns either the mapped device value or the true default.
                return bDisplayStatusInformation;
            }
            // The state check must pass before the converted value is written.
            [DebuggerStepThrough()]
            set 
            {
                // Any exception below, including a rejected write, is handled by the catch at the
                // end of this setter.
                try
                {
                    // Runs before the conversion and the write; an exception from it skips both.
                    m_device.CheckDeviceStateDisconnected();
                    // The bool is stored as an integer: true becomes 1 and false becomes 0,
                    // matching the getter's test for 1.
                    int enable = (value) ? 1 : 0;
                    object oValue = enable;
                    // The device receives the boxed integer.
                    bool result = DeviceExtension.SetDevicePropertyValue("EnableVerificationMsg",  oValue);
                    // A false result turns into a COMException and follows the
                    // automation-dependent catch.
                    if (!result)
                    {
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the same name as the public property.
                        UpdateGridProperty("DisplayStatusInformation");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
            
        }


        /// <summary>
        /// Gets or sets the online calibration behavior that is used when measurement is started.
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10200)]
        [HelpID(50344009)]   
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]   
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_START_ONLINE_CALIBRATION_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_START_ONLINE_CALIBRATION_BEHAVIOUR", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        public virtual Automation.OnlineCalibrationBehavior StartOnlineCalibrationBehavior
        {
            // Reads "PredefinedBehavior". When the device concept is ControlAutoLeaveWorkspace,
            // the stored workspace commands are shown under their control variants:
            // EnterCalibrationWS reads as ControlAndEnterWorkspace, and LeaveCalibrationWS reads
            // as StopControlAndLeaveWorkspace.
            [DebuggerStepThrough()]
            get
            {
                // NoCommandActive is returned when the read reports failure or when an exception
                // is swallowed.
                Automation.OnlineCalibrationBehavior onlineCalCmd=Automation.OnlineCalibrationBehavior.NoCommandActive;
                try
                {
                    // Receives the raw device value, which is expected to unbox to int.
                    object oValue;
                    // The remapping below runs only when this read succeeded.
                    bool isValue = DeviceExtension.GetDevicePropertyValue("PredefinedBehavior", out oValue);
                    // On a failed read the code skips the remapping and the cast and leaves
                    // NoCommandActive in place.
                    if (isValue)
                    {
                        bool stVal = false;
                        object propertyValue;
                        // Added for "ControlAutoLeaveWorkspace" to control the disaplyed entries in PropertyGrid
                        stVal=DeviceExtension.GetDevicePropertyValue("DeviceApplicationConcept", out propertyValue);
                        // If the concept cannot be read, or is any other concept, the device value
                        // is returned unchanged.
                        if (stVal && (DeviceCalibrationConcepts.ControlAutoLeaveWorkspace == (DeviceCalibrationConcepts)propertyValue))
                        {
                            // The device value must be a boxed int for this unboxing to succeed.
                            int iActiveCmd = (int)oValue;
                            // Only the two workspace commands are swapped; every other stored
                            // command passes through as is.
                            switch (iActiveCmd)
                            {
                                case (int)Automation.OnlineCalibrationBehavior.EnterCalibrationWS:
                                    oValue = Automation.OnlineCalibrationBehavior.ControlAndEnterWorkspace;
                                    break;
                                case (int)Automation.OnlineCalibrationBehavior.LeaveCalibrationWS:
                                    oValue = Automation.OnlineCalibrationBehavior.StopControlAndLeaveWorkspace;
                                    break;
                                default:
                                    oValue = oValue;
                                    break;
                            }

                        }

                        // Works both for a boxed int and for the boxed enum set in the switch,
                        // because the enum's underlying type is int.
                        onlineCalCmd = (Automation.OnlineCalibrationBehavior)oValue;
                        return onlineCalCmd;
                    }
                    // Unlike most getters, a read that merely reports failure throws nothing here,
                    // so even automated callers get NoCommandActive.
                    onlineCalCmd= Automation.OnlineCalibrationBehavior.NoCommandActive;
                }
                catch (Exception exc)
                {
                    // Only real exceptions, such as a failed cast, reach this check and are
                    // rethrown under automation.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                } 
                // Returns the NoCommandActive default after a swallowed exception or a failed
                // read.
                return onlineCalCmd;
            }
            // This setter mirrors the getter: it checks the value against the device list,
            // converts the control variants back to the stored workspace commands, writes, and
            // then notifies.
            [DebuggerStepThrough()]
            set
            {
                // Any exception below is handled by the catch at the end of this setter.
                try
                {
                    // Runs first, before any conversion or write; an exception from it skips both.
                    m_device.CheckDeviceStateDisconnected();
                    // The command is written as a boxed int, not as the automation enum.
                    object nValue = (int)value;
                    bool test;
                    // check if the value is selectable
                    if (IsSelectableCmd("PredefinedBehavior", value))
                    {
                        // Result of reading the calibration concept; the conversion below runs
                        // only when this read succeeds.
                        bool stVal = false;
                        object propertyValue;
                        // Added for "ControlAutoLeaveWorkspace" to control the disaplyed entries in PropertyGrid
                        stVal = DeviceExtension.GetDevicePropertyValue("DeviceApplicationConcept", out propertyValue);
                        // Worked example: with concept ControlAutoLeaveWorkspace,
                        // ControlAndEnterWorkspace is written as EnterCalibrationWS, and the
                        // getter maps it back to ControlAndEnterWorkspace.
                        if (stVal && (DeviceCalibrationConcepts.ControlAutoLeaveWorkspace == (DeviceCalibrationConcepts)propertyValue))
                        {
                            // Only the two control variants are converted; other commands keep
                            // their number.
                            switch ((int)nValue)
                            {
                                case (int)Automation.OnlineCalibrationBehavior.ControlAndEnterWorkspace:
                                    nValue = (int)Automation.OnlineCalibrationBehavior.EnterCalibrationWS;
                                    break;
                                case (int)Automation.OnlineCalibrationBehavior.StopControlAndLeaveWorkspace:
                                    nValue = (int)Automation.OnlineCalibrationBehavior.LeaveCalibrationWS;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // set the predefind calibration behaviour to device
                        test = DeviceExtension.SetDevicePropertyValue("PredefinedBehavior", nValue);
                        // update propertygrid for automation
                        if (AutomationFlag.IsAutomated)
                        {
                            // Refreshes the grid row for the public property name.
                            UpdateGridProperty("StartOnlineCalibrationBehavior");
                        }
                    }
                    else
                    {
                        // Raised when the command, after conversion, is not in the device's list
                        // for "PredefinedBehavior"; swallowed outside automation.
                        throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE));
                    }            
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to verify the content of the application pages before the application is started.
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_VERIFY_PAGE_CONSISTANCY", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_VERIFY_PAGE_CONSISTANCY", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(-10800)]
        [HelpID(50344010)]
        public virtual bool VerifyPageConsistency
        {
            // This getter has no try block, so any exception from the device read reaches the
            // caller whether or not the device extension is automated.
            [DebuggerStepThrough()]
            get
            {
                // "EnableSecondCRC" is read as an integer. Zero means false and any other value
                // means true, so a stored 2 also reads as true.
                int pageCheck = (int)DeviceExtension.GetPropertyValueFromDeviceProperty("EnableSecondCRC");
                // The integer-to-bool mapping matches the 0/1 written by the setter.
                return (pageCheck == 0) ? false : true;
            }
            // Unlike the bool setters above, this one writes through
            // SetPropertyValueToDeviceProperties, which returns nothing that is checked here.
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check or the write are handled by the catch at the end
                // of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // false is written as 0 and true as 1.
                    object shadow = (bool)value == false ? 0 : 1;
                    // The boxed integer is written to "EnableSecondCRC".
                    DeviceExtension.SetPropertyValueToDeviceProperties("EnableSecondCRC", shadow);
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("VerifyPageConsistency");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Specifies whether to display the message box that is used to confirm an automatic page switch.
        /// </summary>
        [SortOrder(-10900)]
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CONFIRM_AUTO_PAGE_SWITCH", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_CONFIRM_AUTO_PAGE_SWITCH", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
       
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [HelpID(50344011)]
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]
        public virtual bool  ConfirmAutomaticPageSwitch
        {
            // This getter has no try block, so device failures reach the caller directly. Only the
            // Enabled value gives true; every other stored value reads as false.
            [DebuggerStepThrough()]
            get
            {
                // The raw value must unbox to AutomaticPageSwitchValue.
                AutomaticPageSwitchValue confirmAutoPageSwitch = (AutomaticPageSwitchValue)DeviceExtension.GetPropertyValueFromDeviceProperty("AllowAutomaticPageSwitch");
                // Compares against Enabled; Disabled and any other member both give false.
                return (AutomaticPageSwitchValue.Enabled == confirmAutoPageSwitch) ? true : false;
            }
            // The bool is written as an AutomaticPageSwitchValue member rather than as an integer.
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check or the write are handled by the catch at the end
                // of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // true is written as Enabled and false as Disabled, boxed as the enum.
                    object confirm = (bool)value == true ? AutomaticPageSwitchValue.Enabled : AutomaticPageSwitchValue.Disabled;
                    // The boxed enum is written to "AllowAutomaticPageSwitch".
                    DeviceExtension.SetPropertyValueToDeviceProperties("AllowAutomaticPageSwitch", confirm);
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("ConfirmAutomaticPageSwitch");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the page that user interface displays if a call to LoadApplication is executed 
        /// and at least one calibration page is currently active.
        /// </summary>
        [Browsable(false)]
        [SortOrder(-10700)]
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]        
        [LocalizableDescription("IDS_DESCRIPTION_INITIAL_PAGE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_INITIAL_PAGE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344012)]    
        public virtual Automation.InitialPageType InitialPage
        {
            // This getter has no try block. A device failure, or a stored value outside the four
            // known members, reaches the caller as an exception.
            [DebuggerStepThrough()]
            get
            {
                // The initial value is overwritten by every non-throwing branch of the switch
                // below.
                Automation.InitialPageType initPage=Automation.InitialPageType.All;
                // The raw value must unbox to SetActivePageBehaviour.
                SetActivePageBehaviour switchBehav = (SetActivePageBehaviour)DeviceExtension.GetPropertyValueFromDeviceProperty("SetActivePageBehaviour");
                // Switches on the integer value so that every member is matched by number.
                switch ((int)switchBehav)
                {
                    // Global on the device is shown as All.
                    case (int)SetActivePageBehaviour.Global:
                        initPage = Automation.InitialPageType.All;
                        break;
                    // GroupSpecific keeps its meaning on both sides.
                    case (int)SetActivePageBehaviour.GroupSpecific:
                        initPage = Automation.InitialPageType.GroupSpecific;
                        break;
                    // EcuSpecific keeps its meaning on both sides.
                    case (int)SetActivePageBehaviour.EcuSpecific:
                        initPage = Automation.InitialPageType.EcuSpecific;
                        break;
                    // None keeps its meaning on both sides.
                    case (int)SetActivePageBehaviour.None:
                        initPage = Automation.InitialPageType.None;
                        break;
                    default:
                        // Any other stored number is reported as an invalid internal value.
                        throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
               }
                // Returns the automation value chosen in the switch.
                return initPage;
            }
            // Maps the automation page type back to the device behaviour before writing.
            [DebuggerStepThrough()]
            set
            {
                // Replaced by the mapped value in every case that does not throw.
                object initPageValue = 0;
                // Exceptions from the state check, the mapping or the write are handled by the
                // catch at the end of this setter.
                try
                {
                    // Runs before the mapping and the write; an exception from it skips both.
                    m_device.CheckDeviceStateDisconnected();
                    // Switches on the integer value of the automation enum.
                    switch ((int)value)
                    {
                        // All is written as the boxed enum member Global, while the other cases
                        // box its integer.
                        case (int)Automation.InitialPageType.All:
                            initPageValue = SetActivePageBehaviour.Global;
                            break;
                        // EcuSpecific is written as its integer value.
                        case (int)Automation.InitialPageType.EcuSpecific:
                            initPageValue = (int)SetActivePageBehaviour.EcuSpecific;
                            break;
                        // GroupSpecific is written as its integer value.
                        case (int)Automation.InitialPageType.GroupSpecific:
                            initPageValue = (int)SetActivePageBehaviour.GroupSpecific;
                            break;
                        // None is written as its integer value.
                        case (int)Automation.InitialPageType.None:
                            initPageValue = (int)SetActivePageBehaviour.None;
                            break;
                        default:
                            // An out-of-range value skips the write; the exception is swallowed
                            // outside automation.
                            throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE));  
                    }
                    // Writes the mapped behaviour to "SetActivePageBehaviour".
                    DeviceExtension.SetPropertyValueToDeviceProperties("SetActivePageBehaviour", initPageValue);
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("InitialPage");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if there are written variables from MAPort or from another application that overlap.
        /// </summary>
        [LocalizableDescription("IDS_DESCRIPTION__CROSS_READ", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]    
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CROSS_READ", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10600)]
        [HelpID(50344013)]    
        public virtual bool CrossRead
        {
            // This getter has no try block, so device failures reach the caller.
            // "CrossReadEnabled" is read as an integer, and any non-zero value reads as true.
            [DebuggerStepThrough()]
            get
            {
                // The raw value must unbox to int.
                int shadow = (int)DeviceExtension.GetPropertyValueFromDeviceProperty("CrossReadEnabled");
                // Zero means false and any other value means true.
                return (shadow == 0) ? false : true;
            }
            // Writes 0 or 1 through SetPropertyValueToDeviceProperties, whose outcome is not
            // checked here.
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check or the write are handled by the catch at the end
                // of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // false is written as 0 and true as 1.
                    object shadow = (bool)value == false ? 0 : 1;
                    // The boxed integer is written to "CrossReadEnabled".
                    DeviceExtension.SetPropertyValueToDeviceProperties("CrossReadEnabled", shadow);
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("CrossRead");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether observer support is activated by the application.
        /// </summary>
        [LocalizableDescription("IDS_DESCRIPTION_OBSERVER_ENABLED", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_OBSERVER_ENABLED", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344014)]
        [DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Connected)]
        [SortOrder(-10950)]
        public virtual bool EnableVariableObserver
        {
            // Unlike the integer flags above, the device stores this setting as a boxed bool.
            // ControlMeasurementsOnline also reads it, so a failure here affects that flag.
            [DebuggerStepThrough()]
            get
            {
                // False is the result whenever the value cannot be read outside automation.
                bool result = false;
                try
                {
                    object propertyValue;
                    // Both the success flag and a non-null value are required before the cast.
                    bool stVal = DeviceExtension.GetDevicePropertyValue("EnableVariableObserver", out propertyValue);
                    // The null test comes first, so a missing value reaches the COMException
                    // instead of failing in the cast.
                    if (propertyValue != null && (stVal != false))
                    {
                        // The value must be a boxed bool; anything else throws
                        // InvalidCastException, which is caught below.
                        result = (bool)propertyValue;
                    }
                    else
                    {
                        // Raised on purpose so that an unavailable property goes through the same
                        // catch as real failures.
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }

                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                    // Outside automation the result is reset to false, so
                    // ControlMeasurementsOnline also becomes false.
                    result = false;

                }
                // Returns the bool read from the device or the false default.
                return result;
            }
            // Writes the bool unchanged, boxed, to "EnableVariableObserver".
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check, the write or a false write result are handled
                // by the catch at the end of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // No 0/1 conversion is done here, because the device stores this setting as a
                    // bool.
                    object actualValue = value;
                    // The success flag is tested right after the write.
                    bool result = DeviceExtension.SetDevicePropertyValue("EnableVariableObserver", actualValue);
                    // A rejected write becomes a COMException.
                    if (!result)
                    {
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("EnableVariableObserver");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the application supports measurement mode and provides methods
        /// to browse through measurement variables.
        /// </summary>
        [DependencyInvokeBinding("ControlMeasurementsOnline", true)]    
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_OBSERVE_MEASUREMENTS_ONLINE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_OBSERVE_MEASUREMENTS_ONLINE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [SortOrder(-10960)]
        [HelpID(50344015)]
        public virtual bool EnableObserveMeasurementsOnline
        {
            // Same pattern as EnableVariableObserver, but for the device property
            // "ObserveMeasurementsOnline". Editing is gated by ControlMeasurementsOnline through
            // the DependencyInvokeBinding attribute.
            [DebuggerStepThrough()]
            get
            {
                // False is the result whenever the value cannot be read outside automation.
                bool result = false;
                try
                {
                    object propertyValue;
                    // Both the success flag and a non-null value are required before the cast.
                    bool stVal = DeviceExtension.GetDevicePropertyValue("ObserveMeasurementsOnline", out propertyValue);
                    // The null test comes first, so a missing value reaches the COMException
                    // instead of failing in the cast.
                    if (propertyValue != null && (stVal != false))
                    {
                        // The value must be a boxed bool; anything else throws
                        // InvalidCastException, which is caught below.
                        result = (bool)propertyValue;
                    }
                    else
                    {
                        // Raised on purpose so that an unavailable property goes through the same
                        // catch as real failures.
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }

                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                    // Outside automation the result is reset to false.
                    result = false;

                }
                // Returns the bool read from the device or the false default.
                return result;
            }
            // Writes the bool unchanged, boxed, to "ObserveMeasurementsOnline".
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check, the write or a false write result are handled
                // by the catch at the end of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // No 0/1 conversion is done here, because the device stores this setting as a
                    // bool.
                    object actualValue = value;
                    // The success flag is tested right after the write.
                    bool result = DeviceExtension.SetDevicePropertyValue("ObserveMeasurementsOnline", actualValue);
                    // A rejected write becomes a COMException.
                    if (!result)
                    {
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("EnableObserveMeasurementsOnline");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the predefined service which is used by the applications for DSDAQ access.
        /// </summary>
        [HelpID(50344074)]
        [LocalizableDescription("IDS_DESCRIPTION_MEASUREMENT_SERVICE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MEASUREMENT_SERVICE", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("MeasurementServiceCmbEnabled", true)]
        [SortOrder(-10550)]
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableCategory("IDS_CATEGORY_GENERAL_SETTINGS", IDS_RESOURCES_NAMESPACE_COMMON, IDS_RESOURCES_ASSEMBLY, -10000)]
        [Browsable(false)]
        public virtual DsDaqAccessService MeasurementService
        {
            // The device value is cast directly to the nested DsDaqAccessService enum. This
            // getter's catch rethrows unconditionally, so a failed read reaches every caller,
            // interactive or automated.
            [DebuggerStepThrough()]
            get
            {
                object oValue;
                // ClibAccess is returned only if the read succeeds and the code still reaches the
                // return; every failure path throws.
                DsDaqAccessService result = DsDaqAccessService.ClibAccess;
                try
                {
                    // Both the success flag and a non-null value are required before the cast.
                    bool stVal = DeviceExtension.GetDevicePropertyValue("MeasurementService", out oValue);
                    // The null test comes first, so a missing value reaches the COMException
                    // instead of failing in the cast.
                    if (oValue != null && (stVal != false))
                    {
                        // The value must unbox to DsDaqAccessService, which is an int-based enum.
                        result = (DsDaqAccessService)oValue;
                    }
                    else
                    {
                        // Raised on purpose when the property is unavailable.
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                }
                catch (Exception exc)
                {
                    // There is no IsAutomated test here, so the exception always propagates.
                    throw (exc);
                }
                // Returns the service read from the device.
                return result;

            }
            // The service is written as the boxed enum value.
            [DebuggerStepThrough()]
            set
            {
                // Exceptions from the state check, the write or a false write result are handled
                // by the catch at the end of this setter.
                try
                {
                    // Runs before the write; an exception from it skips the write.
                    m_device.CheckDeviceStateDisconnected();
                    // The enum is written without converting it to an integer first.
                    object oValue = value;
                    // The success flag is tested right after the write.
                    bool result = DeviceExtension.SetDevicePropertyValue("MeasurementService", oValue);
                    // A rejected write becomes a COMException.
                    if (!result)
                    {
                        throw (new COMException(RDVResources.IDS_PROPERTY_NOT_AVAILABLE));
                    }
                    // update propertygrid for automation
                    if (AutomationFlag.IsAutomated)
                    {
                        // Refreshes the grid row under the public property name.
                        UpdateGridProperty("MeasurementService");
                    }
                }
                catch (Exception exc)
                {
                    // Under automation the exception reaches the caller; otherwise the setter
                    // returns and the device keeps its old value.
                    if (DeviceExtension.IsAutomated)
                    {
                        throw (exc);
                    }
                }
            }
        }

        /// <summary>
        /// Specified whether the control is enabled.
        /// </summary>
        [Browsable(false)]
        public bool MeasurementServiceCmbEnabled
        {
            // Enables the measurement-service choice only when the device offers at least two
            // services and the connection reads as Connected. For example, a list of {0} gives
            // false, while {0, 1} while connected gives true.
            [DebuggerStepThrough()]
            get
            {
                // Stays false when the device does not implement IDeviceProperties or returns no
                // list.
                bool isCmbEnabled = false;
                // Stays null when the visualisation query is skipped, which leads to cmds being
                // null below.
                object orgCmds=null;
                // The selectable list is only available from devices that implement
                // IDeviceProperties.
                IDeviceProperties propertyVisualisation = DeviceExtension.Device as IDeviceProperties;
                if(propertyVisualisation !=null)
                {
                    // Asks for the selectable-list usage of "MeasurementService", the same list
                    // IsSelectableCmd searches.
                    propertyVisualisation.GetPropertyVisualisation("MeasurementService", (int)StdPropertyUsage.StdPropertyUsageSelectableList, out orgCmds);
                }
                // Casting a null object to the interface yields null, which the next test handles.
                ILongs cmds = (ILongs)orgCmds;
                // A single entry leaves nothing to choose, so the combo box stays disabled.
                if (cmds != null && cmds.Count >= 2)
                {
                    isCmbEnabled = true;
                }
                // Because ConnectionState falls back to Connected on error, an unreadable state
                // does not disable the combo box here.
                if (this.ConnectionState == torneTec.PlatformManagement.Automation.ConnectionState.Connected)
                {
                    return isCmbEnabled;
                }
                else
                {
                    // Any state other than Connected disables the combo box whatever the list
                    // holds.
                    return false;
                }
            }
        }

       

        /// <summary>
        /// Read-only flag named by EnableObserveMeasurementsOnline's DependencyInvokeBinding. It is
        /// true only when the observer is enabled and the connection reads as Connected, and it can
        /// throw under automation because it reads EnableVariableObserver.
        /// </summary>
        [Browsable(false)]
        public bool ControlMeasurementsOnline
        {
            [DebuggerStepThrough()]
            get
            {
                // The observer setting is read first; a disconnected state gives false even when
                // the observer is enabled.
                if (EnableVariableObserver && ConnectionState == torneTec.PlatformManagement.Automation.ConnectionState.Connected)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Read-only flag named by ResumeOnlineCalibrationBehavior's DependencyInvokeBinding. It is
        /// true only when the reconnect behaviour is something other than NotAvailable and the
        /// connection reads as Connected.
        /// </summary>
        [Browsable(false)]
        public bool ControlResumeOnlineCalibrationBehavior
        {
            [DebuggerStepThrough()]
            get
            {
                // Reading AutomaticReconnectBehavior queries the device, so a failed read outside
                // automation yields NotAvailable and therefore false.
                return ((Automation.AutomaticReconnectBehavior.NotAvailable != AutomaticReconnectBehavior) &&
                    (ConnectionState == Automation.ConnectionState.Connected ? true : false));
            }

        }
        #endregion

        #region IRestrictEnumeration

        /// <summary>
        /// Returns whether the passed value is a valid enumeration value for the specified interface property
        /// </summary>
        /// <returns>valid enum value</returns>
        public bool IsValidEnumValue(
            string InterfaceProperty,
            System.Type enumType,
            object value) 
        { 
            Automation.OnlineCalibrationBehavior obTemp=(Automation.OnlineCalibrationBehavior)value;
            bool result=false;
            // Dispatches on the public property name to the device property whose selectable list
            // decides validity; the result comes from IsSelectableCmd.
            switch (InterfaceProperty)
            {
                case "ResumeOnlineCalibrationBehavior":
                    // The resume behaviour is validated against the device list of
                    // "AutomaticReconnectBehaviour".
                    result = IsSelectableCmd("AutomaticReconnectBehaviour", value);
                    break;
                case "StartOnlineCalibrationBehavior":
                    // The start behaviour is validated against "PredefinedBehavior";
                    // IsSelectableCmd applies the workspace remapping itself.
                    result = IsSelectableCmd("PredefinedBehavior", value);
                    break;
                case "AutomaticReconnectBehavior":
                    // Translation is needed because the device list holds concept values; for
                    // example, NotAvailable is looked up as PreparedAndNotAvailable.
                    DeviceAutomaticReconnectConcept dummy = Translate((Automation.AutomaticReconnectBehavior)value);
                    result = IsSelectableCmd("AutomaticReconnectConcept", dummy);
                    break;
                case "MeasurementService":
                    // The service value is compared by its integer against the device's list.
                    result = IsSelectableCmd("MeasurementService", value);
                    break;
                default:
                    // Any other property name throws, so every new property that uses
                    // RestrictedEnumUITypeEditor needs a case here.
                    throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
            }
            // True only when the value was found in the device list for the chosen property.
            return result;
        }
        #endregion

        /// <summary>
        /// Returns true when the command's integer is in the device's selectable list for the named
        /// platform property, and false when the device does not implement IDeviceProperties or
        /// returns no list. The command must unbox to int.
        /// </summary>
        private bool IsSelectableCmd(string PlatformPropertyName, object command)
        {
            // Set to true only by a match in the loop below.
            bool result = false;
            // Stays null when the device does not implement IDeviceProperties, which yields false.
            object orgCmds=null;
             
            // The list query is available only from devices that implement IDeviceProperties.
            IDeviceProperties propertyVisualisation = DeviceExtension.Device as IDeviceProperties;
            if (propertyVisualisation != null)
            {
                // Requests the selectable-list usage of the named property from the device.
                propertyVisualisation.GetPropertyVisualisation(PlatformPropertyName, (int)StdPropertyUsage.StdPropertyUsageSelectableList, out orgCmds);
            }
            // Added for "ControlAutoLeaveWorkspace" to control the displayed entries in PropertyGrid
            if ("AutomaticReconnectBehaviour" == PlatformPropertyName || "PredefinedBehavior" == PlatformPropertyName)
            {
                // Result of reading the calibration concept; the remapping runs only when this
                // read succeeds.
                bool stVal = false;
                object propertyValue;
                // The concept is read on every call, so a change on the device affects the next
                // check.
                stVal = DeviceExtension.GetDevicePropertyValue("DeviceApplicationConcept", out propertyValue);
                // Under ControlAutoLeaveWorkspace the list holds the stored workspace commands, so
                // the control variants are converted before the search.
                if (stVal && (DeviceCalibrationConcepts.ControlAutoLeaveWorkspace == (DeviceCalibrationConcepts)propertyValue))
                {
                    // Unboxes the command to int; a boxed enum with int as its underlying type
                    // unboxes this way.
                    switch ((int)command)
                    {
                        // StopControlAndLeaveWorkspace is looked up as LeaveCalibrationWS.
                        case (int)Automation.OnlineCalibrationBehavior.StopControlAndLeaveWorkspace:
                            command = (int)Automation.OnlineCalibrationBehavior.LeaveCalibrationWS;
                            break;
                        // ControlAndEnterWorkspace is looked up as EnterCalibrationWS.
                        case (int)Automation.OnlineCalibrationBehavior.ControlAndEnterWorkspace:
                            command = (int)Automation.OnlineCalibrationBehavior.EnterCalibrationWS;
                            break;
                        default:
                            break;
                    }

                }
            }

            // With no list, the method returns false without comparing anything.
            if (orgCmds != null)
            {

                // The device's list is treated as an ILongs collection.
                ILongs  cmds = (ILongs)orgCmds;
                // Linear search from index 0 up to Count minus 1, stopping at the first match.
                for (int i = 0; i < cmds.Count; i++)
                {
                    // Matches by integer, so enum members of different types with equal numbers
                    // compare as equal.
                    if ((int)command == cmds.Item(i))
                    {
                        result = true;
                        break;
                    }

                }
            }
            // False when the list is missing or when no entry matched.
            return result; 
        }
      
        /// <summary>
        /// Returns whether the passed parameter is supported by ResumeOnlineCalibrationBehavior.
        /// </summary>
        ///<param name="behavior">Indicates the online calibration behavior that is used during measurement is resumed.</param>
        /// <returns>Boolean value to specify whether the passed parameter is supported.</returns>
        public bool SupportsResumeOnlineCalibrationBehavior(Automation.OnlineCalibrationBehavior behavior) 
        {
            // Public query matching IsValidEnumValue's case for ResumeOnlineCalibrationBehavior;
            // it checks the device list of "AutomaticReconnectBehaviour".
            return IsSelectableCmd("AutomaticReconnectBehaviour", behavior);
        }
        
        /// <summary>
        /// Returns whether the passed parameter is supported by StartOnlineCalibrationBehavior.
        /// </summary>
        ///<param name="behavior">Indicates the online calibration behavior that is used when measurement is started.</param>
        /// <returns>Boolean value to specify whether the passed parameter is supported.</returns>
        public bool SupportsStartOnlineCalibrationBehavior(Automation.OnlineCalibrationBehavior behavior) 
        {
            // Public query matching IsValidEnumValue's case for StartOnlineCalibrationBehavior,
            // including the workspace remapping done inside IsSelectableCmd.
            return IsSelectableCmd("PredefinedBehavior", behavior);
        }
        #region private methods

        /// <summary>
        /// Maps each device predefined command to the automation member of the same meaning, by
        /// integer, and throws ArgumentException for any other number.
        /// </summary>
        private Automation.OnlineCalibrationBehavior Translate(DevicePredefCalMemoryCommands predefCalMemoryCmd)
        {
            // Replaced in every case that does not throw.
            Automation.OnlineCalibrationBehavior status=Automation.OnlineCalibrationBehavior.NoCommandActive;
            // Switches on the integer so that each device member is matched by number.
            switch((int)predefCalMemoryCmd)
            {
                case (int)DevicePredefCalMemoryCommands.NoCommandActive:
                    status = Automation.OnlineCalibrationBehavior.NoCommandActive;
                    break;
                case (int)DevicePredefCalMemoryCommands.LoadFromNVRam:
                    status = Automation.OnlineCalibrationBehavior.LoadFromNVRam;
                    break;
                case (int)DevicePredefCalMemoryCommands.ApplyToWorkingPage:
                    status = Automation.OnlineCalibrationBehavior.ApplyToWorkingPage; 
                    break;
                case (int)DevicePredefCalMemoryCommands.StoreToNVRam:
                    status = Automation.OnlineCalibrationBehavior.StoreToNVRam; 
                    break;
                case (int)DevicePredefCalMemoryCommands.EnterCalibrationWS:
                    status = Automation.OnlineCalibrationBehavior.EnterCalibrationWS; 
                    break;
                case (int)DevicePredefCalMemoryCommands.LeaveCalibrationWS:
                    status = Automation.OnlineCalibrationBehavior.LeaveCalibrationWS; 
                    break;
                case (int)DevicePredefCalMemoryCommands.FromExpSetup:
                    status = Automation.OnlineCalibrationBehavior.FromExpSetup; 
                    break;
                case (int)DevicePredefCalMemoryCommands.ControlPageSwitching:
                    status = Automation.OnlineCalibrationBehavior.ControlPageSwitching; 
                    break;
                case (int)DevicePredefCalMemoryCommands.StopControlPageSwitching:
                    status = Automation.OnlineCalibrationBehavior.StopControlPageSwitching; 
                    break;
                // The device member ControlAndEnterWoksparce maps to the automation member
                // ControlAndEnterWorkspace.
                case (int)DevicePredefCalMemoryCommands.ControlAndEnterWoksparce:
                    status = Automation.OnlineCalibrationBehavior.ControlAndEnterWorkspace; 
                    break;
                default:
                    // An unknown device number is reported as an invalid internal value.
                    throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
            }
            // Returns the automation member chosen in the switch.
            return status;
        }

        /// <summary>
        /// Inverse of the overload above, used by the ResumeOnlineCalibrationBehavior setter.
        /// StopControlAndLeaveWorkspace has no case here, so it throws ArgumentException before the
        /// list check runs.
        /// </summary>
        private DevicePredefCalMemoryCommands Translate(Automation.OnlineCalibrationBehavior calibBhvr)
        {
            // Replaced in every case that does not throw.
            DevicePredefCalMemoryCommands status = DevicePredefCalMemoryCommands.NoCommandActive;
            // Switches on the integer of the automation value.
            switch ((int)calibBhvr)
            {
                case (int)Automation.OnlineCalibrationBehavior.NoCommandActive:
                    status = DevicePredefCalMemoryCommands.NoCommandActive;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.LoadFromNVRam:
                    status = DevicePredefCalMemoryCommands.LoadFromNVRam;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.ApplyToWorkingPage:
                    status = DevicePredefCalMemoryCommands.ApplyToWorkingPage;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.StoreToNVRam:
                    status = DevicePredefCalMemoryCommands.StoreToNVRam;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.EnterCalibrationWS:
                    status = DevicePredefCalMemoryCommands.EnterCalibrationWS;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.LeaveCalibrationWS:
                    status = DevicePredefCalMemoryCommands.LeaveCalibrationWS;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.FromExpSetup:
                    status = DevicePredefCalMemoryCommands.FromExpSetup;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.ControlPageSwitching:
                    status = DevicePredefCalMemoryCommands.ControlPageSwitching;
                    break;
                case (int)Automation.OnlineCalibrationBehavior.StopControlPageSwitching:
                    status = DevicePredefCalMemoryCommands.StopControlPageSwitching;
                    break;
                // ControlAndEnterWorkspace maps to the device member ControlAndEnterWoksparce.
                case (int)Automation.OnlineCalibrationBehavior.ControlAndEnterWorkspace:
                    status = DevicePredefCalMemoryCommands.ControlAndEnterWoksparce;
                    break;
                default:
                    // Any automation value without a case is reported as an invalid internal
                    // value.
                    throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
            }
            // Returns the device command chosen in the switch.
            return status;
        }

        /// <summary>
        /// Many-to-one mapping: None, Prepared and PreparedAndNotAvailable all give NotAvailable,
        /// so a value read and written back can change on the device. For example, Prepared reads
        /// as NotAvailable and is then written as PreparedAndNotAvailable.
        /// </summary>
        private Automation.AutomaticReconnectBehavior Translate(DeviceAutomaticReconnectConcept aureBhvr)
        {
            // Replaced in every case that does not throw.
            Automation.AutomaticReconnectBehavior status = Automation.AutomaticReconnectBehavior.NotAvailable;
            // Switches on the integer of the device concept.
            switch ((int)aureBhvr)
            {
                case (int)DeviceAutomaticReconnectConcept.None:
                    status = Automation.AutomaticReconnectBehavior.NotAvailable;
                    break;
                case (int)DeviceAutomaticReconnectConcept.Partial:
                    status = Automation.AutomaticReconnectBehavior.PartialReconnect;
                    break;
                case (int)DeviceAutomaticReconnectConcept.Complete:
                    status = Automation.AutomaticReconnectBehavior.CompleteReconnect;
                    break;
                case (int)DeviceAutomaticReconnectConcept.Prepared:
                    status = Automation.AutomaticReconnectBehavior.NotAvailable;
                    break;
                case (int)DeviceAutomaticReconnectConcept.PreparedAndNotAvailable:
                    status = Automation.AutomaticReconnectBehavior.NotAvailable;
                    break;
                default:
                    // An unknown concept number throws ArgumentException, which the
                    // AutomaticReconnectBehavior getter handles like a failed read.
                    throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
            }
            // Returns the automation behaviour chosen in the switch.
            return status;
        }

        /// <summary>
        /// Maps automation behaviours to device concepts. NotAvailable becomes
        /// PreparedAndNotAvailable; partial and complete reconnect map one to one.
        /// </summary>
        private DeviceAutomaticReconnectConcept Translate(Automation.AutomaticReconnectBehavior aureBhvr)
        {
            // Replaced in every case that does not throw.
            DeviceAutomaticReconnectConcept status = DeviceAutomaticReconnectConcept.PreparedAndNotAvailable;
            // Switches on the integer of the automation value.
            switch ((int)aureBhvr)
            {
                case (int)Automation.AutomaticReconnectBehavior.NotAvailable:
                    status = DeviceAutomaticReconnectConcept.PreparedAndNotAvailable;
                    break;
                case (int)Automation.AutomaticReconnectBehavior.PartialReconnect:
                    status = DeviceAutomaticReconnectConcept.Partial;
                    break;
                case (int)Automation.AutomaticReconnectBehavior.CompleteReconnect:
                    status = DeviceAutomaticReconnectConcept.Complete;
                    break;
                default:
                    // Any other automation number throws ArgumentException, which IsValidEnumValue
                    // does not catch.
                    throw (new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE));
            }
            // Returns the device concept chosen in the switch.
            return status;
        }

        #endregion
        #region INotifyPropertyChanged Member
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Adds a handler without a lock: it combines the handler with a snapshot of the field
            // and publishes the result with CompareExchange, retrying if another thread changed
            // the field in between, so concurrent subscriptions are not lost.
            add
            {
                // Snapshot of the current invocation list; it is refreshed by each failed
                // exchange.
                PropertyChangedEventHandler handler = m_PropertyChanged;
                PropertyChangedEventHandler prevHandler;
                do
                {
                    // Remembers the snapshot that the swap must still find in the field.
                    prevHandler = handler;
                    // Builds a new delegate; the stored delegate is not modified in place.
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(prevHandler, value);
                    // CompareExchange returns the value it found, and the loop ends once that
                    // equals the snapshot, meaning the new delegate was stored.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_PropertyChanged, newHandler, prevHandler);
                } while (handler != prevHandler);
            }
            // Removes a handler with the same compare-and-swap retry loop, using Delegate.Remove
            // instead of Combine.
            remove
            {
                // Snapshot of the current invocation list; it is refreshed by each failed
                // exchange.
                PropertyChangedEventHandler handler = m_PropertyChanged;
                PropertyChangedEventHandler prevHandler;
                do
                {
                    // Remembers the snapshot that the swap must still find in the field.
                    prevHandler = handler;
                    // Removing a handler that is not in the list leaves an equal delegate, so the
                    // exchange still succeeds.
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(prevHandler, value);
                    // The loop repeats until no other thread changed the field between the
                    // snapshot and the swap.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref m_PropertyChanged, newHandler, prevHandler);
                } while (handler != prevHandler);
            }
        }

        #endregion

        /// <summary>
        /// Servicetyp of DsDaqAccess
        /// </summary>
        [Description("Servicetyp of DsDaqAccess")]
        public enum DsDaqAccessService : int
        {
            /// <summary>
            /// Service Typ 0 - DSClibAccess services
            /// </summary>
            ClibAccess = 0,

            /// <summary>
            /// Service Typ 1 - DSDAQAccess high level services
            /// </summary>
            DaqAccess = 1,
        }
    } // class GeneralSettingsBase
} // namespace torneTec.PlatformObjects
