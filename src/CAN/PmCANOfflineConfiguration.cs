using System;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// System-dependent CAN interface configuration without a platform.
    /// </summary>
    [ComVisible( true )]
    [ClassInterfaceAttribute( ClassInterfaceType.AutoDispatch )]
    [ComDefaultInterface( typeof( IPmCANOfflineConfiguration ) )]
    public class PmCANOfflineConfiguration : IPmCANOfflineConfiguration
    {
        private PmCANInterfaceSelection m_CANInterfaceSelection = null;
        private PmCANInterfaceVendor m_Vendor = null;
        private string m_UserIDorSN;
        private int m_ChannelIndex;

        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Initializes a new instance of the <i>PmCANOfflineConfiguration</i> class.
        /// </summary>
        /// <param name="CANInterfaceSelection">
        /// The <see cref="PmCANInterfaceSelection" /> object to which this offline configuration belongs.
        /// </param>
        /// <param name="Vendor">
        /// A CAN interface vendor object corresponding to a vendor
        /// <i>DiagnosticsPlatform</i>.
        /// </param>
        public PmCANOfflineConfiguration( PmCANInterfaceSelection CANInterfaceSelection,
            PmCANInterfaceVendor Vendor )
        {
            m_CANInterfaceSelection = CANInterfaceSelection;
            m_Vendor = Vendor;

            // Starts unselected: empty identifier makes the display text the bare node text, and
            // channel 1 is the lowest index Select accepts.
            m_UserIDorSN = "";
            m_ChannelIndex = 1;
        }

        /// <summary>
        /// Returns the vendor.
        /// </summary>
        /// <returns>A <i>CANInterfaceVendor</i> object representing a vendor.</returns>
        public PmCANInterfaceVendor GetVendor()
        {
            return m_Vendor;
        }

        /// <summary>
        /// Sets the user identifier string.
        /// </summary>
        /// <param name="UserIdentifier">
        /// A unique user identifier string for identification of the selected CAN interface within the
        /// specifc <i>CANInterfaceVendor</i>.
        /// </param>
        /// <remarks>
        /// This method is not intended to be used in automation. Use <i>Select</i> instead.
        /// </remarks>
        public void SetUserIdentifier( string UserIdentifier )
        {
            // Unlike Select, no trimming, range check or device-state check is applied here, and
            // nothing is written to the interface selection.
            m_UserIDorSN = UserIdentifier;
        }

        /// <summary>
        /// Sets the channel index.
        /// </summary>
        /// <param name="ChannelIndex">
        /// A valid CAN controller index of the selected CAN interface.
        /// </param>
        /// <remarks>
        /// This method is not intended to be used in automation. Use <i>Select</i> instead.
        /// </remarks>
        public void SetChannelIndex( int ChannelIndex )
        {
            // No range check is applied; Select restricts the index to 1 to 99.
            m_ChannelIndex = ChannelIndex;
        }

        /// <summary>Returns a complete offline configuration identification string.</summary>
        /// <param name="VendorName">Vendor name to be used to generate the string.</param>
        /// <param name="UserIdentifier">User identifier string.</param>
        /// <param name="ChannelIndex">Channel index.</param>
        /// <returns>A string identifying the offline configuration.</returns>
        public static string GetStringRepresentation( string VendorName,
            string UserIdentifier,
            int ChannelIndex )
        {
            // An empty identifier means nothing has been selected yet, so only the bare node text
            // is shown. Otherwise, for vendor "V", identifier "Box1" and index 2 the result is
            // "<node text> (V, Box1, CAN 2)". A null identifier is not equal to "" and is
            // formatted as empty.
            return ( "" == UserIdentifier ) ? CanResources.CANInterfaceSelectionControl_OfflineConfigurationNodeText
                : string.Format( "{0} ({1}, {2}, CAN {3})",
                CanResources.CANInterfaceSelectionControl_OfflineConfigurationNodeText,
                VendorName,
                UserIdentifier,
                ChannelIndex );
        }

        /// <summary>Returns a partial offline configuration identification string.</summary>
        /// <param name="UserIdentifier">User identifier string.</param>
        /// <param name="ChannelIndex">Channel index.</param>
        /// <returns>A string identifying the offline configuration.</returns>
        public static string GetStringRepresentation( string UserIdentifier,
            int ChannelIndex )
        {
            // Same as the three-argument form without the vendor, e.g. "<node text> (Box1, CAN
            // 2)".
            return ( "" == UserIdentifier ) ? CanResources.CANInterfaceSelectionControl_OfflineConfigurationNodeText
                : string.Format( "{0} ({1}, CAN {2})",
                CanResources.CANInterfaceSelectionControl_OfflineConfigurationNodeText,
                UserIdentifier,
                ChannelIndex );
        }

        /// <summary>
        /// (Overrides <see cref="Object.ToString"/>)
        /// </summary>
        /// <returns>A string representing the CAN interface configuration.</returns>
        public override string ToString()
        {
            // Uses the vendor-less form, so the vendor name never appears in this text.
            return GetStringRepresentation( m_UserIDorSN, m_ChannelIndex );
        }

        #region IPmCANOfflineConfiguration Members

        /// <summary>
        /// Vendor.
        /// </summary>
        /// <seealso cref="IPmCANOfflineConfiguration.Vendor" />
        public PmCANInterfaceVendor Vendor
        {
            get
            {
                return m_Vendor;
            }
        }
        IPmCANInterfaceVendor IPmCANOfflineConfiguration.Vendor
        {
            get
            {
                // Each explicit interface member is the automation entry point: it first marshals
                // to the STA thread, then reads the public member inside an AutomationFlag scope.
                if ( m_STAInvoker.InvokeRequired )
                {
                    return m_STAInvoker.Call<IPmCANInterfaceVendor>( new torneTec.Common.Automation.STAInvoker.STACallWrapper<IPmCANInterfaceVendor>( () => ( (IPmCANOfflineConfiguration)this ).Vendor ) );
                }

                using ( new AutomationFlag( true ) )
                {
                    return Vendor;
                }
            }
        }

        /// <summary>
        /// User-specified identifier string.
        /// </summary>
        /// <remarks>
        /// The user-specified identifier string is will be appended to any prefix and may be
        /// invalid.
        /// </remarks>
        /// <seealso cref="IPmCANOfflineConfiguration.UserIdentifier" />
        public string UserIdentifier
        {
            get
            {
                return m_UserIDorSN;
            }
        }
        string IPmCANOfflineConfiguration.UserIdentifier
        {
            get
            {
                if ( m_STAInvoker.InvokeRequired )
                {
                    return m_STAInvoker.Call<string>( new torneTec.Common.Automation.STAInvoker.STACallWrapper<string>( () => ( (IPmCANOfflineConfiguration)this ).UserIdentifier ) );
                }

                using ( new AutomationFlag( true ) )
                {
                    return UserIdentifier;
                }
            }
        }

        /// <summary>
        /// Controller index.
        /// </summary>
        /// <remarks>
        /// The controller index can be only valid and used for new selections.
        /// </remarks>
        /// <seealso cref="IPmCANOfflineConfiguration.ControllerIndex" />
        public int ControllerIndex
        {
            get
            {
                return m_ChannelIndex;
            }
        }
        int IPmCANOfflineConfiguration.ControllerIndex
        {
            get
            {
                if ( m_STAInvoker.InvokeRequired )
                {
                    return m_STAInvoker.Call<int>( new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>( () => ( (IPmCANOfflineConfiguration)this ).ControllerIndex ) );
                }

                using ( new AutomationFlag( true ) )
                {
                    return ControllerIndex;
                }
            }
        }

        /// <summary>
        /// Selects this configuration.
        /// </summary>
        /// <parm name="UserIdentifier">
        /// A unique and non-empty identifier for the CAN interface.
        /// </parm>
        /// <parm name="ControllerIndex">
        /// A valid CAN controller index of the selected CAN interface.
        /// </parm>
        /// <exception cref="NullReferenceException">
        /// This function was called under an invalid condition.
        /// </exception>
        /// <exception cref="COMException">
        /// An error occured while setting the selection.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The specified user identifier is invalid (empty string or too long) or the
        /// specified controller index is invalid.
        /// </exception>
        /// <seealso cref="IPmCANOfflineConfiguration.Select" />
        public void Select( string UserIdentifier, int ControllerIndex )
        {
            // The platform must exist and be disconnected before anything is validated or stored;
            // a missing platform is reported as NullReferenceException, matching the documented
            // exception.
            DeviceExtensionBase platform = m_CANInterfaceSelection.GetPlatform();
            if ( null == platform )
            {
                throw new NullReferenceException();
            }
            platform.CheckDeviceStateDisconnected();

            // A null UserIdentifier throws NullReferenceException here, before any validation;
            // surrounding whitespace is stripped, so the stored identifier is always the trimmed
            // form.
            string UserIdentifierTrimmed = UserIdentifier.Trim();
            // Accepted ranges: trimmed identifier length 1 to 123 characters, controller index 1
            // to 99 inclusive. For example "  CAN1 " with index 2 passes and stores "CAN1"; an
            // all-blank identifier or index 0 throws ArgumentException.
            if ( 0 == UserIdentifierTrimmed.Length ||
                123 < UserIdentifierTrimmed.Length ||
                1 > ControllerIndex ||
                99 < ControllerIndex )
            {
                throw new ArgumentException();
            }

            // The fields are updated before the write below, so if WriteSelectedChannel returns
            // false the object keeps the new identifier and index even though a COMException is
            // thrown.
            m_UserIDorSN = UserIdentifierTrimmed;
            m_ChannelIndex = ControllerIndex;

            // Offline selections carry no interface name or serial number; the user identifier
            // alone names the interface, and automatic assignment is turned off so the stored
            // selection is used as given.
            CANSelectedChannelIdentity selection = new CANSelectedChannelIdentity();
            selection.AutomaticAssignment = false;
            selection.OfflineConfiguration = true;
            selection.Channel.VendorName = m_Vendor.Name;
            selection.Channel.InterfaceName = "";

            selection.Channel.ChannelIndex = m_ChannelIndex;
            selection.Channel.InterfaceSerialNumber = "";
            selection.Channel.InterfaceUserID = m_UserIDorSN;
            selection.Channel.InterfaceSupportsUserID = false;

            bool bWriteResult = m_CANInterfaceSelection.WriteSelectedChannel( selection );
            if ( !bWriteResult )
            {
                throw new COMException( CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR );
            }

            if ( AutomationFlag.IsAutomated )
            {
                // Only automated calls refresh the grid here, since interactive changes are made
                // through that grid.
                m_CANInterfaceSelection.UpdateXGridProperty( "InterfaceSelectionForPropertyGrid" );
            }
        }
        void IPmCANOfflineConfiguration.Select( string UserIdentifier, int ControllerIndex )
        {
            if ( m_STAInvoker.InvokeRequired )
            {
                // Calls from a non-STA thread are marshalled onto the STA thread and re-enter this
                // same explicit member, so the automation-permission check and AutomationFlag
                // scope run there, not on the calling thread.
                m_STAInvoker.Call<string, int>( new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<string, int>( ( userIdentifier, controllerIndex ) => ( (IPmCANOfflineConfiguration)this ).Select( userIdentifier, controllerIndex ) ), UserIdentifier, ControllerIndex );
                return;
            }

            // AutomationFlag is set for the duration of Select so that the IsAutomated branch at
            // its end refreshes the property grid; direct calls to the public Select outside this
            // scope skip that refresh.
            using ( new AutomationFlag( true ) )
            {
                // The automation host can veto configuration through an AppDomain slot holding a
                // two-element array { bool allowed, string message }. Only when allowed is false
                // and the message is a string is the call rejected; any other shape lets Select
                // proceed.
                object[] CallerProps = AppDomain.CurrentDomain.GetData( "torneTec.PlatformManagement.Automation.ConfigurationAllowed" ) as object[];
                if ( CallerProps != null && 2 == CallerProps.Length && CallerProps[0] is bool && !(bool)CallerProps[0] )
                {
                    string ErrorMessage = CallerProps[1] as string;
                    if ( null != ErrorMessage )
                    {
                        throw new InvalidOperationException( ErrorMessage );
                    }
                }

                Select( UserIdentifier, ControllerIndex );
            }
        }

        #endregion
    }
}
