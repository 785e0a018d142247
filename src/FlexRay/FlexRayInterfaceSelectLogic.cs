/*
 * Reads and writes the chosen FlexRay interface controller as named device properties on a
 * DeviceExtensionBase, and exposes that choice to automation clients through a COM-visible object.
 * FlexRayInterfaceSelectionlHelper holds the typed property accessors. It stores or rebuilds a
 * FlexRayCtrInfo as one group of properties, and turns the device's channel list into vendor names
 * and controller records. PmFlexRayInterfaceSelection builds on it: UpdateCollections rebuilds a
 * vendor, interface and controller tree from that hardware list, plus a flat controller list
 * beside it. SelectedController picks a controller from the stored properties, the connection
 * state and the two assignment flags, and the explicit interface members move each call to the STA
 * thread before forwarding it to the public members.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.PlatformObjects.FlexRay.Resources;
using torneTec.PlatformObjects;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.FlexRay
{
    /// <summary>
    /// Every property this helper touches goes through the one DeviceExtensionBase given to the
    /// constructor; the helper caches nothing, so each getter reads the device afresh.
    /// </summary>
    public class FlexRayInterfaceSelectionlHelper
    {
        #region device properties names
        /// <summary>
        /// Keys of the device properties. The stored types matter: the two flags and the controller
        /// index are written as int, and the names, serial number and user ID as string, which are
        /// the types the getters below accept.
        /// </summary>
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_AUTOMATIC_ASSIGNMENT           = "FlexRayInterface_AutomaticAssignment";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_OFFLINE_CONFIGURATION          = "FlexRayInterface_OfflineConfiguration";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_VENDOR_NAME                    = "FlexRayInterface_VendorName";        
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_INTERFACE_NAME                 = "FlexRayInterface_InterfaceName";       
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_CONTROLLER_INDEX               = "FlexRayInterface_ChannelIndex";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_SERIAL_NUMBER                  = "FlexRayInterface_InterfaceSerialNumber";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_USER_ID                        = "FlexRayInterface_InterfaceUserID";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_SUPPORTS_USER_ID               = "FlexRayInterface_InterfaceSupportsUserID";
        private const string DEV_PROP_XCP_FLEX_RAY_INTERFACE_LAST_USED_SEARCH_EXT           = "TlLastUsedIfSearchExt"; 

        #endregion

        DeviceExtensionBase m_BasePlatform;
        public FlexRayInterfaceSelectionlHelper(DeviceExtensionBase basePlatform)
        {
            m_BasePlatform = basePlatform;
        }
        
        /// <summary>
        /// Returns the property only when the read succeeds and the value's runtime type is exactly
        /// string; a failed read or a value of any other type gives an empty string, so callers
        /// cannot tell a missing property from an empty one.
        /// </summary>
        private string GetStringProperty(string propertyName)
        {
            bool fSuccess = false;
            object objProperty = null;
            
            string propValue = "";
            fSuccess = m_BasePlatform.GetDevicePropertyValue(propertyName, out objProperty);
            if (fSuccess == true)
            {
                if (typeof(string) == objProperty.GetType())
                {
                    propValue = (string)objProperty;
                }
            }

            return propValue;
        }

        /// <summary>
        /// Reads an int-stored flag: a failed read gives false, and an int value gives true exactly
        /// when it is nonzero, so a stored 1 reads as true and a stored 0 as false.
        /// </summary>
        private bool GetBoolProperty(string propertyName)
        {
            bool fSuccess = false;
            object objProperty = null;
            fSuccess = m_BasePlatform.GetDevicePropertyValue(propertyName, out objProperty);
            if (fSuccess == true)
            {
                if (typeof(int) == objProperty.GetType())
                {
                    if ((int)objProperty != 0)
                    {
                        fSuccess = true;
                    }
                    else
                    {
                        fSuccess = false;
                    }
                }
            }
            return fSuccess;
        }

        /// <summary>
        /// Returns the int value, or 0 when the read fails or the value is not an int, so a stored
        /// controller index of 0 reads the same as no stored index at all.
        /// </summary>
        private int GetIntProperty(string propertyName)
        {
            bool fSuccess = false;
            object objProperty = null;

            int propValue = 0;
            fSuccess = m_BasePlatform.GetDevicePropertyValue(propertyName, out objProperty);
            if (fSuccess == true)
            {
                if (typeof(int) == objProperty.GetType())
                {
                    propValue = (int)objProperty;
                }
            }

            return propValue;
        }

        #region get/set DeviceProps
        private void SetVendorNameProperty(string newVendorName)
        {
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_VENDOR_NAME, newVendorName);

        }
 
        /// <summary>
        /// Public because SelectedController compares vendor names against this stored value.
        /// </summary>
        public string GetVendorNameProperty()
        {
            return GetStringProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_VENDOR_NAME);
        }
        
        private void SetInterfaceNameProperty(string newInterfaceName)
        {
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_INTERFACE_NAME, newInterfaceName);
        }

        private string GetInterfaceNameProperty()
        {
            return GetStringProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_INTERFACE_NAME);
        }

        private void SetSerialNumberProperty(string newSerialNumber)
        {
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_SERIAL_NUMBER, newSerialNumber);

        }

        private string GetSerialNumberProperty()
        {
            return GetStringProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_SERIAL_NUMBER);
        }

        private void SetInterfaceUserIdProperty(string newUserId)
        {
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_USER_ID, newUserId);
        }

        /// <summary>
        /// Writes one combined value only when both parts are non-empty, each part wrapped in
        /// single quotes and placed side by side; vendor "V" and extension "U1" give 'V''U1'. With
        /// either part empty, the property keeps its previous value.
        /// </summary>
        private void SetInterfaceSearchExtensionProperty(string vendor, string newSerachExtension)
        {
            if (("" != newSerachExtension) && ("" != vendor))
            {
                string value = "'" + vendor + "''" + newSerachExtension +  "'";
                m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_LAST_USED_SEARCH_EXT, value);
            }
        }
        public string GetInterfaceUserIdProperty()
        {
            return GetStringProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_USER_ID);
        }

        public void SetInterfaceSupportsUserIdProperty(bool newValue)
        {
            // Stored as an int, the type GetBoolProperty reads.
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_SUPPORTS_USER_ID, newValue ? 1 : 0);
        }

        public bool GetInterfaceSupportsUserIdProperty()
        {
            return GetBoolProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_SUPPORTS_USER_ID);
        }

        public void SetControllerIndexProperty(int newValue)
        {
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_CONTROLLER_INDEX, newValue);
        }

        public int GetControllerIndexProperty()
        {
            return GetIntProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_CONTROLLER_INDEX);
        }

        /// <summary>
        /// Stored as 1 or 0 so that GetBoolProperty, which only interprets int values, reads it
        /// back correctly.
        /// </summary>
        public void SetOfflineConfigurationProperty(bool newValue)
        {
            int intValue = 1;
            if (false == newValue)
            {
                intValue = 0;
            }
            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_OFFLINE_CONFIGURATION, intValue);
        }

        public bool IsOfflineConfiguration()
        {
            return GetOfflineConfigurationProperty();
        }
  
        public bool GetOfflineConfigurationProperty()
        {
            return GetBoolProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_OFFLINE_CONFIGURATION);
        }

        /// <summary>
        /// Stored as 1 or 0 for the same reason as the offline flag.
        /// </summary>
        public void SetAutomaticAssigmentProperty(bool newValue)
        {
            int intValue = 1;
            if (false == newValue)
            {
                intValue = 0;
            }

            m_BasePlatform.SetDevicePropertyValue(DEV_PROP_XCP_FLEX_RAY_INTERFACE_AUTOMATIC_ASSIGNMENT, intValue);
        }

        public bool IsAutomaticAssinmentActive()
        {
            return GetAutomaticAssigmentProperty();
        }
        
        public bool GetAutomaticAssigmentProperty()
        {
            return GetBoolProperty(DEV_PROP_XCP_FLEX_RAY_INTERFACE_AUTOMATIC_ASSIGNMENT);
        }
        #endregion

        /// <summary>
        /// Writes each field of the record as its own device property, then the combined
        /// search-extension value built from vendor name and user ID, which is skipped when either
        /// is empty. GetSelectedDeviceControllerProperties reads back the six fields but never the
        /// search extension.
        /// </summary>
        public void SetSelectedDeviceControllerProperties(FlexRayCtrInfo CtrInfo)
        {
            SetVendorNameProperty(CtrInfo.VendorName);
            SetInterfaceUserIdProperty(CtrInfo.InterfaceUserID);
            SetInterfaceSupportsUserIdProperty(CtrInfo.InterfaceSupportsUserID);
            SetSerialNumberProperty(CtrInfo.InterfaceSerialNumber);
            SetInterfaceNameProperty(CtrInfo.InterfaceName);
            SetControllerIndexProperty(CtrInfo.CtrIndex);
            SetInterfaceSearchExtensionProperty(CtrInfo.VendorName, CtrInfo.InterfaceUserID);
        }

        /// <summary>
        /// Rebuilds a FlexRayCtrInfo from the stored properties; properties that are missing or of
        /// the wrong type come back as empty strings, 0 or false, so every field of the returned
        /// record is assigned.
        /// </summary>
        public FlexRayCtrInfo GetSelectedDeviceControllerProperties()
        {
            FlexRayCtrInfo CtrInfo = new FlexRayCtrInfo();
            CtrInfo.VendorName = GetVendorNameProperty();
            CtrInfo.InterfaceUserID = GetInterfaceUserIdProperty();
            CtrInfo.InterfaceSupportsUserID = GetInterfaceSupportsUserIdProperty();
            CtrInfo.InterfaceSerialNumber = GetSerialNumberProperty();
            CtrInfo.InterfaceName = GetInterfaceNameProperty();
            CtrInfo.CtrIndex = GetControllerIndexProperty();
            return CtrInfo;
        }

        /// <summary>
        /// Both out lists are created before anything else, so a caller gets empty lists rather
        /// than null when the channel query reports a failure. A platform device that is not an
        /// IFlexRayPlatformBase ends the call with NullReferenceException.
        /// </summary>
        public void GetHwInfo(out List<string> vendors, out List<FlexRayCtrInfo> controllers)
        {
            vendors = new List<string>();
            controllers = new List<FlexRayCtrInfo>();
            IFlexRayPlatformBase device = m_BasePlatform.Device as IFlexRayPlatformBase;
            if (device != null)
            {
                string[] vendors_str;
                object[] controllers_list;
                int stackResult = 0;
                // A result of 0 means the channel arrays are filled; any other value goes to
                // HandleStack and the lists stay empty unless that call throws.
                stackResult = device.GetAvailableFlexRayChannels(out vendors_str, out controllers_list);
                if (stackResult == 0)
                {
                    foreach (string item in vendors_str)
                    {
                        vendors.Add(item);
                    }
                    // newCtr is filled field by field without new, which the compiler accepts only
                    // for a value type whose fields are all assigned before use, so each Add
                    // stores its own copy and reusing the variable does not change earlier
                    // entries.
                    FlexRayCtrInfo newCtr;
                    // Each controller entry is an object array laid out as vendor name, interface
                    // name, serial number, user ID, controller index as int and supports-user-ID
                    // flag as int; a shorter array or other element types make the casts throw.
                    foreach (Object[] item in controllers_list)
                    {
                        newCtr.VendorName = (string)item[0];
                        newCtr.InterfaceName = (string)item[1];
                        newCtr.InterfaceSerialNumber = (string)item[2];
                        newCtr.InterfaceUserID = (string)item[3];
                        newCtr.CtrIndex = (int)item[4];
                        // A flag of 0 maps to false and any other value to true.
                        if (((int)item[5]) == 0)
                        {
                            newCtr.InterfaceSupportsUserID = false;
                        }
                        else
                        {
                            newCtr.InterfaceSupportsUserID = true;
                        }
                        controllers.Add(newCtr);
                    }
                }
                else
                {                     
                   m_BasePlatform.HandleStack(stackResult);
                }
            }
            else
            {
                throw new NullReferenceException();
            }
        }
    }


    /// <summary>
    /// COM automation object for the interface selection. It shares the device properties of its
    /// base class and also owns the vendor tree, the flat controller list and one
    /// selected-controller object, all created once in the constructor and then updated in place,
    /// so the references handed out through Vendors, AvailableControllers and SelectedController
    /// stay the same objects across refreshes.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection))]
    public class PmFlexRayInterfaceSelection : FlexRayInterfaceSelectionlHelper, torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection
    {

        #region members
        /// <summary>
        /// Set to the same platform as the base class field, which is private there and so not
        /// reachable from this class.
        /// </summary>
        DeviceExtensionBase m_BasePlatform;
        /// <summary>
        /// Tells whether a call arrives off the STA thread and runs it there; every explicit
        /// interface member below goes through it.
        /// </summary>
        torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        PmFlexRayInterfaceVendors m_Vendors;
        PmFlexRayControllers m_Controllers;
        PmFlexRaySelectedController m_SelectedController;

        #endregion


        #region constructor
        public PmFlexRayInterfaceSelection(DeviceExtensionBase basePlatform)
            : base(basePlatform)
        {
            m_BasePlatform = basePlatform;
            m_Vendors = new PmFlexRayInterfaceVendors(basePlatform);
            m_Controllers = new PmFlexRayControllers(basePlatform, null);
            m_SelectedController = new PmFlexRaySelectedController(basePlatform);
        }
        #endregion


        #region helper functions
        /// <summary>
        /// Vendors must be refreshed first, because UpdateControllerCollection only walks the tree
        /// that UpdateVendorCollection has just rebuilt and pruned.
        /// </summary>
        public void UpdateCollections()
        {
            UpdateVendorCollection();
            UpdateControllerCollection();
        }

        /// <summary>
        /// Flattens every controller of every interface of every vendor into m_Controllers, adding
        /// one only when no entry already Equals it, so repeated refreshes do not create
        /// duplicates. Nothing is removed here; controllers that vanished from the hardware are
        /// taken out of m_Controllers by UpdateVendorCollection.
        /// </summary>
        private void UpdateControllerCollection()
        {
            foreach (PmFlexRayInterfaceVendor vendor in m_Vendors)
            {

                foreach (PmFlexRayInterface flexRayInterface in vendor.AvailableInterfaces)
                {
                    foreach (PmFlexRayController controller in flexRayInterface.Controllers)
                    {
                        bool fFound = false;
                        foreach (PmFlexRayController itemController in m_Controllers)
                        {
                            if (itemController.Equals(controller))
                            {
                                fFound = true;
                            }
                        }
                        if (fFound == false)
                        {
                            m_Controllers.Add(controller);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the vendor tree in line with one fresh GetHwInfo snapshot in three passes: add
        /// unknown vendors, add missing interfaces and controllers, then drop controllers no longer
        /// reported and interfaces left empty. Vendors are never removed. Example: if interface S1
        /// of vendor A held controllers 0 and 1 and the snapshot lists only 0, controller 1 leaves
        /// S1 and m_Controllers; if neither is listed, S1 goes too while A stays.
        /// </summary>
        private void UpdateVendorCollection()
        {
            List<string> vendors;
            List<FlexRayCtrInfo> controllers;
            GetHwInfo(out vendors, out controllers);
            foreach (string item in vendors)
            {
                if (null == m_Vendors.ItemInternal(item))
                {
                    m_Vendors.Add(new PmFlexRayInterfaceVendor(m_BasePlatform, item));
                }
            }
            // Records whose vendor name is not among the known vendors are skipped. Interfaces are
            // matched by serial number: an unknown serial adds a whole new interface built from
            // the record, while a known one only gains the controller index if it is not there
            // yet.
            foreach (FlexRayCtrInfo item in controllers)
            {
                PmFlexRayInterfaceVendor vendor = (PmFlexRayInterfaceVendor)m_Vendors.ItemInternal(item.VendorName);
                if (null != vendor)
                {
                    PmFlexRayInterfaces flexRayInterfaces = vendor.AvailableInterfaces;
                    PmFlexRayInterface flexRayInterface = null;
                    // The serial lookup runs only when the vendor already has interfaces; with
                    // none, flexRayInterface stays null and a new interface is added.
                    if (flexRayInterfaces.Count > 0)
                    {
                        flexRayInterface = (PmFlexRayInterface)flexRayInterfaces.GetItemBySerialNumber(item.InterfaceSerialNumber);
                    }

                    if(null == flexRayInterface)
                    {
                        flexRayInterfaces.Add   (new PmFlexRayInterface(m_BasePlatform, item, vendor));
                    }
                    else
                    {
                        PmFlexRayInterface tmpFlexRayInterface = flexRayInterface as PmFlexRayInterface;
                        PmFlexRayControllers tmpControllers = tmpFlexRayInterface.Controllers;
                        PmFlexRayController controller = tmpControllers.ItemByControllerIndex(item.CtrIndex);
                        if (null == controller)
                        {
                            tmpControllers.Add(new PmFlexRayController(m_BasePlatform, item.CtrIndex, tmpFlexRayInterface));
                        }
                    }
                }
            }
            // Removals are gathered into lists and applied after each loop, so the collections
            // being enumerated are not changed while the loop walks them.
            foreach (PmFlexRayInterfaceVendor vendor in m_Vendors)
            {
                List<PmFlexRayInterface> foundFlexRay = new List<PmFlexRayInterface>();
                foreach (PmFlexRayInterface flexRayInterface in vendor.AvailableInterfaces)
                {
                    List<PmFlexRayController> foundControllers = new List<PmFlexRayController>();
                     // check if controller still existing
                    foreach (PmFlexRayController controller in flexRayInterface.Controllers)
                    {
                        bool fFound = false;
                        foreach (FlexRayCtrInfo item in controllers)
                        {
                            // A controller survives when it Equals at least one record of the
                            // current snapshot.
                            if (controller.Equals(item))
                            {
                                fFound = true;
                            }
                        }
                        if (false == fFound)
                        {
                            foundControllers.Add(controller);
                        }
                    }
                    // remove found (not longer) existing controllers 
                    PmFlexRayControllers objRemove = flexRayInterface.Controllers;
                    foreach (PmFlexRayController controller in foundControllers)
                    {
                        objRemove.Remove(controller);
                        m_Controllers.Remove(controller);
                    }
                    foundControllers.Clear();

                    // Checked after the removals above, so an interface whose last controller just
                    // disappeared is dropped in the same refresh.
                    if (0 == flexRayInterface.Controllers.Count)
                    {
                        foundFlexRay.Add(flexRayInterface);
                    }
                }
                // remove now invalid flexray interfaces
                PmFlexRayInterfaces objRemoveFlexRayInterface = vendor.AvailableInterfaces;
                foreach (PmFlexRayInterface item in foundFlexRay)
                {
                    objRemoveFlexRayInterface.Remove(item);
                }
                foundFlexRay.Clear();

            }
        }

        private FlexRayCtrInfo GetDeviceCtrProperties() 
        {
            return  GetSelectedDeviceControllerProperties();
        }
        #endregion


        #region IPmFlexRayInterfaceSelection Members

        /// <summary>
        /// Each explicit member follows one pattern. Off the STA thread, the call is wrapped in a
        /// lambda that calls the same explicit member again and is run through m_STAInvoker, where
        /// it takes the other branch. On the STA thread, the public member is used inside an
        /// AutomationFlag(true) scope, which the using statement disposes even when the call
        /// throws.
        /// </summary>
        bool torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection.AutomaticAssignment
        {
            get
            {

                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> invokeGetter;
                    invokeGetter = new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection)this).AutomaticAssignment);
                    return m_STAInvoker.Call<bool>(invokeGetter);
                }
                else
                {
                    using (torneTec.Common.Automation.AutomationFlag automationFlag = new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return this.AutomaticAssignment;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> invokeSetter;
                    invokeSetter = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(newValue => ((torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection)this).AutomaticAssignment = newValue);
                    m_STAInvoker.Call<bool>(invokeSetter, value);
                }
                else
                {
                    using (torneTec.Common.Automation.AutomationFlag automationFlag = new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        // check if configuration change is allowed (UIF-Mode)
                        object[] param = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (((param != null) && (2 == param.Length)) && ((param[0] is bool) && (false == (bool)param[0])))
                        {
                            string reason = param[1] as string;
                            if (reason != null)
                            {
                                throw new InvalidOperationException(reason);
                            }
                        }

                        // set property
                        this.AutomaticAssignment = value;
                    }
                }
            }
        }



        torneTec.PlatformManagement.Automation.IPmFlexRaySelectedController torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection.SelectedController
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRaySelectedController> invokeGetter;
                    invokeGetter = new torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRaySelectedController>(() => ((torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection)this).SelectedController);
                    return m_STAInvoker.Call<PlatformManagement.Automation.IPmFlexRaySelectedController>(invokeGetter);
                }
                else
                {
                    using (torneTec.Common.Automation.AutomationFlag automationFlag = new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return this.SelectedController;
                    }
                }
            }
        }

        torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceVendors torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection.Vendors
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRayInterfaceVendors> invokeGetter;
                    invokeGetter = new torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRayInterfaceVendors>(() => ((torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection)this).Vendors);
                    return m_STAInvoker.Call<PlatformManagement.Automation.IPmFlexRayInterfaceVendors>(invokeGetter);
                }
                else
                {
                    using (torneTec.Common.Automation.AutomationFlag automationFlag = new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return this.Vendors;
                    }
                }
            }
        }

        torneTec.PlatformManagement.Automation.IPmFlexRayControllers torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection.AvailableControllers
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRayControllers> invokeGetter;
                    invokeGetter = new torneTec.Common.Automation.STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmFlexRayControllers>(() => ((torneTec.PlatformManagement.Automation.IPmFlexRayInterfaceSelection)this).AvailableControllers);
                    return m_STAInvoker.Call<PlatformManagement.Automation.IPmFlexRayControllers>(invokeGetter);
                }
                else
                {
                    using (torneTec.Common.Automation.AutomationFlag automationFlag = new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return this.AvailableControllers;
                    }
                }
            }
        }
        #endregion

        #region IPmFlexRayInterfaceSelectionExtern Members

        #region custom properties
        /// <summary>
        /// The getter reads the stored int flag. Only true is written to the device property; a
        /// false value throws ArgumentException while the platform is automated and otherwise
        /// leaves the stored flag as it is.
        /// </summary>
        public bool AutomaticAssignment
        {
            get
            {
                return IsAutomaticAssinmentActive();
            }
            set
            {
                if (false == value)
                {
                    if (m_BasePlatform.IsAutomated)
                    {
                        throw new ArgumentException();
                    }
                }
                else
                {
                    SetAutomaticAssigmentProperty(value);
                }
            }
        }

        /// <summary>
        /// Flat list of the controllers in the vendor tree as of the last UpdateCollections call;
        /// reading it does not query the hardware.
        /// </summary>
        public PmFlexRayControllers AvailableControllers
        {
            get
            {
                return m_Controllers;
            }
        }

        /// <summary>
        /// Recomputes the selection on every read and returns the same m_SelectedController
        /// instance each time, updated in place. Offline configuration takes priority over
        /// automatic assignment, and both of those branches apply only in OnlineMode; in every
        /// other case the controller is looked up from the stored device properties.
        /// </summary>
        public PmFlexRaySelectedController SelectedController
        {
            get
            {
                if ((true == IsOfflineConfiguration()) && (ConnectionState.OnlineMode  == m_BasePlatform.ConnectionState))
                {
                    // Copies the offline configuration of any vendor whose name matches the stored
                    // vendor name; Controller is left as it was.
                    foreach (PmFlexRayInterfaceVendor vendor in m_Vendors)
                    {
                        if (vendor.Name == GetVendorNameProperty())
                        {
                            m_SelectedController.OfflineConfiguration = vendor.OfflineConfiguration;
                        }
                    }
                }
                else if ((true == IsAutomaticAssinmentActive())  && (ConnectionState.OnlineMode == m_BasePlatform.ConnectionState))
                {                 
					// With automatic assignment active online there is no fixed controller to
					// show, so Controller is cleared.
					m_SelectedController.Controller = null;

                }
                else
                {
                    m_SelectedController.Controller = null;
                    FlexRayCtrInfo devProps = GetSelectedDeviceControllerProperties();
                    // The scan does not stop at a match, so if several controllers Equal the
                    // stored record, the last one is kept.
                    foreach (PmFlexRayController controller in m_Controllers)
                    {
                        if (controller.Equals(devProps))
                        {
                            m_SelectedController.Controller = controller;
                        }
                    }

                    if (null == m_SelectedController.Controller)
                    {
                        // When disconnected and nothing matches, the first known controller
                        // becomes the selection; it is not written back to the device properties
                        // here.
                        if ((ConnectionState.Disconnected == m_BasePlatform.ConnectionState) && (0 < m_Controllers.Count))
                        {
                            m_SelectedController.Controller = (PmFlexRayController)m_Controllers[0];
                        }
                        else
                        {
                            // Otherwise a vendor and an interface are built from the stored record
                            // alone and its controller at index 0 is used. These objects are not
                            // added to m_Vendors or m_Controllers, so the selection can name
                            // hardware that the collections do not list.
                            PmFlexRayInterfaceVendor vendor = new PmFlexRayInterfaceVendor(m_BasePlatform, devProps.VendorName);
                            PmFlexRayInterface flexRayInterface = new PmFlexRayInterface(m_BasePlatform, devProps, vendor);
                            PmFlexRayController controller = (PmFlexRayController)flexRayInterface.Controllers.Item(0);
                            m_SelectedController.Controller = controller;
                        }
                    }
                }
                return m_SelectedController;
            }
        }

        /// <summary>
        /// Returns the tree as last refreshed by UpdateCollections; reading it does not query the
        /// hardware.
        /// </summary>
        public PmFlexRayInterfaceVendors Vendors
        {
            get
            {
                return m_Vendors;
            }
        }

        /// <summary>
        /// The automatic-assignment text is shown only in OnlineMode. Otherwise the text comes from
        /// SelectedController, whose getter runs its full selection logic again on each of the two
        /// reads below.
        /// </summary>
        public override string ToString()
        {
            if ((true == AutomaticAssignment) && (ConnectionState.OnlineMode == m_BasePlatform.ConnectionState))
            {
                return torneTec.PlatformObjects.FlexRay.Resources.FlexRayResource.FlexRayInterfaceSelectionControl_AutomaticAssignmentCheckBoxText;
                
            }
            else
            {
                if (null != SelectedController)
                {
                    return SelectedController.ToString();
                }
                else
                {
                    return base.ToString();
                }
            }
        }

        #endregion
        #endregion

    }
}
