using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Defines search attributes for discovery of CAN interfaces on bus systems
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANInterfaceSearchAttributes))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PmCANInterfaceSearchAttributes : Common.InterfaceSearchAttributesBase, IPmCANInterfaceSearchAttributes, INotifyPropertyChanged, INotifyObjectChanged
    {
        /// <summary>
        /// Default IP address of a new search entry.
        /// </summary>
        public const string DefaultIPAddress = "0.0.0.0";

        #region Member
        private PmCANInterfaceSelection interfaceSelection;
        private STAInvoker m_STAInvoker = new STAInvoker();
        /// Contains a list of IP addresses which are to use in discovery phase. See also IPAddressesForPropertyGrid.
        private DSCANSearchAttributesIpAddressList searchAttributesIpAddressList;
        #endregion

        #region construction / destruction
        /// <summary>
        ///  Initializes the object
        /// </summary>
        /// <param name="cANInterfaceSelection">Interface selection</param>
        public PmCANInterfaceSearchAttributes(PmCANInterfaceSelection cANInterfaceSelection)
        {
            interfaceSelection = cANInterfaceSelection;
            searchAttributesIpAddressList = new DSCANSearchAttributesIpAddressList(interfaceSelection);
        }
        #endregion

        object IPmCANInterfaceSearchAttributes.IPAddresses
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // COM calls from a non-STA thread are marshalled by re-invoking this explicit
                    // interface accessor by name; the string must match the interface's full name.
                    var del = (STAInvoker.STACallWrapper<object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<object>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceSearchAttributes.get_IPAddresses");
                    return m_STAInvoker.Call(del);
                }
                else
                {
                    // The automation flag is set for the duration of the call, so the setters
                    // below take their automation-only branches.
                    using (AutomationFlag aflag = new AutomationFlag(true))
                    {
                        return this.IPAddresses;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var del = (STAInvoker.STACallWrapperVoid<object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<object>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceSearchAttributes.set_IPAddresses");
                    m_STAInvoker.Call(del, value);
                    return;
                }
                else
                {
                    using (AutomationFlag aflag = new AutomationFlag(true))
                    {
                        object[] configurationRestrictions = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // A process-wide AppDomain entry {false, message} blocks configuration
                        // from automation; with any other shape, or a null message, the write
                        // proceeds.
                        if ((configurationRestrictions != null) && (configurationRestrictions.Length == 2) && (configurationRestrictions[0] is bool) && ((bool)configurationRestrictions[0] == false))
                        {
                            string message = configurationRestrictions[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        this.IPAddresses = value;
                    }
                }
            }
        }

        #region Methods

        /// <summary>
        /// Gets or sets a list of IPv4 addresses as Array of strings
        /// </summary>
        [Browsable(false)]
        public string[] IPAddressesArray
        {
            get
            {
                List<string> ipAddressesList = new List<string>();
                if (interfaceSelection.ReadSearchAttributes_IpAddresses(out ipAddressesList) == false)
                {
                    throw new COMException(Common.Resources.CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }

                // The list comes back from the read call; failure to read raises a COMException
                // instead of returning an empty array.
                return (string[])ipAddressesList.ToArray();
            }
            set
            {
                // Throws unless the platform is disconnected, before anything is written.
                interfaceSelection.GetPlatform().CheckDeviceStateDisconnected();
                if (interfaceSelection.WriteSearchAttributes_IpAddresses(new List<string>(value)) == false)
                {
                    throw new COMException(Common.Resources.CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }
                else if (AutomationFlag.IsAutomated)
                {
                    // Only automation resyncs the grid list here; grid edits already hold the new
                    // values in the list.
                    searchAttributesIpAddressList.ReadFromDeviceProperty();
                    UpdateXGridProperty("IpAddressesForPropertyGrid");
                }
            }
        }

        // changed event for updating grid
        /// <summary>
        /// Event for getting notifications about changed properties.
        /// Triggered by <see cref="UpdateXGridProperty"/>.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // changed event for updating grid
        public event ObjectChangedEventHandler ObjectChanged;

        /// Type converter property for setting IP address array.
        [Collection(typeof(DSCANSearchAttributesIpAddressListDescriptor))]
        [LocalizableDisplayName("Property_CANInterfaceSelection_SearchAttributes_IpAddresses_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [LocalizableDescription("Property_CANInterfaceSelection_SearchAttributes_IpAddresses_Description", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [HelpID(50491697)]
        public DSCANSearchAttributesIpAddressList IpAddressesForPropertyGrid
        {
            get
            {
                // Every read refreshes from the device so the grid reflects changes made
                // elsewhere.
                searchAttributesIpAddressList.ReadFromDeviceProperty();
                return searchAttributesIpAddressList;
            }
        }

        /// <summary>
        /// Notifies the property grid that a property has changed.
        /// </summary>
        /// <param name="interfacePropertyName">Name of the changed property</param>
        public void UpdateXGridProperty(string interfacePropertyName)
        {
            // The collection property is refreshed through ObjectChanged, all other names through
            // PropertyChanged.
            if ("IpAddressesForPropertyGrid" == interfacePropertyName)
            {
                if (ObjectChanged != null)
                {
                    ObjectChanged(this, new EventArgs());
                }
            }
            else
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(interfacePropertyName));
                }
            }
        }

        /// <summary>
        /// <see cref="InterfaceSearchAttributesBase.isIpAddressInheritanceEnabled"/>
        /// </summary>
        protected override bool isIpAddressInheritanceEnabled
        {
            get
            {
                return interfaceSelection.IpAddressInheritanceEnabled;
            }
        }

        /// <summary>
        /// <see cref="InterfaceSearchAttributesBase.internalIpAddressesArray"/>
        /// </summary>
        protected override string[] internalIpAddressesArray
        {
            get
            {
                return this.IPAddressesArray;
            }
            set
            {
                this.IPAddressesArray = value;
            }
        }

        /// <summary>
        /// <see cref="InterfaceSearchAttributesBase.UpdateAvailableChannels"/>
        /// </summary>
        protected override void UpdateAvailableChannels()
        {
            interfaceSelection.UpdateAvailableChannelsAndCurrentSelection();
        }

        #endregion

    }

    /// \brief Helper class for storing validated data differentiated by CAN baud rate
    public class BitTimingParametersPropertiesData
    {
        private PmCANSettings canSettings;
        /// <summary>
        /// BitTimingParameters is used as a struct copy here; the getter hands out a copy of it.
        /// </summary>
        BitTimingParameters bitTimingParameters;

        /// \brief Initializes the object data
        /// \param canSettings CAN settings object
        public BitTimingParametersPropertiesData(
            PmCANSettings canSettings,
            int clockFrequency,
            int sjw, int brp, int sam, int tseg1, int tseg2)
        {
            this.canSettings = canSettings;

            this.bitTimingParameters.SJW = sjw;
            this.bitTimingParameters.BRP = brp;
            this.bitTimingParameters.SAM = sam;
            this.bitTimingParameters.TSEG1 = tseg1;
            this.bitTimingParameters.TSEG2 = tseg2;

            // calculate derived parameters
            this.bitTimingParameters.NominalBitTime = PmCANSettings.CalculateNominalBitTime(bitTimingParameters.TSEG1, bitTimingParameters.TSEG2);
            // The baud rate is derived from the clock, BRP and the nominal bit time computed just
            // above, so the order of these lines matters.
            this.bitTimingParameters.BaudRate = PmCANSettings.CalculateBaudrate(clockFrequency, this.bitTimingParameters.BRP, this.bitTimingParameters.NominalBitTime);
            this.bitTimingParameters.SampleCount = PmCANSettings.CalculateSampleCount(this.bitTimingParameters.SAM);
            this.bitTimingParameters.SamplePoint = PmCANSettings.CalculateSamplePoint(this.bitTimingParameters.TSEG1, this.bitTimingParameters.TSEG2);
        }

        /// \brief Initializes the object data
        /// \param canSettings CAN settings object
        public BitTimingParametersPropertiesData(
            PmCANSettings canSettings,
            int btr0, int btr1)
        {
            // The derived values come from the BTR decoding, not from recalculation with a clock
            // frequency.
            BitTimingParameters bitTimingParameters = PmCANSettings.GetBitTimingParametersFromBTRs(btr0, btr1);

            this.canSettings = canSettings;

            this.bitTimingParameters.SJW = bitTimingParameters.SJW;
            this.bitTimingParameters.BRP = bitTimingParameters.BRP;
            this.bitTimingParameters.SAM = bitTimingParameters.SAM;
            this.bitTimingParameters.TSEG1 = bitTimingParameters.TSEG1;
            this.bitTimingParameters.TSEG2 = bitTimingParameters.TSEG2;

            // calculate derived parameters
            this.bitTimingParameters.NominalBitTime = bitTimingParameters.NominalBitTime;
            this.bitTimingParameters.BaudRate = bitTimingParameters.BaudRate;
            this.bitTimingParameters.SampleCount = bitTimingParameters.SampleCount;
            this.bitTimingParameters.SamplePoint = bitTimingParameters.SamplePoint;
        }

        /// \brief Gets CAN settings
        public PmCANSettings CANSettings
        {
            get
            {
                return this.canSettings;
            }
        }

        /// \brief Gets bit timing parameters
        public BitTimingParameters BitTimingParameterValues
        {
            get
            {
                return this.bitTimingParameters;
            }
        }

        /// \brief Converts object data to string
        /// \return A string representing the object
        public override string ToString()
        {
            return string.Format("Baudrate: {0}", this.bitTimingParameters.BaudRate);
        }

        /// \brief Compares this object with another one
        public override bool Equals(object compareObject)
        {
            BitTimingParametersPropertiesData compareValues = compareObject as BitTimingParametersPropertiesData;

            if (compareValues != null)
            {
                // The CANSettings instance must be the same reference in both cases, including
                // reference equality of this object with itself.
                if ((object)this == compareObject ||
                  (this.BitTimingParameterValues.SJW == compareValues.BitTimingParameterValues.SJW &&
                  this.BitTimingParameterValues.BRP == compareValues.BitTimingParameterValues.BRP &&
                  this.BitTimingParameterValues.SAM == compareValues.BitTimingParameterValues.SAM &&
                  this.BitTimingParameterValues.TSEG1 == compareValues.BitTimingParameterValues.TSEG1 &&
                  this.BitTimingParameterValues.TSEG2 == compareValues.BitTimingParameterValues.TSEG2) &&
                  this.CANSettings == compareValues.CANSettings)
                {
                    return true;
                }
            }

            return false;
        }

        /// \brief Calculates the hash code of this object
        public override int GetHashCode()
        {
            // The hash packs BTR0 into the high byte and BTR1 into the low byte, consistent with
            // Equals comparing the same five timing fields.
            return (PmCANSettings.CalculateBTR0(this.bitTimingParameters.SJW, this.bitTimingParameters.BRP) << 8) + PmCANSettings.CalculateBTR1(this.bitTimingParameters.SAM, this.bitTimingParameters.TSEG1, this.bitTimingParameters.TSEG2);
        }
    }

    /// <summary>
    /// Collection class for collection members of type 
    /// DSCANSearchAttributesIpAddressListItem.
    /// </summary>
    /// <see cref="DSCANSearchAttributesIpAddressListItem"/>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [LocalizableDisplayName("Category_CANInterfaceSelection_SearchAttributes_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
    public class DSCANSearchAttributesIpAddressList : List<DSCANSearchAttributesIpAddressListItem>
    {
        private PmCANInterfaceSelection _interfaceSelection;

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="interfaceSelection">Interface selection</param>
        public DSCANSearchAttributesIpAddressList(PmCANInterfaceSelection interfaceSelection)
        {
            _interfaceSelection = interfaceSelection;
        }

        /// <summary>
        /// Will compare all values of the existing Items with the string array given as 
        /// parameter. If one value changed the method returns true.
        /// </summary>
        /// <param name="newIpAddressesArray">Array with new ip addresses to check against existing addresses</param>
        /// <returns>If all strings are the same it returns false otherwise it returns true</returns>
        private bool IpAddressesChaned(string[] newIpAddressesArray)
        {
            // A different length always counts as a change, so duplicates can't hide a removed
            // entry.
            if (Count != newIpAddressesArray.Length)
            {
                return true;
            }

            for (int i = 0; i < Count; i++)
            {
                // Position by position, so duplicates and reordering are both detected.
                if (String.Equals(newIpAddressesArray[i], this[i].IpAddress) == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads all CAN devices from the device and recreates the list if one device changed.
        /// </summary>
        public void ReadFromDeviceProperty()
        {
            string[] newIpAddressesArray = _interfaceSelection.InterfaceSearchAttributes.IPAddressesArray;

            if (IpAddressesChaned(newIpAddressesArray))
            {
                Clear();

                // The property is read a second time here rather than reusing the array just
                // compared.
                foreach (string value in _interfaceSelection.InterfaceSearchAttributes.IPAddressesArray)
                {
                    Add(new DSCANSearchAttributesIpAddressListItem(value, this));
                }
            }
        }

        /// <summary>
        /// Writes all CAN devices into the device property
        /// </summary>
        public void WriteToDeviceProperty()
        {
            // With inheritance enabled the list is read-only and edits are never written back.
            if (_interfaceSelection.IpAddressInheritanceEnabled == false)
            {
                List<string> ipAddressList = new List<string>();

                foreach (DSCANSearchAttributesIpAddressListItem item in this)
                {
                    ipAddressList.Add(item.IpAddress);
                }

                _interfaceSelection.InterfaceSearchAttributes.IPAddressesArray = ipAddressList.ToArray();
            }
        }

        /// <summary>
        /// Adds new interface
        /// </summary>
        public void AddNewItem()
        {
            if (_interfaceSelection.IpAddressInheritanceEnabled == false)
            {
                // Reloading first keeps the new entry appended to the device's current list rather
                // than a stale copy.
                ReadFromDeviceProperty();
                // Each new entry starts as the placeholder address and is written to the device at
                // once.
                Add(new DSCANSearchAttributesIpAddressListItem("0.0.0.0", this));
                WriteToDeviceProperty();
            }
        }

        /// <summary>
        /// Removes interface by index
        /// </summary>
        /// <param name="index">Index of item to remove</param>
        public void RemoveItemAt(int index)
        {
            if (_interfaceSelection.IpAddressInheritanceEnabled == false)
            {
                ReadFromDeviceProperty();

                // Out-of-range indices are ignored; a negative index still reaches RemoveAt and
                // throws.
                if (index < Count)
                {
                    RemoveAt(index);
                    WriteToDeviceProperty();
                }
            }
        }
    }

    /// <summary>
    /// Describes a list of CAN IP addresses for 
    /// displaying the list with the correct propertyGrid entries,
    /// supporting adding and removing of entries.
    /// </summary>
    public class DSCANSearchAttributesIpAddressListDescriptor : CollectionDescriptor
    {
        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="instance">List with ip Adresses</param>
        public DSCANSearchAttributesIpAddressListDescriptor(object instance)
          : base(instance)
        {
        }

        ///  <summary>
        /// Gets the DSCANSearchAttributesIpAddressList from the Instance property
        /// </summary>
        private DSCANSearchAttributesIpAddressList IpAddressesList
        {
            get { return (Instance as DSCANSearchAttributesIpAddressList); }
        }

        #region IDescriptorFeatures Member

        /// <summary>
        /// Adding of list members is supported.
        /// </summary>
        public override bool IsAddingSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds a new member to the list.
        /// </summary>
        public override void Add()
        {
            if (IsAddingSupported && IpAddressesList != null)
            {
                IpAddressesList.AddNewItem();
            }
        }

        /// <summary>
        /// Removing of list members is supported.
        /// </summary>
        public override bool IsRemovingSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Removes a member of the list.
        /// </summary>
        /// <param name="index">index of the member to be removed</param>
        public override void RemoveAt(int index)
        {
            if (IsRemovingSupported && IpAddressesList != null)
            {
                IpAddressesList.RemoveItemAt(index);
            }
        }

        #endregion
    }

    /// <summary>
    /// Describes a CAN IP address item which is to be displayed in the property grid
    /// </summary>
    [ComVisible(true)]
    public class DSCANSearchAttributesIpAddressListItem
    {
        /// <summary>
        /// The value which will be use with setters and getters
        /// </summary>
        private string _ipAddress;

        /// <summary>
        /// The root of the list
        /// </summary>
        private DSCANSearchAttributesIpAddressList _root;

        /// <summary>
        /// Initializes the DSCANSearchAttributesIpAddressListItem with two attributes
        /// </summary>
        /// <param name="ipAddress">value of one item member of the ip address list in the base class</param>
        /// <param name="parentList">List of the class DSCANSearchAttributesIpAddressList</param>
        public DSCANSearchAttributesIpAddressListItem(string ipAddress, DSCANSearchAttributesIpAddressList parentList)
        {
            _ipAddress = ipAddress;
            _root = parentList;
        }

        /// <summary>
        /// Get or set the ip address as sting
        /// </summary>
        [LocalizableDisplayName("Property_CANInterfaceSelection_SearchAttributes_IpAddress_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [LocalizableDescription("Property_CANInterfaceSelection_SearchAttributes_IpAddress_Description", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [HelpID(50491880)]
        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                string ip = String.Empty;

                // Only values that parse as IPv4 are stored and written; other input is silently
                // dropped and the old address kept. A null value throws on Trim.
                if (Common.InterfaceSearchAttributesBase.TryGetIPv4Address(value.Trim(), out ip))
                {
                    _ipAddress = ip;
                    _root.WriteToDeviceProperty();
                }
            }
        }

        /// <summary>
        /// This function makes sure that no value will be displayed but the setter and getter of the class.
        /// </summary>
        /// <returns>String empty</returns>
        public override string ToString()
        {
            // The grid shows an empty string for the item row, so only the IpAddress sub-property
            // carries text.
            return String.Empty;
        }
    }
}
