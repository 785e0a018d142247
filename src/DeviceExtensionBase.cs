/*
 * Wraps a device object, reached through PoInternalInterfaces and Device, as an abstract platform
 * object. CreateDevice advises this object on up to four event connection points, picked by the
 * event interfaces a subclass implements, and Dispose unadvises them by cookie. Property access
 * goes through GetDevicePropertyValue and SetDevicePropertyValue, passing non-zero codes to
 * HandleStack. Display getters return default text on failure unless IsAutomated, when they
 * rethrow. Commands throw a COMException when Device lacks the needed interface, and calibration
 * or measurement transitions need matching tool and platform states. Disconnect snapshots the
 * configuration that the next Connect replays through a platform seeker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Xml;

using torneTec.Common.Wizard;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;

using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Automation;
using PoBasePlatform = torneTec.PlatformManagement.Automation.Internal.IPmBasePlatform;
using torneTec.PlatformManagement.Foundation.HardwareNodes;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformManagement.PlatformObjects.Utils;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.RDV;
using torneTec.PlatformObjects.RDV.Resources;

namespace torneTec.PlatformObjects
{   
    /// <summary>
    /// The class is abstract: concrete devices derive from it and opt into device events by also
    /// implementing IRTPDeviceEvents, IConnectionDeviceEvents, ICalibrationDeviceEvents or
    /// IMeasurementDeviceEvents. CreateDevice and Dispose test for these with "is" checks. Most
    /// members read state through the base class (GetPlatformState, PoInternalInterfaces,
    /// FeatureManager), so they are only meaningful after Create has succeeded and before Dispose.
    /// </summary>
    [ComDefaultInterface(typeof(PoBasePlatform))]
    [WizardPages(SupportedPages.WelcomePage)]
    [Configure(true)]
    public abstract class DeviceExtensionBase : COMUsingPlatform, PoBasePlatform, IPlatformInformation, IWizardCaptionStringProvider, INotifyObjectChanged, IEnablePlatformProperty
    {
        #region Standard resource section for torneTec ds100x/ds81xx device porting
        /// <summary>
        /// The assembly and resource namespace are passed to every Localizable* attribute below, so
        /// display names, categories and descriptions of the grid properties are looked up in that
        /// one resource table.
        /// </summary>
        private const string IDS_RESOURCES_ASSEMBLY = "torneTec.PlatformBase";
        private const string IDS_RESOURCES_NAMESPACE_COMMON = "torneTec.PlatformObjects.Common.Resources.CommonResources";

        /// <summary>
        /// The device property name used for the platform type. TypeInternal reads it directly, and
        /// GetPropertyNameByEnumValue maps two different PlatformInformation values to this same
        /// name.
        /// </summary>
        private const string IDS_PLATFORM_TYPE = "DeviceType";

        /// <summary>
        /// This sentinel and the next one are compared verbatim against values returned by the
        /// device. A match is treated like an empty value and replaced by the default display text.
        /// </summary>
        private const string IDS_NO_VD_STRING = "No Variable Description assigned";
        private const string IDS_NO_VG_SDF_FILE = "No Hex File loaded";

        // HresultErrors
        private const int RPC_E_DISCONNECTED = unchecked((int)0x80010108);
        /// <summary>
        /// E_FAIL is the failure code the FireEvent helpers can return. RPC_E_DISCONNECTED is the
        /// HRESULT the Device getter puts on its COMException when the wrapped object is no longer
        /// reachable.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// A configuration snapshot that lives between a Disconnect and the next Connect.
        /// PrepareAutomationAssignment creates it only while none exists. ApplyAssignment consumes
        /// it once, then disposes it and sets the field back to null.
        /// </summary>
        private SimplePlatformConfigurationSerializer configSerializer;

        /// <summary>
        /// The parser
        /// </summary>
        protected PlatformXmlParser m_parser = null;

        /// <summary>
        /// Advise cookies, one for each event interface. Each stays -1 until CreateDevice advises
        /// on the matching connection point. Dispose passes them back to Unadvise.
        /// </summary>
        private int cookieRTPDeviceEvent = -1;
        private int cookieConnectionDeviceEvents = -1;
        private int cookieCalibrationDeviceEvents = -1;
        private int cookieMeasurementDeviceEvents = -1;
        #endregion Standard resource section for torneTec ds100x/ds81xx device porting

        #region Common properties
        /// <summary>
        /// Initializes a new instance of the device object.
        /// </summary>
        public DeviceExtensionBase()
        {

        }

        /// <summary>
        /// Called to create a new object.
        /// </summary>
        /// <param name="featureManager">The IFeatureManager provides access to the platform feature manager service.</param>
        /// <param name="configuration">Can be used to pass a configuration to the object.</param>
        /// <returns>True if the object was created.</returns>
        public override bool Create(Object featureManager, Object configuration)
        {
            // Initial property values are adjusted only when the base creation reports success. A
            // failed Create returns false without touching configuration access.
            bool ret = base.Create(featureManager, configuration);
            if (ret)
            {
                ConfigurationAccess.AdjustInitialPropertyValues(this);
            }

            return ret;
        }

        /// <summary>
        /// Called to create the device object. Implementation of the <see cref="COMUsingPlatform"/>,
        /// </summary>
        protected override void CreateDevice()
        {
            // Sinks are advised only after the base has created the device. Each of the four
            // blocks runs only if this instance implements that event interface, so a subclass
            // that implements none gets no subscriptions.
            base.CreateDevice();

            // If the internal interfaces object is not a connection point container, nothing is
            // advised and all four cookies stay -1.
            IConnectionPointContainer container = PoInternalInterfaces as IConnectionPointContainer;

            if (container != null)
            {

                if (this is IRTPDeviceEvents)
                {
                    // The connection point is found by the GUID of the sink interface. A null
                    // result means the device does not source that event set, and the block is
                    // skipped.
                    Guid ipTemp = typeof(IRTPDeviceEvents).GUID;
                    IConnectionPoint rtpDeviceEventsCP = null;
                    container.FindConnectionPoint(ref ipTemp, out rtpDeviceEventsCP);
                    if (rtpDeviceEventsCP != null)
                    {
                        int value = 0;
                        // This object is passed as the sink and the returned cookie is kept for
                        // Dispose. The connection point reference is released right away rather
                        // than stored, so Dispose must look it up again.
                        rtpDeviceEventsCP.Advise(this, out value);
                        cookieRTPDeviceEvent = value;

                        Marshal.ReleaseComObject(rtpDeviceEventsCP);
                    }
                }

                // Same advise pattern as above, for connection events, storing
                // cookieConnectionDeviceEvents.
                if (this is IConnectionDeviceEvents)
                {
                    Guid ipTemp = typeof(IConnectionDeviceEvents).GUID;
                    IConnectionPoint connectionDeviceEventsCP = null;
                    container.FindConnectionPoint(ref ipTemp, out connectionDeviceEventsCP);

                    if (connectionDeviceEventsCP != null)
                    {
                        int value = 0;
                        connectionDeviceEventsCP.Advise(this, out value);
                        cookieConnectionDeviceEvents = value;

                        Marshal.ReleaseComObject(connectionDeviceEventsCP);
                    }
                }
  
                // Same advise pattern, for calibration events, storing
                // cookieCalibrationDeviceEvents.
                if (this is ICalibrationDeviceEvents)
                {
                    Guid ipTemp = typeof(ICalibrationDeviceEvents).GUID;
                    IConnectionPoint calibrationDeviceEventsCP = null;
                    container.FindConnectionPoint(ref ipTemp, out calibrationDeviceEventsCP);

                    if (calibrationDeviceEventsCP != null)
                    {
                        int value = 0;
                        calibrationDeviceEventsCP.Advise(this, out value);
                        cookieCalibrationDeviceEvents = value;

                        Marshal.ReleaseComObject(calibrationDeviceEventsCP);
                    }
                }

                // Same advise pattern, for measurement events, storing
                // cookieMeasurementDeviceEvents.
                if (this is IMeasurementDeviceEvents)
                {
                    Guid ipTemp = typeof(IMeasurementDeviceEvents).GUID;
                    IConnectionPoint measurementDeviceEventsCP = null;
                    container.FindConnectionPoint(ref ipTemp, out measurementDeviceEventsCP);

                    if (measurementDeviceEventsCP != null)
                    {
                        int value = 0;
                        measurementDeviceEventsCP.Advise(this, out value);
                        cookieMeasurementDeviceEvents = value;

                        Marshal.ReleaseComObject(measurementDeviceEventsCP);
                    }
                }
            }
        }
          
        /// <summary>
        /// Called when the device necessary to be disposed. Detaches events of the device.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The Disposed guard makes a second Dispose call return at once, before either the
            // unadvise block or base.Dispose runs again.
            if (Disposed)
            {
                return;
            }
            // Sinks are unadvised only on the explicit disposing path. Otherwise control goes
            // straight to base.Dispose.
            if (disposing)
            {
                // disconnect from events
                if (PoInternalInterfaces != null)
                {
                    IConnectionPointContainer container = PoInternalInterfaces as IConnectionPointContainer;

                    if (container != null)
                    {
                        if (this is IRTPDeviceEvents)
                        {
                            Guid ipTemp = typeof(IRTPDeviceEvents).GUID;
                            IConnectionPoint rtpDeviceEventsCP = null;
                            // The connection point is looked up again because CreateDevice
                            // released its reference after advising.
                            container.FindConnectionPoint(ref ipTemp, out rtpDeviceEventsCP);

                            if (rtpDeviceEventsCP != null)
                            {
                                // Unadvise uses the cookie stored by CreateDevice. The same "is"
                                // test as in CreateDevice selects the block, so each advised
                                // interface is paired with its own cookie.
                                rtpDeviceEventsCP.Unadvise(cookieRTPDeviceEvent);

                                Marshal.ReleaseComObject(rtpDeviceEventsCP);
                                rtpDeviceEventsCP = null;
                            }
                        }

                        if (this is IConnectionDeviceEvents)
                        {
                            // Same unadvise pattern, for connection events.
                            Guid ipTemp = typeof(IConnectionDeviceEvents).GUID;
                            IConnectionPoint connectionDeviceEventsCP = null;
                            container.FindConnectionPoint(ref ipTemp, out connectionDeviceEventsCP);

                            if (connectionDeviceEventsCP != null)
                            {
                                connectionDeviceEventsCP.Unadvise(cookieConnectionDeviceEvents);

                                Marshal.ReleaseComObject(connectionDeviceEventsCP);
                                connectionDeviceEventsCP = null;
                            }
                        }

                        if (this is ICalibrationDeviceEvents)
                        {
                            // Same unadvise pattern, for calibration events.
                            Guid ipTemp = typeof(ICalibrationDeviceEvents).GUID;
                            IConnectionPoint calibrationDeviceEventsCP = null;
                            container.FindConnectionPoint(ref ipTemp, out calibrationDeviceEventsCP);

                            if (calibrationDeviceEventsCP != null)
                            {
                                calibrationDeviceEventsCP.Unadvise(cookieCalibrationDeviceEvents);

                                Marshal.ReleaseComObject(calibrationDeviceEventsCP);
                                calibrationDeviceEventsCP = null;
                            }
                        }

                        if (this is IMeasurementDeviceEvents)
                        {
                            // Same unadvise pattern, for measurement events.
                            Guid ipTemp = typeof(IMeasurementDeviceEvents).GUID;
                            IConnectionPoint measurementDeviceEventsCP = null;
                            container.FindConnectionPoint(ref ipTemp, out measurementDeviceEventsCP);

                            if (measurementDeviceEventsCP != null)
                            {
                                measurementDeviceEventsCP.Unadvise(cookieMeasurementDeviceEvents);

                                Marshal.ReleaseComObject(measurementDeviceEventsCP);
                                measurementDeviceEventsCP = null;
                            }
                        }

                    }


                }
            }

            // The base object is disposed only after all sinks have been unadvised, on both paths.
            base.Dispose(disposing);
        }
        #endregion

        #region Switch definitions depending on platform types

        /// <summary>
        /// The dictionary is static, so one instance is shared by every object of every derived
        /// class. It is keyed by platform type.
        /// </summary>
        private static Dictionary<PlatformType, IDSDeviceResourceSwitch> m_ResourceSwitch =
             new Dictionary<PlatformType, IDSDeviceResourceSwitch>();

        /// <summary>
        /// Gets the resource switch class id depending on platform type
        /// </summary>
        /// <param name="platformType">The platform type</param>
        /// <param name="CLSID">The class id</param>
        private void GetResourceSwitchCLSID(torneTec.PlatformManagement.Automation.PlatformType platformType,
           out Guid CLSID)
        {
            // Maps a platform type to a fixed class id. Several enum values map to the same id.
            // Any type not listed yields Guid.Empty, which a caller must treat as "no resource
            // switch".
            switch (platformType)
            {
                case torneTec.PlatformManagement.Automation.PlatformType.DS1005:
                    CLSID = new Guid("06B47EE2-6DBA-43BA-9C5B-1FA841E815CA");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1006:
                    CLSID = new Guid("FB41FABE-DFF9-4653-8901-E372B9452854");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1103:
                    CLSID = new Guid("F05CD3BB-D11A-4CCE-B2E6-EC4E3E17814A");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1104:
                    CLSID = new Guid("5066FABE-9AB1-4EF9-A482-7514BBFD322D");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1105:
                    CLSID = new Guid("20ACB430-5462-48CC-ABDF-56B4895B2527");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1202:
                    CLSID = new Guid("1BB7476B-A7F6-4A27-8423-0146AF7189BF");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1403:
                    CLSID = new Guid("483F24A8-ED35-44F5-A72E-272CF71910A4");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS4002:
                    CLSID = new Guid("3D52A2EF-6323-492F-8F21-6C86392110DC");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS4302:
                    CLSID = new Guid("4D629D6F-80AE-4017-BBA8-FB215F92EDDC");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.SCALEXIO:
                    CLSID = new Guid("B2B52D5A-4A6C-4882-9F82-926D00344806");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.SCALEXIOAE:
                    CLSID = new Guid("1D5EB087-2522-4A12-9418-8D9FD54926D5");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DAUGHTERCARD:
                    CLSID = new Guid("1D5EB087-2522-4A12-9418-8D9FD54926D5");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.LABCAR:
                    CLSID = new Guid("84270002-F03F-4FE4-A8F9-7252D57EBEDB");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.ETAS_LABCAR:
                    CLSID = new Guid("E2F24ED0-D252-4176-B95A-97B99D17E0EA");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.VEOS:
                    CLSID = new Guid("7519D9E5-47BC-4CD4-983D-2E7F16FD3E13");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.MAPORT:
                    CLSID = new Guid("4D930DFE-2CE9-4D42-9933-E83F162888BB");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.CCOBOXUP:
                    CLSID = new Guid("AF684E11-2DCB-4A8B-9885-7C370CFA302B");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS1007:
                    CLSID = new Guid("1D5EB087-2522-4A12-9418-8D9FD54926D5");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.MCLABCARDEVICE:
                    CLSID = new Guid("46A85122-3A9C-4B52-BAB0-334F418AE8AB");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.MGM:
                    CLSID = new Guid("4C9171F7-8A25-4174-89F7-89F42B0A7CD9");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.CONTROLDESK:
                    CLSID = new Guid("81B97078-87FD-446D-96E8-F999C1CEA25A");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.LABCAR_PROTO:
                    CLSID = new Guid("DE211532-2098-48D6-BE47-0DA3ACC58190");
                    break;
                case torneTec.PlatformManagement.Automation.PlatformType.DS4203:
                    CLSID = new Guid("F6EEBDEF-6D15-4D50-93AF-DC472E856128");
                    break;
                default:
                    CLSID = Guid.Empty;
                    break;
            }
        }

        #endregion

        #region Common functions: PoBasePlatfrom, IWizardCaptionStringProvider

        #region PoBasePlatfrom
        /// <summary>
        /// Indicates if an automation call is running.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool IsAutomated
        {
            get
            {
                // Many getters below test this flag. When an automation call is running they
                // rethrow failures to the caller; otherwise they fall back to default values.
                return AutomationCallRunning;
            }
        }

        /// <summary>
        /// Returns a string that represents the IO resource.
        /// </summary>
        /// <returns> A string that represents the object </returns>
        public override string ToString()
        {
            // DisplayName is virtual, so a subclass that overrides it also changes what ToString
            // returns.
            return DisplayName;
        }

        #endregion

        #region Common additional automation and internal stuff used by wizard pages or by the platform or both

        #region Additional functions for code adjustments at the different implementations of the devices

        #region Handling of properties

        #region Device Handling

        /// <summary>
        /// Called to get the platform device for obtaining its interfaces.
        /// </summary>
        [BrowsableAttribute(false)]
        public _Device Device
        {
            get
            {
                try
                {
                    // Every command and property access in this class goes through this getter. A
                    // missing _Device interface becomes a NullReferenceException with resource
                    // text. A runtime wrapper that has been detached from its object
                    // (InvalidComObjectException) becomes a COMException carrying
                    // RPC_E_DISCONNECTED.
                    _Device device = PoInternalInterfaces as _Device;
                    if (device == null)
                    {
                        throw new NullReferenceException(CommonResources.IDS_NO_PLATFORM_EXCEPTION);
                    }
                    return device;
                }
                catch (InvalidComObjectException)
                {
                    throw new COMException(torneTec.Common.ManagedResources.Resource.Invalidobject, RPC_E_DISCONNECTED);
                }
            }
        }
        #endregion

        #region Check device state methods to check proper states

        /// <summary>
        /// Called to check if the device is disconnected.
        /// Throws an exception if not
        /// </summary>
        public void CheckDeviceStateDisconnected()
        {
            // For members where write access is not allowed in state open
            if (ConnectionState.CONNECTION_STATE_OPEN == ConnectionState)
            {
                // Only the OPEN state blocks the write. Any other connection state lets the caller
                // proceed.
                COMException propertyNotWritable = new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_CONNECTED);
                throw propertyNotWritable;
            }
        }

        /// <summary>
        /// Called to check if the device is <b>not</b> disconnected.
        /// Throws an exception if disconnected
        /// </summary>
        public void CheckDeviceStateConnected()
        {
            // For members where read access is not allowed in state closed
            if (ConnectionState.CONNECTION_STATE_CLOSED == ConnectionState)
            {
                // Only CLOSED throws. The PlugState getter calls this before reading the plug
                // state.
                throw new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
            }
        }
        /// <summary>
        /// Called to check device state for method execution.
        /// </summary>
        public void CheckDeviceStateConnectedForMethod()
        {
            // The || short-circuits, so PlugState, which itself calls CheckDeviceStateConnected,
            // is read only when the connection is not CLOSED. For example, OPEN with no plug
            // connected throws here, while CLOSED throws without ever reading the plug state.
            if (ConnectionState.CONNECTION_STATE_CLOSED == ConnectionState || PlugState == PlugState.PlugStateNoPlugConnected)
            {
                throw new COMException(CommonResources.IDS_EXCEPT_METHOD_NOT_AVAILABLE_DEVICE_DISCONNECTED);
            }

        }
        /// <summary>
        /// Called to check the device state for reading.
        /// Throws an exception if the device is disconnected
        /// </summary>
        public void CheckDeviceStateDisconnectedForReadAccess()
        {
            // For members where read access is not allowed in state closed
            if (ConnectionState.CONNECTION_STATE_CLOSED == ConnectionState)
            {
                // Same condition and message as CheckDeviceStateConnected, kept as a separately
                // named check for read access.
                COMException propertyNotReadable = new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_READABLE_WHILE_DISCONNECTED);
                throw propertyNotReadable;
            }
        }

        /// <summary>
        /// Called to check if the devie calibration state is stopped
        /// </summary>
        public void CheckCalibrationStateStopped()
        {
            // Only the STARTED calibration state blocks. Every other calibration state passes.
            if (PlatformCalibrationState.CALIB_STATE_STARTED == CalibrationState)
            {

                COMException propertyNotWritable = new COMException(CommonResources.IDS_EXCEPT_PROP_NOT_WRITABLE_WHILE_ONLINE);
                throw propertyNotWritable;
            }
        }

        /// <summary>
        /// Shows a help message. Calls to IFeatureManager.DisplayHelpMessage.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="helpId"></param>
        /// <param name="handle"></param>
        public void DisplayHelpMessage(String message, int helpId, IntPtr handle)
        {
            // Forwards unchanged to the feature manager. The handle is passed through so the
            // message can be shown relative to that window.
            FeatureManager.DisplayHelpMessage(message, helpId, handle);
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Indicates if the device could be added in assignment wizard.
        /// </summary>
        [BrowsableAttribute(false)]
        public bool IsAssignablePlatform
        {
            get
            {
                bool ret = false;

                try
                {
                    // The feature is cast directly, so a feature of another type throws
                    // InvalidCastException and lands in the catch. A missing feature leaves the
                    // result false.
                    IAddPlatformProviderInternal addPlatformProvider = (IAddPlatformProviderInternal)FeatureManager.GetFeature("AddPlatform");
                    if (addPlatformProvider != null)
                    {
                        ret = addPlatformProvider.IsAssignablePlatform(this);
                    }
                }
                catch (Exception ex)
                {
                    // During automation the caught exception is rethrown to the caller.
                    // Interactively the answer is simply false.
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Raises the ObjectChanged event.
        /// </summary>
        public void OnProcessorStateChanged()
        {
            // Raises ObjectChanged with empty EventArgs, and only when at least one handler is
            // attached.
            if (ObjectChanged != null)
            {
                ObjectChanged(this, new EventArgs());
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Called to get identifying name of the device.
        /// </summary>
        [BrowsableAttribute(false)]
        public virtual String DisplayName
        {
            get
            {
                // Reads the name through the explicit IPlatformObject implementation, so a derived
                // class changes it by overriding this property or PoDisplayName.
                return ((IPlatformObject)this).PoDisplayName;
            }
        }

        #region For type information

        [LocalizableDisplayName("IDS_DISPLAY_NAME_PLATFORM_TYPE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_PLATFORM_TYPE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344028)]
        [SortOrder(99800)]
        public virtual String TypeInternal
        {
            get
            {
                // The value starts as default text and is replaced by the device's DeviceType
                // property. A non-empty string is returned as is. An empty string, a non-string
                // value or null all yield the default text. For example, "" becomes
                // CommonResources.IDS_DEFAULT_VALUE.
                Object value = CommonResources.IDS_DEFAULT_VALUE;
                try
                {
                    GetDevicePropertyValue(DeviceExtensionBase.IDS_PLATFORM_TYPE, out value);
                    if (value != null)
                    {
                        if (typeof(String) == value.GetType())
                        {
                            if ("" == (string)value)
                            {
                                value = CommonResources.IDS_DEFAULT_VALUE;
                            }
                            return (string)value;
                        }
                        else
                        {
                            return CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, including a missing IDeviceProperties interface or a
                    // HandleStack exception, is rethrown under automation and turned into default
                    // text otherwise.
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }

            }
        }
        #endregion

        #region For active variable description

        [LocalizableDisplayName("IDS_DISPLAY_NAME_ACTIVE_VARIABLE_DESCRIPTION", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(99700)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_ACTIVE_VARIABLE_DESCRIPTION", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344029)]
        public virtual String ActiveVariableDescriptionInternal
        {
            get
            {

                Object value = CommonResources.IDS_DEFAULT_VALUE;
                try
                {
                    // Works like TypeInternal but reads VariableDescription, and also treats the
                    // IDS_NO_VD_STRING sentinel as "none". So both "" and that sentinel give the
                    // default text.
                    GetDevicePropertyValue("VariableDescription", out value);
                    if (value != null)
                    {
                        if (typeof(String) == value.GetType())
                        {
                            if ("" == (string)value || DeviceExtensionBase.IDS_NO_VD_STRING == (string)value)
                            {
                                value = CommonResources.IDS_DEFAULT_VALUE;
                            }
                            return (string)value;
                        }
                        else
                        {
                            return CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }

            }
        }
        #endregion

        #region For ECU image
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ECU_IMAGE_FILE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(99600)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_ECU_IMAGE_FILE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344030)]
        public virtual String ECUImageFullPath
        {
            get
            {
                // The device value is cast directly to string, so a non-string value throws
                // InvalidCastException into the catch. A null value passes both comparisons below
                // and is returned as null.
                String value = RDVResources.IDS_DEFAULT_VALUE;

                try
                {
                    value = (string)GetPropertyValueFromDeviceProperty("HexFile");

                    // An empty value or the no-file sentinel means no image. Under automation the
                    // COMException thrown here is caught by the catch below and rethrown;
                    // interactively default text is returned.
                    if ("" == value || DeviceExtensionBase.IDS_NO_VG_SDF_FILE == value)
                    {
                        value = CommonResources.IDS_DEFAULT_VALUE;
                        if (IsAutomated)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                        }
                        else
                        {
                            value = CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }
            }
        }
        #endregion

        #region For EPK Information

        #region EPK A2L

        [LocalizableDisplayName("IDS_DISPLAY_NAME_EPK_A2L", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(99400)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_EPK_A2L", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344031)]
        public virtual String EPK_A2L
        {
            get
            {
                String value = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    // Same pattern as ECUImageFullPath for EPKA2L, except that only the empty
                    // string counts as "not available".
                    value = (string)GetPropertyValueFromDeviceProperty("EPKA2L");

                    if ("" == value)
                    {
                        value = CommonResources.IDS_DEFAULT_VALUE;
                        if (IsAutomated)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                        }
                        else
                        {
                            value = CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }
            }
        }

        #endregion

        #region EPK ECU

        [LocalizableDisplayName("IDS_DISPLAY_NAME_EPK_ECU", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(99300)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_EPK_ECU", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344032)]
        public virtual String EPK_ECU
        {
            get
            {
                String value = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    // Same pattern for EPKHardware. Only "" is treated as missing.
                    value = (string)GetPropertyValueFromDeviceProperty("EPKHardware");

                    if ("" == value)
                    {
                        value = CommonResources.IDS_DEFAULT_VALUE;
                        if (IsAutomated)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                        }
                        else
                        {
                            value = CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }

                    return value;
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }
            }
        }
        #endregion

        #region EPK Image

        [LocalizableDisplayName("IDS_DISPLAY_NAME_EPK_IMAGE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [Browsable(false)]
        [SortOrder(99200)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [LocalizableDescription("IDS_DESCRIPTION_EPK_IMAGE", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [HelpID(50344033)]
        public virtual String EPK_Image
        {
            get
            {
                String value = CommonResources.IDS_DEFAULT_VALUE;

                try
                {
                    // Same pattern for EPKImage. Only "" is treated as missing.
                    value = (string)GetPropertyValueFromDeviceProperty("EPKImage");

                    if ("" == value)
                    {
                        value = CommonResources.IDS_DEFAULT_VALUE;
                        if (IsAutomated)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                        }
                        else
                        {
                            value = CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }
                    return value;
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        return CommonResources.IDS_DEFAULT_VALUE;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region For ECU Pages
        [Browsable(false)]
        [SortOrder(99500)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_ECU_PAGES", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_ECU_PAGES", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [DependencyMaster("132B47EF-8C88-4dce-A20B-1C8F24CAB9F2")]
        [HelpID(50344034)]
        public virtual PageConcept PageConcept
        {
            get
            {
                // The device reports the page concept as text, and "-" means not available. Under
                // automation that throws; interactively the text becomes default text, which falls
                // to PC_None in the switch below.
                String value = CommonResources.IDS_DEFAULT_VALUE;
                PageConcept pageConcept;

                try
                {
                    value = (string)GetPropertyValueFromDeviceProperty("ActivePageConcept");
                    if ("-" == value)
                    {
                        value = CommonResources.IDS_DEFAULT_VALUE;
                        if (IsAutomated)
                        {
                            throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                        }
                        else
                        {
                            value = CommonResources.IDS_DEFAULT_VALUE;
                        }
                    }

                    // Both orders of the combined text map to PC_RP_WP. For example, "WP/RP" and
                    // "RP/WP" give the same result, while "wp" or any other text, and a null
                    // value, go to default and give PC_None.
                    switch (value)
                    {
                        case "WP":
                            pageConcept = PageConcept.PC_WP;
                            break;
                        case "RP":
                            pageConcept = PageConcept.PC_RP;
                            break;
                        case "RP/WP":
                        case "WP/RP":
                            pageConcept = PageConcept.PC_RP_WP;
                            break;
                        default:
                            pageConcept = PageConcept.PC_None;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                    else
                    {
                        pageConcept = PageConcept.PC_None;
                    }
                }

                return pageConcept;
            }
        }

        #endregion

        #region Variable Descriptions
        /// <summary>
        /// Gets the IVsVariableDescriptions of the current experiment.
        /// </summary>
        /// <returns>The IVsVariableDescriptions or null if GetService/IVsVariablesManagement failed.</returns>
        protected torneTec.Common.VariableServicesInterfaces.IVsVariableDescriptions GetVariableDescriptionsInternal()
        {
            // Looks up the variable services manager through the service provider by interface
            // GUID. A failure of the VariablesManagement getter is swallowed on its own, and any
            // other exception also yields null. The descriptions are fetched for this platform's
            // ExperimentName.
            torneTec.Common.VariableServicesInterfaces.IVsVariableDescriptions varDescs = null;

            try
            {
                torneTec.Common.VariableServicesInterfaces.IVsVariableServicesManager varServices = m_serviceProvider.GetService(typeof(torneTec.Common.VariableServicesInterfaces.IVsVariableServicesManager).GUID) as torneTec.Common.VariableServicesInterfaces.IVsVariableServicesManager;
                if (varServices != null)
                {
                    torneTec.Common.VariableServicesInterfaces.IVsVariablesManagement variablesManagement = null;
                    try
                    {
                        variablesManagement = varServices.VariablesManagement;
                    }
                    catch (Exception) { }
                    if (variablesManagement != null)
                    {
                        varDescs = variablesManagement.GetVariableDescriptionsForPlatform(ExperimentName);
                    }
                }
            }
            catch (Exception)
            {
                varDescs = null;
            }

            return varDescs;
        }


        /// <summary>
        /// Gets the active variable description of the current experiment.
        /// </summary>
        [BrowsableAttribute(false)]
        public virtual Object ActiveVariableDescription
        {
            get
            {
                Object varDesc = null;
                // Returns the automation object of the first description whose Active value is
                // above zero. For example, with Active values 0, 1, 1 it returns the one at index
                // 1. It returns null when there are no descriptions or none is active.
                torneTec.Common.VariableServicesInterfaces.IVsVariableDescriptions varDescs = GetVariableDescriptionsInternal();
                if (varDescs != null)
                {
                    int countVarDescs = varDescs.Count;
                    for (int i = 0; i < countVarDescs; i++)
                    {
                        torneTec.Common.VariableServicesInterfaces.IVsVariableDescription varDescTemp = varDescs.Item(i);
                        if (varDescTemp.VariableDescription.Active > 0)
                        {
                            varDesc = varDescTemp.AutomationObject;
                            break;
                        }
                    }
                }

                return varDesc;
            }
        }

        /// <summary>
        /// Gets the VariableDescriptions of the current experiment.
        /// </summary>
        [BrowsableAttribute(false)]
        public virtual Object VariableDescriptions
        {
            get
            {
                Object varDescs = null;
                torneTec.Common.VariableServicesInterfaces.IVsVariableDescriptions dsVariableDescriptions = GetVariableDescriptionsInternal();
                if (dsVariableDescriptions != null)
                {
                    // Unlike ActiveVariableDescription, which returns null, this getter throws a
                    // parameterless COMException when the services or their automation object are
                    // not available.
                    varDescs = dsVariableDescriptions.AutomationObject;
                }

                if (varDescs == null)
                {

                    throw new COMException();
                }

                return varDescs;
            }
        }
        #endregion
        #region Commands for plattforms
        /// <summary>
        /// Loads a real-time application onto a device.
        /// </summary>
        /// <param name="ApplicationFullPath"></param>
        public virtual void LoadRealtimeApplication(String ApplicationFullPath)
        {
            // The interface names in strRtpName are only used in the exception message. The flag
            // below records that Device offers neither real-time application interface.
            int retValue = S_OK;
            String strRtpName = "IDeviceRealtimeApplication,IDeviceControllableRealtimeApplication";
            bool exception_occured = false;
            string applicationFile = string.Empty;

            // Resolving the path runs CheckDeviceStateConnectedForMethod first, so a closed or
            // unplugged device throws here before any interface is checked.
            GetApplicationFilePathFromSDF(ApplicationFullPath, out applicationFile);

            // Start RTP
            IDeviceRealtimeApplication deviceRtpPri = Device as IDeviceRealtimeApplication;
            // The plain real-time application interface is preferred. The controllable one is
            // tried only when the first is missing.
            if (deviceRtpPri != null)
            {
                retValue = deviceRtpPri.LoadRealtimeApplication(applicationFile);
            }
            else
            {
                IDeviceControllableRealtimeApplication deviceRtpSec = Device as IDeviceControllableRealtimeApplication;
                if (deviceRtpSec != null)
                {
                    retValue = deviceRtpSec.LoadRealtimeApplication(applicationFile);
                }
                else
                {
                    exception_occured = true;
                }
            }

            if (exception_occured)
            {
                // Thrown only when Device offers neither interface. A non-S_OK load result is
                // handed to HandleStack instead.
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, strRtpName));
            }
            else if (retValue != S_OK)
            {
                HandleStack(retValue);
            }
        }

        /// <summary>
        /// Gets the application full path from a given full path
        /// </summary>
        /// <param name="fullPath"></param>
        public void GetApplicationFilePathFromSDF(String fullPath, out String applPath)
        {
            // Resolves what to load from a given file. A non-SDF file, or no SDF parser feature,
            // returns the input unchanged. An SDF whose system type is SPM is returned as is. Any
            // other SDF is replaced by its target path. An empty target falls back to the SDF
            // itself, and a target without extension gets one chosen by platform type.
            applPath = string.Empty;
            String strExtension = string.Empty;

            // The state check comes first, so even an empty path throws when the device is closed
            // or has no plug.
            CheckDeviceStateConnectedForMethod();
            // This local, named m_parser, hides the PlatformXmlParser field of the same name
            // inside this method. It may be null when the SdfParserProvider feature is absent.
            ISdfParser m_parser = FeatureManager.GetFeature("SdfParserProvider") as ISdfParser;

            if (string.Empty != fullPath)
            {
                try
                {
                    // An empty input skips this step, so the extension stays empty and the input
                    // is returned unchanged. A path rejected by Path.GetExtension is rethrown as
                    // ArgumentException with the path appended to the message.
                    strExtension = Path.GetExtension(fullPath);
                }
                catch (Exception ex)
                {
                    string errorMessage = ex.Message + " Path: " + fullPath;
                    throw new ArgumentException(errorMessage, ex);
                }
            }

            // The extension is upper-cased before comparison, so ".sdf" and ".SDF" match the
            // resource the same way, provided the resource holds the upper-case form.
            if ((m_parser != null) && (strExtension.ToUpper().Equals(RDVResources.IDS_FILE_EXTENSION_SDF)))
            {
                if (m_parser.GetSystemType(fullPath) == SystemType.SPM)
                {
                    applPath = fullPath;
                }
                else
                {
                    applPath = m_parser.GetTargetPath(fullPath);

                    if (string.Empty != applPath)
                    {
                        strExtension = Path.GetExtension(applPath);

                        if (string.Empty == strExtension)
                        {
                            // Passes the SDF path, so the parser can report the platform type, and
                            // the extensionless target, which receives the extension.
                            applPath = SetExtensionForPlatformType(fullPath, applPath, m_parser);
                        }
                    }
                    else
                    {
                        applPath = fullPath;
                    }
                }
            }
            else
            {
                applPath = fullPath;
            }
        }

        /// <summary>
        /// The parser's platform type code selects the extension. Code 17 appends
        /// IDS_FILE_EXTENSION_DS1006, code 22 appends IDS_FILE_EXTENSION_SCALEXIO, and any other
        /// code appends IDS_FILE_EXTENSION_SINGLEPLATFORM.
        /// </summary>
        private string SetExtensionForPlatformType(String applicationPathSDF, String fullPath, ISdfParser parser)
        {
            int platformType = parser.GetPlatformType(applicationPathSDF);

            string pathWithExt = fullPath;

            if (platformType == 17)
            {
                pathWithExt = pathWithExt + RDVResources.IDS_FILE_EXTENSION_DS1006;
            }
            else if (platformType == 22)
            {
                pathWithExt = pathWithExt + RDVResources.IDS_FILE_EXTENSION_SCALEXIO;
            }
            else
            {
                pathWithExt = pathWithExt + RDVResources.IDS_FILE_EXTENSION_SINGLEPLATFORM;
            }

            return pathWithExt;
        }

        /// <summary>
        /// Stops a real-time application on a device.
        /// </summary>
        public virtual void StopRTP()
        {
            // Unlike LoadRealtimeApplication there is no fallback to the controllable interface
            // and no state check here. A non-zero result goes to HandleStack.
            IDeviceRealtimeApplication realTimeApplication = Device as IDeviceRealtimeApplication;
            if (realTimeApplication != null)
            {
                int ret = realTimeApplication.StopRTP();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceRealtimeApplication"));
            }
        }


        /// <summary>
        /// Deletes the complete flash memory of a device.
        /// </summary>
        public virtual void ClearCompleteFlash()
        {
            // Clears the whole flash through IDeviceFlashManagement. A non-zero result goes to
            // HandleStack, and a missing interface throws a COMException naming it.
            IDeviceFlashManagement deviceFlashManagement = Device as IDeviceFlashManagement;
            if (deviceFlashManagement != null)
            {
                int ret = deviceFlashManagement.ClearCompleteFlash();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlashManagement"));
            }
        }


        /// <summary>
        /// Deletes the nonvolatile data of a device.
        /// </summary>
        public virtual void ClearNonvolatileData()
        {
            // Same shape as ClearCompleteFlash, but calls ClearNonVolatileDataFlash.
            IDeviceFlashManagement flashManagement = Device as IDeviceFlashManagement;
            if (flashManagement != null)
            {
                int ret = flashManagement.ClearNonVolatileDataFlash();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlashManagement"));
            }
        }

        /// <summary>
        /// Writes a realtime application to the flash memory of a device.
        /// </summary>
        /// <param name="fullPath"></param>
        public virtual void LoadRealTimeApplicationToFlash(String fullPath)
        {
            // Check connected for method
            CheckDeviceStateConnectedForMethod();

            // The connection state is checked here and again inside GetApplicationFilePathFromSDF.
            // The path is resolved only after the flash interface is known to exist.
            IDeviceFlashManagement flashManagement = Device as IDeviceFlashManagement;

            if (flashManagement != null)
            {
                String applicationFile = string.Empty;
                GetApplicationFilePathFromSDF(fullPath, out applicationFile);
                int ret = flashManagement.LoadRealtimeApplicationToFlash(applicationFile);
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlashManagement"));
            }
        }

        /// <summary>
        /// Deletes the real-time data and ECU data in the flash memory of a device.
        /// </summary>
        public virtual void ClearFlashApplicationMemory()
        {
            // Same shape as the other flash commands, calling ClearApplicationFromFlash.
            IDeviceFlashManagement flashManagement = Device as IDeviceFlashManagement;

            if (flashManagement != null)
            {
                int ret = flashManagement.ClearApplicationFromFlash();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlashManagement"));
            }
        }

        /// <summary>
        /// Erases the flight recorder data from the flash memory of a device.
        /// </summary>
        public virtual void ClearFlightRecorderMemory()
        {
            // Uses the flight recorder interface. A non-zero result goes to HandleStack.
            IDeviceFlightRecorder flightRecorder = Device as IDeviceFlightRecorder;
            if (flightRecorder !=null)
            {
                int ret = flightRecorder.ClearFlightRecorderFlashMemory();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlashManagement"));
            }
        }

        /// <summary>
        /// Uploads flight recorder data from a device to a file on a host computer.
        /// </summary>
        public void UploadFlightRecorderData()
        {
            // This parameterless overload calls the device's flight recorder interface. The
            // overload taking a board name and IP address goes through a measurement upload
            // service instead.
            IDeviceFlightRecorder flightRecorder = Device as IDeviceFlightRecorder;
            if (flightRecorder != null)
            {
                int ret = flightRecorder.UploadFlightRecorderData();
                if (ret != 0)
                {
                    HandleStack(ret);
                }
            }
            else
            {
                throw new COMException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceFlightRecorder"));
            }
        }

        #endregion

        #region Calibration and measurement states

        [BrowsableAttribute(false)]
        public PlatformProposedCalibrationState ProposedCalibrationState
        {
            get
            {
                // GetPlatformState returns an object that is unboxed straight to the enum, so the
                // platform must report a value of a compatible enum type.
                return (PlatformProposedCalibrationState)GetPlatformState(PlatformStates.PlatformStateProposedCalibration);
            }
        }

        [BrowsableAttribute(false)]
        public MeasurementState MeasurementState
        {
            get
            {
                return (MeasurementState)GetPlatformState(PlatformStates.PlatformStateMeasurement);
            }
        }

        [BrowsableAttribute(false)]
        public PlugState PlugState
        {
            get
            {
                // Throws when the connection is CLOSED, before the plug state is read.
                CheckDeviceStateConnected();
                return (PlugState)GetPlatformState(PlatformStates.PlatformStatePlug);
            }
        }

        [BrowsableAttribute(false)]
        public virtual PlatformCalibrationState CalibrationState 
        {
            get 
            {
                // Delegates to the base class. CheckCalibrationStateStopped and Disconnect both
                // read it, so an override changes their decisions too.
                return base.GetCalibrationState();
            }
        }

        /// <summary>
        /// Gets device property value
        /// </summary>
        /// <param name="propertyName">Name of Property</param>
        /// <returns>Property Value</returns>
        public Object GetPropertyValueFromDeviceProperty(String propertyName)
        {
            // Turns a false result into null. Exceptions from GetDevicePropertyValue, such as a
            // missing IDeviceProperties interface, still reach the caller.
            Object value = null;
            bool bRet = false;
            bRet = GetDevicePropertyValue(propertyName, out value);

            if (!bRet)
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Sets a property value
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Property value</param>
        public int SetPropertyValueToDeviceProperties(String propertyName, Object value)
        {
            // Turns a false result from SetDevicePropertyValue into an ArgumentException. On
            // success the return value is S_OK.
            bool ret = false;
            ret = SetDevicePropertyValue(propertyName, value);
            if (!ret)
            {
                throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
            }
            return S_OK;
        }

        /// <summary>
        /// Called to notify the platform manager that device/platform has changed.
        /// </summary>
        /// <param name="propertyNames">List of changed properties.</param>
        /// <param name="desciption">Description of PlatformDirty event.</param>
        public void NotifyPlatformDirty(List<String> propertyNames, String desciption)
        {
            // Raises OnPlatformDirty only when a handler is attached. SetDevicePropertyValue calls
            // this only when the value actually changed.
            if (OnPlatformDirty != null)
            {
                OnPlatformDirty(this, new PlatformDirtyEventArgs(propertyNames, desciption));
            }
        }

        /// <summary>
        /// Occurs when the platform became dirty.
        /// </summary>
        public override event EventHandler<PlatformDirtyEventArgs> OnPlatformDirty;

        /// <summary>
        /// A private two-out overload, separate from base.GetCalibrationState. The tool state comes
        /// from the global state provider and stays Unknown when that feature is missing, which
        /// makes both calibration checks below return false. The platform state is read from the
        /// platform regardless.
        /// </summary>
        private void GetCalibrationState(out BoolState toolState, out PlatformCalibrationState platformState)
        {
            toolState = BoolState.Unknown;
            platformState = PlatformCalibrationState.CALIB_STATE_STOPPED;

            IGlobalStateProvider globalStateProvider = FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) as IGlobalStateProvider;
            if (globalStateProvider != null)
            {
                Int32 state = 0;
                globalStateProvider.GetGlobalState(GlobalState.Calibration, out state);
                toolState = (BoolState)state;
            }

            platformState = (PlatformCalibrationState)GetPlatformState(PlatformStates.PlatformStateCalibration);
        }

        /// <summary>
        /// The same scheme for measurement. A missing global state provider leaves the tool state
        /// UndefinedState, so both measurement checks return false.
        /// </summary>
        private void GetMeasurementState(out MeasureState toolState, out MeasurementState platformState)
        {
            toolState = MeasureState.UndefinedState;
            platformState = MeasurementState.MEASURE_STATE_STOPPED;

            IGlobalStateProvider globalStateProvider = FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) as IGlobalStateProvider;
            if (globalStateProvider != null)
            {
                Int32 state = 0;
                globalStateProvider.GetGlobalState(GlobalState.Measurement, out state);
                toolState = (MeasureState)state;
            }

            platformState = (MeasurementState)GetPlatformState(PlatformStates.PlatformStateMeasurement);
        }


        /// <summary>
        /// Returns true if platform can start online calibratoin
        /// </summary>
        /// <returns></returns>
        public bool CanStartOnlineCalibration()
        {
            // True only when the tool-wide calibration is On and this platform's calibration is
            // STOPPED. For example, tool On with platform STARTED gives false.
            bool ret = false;
            BoolState toolState = BoolState.Unknown;
            PlatformCalibrationState platformState = PlatformCalibrationState.CALIB_STATE_STOPPED;

            GetCalibrationState(out toolState, out platformState);

            if (BoolState.On == toolState && PlatformCalibrationState.CALIB_STATE_STOPPED == platformState)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns true if platform can stop online calibratoin
        /// </summary>
        /// <returns></returns>
        public bool CanStopOnlineCalibration()
        {
            // Stopping calibration also requires that this platform is not measuring. Tool On,
            // calibration STARTED and measurement STARTED gives false, so measurement must be
            // stopped first.
            bool ret = false;
            MeasureState measureToolState = MeasureState.UndefinedState;
            MeasurementState measurePlatformState = MeasurementState.MEASURE_STATE_STOPPED;
            BoolState toolState = BoolState.Unknown;
            PlatformCalibrationState platformState = PlatformCalibrationState.CALIB_STATE_STOPPED;

            GetCalibrationState(out toolState, out platformState);
            GetMeasurementState(out measureToolState, out measurePlatformState);

            if (BoolState.On == toolState && PlatformCalibrationState.CALIB_STATE_STARTED == platformState && measurePlatformState != MeasurementState.MEASURE_STATE_STARTED)
            {
                ret = true;
            }

            return ret;
        }


        /// <summary>
        /// Returns true if platform can start measurement
        /// </summary>
        /// <returns></returns>
        public bool CanStartMeasurement()
        {
            // Measurement can start only inside a running calibration: the tool must be Measuring,
            // the platform's measurement not STARTED, and its calibration STARTED.
            bool ret = false;
            MeasureState measureToolState = MeasureState.UndefinedState;
            MeasurementState measurePlatformState = MeasurementState.MEASURE_STATE_STOPPED;
            BoolState toolState = BoolState.Unknown;
            PlatformCalibrationState platformState = PlatformCalibrationState.CALIB_STATE_STOPPED;

            GetMeasurementState(out measureToolState,out measurePlatformState);
            GetCalibrationState(out toolState,out platformState);

            if(MeasureState.Measuring == measureToolState && 
                measurePlatformState != MeasurementState.MEASURE_STATE_STARTED && 
                PlatformCalibrationState.CALIB_STATE_STARTED == platformState)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns true if platform can stop measurement
        /// </summary>
        /// <returns></returns>
        public bool CanStopMeasurement()
        {
            // Needs the tool Measuring and this platform's measurement STARTED. Calibration state
            // is not consulted.
            bool ret = false;
            MeasureState measureToolState = MeasureState.UndefinedState;
            MeasurementState measurePlatformState = MeasurementState.MEASURE_STATE_STOPPED;

            GetMeasurementState(out measureToolState, out measurePlatformState);

            if (MeasureState.Measuring == measureToolState && 
                MeasurementState.MEASURE_STATE_STARTED == measurePlatformState)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Start calibration
        /// </summary>
        public void StartOnlineCalibration()
        {
            // The connection check runs before the transition check, so a closed or unplugged
            // device throws the connection message, not the transition message. If the transition
            // is allowed but the OnlineCalibrationProvider feature is missing, the method returns
            // without doing anything.
            CheckDeviceStateConnectedForMethod();
          
            if (CanStartOnlineCalibration())
            {
                IOnlineCalibrationProvider onlineCalibProvider = FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
                if (onlineCalibProvider != null)
                {
                    IPlatformObject instance = this as IPlatformObject;
                    if (instance != null)
                    {
                        onlineCalibProvider.StartOnlineCalibration(instance);
                    }
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }
        }

        /// <summary>
        /// Stop calibration
        /// </summary>
        public void StopOnlineCalibration()
        {
            // Same shape as StartOnlineCalibration, gated by CanStopOnlineCalibration.
            CheckDeviceStateConnectedForMethod();

            if (CanStopOnlineCalibration())
            {
                IOnlineCalibrationProvider onlineCalibProvider = FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
                if (onlineCalibProvider != null)
                {
                    IPlatformObject instance = this as IPlatformObject;
                    if (instance != null)
                    {
                        onlineCalibProvider.StopOnlineCalibration(instance);
                    }
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }            
        }

        /// <summary>
        /// Start Measurement
        /// </summary>
        public void StartMeasurement()
        {
            // Same shape, gated by CanStartMeasurement.
            CheckDeviceStateConnectedForMethod();

            if (CanStartMeasurement())
            {
                IOnlineCalibrationProvider onlineCalibProvider = FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
                if (onlineCalibProvider != null)
                {
                    IPlatformObject instance = this as IPlatformObject;
                    if (instance != null)
                    {
                        onlineCalibProvider.StartMeasurement(instance);
                    }
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }
        }

        /// <summary>
        /// Stop Measurement
        /// </summary>
        public void StopMeasurement()
        {
            // Same shape, gated by CanStopMeasurement.
            CheckDeviceStateConnectedForMethod();

            if (CanStopMeasurement())
            {
                IOnlineCalibrationProvider onlineCalibProvider = FeatureManager.GetFeature("OnlineCalibrationProvider") as IOnlineCalibrationProvider;
                if (onlineCalibProvider != null)
                {
                    IPlatformObject instance = this as IPlatformObject;
                    if (instance != null)
                    {
                        onlineCalibProvider.StopMeasurement(instance);
                    }
                }
            }
            else
            {
                throw new COMException(CommonResources.IDS_STATE_TRANSITION_PROHIBITED);
            }
        }
        #endregion

        #endregion

        #region Private helper functions of common functions

        #region Device related handling

        /// <summary>
        /// Reads string property out of IDeviceProperties interface.
        /// </summary>
        /// <param name="strPropertyName">A string that contains the name of the property
        /// which value should be read.</param>
        /// <returns>Returns the property value as string or a default text if not possible.</returns>
        public String ReadStringDeviceProperty(String strPropertyName)
        {
            // Returns the RDV default text unless the value is a string other than "" and "-", or
            // an Int32 or UInt32, which is formatted with ToString. For example, Int32 5 gives
            // "5", "-" gives default text, and a double gives default text. Exceptions are
            // swallowed whatever IsAutomated says.
            String ret = RDVResources.IDS_DEFAULT_VALUE;
            try
            {
                Object propVal = null;
                bool bRes = GetDevicePropertyValue(strPropertyName, out propVal);

                if (bRes && null != propVal)
                {
                    String str = propVal as String;
                    if (null != str)
                    {
                        if ("" != str && "-" != str)
                        {
                            ret = (String)str;
                        }
                    }
                    else if (typeof(Int32) == propVal.GetType())
                    {
                        ret = ((Int32)propVal).ToString();
                    }
                    else if (typeof(UInt32) == propVal.GetType())
                    {
                        ret = ((UInt32)propVal).ToString();
                    }
                }
            }
            catch (Exception)
            {
                ret = RDVResources.IDS_DEFAULT_VALUE;
            }

            return ret;
        }

        /// <summary>
        /// Gets device property value
        /// </summary>
        /// <param name="propName">Name of the property</param>
        /// <param name="propValue">Property value</param>
        /// <returns>True if success else false</returns>
        public bool GetDevicePropertyValue(String propName, out Object propValue)
        {
            // A non-zero device code goes to HandleStack first. If that returns, the result is
            // false with a null value. A missing IDeviceProperties interface throws
            // InvalidCastException, which is what the display getters above catch.
            IDeviceProperties deviceProperties = Device as IDeviceProperties;
            if (deviceProperties != null)
            {
                int ret = deviceProperties.GetProperty(propName, out propValue);
                if (ret != 0)
                {
                    HandleStack(ret);
                    propValue = null;
                    return false;
                }
                else
                {
                    return true;
                }

            }
            else
            {
                propValue = null;
                throw new InvalidCastException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceProperties"));
            }
        }

        /// <summary>
        /// Sets the device property value
        /// </summary>
        /// <param name="propName">Name of the property</param>
        /// <param name="propValue">Property value</param>
        /// <returns>True if success else false</returns>
        public bool SetDevicePropertyValue(String propName, Object propValue)
        {
            // The old value is read first so the dirty event can be skipped when nothing changes.
            // The GetProperty code is overwritten by the SetProperty code, so only the write
            // result decides success.
            IDeviceProperties deviceProperties = Device as IDeviceProperties;
            if (deviceProperties != null)
            {
                Object oldValue;
                int retValue = deviceProperties.GetProperty(propName, out oldValue);
                retValue = deviceProperties.SetProperty(propName, propValue);
                if (retValue != 0)
                {
                    HandleStack(retValue);
                    return false;
                }
                else
                {
                    // Object.Equals compares the boxed values. An old Int32 5 and a new Int32 5
                    // are equal and raise no event, but an old Int32 5 and a new Int64 5 differ
                    // and do raise one.
                    bool valueChanged = !Object.Equals(oldValue, propValue);

                    List<string> propNames = new List<string>();
                    propNames.Add(propName);
                    // The description names the property and the local time of the change.
                    string description = String.Format(CommonResources.IDS_PROP_CHANGED, propName, DateTime.Now.ToString());

                    if (valueChanged)
                    {
                        NotifyPlatformDirty(propNames, description);                      
                    }

                    return true;
                }

            }
            else
            {
                throw new InvalidCastException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceProperties"));
            }
        }
        /// <summary>
        /// Returns true if provided string is device property name.
        /// </summary>
        /// <param name="propName">A name of the property to check.</param>
        /// <returns>True or false.</returns>
        public bool IsDeviceProperty(String propName)
        {
            // Any non-zero IsProperty result counts as true here, whereas SerializeHardware tests
            // for exactly 1. A missing IDeviceProperties2 throws InvalidCastException.
            IDeviceProperties2 deviceProperties = Device as IDeviceProperties2;
            if (deviceProperties != null)
            {
                int retValue = deviceProperties.IsProperty(propName);
                if (retValue != 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new InvalidCastException(String.Format(CommonResources.IDS_EXCEPTION_INTERFACE_NOT_AVAILABLE, "IDeviceProperties"));
            }
        }

        #endregion

        #region Connection and disconnection

        /// <summary>
        /// Connects the platform configured by connection destination, control task period, mask types, etc.
        /// </summary>
        public void Connect()
        {
            // RdvAutomationConnect is virtual and by default applies a pending assignment. When it
            // returns false the connect is abandoned with a COMException naming the experiment.
            if (RdvAutomationConnect())
            {
                ConnectInternal();
            }
            else
            {
                COMException comException = new COMException(String.Format(CommonResources.IDS_EXCEPTION_CONNECT_FAILED, PoExperimentName));
                throw comException;
            }
        }

        /// <summary>
        /// Disconnects the platform configured by connection destination, control task period, mask types, etc.
        /// </summary>
        public void Disconnect()
        {
            // Refused while calibration or measurement is not STOPPED. The snapshot is taken after
            // DisconnectInternal because PrepareAutomationAssignment only acts when the state is
            // already CLOSED.
            if (CalibrationState == PlatformCalibrationState.CALIB_STATE_STOPPED
                && MeasurementState == MeasurementState.MEASURE_STATE_STOPPED)
            {
                DisconnectInternal();
                PrepareAutomationAssignment();
            }
            else
            {
                COMException comException = new COMException(CommonResources.IDS_EXCEPTION_NO_DISCONNECT_WHILE_ONLINE);
                throw comException;
            }
        }

        /// <summary>
        /// Gets the connection state of the platform.
        /// </summary>
        [BrowsableAttribute(false)]
        [ObsoleteAttribute("Use property ConnectionState instead.")]
        public ConnectionState ConnectionStateInternal
        {
            get
            {
                // An obsolete alias that returns the same value as ConnectionState.
                return ConnectionState;
            }
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #region BaseProperties
        /// <summary>
        /// Gets the capabilities of the platform.
        /// This property is read-only.
        /// </summary>
        [Browsable(false)]
        public Capabilities Capabilities
        {
            get
            {
                // Reinterprets the base capabilities value as the automation Capabilities type.
                return (Capabilities)PoCapabilities;
            }
        }

        /// <summary>
        /// Gets the connection state of the platform.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Defaults to CLOSED. Interactively a failing state read is also reported as
                // CLOSED, so the Check* methods then throw their "disconnected" errors. Under
                // automation the failure is rethrown.
                PlatformManagement.Automation.ConnectionState value = PlatformManagement.Automation.ConnectionState.CONNECTION_STATE_CLOSED;
                try
                {
                    value = (PlatformManagement.Automation.ConnectionState)GetPlatformState(PlatformStates.PlatformStateConnection);
                }
                catch (System.Exception ex)
                {
                    if (IsAutomated)
                    {
                        throw ex;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Gets the qualified name of this instance.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public String Name
        {
            get
            {
                // Returns the experiment name, the same value as ExperimentName. UniqueName
                // returns PoName instead.
                return PoExperimentName;
            }
        }

        /// <summary>
        /// Gets the unique name of the platform.
        /// </summary>
        [BrowsableAttribute(true)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_DISPLAY_NAME", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_DISPLAY_NAME", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [HelpID(50344027)]
        [SortOrder(99900)]
        public virtual String UniqueName
        {
            get
            {
                return PoName;
            }
        }

        /// <summary>
        /// Gets a flag indicating if this platform could be added to test structure.
        /// </summary>
        [Browsable(false)]
        public bool IsAssignable
        {
            get
            {
                // Always false for this class. IsAssignablePlatform asks the AddPlatform feature
                // instead.
                return false;
            }
        }

        /// <summary>
        /// Gets the experiment name of the platform.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(true)]
        [LocalizableDisplayName("IDS_EXPERIMENT_PLATFORM_DISPLAYNAME", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_DESCRIPTION_EXPERIMENT_NAME", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY)]
        [LocalizableCategory("IDS_CATEGORY_COMMON", resourceDll: IDS_RESOURCES_NAMESPACE_COMMON, resourceAssembly: IDS_RESOURCES_ASSEMBLY, sortOrder: 99000)]
        [HelpID(50344059)]
        [SortOrder(99800)]
        public virtual String ExperimentName
        {
            get
            {
                return PoExperimentName;
            }
        }

        /// <summary>
        /// The hardware type name of the test hardware connected with
        /// </summary>
        [BrowsableAttribute(false)]
        public PlatformType Type
        {
            get
            {
                // Casts the provided platform type to the automation PlatformType enum.
                return (PlatformType)ProvidedPlatformType;
            }
        }
        /// <summary>
        /// Uploads flight recorder data from the test bed to a file on the host.
        /// </summary>
        public override void UploadFlightRecorderData(String strBoardName, String strClientIP)
        {
            // Does nothing when there is no service provider or no upload service. The wait cursor
            // is restored in finally, so an exception from Upload still puts the cursor back.
            if (m_serviceProvider != null)
            {
               torneTec.CmnDSMDMInterfacesLib.IDSMeasurementFlightRecorderUpload dsMeasureUpload;
               Object service = m_serviceProvider.GetService(typeof(torneTec.CmnDSMDMInterfacesLib.IDSMeasurementFlightRecorderUpload).GUID);
               dsMeasureUpload = service as torneTec.CmnDSMDMInterfacesLib.IDSMeasurementFlightRecorderUpload;
                    
                if (dsMeasureUpload != null)
                {
                    Cursor savedCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        dsMeasureUpload.Upload(strBoardName, strClientIP);
                    }
                    finally
                    {
                        Cursor.Current = savedCursor;
                    }
                }
            }
        }
        #endregion

        #region PoInformation 

       /// <summary>
       /// Images, the experiment name, the display name and the default-data flag are answered
       /// locally. Every other value is mapped to a device property name and read from the device.
       /// A value with no mapping reads the property named "".
       /// </summary>
       public virtual object GetPlatformInformation(PlatformInformation poInformation)
        {
            Object value = null;
            switch (poInformation)
            {
                case PlatformInformation.PlatformInformationInstanceImage:
                case PlatformInformation.PlatformInformationOverlayImage:
                    value = GetPlatformIcon(poInformation);
                    break;
                case PlatformInformation.PlatformInformationExperimentName:
                    value = PoExperimentName;
                    break;
                case PlatformInformation.PlatformInformationDisplayName:
                    GetProperty(PlatformProperty.PlatformPropertyDisplayName, out value);
                    break;
                case PlatformInformation.PlatformInformationUseDefaultPlatformData:
                    // The flag is true only when the connection state arrives as a ConnectionState
                    // equal to OPEN. A value of any other type leaves it false.
                    var platformState = GetPlatformState(PlatformStates.PlatformStateConnection);
                    value = false;
                    if (platformState is ConnectionState)
                    {
                        value = ((ConnectionState)platformState == ConnectionState.CONNECTION_STATE_OPEN);
                    }
                    break;
                default:
                    String propName = "";
                    GetPropertyNameByEnumValue(poInformation, out propName);
                    GetDevicePropertyValue(propName, out value);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Returns -1 for any other information value. INavigatorNodes is cast directly, so
        /// internal interfaces lacking it throw InvalidCastException.
        /// </summary>
        private Object GetPlatformIcon(PlatformInformation poInformation)
        {
            int imageID = -1;

            if (poInformation == PlatformInformation.PlatformInformationInstanceImage)
            {
                ((INavigatorNodes)PoInternalInterfaces).GetNodeTreeIcon("Device", out imageID);
            }
            else if (poInformation == PlatformInformation.PlatformInformationOverlayImage)
            {
                ((INavigatorNodes)PoInternalInterfaces).GetNodeStateOverlay("Device", out imageID);
            }

            return imageID;
        }

        /// <summary>
        /// The five locally answered values always report true. Any other value is true only if its
        /// mapped name is a device property, and that check throws when IDeviceProperties2 is
        /// missing.
        /// </summary>
        public virtual bool HasPlatformInformation(PlatformInformation poInformation)
        {
            bool hasInformation = false;

            switch (poInformation)
            {
                case PlatformInformation.PlatformInformationInstanceImage:
                case PlatformInformation.PlatformInformationOverlayImage:
                case PlatformInformation.PlatformInformationDisplayName:
                case PlatformInformation.PlatformInformationExperimentName:
                case PlatformInformation.PlatformInformationUseDefaultPlatformData:
                    {
                        hasInformation = true;
                        break;
                    }
                default:
                    {
                        string name = "";
                        GetPropertyNameByEnumValue(poInformation, out name);
                        hasInformation = IsDeviceProperty(name);
                        break;
                    }
            }

            return hasInformation;
        }

        /// <summary>
        /// Translates an information value to the device property name. PlatformType and DeviceType
        /// both read "DeviceType", and unmapped values, including the two image values, leave "".
        /// </summary>
        private void GetPropertyNameByEnumValue(PlatformInformation poInformation, out string propName)
        {
            propName = "";
            switch (poInformation)
            {
                case PlatformInformation.PlatformInformationDeviceDriver:
                    propName = "DeviceDriverName";
                    break;
                case PlatformInformation.PlatformInformationDeviceConnection:
                    propName = "DeviceConnection";
                    break;
                case PlatformInformation.PlatformInformationDeviceFileExtensions:
                    propName = "DeviceFileExtensions";
                    break;
                case PlatformInformation.PlatformInformationDeviceFileFilter:
                    propName = "DeviceFileFilter";
                    break;
                case PlatformInformation.PlatformInformationIsImageBasedPlatform:
                    propName = "CapabilityImageBased";
                    break;
                case PlatformInformation.PlatformInformationNetworkClient:
                    propName = "NetworkClient";
                    break;
                case PlatformInformation.PlatformInformationPlatformName:
                    propName = "DeviceName";
                    break;
                case PlatformInformation.PlatformInformationPlatformType:
                    propName = DeviceExtensionBase.IDS_PLATFORM_TYPE;
                    break;
                case PlatformInformation.PlatformInformationSerialNumber:
                    propName = "SerialNumber";
                    break;
                case PlatformInformation.PlatformInformationDeviceType:
                    propName = DeviceExtensionBase.IDS_PLATFORM_TYPE;
                    break;
                case PlatformInformation.PlatformInformationInstanceImage:
                case PlatformInformation.PlatformInformationOverlayImage:
                default:
                    break;
            }
        }

        #endregion

        #region IWizardCaptionStringProvider

        /// <summary>
        /// Called to get caption used by wizard page of HostServices.
        /// </summary>
        /// <remarks>The CaptionString will not be displayed but you can see this string if you switch to the Help
        /// page of wizard.
        /// In Wizard configuration of HMI objects will be displayed in text string form used by the GetDisplayString
        /// method. The HMI object encapsulates the native object to display. The wizard uses the IWizardCaptionStringProvider to display captions
        /// of objects.</remarks>
        [BrowsableAttribute(false)]
        public String CaptionString
        {
            get
            {
                // The caption is the same resource text for every instance and every derived
                // class.
                return CommonResources.IDS_CAPTION_ALL_PROPERTIES;
            }

        }
        #endregion

        #region Event methods

        #region FireEvent methods for events, called by the class itself

        /// <summary>
        /// Helper function to fire an event.
        /// </summary>
        /// <typeparam name="T">Type of the event.</typeparam>
        /// <param name="evt">The event to fire.</param>
        /// <param name="eventArgs">The event argument for the invocation.</param>
        protected void FireEvent<T>(EventHandler<T> evt, T eventArgs) where T : EventArgs
        {
            // get the event handler
            EventHandler<T> eventHandler = evt;

            // check, if there is a receiver for the event
            if (eventHandler != null)
            {
                // fire event for all registered receivers
                foreach (Delegate del in eventHandler.GetInvocationList())
                {
                    // Each receiver is invoked separately, so an exception in one is caught and
                    // discarded and the remaining receivers still get the event.
                    EventHandler<T> receiver = (EventHandler<T>)del;
                    try
                    {
                        receiver(this, eventArgs);
                    }
                    catch (Exception ex)
                    {
                        // receiver should catch all exceptions, but if any exception is thrown
                        // we catch it for the continuation of firing the event for other recievers              
                        string message = ex.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Helper function to fire an RTP event.
        /// </summary>
        /// <param name="eventHandler">RTP Event to fire</param>
        /// <param name="realTimeApplicationName">Name of the real-time application</param>
        /// <param name="realTimeApplicationPath">Path of the real-time application</param>
        /// <param name="realTimeApplicationDate">Date of the real-time application</param>
        /// <param name="realTimeApplicationInFlash">True if real-time application is in flash</param>
        /// <returns>Zero if succeeded. !Zero if failed.</returns>
        protected int FireRealTimeEvent(EventHandler<RTPEventArgs> eventHandler,
            string realTimeApplicationName, string realTimeApplicationPath,
            object realTimeApplicationDate, bool realTimeApplicationInFlash)
        {
            // The date is unboxed directly, so it must be a boxed DateTime. After the handlers
            // run, the result is S_OK, because FireEvent<T> swallows handler exceptions.
            int ret = S_OK;

            DateTime realTimeAppDate = (DateTime)realTimeApplicationDate;

            RTPEventArgs rtpEvent = new RTPEventArgs(realTimeApplicationName,
                realTimeApplicationPath, realTimeAppDate, realTimeApplicationInFlash);
            if (rtpEvent != null)
            {
                this.FireEvent(eventHandler, rtpEvent);
                ret = S_OK;
            }
            else
            {
                ret = E_FAIL;
            }
            return ret;
        }

        /// <summary>
        /// Fires an event.
        /// </summary>
        /// <param name="eventHandler">Event to fire</param>
        /// <returns>Zero if succeeded. !Zero if failed.</returns>
        protected int FireEvent(EventHandler<EventArgs> eventHandler)
        {
            // Fires the event with empty EventArgs and returns S_OK once the handlers have run.
            int ret = S_OK;

            EventArgs eventArgs = new EventArgs();

            if (eventArgs != null)
            {
                this.FireEvent(eventHandler, eventArgs);
                ret = S_OK;
            }
            else
            {
                ret = E_FAIL;
            }
            return ret;
        }

        /// <summary>
        /// Applies the platform assignment before connecting. Can be overridden.
        /// </summary>
        /// <returns>True if the platform can be connected. False if not.</returns>
        protected virtual bool RdvAutomationConnect()
        {
            // Subclasses override this to change what must succeed before ConnectInternal runs.
            // The default applies the pending assignment.
            return ApplyAssignment();
        }

        private void PrepareAutomationAssignment()
        {
            // Snapshots the configuration only when the platform is CLOSED, a seeker exists and no
            // snapshot is pending. The Equals call is true only for a boxed ConnectionState equal
            // to CLOSED.
            object value = this.GetPlatformState(PlatformStates.PlatformStateConnection);

            if (ConnectionState.CONNECTION_STATE_CLOSED.Equals(value))
            {
                if (HasSeeker && configSerializer == null)
                {
                    configSerializer = new SimplePlatformConfigurationSerializer();
                    configSerializer.Serialize(this);
                }
            }
        }

        protected bool ApplyAssignment()
        {
            // An already open platform needs no assignment, and with no seeker there is nothing to
            // apply, so both cases return true. Success otherwise means the seeker returned a
            // platform object.
            Object value = GetPlatformState(PlatformStates.PlatformStateConnection);
            if (ConnectionState.CONNECTION_STATE_CLOSED.Equals(value))
            {
                IPlatformSeeker platformSeeker = AssignmentHelper.GetSeeker(this, FeatureManager);

                if (platformSeeker != null)
                {
                    // A pending snapshot whose device section opens for reading is replayed. The
                    // finally block disposes and clears it, so it is used once even if the seeker
                    // throws.
                    if (null != configSerializer && configSerializer.OpenDeviceSection(StreamMode.StreamRead))
                    {
                        try
                        {
                            IPlatformObject p = platformSeeker.ApplyPlatformAssignment(configSerializer.Stream, this);
                            
                            return (p != null);
                        }
                        finally
                        {

                            configSerializer.Dispose();
                            configSerializer = null;
                        }
                    }

                    // Without a usable snapshot the seeker is still asked to apply an assignment,
                    // with a null stream.
                    IPlatformObject platform = platformSeeker.ApplyPlatformAssignment(null, this);                    
                    return (platform != null);
                }
            }
            return true;
        }

        private bool HasSeeker
        {
            // Asks the assignment helper afresh on every read. The result is not cached.
            get { return (null != AssignmentHelper.GetSeeker(this, FeatureManager)); }
        }
        #endregion FireEvent methods for events, called by the class itself
        #endregion
        /// <summary>
        /// Called when a device property has changed.
        /// </summary>
        public event ObjectChangedEventHandler ObjectChanged;

        /// <summary>
        /// Occurs when the platform is enabled or disabled.
        /// </summary>
        public event EventHandler<EnablePlatformEventArgs> EnablePlatformChanged;

        /// <summary>
        /// Gets or sets whether the platform is enabled: a disabled platform is inactive in the experiment.
        /// </summary>
        [Browsable(false)]
        public bool EnablePlatform
        {
            // Reads and writes PoActive directly. The setter raises EnablePlatformChanged only on
            // a real change, so setting true while already true raises nothing.
            get { return PoActive; }
            set
            {
                if (PoActive != value)
                {
                    PoActive = value;
                    EnablePlatformChanged?.Invoke(this, new EnablePlatformEventArgs { PlatformObject = this });
                }
            }
        }

        /// <summary>
        /// Gets whether the platform may be enabled or disabled.
        /// </summary>
        [Browsable(false)]
        public virtual bool EnablePlatformEditable => true;

        /// <summary>
        /// Tells the property grid that whether the platform may be enabled has changed.
        /// </summary>
        public void OnEnablePlatformEditableChanged()
        {
            // Asks the property grid to refresh EnablePlatform, so a changed
            // EnablePlatformEditable answer becomes visible.
            Update(this, "EnablePlatform");
        }

        /// <summary>
        /// Serializes the hardware configuration for support infos writing in the data section
        /// </summary>
        /// <param name="parentNode"></param>
        public override void SerializeHardware(XmlNode parentNode)
        {

            // The provided platform type name is normalized to a support-info tag. Names
            // containing either of two tags become IDS_SUPPORT_TAG_SCALEXIO, and two exact names
            // are renamed. Comparisons use the upper-cased name, so they match resources written
            // in upper case.
            string strPlatFormType = this.ProvidedPlatformType.ToString() != null
                ? this.ProvidedPlatformType.ToString() : String.Empty;
            //If Entry name is Scalexio or DS2510, need to provide SCALEXIO
            if (strPlatFormType.ToUpper().Contains(RDVResources.IDS_SUPPORT_TAG_SCALEXIO) ||
                strPlatFormType.ToUpper().Contains(RDVResources.IDS_SUPPORT_TAG_DS2510))
            {
                strPlatFormType = RDVResources.IDS_SUPPORT_TAG_SCALEXIO;
            }
            else if (strPlatFormType.ToUpper().Equals(RDVResources.IDS_SUPPORT_TAG_MULTIPROCESSOR))
            {
                strPlatFormType = RDVResources.IDS_SUPPORT_TAG_MPSYSTEM;
            }
            else if (strPlatFormType.ToUpper().Equals(RDVResources.IDS_CATEGORY_MABX))
            {
                strPlatFormType = RDVResources.IDS_CATEGORY_DS1401;
            }


            if (!string.IsNullOrEmpty(strPlatFormType.Trim()))
            {
                // The m_parser field is replaced on every call by a parser over the embedded
                // support-info resource. It then supplies the list of properties to write for this
                // platform type.
                m_parser = new PlatformXmlParser(torneTec.PlatformManagement.PlatformObjects.Properties.Resources.SupportInfoFile);

                if (m_parser != null)
                {

                    IEnumerable<SupportInfoProperty> colProps = m_parser.GetSupportInfoProperties(strPlatFormType);
                    if (colProps != null)
                    {
                        // Name and type elements are always written first when the property list
                        // exists. The remaining elements follow in the order of that list.
                        String strName = this.PoName.ToString() != null ? this.PoName.ToString() : strPlatFormType;
                        XmlNode oNodeAdd = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, RDVResources.IDS_SUPPORT_TAG_NAME, null);
                        oNodeAdd.InnerText = strName;
                        parentNode.AppendChild(oNodeAdd);

                        oNodeAdd = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, RDVResources.IDS_SUPPORT_TAG_TYPE, null);
                        oNodeAdd.InnerText = strPlatFormType;
                        parentNode.AppendChild(oNodeAdd);



                        // Without IDeviceProperties2 only the name and type elements are written.
                        IDeviceProperties2 oDeviceProperties2 = this.PoInternalInterfaces as IDeviceProperties2;
                        if (oDeviceProperties2 != null)
                        {
                            Object objPropertyValue;
                            bool canStorePropertyInSupportinfo = true;
                            //First check for VCM information and as bonus the corresponding XSD tags
                            foreach (SupportInfoProperty item in colProps)
                            {
                                // Resets the value and the write flag for each listed property, so
                                // nothing carries over from the previous item.
                                objPropertyValue = null;
                                canStorePropertyInSupportinfo = true;

                                //Get devcie version information
                                if (null != Device && item.Name != null && item.Name.Equals(RDVResources.IDS_SUPPORT_TAG_VCM))
                                {
                                    // VCM information needs to be written as XML stream, no possibility to overwrite by property name
                                    canStorePropertyInSupportinfo = false;
                                    // if we have a device, create an device version object               
                                    InventoryInformation inventoryInformation = new InventoryInformation((Device as IDeviceVersionStream));
                                    // The version property is written as XML copied from the
                                    // inventory stream rather than as formatted text. So the write
                                    // flag is cleared, and the generic writer below skips this
                                    // item.
                                    if (inventoryInformation != null && !string.IsNullOrEmpty(inventoryInformation.XMLInventoryInformation.Trim()))
                                    {
                                        XmlTextReader oReader = new XmlTextReader(new StringReader(inventoryInformation.XMLInventoryInformation));
                                        if (oReader != null)
                                        {
                                            // With no XmlResolver the reader does not fetch
                                            // external resources referenced by the inventory XML.
                                            oReader.XmlResolver = null;
                                            XmlDocument oXmlDoc = new XmlDocument();
                                            // ReadNode reads the first node of the inventory text.
                                            // Only its inner XML is copied into a new element
                                            // named after the item.
                                            XmlNode oSubNode = oXmlDoc.ReadNode(oReader);

                                            if (!string.IsNullOrEmpty(oSubNode.InnerXml))
                                            {
                                                oNodeAdd = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, item.Name, null);
                                                oNodeAdd.InnerText = string.Empty;
                                                oNodeAdd.InnerXml = oSubNode.InnerXml;
                                                parentNode.AppendChild(oNodeAdd);
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    // Only an IsProperty result of exactly 1 reads the device
                                    // property. The value is then filtered by
                                    // CheckValueToWriteIntoSupportFile.
                                    if (1 == oDeviceProperties2.IsProperty(item.Name))
                                    {
                                        canStorePropertyInSupportinfo = GetDevicePropertyValue(item.Name, out objPropertyValue);

                                        //Check value if should to be written in support info
                                        if (canStorePropertyInSupportinfo)
                                        {
                                            canStorePropertyInSupportinfo = CheckValueToWriteIntoSupportFile(item.Name, objPropertyValue);
                                        }
                                    }
                                    else //If Device property is not available get Values from Device entry name and Peripheral name
                                    {
                                        // Names that are not device properties are computed
                                        // locally. Unknown names yield "", which the filter
                                        // rejects.
                                        string sValue = GetValueFromEntryNamePropery(item.Name);
                                        canStorePropertyInSupportinfo = CheckValueToWriteIntoSupportFile(item.Name, sValue);
                                        objPropertyValue = sValue;
                                    }


                                }
                                //Check if property could be written in support information
                                if (canStorePropertyInSupportinfo)
                                {
                                    // The value is formatted with the item's format string and the
                                    // hardware property's format provider, then trimmed before it
                                    // is written.
                                    IHardwareProperty hardwareProperty = HardwarePropertyFactory.GetNew(objPropertyValue);

                                    oNodeAdd = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, item.Name, null);
                                    string strTemp = string.Format(hardwareProperty.FormatProvider, item.Format, hardwareProperty);
                                    oNodeAdd.InnerText = strTemp.Trim();
                                    parentNode.AppendChild(oNodeAdd);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets value of property which should be included into Support Information file but
        /// Entry name property entries are in the format of
        /// Key=Value
        /// Intinially implemented to get Peripheral Board Count for MapPort.
        /// </summary>
        /// <param name="sPropertyName">Key from Support Info file exists with Device.</param>
        /// <returns></returns>
        private string GetValueFromEntryNamePropery(string sPropertyName)
        {
            // Only "PeripheryBoardCount" is computed, as the count of IIOPlatforms from the
            // sub-device factory. A missing interface, factory or collection gives "0", which the
            // filter still keeps for this name.
            string sValue = string.Empty;
            switch (sPropertyName)
            {
                case "PeripheryBoardCount":
                    int iCount = 0;
                    //Get PeripheryBoardCount
                    ISubDeviceFactorySupport isubDevice = Device as ISubDeviceFactorySupport;
                    if (isubDevice != null)
                    {
                        Object ObjSubDeviceFactory;
                        isubDevice.GetSubDeviceFactory(out ObjSubDeviceFactory);
                        if (ObjSubDeviceFactory != null)
                        {
                            torneTec.InterfaceDefinitions.PlatformManagement.IIOPlatforms ioPlatfroms = ObjSubDeviceFactory as torneTec.InterfaceDefinitions.PlatformManagement.IIOPlatforms;
                            if (ioPlatfroms != null)
                            {
                                iCount = ioPlatfroms.Count;
                            }
                        }
                    }
                    sValue = iCount.ToString();

                    break;
                default:
                    break;
            }

            return sValue;

        }

        /// <summary>
        /// Validates if property will be written in the support information file.
        /// </summary>
        /// <param name="sPropertyName">Key(Property)</param>
        /// <param name="val">value of the property</param>
        /// <returns></returns>
        private bool CheckValueToWriteIntoSupportFile(string sPropertyName, Object val)
        {
            // Rejects null, empty, the default text and "-". The value "0" is rejected except for
            // the connection type tag, PeripheryBoardCount, MessageCounter and LastException. For
            // example, MessageCounter "0" is written, SerialNumber "0" is not.
            bool bRet = true;
            if (sPropertyName == null || string.Empty == sPropertyName.Trim())
            {
                // Normalizing a null name to "" lets the Equals calls below run on a null name
                // without throwing.
                sPropertyName = "";
            }

            if (val == null)
            {
                bRet = false;
            }
            else if (string.IsNullOrEmpty(val.ToString()))
            {
                bRet = false;
            }
            else if (val.ToString().Equals(RDVResources.IDS_DEFAULT_VALUE))
            {
                bRet = false;
            }
            else if (val.ToString().Equals("-"))
            {
                bRet = false;
            }
            //Check if value is 0.
            else if (val.ToString().Equals("0"))
            {
                //Since MessageCounter value is 0, but to be stored in suppport info
                if (!sPropertyName.Equals(RDVResources.IDS_SUPPORT_TAG_CONNECTIONTYPE)
                    && !sPropertyName.Equals("PeripheryBoardCount")
                    && !sPropertyName.Equals("MessageCounter")
                    && !sPropertyName.Equals("LastException")
                    )
                {
                    bRet = false;
                }
            }

            return bRet;
        }

    }
}
