/*
 * Holds an offline FlexRay configuration made of a vendor, a user identifier and a controller
 * index. The constructor loads the identifier and index from the stored properties through the
 * base helper. Select validates new values, stores them and writes them back as an offline,
 * manually assigned controller entry built by BuildCtrInfo. The explicit
 * IPmFlexRayOfflineConfiguration members are the automation entry points: each forwards itself
 * through the STAInvoker when InvokeRequired is true, and otherwise runs the public member inside
 * an AutomationFlag scope.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.Common;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;

namespace torneTec.PlatformObjects.FlexRay
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmFlexRayOfflineConfiguration))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class PmFlexRayOfflineConfiguration
        : FlexRayInterfaceSelectionlHelper
        , IPmFlexRayOfflineConfiguration
    {
        private DeviceExtensionBase m_BasePlatform = null;
        private PmFlexRayInterfaceVendor m_InterfaceVendor = null;
        /// <summary>
        /// The default 1 is replaced by the stored value in the constructor.
        /// </summary>
        private int m_ControllerIndex = 1;
        private string m_UserIdentifier = string.Empty;
        private STAInvoker m_STAInvoker = new STAInvoker();

        public PmFlexRayOfflineConfiguration(DeviceExtensionBase basePlatform, PmFlexRayInterfaceVendor interfaceVendor)
            : base(basePlatform)
        {
            m_BasePlatform = basePlatform;
            m_InterfaceVendor = interfaceVendor;
            // Both values come from the persisted properties, so a new object shows the stored
            // selection rather than the field defaults.
            m_UserIdentifier = GetInterfaceUserIdProperty();
            m_ControllerIndex = GetControllerIndexProperty();
        }

        public int ControllerIndex
        {
            get
            {
                return m_ControllerIndex;
            }
            // The setter stores the value as given, with no range check and no property write;
            // only Select validates and writes it back.
            set
            {
                m_ControllerIndex = value;
            }
        }

        /// <summary>
        /// Builds the entry that Select writes: interface name and serial number are empty and
        /// user-ID support is false, so only vendor name, index and user identifier carry data.
        /// m_InterfaceVendor must not be null here.
        /// </summary>
        private FlexRayCtrInfo BuildCtrInfo()
        {
            FlexRayCtrInfo ctrInfo = new FlexRayCtrInfo();
            ctrInfo.CtrIndex = m_ControllerIndex;
            ctrInfo.InterfaceName = "";
            ctrInfo.InterfaceSerialNumber = "";
            ctrInfo.VendorName = m_InterfaceVendor.Name;
            ctrInfo.InterfaceUserID = m_UserIdentifier;
            ctrInfo.InterfaceSupportsUserID = false;
            return ctrInfo;
        }

        public void Select(string UserIdentifier, int ControllerIndex)
        {
            // Runs before any field is touched, so if it throws, the stored identifier and index
            // stay as they were.
            m_BasePlatform.CheckDeviceStateDisconnected();

            // A null UserIdentifier throws here. Example: "  ECU1 " becomes "ECU1", length 4.
            string tempUserIdentifier = UserIdentifier.Trim();
            // The ID is trimmed first, so whitespace does not count toward the 1 to 123 length. The
            // controller index must be 1 to 99. Automation is refused a value out of range;
            // interactively a longer ID is cut to 123 characters and the index moved into range.
            tempUserIdentifier = tempUserIdentifier.Substring(0, Math.Min(tempUserIdentifier.Length, FlexRayRangeCheckHelper.DoIntRangeCheck(tempUserIdentifier.Length, 1, 123, m_BasePlatform)));
            ControllerIndex = FlexRayRangeCheckHelper.DoIntRangeCheck(ControllerIndex, 1, 99, m_BasePlatform);

            // The fields must be updated before BuildCtrInfo runs, since it reads them; in the
            // other order the previous values would be written.
            m_UserIdentifier = tempUserIdentifier;
            m_ControllerIndex = ControllerIndex;

            // Marks the configuration as offline, turns off automatic assignment, then stores the
            // controller entry.
            SetOfflineConfigurationProperty(true);
            SetAutomaticAssigmentProperty(false);
            SetSelectedDeviceControllerProperties(BuildCtrInfo());
        }

        public string UserIdentifier
        {
            get
            {
                return m_UserIdentifier;
            }
            set
            {
                m_UserIdentifier = value;
            }
        }

        public PmFlexRayInterfaceVendor Vendor
        {
            get
            {
                return m_InterfaceVendor;
            }
        }

        public override string ToString()
        {
            // Without an identifier only the node text is shown; for ID ECU1 and index 2 the node
            // text is followed by " (ECU1, Controller 2)".
            if (string.IsNullOrEmpty(UserIdentifier))
            {
                return Resources.FlexRayResource.FlexRayInterfaceSelectionControl_OfflineConfigurationNodeText;
            }
            else
            {
                return string.Format("{0} ({1}, Controller {2})", Resources.FlexRayResource.FlexRayInterfaceSelectionControl_OfflineConfigurationNodeText, UserIdentifier, ControllerIndex);
            }
        }

        #region STAInvoker implementation
        #region IPmFlexRayOfflineConfiguration Members

        /// <summary>
        /// On a thread where InvokeRequired is true the call is reissued through the STAInvoker
        /// under the interface member's full name; otherwise the public member runs with the
        /// AutomationFlag set for the using block. The members below follow the same pattern.
        /// </summary>
        IPmFlexRayInterfaceVendor IPmFlexRayOfflineConfiguration.Vendor
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmFlexRayInterfaceVendor> vcall = STAInvoker.CreateSTADelegate<IPmFlexRayInterfaceVendor>(
                                "torneTec.PlatformManagement.Automation.IPmFlexRayOfflineConfiguration.get_Vendor", this);
                    return this.m_STAInvoker.Call(vcall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                        return Vendor;
                }
            }
        }

        string IPmFlexRayOfflineConfiguration.UserIdentifier
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> vcall = STAInvoker.CreateSTADelegate<string>(
                                "torneTec.PlatformManagement.Automation.IPmFlexRayOfflineConfiguration.get_UserIdentifier", this);
                    return this.m_STAInvoker.Call(vcall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                        return UserIdentifier;
                }
            }
        }

        int IPmFlexRayOfflineConfiguration.ControllerIndex
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> vcall = STAInvoker.CreateSTADelegate<int>(
                        "torneTec.PlatformManagement.Automation.IPmFlexRayOfflineConfiguration.get_ControllerIndex", this);
                    return this.m_STAInvoker.Call(vcall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                        return ControllerIndex;
                }
            }
        }

        void IPmFlexRayOfflineConfiguration.Select(string UserIdentifier, int ControllerIndex)
        {
            if (this.m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid<string, int> vcall = STAInvoker.CreateSTADelegateVoid<string, int>(
                        "torneTec.PlatformManagement.Automation.IPmFlexRayOfflineConfiguration.Select", this);
                this.m_STAInvoker.Call(vcall, UserIdentifier, ControllerIndex);
            }
            else
            {
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // An AppDomain entry can block automation: only a two-element object array
                    // whose first element is the bool false and whose second is a string throws
                    // InvalidOperationException with that string. A missing entry, another length,
                    // true, or a non-string message lets Select run.
                    object[] configAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (configAllowed != null)
                    {
                        if (configAllowed.Length == 2)
                        {
                            if (configAllowed[0] is bool && (bool)configAllowed[0] == false)
                            {
                                string message = configAllowed[1] as string;
                                if (message != null)
                                    throw new InvalidOperationException(message);
                            }
                        }
                    }
                    Select(UserIdentifier, ControllerIndex);
                }
            }
        }

        #endregion
        #endregion
    }
}
