using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Class for CAN interface user interface selection
    /// </summary>
    /// 
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmCANInterfaceSelection))]
    [ComVisible(true)]
    public class PmCANInterfaceSelection : IPmCANInterfaceSelection
    {
        #region constants

        /// <summary>
        /// The boolean properties are stored as ints 1 and 0.
        /// </summary>
        protected const string 
            DEV_PROP_AUTOMATIC_ASSIGNMENT = "CANInterface_AutomaticAssignment",
            DEV_PROP_OFFLINE_CONFIGURATION = "CANInterface_OfflineConfiguration",
            DEV_PROP_VENDOR_NAME = "CANInterface_VendorName",
            DEV_PROP_INTERFACE_NAME = "CANInterface_InterfaceName",
            DEV_PROP_CHANNEL_INDEX = "CANInterface_ChannelIndex",
            DEV_PROP_INTERFACE_SERIAL_NUMBER = "CANInterface_InterfaceSerialNumber",
            DEV_PROP_INTERFACE_USER_ID = "CANInterface_InterfaceUserID",
            DEV_PROP_INTERFACE_SUPPORTS_USER_ID = "CANInterface_InterfaceSupportsUserID",
            DEV_PROP_SEARCH_ATTRIBUTES_IP_ADDRESSES = "CANInterface_SearchAttributes_IpAddresses",
            DEV_PROP_EXTENSION_FOR_CONNECT = "__ForConnect";

        /// <summary>
        /// the virtual interface name    
        /// </summary>
        protected const string NAME_INTERFACE_VIRTUAL = "Virtual";

        //RESOURCES NAMESPACE
        public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.CAN.Resources.CanResources";
        /// <summary>
        /// Public consts are copied into referencing assemblies at compile time, so changing them
        /// requires those assemblies to be rebuilt.
        /// </summary>
        public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

        #endregion

        #region members

        /// <summary>
        /// STAInvoker object for method calling out of STA (by Automation Wrapper)
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The platform object
        /// </summary>
        protected DeviceExtensionBase m_Platform;

        /// <summary>
        /// the vendor collection
        /// </summary>
        protected PmCANInterfaceVendors m_Vendors;

        /// <summary>
        /// the current selection representation 
        /// </summary>
        protected PmCANSelectedChannel m_CurrentSelection;

        /// <summary>
        /// the search attributes for the discovery of interfaces
        /// </summary>
        protected PmCANInterfaceSearchAttributes m_InterfaceSearchAttributes;

        #endregion

        #region COM methods

        bool IPmCANInterfaceSelection.AutomaticAssignment
        {
            get
            {
                /* Automation Wrapper: run STA function in a COM thread */
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate is bound by the metadata name of this explicit interface
                    // accessor, so the string must match the interface's full name and the
                    // accessor exactly. Renaming the interface, its namespace or the property
                    // leaves this compiling but makes CreateDelegate fail at run time, and only on
                    // calls that arrive off the STA thread.
                    STAInvoker.STACallWrapper<bool> d =
                        (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate
                        (typeof(STAInvoker.STACallWrapper<bool>),
                        this,
                        "torneTec.PlatformManagement.Automation.IPmCANInterfaceSelection.get_AutomaticAssignment");
                    return (bool)m_STAInvoker.Call<bool>(d);
                }

                //normal execution
                bool returnValue;
                // The flag is held for the duration of the inner call so that
                // AutomationFlag.IsAutomated is true inside it. The public setter relies on this
                // to pick a channel and to refresh the property grids.
                using (new AutomationFlag(true))
                {
                    returnValue = this.AutomaticAssignment;
                }
                return returnValue;
                /* Automation Wrapper: end of wrapper code */
            }	
            set
            {
                /* Automation Wrapper: run STA function in a COM thread */
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same re-dispatch as the getter. The name string must match this setter
                    // accessor.
                    STAInvoker.STACallWrapperVoid<bool> d =
                        (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate
                        (typeof(STAInvoker.STACallWrapperVoid<bool>),
                        this,
                        "torneTec.PlatformManagement.Automation.IPmCANInterfaceSelection.set_AutomaticAssignment");
                    m_STAInvoker.Call<bool>(d, value);
                    return;
                }

                //normal execution
                using (new AutomationFlag(true))
                {
                    // The AppDomain slot is read as a two-element array, a bool then a reason
                    // string. Only a false bool with a non-null reason blocks the write. A missing
                    // slot, any other shape, or a null reason lets the write through.
                    object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as

 object[];
                    string reason;
                    if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0]

 is bool && !(bool)configurationAllowed[0])
                    {
                        reason = configurationAllowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }
                    
                    this.AutomaticAssignment = value;
                }
                /* Automation Wrapper: end of wrapper code */
            }
        }

        IPmCANSelectedChannel IPmCANInterfaceSelection.SelectedChannel
        {
            get
            {
                /* Automation Wrapper: run STA function in a COM thread */
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same re-dispatch pattern. The name string must match this getter accessor.
                    STAInvoker.STACallWrapper<IPmCANSelectedChannel> d =
                        (STAInvoker.STACallWrapper<IPmCANSelectedChannel>)Delegate.CreateDelegate
                        (typeof(STAInvoker.STACallWrapper<IPmCANSelectedChannel>),
                        this,
                        "torneTec.PlatformManagement.Automation.IPmCANInterfaceSelection.get_SelectedChannel");
                    return (IPmCANSelectedChannel)m_STAInvoker.Call<IPmCANSelectedChannel>(d);
                }

                //normal execution
                IPmCANSelectedChannel returnValue;
                using (new AutomationFlag(true))
                {
                    returnValue = this.SelectedChannel;
                }
                return returnValue;
                /* Automation Wrapper: end of wrapper code */
            }
        }

        IPmCANInterfaceVendors IPmCANInterfaceSelection.Vendors
        {
            get
            { 
                /* Automation Wrapper: run STA function in a COM thread */
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same re-dispatch pattern. The name string must match this getter accessor.
                    STAInvoker.STACallWrapper<IPmCANInterfaceVendors> d =
                        (STAInvoker.STACallWrapper<IPmCANInterfaceVendors>)Delegate.CreateDelegate
                        (typeof(STAInvoker.STACallWrapper<IPmCANInterfaceVendors>),
                        this,
                        "torneTec.PlatformManagement.Automation.IPmCANInterfaceSelection.get_Vendors");
                    return (IPmCANInterfaceVendors)m_STAInvoker.Call<IPmCANInterfaceVendors>(d);
                }

                //normal execution
                IPmCANInterfaceVendors returnValue;
                using (new AutomationFlag(true))
                {
                    returnValue = this.Vendors;
                }
                return returnValue;
                /* Automation Wrapper: end of wrapper code */
            }
            
        }

        IPmCANChannels IPmCANInterfaceSelection.AvailableChannels
        {
            get
            {
                /* Automation Wrapper: run STA function in a COM thread */
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same re-dispatch pattern. The name string must match this getter accessor.
                    STAInvoker.STACallWrapper<IPmCANChannels> d =
                        (STAInvoker.STACallWrapper<IPmCANChannels>)Delegate.CreateDelegate
                        (typeof(STAInvoker.STACallWrapper<IPmCANChannels>),
                        this,
                        "torneTec.PlatformManagement.Automation.IPmCANInterfaceSelection.get_AvailableChannels");
                    return (IPmCANChannels)m_STAInvoker.Call<IPmCANChannels>(d);
                }

                //normal execution
                IPmCANChannels returnValue;
                using (new AutomationFlag(true))
                {
                    returnValue = this.AvailableChannels;
                }
                return returnValue;
                /* Automation Wrapper: end of wrapper code */
            }
        }
                 
        #endregion

        #region constructor

        /// <summary>
        /// Constructor for PmCANInterfaceSelection
        /// </summary>
        /// <param name="Platform">The platform object is necessary to get access to the device properties</param>
        public PmCANInterfaceSelection(DeviceExtensionBase Platform)
        {
            // The vendor list starts empty and is filled only by
            // UpdateAvailableChannelsAndCurrentSelection.
            m_Platform = Platform;
            m_Vendors = new PmCANInterfaceVendors();
            // The selection wrapper keeps a reference back to this object.
            m_CurrentSelection = new PmCANSelectedChannel(this);
            m_InterfaceSearchAttributes = new PmCANInterfaceSearchAttributes(this);
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Sets the value of the given device property
        /// </summary>
        /// <param name="propertyName">name of the device property</param>
        /// <param name="propertyValue">value to set</param>
        protected virtual bool setDevicePropertyValue(string propertyName, object propertyValue)
        {
            // Virtual so that a derived class can redirect every property write made by this
            // class.
            return m_Platform.SetDevicePropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Gets the value of the given device property
        /// </summary>
        /// <param name="propertyName">name of the device property</param>
        /// <param name="propertyValue">the value read</param>
        protected virtual bool getDevicePropertyValue(string propertyName, out object propertyValue)
        {
            // Virtual so that a derived class can redirect every property read, including those in
            // ReadSelectedChannel.
            return m_Platform.GetDevicePropertyValue(propertyName, out propertyValue);
        }

        #endregion

        #region public methods

		/// <summary>
		/// Returns the platform object
		/// </summary>
		/// <returns></returns>
		public DeviceExtensionBase GetPlatform()
		{
			return m_Platform;
		}

		
        /// <summary>
        /// add a vendor
        /// </summary>
        /// <param name="Name">the vendor name</param>
        /// <returns>the corresponding vendor object</returns>
        public PmCANInterfaceVendor AddVendor(string Name)
        {
            PmCANInterfaceVendor item = new PmCANInterfaceVendor(this, Name);
            m_Vendors.AddVendor(item);
            return item;
        }

        /// <summary>
        /// insert a vendor at position Index
        /// </summary>
        /// <param name="Name">the vendor name</param>
        /// <param name="Index">the index (0 ... number)</param>
        /// <returns>the corresponding vendor object</returns>
        public PmCANInterfaceVendor InsertVendor(string Name, int Index)
        {
            PmCANInterfaceVendor item = new PmCANInterfaceVendor(this, Name);
            // Index is the position in the vendor collection, from 0 up to the current count.
            m_Vendors.InsertVendor(item, Index);
            return item;
        }

        /// <summary>
        /// returns a collection of all children of this element
        /// </summary>
        /// <returns>vendors collection</returns>
		public PmCANInterfaceVendors GetAllVendors()
		{
			return m_Vendors;
		}

        /// <summary>
        /// returns the vendor object for the given vendor name
        /// </summary>
        /// <param name="Name">the search criteria</param>
        /// <returns>the vendor object of null</returns>
        public PmCANInterfaceVendor GetVendor(string Name)
        {
            return m_Vendors.GetVendor(Name);
        }

        /// <summary>
        /// deletes a vendor and all of it's children
        /// </summary>
        /// <param name="Name">vendor name</param>
        public void DeleteVendor(string Name)
        {
            m_Vendors.DeleteVendor(Name);
        }

		/// <summary>
		/// returns all channel objects that are available in the model
		/// (must be called after GetAvailableChannels and UpdateChildren)
		/// </summary>
		/// <returns>list with all channel objects</returns>
		public PmCANChannels GetAllAvailableChannels()
		{
			// A new collection is built from the model on every call; nothing is read from the
			// device. The order is vendor, then interface, then channel.
			PmCANChannels channels = new PmCANChannels();
			foreach (PmCANInterfaceVendor vendor in GetAllVendors())
			{
				foreach (PmCANInterface _interface in vendor.GetAllInterfaces())
				{
					foreach (PmCANChannel channel in _interface.GetAllChannels())
					{
						channels.AddChannel(channel);
					}
				}
			}
			return channels;
		}
        
        /// <summary>
        /// Deletes channels, interfaces and vendors that are not available in the current lists (VendorNames, Channels) 
        /// []Get available channels is executed before
        /// []Do not send intellegent configuration actions to interface or channel, such as config virtual interfaces after UpdateCANInterfaceView
        /// []First call UpdateCANInterfaceView before UpdateAvailableChannelsAndCurrentSelection              
        /// </summary>
        /// <param name="AvailableVendorNames"></param>
        /// <param name="AvailableChannels"></param>
        protected void DeleteObsolateChannels(List<string> AvailableVendorNames, List<CANChannelIdentity> AvailableChannels)
        {
            //step 1: delete not available vendors, according to the driver's special order
            PmCANInterfaceVendors vendors = GetAllVendors();
            List<string> vendorsForDelete = new List<string>();
            foreach (PmCANInterfaceVendor vendor in vendors)
            {
                //is this vendor available
                if (!AvailableVendorNames.Contains(vendor.Name) && !vendorsForDelete.Contains(vendor.Name))
                {
                    vendorsForDelete.Add(vendor.Name);
                }
            }
            foreach (string vendorName in vendorsForDelete)
            {
                vendors.DeleteVendor(vendorName);
            }

            //step 2: delete not available interface and channels, according to the driver's special order
            vendors = GetAllVendors();
            PmCANInterfaces interfaces;
            List<string> interfacesForDelete;

            List<int> channelsForDelete;
            PmCANChannels channelsInModel;

            foreach (PmCANInterfaceVendor vendor in vendors) // in the driver's order
            {
                // Interfaces are matched by serial number within the current vendor only, so the
                // same serial under another vendor does not keep this one alive.
                List<string> availableInterfaceSerialNumbers = new List<string>();
                foreach (CANChannelIdentity availableChannel in AvailableChannels)
                {
                    if ((vendor.Name == availableChannel.VendorName) &&
                        (!availableInterfaceSerialNumbers.Contains(availableChannel.InterfaceSerialNumber)))
                    {
                        availableInterfaceSerialNumbers.Add(availableChannel.InterfaceSerialNumber);
                    }
                }

                //2.1: delete the not available interfaces
                interfaces = vendor.GetAllInterfaces();
                interfacesForDelete = new List<string>();   //this is the ordinal interface list (old interfaces which are not available are deleted only)
                foreach (PmCANInterface _interface in interfaces)
                {
                    if (!availableInterfaceSerialNumbers.Contains(_interface.SerialNumber) && !interfacesForDelete.Contains(_interface.SerialNumber))
                    {
                        interfacesForDelete.Add(_interface.SerialNumber);
                    }
                }
                foreach (string interfaceSerialNumber in interfacesForDelete)
                {
                    vendor.DeleteInterface(interfaceSerialNumber);
                }

                //2.2: delete the not available channels
                interfaces = vendor.GetAllInterfaces();
                foreach (PmCANInterface _interface in interfaces)
                {
                    // Channels are matched by index within this vendor and serial number. The
                    // model's ControllerIndex is compared with the driver's ChannelIndex.
                    List<int> availableChannelIndices = new List<int>();
                    foreach (CANChannelIdentity availableChannel in AvailableChannels)
                    {
                        if ((vendor.Name == availableChannel.VendorName) && 
                            (_interface.SerialNumber == availableChannel.InterfaceSerialNumber) && 
                            (!availableChannelIndices.Contains(availableChannel.ChannelIndex)))
                        {
                            availableChannelIndices.Add(availableChannel.ChannelIndex);
                        }
                    }
                 
                    channelsInModel = _interface.GetAllChannels();
                    channelsForDelete = new List<int>();// the ordinal channel list (old channels which are not available are deleted only)
                    foreach (PmCANChannel channel in channelsInModel)
                    {
                        if (!availableChannelIndices.Contains(channel.ControllerIndex) && !channelsForDelete.Contains(channel.ControllerIndex))
                        {
                            channelsForDelete.Add(channel.ControllerIndex);
                        }
                    }
                    foreach (int channelIndex in channelsForDelete)
                    {
                        _interface.DeleteChannel(channelIndex);
                    }
                }
            }

        }


        /// <summary>
        /// Updates the available channels and the current selection
        /// </summary>
        /// <returns>the current member containing all channels to which a test bus can be assigned and the member . 
        /// It's important to notice that at least the member CurrentSelection will be completely filled, because this method performs
        /// a read access to the device properties!</returns>
        public CANSelectedChannelIdentity UpdateAvailableChannelsAndCurrentSelection()
        {
            CANSelectedChannelIdentity currentSelection;

            //get source and available source data from platform control
            ICANPlatformBase device_p = m_Platform.Device as ICANPlatformBase;
            if (null == device_p)
            {
                // Thrown when the platform's device does not implement ICANPlatformBase.
                throw new NullReferenceException();
            }
            
            /********************************Read available channels from platform*************************************/
            List<string> availableVendorNames = new List<string>();
            List<CANChannelIdentity> availableChannels = new List<CANChannelIdentity>();

            int apiResult = 0;
            string[] vendorNames;
            object[] channelInformation;
           
            // On failure both lists stay empty if HandleStack returns. The cleanup below then
            // treats every vendor in the model as unavailable.
            apiResult = device_p.CANPlatformBase_GetAvailableChannels(out vendorNames, out channelInformation);
            if (0 != apiResult)
            {
                m_Platform.HandleStack(apiResult);
            }
            else
            {
                if (null != vendorNames)
                {
                    availableVendorNames.AddRange(vendorNames);
                }

                if (null != channelInformation)
                {
                    // Each entry is an object[] of six items: vendor name, interface name, channel
                    // index (boxed int), serial number, supports-user-ID flag (boxed int, nonzero
                    // means true) and user ID. Unboxing needs an exact int, so any other numeric
                    // type throws InvalidCastException. Null entries are skipped.
                    foreach (object[] information in channelInformation)
                    {
                        if (null != information)
                        {
                            CANChannelIdentity current;
                            current.VendorName = (string)information[0];
                            current.InterfaceName = (string)information[1];
                            current.ChannelIndex = (int)information[2];
                            current.InterfaceSerialNumber = (string)information[3];
                            current.InterfaceSupportsUserID = (0 == (int)information[4] ? false : true);
                            current.InterfaceUserID = (string)information[5];
                            availableChannels.Add(current);
                        }
                    }
                }
            }

            //delete not available vendors, interfaces and channels
            DeleteObsolateChannels(availableVendorNames, availableChannels); 
            
            //insert programmatically the available vendors, interfaces and channels in model
            for (int vendorIndex = 0; vendorIndex < availableVendorNames.Count; vendorIndex++)
            {
                PmCANInterfaceVendor vendor = this.GetVendor(availableVendorNames[vendorIndex]);
                if (null == vendor)
                {
                    //insert vendor in default order
                    vendor = this.InsertVendor(availableVendorNames[vendorIndex], vendorIndex);
                }
            }
            //per vendor, interface, channel
            string currentVendorName = "";
            //counter for insert only available interfaces in model
            Dictionary<string, int> interfaceInsertCounter = new Dictionary<string, int>();
            string currentInterfaceSerialNumber = "";
            //counter for insert only available channels in model
            Dictionary<string, int> channelInsertCounter = new Dictionary<string, int>();
            
            foreach (CANChannelIdentity availableChannel in availableChannels)
            {
                PmCANInterfaceVendor vendor = this.GetVendor(availableChannel.VendorName);
                if (null != vendor)
                {
                    currentVendorName = vendor.Name;
                    // The key combines vendor, interface name and serial number, so equal serials
                    // under different vendors count separately. For example, vendor "A", interface
                    // "B" and serial "7" give "A_B_7".
                    currentInterfaceSerialNumber = currentVendorName + "_"+ availableChannel.InterfaceName + "_" + availableChannel.InterfaceSerialNumber;
                    //cumulative interfaces per vendor
                    if (!interfaceInsertCounter.ContainsKey(currentVendorName))
                    {
                        // The first occurrence starts at 0 and each later occurrence adds 1. The
                        // resulting value is used as the insert position.
                        interfaceInsertCounter.Add(currentVendorName, 0);
                    }
                    else
                    {
                        interfaceInsertCounter[currentVendorName]++;
                    }
                    //cumulative channels per physical or virtual interface
                    if (!channelInsertCounter.ContainsKey(currentInterfaceSerialNumber))
                    {
                        channelInsertCounter.Add(currentInterfaceSerialNumber, 0);
                    }
                    else
                    {
                        channelInsertCounter[currentInterfaceSerialNumber]++;
                    }
                    
                    //insert interface in default order
                    PmCANInterface _interface = vendor.GetInterface(availableChannel.InterfaceSerialNumber);
                    if (_interface == null)
                    {                        
                        _interface = vendor.InsertInterface(availableChannel.InterfaceName, availableChannel.InterfaceSerialNumber, availableChannel.InterfaceSupportsUserID, availableChannel.InterfaceUserID, interfaceInsertCounter[currentVendorName]);
                    }
					else
					{
						//synchronize flash identifier updated (or any other device properties) in tool
						if (_interface.FlashUserIdentifierSupported)
						{
							if (availableChannel.InterfaceUserID != _interface.UserIdentifier)
							{
                                _interface.SetUserIdentifier(availableChannel.InterfaceUserID);
							}
						}
					}

                    //insert channel in default order
                    PmCANChannel channel = _interface.GetChannel(availableChannel.ChannelIndex);
                    if (channel == null)
                    {            
                        channel = _interface.InsertChannel(availableChannel.ChannelIndex, channelInsertCounter[currentInterfaceSerialNumber]);
                    }
                    
                }
            }

            /****************************END Read available channels from platform*************************************/
           
            /***********************************Read current selection from platform***********************************/
            bool returnValue = this.ReadSelectedChannel(out currentSelection);

            if (returnValue == true)
            {
                //not automatic assignment and offline configuration is active, this corresponds to a misconfiguration of the
                //interface user identifier during configuration offline (=false). We use the information set in offline
                //configuration to configure the PmCANInterface and PmCANChannel objects.
                if ((false == currentSelection.AutomaticAssignment) && 
                    (true == currentSelection.OfflineConfiguration))
                {
                    PmCANInterfaceVendor vendor = this.GetVendor(currentSelection.Channel.VendorName);
                    if (null != vendor)
                    {
                        PmCANOfflineConfiguration offlineConfig = vendor.GetOfflineCongifuration();
                        offlineConfig.SetUserIdentifier(currentSelection.Channel.InterfaceUserID);
                        offlineConfig.SetChannelIndex(currentSelection.Channel.ChannelIndex);
                    }
                }
            }
            else
            {
                // A failed read of any selection property aborts the update. The model changes
                // made above are kept.
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
            }
            /***********************END Read current selection from platform***********************************/
            
            return currentSelection;
        }
                
        /// <summary>
        /// Get a string representation of the current selection
        /// </summary>
        /// <returns>a string that describes the current selection</returns>		
		public string GetSelectedChannelStringRepresentation()
		{
            CANSelectedChannelIdentity currentSelection;
			string description = "";
			bool returnValue = this.ReadSelectedChannel(out currentSelection);
			if (returnValue == true)
			{
				// The automatic-assignment flag takes precedence. The offline flag is checked only
				// when automatic assignment is off.
				if (currentSelection.AutomaticAssignment)
				{
					description = CanResources.CANInterfaceSelectionControl_AutomaticAssignmentCheckboxText;
				}
				else if (currentSelection.OfflineConfiguration)
				{
					//No access to PmCANOfflineConfiguration object instance from:
                    //the read call of this class will return a StringRepresentation as if a channel is addressed in the PmCANInterfaceVendor object
                    description = PmCANOfflineConfiguration.GetStringRepresentation(currentSelection.Channel.VendorName,
                                                                                    currentSelection.Channel.InterfaceUserID,
                                                                                    currentSelection.Channel.ChannelIndex);
				}
				else
				{
					// The manual form is vendor, interface and channel joined by ", ".
					description = String.Format("{0}, {1}, {2}", 
                        PmCANInterfaceVendor.GetStringRepresentation(currentSelection.Channel.VendorName),
						PmCANInterface.GetStringRepresentation(currentSelection.Channel.InterfaceName, currentSelection.Channel.InterfaceSerialNumber, currentSelection.Channel.InterfaceUserID, currentSelection.Channel.InterfaceSupportsUserID),
						PmCANChannel.GetStringRepresentation(currentSelection.Channel.ChannelIndex));
				}
			}
			else 
			{
				throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);            
			}
			return description;
		}

        /// <summary>
        /// Returns a string representation of the selection
        /// </summary>
        /// <returns>a string that describes the current selection</returns>
        public override string ToString()
        {
            return GetSelectedChannelStringRepresentation();
        }

        protected void UpdateCANInterfaceView()
        {
            ICANPlatformBase device_p = m_Platform.Device as ICANPlatformBase;
            if (null == device_p)
            {
                throw new NullReferenceException();
            }
            
            int apiResult = 0;
            
            /********************************Update the CAN Interface View on platform*********************************/
            apiResult = device_p.CANPlatformBase_UpdateCANInterfaceView();
            // A nonzero result goes to HandleStack.
            if (0 != apiResult)
            {
                m_Platform.HandleStack(apiResult);
                return;
            }
            /********************************END Update the CAN Interface View on platform*****************************/
        }

        /// <summary>
        /// Reads the value of the property that defines wheater the CAN interface is automatically assigned to a physical interface or not.
        /// </summary>
        /// <param name="AutomaticAssignmentState">returns the value</param>
        /// <returns>true, if the status could be read successfully, false if the status could not be read (hardware never detected or no hardware with appropriate vendor in project)</returns>
        public bool ReadAutomaticAssignment(out bool AutomaticAssignmentState)
        {
            string propertyName = "";
            object propertyValue = null;
            bool returnValue = false;

            // On a failed read the out value stays false and the method returns false.
            AutomaticAssignmentState = false;

            /**************************read all required device proeprties*******************************/
            //automatic assignment
            // Read by the name that WriteAutomaticAssignment writes.
            propertyName = DEV_PROP_AUTOMATIC_ASSIGNMENT;
            returnValue = getDevicePropertyValue(propertyName, out propertyValue);
            if (true == returnValue)
            {
                // The property is stored as an int. Unboxing requires a boxed int, and any nonzero
                // value means true.
                AutomaticAssignmentState = (0 == (int)propertyValue ? false : true);
            }
            /************************END read all required device proeprties*****************************/

            return returnValue;
        }

        /// <summary>
        /// Sets the value of the property that defines wheater the CAN interface is automatically assigned to a physical interface or not.
        /// </summary>
        /// <param name="AutomaticAssignmentState">sets the current setting.</param>
        /// <param name="UpdateInterfaceView">updates the CAN interface view in the platform (automatic or manual is possible)</param>
        /// <returns>true, if write was successfull, false otherwise</returns>
        public bool WriteAutomaticAssignment(bool AutomaticAssignmentState, bool UpdateInterfaceView)
        {
            object propertyValue = null;
            bool returnValue = false;

            /**************************write all required device proeprties*******************************/
            //Boolean setting is written as integer with values 1 and 0 (see PropertyGrids at ConfigurationDesk and ControlDesk as example)
            propertyValue = (true == AutomaticAssignmentState) ? 1 : 0;
            // Writes always target the property name without the "__ForConnect" suffix, whatever
            // the connection state.
            returnValue = setDevicePropertyValue(DEV_PROP_AUTOMATIC_ASSIGNMENT, propertyValue);
            
            // The view update runs even when the write failed.
            if (UpdateInterfaceView)
            {
                this.UpdateCANInterfaceView();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the current selection out of the different channel properties
        /// </summary>
        /// <param name="CurrentSelection">sets the CANSelectedChannel object which describes the result</param>
        /// <returns>true if reading of the properties was sucessful, false otherwise</returns>
        public bool ReadSelectedChannel(out CANSelectedChannelIdentity CurrentSelection)
        {
            bool isForConnectExtension = false;
            string propertyName = "";
            object propertyValue = null;
            bool returnValue = false;

            CANSelectedChannelIdentity.InitData(out CurrentSelection);

            /**************************read all required device proeprties*******************************/

            //special switching case
            // The properties are read by the names that WriteSelectedChannel writes, so no
            // suffix is appended.
            isForConnectExtension = false;

            //Read Automatic assignment setting
            bool AutomaticAssignment = false;
            // Reads are chained in a fixed order: automatic assignment, offline flag, vendor,
            // interface name, channel index, serial number, user ID, user-ID support. The first
            // failure stops the chain, and the remaining fields keep the values set by InitData.
            returnValue = this.ReadAutomaticAssignment(out AutomaticAssignment);
            if (returnValue)
            {
                CurrentSelection.AutomaticAssignment = AutomaticAssignment;
            }

            //Boolean setting is read as integer with values 1 and 0 (see PropertyGrids at ConfigurationDesk and ControlDesk as example)
            if (returnValue)
            {
                propertyName = DEV_PROP_OFFLINE_CONFIGURATION;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.OfflineConfiguration = (0 == (int)propertyValue ? false : true);
                }
            }

            if (returnValue)
            {
                propertyName = DEV_PROP_VENDOR_NAME;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.VendorName = (string)propertyValue;
                }
            }

            if (returnValue)
            {
                propertyName = DEV_PROP_INTERFACE_NAME;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.InterfaceName = (string)propertyValue;
                }
            }
            if (returnValue)
            {
                propertyName = DEV_PROP_CHANNEL_INDEX;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.ChannelIndex = (int)propertyValue;
                }
            }
            if (returnValue)
            {
                propertyName = DEV_PROP_INTERFACE_SERIAL_NUMBER;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.InterfaceSerialNumber = (string)propertyValue;
                }
            }
            if (returnValue)
            {
                propertyName = DEV_PROP_INTERFACE_USER_ID;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.InterfaceUserID = (string)propertyValue;
                }
            }

            //Boolean setting is read as integer with values 1 and 0 (see PropertyGrids at ConfigurationDesk and ControlDesk as example)
            if (returnValue)
            {
                propertyName = DEV_PROP_INTERFACE_SUPPORTS_USER_ID;
                if (isForConnectExtension)
                {
                    propertyName += DEV_PROP_EXTENSION_FOR_CONNECT;
                }
                returnValue = getDevicePropertyValue(propertyName, out propertyValue);
                if (true == returnValue)
                {
                    CurrentSelection.Channel.InterfaceSupportsUserID = (0 == (int)propertyValue ? false : true);
                }
            }

            /************************END read all required device proeprties*****************************/

            return returnValue;
        }

        /// <summary>
        /// Sets the selected channel object in the platform control (and only in the platform!)
        /// </summary>
        /// <param name="CurrentSelection">the selected channel object that should be set in the control</param>
        /// <returns>true if the write was successful, false otherwise</returns>
        public bool WriteSelectedChannel(CANSelectedChannelIdentity CurrentSelection)
        {
            object propertyValue = null;
            bool returnValue = false;

            /**************************write all required device proeprties*******************************/
            
            //AutomaticAssignment = true means no explicit channel has been selected, AutomaticAssignment = PmFalse
            // means that a channel has been selected explicitly and the subsequent test setup is scanned for
            //one of the assigned interfaces and channels. If the scan is not successful, a warning occurs.
            returnValue = this.WriteAutomaticAssignment(CurrentSelection.AutomaticAssignment, false);

            //Boolean settings are written as integer with values 1 and 0 (see PropertyGrids at ConfigurationDesk and ControlDesk as example)
            //OfflineConfiguration
            if (returnValue)
            {
                // The first failed write stops the chain. Properties after it keep whatever value
                // the device already held.
                propertyValue = (true == CurrentSelection.OfflineConfiguration) ? 1 : 0;
                returnValue = setDevicePropertyValue(DEV_PROP_OFFLINE_CONFIGURATION, propertyValue);
            }

            if (returnValue)
            {
                propertyValue = CurrentSelection.Channel.VendorName;
                returnValue = setDevicePropertyValue(DEV_PROP_VENDOR_NAME, propertyValue);
            }

            if (returnValue)
            {
                propertyValue = CurrentSelection.Channel.InterfaceName;
                returnValue = setDevicePropertyValue(DEV_PROP_INTERFACE_NAME, propertyValue);
            }
            if (returnValue)
            {
                propertyValue = CurrentSelection.Channel.ChannelIndex;
                returnValue = setDevicePropertyValue(DEV_PROP_CHANNEL_INDEX, propertyValue);
            }
            if (returnValue)
            {
                propertyValue = CurrentSelection.Channel.InterfaceSerialNumber;
                returnValue = setDevicePropertyValue(DEV_PROP_INTERFACE_SERIAL_NUMBER, propertyValue);
            }
            //InterfaceUserID
            if (returnValue)
            {
                //no type conversion needed
                propertyValue = CurrentSelection.Channel.InterfaceUserID;
                returnValue = setDevicePropertyValue(DEV_PROP_INTERFACE_USER_ID, propertyValue);
            }

            //Boolean settings are written as integer with values 1 and 0 (see PropertyGrids at ConfigurationDesk and ControlDesk as example)
            if (returnValue)
            {
                //Boolean setting is written as integer
                propertyValue = (true == CurrentSelection.Channel.InterfaceSupportsUserID) ? 1 : 0;
                returnValue = setDevicePropertyValue(DEV_PROP_INTERFACE_SUPPORTS_USER_ID, propertyValue);
            }
            /************************END write all required device proeprties*****************************/

            //Update the complete interface view
            this.UpdateCANInterfaceView();

            return returnValue;
        }

        
        /// <summary>
        /// Reads the IP addresses searched for interfaces
        /// </summary>
        /// <param name="IpAddresses">the addresses read</param>
        /// <returns>true if the addresses could be read</returns>
        public bool ReadSearchAttributes_IpAddresses(out List<string> IpAddresses)
        {
            object propertyValue = null;
            IpAddresses = new List<string>();
            bool returnValue = getDevicePropertyValue(DEV_PROP_SEARCH_ATTRIBUTES_IP_ADDRESSES, out propertyValue);
            if (returnValue && (null != propertyValue))
            {
                IpAddresses.AddRange((string[])propertyValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Writes the IP addresses searched for interfaces
        /// </summary>
        /// <param name="IpAddresses">the addresses to write</param>
        /// <returns>true if the addresses could be written</returns>
        public bool WriteSearchAttributes_IpAddresses(List<string> IpAddresses)
        {
            return setDevicePropertyValue(DEV_PROP_SEARCH_ATTRIBUTES_IP_ADDRESSES, IpAddresses.ToArray());
        }

        /// <summary>
        /// Update interface selection properties in auomation mode
        /// </summary>
        /// <param name="InterfacePropertyName"></param>
        public void UpdateXGridProperty(string InterfacePropertyName)
        {
            // update in xgrids
            m_Platform.Update(m_Platform, InterfacePropertyName);

        }
        	
		#endregion

        #region public properties

        /// <summary>
        /// Gets/Sets the value of the property that defines wheater the CAN interface is automatically assigned to 
        /// a physical interface or not.
        /// </summary>
        public bool AutomaticAssignment
        {
            get
            {
                bool AutomaticAssignmentState = false;
                bool returnValue = this.ReadAutomaticAssignment(out AutomaticAssignmentState);
                if (!returnValue)
                {
                    // A failed read is reported as a COM exception rather than returning a
                    // default.
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                return AutomaticAssignmentState;
            }
            set
            {
                // This check runs before anything is read or written, including the model refresh
                // below.
                m_Platform.CheckDeviceStateDisconnected();

                //ensure that SelectedChannel at least is filled with useful data if it is checked by automation
                if (AutomationFlag.IsAutomated && !value)
                {
                    CANSelectedChannelIdentity currentSelection = this.UpdateAvailableChannelsAndCurrentSelection();
                    // A selection counts as incomplete when any of these holds: the vendor is
                    // empty, the channel index is 0 or less, or the user ID is empty in offline
                    // mode. Outside offline mode it is also incomplete when the interface name or
                    // serial number is empty. Valid channel indices therefore start at 1.
                    if (("" == currentSelection.Channel.VendorName) ||
                        (0 >= currentSelection.Channel.ChannelIndex) ||
                        ((false == currentSelection.OfflineConfiguration) &&
                            (("" == currentSelection.Channel.InterfaceName) ||
                            ("" == currentSelection.Channel.InterfaceSerialNumber))) ||
                        ((true == currentSelection.OfflineConfiguration) && 
                            ("" == currentSelection.Channel.InterfaceUserID)))
                    {
                        // Candidates come from the model that the update above just rebuilt, in
                        // vendor, interface, channel order. The first channel on an interface not
                        // named "Virtual" is selected.
                        PmCANChannels availableChannels = this.GetAllAvailableChannels();
                        //set to the first one, but not the test bus virtual channel
                        bool isSelected = false;
                        if (0 < availableChannels.Count)
                        {
                            foreach (PmCANChannel channel in availableChannels)
                            {
                                if (NAME_INTERFACE_VIRTUAL != channel.GetInterface().Name)
                                {
                                    channel.Select();
                                    isSelected = true;
                                    break;
                                }
                            }
                        }
                        // If no such channel exists, the exception leaves the assignment property
                        // unwritten, so automatic assignment stays on.
                        if (!isSelected)
                        {
                            throw new COMException(CanResources.IDS_EXCEPT_DeactivateAutoAssignmentError);
                        }
                    }
                }

                {
                    //careful: at the moment just a write property approach
                    bool returnValue = this.WriteAutomaticAssignment(value, true);
                    // Once it gets here, a channel chosen above may already have been selected
                    // even though this write failed.
                    if (!returnValue)
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                    }
                    // The property grids are refreshed only for calls that come through
                    // automation.
                    if (AutomationFlag.IsAutomated)
                    {
                        //update XGrids of CDesk XGrids
                        this.UpdateXGridProperty("InterfaceSelectionForPropertyGrid");
                    }
                }
            }
        }

        /// <summary>
        /// Gets a collection of available channels read from platform
        /// </summary>
        public PmCANChannels AvailableChannels
        {
            get
            {
                // Built from the in-memory model, so it reflects only the last
                // UpdateAvailableChannelsAndCurrentSelection.
                return this.GetAllAvailableChannels();
            }
        }
             
        /// <summary>
        /// Gets the vendor collection
        /// </summary>
        public PmCANInterfaceVendors Vendors
        {
            get
            {
                return m_Vendors;
            }
        }

        /// <summary>
        /// Gets the search attributes for the discovery of interfaces
        /// </summary>
        public PmCANInterfaceSearchAttributes InterfaceSearchAttributes
        {
            get
            {
                return m_InterfaceSearchAttributes;
            }
        }

        /// <summary>
        /// Gets/Sets whether the IP addresses are inherited from another platform; the search
        /// attributes are then not written
        /// </summary>
        public bool IpAddressInheritanceEnabled { get; set; }

        /// <summary>
        /// Gets the current selection representation 
        /// </summary>
        public PmCANSelectedChannel SelectedChannel
        {
            get
            {
                return m_CurrentSelection;
            }
        }
        
        #endregion

    }
}
