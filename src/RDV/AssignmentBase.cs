using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.Common.Wizard;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV.Resources;
using torneTec.PlatformObjects.UITypeEditors;
using System.Runtime.InteropServices;
using torneTec.Visualization;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Summary description for AssignmentBase.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    public class AssignmentBase : IRestrictEnumeration, IWizardPane, IWizardCaptionStringProvider, IWizardInhibitNextPage, INotifyPropertyChanged, IRecentNetworkClients
    {
        /// <summary>
        /// Initializes a new instance with the given assignment controller.
        /// </summary>
        public AssignmentBase(AssignmentControllerBase assignmentController)
        {
            m_assignmentController = assignmentController;

            // The controller is required; a missing one fails creation with a COMException instead
            // of producing an object that cannot read or store anything.
            if (m_assignmentController == null)
            {
                throw new COMException(String.Format(RDVResources.IDS_CREATION_FAILED, "AssignmentBase"));
            }
        }

        private AssignmentControllerBase m_assignmentController;

        /// <summary>
        /// Pane Enter Method
        /// </summary>
        public void PaneEntered()
        {
            // do nothing
        }
        /// <summary>
        /// Pane Left
        /// </summary>
        public void PaneLeft()
        {
            // do nothing
        }
        /// <summary>
        /// Pane Canceled
        /// </summary>
        public void WizardCanceled()
        {
            // do nothing
        }
        /// <summary>
        /// Wizard Finished
        /// </summary>
        public void WizardFinished()
        {
            // do nothing
        }

        /// <summary>
        /// Gets the description for the assignment.
        /// </summary>
        [Browsable(false)]
        public virtual string CaptionString
        {
            get
            {
                return RDVResources.IDS_DISPLAY_NAME_HARDWARE_ASSIGNMENT;
            }
        }

        /// <summary>
        /// Is Switch to Next Page allowed.
        /// </summary>
        /// <returns>True, if the assignment parameters are valid; else, false.</returns>
        [Browsable(false)]
        public bool IsSwitchToNextPageAllowed
        {
            get
            {
                // With no controller nothing blocks the wizard. On failure, raising
                // PortAddressInternal makes the grid re-query and redraw, so the entry that failed
                // is shown again.
                bool assignmentOk = true;

                if (m_assignmentController != null)
                {
                    assignmentOk = m_assignmentController.CheckAssignmentParameter();

                    if (assignmentOk == false)
                    {
                        UpdateGridProperty("PortAddressInternal");
                    }
                }

                return assignmentOk;
            }
        }

        /// <summary>
        /// The port address the associated processing board is addressed to.
        /// </summary>
        [Browsable(false)]
        public virtual int PortAddress
        {
            get
            {
                // Reads the display string and parses it back as hex, e.g. "0x1F" gives 31. Both
                // the placeholder, which stands for address 0, and a string RotarySwitch rejects
                // throw a COMException rather than returning 0.
                string sPortAddress = this.PortAddressInternal;
                int intPortAddress = 0;
                if (RDVResources.IDS_DEFAULT_VALUE != sPortAddress)
                {
                    if (RotarySwitch.IsValidPortString(sPortAddress))
                    {
                        sPortAddress = sPortAddress.Trim();
                        // The prefix must be stripped first, because AllowHexSpecifier accepts
                        // only bare hex digits.
                        if (sPortAddress.StartsWith("0x"))
                        {
                            sPortAddress = sPortAddress.Remove(0, 2);
                        }

                        intPortAddress = int.Parse(sPortAddress, System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    else
                        throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }
                else
                    throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                return intPortAddress;
            }
            set
            {
                // Stored as bare uppercase hex with no "0x" prefix, e.g. 31 becomes "1F"; the
                // PortAddressInternal setter accepts both forms and reads them as hex.
                CheckAssignmentEditable();
                Int64 iValue = (Int64)value;
                String sPortAddress = RDVResources.IDS_DEFAULT_VALUE;

                sPortAddress = iValue.ToString("X");
                this.PortAddressInternal = sPortAddress;
                UpdateGridProperty("PortAddressInternal");
            }
        }

        /// <summary>
        /// The serial number of the associated processing board.
        /// </summary>
        [Browsable(false)]
        public virtual int SerialNumber
        {
            get
            {
                string sSerialNumber = SerialNumberInternal;
                int iSerialNumber = 0;

                // The placeholder and any non-numeric text both give 0, mirroring how the internal
                // getter shows 0 as the placeholder.
                if (RDVResources.IDS_DEFAULT_VALUE != sSerialNumber)
                {
                    int.TryParse(sSerialNumber, out iSerialNumber);
                }
                return iSerialNumber;
            }
            set
            {
                CheckAssignmentEditable();
                Int64 iValue = (Int64)value;
                String sSerialNumber = RDVResources.IDS_DEFAULT_VALUE;

                sSerialNumber = iValue.ToString();
                this.SerialNumberInternal = sSerialNumber;
                UpdateGridProperty("SerialNumberInternal");
            }
        }

        /// <summary>
        /// The global type of the interface connected to the associated target.
        /// </summary>
        [Browsable(false)]
        public virtual InterfaceConnectionType ConnectionType
        {
            get
            {
                return this.ConnectionTypeInternal;
            }
            set
            {
                // Checks global state.
                CheckAssignmentEditable();

                InterfaceConnectionType type = InterfaceConnectionType.GUEST_OS_CLIENT;
                type = value;

                // The type is checked before it is stored, because the internal setter swallows
                // controller errors and would hide an unsupported value.
                if (SupportsInterfaceConnectionType(type))
                {
                    ConnectionTypeInternal = type;
                    // Update other dependent properties.
                    UpdateGridProperty("ConnectionTypeInternal");
                    // NetClient visibility depends on the connection type, so the grid must
                    // re-query it as well.
                    UpdateGridProperty("NetClientInternal");
                }
                else
                {
                    throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE);
                }
            }
        }

        /// <summary>
        /// The name of the network client connected to the associated processing board.
        /// </summary>
        [Browsable(false)]
        public virtual string NetClient
        {
            get
            {
                string retString = NetClientInternal;
                if (RDVResources.IDS_DEFAULT_VALUE == retString)
                    retString = String.Empty;
                return retString;
            }
            set
            {
                CheckAssignmentEditable();
                NetClientInternal = value;
                UpdateGridProperty("NetClientInternal");
            }
        }
        /// <summary>
        /// The assignment mode of the associated processing board.
        /// </summary>
        [Browsable(false)]
        public virtual AssignmentMode Mode
        {
            get
            {
                return this.ModeInternal;
            }
            set
            {
                // Check assignment editable state and throw a COMException in case the state is not editable.
                CheckAssignmentEditable();

                AssignmentMode mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                mode = value;

                // The mode is validated here because ModeInternal silently ignores rejected
                // values, and a COM caller needs the ArgumentException.
                if (this.SupportsAssignmentMode(mode))
                {
                    this.ModeInternal = mode;
                    // Update other dependent properties.
                    UpdateGridProperty("ModeInternal");
                }
                else
                {
                    throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_ARGUMENT_OUT_OF_RANGE);
                }
            }
        }
        /// <summary>
        /// The name of the associated processing board.
        /// </summary>
        [Browsable(false)]
        public virtual string BoardName
        {
            get
            {
                string retString = this.BoardNameInternal;
                if (RDVResources.IDS_DEFAULT_VALUE == retString)
                    retString = String.Empty;
                return retString;
            }
            set
            {
                // Check assignment editable state and throw a COMException in case the state is not editable.
                CheckAssignmentEditable();

                this.BoardNameInternal = value;
                // Update other dependent properties.
                UpdateGridProperty("BoardNameInternal");
            }
        }

        /// <summary>
        /// The MAC address of the associated target.
        /// </summary>
        [Browsable(false)]
        public virtual string MACAddress
        {
            get
            {
                string retString = MACAddressInternal;
                if (RDVResources.IDS_DEFAULT_VALUE == retString)
                    retString = String.Empty;
                return retString;
            }
            set
            {
                CheckAssignmentEditable();
                if (m_assignmentController != null)
                {
                    // The controller validates the address before it is stored; an invalid one
                    // throws and leaves the stored value unchanged.
                    if (m_assignmentController.IsValidMacAddress(value, true))
                    {
                        this.MACAddressInternal = value;
                        // Update other dependent properties.
                        UpdateGridProperty("MACAddressInternal");
                    }
                    else
                    {
                        throw new ArgumentException(CommonResources.IDS_EXCEPT_INVALID_ASSIGNMENT_MACADDRESS);
                    }
                }
            }
        }

        /// <summary>
        /// The alias name of the associated target.
        /// </summary>
        [Browsable(false)]
        public virtual string AliasName
        {
            get
            {
                string retString = this.AliasNameInternal;
                if (RDVResources.IDS_DEFAULT_VALUE == retString)
                    retString = String.Empty;
                return retString;
            }
            set
            {
                CheckAssignmentEditable();
                this.AliasNameInternal = value;
                // Update other dependent properties.
                UpdateGridProperty("AliasNameInternal");
            }
        }

        /// <summary>
        /// Returns whether the given assignment mode is supported or not.
        /// </summary>
        /// <param name="mode">The assignment mode in question.</param>
        /// <returns>True, if the given mode is supported; else, false.</returns>
        public virtual bool SupportsAssignmentMode(AssignmentMode mode)
        {
            bool isSupported = false;
            if (m_assignmentController != null)
            {
                isSupported = m_assignmentController.SupportsAssignmentMode(mode);
            }

            return isSupported;
        }
        /// <summary>
        /// Returns whether the given interface connection type is supported or not.
        /// </summary>
        /// <param name="type">The connection type in question.</param>
        /// <returns>True, if the given connection type is supported; else, false.</returns>
        public virtual bool SupportsInterfaceConnectionType(InterfaceConnectionType type)
        {
            bool isSupported = false;
            if (m_assignmentController != null)
            {
                isSupported = m_assignmentController.SupportsConnectionType(type);
            }

            return isSupported;
        }

        /// <summary>
        /// Specifies whether the board name property shall be shown in the property grid or not.
        /// </summary>
        [Browsable(false)]
        public bool ControlAssignmentProperty_BoardName
        {
            get
            {
                bool visible = false; // per default, do not show this property.
                AssignmentMode mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                // Any failure while reading the mode hides the field rather than letting the
                // grid's visibility query throw.
                try
                {
                    mode = Mode;
                    if (AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME == mode
                        && ControlAssignmentCategory)
                    {
                        visible = true;
                    }
                }
                catch (Exception)
                {
                    visible = false;
                }

                return visible;
            }
        }

        /// <summary>
        /// Specifies whether the serial number name property shall be shown in the property grid or not.
        /// </summary>
        [Browsable(false)]
        public bool ControlAssignmentProperty_SerialNumber
        {
            get
            {
                bool visible = false; // per default, do not show this property.
                // This flag also drives the visibility of MACAddressInternal and
                // AliasNameInternal, which bind to it.
                try
                {
                    AssignmentMode mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                    mode = Mode;
                    if (AssignmentMode.TARGET_ETHERNET_ADDRESS == mode
                        && ControlAssignmentCategory)
                    {
                        visible = true;
                    }
                }
                catch (Exception)
                {
                    visible = false;
                }

                return visible;
            }
        }
        /// <summary>
        /// Specifies whether the port address property shall be shown in the property grid or not.
        /// </summary>
        [Browsable(false)]
        public bool ControlAssignmentProperty_PortAddress
        {
            get
            {
                bool visible = false; // per default, do not show this property.
                try
                {
                    AssignmentMode mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                    mode = Mode;
                    // Shown in both the board name mode and the Ethernet address mode, and only
                    // while the assignment is editable.
                    if (AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME == mode
                        || AssignmentMode.TARGET_ETHERNET_ADDRESS == mode)
                    {
                        if (ControlAssignmentCategory)
                        {
                            visible = true;
                        }
                    }
                }
                catch (Exception)
                {
                    visible = false;
                }

                return visible;
            }
        }
        /// <summary>
        /// Specifies whether the network client property shall be shown in the property grid or not.
        /// </summary>
        /// <returns>True if the property shall be visible, else false.</returns>
        [Browsable(false)]
        public bool ControlAssignmentProperty_NetClient
        {
            get
            {
                bool visible = false; // per default, do not show this property.
                InterfaceConnectionType connectionType = InterfaceConnectionType.BOARD_ON_GUEST_OS;
                // This reads the connection type from the controller directly, without the
                // fallback ConnectionTypeInternal applies; with no controller the field stays
                // hidden.
                if (m_assignmentController != null)
                {
                    connectionType = m_assignmentController.ConnectionType;
                    if (InterfaceConnectionType.GUEST_OS_CLIENT == connectionType
                        && ControlAssignmentCategory
                        && ControlAssignmentCategory)
                    {
                        visible = true;
                    }
                }
                return visible;
            }
        }

        /// <summary>
        /// Returns whether the assignment category itself may be visible or only the AssignmentSummary.
        /// </summary>
        [Browsable(false)]
        public bool ControlAssignmentCategory
        {
            get
            {
                // With no controller the whole category counts as not editable, which hides every
                // field bound to it.
                bool assignmentEditable = false;
                if (m_assignmentController != null)
                    assignmentEditable = m_assignmentController.AssignmentEditable();
                return assignmentEditable;
            }
        }

        /// <summary>
        /// Checks whether the assignment information is editable.
        /// </summary>
        public void CheckAssignmentEditable()
        {
            if (m_assignmentController != null)
                m_assignmentController.CheckAssignmentEditable();
        }

		#region IPropertyRestrictEnumeration Members


        /// <summary>
        /// Verifies whether the enumeration value of type enumType passed is valid for the property name passed
        /// Implements the IPropertyRestrictedEnumeration interface.
        /// </summary>
        /// <param name="propertyName">Property name is the name of the property for which validation is to be done</param>
        /// <param name="enumType">enumType is type of the enumeration</param>
        /// <param name="enumValue">enumValue is the current value of the property passed in.</param>
        /// <returns>True, if the given enumValue for the given property and enumType is supported</returns>
        public virtual bool IsValidEnumValue(string propertyName, Type enumType, object enumValue)
        {
            // Called by RestrictedEnumUITypeEditor to filter the dropdown. enumValue is cast to
            // the enum type that matches the property, so it must be of that type.
            bool retVal = true;
            switch (propertyName)
            {
                case "ModeInternal":
                    if (m_assignmentController != null)
                        retVal = m_assignmentController.SupportsAssignmentMode((AssignmentMode)enumValue);
                    else
                        retVal = false;
                    break;

                case "ConnectionTypeInternal":
                    if (m_assignmentController != null)
                        retVal = m_assignmentController.SupportsConnectionType((InterfaceConnectionType)enumValue);
                    else
                        retVal = false;
                    break;

                // Only the two enum-backed grid properties are valid here; any other name throws.
                default:
                    throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
            }

            return retVal;
        }

        /// <summary>
        /// The assignment mode of the associated processing board.
        /// </summary>
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_MODE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_MODE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [Browsable(true)]
        [SortOrder(20800)]
        [HelpIDAttribute(50344066)]
        [DependencyInvokeBinding("ControlAssignmentCategory", true)]
        
		public virtual AssignmentMode ModeInternal
        {
            get
            {
                // If the controller is missing or fails, the grid shows the board name mode as a
                // fallback.
                AssignmentMode mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                try
                {
                    if (m_assignmentController != null)
                    {
                        mode = m_assignmentController.AssignmentMode;
                    }
                }
                catch (Exception)
                {
                    mode = AssignmentMode.SERIAL_NUMBER_OR_BOARD_NAME;
                }
                return mode;
            }
            set
            {
                AssignmentMode mode = value;
                try
                {
                    if (m_assignmentController != null)
                    {
                        // Mode drives which of the fields below are visible through their
                        // DependencyInvokeBinding, so each is re-announced for the grid to
                        // re-evaluate. If the controller throws, the mode and the grid stay
                        // unchanged.
                        m_assignmentController.AssignmentMode = mode;

                        // Changing AssigmentMode may have affected other associated properties too...
                        UpdateGridProperty("NetClientInternal");
                        UpdateGridProperty("BoardNameInternal");
                        UpdateGridProperty("SerialNumberInternal");
                        UpdateGridProperty("PortAddressInternal");
                    }
                }
                catch (Exception)
                {
                    // assignment mode not changed...
                }
            }
        }

        /// <summary>
        /// The serial number of the associated processing board.
        /// </summary>
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_SERIALNUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_SERIALNUMBER", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [SortOrder(20500)]
        [HelpIDAttribute(50344064)]
        [DependencyInvokeBinding("ControlAssignmentProperty_SerialNumber", true)]
        public virtual string SerialNumberInternal
        {
            get
            {
                // A serial number of 0 counts as unset and is shown as the placeholder, as is any
                // failure from the controller.
                string SerialNumberString = RDVResources.IDS_DEFAULT_VALUE;
                Int64 sn = 0;
                try
                {
                    if (m_assignmentController != null)
                    {
                        sn = m_assignmentController.SerialNumber;
                        if (0 != sn)
                        {
                            SerialNumberString = sn.ToString();    
                        }
                    }
                }
                catch (Exception)
                {
                    SerialNumberString = RDVResources.IDS_DEFAULT_VALUE;
                }
                return SerialNumberString;
            }
            set
            {
                int sn = 0;
                try
                {
                    // TryParse leaves sn at 0 for null or non-numeric input, so such input clears
                    // the serial number instead of failing.
                    int.TryParse(value, out sn);
                    if (m_assignmentController != null)
                    {
                        m_assignmentController.SerialNumber = sn;
                    }
                }
                catch (Exception)
                {
                    // DO NOTHING; Value not changed...
                }
            }
        }

        /// <summary>
        /// The name of the associated processing board.
        /// </summary>
        [Browsable(false)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_BOARDNAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_BOARDNAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [SortOrder(20600)]
        [HelpIDAttribute(50344065)]
        [DependencyInvokeBinding("ControlAssignmentProperty_BoardName", true)]
        public virtual string BoardNameInternal
        {
            get
            {
                return GetInternalStringProperty("BoardNameInternal");
            }
            set
            {
                SetInternalStringProperty("BoardNameInternal", value);
            }
        }

        /// <summary>
        /// The global type of the interface connected to the associated target.
        /// </summary>
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_CONNECTIONTYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_CONNECTIONTYPE", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [DependencyInvokeBinding("ControlAssignmentCategory", true)]
        [SortOrder(20400)]
        [HelpIDAttribute(50344060)]
        [Browsable(false)]
		public virtual InterfaceConnectionType ConnectionTypeInternal
        {
            get
            {
                // If the controller is missing or fails, the grid shows BOARD_ON_GUEST_OS as a
                // fallback.
                InterfaceConnectionType connectionType = InterfaceConnectionType.BOARD_ON_GUEST_OS;
                try
                {
                    if (m_assignmentController != null)
                    {
                        connectionType = m_assignmentController.ConnectionType;
                    }
                }
                catch (Exception)
                {
                    connectionType = InterfaceConnectionType.BOARD_ON_GUEST_OS;
                }
                return connectionType;
            }
            set
            {
                InterfaceConnectionType type = value;
                try
                {
                    if (m_assignmentController != null)
                    {
                        m_assignmentController.ConnectionType = type;
                    }
                }
                catch (Exception)
                {
                    // Connection type not changed...
                }
            }
        }

        /// <summary>
        /// The name of the network client connected to the associated processing board.
        /// </summary>
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_NETCLIENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [Editor(typeof(RecentNetworkClientsTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(20300)]
        [HelpIDAttribute(50344061)]
        [Browsable(false)]
        [DependencyInvokeBinding("ControlAssignmentProperty_NetClient", true)]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        public virtual string NetClientInternal
        {
            get
            {
                return GetInternalStringProperty("NetClientInternal");
            }
            set
            {
                // The helper hands the value back well formatted, so the value stored may differ
                // from the one entered. Input it rejects, other than the placeholder, is dropped
                // without notice.
                if (RDVResources.IDS_DEFAULT_VALUE == value || torneTec.PlatformObjects.Ethernet.IpAddressHelper.IsValidIpAddressOrHostName(value, out value))
                {
                    SetInternalStringProperty("NetClientInternal", value);
                    // Add network client name to recent network clients list.
                    if (RDVResources.IDS_DEFAULT_VALUE != value)
                    {
                        torneTec.PlatformObjects.Common.RecentNetworkClientsUCDHelper.AddToRecentNetworkClientsInUCD(value, this.RecentNetworkClientsUCDIdentifier);
                    }
                }

            }
        }

        /// <summary>
        /// The port address the associated processing board is addressed to.
        /// </summary>
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_PORTADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ASSIGNMENT_PORTADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [Editor(typeof(torneTec.PlatformObjects.UITypeEditors.RotarySwitchTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [HelpIDAttribute(50344067)]
        [DependencyInvokeBinding("ControlAssignmentProperty_PortAddress", true)]
        [SortOrder(20700)]
        public virtual string PortAddressInternal
        {
            get
            {
                // An address of 0 means none is set and is shown as the placeholder; any other
                // value is shown with a "0x" prefix, e.g. 255 becomes "0xFF". A failing controller
                // also yields the placeholder.
                string PortAddressString = RDVResources.IDS_DEFAULT_VALUE;
                Int64 pa = 0;
                try
                {
                    if (m_assignmentController != null)
                    {
                        pa = m_assignmentController.PortAddress;
                        if (0 != pa)
                        {
                            PortAddressString = "0x" + pa.ToString("X");
                        }
                        else
                        {
                            PortAddressString = RDVResources.IDS_DEFAULT_VALUE;
                        }
                    }
                }
                catch (Exception)
                {
                    PortAddressString = RDVResources.IDS_DEFAULT_VALUE;
                }
                return PortAddressString;
            }
            set
            {
                String s = value;
                // The placeholder or an empty string clears the address by writing 0 to the
                // controller.
                if (RDVResources.IDS_DEFAULT_VALUE == s || "" == s)
                {
                    s = "0";
                }

                int pa = 0;
                // A string RotarySwitch rejects leaves the address unchanged, and any exception
                // from parsing or from the controller is swallowed, so a bad grid entry never
                // reaches the caller.
                try
                {
                    if (RotarySwitch.IsValidPortString(s))
                    {
                        s = s.Trim();
                        if (s.StartsWith("0x"))
                        {
                            s = s.Remove(0, 2);
                        }

                        pa = int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
                        if (m_assignmentController != null)
                        {
                            m_assignmentController.PortAddress = pa;
                        }
                    }
                    else if (s.Equals(RDVResources.IDS_DEFAULT_VALUE) && m_assignmentController != null)
                    {
                        m_assignmentController.PortAddress = 0;
                    }
                }
                catch (Exception)
                {
                    // DO NOTHING; Value not changed...
                }
            }
        }

        /// <summary>
        /// The MAC address of the associated target.
        /// </summary>
        [Browsable(false)]
        [HelpIDAttribute(50344070)]
        [DependencyInvokeBinding("ControlAssignmentProperty_SerialNumber", true)]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_MACADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MACADDRESS", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [SortOrder(20600)]
        public virtual string MACAddressInternal
        {
            get
            {
                return GetInternalStringProperty("MACAddressInternal");
            }
            set
            {
                //This check could omitted (same check done one level above), but is a safety, 
                //if this property is referenced directly.
                CheckAssignmentEditable();

                SetInternalStringProperty("MACAddressInternal", value);
                UpdateGridProperty("MACAddressInternal");
            }
        }

        /// <summary>
        /// The alias name of the associated target.
        /// </summary>
        [HelpIDAttribute(50344071)]
        [DependencyInvokeBinding("ControlAssignmentProperty_SerialNumber", true)]
        [LocalizableDescription("IDS_DESCRIPTION_ASSIGNMENT_ALIASNAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ALIAS_NAME", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase")]
        [LocalizableCategory("IDS_CATEGORY_ASSIGNMENT", "torneTec.PlatformObjects.RDV.Resources.RDVResources", "torneTec.PlatformBase", 20000)]
        [Browsable(false)]
        [SortOrder(20600)]
        public virtual string AliasNameInternal
        {
            get
            {
                return GetInternalStringProperty("AliasNameInternal");
            }
            set
            {
                //This check could omitted (same check done one level above), but is a safety, 
                //if this property is referenced directly.
                CheckAssignmentEditable();

                SetInternalStringProperty("AliasNameInternal", value);
                UpdateGridProperty("AliasNameInternal");
            }
        }


        /// <summary>
        /// Notifies the listeners about a change of a property represented by propertyName.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public void UpdateGridProperty(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        private string GetInternalStringProperty(string property)
        {
            // Null, empty, an unknown property name or a controller exception all give the
            // placeholder, so the grid never shows a blank cell. The public string properties map
            // the placeholder back to an empty string.
            string PropertyValue = RDVResources.IDS_DEFAULT_VALUE;
            string property4controller = "";
            try
            {
                if (m_assignmentController != null)
                {
                    switch (property)
                    {
                        case "BoardNameInternal":
                            property4controller = m_assignmentController.BoardName;
                            break;
                        case "NetClientInternal":
                            property4controller = m_assignmentController.NetClient;
                            break;
                        case "MACAddressInternal":
                            property4controller = m_assignmentController.MACAddress;
                            break;
                        case "AliasNameInternal":
                            property4controller = m_assignmentController.AliasName;
                            break;
                    }

                    if (property4controller != null && !property4controller.Equals(""))
                        PropertyValue = property4controller;
                }
            }
            catch (Exception)
            {
                PropertyValue = RDVResources.IDS_DEFAULT_VALUE;
            }
            return PropertyValue;
        }

        /// <summary>
        /// Unknown property names are ignored, and controller exceptions are swallowed, so a
        /// rejected value leaves the old one in place.
        /// </summary>
        private void SetInternalStringProperty(string property, string propertyValue)
        {
            try
            {
                if (m_assignmentController != null)
                {
                    switch (property)
                    {
                        case "BoardNameInternal":
                            m_assignmentController.BoardName = propertyValue;
                            break;
                        case "NetClientInternal":
                            m_assignmentController.NetClient = propertyValue;
                            break;
                        case "MACAddressInternal":
                            m_assignmentController.MACAddress = propertyValue;
                            break;
                        case "AliasNameInternal":
                            m_assignmentController.AliasName = propertyValue;
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // DO NOTHING; Value not changed...
            }
        }

        #region IRecentNetworkClients

        /// <summary>
        /// The recently used network clients
        /// </summary>
        [Browsable(false)]
        public List<string> RecentNetworkClients
        {
            get
            {
                // The list is read from and written to the settings store on every access, so the
                // object itself keeps no copy.
                return torneTec.PlatformObjects.Common.RecentNetworkClientsUCDHelper.ReadRecentNetworkClientsFromUCD(RecentNetworkClientsUCDIdentifier);
            }
            set
            {
                torneTec.PlatformObjects.Common.RecentNetworkClientsUCDHelper.WriteRecentNetworkClientsToUCD(value, RecentNetworkClientsUCDIdentifier);
            }

        }

        /// <summary>
        /// Specifies the unique createable data context (UCD) identifier to be used to store the recent network clients.
        /// </summary>
        [Browsable(false)]
        public virtual string RecentNetworkClientsUCDIdentifier
        {
            // Derived classes can override this to keep their recent clients list under a separate
            // settings identifier.
            get
            {
                //This can be overwritten by derived classes in order to store recent network clients several UCDs.
                return torneTec.InterfaceDefinitions.PlatformManagement.PlatformManagementSettings.SettingRecentPhsBoardNetClients;
            }
        }
        #endregion
        #endregion
    }
}
