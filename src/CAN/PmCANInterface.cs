/*
 * Holds the cached description of one CAN interface and the collection of its channels, and
 * exposes both to in-process callers and to COM automation. The description covers vendor, name,
 * serial number, user-identifier support and the user identifier itself. Each explicit
 * IPmCANInterface member re-runs itself on the invoker's thread through m_STAInvoker when called
 * from another thread, then calls the matching public member inside an AutomationFlag scope.
 * Writing the user identifier flashes it to the device through the platform reached via
 * m_CANInterfaceSelection, then updates the cached value and, when this interface is the manually
 * selected one, the stored channel selection. Channels are created with references back to the
 * selection object and to this interface.
 */
namespace torneTec.PlatformObjects.CAN
{
    using System;
    using System.Runtime.InteropServices;
    using torneTec.Common.Automation;
    using torneTec.PlatformManagement.Automation;
    using torneTec.PlatformObjects.Common.Resources;

    /// <summary>
    /// This class provides accessibility to CAN interface specific information.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), ComDefaultInterface(typeof(IPmCANInterface))]
    public class PmCANInterface : IPmCANInterface
    {
        /// <summary>
        /// Each instance owns its own invoker, and every explicit interface member asks it whether
        /// the current thread must hand the call over before touching any state.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        /// <summary>
        /// Supplies the platform used when flashing a user identifier and the stored channel
        /// selection that is kept in step with it; it is also handed to every channel created here.
        /// </summary>
        private PmCANInterfaceSelection m_CANInterfaceSelection;
        private PmCANInterfaceVendor m_Vendor;
        private string m_Name;
        private string m_SerialNumber;
        private bool m_UserIdentifierSupported;
        /// <summary>
        /// Cached copy of the identifier on the device; it changes only after a successful flash or
        /// through SetUserIdentifier.
        /// </summary>
        private string m_UserIdentifier;
        private PmCANChannels m_Channels;

        /// <summary>
        /// Initializes a new instance of the PmCANInterface class.
        /// </summary>
        /// <param name="CANInterfaceSelection">Reference to CAN interface selection object</param>
        /// <param name="Vendor">Interface vendor</param>
        /// <param name="Name">Interface name</param>
        /// <param name="SerialNumber">Interface serial number</param>
        /// <param name="UserIdentifierSupported">Indicates whether user identifier is supported</param>
        /// <param name="UserIdentifier">User identifier</param>
        public PmCANInterface(PmCANInterfaceSelection CANInterfaceSelection, PmCANInterfaceVendor Vendor, string Name, string SerialNumber, bool UserIdentifierSupported, string UserIdentifier)
        {
            m_CANInterfaceSelection = CANInterfaceSelection;
            m_Vendor = Vendor;
            m_Name = Name;
            m_SerialNumber = SerialNumber;
            m_UserIdentifierSupported = UserIdentifierSupported;
            m_UserIdentifier = UserIdentifier;
            // Starts empty; channels are added afterwards through AddChannel or InsertChannel.
            m_Channels = new PmCANChannels();
        }

        #region interface IPmCANInterface implementation
        string IPmCANInterface.Name
        {
            get
            {
                // When the caller is not on the invoker's thread, the lambda re-enters this same
                // explicit getter on that thread, so the second pass reaches the AutomationFlag
                // branch below; the other explicit members follow the same pattern.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callWrapper = new STAInvoker.STACallWrapper<string>(() => ((IPmCANInterface)this).Name);
                    return m_STAInvoker.Call<string>(callWrapper);
                }

                // The using block ends the AutomationFlag scope as soon as the public member
                // returns, including when it throws.
                using (new AutomationFlag(true))
                {
                    return this.Name;
                }
            }
        }

