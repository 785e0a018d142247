/*
 * Holds a fixed list of four XcpSlaveIdentification objects, types 0 to 3, all tied to the same
 * XcpBasePlatform. Count, GetEnumerator and Item work on that list directly. The explicit
 * IPmXCPSlaveIdentifications members are the automation path: each forwards through the STAInvoker
 * when InvokeRequired is true, or else calls the public member with the AutomationFlag set. The
 * IPropertyGridBaseList members expose the same list to the property grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using torneTec.Common;
using torneTec.Common.Automation;
using torneTec.Common.Types;
using torneTec.Common.Types.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Provides methods and properties to access the slave identifications, 
    /// such as their type and identifier
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(
        System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmXCPSlaveIdentifications))]
    [LocalizableDisplayName("SLAVE_IDENTIFICATIONS_name", "torneTec.PlatformObjects.XCP.Resources.XcpResources", "torneTec.PlatformBase")]
    public class XcpSlaveIdentifications : IPmXCPSlaveIdentifications, IPropertyGridBaseList
    {
        private XcpBasePlatform m_platform;
        /// <summary>
        /// Filled once in the constructor and not changed anywhere in this class, so its count
        /// stays 4.
        /// </summary>
        private List<XcpSlaveIdentification> m_SlaveIdentifications;
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Forwarded through the STAInvoker under the interface member name when marshalling is
        /// needed; otherwise Count is read inside an AutomationFlag scope. GetEnumerator and Item
        /// below follow the same pattern.
        /// </summary>
        int IPmXCPSlaveIdentifications.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> vcall = STAInvoker.CreateSTADelegate<int>(
                       "torneTec.PlatformManagement.Automation.IPmXCPSlaveIdentifications.get_Count", this);
                    return m_STAInvoker.Call<int>(vcall);
                }
                else
                {
                    using (AutomationFlag af = new AutomationFlag(true))
                        return Count;
                }
            }
        }

        IEnumerator IPmXCPSlaveIdentifications.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> vcall = STAInvoker.CreateSTADelegate<IEnumerator>(
                   "torneTec.PlatformManagement.Automation.IPmXCPSlaveIdentifications.GetEnumerator", this);
                return m_STAInvoker.Call<IEnumerator>(vcall);
            }
            else
            {
                using (new AutomationFlag(true)) return GetEnumerator();
            }
        }

        IPmXCPSlaveIdentification IPmXCPSlaveIdentifications.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmXCPSlaveIdentification, object> vcall =
                    STAInvoker.CreateSTADelegate<IPmXCPSlaveIdentification, object>(
                   "torneTec.PlatformManagement.Automation.IPmXCPSlaveIdentifications.Item", this);
                return m_STAInvoker.Call<IPmXCPSlaveIdentification, object>(vcall, Index);
            }
            else
            {
                using (new AutomationFlag(true))
                    return Item(Index);
            }
        }

        /// <summary>
        /// Initializes a new instance of the XcpSlaveIdentifications class.
        /// </summary>
        /// <param name="platform">XCP platform</param>
        public XcpSlaveIdentifications(XcpBasePlatform platform)
        {
            // The position in the list equals the type, so Item(2) returns the identification of
            // type 2.
            m_SlaveIdentifications = new List<XcpSlaveIdentification>();
            m_platform = platform;
            m_SlaveIdentifications.Add(new XcpSlaveIdentification(m_platform, 0));
            m_SlaveIdentifications.Add(new XcpSlaveIdentification(m_platform, 1));
            m_SlaveIdentifications.Add(new XcpSlaveIdentification(m_platform, 2));
            m_SlaveIdentifications.Add(new XcpSlaveIdentification(m_platform, 3));
        }

        /// <summary>
        /// Returns the number of available SlaveIdentification objects.
        /// </summary>
        public int Count
        {
            get
            {
                return m_SlaveIdentifications.Count;
            }
        }

        /// <summary>
        /// Returns an enumerator for all SlaveIdentification objects.
        /// </summary>
        /// <returns>An enumerator.</returns>
        /// <remarks>The enumerator returns <see cref="XcpSlaveIdentification">XcpSlaveIdentification</see> objects.</remarks>
        public IEnumerator GetEnumerator()
        {
            // Enumerates in list order, starting with type 0.
            return new GenericEnumeratorWrapper(m_SlaveIdentifications.GetEnumerator());
        }
        
        public XcpSlaveIdentification Item(object Index)
        {
            // Any string is rejected, even numeric text such as "1", so automation callers must
            // pass a number.
            switch (Convert.GetTypeCode(Index))
            {
                case TypeCode.String:
                    {
                        throw new ArgumentException();
                    }
                default:
                    {
                        try
                        {
                            // Convert.ChangeType rounds fractions to the nearest integer, so 2.7
                            // selects index 3. A null Index fails conversion with
                            // InvalidCastException, which is rethrown as ArgumentException. An
                            // index outside 0 to 3 makes the list throw
                            // ArgumentOutOfRangeException, and a value too large for int throws
                            // OverflowException; neither is caught here.
                            int i = (int)Convert.ChangeType(Index, typeof(int));
                            return m_SlaveIdentifications[i];
                        }
                        catch (InvalidCastException)
                        {
                            throw new ArgumentException();
                        }
                    }
            }
        }

        #region IPropertyGridBaseList Members

        int IPropertyGridBaseList.Count
        {
            get { return Count; }
        }

        /// <summary>
        /// The property grid's int index is boxed and goes through Item(object), so the same
        /// conversion and range rules apply.
        /// </summary>
        object IPropertyGridBaseList.Item(int index)
        {
            return Item(index);
        }

        Type IPropertyGridBaseList.ListItemType
        {
            get { return typeof(XcpSlaveIdentification); }
        }

        #endregion

    }
}
