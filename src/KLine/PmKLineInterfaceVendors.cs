using torneTec.Common.Automation;
using torneTec.Common.ManagedResources;
using torneTec.Common.Types.Automation;
using torneTec.PlatformManagement.Automation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// See the interface definition in PmKLineInterface.idl
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmKLineInterfaceVendors))]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class PmKLineInterfaceVendors : List<PmKLineInterfaceVendor>, IPmKLineInterfaceVendors
    {
        /// <summary>
        /// Used to execute a methods in a STA thread if the caller used a MTA thread.
        /// </summary>
        /// <remarks>Wenn you implement methods, use the <see cref="STAInvoker.STACallWrapper"/> with the STAInvoker instance. </remarks>
        STAInvoker m_STAInvoker = new STAInvoker();

        private bool valid;
        internal PmKLineInterfaceVendors()
        {
            this.valid = true;
        }

        internal bool Valid
        {
            get { return this.valid; }
            set
            {
                // The flag is held true while the items are updated. It takes the requested value
                // only after every item has been set, so the collection and all its items end with
                // the same state.
                this.valid = true;
                for (int index = 0; index < this.Count; ++index)
                    this[index].Valid = value;
                this.valid = value;
            }
        }

        /// <summary>
        /// Validation
        /// </summary>
        private void ThrowIfInvalid()
        {
            // Throws only for a caller inside an AutomationFlag scope, which the COM-facing
            // members open. Direct managed callers keep working on an invalidated collection.
            if (!this.valid && AutomationFlag.IsAutomated)
                 throw new COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
        }
 
        #region IPmKLineInterfaceVendors Members

        int IPmKLineInterfaceVendors.Count
        {
            get
            {
                // A COM call arriving on an MTA thread is re-dispatched to the STA thread. It
                // re-enters this same member there, so the code below runs only on the STA thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> DelegatedCall = delegate()
                    {
                        return ((IPmKLineInterfaceVendors)this).Count;
                    };
                    return m_STAInvoker.Call(DelegatedCall);
                }
                // The flag marks this as an automated call, so ThrowIfInvalid throws a COMException for
                // an invalidated collection. The using block clears the mark even if the lookup
                // throws.
                using (AutomationFlag f = new AutomationFlag(true))
                {
                return Count;
                }
            }
        }
        /// <summary>
        /// Returns a <see cref="GenericEnumeratorWrapper"/> that can iterate through the collection.
        /// </summary>
        /// <remarks>
        /// With managed languages, use foreach to use this method.
        /// With COM-programmable languages e.g. VBScript.
        ///To use the GetEnumerator method. Which automatically called when you use the for each you can just call the For statement:
        ///<example>
        ///Dim col, item
        ///For Each item in col
        ///    //..do something
        ///Next
        ///</example>
        ///</remarks>
        ///<returns>an <see cref="GenericEnumeratorWrapper"/>.</returns>
        System.Collections.IEnumerator IPmKLineInterfaceVendors.GetEnumerator()
        {
            // Same STA re-dispatch as Count. The enumerator is created on the STA thread.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<System.Collections.IEnumerator> DelegatedCall = delegate()
                {
                    return ((IPmKLineInterfaceVendors)this).GetEnumerator();
                };
                return m_STAInvoker.Call(DelegatedCall);
            }
            // The automation scope covers only the creation of the enumerator, not the later
            // iteration by the script.
            using (AutomationFlag f = new AutomationFlag(true))
            {
            return GetEnumerator();
            }
        }

        /// <summary>
        /// Determines whether the vendor specified by its name is present in the collection.
        /// </summary>
        /// <param name="Vendor">a string that specifies the name of a vendor</param>
        /// <returns>True, if the collection contains the vendor with the specified name, otherwise false.</returns>
        bool IPmKLineInterfaceVendors.Contains(string Vendor)
        {
            // The string is passed through as the delegate argument, so the STA thread sees the
            // caller's value.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> DelegatedCall = delegate(string par1)
                {
                    return ((IPmKLineInterfaceVendors)this).Contains(par1);
                };
                return m_STAInvoker.Call(DelegatedCall, Vendor);
            }
            using (AutomationFlag f = new AutomationFlag(true))
            {
            // This binds to the public Contains(object), so a string is matched by vendor name.
            return Contains(Vendor);
            }
        }

        /// <summary>
        /// Specifies the vendor being referenced.
        /// </summary>
        /// <param name="Index">0-based 32-bit integer that specifies the position in the collection to get the vendor. Or it can be the vendor name as a string</param>
        /// <returns>A <see cref="PmKLineInterfaceVendor"/> object from the collection specified by the index.</returns>
        IPmKLineInterfaceVendor IPmKLineInterfaceVendors.Item(object Index)
        {
            // The index is forwarded unchanged as an object. Type dispatch happens in the public
            // Item below.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmKLineInterfaceVendor, object> DelegatedCall = delegate(object par1)
                {
                    return ((IPmKLineInterfaceVendors)this).Item(par1);
                };
                return m_STAInvoker.Call(DelegatedCall, Index);
            }
            using (AutomationFlag f = new AutomationFlag(true))
            {
            // This binds to the public Item(object). The result is returned through the
            // IPmKLineInterfaceVendor interface.
            return Item(Index);
            }
        }
        #endregion
        /// <summary>
        /// Determines whether the vendor specified by its name or the specified <see cref="PmKLineInterfaceVendor"/> is present in the collection.
        /// </summary>
        /// <param name="item">Either <see cref="PmKLineInterfaceVendor"/> or a string that specifies the name of a vendor</param>
        /// <returns>True, if the collection contains the vendor with the specified name or the specified <see cref="PmKLineInterfaceVendor"/> is present in the collection, otherwise false.</returns>
        /// <exception cref="ArgumentException">If item is not a string or a <see cref="PmKLineInterfaceVendor"/></exception>
        public bool Contains(object item)
        {
            this.ThrowIfInvalid();
            // Name matching uses string.Equals, so it is case-sensitive and exact. A vendor whose
            // Name is null would throw NullReferenceException here.
            if (item is string)
            {
                foreach (PmKLineInterfaceVendor PmKLineInterfaceVendor in (List<PmKLineInterfaceVendor>)this)
                {
                    if (PmKLineInterfaceVendor.Name.Equals(item.ToString()))
                        return true;
                }
                return false;
            }
            // A null item is neither a string nor a vendor, so it ends up as ArgumentException.
            if (!(item is PmKLineInterfaceVendor))
                throw new ArgumentException();
            foreach (PmKLineInterfaceVendor PmKLineInterfaceVendor in (List<PmKLineInterfaceVendor>)this)
            {
                // Compares with the vendor's Equals, which is reference equality unless
                // PmKLineInterfaceVendor overrides it.
                if (PmKLineInterfaceVendor.Equals(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a <see cref="GenericEnumeratorWrapper"/> that can iterate through the collection.
        /// </summary>
        /// <remarks>
        /// With managed languages, use foreach to use this method.
        /// With COM-programmable languages e.g. VBScript.
        ///To use the GetEnumerator method. Which automatically called when you use the for each you can just call the For statement:
        ///<example>
        ///Dim col, item
        ///For Each item in col
        ///    //..do something
        ///Next
        ///</example>
        ///</remarks>
        ///<returns>an <see cref="GenericEnumeratorWrapper"/>.</returns>
        public new System.Collections.IEnumerator GetEnumerator()
        {
            this.ThrowIfInvalid();
            // Hides List.GetEnumerator. Callers typed as the derived class get the wrapper, but
            // callers holding it as a List still get the plain list enumerator.
            return (System.Collections.IEnumerator)new GenericEnumeratorWrapper((System.Collections.IEnumerator)base.GetEnumerator());
        }

        /// <summary>
        /// Specifies the vendor being referenced.
        /// </summary>
        /// <param name="index">0-based 32-bit integer that specifies the position in the collection to get the vendor or the vendor name as a string</param>
        /// <returns>A <see cref="PmKLineInterfaceVendor"/> object from the collection specified by the index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If item could not be located or index does not exist.</exception>
        /// <exception cref="ArgumentException">If the type of the argument index an unexpected type.</exception>
        public PmKLineInterfaceVendor Item(object index)
        {
            this.ThrowIfInvalid();
            // Name lookup returns the first match, so duplicate names resolve to the earliest
            // entry. An unknown name gives ArgumentOutOfRangeException, the same as a bad
            // position.
            if (index is string)
            {
                foreach (PmKLineInterfaceVendor PmKLineInterfaceVendor in (List<PmKLineInterfaceVendor>)this)
                {
                    if (PmKLineInterfaceVendor.Name.Equals(index.ToString()))
                        return PmKLineInterfaceVendor;
                }
                throw new ArgumentOutOfRangeException();
            }
            try
            {
               // Script numbers often arrive as double or short. ChangeType converts them with
               // rounding, so 2.0 becomes 2 and 1.5 becomes 2. A null index throws
               // InvalidCastException. A value beyond int range throws OverflowException, which is
               // not caught here.
               int convertedIndex = (int)Convert.ChangeType(index, typeof(int));
                // Positions outside 0 to Count - 1 throw ArgumentOutOfRangeException from the list
                // indexer.
                return (PmKLineInterfaceVendor)this[convertedIndex];
            }
            catch (InvalidCastException)
            {
                // Types with no int conversion are reported as a plain ArgumentException.
                throw new ArgumentException();
            }
        }
    }
}
