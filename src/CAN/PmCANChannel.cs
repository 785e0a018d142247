/*
 * Represents one controller channel of a CAN interface and exposes it both to .NET callers and to
 * COM automation through IPmCANChannel. Each explicit interface member first asks the STAInvoker
 * whether the call must move to another thread; if so it re-enters itself there, and otherwise it
 * holds an AutomationFlag while delegating to the matching public member. Select builds a
 * CANSelectedChannelIdentity from the owning interface and this channel's index and hands it to
 * the interface selection object to write. The automation path of Select refuses with
 * InvalidOperationException when AppDomain data marks configuration as not allowed.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.CAN
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANChannel))]
    public class PmCANChannel : IPmCANChannel
    {
        #region member variables

        /// <summary>
        /// Supplies the platform device and receives the written channel identity in Select.
        /// </summary>
        private PmCANInterfaceSelection m_CANInterfaceSelection;
        private PmCANInterface m_Interface;
        private int m_ChannelIndex;
        /// <summary>
        /// Each channel creates its own invoker, whose InvokeRequired decides whether the interface
        /// members re-dispatch themselves.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        public PmCANChannel(PmCANInterfaceSelection CANInterfaceSelection, PmCANInterface Interface, int ChannelIndex)
        {
            m_CANInterfaceSelection = CANInterfaceSelection;
            m_Interface = Interface;
            m_ChannelIndex = ChannelIndex;
        }

        /// <summary>
        /// GetInterface method
        /// </summary>
        /// <returns>returns the CAN interface of object PmCANChannel</returns>
        public PmCANInterface GetInterface()
        {
            return m_Interface;
        }

        #region private helper functions

        /// <summary>
        /// Builds the display name from the index alone, e.g. ChannelIndex 2 gives "CAN 2";
        /// ToString uses it as well.
        /// </summary>
        public static string GetStringRepresentation(int ChannelIndex)
        {
            return string.Format("CAN {0}", ChannelIndex);
        }

        #endregion

        #region public helper functions

        public override string ToString()
        {
            return GetStringRepresentation(m_ChannelIndex);
        }

        #endregion

        #region IPmCANChannel members

        IPmCANInterface IPmCANChannel.Interface
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate calls this same explicit property again, so on the invoker's
                    // thread InvokeRequired is checked anew and the call can reach the flagged
                    // branch below.
                    STAInvoker.STACallWrapper<IPmCANInterface> staCall = delegate { return (this as IPmCANChannel).Interface; };
                    return m_STAInvoker.Call<IPmCANInterface>(staCall);
                }
                IPmCANInterface ret;
                // The flag exists only while the public property is read and is disposed at the
                // end of the using block.
                using (AutomationFlag flag = new AutomationFlag(true))
                {
                    ret = this.Interface;
                }
                return ret;
            }
        }

        public PmCANInterface Interface
        {
            get
            {
                return m_Interface;
            }
        }

        int IPmCANChannel.ControllerIndex
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> staCall = delegate { return (this as IPmCANChannel).ControllerIndex; };
                    return m_STAInvoker.Call<int>(staCall);
                }
                int ret;
                using (AutomationFlag flag = new AutomationFlag(true))
                {
                    // ControllerIndex returns the channel index given to the constructor.
                    ret = this.ControllerIndex;
                }
                return ret;
            }
        }

        public int ControllerIndex
        {
            get
            {
                return m_ChannelIndex;
            }
        }

        void IPmCANChannel.Select()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid staCall = delegate { (this as IPmCANChannel).Select(); };
                m_STAInvoker.Call(staCall);
                return;
            }

            using (AutomationFlag flag = new AutomationFlag(true))
            {
                //check for configuration allowed
                object[] ConfigAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                // Selection is blocked only when the data is a two-element array whose first item
                // is boolean false; a string second item then becomes the exception message, and
                // if it is not a string the check passes and selection goes ahead.
                if (null != ConfigAllowed && 2 == ConfigAllowed.Length && ConfigAllowed[0] is bool && false == (bool)ConfigAllowed[0])
                {
                    string reason = ConfigAllowed[1] as string;
                    if (null != reason)
                    {
                        throw new InvalidOperationException(reason);
                    }
                }

                // Calling Select inside the using block keeps AutomationFlag.IsAutomated set,
                // which is what makes Select refresh the property grid at its end.
                this.Select();
            }
        }

        public void Select()
        {
            // Select needs a platform: without one it throws NullReferenceException before
            // anything is written.
            DeviceExtensionBase device = m_CANInterfaceSelection.GetPlatform();
            if (null == device)
            {
                throw new NullReferenceException();
            }
            // The device-state check runs before the identity is built or written.
            device.CheckDeviceStateDisconnected();

            // create the CANSelectedChannelIdentity structure
            CANSelectedChannelIdentity channel = new CANSelectedChannelIdentity();
            // set explicit interface assignment
            channel.AutomaticAssignment = false;
            // With both assignment flags false, the written identity names a concrete channel
            // through the interface data filled in below.
            channel.OfflineConfiguration = false;
            // get the data from the current interface/controller configuration
            channel.Channel.VendorName = m_Interface.GetVendor().Name;
            // Name, serial number and user ID are copied from m_Interface, so the identity
            // describes this interface instance, not just a channel number.
            channel.Channel.InterfaceName = m_Interface.Name;
            channel.Channel.ChannelIndex = m_ChannelIndex;
            channel.Channel.InterfaceSerialNumber = m_Interface.SerialNumber;
            channel.Channel.InterfaceUserID = m_Interface.UserIdentifier;
            channel.Channel.InterfaceSupportsUserID = m_Interface.FlashUserIdentifierSupported;

            // let the interface selection write the CANSelectedChannelIdentity structure
            bool bReturnValue = m_CANInterfaceSelection.WriteSelectedChannel(channel);

            // A false result from WriteSelectedChannel is reported to the caller as a COMException
            // carrying a resource message.
            if (!bReturnValue)
            {
                throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
            }
            // The grid property is refreshed only inside an automation call, i.e. when reached
            // through the explicit IPmCANChannel.Select.
            if (AutomationFlag.IsAutomated)
            {
                m_CANInterfaceSelection.UpdateXGridProperty("InterfaceSelectionForPropertyGrid");
            }
        }
        #endregion
    } //end of class PmCANChannel
}
