/*
 * Represents one K-Line interface vendor as a COM-visible automation object holding a name and a
 * collection of that vendor's interfaces. Automation clients use the explicit interface getters,
 * which move the call to the STA invoker's thread when needed and then read the public getters
 * under an automation flag. Internal code fills the collection with AddInterface and
 * RemoveInterface and invalidates the vendor through Valid, after which automated reads throw a
 * COMException carrying the disconnected HRESULT. Equality and hashing use the vendor name only.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.CodeDom.Compiler;
using Automation = torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects.KLine
{
/// <summary>
/// A class to handle  KLine interface vendors.
/// </summary>
[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
[ClassInterface(ClassInterfaceType.AutoDispatch)]
[ComVisible(true)]
[ComDefaultInterface(typeof(Automation.IPmKLineInterfaceVendor))]
public class PmKLineInterfaceVendor : Automation.IPmKLineInterfaceVendor
{ 
	/// <summary>
	/// helper var to avoid main thread deadlock
	/// </summary>
	private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
	
	private PmKLineInterfaces availableInterfaces;
	private string name;
	private PmKLineInterfaceSelection interfaceSelection;
	/// <summary>
	/// Starts true; once it is cleared through Valid, automated reads of Name and
	/// AvailableInterfaces fail.
	/// </summary>
	private bool valid; 

	internal PmKLineInterfaceVendor(PmKLineInterfaceSelection interfaceSelection, string name)
	{
		this.interfaceSelection = interfaceSelection;
		this.name = name;
		this.availableInterfaces = new PmKLineInterfaces();
		this.valid = true;
	}
	#region IPmKLineInterfaceVendor

	string Automation.IPmKLineInterfaceVendor.Name
	{ 
		get
		{
			// On the wrong thread, the same explicit getter is handed to m_STAInvoker to run
			// again, and its result is returned unchanged.
			if (m_STAInvoker.InvokeRequired)
			{
				torneTec.Common.Automation.STAInvoker.STACallWrapper<string> CreatedDelegateRB = () => ((Automation.IPmKLineInterfaceVendor)this).Name;
				return m_STAInvoker.Call(CreatedDelegateRB);
			}
				
			// The automation flag marks this call as coming from a client, so ThrowIfInvalid throws on an
			// invalidated vendor instead of returning stale data.
			using (new torneTec.Common.Automation.AutomationFlag(true))
			{
				return Name;
			}
		}
	}

	Automation.IPmKLineInterfaces Automation.IPmKLineInterfaceVendor.AvailableInterfaces
	{ 
		get
		{
			if (m_STAInvoker.InvokeRequired)
			{
				torneTec.Common.Automation.STAInvoker.STACallWrapper<Automation.IPmKLineInterfaces> CreatedDelegateRB = () => ((Automation.IPmKLineInterfaceVendor)this).AvailableInterfaces;
				return m_STAInvoker.Call(CreatedDelegateRB);
			}
				
			using (new torneTec.Common.Automation.AutomationFlag(true))
			{
				return AvailableInterfaces;
			}
		}
	}
	#endregion
	#region internal methods

	internal bool Valid
	{
		get
		{ 
			return this.valid;
		}
		set
		{ 
			// The flag is pushed to the collection as well, so setting true also revalidates the
			// collection.
			this.availableInterfaces.Valid = value;
			this.valid = value;
		}
	}

	private void ThrowIfInvalid()
	{ 
		// Both conditions must hold, so internal code running without the automation flag can
		// still read an invalidated vendor.
		if (!this.valid && torneTec.Common.Automation.AutomationFlag.IsAutomated)
		{ 
			throw new COMException(torneTec.Common.ManagedResources.Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
		}
	}

	/// <summary>
	/// Nothing checks for duplicates, so adding the same serial number twice gives two entries;
	/// each new interface keeps references to this vendor and the selection.
	/// </summary>
	internal PmKLineInterface AddInterface(string name, string serialNumber)
	{ 
		PmKLineInterface klineInterface = new PmKLineInterface(this.interfaceSelection, name, serialNumber, this);
		this.availableInterfaces.Add(klineInterface);
		return klineInterface;
	}

	internal void RemoveInterface(string serialNumber)
			{ 
		// Only the first interface with a matching serial number is removed, and no match leaves
		// the collection unchanged.
		for (int i = 0; i < availableInterfaces.Count; i++)
		{ 
			if (this.availableInterfaces[i].SerialNumber.Equals(serialNumber))
			{ 
				this.availableInterfaces.RemoveAt(i);
				return;
			}
		}
	}
	
	internal void RemoveInterface(PmKLineInterface klineInterface)
	{ 
		for (int i = 0; i < availableInterfaces.Count; i++)
		{ 
			if (this.availableInterfaces[i].Equals(klineInterface))
			{ 
				this.availableInterfaces.RemoveAt(i);
				return;
			}
		}
	}
	
	public override bool Equals(object obj)
	{ 
		// Null or any other type compares unequal; vendors with equal names are equal, which
		// matches GetHashCode.
		if (!(obj is PmKLineInterfaceVendor))
		{ 
			return false;
		}
		// Reads the other object's public Name, which runs ThrowIfInvalid on it.
		return this.name.Equals(((PmKLineInterfaceVendor)obj).Name);
	}

	public override int GetHashCode()
	{ 
		return this.name.GetHashCode();
	}
	#endregion

	/// <summary>
	/// Returns a list of all K-Line interfaces the vendor supports.
	/// </summary>
	public PmKLineInterfaces AvailableInterfaces
	{ 
		get
		{ 
			ThrowIfInvalid();
			return this.availableInterfaces;
		}
	}

	/// <summary>
	/// gets vendor name of the interface that is used
	/// </summary>
	public string Name
	{ 
		get
		{ 
			ThrowIfInvalid();
			return this.name;
		}
	}
}
}
