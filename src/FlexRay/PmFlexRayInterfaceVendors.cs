/*
 * Holds the FlexRay interface vendors of one platform in an ArrayList and exposes count,
 * enumeration, lookup and a name test to COM automation. Each explicit IPmFlexRayInterfaceVendors
 * member re-enters itself on the invoker's thread through m_STAInvoker when needed, then calls the
 * matching class member inside an AutomationFlag scope. Lookups take either a vendor name,
 * compared case-insensitively after trimming the argument, or a position convertible to int. Item
 * and ItemInternal differ on a missing name: Item throws ArgumentException when the platform
 * reports it is automated, while ItemInternal returns null; ItemInternal also returns null for
 * positions at or beyond Count.
 */
namespace torneTec.PlatformObjects.FlexRay
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using torneTec.Common.Automation;
    using torneTec.PlatformManagement.Automation;

    /// <summary>
    /// This class provides an ArrayList of PmFlexRayInterfaceVendor class objects.
    /// </summary>
    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.AutoDispatch),
    ComDefaultInterface(typeof(IPmFlexRayInterfaceVendors))]
    public class PmFlexRayInterfaceVendors : ArrayList, IPmFlexRayInterfaceVendors
    {
        private STAInvoker m_STAInvoker = new STAInvoker();
        /// <summary>
        /// Used only through IsAutomated, to decide whether a failed lookup throws or returns null.
        /// </summary>
        private DeviceExtensionBase m_basePlatform = null;

        /// <summary>
        /// Initializes a new instance of the PmFlexRayInterfaceVendors class.
        /// </summary>
        /// <param name="basePlatform">Base platform</param>
        public PmFlexRayInterfaceVendors(DeviceExtensionBase basePlatform)
        {
            m_basePlatform = basePlatform;
        }

        #region interface IPmFlexRayInterfaceVendors implementation
        int IPmFlexRayInterfaceVendors.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> callWrapper = new STAInvoker.STACallWrapper<int>(() => ((IPmFlexRayInterfaceVendors)this).Count);
                    return m_STAInvoker.Call<int>(callWrapper);
                }

                using (new AutomationFlag(true))
                {
                    return this.Count;
                }
            }
        }

        System.Collections.IEnumerator IPmFlexRayInterfaceVendors.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The method group of the explicit member is wrapped, so the marshalled call
                // re-enters this same method on the invoker's thread.
                STAInvoker.STACallWrapper<IEnumerator> callWrapper = new STAInvoker.STACallWrapper<IEnumerator>(((IPmFlexRayInterfaceVendors)this).GetEnumerator);
                return m_STAInvoker.Call<IEnumerator>(callWrapper);
            }

            using (new AutomationFlag(true))
            {
                // Calls ArrayList.GetEnumerator, yielding the stored vendor objects in list order.
                return this.GetEnumerator();
            }
        }

        bool IPmFlexRayInterfaceVendors.Contains(string Vendor)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> callWrapper = new STAInvoker.STACallWrapper<bool, string>(((IPmFlexRayInterfaceVendors)this).Contains);
                return m_STAInvoker.Call<bool, string>(callWrapper, Vendor);
            }

            using (new AutomationFlag(true))
            {
                // Overload resolution picks the private string test below rather than
                // ArrayList.Contains, because the argument is a string.
                return this.Contains(Vendor);
            }
        }

        IPmFlexRayInterfaceVendor IPmFlexRayInterfaceVendors.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmFlexRayInterfaceVendor, object> callWrapper = new STAInvoker.STACallWrapper<IPmFlexRayInterfaceVendor, object>(((IPmFlexRayInterfaceVendors)this).Item);
                return m_STAInvoker.Call<IPmFlexRayInterfaceVendor, object>(callWrapper, Index);
            }

            using (new AutomationFlag(true))
            {
                // Resolves to the public Item below, which can return null when the platform is
                // not automated.
                return this.Item(Index);
            }
        }
        #endregion

        private bool Contains(string Vendor)
        {
            bool bExist = false;
            // Only the argument is trimmed; stored names are lowercased but not trimmed, so " Abc
            // " matches a vendor named "ABC" but not one named "ABC ".
            string curVendor = Vendor.Trim().ToLower();

            foreach (PmFlexRayInterfaceVendor currentVendor in this)
            {
                if (curVendor == currentVendor.Name.ToLower())
                {
                    bExist = true;
                    break;
                }
            }

            return bExist;
        }

        /// <summary>
        /// Gets the PmFlexRayInterfaceVendor object specified by index value.
        /// </summary>
        /// <param name="Index">Index of the interface vendor object you want to get</param>
        /// <returns>PmFlexRayInterfaceVendor object</returns>
        public PmFlexRayInterfaceVendor Item(object Index)
        {
            PmFlexRayInterfaceVendor vendor;
            TypeCode code = Convert.GetTypeCode(Index);

            // A string argument is always treated as a name, even when it holds digits, so "0"
            // searches for a vendor named "0" rather than taking the first entry.
            if (TypeCode.String == code)
            {
                string sInterfaceVendorName = ((string)Index).Trim().ToLower();

                foreach (PmFlexRayInterfaceVendor currentVendor in this)
                {
                    if (sInterfaceVendorName == currentVendor.Name.ToLower())
                    {
                        vendor = currentVendor;
                        return vendor;
                    }
                }

                // A name that matches no vendor throws only when the platform is automated;
                // otherwise the caller gets null.
                if (m_basePlatform.IsAutomated)
                {
                    throw new ArgumentException();
                }

                return null;
            }

            try
            {
                // Convert.ChangeType accepts numeric types other than int, such as a short or a
                // double from a COM caller; a double such as 1.6 is rounded to 2.
                int iVendorIndex = (int)Convert.ChangeType(Index, typeof(int));
                vendor = (PmFlexRayInterfaceVendor)this[iVendorIndex];
            }
            catch (InvalidCastException)
            {
                // Only conversion failures are caught here, and they follow the same rule as a
                // missing name: throw when automated, otherwise null.
                if (m_basePlatform.IsAutomated)
                {
                    throw new ArgumentException();
                }

                vendor = null;
            }

            return vendor;
        }

        /// <summary>
        /// Gets the PmFlexRayInterfaceVendor object specified by index value, or null if the index is out of range.
        /// </summary>
        /// <param name="Index">Index of the interface vendor object you want to get</param>
        /// <returns>PmFlexRayInterfaceVendor object</returns>
        public PmFlexRayInterfaceVendor ItemInternal(object Index)
        {
            PmFlexRayInterfaceVendor vendor;
            TypeCode code = Convert.GetTypeCode(Index);

            if (TypeCode.String == code)
            {
                string sInterfaceVendorName = ((string)Index).Trim().ToLower();

                foreach (PmFlexRayInterfaceVendor currentVendor in this)
                {
                    if (sInterfaceVendorName == currentVendor.Name.ToLower())
                    {
                        vendor = currentVendor;
                        return vendor;
                    }
                }

                return null;
            }

            try
            {
                int iVendorIndex = (int)Convert.ChangeType(Index, typeof(int));

                // Unlike Item, a position at or beyond Count gives null instead of reaching the
                // list indexer; with three vendors, index 3 returns null.
                if (iVendorIndex < this.Count)
                {
                    vendor = (PmFlexRayInterfaceVendor)this[iVendorIndex];
                }
                else
                {
                    vendor = null;
                }
            }
            catch (InvalidCastException)
            {
                // Even ItemInternal throws for an argument that cannot be converted when the
                // platform is automated, although it never throws for a missing name.
                if (m_basePlatform.IsAutomated)
                {
                    throw new ArgumentException();
                }

                vendor = null;
            }

            return vendor;
        }
    }
}
