/*
 * Resolves which CAN channel or offline configuration an interface selection points at, and
 * exposes it to .NET callers and COM automation. Each read of Channel or OfflineConfiguration
 * calls Update. Update asks the selection for the platform and the selected channel identity, then
 * clears both cached results. It then fills at most one of them: an offline configuration when the
 * platform is offline and the identity is flagged for offline configuration, or a channel
 * otherwise. When the platform is offline with automatic assignment, it fills neither. The
 * explicit interface properties marshal onto the STA thread when required, then call the public
 * ones inside an automation-flag scope.
 */
using System;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.CAN
{
    [ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmCANSelectedChannel))]
    [ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true)]
    public class PmCANSelectedChannel : torneTec.PlatformManagement.Automation.IPmCANSelectedChannel
    {
        #region Member Variables

        /// <summary>
        /// Supplies the platform, the selected channel identity and the vendor lookups; it is set
        /// once in the constructor and used on every Update.
        /// </summary>
        private PmCANInterfaceSelection m_CANInterfaceSelection;
        private PmCANChannel            m_Channel;
        /// <summary>
        /// Both results start null and are filled only by Update, so they mean nothing until a
        /// property has been read.
        /// </summary>
        private PmCANOfflineConfiguration m_OfflineConfiguration;

        #endregion

        #region Constructor

        public PmCANSelectedChannel(PmCANInterfaceSelection CANInterfaceSelection)
        {
            m_CANInterfaceSelection = CANInterfaceSelection;
            m_Channel = null;
            m_OfflineConfiguration = null;
        }

        #endregion

        #region Member Functions1

        /// <summary>
        /// Recomputes both results from scratch on every call. It throws NullReferenceException
        /// when the selection has no platform, and COMException when the selected channel cannot be
        /// read; in both cases the previous results are left untouched.
        /// </summary>
        private void Update()
        {
            DeviceExtensionBase platform = m_CANInterfaceSelection.GetPlatform();
            if (platform == null)
            {
                throw new System.NullReferenceException();
            }

            CANSelectedChannelIdentity selectedChannelIdentity;
            bool result = m_CANInterfaceSelection.ReadSelectedChannel(out selectedChannelIdentity);
            if (result == false)
            {
                throw new System.Runtime.InteropServices.COMException(torneTec.PlatformObjects.Common.Resources.CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
            }
            // Clearing both fields here ensures a result from an earlier read never survives a
            // change of mode, e.g. a channel found online is dropped once the platform is offline
            // with an offline configuration.
            m_Channel = null;
            m_OfflineConfiguration = null;

            // Offline with automatic assignment has no concrete target, so both results stay null.
            if ((torneTec.PlatformManagement.Automation.ConnectionState.Offline == platform.ConnectionState) &&
                (selectedChannelIdentity.AutomaticAssignment)
                )
                return;
            
            // First try to use the channel identity "OfflineConfiguration" or "in use" channels from platform objects
            if ((torneTec.PlatformManagement.Automation.ConnectionState.Offline == platform.ConnectionState) &&
                (selectedChannelIdentity.OfflineConfiguration))
            {
                PmCANInterfaceVendor    vendor;
                vendor = m_CANInterfaceSelection.GetVendor(selectedChannelIdentity.Channel.VendorName);
                if(vendor != null)
                {
                    m_OfflineConfiguration = vendor.GetOfflineCongifuration();
                }
                // When the vendor is unknown or has no offline configuration, a vendor object is
                // built from the vendor name, and its configuration is given the stored user
                // identifier and channel index.
                if (m_OfflineConfiguration == null)
                {
                    vendor = new PmCANInterfaceVendor(m_CANInterfaceSelection, selectedChannelIdentity.Channel.VendorName);
                    m_OfflineConfiguration = vendor.GetOfflineCongifuration();
                    m_OfflineConfiguration.SetUserIdentifier(selectedChannelIdentity.Channel.InterfaceUserID);
                    m_OfflineConfiguration.SetChannelIndex(selectedChannelIdentity.Channel.ChannelIndex);
                }
            }
            else
            {
                // Reached when the platform is online, or offline without the
                // offline-configuration flag. The channel is looked up by vendor name, interface
                // serial number and channel index, stopping at the first missing level.
                PmCANInterfaceVendor    vendor = null;
                PmCANInterface          canInterface = null;
                PmCANChannel            channel = null;

                vendor = m_CANInterfaceSelection.GetVendor(selectedChannelIdentity.Channel.VendorName);
                if(vendor != null)
                {
                    canInterface = vendor.GetInterface(selectedChannelIdentity.Channel.InterfaceSerialNumber);
                    if(canInterface != null)
                    {
                        channel = canInterface.GetChannel(selectedChannelIdentity.Channel.ChannelIndex);
                        if(channel != null)
                        {
                            m_Channel = channel;
                        }
                    }
                }

                // If any level was missing, a vendor object is built and an interface and channel
                // are added from the identity's name, serial number, user-ID support flag, user
                // identifier and index.
                if (m_Channel == null)
                {
                    vendor = new PmCANInterfaceVendor(m_CANInterfaceSelection, selectedChannelIdentity.Channel.VendorName);
                    canInterface = vendor.AddInterface(
                         selectedChannelIdentity.Channel.InterfaceName,
                         selectedChannelIdentity.Channel.InterfaceSerialNumber,
                         selectedChannelIdentity.Channel.InterfaceSupportsUserID,
                         selectedChannelIdentity.Channel.InterfaceUserID);
                    channel = canInterface.AddChannel(selectedChannelIdentity.Channel.ChannelIndex);
                    m_Channel = channel;
                }
            }
        }

        #endregion

        #region Member Properties

        /// <summary>
        /// Each read runs Update, so the value reflects the selection at read time and the read can
        /// throw Update's exceptions.
        /// </summary>
        public PmCANChannel Channel
        {
            get
            {
                Update();
                return m_Channel;
            }
        }

        public PmCANOfflineConfiguration OfflineConfiguration
        {
            get
            {
                Update();
                return m_OfflineConfiguration;
            }
        }
        #endregion
        #region Explicit interface implementation

        PlatformManagement.Automation.IPmCANOfflineConfiguration PlatformManagement.Automation.IPmCANSelectedChannel.OfflineConfiguration
        {
            get
            {
                // Off the STA thread, the proxy calls this same getter through m_STAInvoker and
                // its result is returned as is.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmCANOfflineConfiguration> STAProxy = () => { return ((PlatformManagement.Automation.IPmCANSelectedChannel)this).OfflineConfiguration; };
                    return m_STAInvoker.Call(STAProxy);
                }

                // The automation flag is set only for the duration of this call to the public
                // property.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.OfflineConfiguration;
                }
            }
        }
        PlatformManagement.Automation.IPmCANChannel PlatformManagement.Automation.IPmCANSelectedChannel.Channel
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmCANChannel> STAProxy = () => { return ((PlatformManagement.Automation.IPmCANSelectedChannel)this).Channel; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.Channel;
                }
            }
        }
        /// <summary>
        /// This field initializer runs before the constructor body, so the invoker exists for every
        /// interface call.
        /// </summary>
        readonly torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        #endregion
    }
}
