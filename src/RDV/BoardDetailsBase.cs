/*
 * Exposes the hardware details of a board by reading named text values from a device extension
 * object. Each Internal property reads one key from the device and returns the raw text, though a
 * few of them map a plain "0" to a localized placeholder and the processor status text to a
 * ProcessorState. Most of the typed public properties first ask the device to check read access,
 * then read the matching Internal property. They reject the placeholder as not available and parse
 * the remaining text into numbers. UpdateGUI and UpdateGridProperty raise PropertyChanged so that
 * bound views read the Internal properties again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
#region Using Directives

using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

#endregion

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Represents the BoardDetailsBase object.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BoardDetailsBase : INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Reference to the DeviceExtension object.
        /// </summary>
        protected DeviceExtensionBase m_device;

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a new instance of the BoardDetailsBase class.
        /// </summary>
        /// <param name="device">The reference to device object.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// A given argument is null.</exception>
        public BoardDetailsBase(DeviceExtensionBase device)
        {
            // A null device is rejected here with a COMException whose message is the
            // creation-failed resource formatted with "RealtimeApplication". This gives the
            // DeviceExtension getter and the direct m_device calls in the typed properties an
            // object to work on.
            m_device = device;
            if (null == m_device)
            {
                throw new COMException(
                    string.Format(
                    RDV.Resources.RDVResources.IDS_CREATION_FAILED,
                    "RealtimeApplication"));
            }
        }
        #endregion Constructor

        /// <summary>
        /// Updates the board details.
        /// </summary>
        public void UpdateGUI()
        {
            // The twelve names below are the Internal properties, not the typed public ones, so
            // listeners refresh from the raw text views. An exception thrown by any handler is
            // swallowed, and the names after the one that failed are then not raised in that call.
            try
            {
                // With no subscribers the event field is null and nothing is raised.
                if (null != this.PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BoardVersionInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("BusFrequencyInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("PortAddressInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("ProcessorFrequencyInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("ProcessorStateInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("ProcessorTypeInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("SerialNumberInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("ProcessorTemperatureInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("BoardTemperatureInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("BatteryVoltageInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("SlaveProcessorStateInternal"));
                    PropertyChanged(this, new PropertyChangedEventArgs("RuntimeCounterInternal"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates the property specified by the name.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public void UpdateGridProperty(string propertyName)
        {
            // Unlike UpdateGUI, an exception from a handler propagates to the caller here. The
            // name is passed on unchecked, so a null or unknown name is raised exactly as given.
            if (null != this.PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #region Properties

        /// <summary>
        /// Gets the DeviceBase object.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if device is null.</exception>
        [Browsable(false)]
        protected DeviceExtensionBase DeviceExtension
        {
            // m_device is protected, so a derived class can assign it after construction; this
            // getter then throws a COMException carrying the no-platform message instead of
            // returning null.
            get
            {
                if (null == m_device)
                {
                    throw new System.Runtime.InteropServices.COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_NO_PLATFORM_EXCEPTION);
                }
                return m_device;
            }
        }

        /// <summary>
        /// Gets the connection state of the device.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Any exception while reading the state, including the null-device COMException
                // from DeviceExtension, is caught and reported as Disconnected, so this getter
                // does not throw.
                ConnectionState connectionState = ConnectionState.Disconnected;
                try
                {
                    connectionState = DeviceExtension.ConnectionState;
                }
                catch (Exception)
                {
                }
                return connectionState;
            }
        }

        /// <summary>
        /// Internal value of the board version.
        /// </summary>
        [LocalizableDisplayNameAttribute("IDS_DISPLAY_NAME_BOARD_VERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategoryAttribute("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19700)]
        [HelpID(50344036)]
        [LocalizableDescription("IDS_DESCRIPTION_BOARD_VERSION", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [Browsable(false)]
        public virtual string BoardVersionInternal
        {
            get
            {
                // Each Internal getter hands its key constant from the Constants region to
                // ReadStringDeviceProperty and returns the text unchanged; no "0" mapping is done
                // for the board version.
                return DeviceExtension.ReadStringDeviceProperty(IDS_BOARD_VERSION);
            }
        }

        /// <summary>
        /// Internal value of the bus frequency.
        /// </summary>
        [SortOrder(19600)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_BUS_FREQUENCY", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [Browsable(false)]
        [HelpID(50344037)]
        [LocalizableDescription("IDS_DESCRIPTION_BUS_FREQUENCY", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string BusFrequencyInternal
        {
            get
            {
                // The raw bus frequency text may carry a MHz or GHz suffix, which only the typed
                // BusFrequency property interprets.
                return DeviceExtension.ReadStringDeviceProperty(IDS_BUS_FREQUENCY);
            }
        }

        /// <summary>
        /// Internal value of the port address.
        /// </summary>
        [ReadOnly(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PORT_ADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PORT_ADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19800)]
        [HelpID(50344038)]
        [Browsable(false)]
        public virtual string PortAddressInternal
        {
            get
            {
                // The initial placeholder is overwritten by the device read two lines below, so
                // only the later assignment decides the result.
                string portAddress = RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                string defaultValue = "0";
                portAddress = DeviceExtension.ReadStringDeviceProperty(IDS_PORT_ADDRESS);
                // CompareTo returns 0 only for text equal to "0", so a reported "0" becomes the
                // localized placeholder, which PortAddress then rejects as not available. Text
                // such as "0x0" is not mapped here and later parses to 0.
                if (portAddress.CompareTo(defaultValue) == 0)
                {
                    portAddress = RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                }
                return portAddress;
            }
        }

        /// <summary>
        /// Internal value of the processor frequency.
        /// </summary>
        [HelpID(50344039)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PROCESSOR_FREQUENCY", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19400)]
        [Browsable(false)]
        [LocalizableDescription("IDS_DESCRIPTION_PROCESSOR_FREQUENCY", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string ProcessorFrequencyInternal
        {
            get
            {
                // The processor frequency text is returned with any unit suffix;
                // ProcessorFrequency does the unit handling.
                return DeviceExtension.ReadStringDeviceProperty(IDS_PROCESSOR_FREQUENCY);
            }
        }

        /// <summary>
        /// Internal value of the processor type.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PROCESSOR_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PROCESSOR_TYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19500)]
        [HelpID(50344040)]
        [Browsable(false)]
        public virtual string ProcessorTypeInternal
        {
            get
            {
                // The processor type text is passed through as read; ProcessorType adds only the
                // device check and the placeholder test.
                return DeviceExtension.ReadStringDeviceProperty(IDS_PROCESSOR_TYPE);
            }
        }

        /// <summary>
        /// Internal value of the serial number.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_SERIAL_NUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [Browsable(false)]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19900)]
        [HelpID(50344041)]
        [LocalizableDescription("IDS_DESCRIPTION_SERIAL_NUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string SerialNumberInternal
        {
            get
            {
                string serialNumber = RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                string defaultValue = "0";
                serialNumber = DeviceExtension.ReadStringDeviceProperty(IDS_SERIAL_NUMBER);
                // The mapping is the same as in PortAddressInternal: a serial number reported as
                // exactly "0" is shown as the placeholder, and SerialNumber throws not available
                // for it. "00" is not mapped and still parses to 0.
                if (serialNumber.CompareTo(defaultValue) == 0)
                {
                    serialNumber = RDV.Resources.RDVResources.IDS_DEFAULT_VALUE;
                }
                return serialNumber;
            }
        }

        /// <summary>
        /// Internal value of the processor state.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PROCESSOR_STATE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PROCESSOR_STATE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19300)]
        [Browsable(false)]
        [HelpID(50344042)]
        public virtual ProcessorState ProcessorStateInternal
        {
            get
            {
                ProcessorState returnValue = ProcessorState.Unknown;
                try
                {
                    string internalStateData = DeviceExtension.ReadStringDeviceProperty(IDS_PROCESSOR_STATE);
                    // Matching uses case-sensitive substring search in a fixed order. "running"
                    // wins over "reset" and "loop", and "flash" counts only together with
                    // "running". For example, "running flash" gives FlashRealtimeApplication,
                    // "running" alone gives RunRealtimeApplication, "in loop" gives
                    // ShutdownRealtimeApplication, and "Running" gives Unknown.
                    if (internalStateData.Contains("running"))
                    {
                        returnValue = ProcessorState.RunRealtimeApplication;
                        if (internalStateData.Contains("flash"))
                        {
                            returnValue = ProcessorState.FlashRealtimeApplication;
                        }
                    }
                    else if (internalStateData.Contains("reset"))
                    {
                        returnValue = ProcessorState.ResetRealtimeApplication;
                    }
                    else if (internalStateData.Contains("loop"))
                    {
                        returnValue = ProcessorState.ShutdownRealtimeApplication;
                    }
                    else
                    {
                        returnValue = ProcessorState.Unknown;
                    }
                }
                catch (Exception)
                {
                    // Any failure of the device read, including the null-device COMException from
                    // DeviceExtension, yields Unknown, so this getter returns a state instead of
                    // throwing.
                    returnValue = ProcessorState.Unknown;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the slave processor's state.
        /// </summary>
        [Browsable(false)]
        public virtual ProcessorState SlaveProcessorState
        {
            get
            {
                // The device check runs before the status is read, and any exception from it
                // reaches the caller. Failures in the status read itself still come back as
                // Unknown.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                return SlaveProcessorStateInternal;
            }
        }

        /// <summary>
        /// Internal value of the slave processor state.
        /// </summary>
        [Browsable(false)]
        [LocalizableDescription("IDS_DESCRIPTION_SLAVE_PROCESSOR_STATE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19290)]
        [HelpID(50344069)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_SLAVE_PROCESSOR_STATE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]

        public virtual ProcessorState SlaveProcessorStateInternal
        {
            get
            {
                ProcessorState returnValue = ProcessorState.Unknown;
                try
                {
                    string internalStateData = DeviceExtension.ReadStringDeviceProperty(IDS_SLAVE_PROCESSOR_STATE);
                    // Only "running" and "reset" are recognised for the slave processor. Text
                    // containing "flash" together with "running" still gives
                    // RunRealtimeApplication, and "loop" gives Unknown here.
                    if (internalStateData.Contains("running"))
                    {
                        returnValue = ProcessorState.RunRealtimeApplication;
                    }
                    else if (internalStateData.Contains("reset"))
                    {
                        returnValue = ProcessorState.ResetRealtimeApplication;
                    }
                    else
                    {
                        returnValue = ProcessorState.Unknown;
                    }
                }
                catch (Exception)
                {
                    returnValue = ProcessorState.Unknown;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Internal value of the processor temperature.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PROCESSOR_TEMPERATURE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PROCESSOR_TEMPERATURE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19200)]
        [HelpID(50344043)]
        [Browsable(false)]
        public virtual string ProcessorTemperatureInternal
        {
            get
            {
                // The text is returned with its unit suffix; ProcessorTemperature keeps only the
                // part before the degree sign.
                return DeviceExtension.ReadStringDeviceProperty(IDS_PROCESSOR_TEMPERATURE);
            }
        }

        /// <summary>
        /// Internal value of the board temperature.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_BOARD_TEMPERATURE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [Browsable(false)]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19190)]
        [HelpID(50344044)]
        [LocalizableDescription("IDS_DESCRIPTION_BOARD_TEMPERATURE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        public virtual string BoardTemperatureInternal
        {
            get
            {
                // The board temperature text is returned as read, degree sign included;
                // BoardTemperature strips it before parsing.
                return DeviceExtension.ReadStringDeviceProperty(IDS_BOARD_TEMPERATURE);
            }
        }

        /// <summary>
        /// Internal value of the battery voltage.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_BATTERY_VOLTAGE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_BATTERY_VOLTAGE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19180)]
        [HelpID(50344045)]
        [Browsable(false)]
        public virtual string BatteryVoltageInternal
        {
            get
            {
                // The battery voltage text is returned unchanged; BatteryVoltage keeps only the
                // part before the first space.
                return DeviceExtension.ReadStringDeviceProperty(IDS_BATTERY_VOLTAGE);
            }
        }

        /// <summary>
        /// Internal value of the runtime counter.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RUNTIME_COUNTER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [HelpID(50344072)]
        [Browsable(false)]
        [LocalizableDescription("IDS_DESCRIPTION_RUNTIME_COUNTER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_BOARD_DETAILS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 19000)]
        [SortOrder(19160)]
        public virtual string RuntimeCounterInternal
        {
            get
            {
                // This class has only this raw text view of the runtime counter and no typed
                // property parses it, but UpdateGUI refreshes it along with the others.
                return DeviceExtension.ReadStringDeviceProperty(IDS_RUNTIME_COUNTER);
            }
        }
        /// <summary>
        /// Gets the version of the board.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual string BoardVersion
        {
            get
            {
                // The device check comes first, so an access or state error is reported before any
                // value is read. The placeholder reaches this point only if the device itself
                // returns that text, because BoardVersionInternal does no "0" mapping.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                string returnValue = this.BoardVersionInternal;
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE == returnValue)
                {
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);

                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the bus frequency of the integrated system's processing unit in MHz.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual double BusFrequency
        {
            get
            {
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                // Parsing uses en-US, so "." is the decimal separator whatever the user's culture.
                // The unit test below uses the current culture with case ignored.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                string returnValue = BusFrequencyInternal;
                // The whole string is compared before any unit handling. BusFrequencyInternal does
                // no "0" mapping, so a reported "0" parses to 0.0 here instead of raising not
                // available.
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE == returnValue)
                {
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }

                // A trailing MHz or GHz in any letter case is cut off by removing the last three
                // characters. For example, "1.2 GHz" becomes "1.2 ", which NumberStyles.Float
                // accepts with its trailing space, giving 1.2; "33MHz" gives 33.
                if (returnValue.EndsWith("MHz", true, System.Globalization.CultureInfo.CurrentCulture) ||
                    returnValue.EndsWith("GHz", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    // Computed again after the combined test, so only strings ending in GHz are
                    // scaled; MHz values stay as parsed.
                    bool isGHz = returnValue.EndsWith("GHz", true, System.Globalization.CultureInfo.CurrentCulture);

                    string valueWithUnit = returnValue.Remove(returnValue.Length - 3);
                    double returnValueD = 0;
                    // If the number part is not parsable, as in "fastMHz", the
                    // invalid-internal-value error is raised instead of returning 0.
                    if (double.TryParse(valueWithUnit, System.Globalization.NumberStyles.Float, culture, out returnValueD))
                    {
                        if (isGHz)
                        {
                            // GHz is converted to MHz, so 1.2 becomes 1200.
                            returnValueD = returnValueD * 1000;
                        }
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                    return returnValueD;
                }
                else
                {
                    // Text without a unit is taken as already in MHz, so "66.6" gives 66.6.
                    // Anything unparsable raises the invalid-internal-value error rather than not
                    // available.
                    double value = 0.0;
                    if (double.TryParse(returnValue, System.Globalization.NumberStyles.Float, culture, out value))
                    {
                        return value;
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the port address (hexadecimal format).
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual int PortAddress
        {
            get
            {
                // PortAddressInternal maps a reported "0" to the placeholder, which leads to the
                // not-available exception at the bottom of this getter.
                string returnValueS = this.PortAddressInternal;
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != returnValueS)
                {
                    returnValueS = returnValueS.Trim();
                    // After trimming, only a lowercase "0x" prefix is removed. AllowHexSpecifier
                    // accepts bare hex digits only, so text with any other prefix fails to parse.
                    if (returnValueS.StartsWith("0x"))
                    {
                        returnValueS = returnValueS.Remove(0, 2);
                    }

                    int returnValueIS = 0;
                    try
                    {
                        // For example, "0x3F8" becomes "3F8" and parses to 1016. Eight hex digits
                        // with the top bit set, such as "FFFFFFFF", parse to a negative int (-1),
                        // and more than eight significant digits overflow.
                        returnValueIS = int.Parse(returnValueS, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    catch (Exception)
                    {
                        // Format and overflow errors are both reported as not available, not as
                        // the invalid-internal-value error that the other numeric properties use.
                        throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                    }
                    return returnValueIS;
                }
                throw new COMException(
                    torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
            }
        }

        /// <summary>
        /// Gets the processor frequency of the integrated system in MHz.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert        
        /// </exception>
        [Browsable(false)]
        public virtual double ProcessorFrequency
        {
            get
            {
                // The steps match BusFrequency but use the processor clock key: en-US parsing, the
                // MHz or GHz suffix cut off, and GHz multiplied by 1000. For example, "2.5GHz"
                // gives 2500 and "800 MHz" gives 800.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                string returnValue = ProcessorFrequencyInternal;
                // ProcessorFrequencyInternal does no "0" mapping, so only device text equal to the
                // placeholder is rejected here.
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE == returnValue)
                {
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }

                if (returnValue.EndsWith("MHz", true, System.Globalization.CultureInfo.CurrentCulture) ||
                    returnValue.EndsWith("GHz", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    bool isGHz = returnValue.EndsWith("GHz", true, System.Globalization.CultureInfo.CurrentCulture);
                    string valueWithoutUnit = returnValue.Remove(returnValue.Length - 3);
                    double returnValueD = 0;
                    // If the number in front of the unit does not parse, the
                    // invalid-internal-value error is raised and no partial value is returned.
                    if (double.TryParse(valueWithoutUnit, System.Globalization.NumberStyles.Float, culture, out returnValueD))
                    {
                        if (isGHz)
                        {
                            returnValueD = returnValueD * 1000;
                        }
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                    return returnValueD;
                }
                else
                {
                    double value = 0;
                    // A bare number is returned as MHz. Text with some other unit, such as "800
                    // kHz", is not recognised and fails to parse.
                    if (double.TryParse(returnValue, System.Globalization.NumberStyles.Float, culture, out value))
                    {
                        return value;
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the processor type.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual string ProcessorType
        {
            get
            {
                // Any text other than the placeholder is returned as read, after the device check
                // has passed.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                string returnValue = this.ProcessorTypeInternal;
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != returnValue)
                {
                    return returnValue;
                }
                throw new COMException(
                    torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
            }
        }


        /// <summary>
        /// Gets the serial number of the board.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual int SerialNumber
        {
            get
            {
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                string returnValue = this.SerialNumberInternal;
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != returnValue)
                {
                    int returnValueIS = 0;
                    // int.TryParse uses the current culture and integer style, so surrounding
                    // spaces and a leading sign are accepted. Text such as "12.0" or hex digits
                    // fails with the invalid-internal-value error. For example, "123456" gives
                    // 123456.
                    if (int.TryParse(returnValue, out returnValueIS))
                    {
                        return returnValueIS;
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                throw new COMException(
                    torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
            }
        }

        /// <summary>
        /// Gets the state of the processing unit.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual ProcessorState ProcessorState
        {
            get
            {
                // This adds only the device check in front of ProcessorStateInternal; an
                // unreadable status still comes back as Unknown rather than as an exception.
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                return ProcessorStateInternal;
            }
        }

        /// <summary>
        /// Gets the temperature measured within the integrated system's processing unit in °C.
        /// </summary>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Raises an exception if:
        /// - The interface rights do not allow read access
        /// - The device is not in DEV_DISCONNECTED
        /// - The current software release doesn't support this propert
        /// </exception>
        [Browsable(false)]
        public virtual double ProcessorTemperature
        {
            get
            {
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                double returnValue = 0;
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                string value = ProcessorTemperatureInternal;
                // Splitting on the degree sign keeps the text before it, so "45.5°C" becomes
                // "45.5". Text without a degree sign is kept whole, and the placeholder test below
                // runs on this shortened part.
                value = value.Split('°')[0];
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != value)
                {

                    // Numbers are parsed with en-US rules and NumberStyles.Float, which allows no
                    // thousands separator, so "45,5" fails and raises the invalid-internal-value
                    // error.
                    if (double.TryParse(value, System.Globalization.NumberStyles.Float, culture, out returnValue))
                    {
                        returnValue = Convert.ToDouble(returnValue);
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    // Not available is raised only when the text before the degree sign equals the
                    // placeholder exactly.
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the temperature measured within the board in °C.
        /// </summary>
        [Browsable(false)]
        public virtual double BoardTemperature
        {
            get
            {
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                double returnValue = 0;
                // The steps are the same as in ProcessorTemperature, passing the en-US
                // NumberFormat directly; for example, "38°C" gives 38.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                string value = BoardTemperatureInternal;
                value = value.Split('°')[0];
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != value)
                {

                    if (double.TryParse(value, System.Globalization.NumberStyles.Float,
                        culture.NumberFormat, out returnValue))
                    {
                        returnValue = Convert.ToDouble(returnValue);
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the voltage in V.
        /// </summary>
        [Browsable(false)]
        public virtual double BatteryVoltage
        {
            get
            {
                m_device.CheckDeviceStateDisconnectedForReadAccess();
                double returnValue = 0;
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                string value = BatteryVoltageInternal;
                // Only the text before the first space is kept, so "3.05 V" becomes "3.05".
                // "3.05V" stays whole and fails to parse, raising the invalid-internal-value
                // error, and a leading space leaves an empty part that also fails.
                value = value.Split(' ')[0];
                if (RDV.Resources.RDVResources.IDS_DEFAULT_VALUE != value)
                {

                    if (double.TryParse(value, System.Globalization.NumberStyles.Float,
                        culture.NumberFormat, out returnValue))
                    {
                        returnValue = Convert.ToDouble(returnValue);
                    }
                    else
                    {
                        throw new COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
                    }
                }
                else
                {
                    // The placeholder is recognised only when it equals the text before the first
                    // space.
                    throw new COMException(
                        torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }
                return returnValue;
            }
        }
        #endregion Properties

        #region Events
        /// <summary>
        /// Occurs when the value of a property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constants
        /// <summary>
        /// These keys are passed to ReadStringDeviceProperty, one for each Internal property. They
        /// are static but not readonly, so an assignment anywhere in this class changes the key for
        /// every instance.
        /// </summary>
        private static string IDS_BOARD_VERSION = "BoardVersion";
        /// <summary>
        /// The bus frequency is read from the device under "BusClock", not under the property's own
        /// name.
        /// </summary>
        private static string IDS_BUS_FREQUENCY = "BusClock";
        private static string IDS_PORT_ADDRESS = "PortAddress";
        /// <summary>
        /// The processor frequency key is the bare "Clock".
        /// </summary>
        private static string IDS_PROCESSOR_FREQUENCY = "Clock";
        /// <summary>
        /// Both state keys use "Status" where the property names say "State".
        /// </summary>
        private static string IDS_PROCESSOR_STATE = "ProcessorStatus";
        private static string IDS_PROCESSOR_TYPE = "ProcessorType";
        private static string IDS_SERIAL_NUMBER = "SerialNumber";
        private static string IDS_PROCESSOR_TEMPERATURE = "ProcessorTemperature";
        private static string IDS_BATTERY_VOLTAGE = "BatteryVoltage";
        private static string IDS_BOARD_TEMPERATURE = "BoardTemperature";
        private static string IDS_SLAVE_PROCESSOR_STATE = "SlaveProcessorStatus";
        private static string IDS_RUNTIME_COUNTER = "RuntimeCounter";
        #endregion

    }
}
