/*
 * Holds an ordered list of CAN interface objects and exposes it to COM automation as a collection.
 * Lookups go through three private linear scans: by trimmed serial number, by user identifier
 * among interfaces that support one, and for the virtual interface. Item and Contains combine
 * these scans in a fixed order: the virtual name first, then the user identifier, then the serial
 * number. Each explicit IPmCANInterfaces member either hands the call to m_STAInvoker through a
 * wrapper, or calls the public member inside an AutomationFlag scope. The private list is filled
 * only through AddInterface and InsertInterface and shrunk only through DeleteInterface.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Automation;
using torneTec.Common.Types.Automation;
using torneTec.Common.Automation;


using System.Collections;
using System.Collections.Generic;


namespace torneTec.PlatformObjects.CAN
{

    /// <summary>
    /// This class implements the COM interface IPmCANInterfaces.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANInterfaces))]
    public class PmCANInterfaces : IPmCANInterfaces
    {
        #region Constants
        /// <summary>
        /// Matched case-sensitively against interface names in GetIndexOfVirtual, but compared
        /// case-insensitively with the caller's trimmed identifier in Item and Contains.
        /// </summary>
        private const string NAME_INTERFACE_VIRTUAL = "Virtual";
        #endregion

        #region Fields

        /// <summary>
        /// list of channel objects
        /// </summary>
        List<PmCANInterface> m_InterfaceCollection;

 
        #endregion

        public PmCANInterfaces()
        {
            m_InterfaceCollection = new List<PmCANInterface>();
        }

        /// <summary>
        /// Adds the interface to the collection.
        /// </summary>
        /// <param name="Interface">The Channel object to be added.</param>
        public void AddInterface(PmCANInterface Interface)
        {
            m_InterfaceCollection.Add(Interface);
        }

        /// <summary>
        /// Inserts the Interface object into the collection at the specified index.
        /// </summary>
        /// <param name="Interface">The Interface object to be added.</param>
        /// <param name="Index">The index where to insert the Interface object.</param>
        public void InsertInterface(PmCANInterface Interface, int Index)
        {
            // An index outside 0..Count-1 does not throw; the interface is appended instead, so
            // with Count 3 an Index of 5 or -1 puts it at position 3.
            if ((0 <= Index) && (m_InterfaceCollection.Count > Index))
            {
                m_InterfaceCollection.Insert(Index, Interface);
            }
            else
            {
                AddInterface(Interface);
            }
        }
        
        #region Interface methods

        /// <summary>
        /// Linear scan that returns the first position whose SerialNumber equals the trimmed query,
        /// with Index set to -1 on a miss. Only the query is trimmed, so a stored serial number
        /// must match exactly, including case. SerialNumber must not be null, since Trim is called
        /// on it.
        /// </summary>
        private bool GetIndexBySN(string SerialNumber, ref int Index)
        {
            string sn = SerialNumber.Trim();
            string idx = "";
            bool found = false;

            Index = -1;

            for (int i = 0; i < m_InterfaceCollection.Count; i++)
            {
                idx = m_InterfaceCollection[i].SerialNumber;
                if (sn == idx)
                {
                    found = true;
                    Index = i;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Same scan, but by UserIdentifier. Interfaces whose FlashUserIdentifierSupported is false
        /// are skipped entirely, so their identifier never matches even when it is equal.
        /// </summary>
        private bool GetIndexByUserID(string UserID, ref int Index)
        {
            string uid = UserID.Trim(); ;
            string idx = "";
            bool found = false;

            Index = -1;

            for (int i = 0; i < m_InterfaceCollection.Count; i++)
            {
                if (m_InterfaceCollection[i].FlashUserIdentifierSupported)
                {
                    
                    idx = m_InterfaceCollection[i].UserIdentifier;
                    if (uid == idx)
                    {
                        found = true;
                        Index = i;
                        break;
                    }   
                }
                
            }

            return found;
        }

        /// <summary>
        /// The first interface named exactly "Virtual" with an empty SerialNumber counts as the
        /// virtual one; a device named Virtual that has a serial number does not.
        /// </summary>
        private bool GetIndexOfVirtual(ref int Index)
        {
            bool found = false;

            Index = -1;

            for (int i = 0; i < m_InterfaceCollection.Count; i++)
            {
                if (NAME_INTERFACE_VIRTUAL == m_InterfaceCollection[i].Name && "" == m_InterfaceCollection[i].SerialNumber)
                {
                    found = true;
                    Index = i;
                    break;
                }

            }

            return found;
        }


        #endregion

        #region PmCANInterfaces Methodes

        /// <summary>
        ///Returns Interface object with the specified SerialNumber.
        /// </summary>
        /// <param name="SerialNumber">SerialNumber of required Interface object.</param>
        public PmCANInterface GetInterface(string SerialNumber)
        {
            bool found = false;
            int index = 0;

            // A miss returns null here instead of throwing as Item does.
            found = GetIndexBySN(SerialNumber, ref index);
            if (found)
                return m_InterfaceCollection[index];
            else
                return null;
        }

        /// <summary>
        ///Deletes Interface object with the specified SerialNumber.
        /// </summary>
        /// <param name="SerialNumber">SerialNumber of required Interface object.</param>
        public void DeleteInterface(string SerialNumber)
        {
            bool found = false;
            int index = 0;

            // An unknown serial number is ignored without error, and only the first matching
            // interface is removed.
            found = GetIndexBySN(SerialNumber, ref index);
            if (found)
                this.m_InterfaceCollection.RemoveAt(index);
        }

        #endregion PmCANInterfaces methods

        #region Automation members

        /// <summary>Number of items in IPmCANInterfaces.</summary>
        /// <value>Number of items.</value>
        public int Count
        {
            get
            {
                return this.m_InterfaceCollection.Count;
            }
        }

        #endregion

        /// <summary>
        /// Enumeration follows list order, which is the order set by AddInterface and
        /// InsertInterface.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new GenericEnumeratorWrapper(m_InterfaceCollection.GetEnumerator());
        }

        #region IPmCANInterfaces Members

        [ComVisible(false)]
        int IPmCANInterfaces.Count
        {
            get 
            {
                // When the invoker reports that the call must be moved, the wrapper re-enters this
                // same interface member through m_STAInvoker and its result is returned. Otherwise
                // the public Count is read inside an AutomationFlag scope that ends when the using
                // block exits.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> Wrapper = new STAInvoker.STACallWrapper<int>(() => ((IPmCANInterfaces)this).Count);
                    return m_STAInvoker.Call<int>(Wrapper);
                }
                using (new AutomationFlag(true))
                {
                    return this.Count;
                }
            }
        }

        [ComVisible(false)]
        bool IPmCANInterfaces.Contains(string UserIdentifer)
        {
            // Same dispatch pattern as Count, with the identifier passed on to the wrapped call.
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool, string> Wrapper = new STAInvoker.STACallWrapper<bool, string>(((IPmCANInterfaces)this).Contains);
                return m_STAInvoker.Call<bool, string>(Wrapper, UserIdentifer);
            }
            using (new AutomationFlag(true))
            {
                return this.Contains(UserIdentifer);
            }
        }

        [ComVisible(false)]
        IEnumerator IPmCANInterfaces.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> Wrapper = new STAInvoker.STACallWrapper<IEnumerator>(((IPmCANInterfaces)this).GetEnumerator);
                return m_STAInvoker.Call<IEnumerator>(Wrapper);
            }
            using (new AutomationFlag(true))
            {
                return this.GetEnumerator();
            }
        }

        [ComVisible(false)]
        IPmCANInterface IPmCANInterfaces.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmCANInterface, object> Wrapper = new STAInvoker.STACallWrapper<IPmCANInterface, object>(((IPmCANInterfaces)this).Item);
                return m_STAInvoker.Call<IPmCANInterface, object>(Wrapper, Index);
            }
            using (new AutomationFlag(true))
            {
                return this.Item(Index);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Created by the field initializer before any constructor body runs, so it exists before
        /// any interface member can be called.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Resolves either a string identifier or a numeric position. A string is never treated as
        /// a position, so "0" is looked up as a user identifier or serial number, not as index 0.
        /// </summary>
        public PmCANInterface Item(object Index)
        {

            TypeCode typeCode = System.Convert.GetTypeCode(Index);
            if (TypeCode.String == typeCode)
            {
                string interfaceID = (string)Index;
                bool found = false;
                int idx = 0;

                // first check Virtual
                if (NAME_INTERFACE_VIRTUAL.ToLower() == interfaceID.Trim().ToLower())
                {
                    // The match ignores case and surrounding spaces, so " VIRTUAL " selects the
                    // virtual interface. If no virtual interface exists, the lookup fails at once,
                    // without trying user identifiers or serial numbers.
                    found = GetIndexOfVirtual(ref idx);
                    if (found)
                        return (PmCANInterface)m_InterfaceCollection[idx];
                    else
                        throw new ArgumentException();
                }

                // User Identifier
                found = GetIndexByUserID(interfaceID, ref idx);
                // A user identifier match wins over a serial number that belongs to a different
                // interface.
                if (found)
                    return (PmCANInterface)m_InterfaceCollection[idx];

                // Serial Number
                if ("" != interfaceID.Trim())
                {
                    // An empty or blank string skips this search and reaches the throw below.
                    found = GetIndexBySN(interfaceID, ref idx);
                    if (found)
                        return (PmCANInterface)m_InterfaceCollection[idx];
                    else
                        throw new ArgumentException();

                }
          
                throw new ArgumentException();

            }


            int i = 0;

            try
            {
                // Non-string values are converted to int, so a double such as 2.6 becomes 3. A
                // null value, or a type with no conversion, raises InvalidCastException, which is
                // reported as ArgumentException.
                i = (int)System.Convert.ChangeType(Index, typeof(int));
            }
            catch (System.InvalidCastException)
            {
                throw new ArgumentException(); ;
            }

            // A position outside the list throws ArgumentException rather than the list's own
            // exception.
            if ((0 <= i) && (m_InterfaceCollection.Count > i))
                return m_InterfaceCollection[i];
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Uses the same lookup order as Item, but returns false where Item throws. For the name
        /// Virtual, the result depends only on whether the virtual interface exists.
        /// </summary>
        public bool Contains(string InterfaceUserID)
        {

            bool found = false;
            int idx = 0;

            // first check Virtual
            if (NAME_INTERFACE_VIRTUAL.ToLower() == InterfaceUserID.Trim().ToLower())
            {
                found = GetIndexOfVirtual(ref idx);
                return found;
            }

            // User Identifier
            found = GetIndexByUserID(InterfaceUserID, ref idx);

            // next when UserID was not found check for device SN
            if (!found && "" != InterfaceUserID.Trim())
                found = GetIndexBySN(InterfaceUserID, ref idx);

            // True when the user identifier matched or, for a non-blank input, the serial number
            // matched.
            return found;
        }
        #endregion
    }
}