        string IPmCANInterface.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callWrapper = new STAInvoker.STACallWrapper<string>(() => ((IPmCANInterface)this).SerialNumber);
                    return m_STAInvoker.Call<string>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.SerialNumber;
                }
            }
        }

        IPmCANInterfaceVendor IPmCANInterface.Vendor
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCANInterfaceVendor> callWrapper = new STAInvoker.STACallWrapper<IPmCANInterfaceVendor>(() => ((IPmCANInterface)this).Vendor);
                    return m_STAInvoker.Call<IPmCANInterfaceVendor>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.Vendor;
                }
            }
        }

        bool IPmCANInterface.FlashUserIdentifierSupported
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> callWrapper = new STAInvoker.STACallWrapper<bool>(() => ((IPmCANInterface)this).FlashUserIdentifierSupported);
                    return m_STAInvoker.Call<bool>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.FlashUserIdentifierSupported;
                }
            }
        }

        string IPmCANInterface.UserIdentifier
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> callWrapper = new STAInvoker.STACallWrapper<string>(() => ((IPmCANInterface)this).UserIdentifier);
                    return m_STAInvoker.Call<string>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.UserIdentifier;
                }
            }

            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The void wrapper passes the incoming value as an argument, so the marshalled
                    // call re-enters this setter with the same value on the invoker's thread.
                    STAInvoker.STACallWrapperVoid<string> callWrapper = new STAInvoker.STACallWrapperVoid<string>(newValue => ((IPmCANInterface)this).UserIdentifier = newValue);
                    m_STAInvoker.Call<string>(callWrapper, value);
                    // Returns at once because the marshalled call has already done the whole
                    // assignment, including the configuration check below.
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // Reads an application-domain slot that can block configuration changes; when
                    // nothing is stored there, or the stored value is not an object array, the
                    // check is skipped.
                    object[] configData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];

                    if (null != configData)
                    {
                        // Blocking needs exactly two elements, a false bool followed by a message:
                        // { false, "locked" } throws with "locked", while { true, "locked" } or a
                        // three-element array lets the write through.
                        if ((2 == configData.Length) && (configData[0] is bool) && (!((bool)configData[0])))
                        {
                            string exMessage = configData[1] as string;

                            // If the second element is not a string, the write still goes ahead
                            // even though the flag is false.
                            if (exMessage != null)
                            {
                                throw new InvalidOperationException(exMessage);
                            }
                        }
                    }

                    // Delegates to the public setter, which does the validation, the flash and the
                    // selection update.
                    this.UserIdentifier = value;
                }
            }
        }

        IPmCANChannels IPmCANInterface.Channels
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCANChannels> callWrapper = new STAInvoker.STACallWrapper<IPmCANChannels>(() => ((IPmCANInterface)this).Channels);
                    return m_STAInvoker.Call<IPmCANChannels>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.Channels;
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the vendor of the current CAN interface.
        /// </summary>
        public PmCANInterfaceVendor Vendor
        {
            get
            {
                return m_Vendor;
            }
        }

        /// <summary>
        /// Gets the name of the CAN interface.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Gets the serial number of the CAN interface.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
        }

        /// <summary>
        /// Gets whether the CAN interface supports user identifier.
        /// </summary>
        public bool FlashUserIdentifierSupported
        {
            get
            {
                return m_UserIdentifierSupported;
            }
        }

        /// <summary>
        /// Gets or sets the user identifier of the CAN interface.
        /// </summary>
        public string UserIdentifier
        {
            get
            {
                return m_UserIdentifier;
            }

            // Support, platform presence and disconnected state are checked before the value is
            // looked at, so a write on an interface without user-identifier support throws
            // COMException even when the value is unchanged.
            set
            {
                if (false == m_UserIdentifierSupported)
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }

                // The platform is fetched from the selection object on each write, so that object
                // decides which device is flashed.
                DeviceExtensionBase basePlatform = m_CANInterfaceSelection.GetPlatform();

                if (null == basePlatform)
                {
                    throw new NullReferenceException();
                }

                // Runs before trimming or flashing, so any exception it raises leaves both the
                // device and the cached identifier untouched.
                basePlatform.CheckDeviceStateDisconnected();

                // Leading and trailing whitespace is dropped before the length check and the
                // comparison, so "  Bench1  " is stored as "Bench1", and setting it again later
                // counts as unchanged.
                string newUserIdentifier = value.Trim();

                // The limit applies to the trimmed text: 123 characters are accepted and 124 throw
                // ArgumentException; a 130-character value with four spaces on each side trims to
                // 122 and passes.
                if (123 < newUserIdentifier.Length)
                {
                    throw new ArgumentException();
                }

                // An unchanged value skips both the device write and the selection update.
                if (newUserIdentifier != m_UserIdentifier)
                {
                    // The device must implement ICANPlatformBase to be flashed; any other device
                    // type ends in the NullReferenceException below.
                    ICANPlatformBase canPlatformBase = basePlatform.Device as ICANPlatformBase;
                    int result;

                    if (null != canPlatformBase)
                    {
                        result = 0;
                        // The flash is addressed by vendor name, interface name and serial number,
                        // the same three values matched against the selection further down.
                        result = canPlatformBase.CANPlatformBase_FlashUserID(m_Vendor.Name, m_Name, m_SerialNumber, newUserIdentifier);

                        // A nonzero result goes to the platform's HandleStack and the cached
                        // identifier keeps its old value; only a zero result updates the cache.
                        if (0 != result)
                        {
                            basePlatform.HandleStack(result);
                        }
                        else
                        {
                            m_UserIdentifier = newUserIdentifier;
                        }
                    }
                    else
                    {
                        throw new NullReferenceException();
                    }

                    CANSelectedChannelIdentity currentSelection;
                    bool bOK = false;

                    // The selection is read after the flash attempt, so a failed read throws
                    // COMException without undoing the flash.
                    bOK = m_CANInterfaceSelection.ReadSelectedChannel(out currentSelection);

                    if (false == bOK)
                    {
                        throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                    }

                    // The selection is updated only when a channel was chosen manually for an
                    // online configuration and that channel belongs to this exact interface,
                    // matched by vendor, name and serial number.
                    if ((false == currentSelection.AutomaticAssignment) && (false == currentSelection.OfflineConfiguration) &&
                        (m_Vendor.Name == currentSelection.Channel.VendorName) &&
                        (m_Name == currentSelection.Channel.InterfaceName) &&
                        (m_SerialNumber == currentSelection.Channel.InterfaceSerialNumber))
                    {
                        // m_UserIdentifier is copied here, so the selection receives whatever the
                        // cache holds after the flash step.
                        currentSelection.Channel.InterfaceUserID = m_UserIdentifier;
                        bOK = m_CANInterfaceSelection.WriteSelectedChannel(currentSelection);

                        if (false == bOK)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                        }

                        // UpdateXGridProperty is called for the interface-selection grid property
                        // only when AutomationFlag.IsAutomated is true.
                        if (AutomationFlag.IsAutomated)
                        {
                            m_CANInterfaceSelection.UpdateXGridProperty("InterfaceSelectionForPropertyGrid");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the CAN channels object collection.
        /// </summary>
        public PmCANChannels Channels
        {
            get
            {
                return m_Channels;
            }
        }

        /// <summary>
        /// Gets interface vendor object.
        /// </summary>
        /// <returns>PmCANInterfaceVendor object</returns>
        public PmCANInterfaceVendor GetVendor()
        {
            return m_Vendor;
        }

        /// <summary>
        /// Sets the user identifier.
        /// </summary>
        /// <param name="UserIdentifier">User identifier</param>
        public void SetUserIdentifier(string UserIdentifier)
        {
            // Writes the cache directly, with none of the support, length or device-state checks
            // of the UserIdentifier setter and without flashing the device.
            m_UserIdentifier = UserIdentifier;
        }

        /// <summary>
        /// Adds a CAN channel object to the collection.
        /// </summary>
        /// <param name="ChannelIndex">Channel index</param>
        /// <returns>PmCANChannel object</returns>
        public PmCANChannel AddChannel(int ChannelIndex)
        {
            // The new channel holds references to the shared selection object and to this
            // interface.
            PmCANChannel channelObj = new PmCANChannel(m_CANInterfaceSelection, this, ChannelIndex);
            m_Channels.AddChannel(channelObj);
            return channelObj;
        }

        /// <summary>
        /// Inserts a CAN channel object to the collection.
        /// </summary>
        /// <param name="ChannelIndex">Channel index</param>
        /// <param name="Index">Index position where the channel object is to be inserted</param>
        /// <returns>A PmCANChannel objet</returns>
        public PmCANChannel InsertChannel(int ChannelIndex, int Index)
        {
            PmCANChannel channelObj = new PmCANChannel(m_CANInterfaceSelection, this, ChannelIndex);
            // Index is the position inside m_Channels, while ChannelIndex is the value stored in
            // the channel itself; the two need not match.
            m_Channels.InsertChannel(channelObj, Index);
            return channelObj;
        }

        /// <summary>
        /// Gets all CAN channels.
        /// </summary>
        /// <returns>PmCANChannels containing all channels of the interface</returns>
        public PmCANChannels GetAllChannels()
        {
            return m_Channels;
        }

        /// <summary>
        /// Gets a CAN channel object specified by the channel index.
        /// </summary>
        /// <param name="ChannelIndex">Channel index</param>
        /// <returns>The corresponding CAN channel object</returns>
        public PmCANChannel GetChannel(int ChannelIndex)
        {
            return m_Channels.GetChannel(ChannelIndex);
        }

        /// <summary>
        /// Deletes a CAN channel specified by the channel index.
        /// </summary>
        /// <param name="ChannelIndex">Channel index</param>
        public void DeleteChannel(int ChannelIndex)
        {
            m_Channels.DeleteChannel(ChannelIndex);
        }

        /// <summary>
        /// Gets the string representation of interface SerialNumber/Name/Userindentifier.
        /// </summary>
        /// <param name="Name">Interface name</param>
        /// <param name="SerialNumber">Interface serial number</param>
        /// <param name="UserIdentifier">Interface user identifier</param>
        /// <param name="UserIdentifierSupported">Indicates whether interface supports user identifier</param>
        /// <returns>String representation of the interface</returns>
        public static string GetStringRepresentation(string Name, string SerialNumber, string UserIdentifier, bool UserIdentifierSupported)
        {
            // An interface with an empty serial number is shown by its name even when it has a
            // user identifier; a null serial number is not equal to String.Empty, so it falls
            // through to the second branch.
            if (String.Empty == SerialNumber)
            {
                return Name;
            }
            else
            {
                // With name "A", serial "123", identifier "Rig" and support true the result is
                // "Rig"; with support false or an empty identifier it is "A".
                if (UserIdentifierSupported && (String.Empty != UserIdentifier))
                {
                    return UserIdentifier;
                }
                else
                {
                    return Name;
                }
            }
        }

        /// <summary>
        /// Returns an identifier to present the interface in a name.
        /// </summary>
        /// <returns>Identifier to present interface</returns>
        public override string ToString()
        {
            // Uses the cached fields, so the text reflects the last successful flash or
            // SetUserIdentifier call.
            return GetStringRepresentation(m_Name, m_SerialNumber, m_UserIdentifier, m_UserIdentifierSupported);
        }
    }
}
