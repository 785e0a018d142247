/*
 * Keeps an ordered list of CAN channel objects and exposes it both to in-process code and to COM
 * automation. A channel is found either by its list position or by its ControllerIndex, which a
 * private linear search maps to a position. Each explicit interface member first asks the shared
 * STA invoker whether the call must be marshaled; if so, it sends the call through a delegate that
 * re-enters the same member. Otherwise it runs the matching public member inside an AutomationFlag
 * scope. Callers that hold the class type reach the public members directly and skip both the
 * marshaling and the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace torneTec.PlatformObjects.CAN
{
	/// <summary>
	/// Represents the collection of CAN channels in a CAN platform.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(PlatformManagement.Automation.IPmCANChannels))]
    public class PmCANChannels : PlatformManagement.Automation.IPmCANChannels
    {

        #region Member

        /// <summary>
        /// Holds channels in insertion order. Positions shift whenever InsertChannel or
        /// DeleteChannel runs, so a position read earlier may later name a different channel.
        /// </summary>
        List<PmCANChannel> m_ChannelCollection;

        /// <summary>
        /// Shared by all the explicit interface members below to decide whether a call must be
        /// marshaled to another thread before it touches the list.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        #endregion

        #region Constructor

        /// <summary>
        /// Instances a new PmCANChannels
        /// </summary>
        public PmCANChannels()
        {
            m_ChannelCollection = new List<PmCANChannel>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a channel to the channel collection
        /// </summary>
        /// <param name="Channel">Channel to add.</param>
        public void AddChannel(PmCANChannel Channel)
        {
            m_ChannelCollection.Add(Channel);
        }

        /// <summary>
        /// Inserts the added Channel to the channel collection 
        /// </summary>
        /// <param name="Channel">Channel to insert.</param>
        /// <param name="Index">Index where to insert.</param>
        public void InsertChannel(PmCANChannel Channel, int Index)
        {
            // Only positions 0 to Count-1 insert in place; any other value appends. With three
            // channels, Index 1 makes the new channel the second one, while Index 3, -1 or 10 all
            // put it last.
            if ((0 <= Index) && (m_ChannelCollection.Count > Index))
            {
                m_ChannelCollection.Insert(Index, Channel);
            }
            else
            {
                this.AddChannel(Channel); // add channel if index is out of range
            }
        }

        /// <summary>
        /// Gets the index in channel collection
        /// </summary>
        /// <param name="ChannelIndex"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        private bool GetIndexByChannelIndex(Int32 ChannelIndex, ref Int32 Index)
        {
            bool bRetVal = false;
            // Reset first, so a miss leaves -1 in the caller's variable whatever it passed in.
            Index = -1;

            for (int i = 0; i < m_ChannelCollection.Count; i++)
            {
                // Compares against ControllerIndex, not list position, and stops at the first
                // match, so with duplicate controller indexes only the earliest channel is ever
                // found.
                if (ChannelIndex == m_ChannelCollection[i].ControllerIndex)
                {
                    bRetVal = true;
                    Index = i;
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Retrieves the PmCANChannel at the Index position
        /// </summary>
        /// <param name="ChannelIndex"></param>
        /// <returns></returns>
        public PmCANChannel GetChannel(Int32 ChannelIndex)
        {
            Boolean bChannelExists = false;
            Int32 index = 0;

            bChannelExists = GetIndexByChannelIndex(ChannelIndex, ref index);

            // A missing controller index yields null here, whereas ItemByControllerIndex throws
            // ArgumentException for the same case.
            if (bChannelExists == true)
            {
                return (PmCANChannel)m_ChannelCollection[index];
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Deletes the PmCANChannel with the passed channel index 
        /// </summary>
        /// <param name="ChannelIndex"></param>
        public void DeleteChannel(int ChannelIndex)
        {
            Boolean bChannelExists = false;
            Int32 index = 0;

            bChannelExists = GetIndexByChannelIndex(ChannelIndex, ref index);

            // Unknown controller indexes are ignored without error, and only the first channel
            // with a matching index is removed.
            if (bChannelExists == true)
            {
                m_ChannelCollection.RemoveAt(index);
            }
        }
     
        #endregion
      
        #region IPmCANChannels Member

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        public int Count
        {
            get
            {
                return m_ChannelCollection.Count;
            }
        }

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Wraps the List<T> enumerator of the live collection in the common automation
            // enumerator type.
            return new torneTec.Common.Types.Automation.GenericEnumeratorWrapper(this.m_ChannelCollection.GetEnumerator());
        }

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        public PmCANChannel Item(Object Index)
        {
            
            int Ind = 0;

            // Index is variant, so it has to be converted into an int value first.
            // If the conversion fails, we raise an exception.
            try
            {
                // Convert.ChangeType goes through IConvertible, so a non-integer numeric variant
                // is rounded to an int; for example, 1.6 selects position 2. Only
                // InvalidCastException becomes ArgumentException. A non-numeric string raises
                // FormatException and an out-of-range number raises OverflowException, and both
                // pass through unchanged.
                Ind = (int)Convert.ChangeType(Index, typeof(int));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }
        
            // Positions are zero-based. A negative position, or one equal to or above Count,
            // throws rather than returning null.
            if ((0 <= Ind) && (m_ChannelCollection.Count > Ind))
            {
                return m_ChannelCollection[Ind];
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        public PmCANChannel ItemByControllerIndex(int ChannelIndex)
        {
            bool bChannelExists = false;
			int Index = 0;
            bChannelExists = GetIndexByChannelIndex(ChannelIndex, ref Index);

            if (bChannelExists == true)
            {
                return m_ChannelCollection[Index];
            }
            else
            {
                throw new ArgumentException();
            }

        }
        int PlatformManagement.Automation.IPmCANChannels.Count
        {
            get
            {
                // When marshaling is needed, the delegate calls this same interface member again
                // through the invoker, and that call then runs the else branch on the invoker's
                // thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<System.Int32> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<System.Int32>(delegate { return ((PlatformManagement.Automation.IPmCANChannels)this).Count; });
                    return m_STAInvoker.Call<System.Int32>(sTACallWrapper);
                }
                else
                {
                    // The flag object is disposed when the using block ends, after the value has
                    // been read, and also when the call throws.
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
				        return Count;
			        }
                }
		    }
		}

		/// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        System.Collections.IEnumerator PlatformManagement.Automation.IPmCANChannels.GetEnumerator() {

            if (m_STAInvoker.InvokeRequired)
            {
                torneTec.Common.Automation.STAInvoker.STACallWrapper<System.Collections.IEnumerator> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<System.Collections.IEnumerator>(delegate { return ((PlatformManagement.Automation.IPmCANChannels)this).GetEnumerator(); });
                return m_STAInvoker.Call<System.Collections.IEnumerator>(sTACallWrapper);
            }
            else
            {
                // The flag scope ends as soon as GetEnumerator returns, before the caller starts
                // iterating.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return GetEnumerator();
			     }
            }
		}

		/// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        PlatformManagement.Automation.IPmCANChannel PlatformManagement.Automation.IPmCANChannels.Item(Object Index) {
            // Passes the variant index to the invoker as a delegate argument rather than capturing
            // it. Conversion and range errors from Item reach the automation caller as exceptions.
            if (m_STAInvoker.InvokeRequired)
            {
                torneTec.Common.Automation.STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Object> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Object>(delegate(System.Object value1) { return ((PlatformManagement.Automation.IPmCANChannels)this).Item(value1); });
                return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Object>(sTACallWrapper, Index);
            }
            else
            {
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
				    return Item(Index);
			     }
            }
		}

		/// <summary>
        /// <see cref="torneTec.PlatformManagement.Automation.IPmCANChannels"/>
        /// </summary>
        PlatformManagement.Automation.IPmCANChannel PlatformManagement.Automation.IPmCANChannels.ItemByControllerIndex(Int32 ControllerIndex) {
            // Unlike GetChannel, a missing controller index reaches the automation caller as an
            // ArgumentException, not null.
            if (m_STAInvoker.InvokeRequired)
            {
                torneTec.Common.Automation.STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Int32> sTACallWrapper = new torneTec.Common.Automation.STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Int32>(delegate(System.Int32 value1) { return ((PlatformManagement.Automation.IPmCANChannels)this).ItemByControllerIndex(value1); });
                return m_STAInvoker.Call<torneTec.PlatformManagement.Automation.IPmCANChannel, System.Int32>(sTACallWrapper, ControllerIndex);
            }
            else
            {
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
				    return ItemByControllerIndex(ControllerIndex);
			     }
            }
		}

		#endregion
    }
}
