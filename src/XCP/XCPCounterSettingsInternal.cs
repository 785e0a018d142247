/*
 * Abstract base that exposes the XCP packet counter validation switch as a property grid property.
 * The switch is backed by the device property "EvalPacketCtr", which is read and written through
 * the platform extension. Reads map the stored integer to a bool. Writes require a disconnected
 * device and raise PropertyChanged afterwards. ConnectionState reports the platform's state for
 * the DependencyInvokeBinding attribute on the property.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Automation.Internal;

using torneTec.PlatformObjects.XCP.Resources;

using torneTec.Common.PropertyGrid;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Base class only to be used within ASM XCP implementation
    /// </summary>
    [ComDefaultInterface(typeof(IPmXCPCounterSettingsInternal))]
    public abstract class XCPCounterSettingsInternal : IPmXCPCounterSettingsInternal, INotifyPropertyChanged
    {
        /// <summary>
        /// Every device property read, write and state check goes through this extension.
        /// </summary>
        private DeviceExtensionBase m_platform;

        /// <summary/>
        public XCPCounterSettingsInternal(DeviceExtensionBase platform)
        {
            m_platform = platform;
        }

        // throw exception if boolean result is false
        private void EvalBool(bool ok)
        {
            // Turns a false status from the platform's get or set call into an ArgumentException.
            if (!ok)
            {
                throw new ArgumentException();
            }
        }

        // internal connection state
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Fallback: if the platform query throws, the exception is swallowed and Hardware
                // is reported.
                ConnectionState state = ConnectionState.Hardware;
                try
                {
                    state = m_platform.ConnectionState;
                }
                catch (System.Exception)
                {
                }
                return state;
            }
        }


        #region properties
        [LocalizableDisplayName("EVAL_PACKET_CTR_name", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [LocalizableDescription("EVAL_PACKET_CTR_descr", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Hardware)]
        [SortOrder(-24)]
        [HelpID(50344005)] // propSystemPacketCounterValidation
        public bool PacketCounterValidation
        {
            get
            {
                object rValue;
                EvalBool(m_platform.GetDevicePropertyValue("EvalPacketCtr", out rValue));
                // Any nonzero stored value reads as true. For example, 2 gives true and 0 gives
                // false.
                return (int)rValue == 0 ? false : true;
            }

            set
            {
                // Checked before the write, so a connected device is never changed.
                m_platform.CheckDeviceStateDisconnected();

                int iValue = value ? 1 : 0;
                EvalBool(m_platform.SetDevicePropertyValue("EvalPacketCtr", iValue));
                // Copied to a local so that a subscriber removed after the null check cannot cause
                // a null call.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("PacketCounterValidation"));
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Occurs whenever a user changes XCP counter settings
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
