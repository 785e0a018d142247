using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.ManagedResources;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.KLine
{
	/// <summary>
	/// The selected K-Line channel of a <see cref="PmKLineInterfaceSelection"/>: the available channel
	/// that the selection identity names, or none when the identity names no available channel.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmKLineSelectedChannel))]
	public class PmKLineSelectedChannel : IPmKLineSelectedChannel
	{
		#region fields
		private PmKLineInterfaceSelection interfaceSelection;
		private PmKLineChannel channel;
		private Boolean selectedChannelActive;
		private Boolean valid;
		#endregion

		internal PmKLineSelectedChannel(PmKLineInterfaceSelection interfaceSelection)
		{
			this.interfaceSelection = interfaceSelection;
			this.valid = true;
		}

		private void ThrowIfInvalid()
		{
			if ((this.valid == false) && (AutomationFlag.IsAutomated == true))
			{
				throw new COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
			}
		}

		/// <summary>
		/// Takes the available channel with the vendor, interface, serial number and index of the identity.
		/// </summary>
		public void Update(KLineSelectedChannelIdentity selection)
		{
			this.channel = null;
			KLineChannelIdentity identity = selection.Channel;
			foreach (PmKLineChannel available in this.interfaceSelection.AvailableChannels)
			{
				if (available.ControllerIndex == identity.ChannelIndex && available.Interface.Name == identity.InterfaceName
					&& available.Interface.SerialNumber == identity.InterfaceSerialNumber && available.Interface.Vendor.Name == identity.VendorName)
				{
					this.channel = available;
				}
			}
		}

		/// <summary>
		/// Gets the selected channel, null when no available channel is selected.
		/// </summary>
		public PmKLineChannel Channel
		{
			get { ThrowIfInvalid(); return this.channel; }
		}

		/// <summary>
		/// Gets or sets whether the selected channel is in use.
		/// </summary>
		public Boolean SelectedChannelActive
		{
			get { ThrowIfInvalid(); return this.selectedChannelActive; }
			set { this.selectedChannelActive = value; }
		}

		internal Boolean Valid
		{
			get { return this.valid; }
			set { this.valid = value; }
		}
	}
}
