using System;
using System.ComponentModel;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Provides methods and properties to access the slave identifications, such as their type and identifier
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IPmXCPSlaveIdentification))]
    public class XcpSlaveIdentification : IPmXCPSlaveIdentification
    {
        private XcpBasePlatform m_XcpBasePlatform;
        private int m_type;
        private STAInvoker m_STAInvoker = new STAInvoker();

        int IPmXCPSlaveIdentification.Type
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> vcall = STAInvoker.CreateSTADelegate<int>(
                       "torneTec.PlatformManagement.Automation.IPmXCPSlaveIdentification.get_Type", this);
                    return m_STAInvoker.Call<int>(vcall);
                }
                else
                {
                    using (new AutomationFlag(true)) return Type;
                }
            }
        }

        string IPmXCPSlaveIdentification.Identifier
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> vcall = STAInvoker.CreateSTADelegate<string>(
                       "torneTec.PlatformManagement.Automation.IPmXCPSlaveIdentification.get_Identifier", this);
                    return m_STAInvoker.Call<string>(vcall);
                }
                else
                {
                    using (new AutomationFlag(true)) return Identifier;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the XcpSlaveIdentification class.
        /// </summary>
        /// <param name="Platform">XCP base platform</param>
        /// <param name="type">slave identification type</param>
        public XcpSlaveIdentification(XcpBasePlatform Platform, int type)
        {
            m_XcpBasePlatform = Platform;
            m_type = type;
        }

        /// <summary>
        /// Returns the ASCII value of the slave identification.
        /// </summary>
        public string Identifier
        {
            get
            {
                // The property name combines the fixed prefix with the type number, for example
                // type 2 gives "ECUID_2".
                string id = string.Format("{0}_{1}", "ECUID", m_type);
                // The cast throws if the stored value is not a string. A null value makes the
                // Equals call below throw.
                string identifier = (string)m_XcpBasePlatform.GetPropertyValueFromDeviceProperty(id);
                // The default-value placeholder means no identifier is available. Only automation
                // callers get an exception; the UI receives the placeholder text itself.
                if (identifier.Equals(CommonResources.IDS_DEFAULT_VALUE))
                {
                    if (this.m_XcpBasePlatform.IsAutomated)
                    {
                        throw new System.Runtime.InteropServices.COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                    }
                }
                return identifier;
            }
        }

        /// <summary>
        /// Returns a string representation of the XCP slave identification.
        /// </summary>
        /// <returns>the slave identification type</returns>
        public override string ToString()
        {
            // Shows the type number, not the identifier, so displaying this object never reads the
            // device property.
            return m_type.ToString();
        }

        /// <summary>
        /// Determines the slave identification object's type.
        /// </summary>
        [Browsable(false)]
        public int Type
        {
            get
            {
                return m_type;
            }

        }
    }
}
