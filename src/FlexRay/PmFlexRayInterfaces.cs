using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using torneTec.Common.ManagedResources;

namespace torneTec.PlatformObjects.FlexRay
{
	/// <summary>
	/// Collection class which contains all FlexRay channels of a ECU platform
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmFlexRayInterfaces))]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public class PmFlexRayInterfaces : ArrayList, IPmFlexRayInterfaces
	{
		private DeviceExtensionBase m_BasePlatform;
		private PmFlexRayInterfaceVendor m_Vendor;
		private STAInvoker m_STAInvoker = new STAInvoker();  // for COM interfaces

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="basePlatform">Platform object to which all the FlexRay interfaces belong to.</param>
        /// <param name="vendor">Hardware platform vendor information.</param>
		public PmFlexRayInterfaces(DeviceExtensionBase basePlatform, PmFlexRayInterfaceVendor vendor)
		{
			m_BasePlatform = basePlatform;
			m_Vendor = vendor;
		}

		/// <summary>
		/// Internal function which searches for the By Name specified FlexRay interface.
		/// The search is done by comparing the serial numbers.
		/// </summary>
		/// <param name="UserIdentifer">Unambiguous identifier of the FlexRay interface. SerialNumber in case of a real hardware.</param>
		/// <returns>True if existent, false if not.</returns>
		private bool Contains(string UserIdentifer)
		{
			foreach(PmFlexRayInterface oFlexRayInterface in this)
			{
                if (UserIdentifer == oFlexRayInterface.SerialNumber)
                    return true;
            }
            return false;
        }

        #region Item Access

        /// <summary>
        /// Returns the FlexRay interface specified by the given integer value or string.
        /// The integer value is handled as item index, the string more generally as identifier or serial number.
        /// It throws a System.ArgumentException if the FlexRay interface cannot be found in automation mode.
        /// </summary>
        /// <param name="Index">Variable of type int or string.</param>
        public PmFlexRayInterface Item(Object Index)
        {
            PmFlexRayInterface Interface = null;

            // The type code picks how the lookup works. A string is always taken as a serial
            // number, even if it holds digits, so "0" is not item 0.
            switch (Convert.GetTypeCode(Index))
            {
                case TypeCode.String:
                    string identifer = (string)Index;
                    Interface = GetItemBySerialNumber(identifer);
                    break;
                default: // something else, try to convert to int
                    try
                    {
                        // Numeric types other than int, such as 1.0, are converted to int here. A
                        // non-numeric object that is not IConvertible raises InvalidCastException.
                        // Strings never reach this point.
                        int iIndex = (int)Convert.ChangeType(Index, typeof(int));
                        Interface = GetItemByIndex(iIndex);
                    }
                    catch (InvalidCastException)
					{
						throw new System.ArgumentException();
					}
					break;
            }

            // Non-automated callers get null for an unknown item. Automated callers get
            // ArgumentException. This covers both an unknown serial number and an index out of
            // range.
            if (m_BasePlatform.IsAutomated && null == Interface)
            {
                throw new ArgumentException();
            }

            return Interface;
        }


        /// <summary>
        /// Internal function which returns the FlexRay interface specified by the given integer value.
        /// The integer value is handled as item index.
        /// And by the way this one does NOT throw an exception.
        /// </summary>
        /// <param name="iIndex">Item index.</param>
        private PmFlexRayInterface GetItemByIndex(int iIndex)
        {
            PmFlexRayInterface Interface = null;
            // The range is checked here, so -1 or Count returns null instead of throwing.
            if (iIndex >= 0 && this.Count > iIndex)
            {
                Interface = (PmFlexRayInterface)this[iIndex];
            }
            return Interface;
        }


        /// <summary>
        /// Returns the FlexRay interface specified by the given string which is treated as serial number.
        /// </summary>
        /// <param name="SerialNumber">FlexRay interface serial number.</param>
        public PmFlexRayInterface GetItemBySerialNumber(string SerialNumber)
        {
            PmFlexRayInterface Interface = null;

            // The loop does not stop at the first match. If serial numbers repeat, the last
            // matching interface wins.
            foreach (PmFlexRayInterface ifChannel in this)
            {
                // An ordinal string comparison, so case and whitespace must match exactly. A null
                // SerialNumber only matches items whose serial number is null.
                if (SerialNumber == ifChannel.SerialNumber)
                    Interface = ifChannel;
            }

            return Interface;
        }
		#endregion


        #region IPmFlexRayInterfaces Members  // for COM interfaces

        int IPmFlexRayInterfaces.Count
        {
            get
            {
                // A call that arrives off the STA thread is passed to the invoker, which calls
                // this member again by its full interface name on the STA thread. Renaming the
                // member or the interface breaks the delegate binding.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmFlexRayInterfaces.get_Count");
                    return m_STAInvoker.Call<int>(wrapper);
                }
                // Marks the call as automated while it runs, so lookups inside see that they were
                // called from automation.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return Count;
                }
            }
        }

        bool IPmFlexRayInterfaces.Contains(string UserIdentifer)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> wrapper = (STAInvoker.STACallWrapper<bool, string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, string>), this, "torneTec.PlatformManagement.Automation.IPmFlexRayInterfaces.Contains");
                return m_STAInvoker.Call<bool, string>(wrapper, UserIdentifer);
            }
            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // Returns true as soon as one interface has a serial number equal to the given
                // identifier.
                return Contains(UserIdentifer);
            }
        }


        IEnumerator IPmFlexRayInterfaces.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> wrapper = (STAInvoker.STACallWrapper<IEnumerator>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IEnumerator>), this, "torneTec.PlatformManagement.Automation.IPmFlexRayInterfaces.GetEnumerator");
                return m_STAInvoker.Call<IEnumerator>(wrapper);
            }
            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // Plain ArrayList enumerator. There is no validity check and no wrapper, unlike
                // the K-Line collection.
                return GetEnumerator();
            }
        }


        IPmFlexRayInterface IPmFlexRayInterfaces.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmFlexRayInterface, object> wrapper = (STAInvoker.STACallWrapper<IPmFlexRayInterface, object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmFlexRayInterface, object>), this, "torneTec.PlatformManagement.Automation.IPmFlexRayInterfaces.Item");
                return m_STAInvoker.Call<IPmFlexRayInterface, object>(wrapper, Index);
            }
            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // Runs inside the automation scope. Whether a failed lookup throws here still
                // depends on the platform's IsAutomated and not on this flag.
                return Item(Index);
            }
        }

        #endregion
    }
}
