using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformObjects.XCP.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Automation object for the ExperimentSoftware module object 
    /// <see cref="IPmXCPSessionStates"/> for the XCP platform.
    /// </summary>
    /// <id>0EBC4994-A334-4e7b-85D3-89BA811B4EE5</id>
    [ComDefaultInterface(typeof(IPmXCPSessionStates)), ComVisible(true)]
    [ClassInterface (ClassInterfaceType.AutoDispatch)]
    public class XcpSessionStates: IPmXCPSessionStates, INotifyPropertyChanged, ILedDisplay
    {
        #region Member Variables

        /// <summary>
        /// Stores the associated XCP platform.
        /// </summary>
        private XcpBasePlatform m_platform;

        /// <summary>
        /// Stores the STA invoker object to use for STA calls.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        #region Constructor & Co

        /// <summary>
        /// Creates a new object.
        /// </summary>
        /// <param name="platform">The XCP platform the XCP session states refer to</param>
        public XcpSessionStates(XcpBasePlatform platform)
            : base()
        {
            m_platform = platform;
        }

        #endregion
    
        #region Properties

        /// <summary>
        /// Specifies whether the ECU indicates that it needs to clear DAQ if a 
        /// connection is established.
        /// </summary>
        /// <id>C880FC58-467D-4921-9B13-4B3CD8C5A9EE</id>
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_CLRDAQ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-4)]
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_CLRDAQ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [HelpID(50343963)]         
        public ECUStateFlag CLEAR_DAQ_REQ
        {
            get
            {
                // The cast throws InvalidCastException if the platform's device does not implement
                // IXcpPlatformBase; every flag getter below has the same precondition.
                IXcpPlatformBase xcpPlatform = (IXcpPlatformBase)m_platform.Device;
                int state = xcpPlatform.EcuStateClrDaqRequ();
                // The raw int from the device is cast unchecked, so a value outside the enum
                // passes through here and ends up as a gray LED.
                return (ECUStateFlag)state;
            }
        }

        /// <summary>
        /// Specifies whether the ECU is executing DAQ.
        /// </summary>
        /// <id>665F09B2-6D9E-451a-A025-F6F78D5D14A3</id>
        [HelpID(50343965)] 
        [SortOrder(-2)]
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_DAQRUN_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_DAQRUN_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public ECUStateFlag DAQ_RUNNING
        {
            get
            {
                IXcpPlatformBase xcpPlatform = (IXcpPlatformBase)m_platform.Device;
                int state = xcpPlatform.EcuStateDaqRunning();
                return (ECUStateFlag)state;
            }
        }

        /// <summary>
        /// Specifies whether the ECU indicates that it needs to resume the data acquisition
        /// if it was connected to ControlDesk again.
        /// </summary>
        /// <id>4274D19E-E9ED-46a1-8B9A-183BCE6832B3</id>
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_RESUME_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-3)]
        [HelpID(50343966)]
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_RESUME_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public ECUStateFlag RESUME
        {
            get
            {
                IXcpPlatformBase xcpPlatform = (IXcpPlatformBase)m_platform.Device;
                int state = xcpPlatform.EcuStateResume();
                return (ECUStateFlag)state;
            }
        }

        /// <summary>
        /// Specifies whether the ECU indicates that it needs to store calibration data.
        /// </summary>
        /// <id>41202E49-4E0D-4c9a-B18D-E0E3CA3DA0D0</id>
        [SortOrder(-5)]
        [HelpID(50343967)]        
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_STRCAL_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_STRCAL_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public ECUStateFlag STORE_CAL_REQ
        {
            get
            {
                IXcpPlatformBase xcpPlatform = (IXcpPlatformBase)m_platform.Device;
                int state = xcpPlatform.EcuStateStoreCalRequ();
                return (ECUStateFlag)state;
            }
        }

        /// <summary>
        /// Specifies whether the ECU indicates that it needs to store DAQ lists.
        /// </summary>
        /// <id>E898A56F-32BF-44ec-85F1-AAD405D9B8D0</id>
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_STRDAQ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [SortOrder(-6)]
        [HelpID(50343968)]          
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_STRDAQ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public ECUStateFlag STORE_DAQ_REQ
        {
            get
            {
                IXcpPlatformBase xcpPlatform = (IXcpPlatformBase)m_platform.Device;
                int state = xcpPlatform.EcuStateStoreDaqRequ();
                return (ECUStateFlag)state;
            }
        }

        #region ILedDisplay Members
        /// <summary>
        /// Gets the number of LEDs in the set.  
        /// </summary>
        /// <id>06BA0A41-451D-4cf9-B45C-91F8A9830E28</id>
        [Browsable(false)]
        public int Count
        {
            get
            {
                // The count must match the cases handled by GetColor and GetString; with 5,
                // indices 0 to 4 are each mapped to one flag.
                return 5;
            }
        }

        #endregion
        #endregion
        #region Methods

        /// <summary>   
        /// Gets the color of the LED specified by the index.
        /// </summary>   
        /// <param name="index">
        /// An index into the LED set.   
        /// </param>
        /// <returns>
        /// The display color of the LED.   
        /// </returns>
        /// <id>E8E4BEEB-52CE-45a3-8D61-CF54E7A394E6</id>
        public Color GetColor(int index)
        {
            // The index order here must stay in step with GetString, so that each LED colour is
            // shown next to the label of the same flag.
            switch (index)
            { 
                case 0:
                    return GetLedColor(DAQ_RUNNING);
                case 1:
                    return GetLedColor(RESUME);
                case 2:
                    return GetLedColor(CLEAR_DAQ_REQ);
                case 3:
                    return GetLedColor(STORE_CAL_REQ);
                case 4:
                    return GetLedColor(STORE_DAQ_REQ);
                // Indices outside 0 to 4 give a gray LED rather than an exception, matching the
                // empty label GetString returns for them.
                default:
                    return Color.Gray;
            }
        }

        /// <summary>   
        /// Gets the string corresponding to the LED specified by the index parameter.
        /// </summary>   
        /// <param name="index">
        /// An index into the LED set.   
        /// </param>
        /// <returns>
        /// The deisplay string of the LED.   
        /// </returns>        
        /// <id>A952A9F9-B2DA-4cd3-9CA6-114935161D15</id>
        public string GetString(int index)
        {
            // Uses the same index order as GetColor: 0 DAQ_RUNNING, 1 RESUME, 2 CLEAR_DAQ_REQ, 3
            // STORE_CAL_REQ, 4 STORE_DAQ_REQ.
            switch (index)
            {
                case 0:
                    return XcpResources.XCP_PLATFORM_ECUSTATE_DAQRUN_DISPLAYNAME; 
                case 1:
                    return XcpResources.XCP_PLATFORM_ECUSTATE_RESUME_DISPLAYNAME;
                case 2:
                    return XcpResources.XCP_PLATFORM_ECUSTATE_CLRDAQ_DISPLAYNAME;
                case 3:
                    return XcpResources.XCP_PLATFORM_ECUSTATE_STRCAL_DISPLAYNAME;
                case 4:
                    return XcpResources.XCP_PLATFORM_ECUSTATE_STRDAQ_DISPLAYNAME;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the color for the LED with the specified flag.
        /// </summary>
        /// <param name="value">Specifies the flag for the LED
        /// the color should be returned.</param>
        /// <returns>The color of the LED.</returns>
        private Color GetLedColor(ECUStateFlag value)
        {
            // Red marks a set request flag and green a cleared one; any other value, including an
            // int from the device that matches no named member, shows gray.
            switch (value)
            {
                case ECUStateFlag.RequestFlag_Set:
                    return Color.Red;
                case ECUStateFlag.RequestFlag_NotSet:
                    return Color.Green;
                default:
                    return Color.Gray;
            }
        } 

        #endregion

        #region ILedDisplay Members

        /// <summary>   
        /// Gets the cell alignment attribute for the LED display.   
        /// </summary>   
        /// <seealso cref="torneTec.Visualization.PropertyGrid.CellAlignment">
        /// Visualization.PropertyGrid.CellAlignment
        /// </seealso>   
        /// <id>59E535C4-6DEC-4f76-A06A-1DE5874DC26B</id>
        public CellAlignment CellAlignment
        {
            get
            {
                return CellAlignment.Left;
            }
        }

        /// <summary>   
        /// Gets the position of the text relative to the LEDs.   
        /// </summary>   
        /// <seealso cref="torneTec.Visualization.PropertyGrid.ImageTextRelation">
        /// Visualization.PropertyGrid.ImageTextRelation
        /// </seealso>   
        /// <id>A9E4BFD7-E339-417a-BF8E-C6DFB0124A84</id>
        public ImageTextRelation ImageTextRelation
        {
            get
            {
                return ImageTextRelation.Left;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised when a property value has changed.
        /// </summary>
        /// <id>EBB59256-2BDA-4889-A692-77E94AA94D86</id>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a PropertyChanged event passing the specified property name.
        /// </summary> 
        /// <param name="propertyName">The name of the property to use when raising the event.</param>
        /// <id>ECB8BE2F-4F2D-4061-BBB7-B8B25944DF39</id> 
        public void UpdateGridProperty(string propertyName)
        {
            // Copying the event into a local before the null check would avoid a race if a handler
            // is removed on another thread between the check and the call.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IPmXCPSessionStates Members

        ECUStateFlag IPmXCPSessionStates.STORE_CAL_REQ
        {
            get
            {
                // Automation calls from a thread other than the STA thread are marshalled back
                // through the invoker, which calls this same explicit getter again on the right
                // thread.
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    // The delegate is bound by the explicit interface method name, so renaming the
                    // interface, its namespace or the property breaks this only at run time.
                    STAInvoker.STACallWrapper<ECUStateFlag> staCallWrapper
                        = (STAInvoker.STACallWrapper<ECUStateFlag>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPSessionStates.get_STORE_CAL_REQ");
                    return m_STAInvoker.Call<ECUStateFlag>(staCallWrapper);
                }
                else
                {
                    // The automation flag stays set only for the duration of the read and is
                    // cleared when the using block disposes it, even if the getter throws.
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.STORE_CAL_REQ;
                }
            }
        }

        ECUStateFlag IPmXCPSessionStates.STORE_DAQ_REQ
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> staCallWrapper
                        = (STAInvoker.STACallWrapper<ECUStateFlag>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPSessionStates.get_STORE_DAQ_REQ");
                    return m_STAInvoker.Call<ECUStateFlag>(staCallWrapper);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.STORE_DAQ_REQ;
                }
            }
        }

        ECUStateFlag IPmXCPSessionStates.CLEAR_DAQ_REQ
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> staCallWrapper
                        = (STAInvoker.STACallWrapper<ECUStateFlag>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPSessionStates.get_CLEAR_DAQ_REQ");
                    return m_STAInvoker.Call<ECUStateFlag>(staCallWrapper);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.CLEAR_DAQ_REQ;
                }
            }
        }

        ECUStateFlag IPmXCPSessionStates.DAQ_RUNNING
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> staCallWrapper
                        = (STAInvoker.STACallWrapper<ECUStateFlag>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPSessionStates.get_DAQ_RUNNING");
                    return m_STAInvoker.Call<ECUStateFlag>(staCallWrapper);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.DAQ_RUNNING;
                }
            }
        }

        ECUStateFlag IPmXCPSessionStates.RESUME
        {
            get
            {
                if (this.m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> staCallWrapper
                        = (STAInvoker.STACallWrapper<ECUStateFlag>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                            "torneTec.PlatformManagement.Automation.IPmXCPSessionStates.get_RESUME");
                    return m_STAInvoker.Call<ECUStateFlag>(staCallWrapper);
                }
                else
                {
                    using (AutomationFlag automationFlag = new AutomationFlag(true))
                        return this.RESUME;
                }
            }
        }

        #endregion
}
}
