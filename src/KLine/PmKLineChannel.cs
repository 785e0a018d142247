using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.ManagedResources;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.KLine
{
	/// <summary>
	///  PlatformObjects implementation of IPmKLineChannel
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmKLineChannel))]
	public class PmKLineChannel: IPmKLineChannel
	{
		#region fields
		/// <summary>
		/// channel controller index of this channel
		/// </summary>
		private Int32 controllerIndex;
		/// <summary>
		/// parent IPmKLineInterface
		/// </summary>
		private PmKLineInterface klineInterface;
		/// <summary>
		/// interfaceSelection object to which this channel belongs
		/// </summary>
		private PmKLineInterfaceSelection interfaceSelection;
		/// <summary>
		/// specifies the channel, the interface, or the controller is valid(not removed by user)
		/// </summary>
		private Boolean valid;
		#endregion

		#region SingleThreaded automation
		private STAInvoker m_STAInvoker = new STAInvoker();

		#region Automation properties
		IPmKLineInterface IPmKLineChannel.Interface
		{
			get
			{
				if (m_STAInvoker.InvokeRequired)
				{
					// Invoke the automation on the STA thread sychronously
					STAInvoker.STACallWrapper<IPmKLineInterface> d =
						new STAInvoker.STACallWrapper<IPmKLineInterface>(() => ((IPmKLineChannel)this).Interface);
					// Call blocks until the lambda has run on the STA thread, where InvokeRequired
					// is false, so the recursion ends after one hop and then takes the
					// AutomationFlag branch.
					return m_STAInvoker.Call(d);
				}
				else
					using (new AutomationFlag(true))
						return this.Interface;
			}
		}

		int IPmKLineChannel.ControllerIndex
		{
			get
			{
				if (m_STAInvoker.InvokeRequired)
				{
					// Invoke the automation on the STA thread sychronously
					STAInvoker.STACallWrapper<int> d =
						new STAInvoker.STACallWrapper<int>(() => ((IPmKLineChannel)this).ControllerIndex);
					return m_STAInvoker.Call(d);
				}
				else
					using (new AutomationFlag(true))
						return this.ControllerIndex;
			}
		}
		#endregion

		#region Automation methods
		void IPmKLineChannel.Select()
		{
			if (m_STAInvoker.InvokeRequired)
			{
				// Invoke the automation on the STA thread sychronously
				STAInvoker.STACallWrapperVoid d = new STAInvoker.STACallWrapperVoid(((IPmKLineChannel)this).Select);
				m_STAInvoker.Call(d);
			}
			else
				using (new AutomationFlag(true))
				{
					// Setting the configuration lock in the AppDomain is read here: a two-element
					// array whose first item is false refuses the selection with the string in the
					// second item as the message. Any other shape or a missing entry lets the call
					// proceed.
					object[] configurationAllowed =
					System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
					if ((configurationAllowed != null) && (configurationAllowed.Length == 2) &&
						(configurationAllowed[0] is Boolean) && !(Boolean)configurationAllowed[0] &&
						(configurationAllowed[1] is String))
					{
						throw new InvalidOperationException((String)configurationAllowed[1]);
					}
					this.Select();
				}
			}
		#endregion 
		#endregion
	
		#region construction
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="interfaceSelection">The interface selection that owns the new channel.</param>
		/// <param name="index">The controller index of this channel.</param>
		/// <param name="owner">Indicates parent KLine Interface</param>
		internal PmKLineChannel(PmKLineInterfaceSelection interfaceSelection, Int32 index, PmKLineInterface owner)
		{
			this.interfaceSelection = interfaceSelection;
			this.controllerIndex = index;
			this.klineInterface = owner;
			// A new channel starts valid; the owner sets Valid to false when the user removes it.
			valid = true;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Gets/sets a value indicating whether this channel is valid.
		/// </summary>
		internal Boolean Valid
		{
			get { return this.valid; }
			set { this.valid = value; }
		}
		
		private void ThrowIfInvalid()
		{
			if ((this.valid == false) && (AutomationFlag.IsAutomated == true))
			{
				// Removal is only reported while an automation call is in progress; internal
				// callers outside an AutomationFlag scope still get the stored values after the
				// channel was removed.
				throw new COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Compares this channel with the passed object.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>True if this channel equals that to which the passed object refers; otherwise False.</returns>
		public override Boolean Equals(Object obj)
		{
			if (obj is PmKLineChannel)
			{
				PmKLineChannel channel = (PmKLineChannel)obj;
				// Two channels are equal when they share the controller index and the owning
				// interface, so a PmKLineSelectedChannel that wraps the same channel also compares
				// equal.
				return ((channel.ControllerIndex == this.controllerIndex) &&
						 channel.Interface.Equals(this.klineInterface));
			}
			else if(obj is PmKLineSelectedChannel)
			{
				PmKLineSelectedChannel selectedChannel = (PmKLineSelectedChannel)obj;
				if (selectedChannel.Channel != null)
				{
					return ((selectedChannel.Channel.ControllerIndex == this.controllerIndex) &&
						selectedChannel.Channel.Interface.Equals(this.klineInterface));
				}
				return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Returns the hash code for this channel.
		/// </summary>
		/// <returns>Hash code for this channel.</returns>
		public override int GetHashCode()
		{
			// The hash stays reference based, so equal channels that are different instances may
			// hash differently; hashed collections will not match them by value.
			return base.GetHashCode();
		}
		#endregion
	
		#region properties
		/// <summary>
		/// Gets the index of this channel.
		/// </summary>
		public Int32 ControllerIndex
		{
			get { this.ThrowIfInvalid(); return this.controllerIndex; }
		}

		/// <summary>
		/// Gets the interface to which this channel belongs.
		/// </summary>
		public PmKLineInterface Interface
		{
			get { ThrowIfInvalid(); return this.klineInterface; }
		}

		#endregion

		/// <summary>
		/// Selects this channel for a unique assignment.
		/// </summary>
		public void Select()
		{
			// The disconnect check on the selection runs before the channel's own validity check,
			// so a disconnected selection is reported first.
			interfaceSelection.CheckDisconnected();
			ThrowIfInvalid();
			KLineSelectedChannelIdentity m_selectedChannel;
			KLineSelectedChannelIdentity.InitData(out m_selectedChannel);
			KLineChannelIdentity selectedChannelIdentity = new KLineChannelIdentity();
			// The properties are read through ThrowIfInvalid, so a removal that happens during automation
			// throws before anything is written.
			selectedChannelIdentity.ChannelIndex = this.ControllerIndex;
			selectedChannelIdentity.InterfaceName = this.Interface.Name;
			selectedChannelIdentity.InterfaceSerialNumber = this.Interface.SerialNumber;
			selectedChannelIdentity.VendorName = this.Interface.Vendor.Name;
			// Clearing AutomaticAssignment makes this exact channel the fixed choice instead of
			// leaving the pick to automatic assignment.
			m_selectedChannel.AutomaticAssignment = false;
			m_selectedChannel.Channel = selectedChannelIdentity;

			// The identity is written only after all fields are filled, so a failure above leaves
			// the previous selection unchanged.
			interfaceSelection.WriteSelectedChannel(m_selectedChannel);
		}
	}
}
