/*
 * Reports whether each of four XCP resources (CAL_PAG, DAQ, PGM, STIM) is protected, asking the
 * platform's device afresh on every property read and casting the integer it returns to
 * ECUStateFlag. Nothing is cached, so each value shown always reflects the device at the moment it
 * is read. The same four states also drive an LED-style display, where indexes 0 to 3 map in that
 * fixed order to a colour and a localized label. COM automation clients reach the states through
 * explicit interface members, which move the call onto the STA thread when needed before reading
 * the public property. PropertyChanged fires only when a caller invokes UpdateGridProperty,
 * because no getter raises it.
 */
using System.Drawing;
using System.ComponentModel;

using torneTec.Common;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.XCP;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.XCP.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Provides the protection states of the XCP resources.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IPmXCPResourceProtectionStates))]
    public class XcpResourceProtectionStates : IPmXCPResourceProtectionStates,  INotifyPropertyChanged, ILedDisplay
    {
        /// <summary>
        /// Platform whose Device is queried by every getter; the constructor does not check it for
        /// null, so a null platform fails on the first read rather than at construction.
        /// </summary>
        private XcpBasePlatform m_platform;

        /// <summary>
        /// Initializes a new instance of XcpResourceProtectionState.
        /// </summary>
        /// <param name="platform">The XCPPlatform with which this is associated</param>
        public XcpResourceProtectionStates(XcpBasePlatform platform)
        {
            m_platform = platform;
        }

        /// <summary>
        /// Reports the security state of the CAL_PAG resource NOT PROTECTED/PROTECTED.
        /// </summary>
        [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCCALPAG_DISPLAYNAME",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [HelpID(50343997)]
        [LocalizableDescriptionAttribute("XCP_PLATFORM_RSRCCALPAG_DESCRIPTION",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [SortOrder(-1)]
        public ECUStateFlag CAL_PAG
        {
            get
            {
                // The direct cast throws InvalidCastException if the platform's Device does not
                // implement IXcpPlatformBase.
                IXcpPlatformBase dev = (IXcpPlatformBase)m_platform.Device;
                int result = dev.RsrcCALPAGProtected();
                // The integer is cast without validation, so a value matching neither Available
                // nor Not_Available passes through unchanged and GetLedColor shows it as gray.
                return (ECUStateFlag)result;
            }
        }

        /// <summary>
        /// Reports the security state of the DAQ resource NOT PROTECTED/PROTECTED.
        /// </summary>
        [HelpID(50343998)]
        [SortOrder(-2)]
        [LocalizableDescriptionAttribute("XCP_PLATFORM_RSRCDAQ_DESCRIPTION",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCDAQ_DISPLAYNAME",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        public ECUStateFlag DAQ
        {
            get
            {
                IXcpPlatformBase dev = (IXcpPlatformBase)m_platform.Device;
                int result = dev.RsrcDAQProtected();
                return (ECUStateFlag)result;
            }
        }

        /// <summary>
        /// Reports the security state of the PGM resource NOT PROTECTED/PROTECTED.
        /// </summary>
        [LocalizableDescriptionAttribute("XCP_PLATFORM_RSRCPGM_DESCRIPTION",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [SortOrder(-3)]
        [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCPGM_DISPLAYNAME",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [HelpID(50343999)]
        public ECUStateFlag PGM
        {
            get
            {
                IXcpPlatformBase dev = (IXcpPlatformBase)m_platform.Device;
                int result = dev.RsrcPGMProtected();
                return (ECUStateFlag)result;
            }
        }

        /// <summary>
        /// Reports the security state of the STIM resource NOT PROTECTED/PROTECTED.
        /// </summary>
        [LocalizableDisplayNameAttribute("XCP_PLATFORM_RSRCSTIM_DISPLAYNAME",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")]
        [LocalizableDescriptionAttribute("XCP_PLATFORM_RSRCSTIM_DESCRIPTION",
                                         "torneTec.PlatformObjects.XCP.Resources.XcpResources",
                                         "torneTec.PlatformBase")] 
        [HelpID(50344000)]
        [SortOrder(-4)]
        public ECUStateFlag STIM
        {
            get
            {
                IXcpPlatformBase dev = (IXcpPlatformBase)m_platform.Device;
                int result = dev.RsrcSTIMProtected();
                return (ECUStateFlag)result;
            }
        }

        #region ILedDisplay Members

        /// <summary>
        /// The number of LEDs in total
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            // Must stay equal to the number of cases in GetColor and GetString, which together
            // cover indexes 0 to 3.
            get {return 4;}
        }

        /// <summary>
        /// Each call reads the device again through the matching property, so drawing all four LEDs
        /// makes four separate device queries. Any index outside 0 to 3, for example 4 or -1, gives
        /// gray instead of throwing.
        /// </summary>
        public Color GetColor(int index)
        {
            switch(index)
            {
                case 0: //calpag
                    return GetLedColor(CAL_PAG);
                case 1: //daq
                    return GetLedColor(DAQ);
                case 2: //pgm
                    return GetLedColor(PGM);
                case 3: //stim
                    return GetLedColor(STIM);
                default:
                    return System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// Uses the same index order as GetColor, so LED n is labelled with the display name of the
        /// resource it colours. An out-of-range index returns an empty label.
        /// </summary>
        public string GetString(int index)
        {
            switch(index)
            {
                case 0: //calpag
                    return XcpResources.XCP_PLATFORM_RSRCCALPAG_DISPLAYNAME;
                case 1: //daq
                    return XcpResources.XCP_PLATFORM_RSRCDAQ_DISPLAYNAME;
                case 2: //pgm
                    return XcpResources.XCP_PLATFORM_RSRCPGM_DISPLAYNAME;
                case 3: //stim
                    return XcpResources.XCP_PLATFORM_RSRCSTIM_DISPLAYNAME;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only two states get a colour: Available gives green and Not_Available gives red. Every
        /// other value falls to gray, including integers the device returns that the enum does not
        /// name.
        /// </summary>
        private Color GetLedColor(ECUStateFlag value)
        {
            switch(value)
            {
                case ECUStateFlag.Available:
                    return Color.Green;
                case ECUStateFlag.Not_Available:
                    return Color.Red;
                default: //old objects or standard repository => unknown
                    return Color.Gray;
            }
        }

        /// <summary>
        /// Centres the LED cell both horizontally and vertically in the display grid.
        /// </summary>
        public CellAlignment CellAlignment
        {
            get { return CellAlignment.CenterMiddle; }
        }

        // the LEDs will be displayed above text
        public ImageTextRelation ImageTextRelation
        {
            get { return ImageTextRelation.ImageAboveText;  }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Backing delegate for PropertyChanged. The custom add and remove accessors update it
        /// atomically instead of using a field-like event.
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChangedEventHandler;

        /// <summary>
        /// Occurs when a property value has been changed. Implement the INotifyPropertyChanged interface 
        /// to inform the framework's PropertyGrid component about changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe. The accessor snapshots the delegate, builds the combined
            // delegate, and CompareExchange stores it only if the field still holds the snapshot.
            // If another thread changed the field in between, the loop retries with a fresh
            // snapshot, so no concurrent subscription is lost.
            add
            {
                PropertyChangedEventHandler temp;
                do
                {
                    temp = m_PropertyChangedEventHandler;
                } while (System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandler, temp + value, temp) != temp);
            }
            // Same retry loop as add. Removing a handler that was never subscribed leaves the
            // delegate unchanged, so the exchange succeeds on the first pass.
            remove
            {
                PropertyChangedEventHandler temp;
                do
                {
                    temp = m_PropertyChangedEventHandler;
                } while (System.Threading.Interlocked.CompareExchange(ref m_PropertyChangedEventHandler, temp - value, temp) != temp);
            }
        }

        /// <summary>
        /// Notifies that the value for the specified property has been changed. Updates the framework's PropertyGrid.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public void UpdateGridProperty(string propertyName)
        {
            // Nothing in this class calls this method, so the property grid refreshes only when
            // outside code names the property that changed.
            if (m_PropertyChangedEventHandler != null)
                m_PropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IPmXCPResourceProtectionStates Members
        /// <summary>
        /// Explicit member reached through the COM default interface. When the invoker reports that
        /// a thread switch is needed, the lambda calls this same interface getter through
        /// m_STAInvoker. On the right thread that call takes the else branch, so the device is read
        /// only once.
        /// </summary>
        ECUStateFlag IPmXCPResourceProtectionStates.CAL_PAG
        {
            get
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> STACallWrapper;
                    STACallWrapper = () => ((IPmXCPResourceProtectionStates)this).CAL_PAG;
                    return m_STAInvoker.Call<ECUStateFlag>(STACallWrapper);
                }
                else
                {
                    // The using block keeps the AutomationFlag alive just for the device read and
                    // disposes it when the value is returned, or when the read throws.
                    using(new AutomationFlag(true))
                        return CAL_PAG;
                }
            }
        }

        /// <summary>
        /// One invoker per instance, created by the field initializer before the constructor body
        /// runs, so every interface getter can rely on it being non-null.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Same marshal-then-read pattern as CAL_PAG, applied to the DAQ state.
        /// </summary>
        ECUStateFlag IPmXCPResourceProtectionStates.DAQ
        {
            get
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> STACallWrapper;
                    STACallWrapper = () => ((IPmXCPResourceProtectionStates)this).DAQ;
                    return m_STAInvoker.Call<ECUStateFlag>(STACallWrapper);
                }
                else
                {
                    using(new AutomationFlag(true))
                        return DAQ;
                }
            }
        }

        /// <summary>
        /// Same marshal-then-read pattern as CAL_PAG, applied to the STIM state. Its position among
        /// the explicit members does not affect the LED order, which GetColor fixes.
        /// </summary>
        ECUStateFlag IPmXCPResourceProtectionStates.STIM
        {
            get
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> STACallWrapper;
                    STACallWrapper = () => ((IPmXCPResourceProtectionStates)this).STIM;
                    return m_STAInvoker.Call<ECUStateFlag>(STACallWrapper);
                }
                else
                {
                    using(new AutomationFlag(true))
                        return STIM;
                }
            }
        }

        /// <summary>
        /// Same marshal-then-read pattern as CAL_PAG, applied to the PGM state.
        /// </summary>
        ECUStateFlag IPmXCPResourceProtectionStates.PGM
        {
            get
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> STACallWrapper;
                    STACallWrapper = () => ((IPmXCPResourceProtectionStates)this).PGM;
                    return m_STAInvoker.Call<ECUStateFlag>(STACallWrapper);
                }
                else
                {
                    using(new AutomationFlag(true))
                        return PGM;
                }
            }
        }
        #endregion
    }
}
