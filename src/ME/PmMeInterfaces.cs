#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using torneTec.Common.Automation;
using torneTec.Common.Types.Automation;
using torneTec.PlatformObjects.Common.Resources;

#endregion

namespace torneTec.PlatformObjects.ME
{
    /// <summary>
    ///
    /// The PmMeInterfaces class represents a collection of PmMeInterface objects.
    ///
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(PlatformManagement.Automation.IPmMeInterfaces))]
    [ComVisible(true)]
    public class PmMeInterfaces : PlatformManagement.Automation.IPmMeInterfaces
    {
        #region Member
        /// <summary>
        /// The automation members below go through this invoker. The plain public members do not.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The collection
        /// </summary>
        private List<PmMeInterface> m_InterfaceCollection;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public PmMeInterfaces()
            : base()
        {
            // The list is created here and never replaced. Insertion order defines the numeric
            // indices used by Item.
            m_InterfaceCollection = new List<PmMeInterface>();
        }
        #endregion

        /// <summary>
        /// Adds an interface to the collection.
        /// </summary>
        /// <param name="Interface">Interface object</param>
        public void AddInterface(PmMeInterface Interface)
        {
            // Nothing is checked here: null or duplicate names are accepted. A lookup by name
            // finds only the first match, and a null entry makes name lookups throw.
            m_InterfaceCollection.Add(Interface);
        }

        /// <summary>
        /// Gets the index of an interface (name given) in collection.
        /// </summary>
        /// <returns>Returns the index in collection</returns>
        /// <param name="InterfaceName">Interface name</param>
        /// <param name="Index">index in collection
        /// <para>
        /// If the interface is not in the collection, the index is set to -1</para>
        /// </param>
        private bool GetIndexByName(string InterfaceName, ref int Index)
        {

            // Only the search term is trimmed, and the comparison is ordinal and case-sensitive.
            // Stored names must already be free of surrounding whitespace to match.
            string SearchName = InterfaceName.Trim();
            string InterfaceNameCompare = "";
            bool found = false;
            // Index is reset to -1 first, so a caller never sees a stale value when nothing is
            // found.
            Index = -1;

            for (int i = 0; i < m_InterfaceCollection.Count; i++)
            {

                InterfaceNameCompare = m_InterfaceCollection[i].Name;

                if (SearchName == InterfaceNameCompare)
                {
                    //interface found
                    found = true;
                    Index = i;
                    // The search stops at the first match, so among duplicates the earliest added
                    // entry wins.
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Gets the first interface object in the collection.
        /// </summary>
        /// <returns>Returns the interface object.
        ///<para>or null, if the collection is empty</para>
        /// </returns>
        public PmMeInterface GetFirstInterface()
        {
            if (0 < m_InterfaceCollection.Count)
                return m_InterfaceCollection[0];

            return null;  //return null if not in collection
        }

        /// <summary>
        /// Gets a interface (name given) from collection.
        /// </summary>
        /// <returns>The interface.
        ///<para>
        ///or null, if not in collection</para>
        /// </returns>
        ///<param name="InterfaceName">interface name</param>
        public PmMeInterface GetInterface(string InterfaceName)
        {
            bool found = false;
            int Index = 0;

            //get Index of interface
            found = GetIndexByName(InterfaceName, ref Index);

            if (true == found)
                return m_InterfaceCollection[Index];

            //return null if not in collection
            return null;

        }

        /// <summary>
        /// Deletes a interface (name given) from collection.
        /// </summary>
        /// <param name="InterfaceName">Interface name</param>
        public void DeleteInterface(string InterfaceName)
        {
            bool found = false;
            int Index = 0;

            //get Index of interface
            found = GetIndexByName(InterfaceName, ref Index);

            //delete Element
            if (true == found)
                m_InterfaceCollection.RemoveAt(Index);
        }


        /// <summary>
        /// Gets the number of items in the container.
        /// </summary>
        public int Count
        {
            get
            {
                return m_InterfaceCollection.Count;
            }
        }// end Count

        /// <summary>
        /// Returns an enumerator that can be used to iterate through a collection.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The list enumerator is wrapped to give a non-generic enumerator for COM clients.
            // Changing the list while enumerating invalidates it.
            return new GenericEnumeratorWrapper(((IEnumerable<PmMeInterface>)m_InterfaceCollection).GetEnumerator());
        }

        /// <summary>
        /// Tests whether an interface name is in the collection. Clients can test for a null return value
        /// instead of using this method.
        /// </summary>
        /// <returns>
        /// TRUE - interface is in the collection
        /// FALSE - interface not in the collection
        /// </returns>
        /// <param name="InterfaceName">Interface name</param>
        public bool Contains(string InterfaceName)
        {
            bool found = false;
            int Index = 0;

            //get Index of interface
            found = GetIndexByName(InterfaceName, ref Index);
            return found;
        }

        /// <summary>
        /// Gets the interface identified by its index or by its name.
        /// </summary>
        /// <param name="Index">Numeric index or interface name</param>
        /// <returns>The interface.</returns>
        /// <exception cref="ArgumentException">The interface is not in the collection or the index is invalid.</exception>
        public PmMeInterface Item(object Index)
        {
            // Strings are always looked up by name, even when they contain digits. "0" searches
            // for an interface named "0" and is not index 0.
            if (TypeCode.String == Convert.GetTypeCode(Index))
            {
                string InterfaceName = (string)Index;
                bool found = false;
                int NameIndex = 0;

                //get Index of interface
                found = GetIndexByName(InterfaceName, ref NameIndex);

                if (true == found)
                    return m_InterfaceCollection[NameIndex];

                // A missing name throws here, whereas GetInterface returns null for the same
                // input.
                throw new ArgumentException();
            }

            int NumericIndex = 0;
            try
            {
                // Convert.ChangeType accepts other numeric types, such as a COM VARIANT short or
                // double. A null argument, an overflow, or a failed parse does not raise
                // InvalidCastException, so it is not turned into ArgumentException.
                NumericIndex = (int)Convert.ChangeType(Index, typeof(int));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }

            // Indices are zero-based, and any value outside 0..Count-1 is rejected.
            if (0 <= NumericIndex && m_InterfaceCollection.Count > NumericIndex)
                return m_InterfaceCollection[NumericIndex];

            throw new ArgumentException();
        }

        #region IPmMeInterfaces Members

        /// <summary>
        /// Gets the interface identified by its index or numeric string index. Index can also be a string.
        /// </summary>
        /// <param name="Index">Index</param>
        PlatformManagement.Automation.IPmMeInterface PlatformManagement.Automation.IPmMeInterfaces.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // The wrapper points back at this explicit member, so the marshalled call repeats
                // the thread check on the STA thread and then takes the else branch.
                STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmMeInterface, object> method = new STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmMeInterface, object>(((PlatformManagement.Automation.IPmMeInterfaces)this).Item);
                return (PlatformManagement.Automation.IPmMeInterface)m_STAInvoker.Call(method, Index);
            }
            else
            {
                PlatformManagement.Automation.IPmMeInterface retVal;
                // Item throws ArgumentException in every failure case no matter how this flag is
                // set. The flag is used for consistency with the other automation members.
                using (new AutomationFlag(true))
                {
                    retVal = this.Item(Index);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets the number of items in the container.
        /// </summary>
        int PlatformManagement.Automation.IPmMeInterfaces.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> method = new STAInvoker.STACallWrapper<int>(() => ((PlatformManagement.Automation.IPmMeInterfaces)this).Count);
                    return (int)m_STAInvoker.Call(method);
                }
                else
                {
                    int retVal;
                    using (new AutomationFlag(true))
                    {
                        retVal = this.Count;
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Determines whether the collection contains the specific value.
        /// </summary>
        /// <returns>
        /// Returns true if value is found in the collection;
        /// otherwise, false.
        /// </returns>
        ///
        /// <param name="Name">The name of the interface.</param>
        /// 
        bool PlatformManagement.Automation.IPmMeInterfaces.Contains(string Name)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> method = new STAInvoker.STACallWrapper<bool, string>(((PlatformManagement.Automation.IPmMeInterfaces)this).Contains);
                return (bool)m_STAInvoker.Call(method, Name);
            }
            else
            {
                bool retVal;
                using (new AutomationFlag(true))
                {
                    retVal = this.Contains(Name);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Returns an object which implements the IEnumerator interface and holds all interface objects.
        /// </summary>
        System.Collections.IEnumerator PlatformManagement.Automation.IPmMeInterfaces.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<System.Collections.IEnumerator> method = new STAInvoker.STACallWrapper<System.Collections.IEnumerator>(((PlatformManagement.Automation.IPmMeInterfaces)this).GetEnumerator);
                return (System.Collections.IEnumerator)m_STAInvoker.Call(method);
            }
            else
            {
                System.Collections.IEnumerator retVal;
                using (new AutomationFlag(true))
                {
                    // The enumerator is created under the flag, but it is consumed later, after
                    // the flag has been cleared.
                    retVal = this.GetEnumerator();
                }
                return retVal;
            }
        }
        #endregion
    }// end class
}
