/*
 * A list of register info objects, exposed to COM through IPmRegisterInfos and to .NET as a typed
 * enumerable. Items are stored as plain objects; Contains can match by processor name, by port
 * address or by list equality, while Item selects by zero-based position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.Types.Automation;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.RDV
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmRegisterInfos))]
    public class RegisterInfoCollection : IPmRegisterInfos, IEnumerable<torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo>
    {
        #region member variables
        /// <summary>
        /// Accepts any object; only the string and int branches of Contains cast elements to
        /// RegisterInfoBase.
        /// </summary>
        private List<object> m_Collection;
        #endregion

        #region constructors
        public RegisterInfoCollection()
        {
            m_Collection = new List<object>();
        }
        #endregion

        #region IPmRegisterInfos methods
        public int Count
        {
            get
            {
                return m_Collection.Count;
            }
        }
        public IEnumerator GetEnumerator()
        {
            // The list's enumerator is wrapped in GenericEnumeratorWrapper for the non-generic
            // IEnumerator.
            return new GenericEnumeratorWrapper(m_Collection.GetEnumerator());
        }
        public bool Contains(object Index)
        {
            bool bResult = false;

            if (Index is string)
            {
                for (int Count = 0; Count < m_Collection.Count; Count++)
                {
                    // A string matches ProcessorName ignoring case, e.g. "cpu1" finds an item
                    // named "CPU1"; the scan stops at the first match.
                    if (
                        (m_Collection[Count] as RegisterInfoBase).ProcessorName.Equals(Index as string,
                                                                                       StringComparison.
                                                                                           InvariantCultureIgnoreCase))
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            else if (Index is int)
            {
                for (int Count = 0; Count < m_Collection.Count; Count++)
                {
                    // An int is compared with PortAddress, not with a position, so Contains(0) is
                    // not the same test as Item(0).
                    if (((int) Index).CompareTo((m_Collection[Count] as RegisterInfoBase).PortAddress) == 0)
                    {
                        bResult = true;
                        break;
                    }
                }
            }
            else
                bResult = m_Collection.Contains(Index);
            
            return bResult;
        }
        public object Item(object Index)
        {
            // convert type
            int N;
            try
            {
                 // ChangeType accepts any value convertible to int, e.g. the string "2"; only an
                 // InvalidCastException is turned into ArgumentException here.
                 N = (int)Convert.ChangeType(Index, typeof(int));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }

            // check range
            if (N >= 0 && N < m_Collection.Count)
                return m_Collection[N];

            // Out of range throws ArgumentException, e.g. N=3 on a three-item list.
            throw new ArgumentException();
        }
        public void Add(object registerInfo)
        {
            m_Collection.Add(registerInfo);
        }
        public void Remove(object Index)
        {
            // List.Remove matches by equality with a stored element, so unlike Contains it does
            // not accept a name or a port address.
            m_Collection.Remove(Index);
        }
        public bool RemoveAll()
        {
            m_Collection.Clear();
            // Always reports success.
            return true;
        }
        #endregion

        #region IEnumerable<IPlatformRegisterInfo> Members

        IEnumerator<torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo> IEnumerable<torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo>.GetEnumerator()
        {
            foreach (object obj in m_Collection)
            {
                torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo info = obj as torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo;
                // Elements that do not implement IPlatformRegisterInfo are yielded as null, not
                // skipped.
                yield return info;
            }
        }

        #endregion
    } //end of RegisterInfoCollection
}
