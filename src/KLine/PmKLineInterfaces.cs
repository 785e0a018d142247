using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Types.Automation;
using torneTec.Common.Automation;
using torneTec.Common.ManagedResources;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// This class is a collection class containing PmKLineInterface objects and supporting IPmKLineInterfaces interface
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch), ComDefaultInterface(typeof(IPmKLineInterfaces)), ComVisible(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PmKLineInterfaces : List<PmKLineInterface>, IPmKLineInterfaces
    {
        private bool valid;

        #region Constructor

        internal PmKLineInterfaces()
            : base()
        {
            valid = true;
        }

        #endregion

        private STAInvoker m_STAInvoker = new STAInvoker();

        #region IPmKLineInterfaces Members

        /// <summary>
        /// Automation calls arriving off the STA thread are marshalled back through STAInvoker. On
        /// the right thread, AutomationFlag marks the call as automated so ThrowIfInvalid can reject it.
        /// </summary>
        int IPmKLineInterfaces.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Binds to the explicit interface implementation by name. That name must match
                    // the fully qualified interface member, or delegate creation fails at run
                    // time.
                    STAInvoker.STACallWrapper<int> callWrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmKLineInterfaces.get_Count");
                    return m_STAInvoker.Call<int>(callWrapper);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return Count;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an IEnumerator object which is used to enumarate the collection
        /// </summary>
        /// <returns></returns>
        IEnumerator IPmKLineInterfaces.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> callWrapper = (STAInvoker.STACallWrapper<IEnumerator>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IEnumerator>), this, "torneTec.PlatformManagement.Automation.IPmKLineInterfaces.GetEnumerator");
                return m_STAInvoker.Call<IEnumerator>(callWrapper);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    return GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Returns PmKLineInterface object from the given index.
        /// </summary>
        /// <param name="Index">Accepts integer or string. If integer given it treats the input as index of the object.If string given index with the above property value of the object is found
        /// </param>
        /// <returns>Object of type PmKLineInterface </returns>
        IPmKLineInterface IPmKLineInterfaces.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmKLineInterface, object> callWrapper = (STAInvoker.STACallWrapper<IPmKLineInterface, object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmKLineInterface, object>), this, "torneTec.PlatformManagement.Automation.IPmKLineInterfaces.Item");
                return m_STAInvoker.Call<IPmKLineInterface, object>(callWrapper, Index);
            }
            else
            {
                using (new AutomationFlag(true))
                {
                    return Item(Index);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns an IEnumerator object which is used to enumarate the collection
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {            
                // Wraps the generic list enumerator in the non-generic form that COM automation
                // clients enumerate.
                return new GenericEnumeratorWrapper(base.GetEnumerator());
        }

        #region Internal methods

        /// <summary>
        /// Setting this pushes the value to every contained interface before updating the flag on
        /// the collection itself.
        /// </summary>
        internal bool Valid
        {
            get { return this.valid; }
            set
            {
                // The flag is forced to true while the items are updated, then set to the
                // requested value.
                this.valid = true;
                for (int i = 0; i < this.Count; i++)
                    this[i].Valid = value;
                this.valid = value;
            }
        }

        /// <summary>
        /// Invalid collections are rejected only for automation callers, using the HRESULT
        /// 0x80010108. In-process code can still use them.
        /// </summary>
        private void ThrowIfInvalid()
        {
            if (!valid && AutomationFlag.IsAutomated)
                throw new COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
        }

        #endregion

        #region IPmKLineInterfaces Members

        /// <summary>
        /// Checks if the given object is in the collection and returns true or false based in that.
        /// </summary>
        /// <param name="item">Accepts either object of PmKLineInterface or the Name or SerialNumber property if string. </param>
        /// <returns>True if the object or string is present in the collection  else false</returns>
        public bool Contains(object item)
        {
            ThrowIfInvalid();
            if (item is PmKLineInterface)
            {
                foreach (PmKLineInterface temp in this)
                {
                    if (temp.Equals(item as PmKLineInterface))
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (item is string)
            {
                foreach (PmKLineInterface temp in this)
                {
                    // A string is matched against either Name or SerialNumber, and the comparison
                    // is case-sensitive.
                    if (temp.Name.Equals(item.ToString()) || temp.SerialNumber.Equals(item.ToString()))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
                throw new ArgumentException();
        }       

        /// <summary>
        /// Returns PmKLineInterface object from the given index.
        /// </summary>
        /// <param name="Index">Accepts integer or string. If integer given it treats the input as index of the object.If string given index with the above property value of the object is found
        /// </param>
        /// <returns>Object of type PmKLineInterface </returns>
        public PmKLineInterface Item(object index)
        {
            ThrowIfInvalid();
            if (index is string)
            {
                string temp = index.ToString();
                foreach (PmKLineInterface kLineInterfaces in this)
                {
                    // The first interface whose name or serial number matches is returned. An
                    // unmatched string falls through to ArgumentException.
                    if (kLineInterfaces.Name.Equals(temp) || kLineInterfaces.SerialNumber.Equals(temp))
                    {
                        return kLineInterfaces;
                    }
                }
            }
            else
            {
                int tempIndex;
                try
                {
                    // Any type convertible to int is accepted, such as a COM short or a double. An
                    // out-of-range index throws ArgumentOutOfRangeException from the list, not
                    // ArgumentException.
                    tempIndex = (int)Convert.ChangeType(index, typeof(int));
                    return base[tempIndex];
                }
                catch (InvalidCastException)
                {
                    throw new ArgumentException();
                }
            }
            throw new ArgumentException();
        }
        #endregion

    }
}
