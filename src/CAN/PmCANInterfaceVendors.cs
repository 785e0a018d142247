using System.Collections;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Types.Automation;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using System;

namespace torneTec.PlatformObjects.CAN
{
	/// <summary>
	/// Class implementing <see cref="IPmCANInterfaceVendors"/>.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmCANInterfaceVendors))]
	public class PmCANInterfaceVendors : IPmCANInterfaceVendors
	{
		#region IPmCANInterfaceVendors Members Overwritten by _STA
		int IPmCANInterfaceVendors.Count
		{
			get
			{
				if (m_STAInvoker.InvokeRequired)
				{
					// The delegate is bound to the explicit interface member by its full name, so
					// renaming the interface or its namespace only fails at runtime. Running it on
					// the STA thread re-enters this getter, where InvokeRequired is false.
					STAInvoker.STACallWrapper<int> call = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceVendors.get_Count");
					return m_STAInvoker.Call<int>(call);
				}
				else
				{
					// The automation flag stays set for the whole public call, and the using block
					// clears it even if the call throws.
					using (new AutomationFlag(true))
					{
						return Count;
					}
				}
			}
		}
		System.Collections.IEnumerator IPmCANInterfaceVendors.GetEnumerator()
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<System.Collections.IEnumerator> call = (STAInvoker.STACallWrapper<System.Collections.IEnumerator>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<System.Collections.IEnumerator>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceVendors.GetEnumerator");
				return m_STAInvoker.Call<System.Collections.IEnumerator>(call);
			}
			else
			{
				using (new AutomationFlag(true))
				{
					return GetEnumerator();
				}
			}
		}
		bool IPmCANInterfaceVendors.Contains(string Vendor)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<bool, string> call = (STAInvoker.STACallWrapper<bool, string>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool, string>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceVendors.Contains");
				return m_STAInvoker.Call<bool, string>(call, Vendor);
			}
			else
			{
				using (new AutomationFlag(true))
				{
					return Contains(Vendor);
				}
			}
		}
		IPmCANInterfaceVendor IPmCANInterfaceVendors.Item(object Index)
		{
			if (m_STAInvoker.InvokeRequired)
			{
				STAInvoker.STACallWrapper<IPmCANInterfaceVendor, object> call = (STAInvoker.STACallWrapper<IPmCANInterfaceVendor, object>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<IPmCANInterfaceVendor, object>), this, "torneTec.PlatformManagement.Automation.IPmCANInterfaceVendors.Item");
				return m_STAInvoker.Call<IPmCANInterfaceVendor, object>(call, Index);
			}
			else
			{
				using (new AutomationFlag(true))
				{
					return Item(Index);
				}
			}
		}

		#region Variables
		private STAInvoker m_STAInvoker = new STAInvoker();
		#endregion
		#endregion 
		/// <summary>
		/// Constructor for the class <see cref="PmCANInterfaceVendors"/>.
		/// </summary>
		public PmCANInterfaceVendors()
		{
			m_VendorCollection = new System.Collections.Generic.List<PmCANInterfaceVendor>();
		}

		/// <summary>
		/// Adds a <see cref="PmCANInterfaceVendor"/>.
		/// </summary>
		public void AddVendor(PmCANInterfaceVendor Vendor)
		{
			m_VendorCollection.Add(Vendor);
		}
		
		/// <summary>
		/// Inserts a vendor.
		/// </summary>
		/// <param name="Vendor">Input. The vendor.</param>
		/// <param name="Index">Input. The insert index.</param>
		public void InsertVendor(PmCANInterfaceVendor Vendor, int Index)
		{
			// An index that is negative or not below Count appends the vendor rather than failing.
			// Index == Count appends too, which gives the same result as an insert there.
			if(0 <= Index && m_VendorCollection.Count > Index)
			{
				m_VendorCollection.Insert(Index,Vendor);
			}
			else
			{
				AddVendor(Vendor);
			}
		}

		/// <summary>
		/// Identifies index by vendor name.
		/// </summary>
		/// <param name="VendorName">Input. The vendor name.</param>
		/// <param name="Index">Output. The index.</param>
		/// <returns>True, if successful; otherwise false.</returns>
		private bool GetIndexByName(string VendorName, ref int Index)
		{
			//Initialization
			string sInput = VendorName.Trim().ToLower();
			string sVendorName = "";
			bool bFound = false;
			Index = -1;

			//loop over all CAN interface vendors
			for(int i=0; i < m_VendorCollection.Count; i++)
			{
				// Only the input is trimmed; stored names are compared untrimmed. The comparison
				// lowercases with the current culture.
				sVendorName = m_VendorCollection[i].Name.ToLower();

				//check the name (exact or parts of the name, e.g. "Vector Informatik GmbH")
				if (sInput == sVendorName || sVendorName.StartsWith(sInput + " "))
				{
					bFound = true;
					Index = i;
					break;
				}
			}

			return bFound;
		}

		/// <summary>
		/// Returns a specific vendor.
		/// </summary>
		/// <param name="VendorName">Input. The name of the vendor.</param>
		/// <returns>The found vendor.</returns>
		public PmCANInterfaceVendor GetVendor(string VendorName)
		{
			//Initialization
			bool bValue = false;
			int iIndex = 0;
	
			// The initial value of iIndex is never used, because GetIndexByName always overwrites
			// it.
			bValue = GetIndexByName(VendorName, ref iIndex);
			if(bValue == true)
			{
				return m_VendorCollection[iIndex];
			}
            return null;	
		}

		/// <summary>
		/// Deletes a vendor.
		/// </summary>
		/// <param name="VendorName">Input. The vendor name.</param>
		public void DeleteVendor(string VendorName)
		{
			//Initialization
			bool bFlag = false;
			int iIndex = 0;

			//get Index by name
			bFlag = GetIndexByName(VendorName, ref iIndex);

			//remove Vendor, if found
			if (bFlag)
			{
				// Only the first matching vendor is removed. An unknown name is silently ignored.
				m_VendorCollection.RemoveAt(iIndex);
			}
		}

		/// <summary>
		/// Gets the number of vendors.
		/// </summary>
		public int Count
		{get{return m_VendorCollection.Count;}}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection of vendors.
		/// </summary>
		/// <returns>An enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
				// The enumerator is built on the live list, so adding or removing vendors while it
				// is in use affects the iteration.
				return new GenericEnumeratorWrapper(m_VendorCollection.GetEnumerator());
		}

		/// <summary>
		/// Checks whether the list contains a certain vendor or not.
		/// </summary>
		/// <param name="VendorName">Input. The name of the vendor.</param>
		/// <returns>True, if "Vendor" is in the list, otherwise false.</returns>
		public bool Contains(string VendorName)
		{
			//Initialization
			bool bValue = false;
			int iIndex = 0;
				
			//get Index by name
			bValue = GetIndexByName(VendorName, ref iIndex);

			return bValue;
		}

		/// <summary>
		/// Returns the specified item.
		/// </summary>
		/// <param name="Index">Input.
		/// Either the index of the item (ranging from 0 to Count-1). Or the name of the vendor.
		/// </param>
		/// <returns>The specified item.</returns>
		public PmCANInterfaceVendor Item(object Index)
		{
			//Initialization
			string sVendorName = String.Empty;
			bool bValue = false;
			int iIndex = 0;

			// is Index a string?
			if (TypeCode.String == Convert.GetTypeCode(Index))
			{
				sVendorName = (string)Index;

				//get index by name
				bValue = GetIndexByName(sVendorName, ref iIndex);

				//check, if vendor name was found
				if (bValue == true)
				{
					return m_VendorCollection[iIndex];
				}
				// An unknown name is reported as ArgumentException, not as a null result as
				// GetVendor returns.
				throw new ArgumentException();
			}

			// handle all other types
			int convertIndex = 0;

			try
			{
				// Non-string values go through Convert, so a double 2.7 becomes index 3. A null
				// Index gives InvalidCastException, which is mapped to ArgumentException below.
				convertIndex = (int)Convert.ChangeType(Index, typeof(int));
			}
			catch (InvalidCastException)
			{
				throw new ArgumentException();
			}

			//now check if the index is valid
			if (0 <= convertIndex && m_VendorCollection.Count > convertIndex)
			{
				return m_VendorCollection[convertIndex];
			}
			else
			{
				throw new ArgumentException();
			}
		}
    
		#region Variables

		//General
		private System.Collections.Generic.List<PmCANInterfaceVendor> m_VendorCollection;

		#endregion
	}
}
