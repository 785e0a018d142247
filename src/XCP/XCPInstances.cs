/*
 * Holds an ordered list of XCPInstance objects keyed by their transport layer name;
 * XCPInstanceSelection keeps the list in step with the platform. Name lookups scan the list
 * linearly with exact, case-sensitive comparison and take the first match. COM interface members
 * move to the STA thread when required and then forward to the public members; Item accepts either
 * a name or a numeric index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.Types.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformObjects.XCP
{
	/// <summary>
	/// Encapsulates access to several XCP Instances 
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmXCPInstances))]
	public class XCPInstances : IPmXCPInstances
	{
		#region Constructor

        /// <summary>
        /// default ctor
        /// </summary>
		public XCPInstances()
		{
            this.instances = new List<XCPInstance>();
		}
		#endregion

        #region Explicit interface implementation (XAPI)
        int IPmXCPInstances.Count
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate re-enters this getter by its explicit-interface name on the STA
                    // thread, where the direct path is then taken.
                    STAInvoker.STACallWrapper<int> wrapper = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<int>), this,
                        "torneTec.PlatformManagement.Automation.IPmXCPInstances.get_Count");
                    return m_STAInvoker.Call<int>(wrapper);
                }
                using (new AutomationFlag(true))
                {
                    return Count;
                }
            }
        }

        IEnumerator IPmXCPInstances.GetEnumerator()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IEnumerator> wrapper = (STAInvoker.STACallWrapper<IEnumerator>)Delegate.CreateDelegate(
                    typeof(STAInvoker.STACallWrapper<IEnumerator>), this,
                    "torneTec.PlatformManagement.Automation.IPmXCPInstances.GetEnumerator");
                return m_STAInvoker.Call<IEnumerator>(wrapper);
            }
            using (new AutomationFlag(true))
            {
                return GetEnumerator();
            }
        }

        bool IPmXCPInstances.Contains(string itemIdentifier)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // Two-type wrapper: the second type argument carries itemIdentifier across to the
                // STA thread.
                STAInvoker.STACallWrapper<bool, string> wrapper = (STAInvoker.STACallWrapper<bool, string>)Delegate.CreateDelegate(
                    typeof(STAInvoker.STACallWrapper<bool, string>), this,
                    "torneTec.PlatformManagement.Automation.IPmXCPInstances.Contains");
                return m_STAInvoker.Call<bool, string>(wrapper, itemIdentifier);
            }
            using (new AutomationFlag(true))
            {
                return Contains(itemIdentifier);
            }
        }

        IPmXCPInstance IPmXCPInstances.Item(object itemIdentifier)
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<IPmXCPInstance, object> wrapper = (STAInvoker.STACallWrapper<IPmXCPInstance, object>)Delegate.CreateDelegate(
                    typeof(STAInvoker.STACallWrapper<IPmXCPInstance, object>), this,
                    "torneTec.PlatformManagement.Automation.IPmXCPInstances.Item");
                return m_STAInvoker.Call<IPmXCPInstance, object>(wrapper, itemIdentifier);
            }
            using (new AutomationFlag(true))
            {
                return Item(itemIdentifier);
            }
        }
        #endregion

		#region Methods

        /// <summary>
        /// Add an instance
        /// </summary>
        public void AddInstance(XCPInstance instance)
        {
            // Nothing checks for duplicates here; XCPInstanceSelection calls Contains before it
            // adds.
            this.instances.Add(instance);
        }
        
        /// <summary>
        /// Insert an instance
        /// </summary>
        public void InsertInstance(XCPInstance instance, int index)
        {
            // An out-of-range index appends instead of throwing. For example, with Count 3 an
            // index of 3, 5 or -1 puts the item at position 3, and on an empty list even index 0
            // appends.
            if (0 <= index && instances.Count > index)
            {
                instances.Insert(index, instance);
            }
            else
            {
                AddInstance(instance);
            }
        }

        /// <summary>
        /// Get the index of an instance
        /// </summary>
        private bool GetIndex(string transportLayerInstance, ref int index)
        {
            // Exact ordinal comparison, first match wins; index is left unchanged when nothing
            // matches, and the return value tells the two cases apart.
            for (int i = 0; i < instances.Count; i++)
            {
                if (transportLayerInstance == instances[i].TransportLayerInstance)
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a specific XCP instance using its transport layer instance name as the Key
        /// </summary>
        public XCPInstance GetInstance(string transportLayerInstance)
        {
            int index = 0;
            if (GetIndex(transportLayerInstance, ref index))
            {
                return instances[index];
            }
            // Returns null when the name is absent; callers such as SelectedInstance and the
            // property-grid setter check for it.
            return null;
        }

        /// <summary>
        /// delete an instance if it exists
        /// </summary>
        public void DeleteInstance(string transportLayerInstance)
        {
            int index = 0;
            if (GetIndex(transportLayerInstance, ref index))
            {
                // Removes only the first match; an absent name does nothing.
                instances.RemoveAt(index);
            }
        }

        /// <summary>
        /// Gets an enumerator of the XCP instances.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Wraps the List enumerator, so it walks the live list in its current order.
            return new GenericEnumeratorWrapper(instances.GetEnumerator());
        }        

		#endregion
		#region Properties

		/// <summary>
		/// Get the number of XCP instances. 
		/// </summary>
		public int Count
		{
			get { return instances.Count; }
		}

        /// <summary>
        /// Check if any instance is contained
        /// </summary>
        public bool Contains(string transportLayerInstanceName)
        {
            int index = 0;
            return GetIndex(transportLayerInstanceName, ref index);
        }

        /// <summary>
        /// Gets a specific XCP instance interface using index or name as the Key
        /// </summary>
        public IPmXCPInstance Item(object itemIdentifier)
		{          
			// A string is always treated as a name, even if it looks like a number, so "1" looks
			// up an instance named "1" rather than index 1.
			if (TypeCode.String == Convert.GetTypeCode(itemIdentifier))
			{
				string instanceName = (string)itemIdentifier;
                int index = 0;
				if (GetIndex(instanceName, ref index))
				{
					return instances[index];
				}
                else
                {
                  throw new ArgumentException();
                }
			}

            int i = 0;
            try
            {
                // Other values are converted to int. A null identifier raises
                // InvalidCastException, which becomes ArgumentException. A double such as 1.6
                // rounds to 2. A value outside the int range raises OverflowException, which is
                // not caught and propagates.
                i = (int)Convert.ChangeType(itemIdentifier, typeof(int));
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException();
            }

            
            // Valid indexes run from 0 to Count - 1; for example, with 2 instances an index of 2
            // throws ArgumentException.
            if (i >= 0 && i < instances.Count)
            {
                 return instances[i];
            }
            else
            {
                throw new ArgumentException();
            }


		}
		#endregion





		#region Members
        /// <summary>
        /// Insertion order is kept; XCPInstanceSelection appends new names at the end.
        /// </summary>
        private List<XCPInstance> instances;
        private STAInvoker m_STAInvoker = new STAInvoker();
		#endregion

	}
}
