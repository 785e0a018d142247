/*
 * Exposes a platform's XCP timestamp settings (resolution, size, tick count and the on/off flag)
 * both as property-grid properties and through a COM automation interface. Every value is read
 * from and written to named device properties through the XcpBasePlatform passed to the
 * constructor. The public properties convert between the device-side enums and the automation
 * enums with the Translate overloads, run the platform's disconnected-state check before writing,
 * and raise PropertyChanged afterwards. The explicit interface members forward to those public
 * properties. When the STAInvoker reports it is needed, they route the call through it; otherwise
 * they run the call under an AutomationFlag and refuse writes while the app domain's configuration
 * lock is set. IsValidEnumValue limits which Size values the restricted enum editor offers, and
 * UpdateProperty lets the platform turn a device-side size change into a UseTimeStamps
 * notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common.MessageHandler;
using torneTec.Common.ServiceProvider;
using DEVICELib;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using torneTec.PlatformObjects.XCP.Resources;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary xml:lang="en">
    /// This class implements the interface <see cref="IPmXCPTimeStampSettings"/>.
    /// </summary>
    /// <remarks xml:lang="en">
    /// You do not need to create an instance of this class to access the XCPTimeStampSettings interface.
    /// To access to the XCPTimeStampSettings interface  use the TimeStampXCPSettings property.
    /// </remarks>
    /// <seealso cref="IPmXCPTimeStampSettings"/>
    /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='T:torneTec.PlatformObjects.XCP.XCPTimeStampSettings']/example"/>   
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmXCPTimeStampSettings))]
    public class XCPTimeStampSettings : IPmXCPTimeStampSettings, INotifyPropertyChanged, IRestrictEnumeration
    {
        #region Private Members

        /// <summary>
        /// The platform that every property reads and writes through. It is set once by the
        /// constructor and never null-checked, so a null here makes every member except
        /// ConnectionState throw on first use.
        /// </summary>
        XcpBasePlatform m_XcpBasePlatform;

        /// <summary>
        /// Used only by the explicit interface members, which ask it through InvokeRequired whether
        /// the call must be handed over instead of running directly.
        /// </summary>
        STAInvoker m_STAInvoker = new STAInvoker();

        #endregion

        #region Construction

        /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='M:torneTec.PlatformObjects.XCP.XCPTimeStampSettings.#ctor(torneTec.PlatformObjects.XCP.XcpBasePlatform)']/*"/>
        public XCPTimeStampSettings(XcpBasePlatform basePlatform)
        {
            m_XcpBasePlatform = basePlatform;
        }

        #endregion

        #region Public Methods
        /// <summary xml:lang="en">
        /// This method returns the state of the platform.
        /// </summary>
        /// <returns>The state of the platform object</returns>
        /// <remarks xml:lang="en">
        /// <para>
        /// The <c>ConnectionState</c> property returns the state of the platform object.
        /// </para>
        /// </remarks>
        [Browsable(false)]
        public torneTec.PlatformManagement.Automation.ConnectionState ConnectionState
        {
            get
            {
                // Disconnected is the fallback: it is returned whenever the platform cannot be
                // asked, including when the platform reference itself is null.
                ConnectionState result = ConnectionState.Disconnected;
                try
                {
                    // Any exception from the platform is swallowed, so this getter never throws
                    // and callers cannot tell a failed query from a real disconnected state.
                    result = m_XcpBasePlatform.ConnectionState;
                }
                catch (Exception)
                {
                    // ignore all exceptions here. There is no way to handle.
                }
                return result;
            }
        }

        /// <summary>
        /// Only the device name "XcpTSSize" produces a notification, and that notification names
        /// UseTimeStamps rather than Size, because the size getter reports the on state. The method
        /// always returns 0. Because of the short-circuit, propertyName is only dereferenced when a
        /// handler is attached, and a null name then throws.
        /// </summary>
        internal int UpdateProperty(string propertyName)
        {
            if ((PropertyChanged != null) && (propertyName.Equals("XcpTSSize")))
            {
                PropertyChanged(this, new PropertyChangedEventArgs("UseTimeStamps"));
            }

            return 0;
        }
        #endregion

        #region Implement IPmXCPTimeStampSettings

        #region Private Methods
        /// <summary>
        /// Maps each of the 13 device resolution members to the automation member of the same name,
        /// one to one. Any value outside those members, such as a raw number cast to the enum,
        /// throws ArgumentException.
        /// </summary>
        private PlatformManagement.Automation.XCPTimeStampResolution Translate(TimeStampResolution tsr)
        {
            PlatformManagement.Automation.XCPTimeStampResolution result;
            switch (tsr)
            {
                case TimeStampResolution.NS:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionNS;
                    break;
                case TimeStampResolution.US:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionUS;
                    break;
                case TimeStampResolution.MS:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionMS;
                    break;
                case TimeStampResolution.SEC0:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC0;
                    break;
                case TimeStampResolution.SEC1:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC1;
                    break;
                case TimeStampResolution.SEC2:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC2;
                    break;
                case TimeStampResolution.SEC3:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC3;
                    break;
                case TimeStampResolution.SEC4:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC4;
                    break;
                case TimeStampResolution.SEC5:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC5;
                    break;
                case TimeStampResolution.SEC6:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC6;
                    break;
                case TimeStampResolution.SEC7:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC7;
                    break;
                case TimeStampResolution.RESERVED:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionRESERVED;
                    break;
                case TimeStampResolution.FS:
                    result = PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionFS;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// The inverse of the mapping above. The Resolution getter relies on it, so an unexpected
        /// raw device value surfaces there as ArgumentException rather than as a wrong resolution.
        /// </summary>
        private TimeStampResolution Translate(PlatformManagement.Automation.XCPTimeStampResolution xcpTsr)
        {
            TimeStampResolution result;
            switch (xcpTsr)
            {
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionNS:
                    result = TimeStampResolution.NS;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionUS:
                    result = TimeStampResolution.US;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionMS:
                    result = TimeStampResolution.MS;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC0:
                    result = TimeStampResolution.SEC0;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC1:
                    result = TimeStampResolution.SEC1;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC2:
                    result = TimeStampResolution.SEC2;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC3:
                    result = TimeStampResolution.SEC3;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC4:
                    result = TimeStampResolution.SEC4;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC5:
                    result = TimeStampResolution.SEC5;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC6:
                    result = TimeStampResolution.SEC6;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionSEC7:
                    result = TimeStampResolution.SEC7;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionRESERVED:
                    result = TimeStampResolution.RESERVED;
                    break;
                case torneTec.PlatformManagement.Automation.XCPTimeStampResolution.XCPTimeStampResolutionFS:
                    result = TimeStampResolution.FS;
                    break;
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Only sizes 1, 2 and 4 map. XCP_TS_SIZE_OFF and anything else throw, so callers must deal
        /// with the off state before translating. The initial None value is never returned, because
        /// every path either assigns or throws.
        /// </summary>
        private PlatformManagement.Automation.XCPTimeStampSize Translate(TimeStampSize size)
        {
            PlatformManagement.Automation.XCPTimeStampSize result = PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSizeNone;
            switch (size)
            {
                case TimeStampSize.XCP_TS_SIZE_1:
                    {
                        result = PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize1;
                        break;
                    }
                case TimeStampSize.XCP_TS_SIZE_2:
                    {
                        result = PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize2;
                        break;
                    }
                case TimeStampSize.XCP_TS_SIZE_4:
                    {
                        result = PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize4;
                        break;
                    }
                default:
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// XCPTimeStampSizeNone has no device counterpart and throws here, which is why the Size
        /// setter sends None to UseTimeStamps instead of translating it. The initial OFF value is
        /// never returned.
        /// </summary>
        private TimeStampSize Translate(torneTec.PlatformManagement.Automation.XCPTimeStampSize xcpTsSiz)
        {
            TimeStampSize result = TimeStampSize.XCP_TS_SIZE_OFF;
            switch (xcpTsSiz)
            {
                case PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize1:
                    {
                        result = TimeStampSize.XCP_TS_SIZE_1;
                        break;
                    }
                case PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize2:
                    {
                        result = TimeStampSize.XCP_TS_SIZE_2;
                        break;
                    }
                case PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSize4:
                    {
                        result = TimeStampSize.XCP_TS_SIZE_4;
                        break;
                    }
                default:
                    throw new ArgumentException();
            }
            return result;
        }
        #endregion

        #region IRestrictEnumeration Members
        /// <summary xml:lang="en">
        /// Determines whether the specified value is a valid value for the specified enumeration type and 
        /// interface property.
        /// </summary>
        /// <remarks xml:lang="en">
        /// This method has to be implemented if the restriction of enumeration values is wanted. Therefore, 
        /// the use of the interface <see cref="torneTec.Visualization.PropertyGrid.IRestrictEnumeration"/> is 
        /// mandatory.
        /// <para>
        /// The parameter <paramref name="enumType"/> tells for which enumeration type the method is called 
        /// and the parameter <paramref name="value"/> tells for which enumeration value the method is called.
        /// </para>
        /// <para>
        /// The parameter <paramref name="InterfaceProperty"/> tells for which interface property the method is called.
        /// The parameter single used for resolve of unique names.
        /// </para>
        /// </remarks>
        /// <param name="InterfaceProperty">
        ///  Tell, where the call came from.
        /// </param>
        /// <param name="enumType">
        /// Type of the enumeration.
        /// </param>
        /// <param name="value">
        /// Object. 
        /// </param>
        /// <returns>
        /// True, if the requested value is valid or 
        /// false, if not.
        /// </returns>
        public bool IsValidEnumValue(string InterfaceProperty, Type enumType, object value)
        {
            // value must be a boxed member of the size enum; anything else makes this cast throw
            // InvalidCastException before the property name is looked at.
            XCPTimeStampSize tmpSize = (XCPTimeStampSize)value;
            bool result = false;

            // Only the "Size" property is restricted. Any other property name throws
            // ArgumentException, so the restricted editor may only be attached to Size in this
            // class.
            switch (InterfaceProperty)
            {
                case "Size":
                    {
                        // The grid-side name "Size" is checked under the device name "XcpTSSize",
                        // though IsSelectableCmd decides by the value alone.
                        result = IsSelectableCmd("XcpTSSize", value);
                        break;
                    }
                default:
                    throw new ArgumentException(CommonResources.IDS_EXCEPT_PROP_INVALID_INTERNAL_VALUE);
            }
            return result;
        }

        /// <summary xml:lang="en">
        /// Determines whether the specified command / enumerator value is selectable.
        /// </summary>
        /// <remarks xml:lang="en">
        /// Every value other than zero is selectable.
        /// </remarks>
        /// <param name="PlatformPropertyName">
        /// The name of device property.
        /// </param>
        /// <param name="command">
        ///  The  device property value.
        /// </param>
        /// <returns>True, if the command / enum value is non zero. Else false.</returns>
        private bool IsSelectableCmd(string PlatformPropertyName, object command)
        {
            // Only the numeric value decides; the property name argument plays no part. The
            // unboxing to int requires an int or an int-based enum. For example, the member whose
            // value is 0 returns false and is hidden from the editor, while 1 returns true.
            if ((int)command != 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region IPmXCPTimeStampSettings Members

        #region implement the properties
        /// <exclude/>
        [LocalizableDisplayName("XCP_PLATFORM_XCPTSRES_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", PlatformManagement.Automation.ConnectionState.Disconnected)]
        [SortOrder(-3)]
        [DependencyBindings("7B3FDC83-F33F-4ee1-8F8E-4B873C745354", true)]
        [LocalizableDescription("XCP_PLATFORM_XCPTSRES_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [HelpID(50344022)]
        public XCPTimeStampResolution Resolution
        {
            get
            {
                // The SEC3 start value is always overwritten by the next two lines, so it is never
                // returned.
                XCPTimeStampResolution tsrResult = XCPTimeStampResolution.XCPTimeStampResolutionSEC3;
                //TimeStampResolution and XCPTimeStampResolution are identical in their internal value representation		
                TimeStampResolution result = (TimeStampResolution)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty(@"XcpTSResolution");
                // An unexpected raw device value throws ArgumentException here rather than being
                // reported.
                tsrResult = Translate(result);
                return tsrResult;
            }
            set
            {
                // The disconnected-state check runs before the value is translated or stored, as
                // in every setter of this class.
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                // Translation happens before the write, so an out-of-range value throws without
                // touching the device property.
                TimeStampResolution tsr = Translate(value);
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties(@"XcpTSResolution", tsr);
                // The notification is raised only after the store, so handlers that read
                // Resolution see the new value.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Resolution"));
                }
            }
        }       
        /// <exclude/>
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [SortOrder(-2)]
        [LocalizableDisplayName("XCP_PLATFORM_XCPTSSIZE_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_XCPTSSIZE_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", PlatformManagement.Automation.ConnectionState.Disconnected)]
        [HelpID(50344023)]
        [DependencyBindings("7B3FDC83-F33F-4ee1-8F8E-4B873C745354", true)]
        public torneTec.PlatformManagement.Automation.XCPTimeStampSize Size
        {
            get
            {
                // The SIZE_4 start value is overwritten by the device read two lines below, and
                // the None result is overwritten by the translation.
                TimeStampSize xcpTSSize = TimeStampSize.XCP_TS_SIZE_4;
                torneTec.PlatformManagement.Automation.XCPTimeStampSize result = torneTec.PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSizeNone;
                xcpTSSize = (TimeStampSize)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty(@"XcpTSSize");
                // Reading has a side effect. If timestamps are stored as off, size 1 is written
                // straight to the device through SetDevicePropertyValue and the result is checked
                // by EvalBool. The getter therefore never returns None, and a later read returns
                // Size1. This write skips the disconnected check and raises no PropertyChanged.
                if (xcpTSSize == TimeStampSize.XCP_TS_SIZE_OFF)
                {
                    // TS switch was off, so at least switching ts on
                    xcpTSSize = TimeStampSize.XCP_TS_SIZE_1;
                    bool success = m_XcpBasePlatform.SetDevicePropertyValue(@"XcpTSSize", xcpTSSize);
                    m_XcpBasePlatform.EvalBool(success);
                }
                result = Translate(xcpTSSize);
                return result;
            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                // None is not a size. It switches timestamps off through UseTimeStamps, which
                // raises a UseTimeStamps notification, and it leaves the stored size as it was. No
                // Size notification is raised on this path.
                if (value == PlatformManagement.Automation.XCPTimeStampSize.XCPTimeStampSizeNone)
                {
                    UseTimeStamps = false;
                }
                else
                {
                    // Sizes 1, 2 and 4 are stored; any other value throws from Translate before
                    // the write.
                    TimeStampSize xcpTSSize = Translate(value);
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties(@"XcpTSSize", xcpTSSize);
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Size"));
                    }
                }
            }
        }
        /// <exclude/>
        [DependencyBindings("7B3FDC83-F33F-4ee1-8F8E-4B873C745354", true)]
        [SortOrder(-4)]
        [LocalizableDisplayName("XCP_PLATFORM_XCPTSTICKS_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_XCPTSTICKS_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", PlatformManagement.Automation.ConnectionState.Disconnected)]
        [HelpID(50344001)]

        public int Ticks
        {
            get
            {
                // The stored value is unboxed straight to int, so it must be held as a boxed int
                // or this throws InvalidCastException.
                return (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty(@"XcpTSTicks");
            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();

                // The new tick count is first checked by the device, which may answer with a
                // corrected value in corr. Outcomes differ between automation and interactive use.
                // A verification exception is rethrown under automation; interactively it is
                // swallowed and nothing is stored. A correction under automation throws
                // ArgumentException; interactively the corrected value is stored instead.
                IXcpPlatformBase xcpPlatform;
                object val = value;
                object corr = null;
                bool success = true;

                // setting the new ticks
                try
                {
                    // The cast of Device sits inside the try, so a device that does not implement
                    // IXcpPlatformBase takes the same path as a failed verification.
                    xcpPlatform = (IXcpPlatformBase)m_XcpBasePlatform.Device;
                    // The numeric property identifier is passed exactly as the device interface
                    // expects it. corr is filled only when the device proposes a different value.
                    xcpPlatform.VerifyPropertyValue(16777222, val, ref corr);
                }
                catch (Exception e)
                {
                    if (m_XcpBasePlatform.IsAutomated == true)
                    {
                        throw e; // if we accidentally have set the mode = true, while we are not in automation mode
                    }
                    success = false;
                }
                if (success == true)
                {
                    // if the ticks doesn't fit in the .NET grid, we recieve a correction. Set instead the possible one
                    if (corr != null)
                    {
                        if (m_XcpBasePlatform.IsAutomated == true)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            val = corr;
                        }
                    }
                    // val is either the caller's value or the device's correction; nothing is
                    // written when verification failed.
                    m_XcpBasePlatform.SetPropertyValueToDeviceProperties(@"XcpTSTicks", val);
                }

                // Raised on every path that does not throw, including when nothing was stored, so
                // the grid re-reads and shows the unchanged value.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Ticks"));
                }
            }
        }
        /// <exclude/>
        [DependencyInvokeBinding("ConnectionState", PlatformManagement.Automation.ConnectionState.Disconnected)]
        [DependencyMaster("7B3FDC83-F33F-4ee1-8F8E-4B873C745354")]
        [HelpID(50344002)]
        [SortOrder(-1)]
        [LocalizableDisplayName("XCP_PLATFORM_XCPTIMESTAMPS_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_XCPTIMESTAMPS_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        public bool UseTimeStamps
        {
            get
            {
                // Any non-zero stored value counts as enabled, so 2 reads as true just like 1.
                int tsEnabeld = (int)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty("XcpTimestampEnabled");
                return tsEnabeld == 0 ? false : true;
            }
            set
            {
                m_XcpBasePlatform.CheckDeviceStateDisconnected();
                // Always stored as 1 or 0, whatever other values the getter accepts.
                int val = value ? 1 : 0;
                m_XcpBasePlatform.SetPropertyValueToDeviceProperties(@"XcpTimestampEnabled", val);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UseTimeStamps"));
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Implement INotifyPropertyChanged

        /// <summary xml:lang="en">
        /// Occurs when the value of a property has been changed.
        /// </summary>
        /// <remarks xml:lang="en">
        /// The <paramref name="PropertyChanged"/> event occurs in the event of a change to a property value.
        /// </remarks>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IPmXCPTimeStampSettings Members
        /// <summary>
        /// <see cref="IPmXCPTimeStampSettings.UseTimeStamps">documentation</see>
        /// </summary>
        /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='P:torneTec.PlatformObjects.XCP.XCPTimeStampSettings.System#PlatformManagement#Automation#IPmXCPTimeStampSettings#UseTimeStamps']/*"/>
        bool IPmXCPTimeStampSettings.UseTimeStamps
        {
            get
            {
                STAInvoker.STACallWrapper<bool> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // When the invoker asks for it, this same accessor is bound by its full
                    // explicit-interface metadata name and handed to the invoker. CreateDelegate
                    // throws ArgumentException at run time if the interface or namespace is
                    // renamed and this string no longer matches.
                    STACall = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.get_UseTimeStamps");
                    return m_STAInvoker.Call(STACall);
                }
                else
                {
                    // The flag is scoped by using, so it is disposed even when the property getter
                    // throws.
                    using (AutomationFlag af = new AutomationFlag(true))
                    {
                        return UseTimeStamps;
                    }
                }

            }
            set
            {
                STAInvoker.STACallWrapperVoid<bool> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // The value is passed to the invoker together with the delegate bound to this
                    // setter; the return stops the direct path from also running.
                    STACall = (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.set_UseTimeStamps");
                    m_STAInvoker.Call(STACall, value);
                    return;
                }
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    // The configuration lock is stored in the app domain as an object[] of a bool
                    // and a message. The write is refused only when the array has exactly two
                    // items, the first is false and the second is a string. For example, {false,
                    // "locked"} throws InvalidOperationException with "locked". A missing entry,
                    // another length, a true flag or a null message lets the write through.
                    object[] config = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (config != null)
                    {
                        if ((config.Length == 2) && (config[0] is bool))
                        {
                            if ((bool)config[0] == false)
                            {
                                // the config is locked. get the user message and throw an exception
                                string message = config[1] as string;
                                if (message != null)
                                {
                                    throw new InvalidOperationException(message);
                                }
                            }
                        }
                    }
                    // Forwarding to the public property keeps its disconnected check, translation
                    // and notification for automation callers.
                    UseTimeStamps = value;
                }
            }
        }
        /// <summary>
        /// <see cref="IPmXCPTimeStampSettings.Ticks">documentation</see>
        /// </summary>
        /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='P:torneTec.PlatformObjects.XCP.XCPTimeStampSettings.System#PlatformManagement#Automation#IPmXCPTimeStampSettings#Ticks']/*"/>
        int IPmXCPTimeStampSettings.Ticks
        {
            get
            {
                STAInvoker.STACallWrapper<int> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same handover as the UseTimeStamps getter, bound by the full name of this
                    // Ticks accessor.
                    STACall = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.get_Ticks");
                    return m_STAInvoker.Call(STACall);
                }
                else
                {
                    // Under the flag, the public Ticks getter runs unchanged, including its
                    // unboxing to int.
                    using (AutomationFlag af = new AutomationFlag(true))
                    {
                        return Ticks;
                    }
                }

            }
            set
            {
                STAInvoker.STACallWrapperVoid<int> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same handover as the other explicit setters; the name string must match this
                    // Ticks setter exactly.
                    STACall = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.set_Ticks");
                    m_STAInvoker.Call(STACall, value);
                    return;
                }
                // The configuration lock is checked before anything reaches the device, so a
                // locked configuration leaves the device's tick verification uncalled.
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    object[] config = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (config != null)
                    {
                        if ((config.Length == 2) && (config[0] is bool))
                        {
                            if ((bool)config[0] == false)
                            {
                                // the config is locked. get the user message and throw an exception
                                string message = config[1] as string;
                                if (message != null)
                                {
                                    throw new InvalidOperationException(message);
                                }
                            }
                        }
                    }
                    // This goes through the public setter, so a device correction or failed
                    // verification under automation ends in an exception rather than a silent
                    // substitution.
                    Ticks = value;
                }
            }
        }
        /// <summary>
        /// <see cref="IPmXCPTimeStampSettings.Size">documentation</see>
        /// </summary>
        /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='P:torneTec.PlatformObjects.XCP.XCPTimeStampSettings.System#PlatformManagement#Automation#IPmXCPTimeStampSettings#Size']/*"/>
        torneTec.PlatformManagement.Automation.XCPTimeStampSize IPmXCPTimeStampSettings.Size
        {
            get
            {
                STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampSize> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // The handover is bound by the full name of the Size getter; renaming breaks
                    // it only at run time.
                    STACall = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampSize>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampSize>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.get_Size");
                    return m_STAInvoker.Call(STACall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                    {
                        // The public getter can write size 1 to the device when timestamps are
                        // off, so even an automation read can change device state.
                        return Size;
                    }
                }

            }
            set
            {
                STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampSize> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same handover as the other explicit setters, bound to the Size setter.
                    STACall = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampSize>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampSize>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.set_Size");
                    m_STAInvoker.Call(STACall, value);
                    return;
                }
                // The lock check shape and its outcomes match the UseTimeStamps setter.
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    object[] config = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (config != null)
                    {
                        if ((config.Length == 2) && (config[0] is bool))
                        {
                            if ((bool)config[0] == false)
                            {
                                // the config is locked. get the user message and throw an exception
                                string message = config[1] as string;
                                if (message != null)
                                {
                                    throw new InvalidOperationException(message);
                                }
                            }
                        }
                    }
                    // A None value arriving here switches timestamps off through UseTimeStamps
                    // rather than storing a size.
                    Size = value;
                }
            }
        }
        /// <summary>
        /// <see cref="IPmXCPTimeStampSettings.Resolution">documentation</see>
        /// </summary>
        /// <include file="DocFiles/ClassAPI.html.$006.xml" path="documentation/member[@name='P:torneTec.PlatformObjects.XCP.XCPTimeStampSettings.System#PlatformManagement#Automation#IPmXCPTimeStampSettings#Resolution']/*"/>
        torneTec.PlatformManagement.Automation.XCPTimeStampResolution IPmXCPTimeStampSettings.Resolution
        {
            get
            {
                STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampResolution> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // The handover is bound by the full name of the Resolution getter.
                    STACall = (STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampResolution>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.XCPTimeStampResolution>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.get_Resolution");
                    return m_STAInvoker.Call(STACall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                    {
                        // An unknown raw resolution on the device throws ArgumentException from
                        // the translation, inside the flag's scope.
                        return Resolution;
                    }
                }

            }
            set
            {
                STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampResolution> STACall;
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same handover as the other explicit setters, bound to the Resolution setter.
                    STACall = (STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampResolution>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.XCPTimeStampResolution>), this, "torneTec.PlatformManagement.Automation.IPmXCPTimeStampSettings.set_Resolution");
                    m_STAInvoker.Call(STACall, value);
                    return;
                }
                // The lock is checked before translation, so a locked configuration throws even
                // for a resolution value that would not translate.
                using (AutomationFlag af = new AutomationFlag(true))
                {
                    object[] config = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (config != null)
                    {
                        if ((config.Length == 2) && (config[0] is bool))
                        {
                            if ((bool)config[0] == false)
                            {
                                // the config is locked. get the user message and throw an exception
                                string message = config[1] as string;
                                if (message != null)
                                {
                                    throw new InvalidOperationException(message);
                                }
                            }
                        }
                    }
                    // The public setter checks the disconnected state, translates, stores and
                    // notifies, in that order.
                    Resolution = value;
                }
            }
        }
        #endregion
    }
}
