using torneTec.PlatformManagement.Automation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// Collection class, which contains all K-Line channels at a platform
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComDefaultInterface(typeof(IPmKLineChannels))]
    [ComVisible(true)]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class PmKLineChannels : List<PmKLineChannel>, IPmKLineChannels
    {
        private bool valid;
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();  // for COM interfaces

        /// <summary>
        /// Standard constructor
        /// </summary>
        internal PmKLineChannels()
        {
            valid = true;
        }

        /// <summary>
        /// Gets set validity flag of the collection. Due to the refresh of the
        /// platform's hardware data all device objects will be invalid
        /// </summary>
        internal bool Valid
        {
            get
            {
                return this.valid;
            }
            set
            {
                // Set validity of the platform object itself
                valid = true;
                // All K-Line channels will be invalid or valid
                for (int i = 0; i < Count; i++)
                    this[i].Valid = value;
                // Set validity of current platform object again
                valid = value;  // there is the chance that the collection contains no element!
            }
        }

        /// <summary>
        /// Determines if the device platform object is valid. If the validity flag is false
        /// the K-Line collection is not valid anymore - probably there was a RefreshDevices()
        /// </summary>
        private void ThrowIfInvalid()
        {
            if (!this.valid)
            {
                // An invalid collection only throws for automation callers. Direct .NET callers go
                // on and use the stale data.
                if (torneTec.Common.Automation.AutomationFlag.IsAutomated)
                    throw new System.Runtime.InteropServices.COMException(torneTec.Common.ManagedResources.Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
            }
        }

        /// <summary>
        /// Gets an enumerator that iterates through the collection
        /// </summary>
        /// <returns>Enumerator to iterate through the collection</returns>
        public new IEnumerator GetEnumerator()
        {
            ThrowIfInvalid();
            // Wraps the list enumerator for COM clients. Validity is checked once here and not
            // again while enumerating.
            return new torneTec.Common.Types.Automation.GenericEnumeratorWrapper(base.GetEnumerator());
        }

        /// <summary>
        /// Searches for a K-Line channel object in the collection by its controller index
        /// </summary>
        /// <param name="item">controller index</param>
        /// <returns>True, if an object with given controller index was found</returns>
        public bool Contains(object item)
        {
            ThrowIfInvalid();
            // Only a boxed int is accepted. Other numeric types such as short or double throw
            // ArgumentOutOfRangeException without any conversion.
            if (item is int)
            {
                foreach (PmKLineChannel channel in this)
                {
                    if (channel.ControllerIndex == (int)item)
                        return true;
                }
                return false;
            }
            else throw new ArgumentOutOfRangeException();
        }

        public PmKLineChannel ItemByControllerIndex(object index)
        {
            ThrowIfInvalid();
            try
            {
                // Convert.ChangeType accepts any IConvertible, so 2.0 or "2" become 2. A
                // non-numeric string raises FormatException, which is not caught here and is not
                // turned into ArgumentException.
                int i = (int)Convert.ChangeType(index, typeof(int));
                foreach (PmKLineChannel channel in this)
                {
                    if (channel.ControllerIndex == i)
                        return channel;
                }
                // Unknown controller index throws ArgumentOutOfRangeException, while a value that
                // cannot be cast at all throws ArgumentException.
                throw new ArgumentOutOfRangeException();
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }
        }

        public PmKLineChannel Item(object index)
        {
            ThrowIfInvalid();
            try
            {
                int i = (int)Convert.ChangeType(index, typeof(int));
                // A negative index or one not below Count makes the list indexer throw
                // ArgumentOutOfRangeException.
                return base[i];
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }
        }


        #region IPmKLineChannels Members  // for COM interfaces

        int IPmKLineChannels.Count
        {
            get
            {
                // A call that arrives off the STA thread is handed to the invoker. The invoker
                // calls this same explicit member again through a delegate bound by its full
                // interface name, so the name string must match the interface.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> wrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmKLineChannels.get_Count");
                    return m_STAInvoker.Call<int>(wrapper);
                }
                // The flag marks the call as automated for its duration, so that ThrowIfInvalid throws
                // for an invalidated collection.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return Count;
                }
            }
        }

        IEnumerator IPmKLineChannels.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                torneTec.Common.Automation.STAInvoker.STACallWrapper<IEnumerator> wrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<IEnumerator>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<IEnumerator>), this, "torneTec.PlatformManagement.Automation.IPmKLineChannels.GetEnumerator");
                return m_STAInvoker.Call<IEnumerator>(wrapper);
            }
            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                return GetEnumerator();
            }
        }

        IPmKLineChannel IPmKLineChannels.Item(object Index)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                torneTec.Common.Automation.STAInvoker.STACallWrapper<IPmKLineChannel, object> wrapper = (torneTec.Common.Automation.STAInvoker.STACallWrapper<IPmKLineChannel, object>)Delegate.CreateDelegate(typeof(torneTec.Common.Automation.STAInvoker.STACallWrapper<IPmKLineChannel, object>), this, "torneTec.PlatformManagement.Automation.IPmKLineChannels.Item");
                return m_STAInvoker.Call<IPmKLineChannel, object>(wrapper, Index);
            }
            // The COM path uses the same lookup as .NET callers, but runs it inside the automation
            // scope.
            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                return Item(Index);
            }
        }
        #endregion
    }
}
