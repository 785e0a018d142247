/*
 * Tracks which XCP transport layer instances a platform offers and which one is active. Available
 * names come from device properties TransportLayerInstanceName_0, _1 and so on, up to the first
 * missing index. Each read of AvailableInstances or SelectedInstance reconciles the cached
 * XCPInstances list with those names. The active name lives in the ACTIVE_TL_INSTANCE_NAME device
 * property: SelectedInstance looks it up in the list and throws if it is absent, and
 * XCPInstance.Select writes it back through WriteSelectedInstance and then calls
 * UpdatePropertyGrid. COM interface members forward to the public members, moving to the STA
 * thread when required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Encapsules access to the available XCP instances.
    /// 
    /// It allows the user to select one XCP TL instance out of the bunch of available 
    /// XCP TL instances.
    /// 
    /// The list of XCP TL instances is modified by method UpdateAvailableTransportLayerInstances(); 
    /// all currently available XCP TL instances are taken into account: new instances are added,
    /// instances that are no longer available are removed.
    /// 
    /// It is guaranteed that SelectedInstance == null will never happen.
    /// </summary>
	[ComVisible(true)]
    [ComDefaultInterface(typeof(IPmXCPInstanceSelection))]
    public class XCPInstanceSelection : IPmXCPInstanceSelection
    {
        #region Constants
        /// <summary>
        /// Platform device property that holds the active transport layer name as a string; it is
        /// read by ReadSelectedInstance and written by WriteSelectedInstance.
        /// </summary>
        private const string SELECTED_TRANSPORT_LAYER_INSTANCE_PROPERTY = "ACTIVE_TL_INSTANCE_NAME";
        /// <summary>
        /// A running index starting at 0 is appended to this prefix; the scan stops at the first
        /// index that is not a device property, so any entry after a gap is never seen.
        /// </summary>
        private const string TRANSPORT_LAYER_INSTANCE_PROPERTY_PREFIX = "TransportLayerInstanceName_";
        #endregion

        #region Constructor
        public XCPInstanceSelection(DeviceExtensionBase platform)
        {
            this.platform = platform;
            // The list starts empty and is only filled by the first read of AvailableInstances or
            // SelectedInstance.
            instances = new XCPInstances();
        }
        #endregion

        #region Explicit interface implementation (XAPI)
        IPmXCPInstances IPmXCPInstanceSelection.AvailableInstances
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Re-enters this same getter on the STA thread through its explicit-interface
                    // name.
                    STAInvoker.STACallWrapper<IPmXCPInstances> wrapper = (STAInvoker.STACallWrapper<IPmXCPInstances>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<IPmXCPInstances>), this,
                        "torneTec.PlatformManagement.Automation.IPmXCPInstanceSelection.get_AvailableInstances");
                    return m_STAInvoker.Call<IPmXCPInstances>(wrapper);
                }
                using (new AutomationFlag(true))
                {
                    return AvailableInstances;
                }
            }
        }

        IPmXCPInstance IPmXCPInstanceSelection.SelectedInstance
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same STA re-entry pattern as AvailableInstances.
                    STAInvoker.STACallWrapper<IPmXCPInstance> wrapper = (STAInvoker.STACallWrapper<IPmXCPInstance>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<IPmXCPInstance>), this,
                        "torneTec.PlatformManagement.Automation.IPmXCPInstanceSelection.get_SelectedInstance");
                    return m_STAInvoker.Call<IPmXCPInstance>(wrapper);
                }
                using (new AutomationFlag(true))
                {
                    return SelectedInstance;
                }
            }
        }
        #endregion

        #region Properties (XAPI)
        [Browsable(false)]
        public DeviceExtensionBase ParentPlatform
        {
            get { return platform; }
        }

        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Any exception from the platform is swallowed and reported as csDisconnected, so
                // an unreadable state counts as disconnected for XCPInstanceHasSelectableElements.
                ConnectionState returnState = ConnectionState.csDisconnected;
                try
                {
                    returnState = this.platform.ConnectionState;
                }
                catch (Exception) {}
                return returnState;
            }
        }

        /// <summary>
        /// Forces a full update of the property grid cache; needed after a change
        /// of ACTIVE_TL_INSTANCE_NAME.
        /// </summary>
        public void UpdatePropertyGrid()
        {
            // The platform update runs before the processor-state notification is raised.
            this.platform.Update(0);
            this.platform.OnProcessorStateChanged();
        }
        #endregion

        #region Auxiliary methods
        #region GetAvailableInstancesNames
        /// <summary>
        /// Scans the numbered properties in index order and drops duplicates while keeping
        /// first-seen order. For example, if _0 is "A ", _1 is "B", _2 is "A" and _3 does not
        /// exist, the result is ["A", "B"].
        /// </summary>
        private List<string> GetAvailableInstancesNames()
        {
            List<string> availableInstances = new List<string>();

            int n = 0;
            while (true)
            {
                string name = TRANSPORT_LAYER_INSTANCE_PROPERTY_PREFIX + n;
                if (!this.platform.IsDeviceProperty(name)) break;

                object transportLayerInstanceName;
                // A property that exists but cannot be read aborts the whole scan with
                // COMException instead of being skipped.
                if (this.platform.GetDevicePropertyValue(name, out transportLayerInstanceName))
                {
                    // Trimmed as the XCPInstance constructor stores it, so the names compare.
                    string instanceName = ((string)transportLayerInstanceName).Trim();
                    if (!availableInstances.Contains(instanceName))
                    {
                        availableInstances.Add(instanceName);
                    }
                }
                else
                {
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
                }
                n++;
            }
            return availableInstances;
        }
        #endregion

        #region UpdateAvailableTransportLayerInstances
        /// <summary>
        /// Updates the list of available XCP TL instances.
        /// </summary>
        private void UpdateAvailableTransportLayerInstances()
        {
            // New names are added and vanished names are removed. Existing XCPInstance objects for
            // names that are still present are kept, so references to them that callers hold stay
            // valid.
            List<string> instancesNames = GetAvailableInstancesNames();

            //  Check, whether the list of TLs instances changed.
            //  If so, add the new TL instances
            foreach (var name in instancesNames)
            {
                if (!this.instances.Contains(name))
                {
                    // New instances are appended at the end, in scan order.
                    this.instances.AddInstance(new XCPInstance(this, name));                    
                }
            }

            //  Remove TL instances, which are too much in the list
            List<string> removeList = new List<string>();
            foreach(XCPInstance instanceAvailable in this.instances)
            {
                if (!instancesNames.Contains(instanceAvailable.TransportLayerInstance) 
                    && !removeList.Contains(instanceAvailable.TransportLayerInstance))
                {
                    removeList.Add(instanceAvailable.TransportLayerInstance);
                }
            }
            foreach(var elem in removeList)
            {
                this.instances.DeleteInstance(elem);
            }
        }
        #endregion
        #endregion

        #region Properties / Methods (PropertyGrid)
        /// <summary>
        /// Host property visualizing the list of available XCP TL instances.
        /// </summary>
        [SortOrder(-100)]
        [LocalizableDisplayName("XCP_TL_INSTANCE_NAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_TL_INSTANCE_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("XCPInstanceHasSelectableElements", true)]
        [TypeConverter(typeof(XCPInstanceListStandardValuesConverter))]
        [Browsable(true)]
        [HelpID(50491595)]
        public string SelectedInstanceNameForPropertyGrid
        {
            // Goes through SelectedInstance, so reading this property rescans the platform and can
            // throw COMException.
            get { return SelectedInstance.TransportLayerInstance; }
            set
            {
                // Looks the name up in the cached list without rescanning. An unknown name is
                // ignored silently, while a known name runs the full Select, including its state
                // check and context-change sequence.
                XCPInstance instance = this.instances.GetInstance(value);
                if (instance != null)
                {
                    instance.Select();
                }
            }
        }

        [Browsable(false)]
        public bool XCPInstanceHasSelectableElements
        {
            get
            {
                // The property-grid entry is selectable only when the active name is non-empty and
                // the platform reports disconnected; the DependencyInvokeBinding attribute above
                // refers to this property by its name.
                return (SelectedInstance.TransportLayerInstance != string.Empty) &&
                        (this.ConnectionState == ConnectionState.csDisconnected);
            }
        }
        #endregion

        #region Methods (Instance Selection)
        /// <summary>
        /// Property accessing function for getting the selected XCP TL instance.
        /// </summary>
        public bool ReadSelectedInstance(ref string selectedInstanceName)
        {
            object readValue;
            // On failure selectedInstanceName keeps its previous value; on success a non-string
            // value makes the cast throw.
            bool retValue = this.platform.GetDevicePropertyValue(SELECTED_TRANSPORT_LAYER_INSTANCE_PROPERTY, out readValue);
            if (retValue)
            {
                selectedInstanceName = (string)readValue;
            }
            return retValue;
        }

        /// <summary>
        /// Property accessing function for setting the selected XCP TL instance.
        /// </summary>
        public bool WriteSelectedInstance(string selectedInstanceName)
        {
            // Passes on the platform's success flag unchanged and does not check that the name is
            // among the available instances.
            return this.platform.SetDevicePropertyValue(SELECTED_TRANSPORT_LAYER_INSTANCE_PROPERTY, selectedInstanceName);
        }
        #endregion

        #region Items
        [Browsable(false)]
        public XCPInstances AvailableInstances
        {
            get
            {
                // Every read rescans the device properties but returns the same list object each
                // time, so earlier references see the updated contents.
                UpdateAvailableTransportLayerInstances();
                return this.instances;
            }
        }

        [Browsable(false)]
        public List<string> AvailableInstancesNames { get { return GetAvailableInstancesNames(); } }

        [Browsable(false)]
        public XCPInstance SelectedInstance
        {
            get
            {
                // Rescans first, so a newly appeared active name is found. For example, if
                // ACTIVE_TL_INSTANCE_NAME is "CAN1" but the scan yields only "ETH0", the lookup
                // fails and COMException is thrown; the getter never returns null.
                UpdateAvailableTransportLayerInstances();
                string selected = string.Empty;
                if (ReadSelectedInstance(ref selected))
                {
                    XCPInstance ret = this.instances.GetInstance(selected);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
            }
        }

        [Browsable(false)]
        public List<string> GetDropdownItemList
        {
            get
            {
                // Uses the cached list without rescanning, so it reflects the last reconciliation;
                // only the returned copy is sorted, with the default string comparer, and the
                // cache order is unchanged.
                var items = new List<string>();
                foreach (XCPInstance entry in instances)
                {
                    items.Add(entry.TransportLayerInstance);
                }
                items.Sort();
                return items;
            }
        }
        #endregion
        #region Members
        private DeviceExtensionBase platform;
        private XCPInstances instances;
        /// <summary>
        /// Each object owns its own STAInvoker.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        #endregion

    }
}
