using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.Common.Foundation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.PlatformManagement.Foundation;
using System.Windows.Forms;
using System.Xml.Serialization;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// XCP-specific platform class. <BR/>
    /// Contains information about an XCP command supported by the platform. The Enabled property
    /// can be used to control whether the command is actually sent to the platform or not.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmXCPOptionalCommand))]
    [ComVisible(true)]
    public class XcpOptionalCommand : IPmXCPOptionalCommand, INotifyPropertyChanged
    {
        private XcpBasePlatform m_XcpBasePlatform;
        private string m_Name;
        private int m_ID;
        /// <summary>
        /// Each instance keeps its own invoker to decide whether automation calls must be
        /// marshalled onto the UI thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region public interface

        /// <summary>
        /// Create a new optional command object from the specified name and id
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public XcpOptionalCommand(XcpBasePlatform platform, Int32 id, string name)
        {
            m_XcpBasePlatform = platform;
            m_ID = id;
            m_Name = name;
        }

        /// <summary>
        /// Returns the current connection state of the target platform.
        /// </summary>
        /// <remarks>
        /// The XcpOptionalCommand.Enabled property can only be set if the platform is disconnected!
        /// </remarks>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Any failure while reading the platform state is reported as NotConnected. The
                // DependencyInvokeBinding on Enabled keys off this value.
                ConnectionState ret = ConnectionState.NotConnected;

                try
                {
                    ret = m_XcpBasePlatform.ConnectionState;
                }
                catch (Exception)
                {
                }

                return ret;
            }
        }

        /// <summary>
        /// Enables the usage of the optional command 
        /// </summary>
        /// <remarks>
        /// Initial value: According to the loaded platform
        /// </remarks>
        [LocalizableDisplayName("XCP_PLATFORM_OPTCMDENABLED_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_OPTCMDENABLED_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.NotConnected)]
        [HelpID(50343973)]
        public bool Enabled
        {
            get
            {
                // Device must implement IXcpPlatformBase, otherwise the cast throws
                // InvalidCastException.
                IXcpPlatformBase platform = (IXcpPlatformBase)m_XcpBasePlatform.Device;

                bool tempEnabled = false;

                tempEnabled = platform.IsOptionalXcpCommandEnabled(m_ID);

                return tempEnabled;
            }
            set
            {
                // cannot set Enabled if connected
                m_XcpBasePlatform.CheckDeviceStateDisconnected();

                IXcpPlatformBase platform = (IXcpPlatformBase)m_XcpBasePlatform.Device;

                // PropertyChanged is raised after the device call, so listeners read the updated
                // value. It is raised even when the value did not change.
                platform.EnableOptionalXcpCommand(m_ID, value);
                // platform will reset connection state after change, actively update manager state here !!!
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
            }
        }

        /// <summary>
        /// Name of the optional command
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// ID of the optional command
        /// </summary>
        [Browsable(false)]
        public int CmdID
        {
            get
            {
                return m_ID;
            }
        }
        #endregion

        string IPmXCPOptionalCommand.Name
        {
            get
            {
                // Off the UI thread, the call is marshalled back into this same getter on that
                // thread, where InvokeRequired is false and the direct path runs.
                if (m_STAInvoker.InvokeRequired)
                {
                    // The name must match the metadata name of this explicit interface getter
                    // exactly. If the interface or its namespace is renamed, CreateDelegate throws
                    // ArgumentException at runtime, not at build time.
                    STAInvoker.STACallWrapper<string> call = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<string>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommand.get_Name");
                    return m_STAInvoker.Call<string>(call);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return Name;
                }
            }
        }

        bool IPmXCPOptionalCommand.Enabled
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> call = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommand.get_Enabled");
                    return m_STAInvoker.Call<bool>(call);
                }

                using (AutomationFlag af = new AutomationFlag(true))
                {
                    return Enabled;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The marshalled call re-enters this setter on the UI thread, so the
                    // configuration check and the Enabled set run only there.
                    STAInvoker.STACallWrapperVoid<bool> call = (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPOptionalCommand.set_Enabled");
                    m_STAInvoker.Call<bool>(call, value);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                    {
                        // Automation may be blocked through AppDomain data holding a two-element
                        // array. If the first element is false and the second is a string, the set
                        // throws with that message. Any other shape, including a missing or
                        // non-string message, lets the set go ahead.
                        object[] configAllowedParams = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if ((configAllowedParams != null) &&
                            (configAllowedParams.Length == 2) &&
                            (configAllowedParams[0] is bool) &&
                            (((bool)configAllowedParams[0]) == false))
                        {
                            string exceptionMessage = configAllowedParams[1] as string;
                            if (exceptionMessage != null)
                                throw new System.InvalidOperationException(exceptionMessage);
                        }

                        Enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Raised only by the Enabled setter, which the automation path also goes through.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Helper methods

        /// <summary>
        /// Returns the name of the optional command.
        /// </summary>
        /// <returns>The name of the optional command as a string</returns>
        public override string ToString()
        {
            // Returns the name given to the constructor unchanged, which may be null.
            return Name;
        }

        #endregion
    }
}
