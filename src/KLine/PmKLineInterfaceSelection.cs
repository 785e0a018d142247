using torneTec.Common.Automation;
using torneTec.Common.ManagedResources;
using torneTec.PlatformManagement.Automation;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformObjects.KLine.Resources;

namespace torneTec.PlatformObjects.KLine
{
	/// <summary>
	/// Represents a K-Line interface selection.
	/// </summary>
	/// <remarks>
	/// <example lang="BSC">
	/// The following examples show how to configure a K-Line interface selection for the platform "myplatform" via a script.
	/// <code title="Example:">
	/// 	Dim scriptExample As MyScriptEnv
	/// 
	/// 	Sub Main
	/// 		Dim myptf As PmPlatform
	/// 		Dim myinterfacesel As PmKLineInterfaceSelection
	/// 		Dim myvendors As PmKLineInterfaceVendors
	/// 		Dim myvendor As PmKLineInterfaceVendor
	/// 		Dim myinterfaces As PmKLineInterfaces
	/// 		Dim myinterface As PmKLineInterface
	/// 		Dim mychannels As PmKLineChannels
	/// 		Dim mychannel As PmKLineChannel
	///         Dim mySelectedChannel As PmKLineSelectedChannel
	/// 
	///         Set myptf = scriptExample.Application.PlatformManagement.Platforms("myplatform")	  
	///	
	///         ' Get the platform's interface selection instance
	///         Set myinterfacesel = myptf.KLineInterfaceSelection
	/// 
	///         ' Disable automatic assignment
	///         myinterfacesel.AutomaticAssignment = false
	/// 
	///         ' Get all available vendors
	///         Set myvendors = myinterfacessel.Vendors
	/// 
	///         ' Iterate over all available vendors
	///         For Each myvendor In myvendors
	/// 
	///             ' Remove first the all known interfaces of the current vendor
	///             While myvendor.AvailableInterfaces.Count > 0
	///                 myvendor.RemoveInterface myvendor.AvailableInterfaces.Item(1)
	///             Wend
	/// 
	///             ' Get all available interfaces of the current vendor
	///             Set myinterfaces = myvendor.AvailableInterfaces
	/// 
	///             ' Add a K-Line interface with serial number "1234" to the current vendor
	///             Set myinterface = myvendor.RegisterInterface("Interface A", "1234")
	/// 
	///             ' Set the user identifier to 1
	///             myinterface.UserIdentifier = "1"
	/// 
	///             ' Add a channel to the current interface
	///             Set mychannel = myinterface.RegisterChannel
	///         Next
	/// 
	///         ' Get the new selected channel
	///         Set mySelectedChannel = myinterfacesel.SelectedChannel
	///         
	///         ' Assign the new created channel as selected channel
	///         Call mySelectedChannel.Update(mychannel)
	/// 
	///         ' Write the changes to the platform
	///         Call myinterfacesel.WriteChanges
	///     End Sub
	/// </code>
	/// </example>
	/// </remarks>
	[ComDefaultInterface(typeof(IPmKLineInterfaceSelection))]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
    public class PmKLineInterfaceSelection : IPmKLineInterfaceSelection, IKLineInterfaceSelectionAccess
    {
		#region Members

	    /// <summary>
	    /// All available vendors
	    /// </summary>
	    private PmKLineInterfaceVendors vendors;

	    /// <summary>
	    /// The selected channel
	    /// </summary>
	    private PmKLineSelectedChannel selectedChannel;

	    /// <summary>
	    /// Automatic assignment attribute
	    /// </summary>
	    private bool automaticAssignment;

	    /// <summary>
	    /// K-Line platform access
	    /// </summary>
	    private IKLinePlatform klinePlatformAccess;

        /// <summary>
        /// When the object has been created by a script it will become invalid, when the script has been finished.
        /// </summary>
        private bool valid;

		#endregion

		#region Constructors and Destructor

        /// <summary>
        /// Every public COM entry point checks InvokeRequired on this invoker and re-enters itself
        /// through Call, so the real work always runs on the STA thread that owns the object.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

	    /// <summary>
	    /// Constructor
	    /// </summary>
	    /// <param name="klinePlatformAccess">K-Line platform access</param>
        internal PmKLineInterfaceSelection(IKLinePlatform klinePlatformAccess)
        {
            this.klinePlatformAccess = klinePlatformAccess;
            this.vendors = new PmKLineInterfaceVendors();
            this.selectedChannel = new PmKLineSelectedChannel(this);
            this.automaticAssignment = true;
            this.valid = true;
        }

		#endregion

        #region Private Helpers

        private void ThrowIfInvalid(){
            if ((this.valid == false) && (AutomationFlag.IsAutomated))
            {
                // 0x80010108 is the standard COM HRESULT RPC_E_DISCONNECTED, so a script holding
                // an invalidated object sees an ordinary disconnected-object error. Outside
                // automation an invalid object is still usable.
                throw new COMException(Resource.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
            }
        }

        /// <summary>
        /// Gets a vendor object with the specified name. If the vendor is not available,
        /// it will be added.
        /// </summary>
        /// <param name="vendorName">Vendor name</param>
        /// <returns>vendor object with the specified name</returns>
        private PmKLineInterfaceVendor GetVendor(string vendorName)
        {
            PmKLineInterfaceVendor vendor = null;

            // Contains only gates the search. If it reports true but no name matches exactly in
            // the loop, vendor stays null and a second vendor with that name is added below.
            if (this.vendors.Contains(vendorName))
            {
                foreach (PmKLineInterfaceVendor pmVendor in this.vendors)
                {
                    if (pmVendor.Name.Equals(vendorName))
                    {
                        vendor = pmVendor;
                        break;
                    }
                }
            }

            // On a miss the vendor is always created, so callers never get null. An empty name
            // gives a vendor named by the empty string.
            if (vendor == null)
            {
                vendor = this.AddVendor(vendorName);
            }

            return vendor;
        }

        /// <summary>
        /// Adds the specified interface with its name and serial number to the vendors available interfaces
        /// collection, but only if it is not already available.
        /// Automatically adds one K-Line channel to the newly added interface.
        /// </summary>
        /// <param name="vendor">K-Line vendor</param>
        /// <param name="interfaceName">Name of the new interface</param>
        /// <param name="serialNumber">Serial number of the new interface</param>
        /// <param name="channelIndex">Index of the reported channel</param>
        private void UpdateInterfaces(PmKLineInterfaceVendor vendor, string interfaceName, string serialNumber, int channelIndex)
        {
            PmKLineInterfaces pmIfaces = vendor.AvailableInterfaces;
            PmKLineInterface  pmIface  = null;

            foreach (PmKLineInterface iface in pmIfaces)
            {
                // An interface counts as present only when both name and serial match. The same
                // name with a different serial adds a second interface.
                if (interfaceName.Equals(iface.Name) && serialNumber.Equals(iface.SerialNumber))
                {
                    // An interface that already exists keeps its current channels and user
                    // identifier; nothing is reset.
                    return;
                }
            }

            pmIface = vendor.AddInterface(interfaceName,serialNumber);
            // New interfaces start with an empty user identifier, no flash identifier support and
            // exactly one channel, the reported one. This holds even if the platform reports
            // several channels for the same interface.
            pmIface.UserIdentifier = String.Empty;
            pmIface.FlashUserIdentifierSupported = false;
            pmIface.AddChannel(channelIndex);
        }

        /// <summary>
        /// Adds a vendor with the specified name to the available vendors
        /// </summary>
        /// <param name="name">Vendor name</param>
        /// <returns>New added vendor</returns>
        private PmKLineInterfaceVendor AddVendor(string name)
        {
            PmKLineInterfaceVendor newVendor = new PmKLineInterfaceVendor(this, name);
            this.vendors.Add(newVendor);
            return newVendor;
        }

        /// <summary>
        /// Deletes a vendor with the specified name from the available vendors
        /// </summary>
        /// <param name="name">Vendor name</param>
        private void DeleteVendor(string name)
        {
            // Only the first vendor with a matching name is removed. Removing while indexing is
            // fine here because the method returns straight after RemoveAt.
            for (int i = 0; i < this.vendors.Count; i++)
            {
                if (((PmKLineInterfaceVendor)this.vendors[i]).Name.Equals(name))
                {
                    this.vendors.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the UI selection and the automatic flag first, then writes to the platform. A
        /// failing platform write leaves the local state already changed.
        /// </summary>
        internal void WriteSelectedChannel(KLineSelectedChannelIdentity channel)
        {
            this.ThrowIfInvalid();

            // If the selected channel is updated via script
            // 1. update the member for the user interface (selectedChannel)
            // 2. check, if automatic assignment is switched on or off
            this.selectedChannel.Update(channel);
            if (!channel.AutomaticAssignment)
            {
                automaticAssignment = false;
                // A manual selection is always active. An automatic one is active only while the
                // platform is connected and attached to hardware.
                selectedChannel.SelectedChannelActive = true;
            }
            else
            {
                automaticAssignment = true;
                selectedChannel.SelectedChannelActive = (((this.klinePlatformAccess.ConnectionState == ConnectionState.Connected) && (this.klinePlatformAccess.IsPlatformConnectedToHardware)));
            }

            // If the selected channel is updated via script
            // 3. write the selection changes to XIL
            this.klinePlatformAccess.SelectedChannel = channel;
        }

        /// <summary>
        /// Throws unless the connection state is exactly Disconnected, so both Connected and any
        /// intermediate state are rejected.
        /// </summary>
        internal void CheckDisconnected()
        {
            // check state is disconnected
            if (this.klinePlatformAccess.ConnectionState != ConnectionState.Disconnected)
            {
                throw new COMException(KLineResources.EXCEPTION_DEVICE_NOT_DISCONNECTED);
            }
        }

        #endregion

		#region Properties

		/// <summary>
		/// Specifies whether automatic assignment is switched on or off.
		/// </summary>
        /// <remarks>
        /// <b>Design mode:</b> yes<br/>
        /// <b>Default value:</b> yes<br/>
        /// <b>Read only:</b> no<br/>
        /// <b>Units:</b> none<br/>
        /// <b>Value range:</b> no<br/>
        /// <b>Step size:</b> no<br/>
        /// <b>Offline supported:</b> no<br/>
        /// <br/>
        /// <b>Platform kind dependency</b><br/>
        /// Consider the following platform kind dependencies: <br/>
        /// <i>When automatic assignment is switched off, SCALEXIO and XPU hardware are handled as follows:</i><br/>
        /// If the platform is disconnected and not platform connected to XIL  the automatic assignment cannot be changed.<br/>
        /// If the platform is disconnected and platform conneccted to XIL the value is copied to the connected object and cannot be changed.<br/>
        /// If the platform is connected and the connected object belongs to the actual platform the automatic assignment cannot be switched off.<br/>
        /// If the platform is connected and the connected object belongs to a different platform the automatic assignment is ignored.<br/>
        /// If the platform is connected and no object is connected the automatic assignment is ignored.<br/>
        /// Note: This kind of behavior is bypassed with the use of the "ImportConfiguration" function.
        /// </remarks>
        /// <example lang="BSC">
        /// The example shows how to guarantee that automatic assignment is switched off.<br/>
        /// <code>
        /// Dim scriptExample As MyScriptEnv
        /// 
        /// Sub Main
        ///     Dim myptf As PmPlatform
        ///     Dim myklineinterfacesel As PmKLineInterfaceSelection
        /// 
        ///     Set myptf = scriptExample.Application.PlatformManagement.Platforms("myplatform")
        /// 
        ///     Set myinterfacesel = myptf.KLineInterfaceSelection
        /// 
        ///     myinterfacesel.AutomaticAssignment = false
        /// 
        ///     Call myinterfacesel.WriteChanges
        /// End Sub
        /// </code>
        /// </example>
		[DispId(1001)]
		[ComVisible(true)]
        public bool AutomaticAssignment
		{
			get 
			{
                this.ThrowIfInvalid();
				return this.automaticAssignment;
			}

			set 
			{
                this.ThrowIfInvalid();
                // The disconnect check runs before the automation rule, so a connected platform
                // fails here even when the value would not change.
                this.CheckDisconnected();

                // setting automatic assignment to false with platform not connected to XIL
                // is not possible
                if ((AutomationFlag.IsAutomated) && (!value))
                {
                    // From a script, switching automatic off needs at least one available channel
                    // and a currently active selection. Otherwise there is nothing to fall back
                    // on.
                    if (this.AvailableChannels.Count == 0 || (!this.selectedChannel.SelectedChannelActive))
                    {
                        throw new COMException(KLineResources.EXCEPTION_KLINE_SELECTION_AUTOMATIC_CANNOT_BE_DEACTIVATED);
                    }
                }

                // update the config model
                this.automaticAssignment = value;
               
                // update the user interface member
                this.selectedChannel.SelectedChannelActive = (!value) || ((this.klinePlatformAccess.ConnectionState == ConnectionState.Connected) && (this.klinePlatformAccess.IsPlatformConnectedToHardware));

                // when automatic assignment is turned on this member is updated here
                // changes are not written to XIL at this point
                // WriteChanges will take care about writing changes to XIL
                if (value)
                {
                    // Only automatic=true is pushed to the platform here. A false value stays
                    // local until a channel is selected and written.
                    KLineSelectedChannelIdentity automationIdent;
                    KLineSelectedChannelIdentity.InitData(out automationIdent);
                    automationIdent.AutomaticAssignment = true;
                    this.klinePlatformAccess.SelectedChannel = automationIdent;
                }
			}
		}

		/// <summary>
        /// Returns the currently available K-Line channels.
		/// </summary>
        /// <remarks>
        /// <b>Design mode:</b> yes<br/>
        /// <b>Default value:</b> no<br/>
        /// <b>Read only:</b> yes<br/>
        /// <b>Units:</b> no<br/>
        /// <b>Value range:</b> no<br/>
        /// <b>Step size:</b> no<br/>
        /// <b>Offline supported:</b> no<br/>
        /// Calling a "PmKLineInterfaceSelection.WriteChanges" clears all overwritten configuration and reloads the settings from the file system. <br/>
        /// Note: The available channels are also supported by a non scripted platform.<br/>
        /// Note: The available channels collection contains all channels not only channels of D-KLines with countable index.
        /// Sample: It could be possible that X-Kline-0 - X-Kline-11 only contains "legacy" channels and channel 12 is assigned with a D-Kline. 
        /// </remarks>
        /// <example lang="BSC">
        /// Function ExampleFunc(ByVal myklinechannels As PmKLineChannels)
        ///     Dim mychannel As PmKLineChannel
        /// 
        ///     For Each mychannel in myklinechannels
        ///         Log("Interface name = " + mychannel.InterfaceName)
        ///     Next 
        /// 
        /// End Function
        /// </example>
		[DispId(1002)]
		[ComVisible(true)]
        public PmKLineChannels AvailableChannels
		{
			get 
			{
                this.ThrowIfInvalid();
                // This builds a new collection on each call, so adding to or removing from the
                // result does not change the vendors. The channel objects themselves are shared.
                PmKLineChannels availableChannels = new PmKLineChannels();

                foreach (PmKLineInterfaceVendor pmVendor in this.Vendors)
                {
                    foreach (PmKLineInterface pmIface in pmVendor.AvailableInterfaces)
                    {
                        foreach (PmKLineChannel pmChannel in pmIface.Channels)
                        {
                            availableChannels.Add(pmChannel);
                        }
                    }
                }

                return availableChannels;
			}
		}

		/// <summary>
		/// Returns the selected K-Line channel.
		/// </summary>
        /// <remarks>
        /// <b>Design mode:</b> yes<br/>
        /// <b>Default value:</b> no<br/>
        /// <b>Read only:</b> yes<br/>
        /// <b>Units:</b> no<br/>
        /// <b>Value range:</b> no<br/>
        /// <b>Step size:</b> no<br/>
        /// <b>Offline supported:</b> no<br/>
        /// Note: The selected kline channel is also supported by a non scripted platform. <br/>
        /// Note: Write access is not allowed in script environment.<br/>
        /// Note: The selection could be a legacy kline channel which is not part of the AvailableKLineChannels, because only D-Klines with cuntable index are listed. 
        /// Sample: It could be possible that X-Kline-0 - X-Kline-11 only contains "legacy" channels and channel 12 is assigned with a D-Kline. 
        /// </remarks>
        /// <example lang="BSC">
        /// Sub Main
        ///     Dim myptf As PmPlatform
        ///     Dim myklineinterfacesel As PmKLineInterfaceSelection
        ///     Dim mychannel As PmKLineSelectedChannel
        /// 
        ///     Set myptf = scriptExample.Application.PlatformManagement.Platforms("myplatform")
        /// 
        ///     Set myinterfacesel = myptf.KLineInterfaceSelection
        /// 
        ///     Set mychannel = myinterfacesel.SelectedChannel
        ///     
        ///     Log(mychannel.AutomaticAssignment)
        /// End Sub
        /// </example>
		[DispId(1003)]
		[ComVisible(true)]
        public PmKLineSelectedChannel SelectedChannel
		{
			get 
			{
                this.ThrowIfInvalid();
				return this.selectedChannel;
			}
		}
	

		/// <summary>
		/// Returns the K-Line interface vendors.
		/// </summary>
		/// <remarks>
		/// <b>Design mode:</b> no<br/>
		/// <b>Default value:</b> no<br/>
		/// <b>Read only:</b> yes<br/>
		/// <b>Units:</b> no<br/>
		/// <b>Value range:</b> no<br/>
		/// <b>Step size:</b> no<br/>
		/// <b>Offline supported:</b> no<br/>
        /// Note: The vendors property is also supported by a non scripted platform.
		/// </remarks>
        /// <example lang="BSC">
        /// Function ExampleFunc(ByVal mykklinevendors As PmKLineInterfaceVendors)
        ///     Dim mykline As PmKLineInterfaceVendor
        /// 
        ///     For Each mykline In mykklinevendors
        ///         Log("Vendor = " + mykline.Name)
        ///     Next 
        /// 
        /// End Function
        /// </example>
		[DispId(1004)]
		[ComVisible(true)]
        public PmKLineInterfaceVendors Vendors
		{
			get 
			{
                this.ThrowIfInvalid();
				return this.vendors;
			}
		}

        /// <summary>
        /// Returns the interface selection instance.
        /// </summary>
        /// <remarks>
        /// <b>Design mode:</b> yes<br/>
        /// <b>Default value:</b> no<br/>
        /// <b>Read only:</b> yes<br/>
        /// <b>Units:</b> no<br/>
        /// <b>Value range:</b> no<br/>
        /// <b>Step size:</b> no<br/>
        /// <b>Offline supported:</b> no<br/>
        /// Note: The vendors property is also supported by a non scripted platform.
        /// </remarks>
        /// <example lang="BSC">
        /// Sub Main
        ///     Dim myptf As PmPlatform
        ///     Dim myklineinterfacesel As PmKLineInterfaceSelection
        /// 
        ///     Set myptf = scriptExample.Application.PlatformManagement.Platforms("myplatform")
        /// 
        ///     Set myinterfacesel = myptf.KLineInterfaceSelection
        ///     
        ///     Log(myinterfacesel.KLineInterfaceSelection.Valid)
        /// End Sub
        /// </example>
        [Browsable(false)]
        [DispId(1005)]
        [ComVisible(true)]
        public IPmKLineInterfaceSelection KLineInterfaceSelection
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Specifies interface selection objects are valid. 
        /// When the automation script is finished every created interface selection object is set to invalid until it becomes assigned to a platform.
        /// </summary>
        public bool Valid
        {
            get
            {
                return this.valid;
            }

            set
            {
                this.vendors.Valid = value;
                this.selectedChannel.Valid = value;
                this.valid = value;
            }
        }

        /// <summary>
        /// Update the available K-Line channels and the current selected channel.<p/>
        /// </summary>
        /// <remarks>If the current active rec config file has been changed this method browse all available rec configuration files to find out the actual kline channels.</remarks>
        public void UpdateAvailableChannelsAndCurrentSelection()
        {
            this.ThrowIfInvalid();

            // update the automatic assignment member
            this.automaticAssignment = this.klinePlatformAccess.SelectedChannel.AutomaticAssignment;

            // Get all available K-Line channels within the current active rec configuration
            KLineChannelIdentity[] availableChannels = this.klinePlatformAccess.AvailableKLineChannels;

            // Hashtable for updating process
            PmKLineInterfaceVendor vendor = null;
            // Keys join name and serial with no separator. So "A1"+"23" and "A"+"123" collide, and
            // Add then throws on the duplicate key.
            System.Collections.Generic.Dictionary<string, PmKLineInterface> availableInterfaces = new System.Collections.Generic.Dictionary<string, PmKLineInterface>();

            // Create new selected channel identity for default
            KLineSelectedChannelIdentity selectedChannel;
            // Start from a default identity that carries only the platform's automatic flag. The
            // connected branch below fills in just the channel.
            KLineSelectedChannelIdentity.InitData(out selectedChannel);
            selectedChannel.AutomaticAssignment = this.klinePlatformAccess.SelectedChannel.AutomaticAssignment;

            // Create a comparison hash table for a faster update
            // It's not sufficient for comparing the vendors and interfaces only, because the interfaces
            // of different vendors could be equal. July 2007.
            foreach (PmKLineInterfaceVendor pmVendor in this.vendors)
            {
                PmKLineInterfaces pmIfaces = pmVendor.AvailableInterfaces;

                foreach (PmKLineInterface pmIface in pmIfaces)
                {
                    // Add throws if two interfaces, even under different vendors, share the same
                    // name+serial key.
                    availableInterfaces.Add(pmIface.Name + pmIface.SerialNumber, pmIface);
                }
            }

            // Add the available channels
            foreach (KLineChannelIdentity channel in availableChannels)
            {
                // Get or add a new vendor
                vendor = this.GetVendor(channel.VendorName);
                
                // When interface configuration is changed in XIL API
                // the available channel will become more than one anytime.
                // Therefore only one interface will be added to the vendor
                this.UpdateInterfaces(vendor, channel.InterfaceName, channel.InterfaceSerialNumber, channel.ChannelIndex);

                // Remove used interfaces from comparing hash table
                // What remains at the end of adding available channels 
                // is the collection of removed interfaces
                availableInterfaces.Remove(channel.InterfaceName + channel.InterfaceSerialNumber);
            }

            // Remove all not longer existing interfaces from selection interface
            // Remaining channels in hashtable must be removed from PmKLineSelectionInterface
            foreach (PmKLineInterface pmIface in availableInterfaces.Values)
            {
                // Whatever is left in the table was not reported by the platform and is pruned. A
                // vendor whose last interface goes is deleted with it.
                PmKLineInterfaceVendor parent = pmIface.Vendor;
                parent.RemoveInterface(pmIface);

                // Remove empty vendors also from PmKLineSelectionInterface
                if (parent.AvailableInterfaces.Count == 0)
                {
                    this.DeleteVendor(parent.Name);
                }
            }

            // Update the selected channel identity
            if (this.klinePlatformAccess.IsPlatformConnectedToHardware)
            {
                selectedChannel.Channel = this.klinePlatformAccess.ConnectedChannel;
            }
            else
            {
                selectedChannel = this.klinePlatformAccess.SelectedChannel;
            }

            // Update the selected channel in order to inform the user interface
            this.WriteSelectedChannel(selectedChannel);
        }

        #region IPmKLineInterfaceSelection Members

        bool IPmKLineInterfaceSelection.AutomaticAssignment
        {
            get
            {
                if (m_STAInvoker.InvokeRequired == true)
                {
                    // Re-enters through the interface on the STA thread so that the AutomationFlag
                    // scope is set there, not on the calling thread.
                    STAInvoker.STACallWrapper<bool> funcToInvoke = new STAInvoker.STACallWrapper<bool>(() => ((IPmKLineInterfaceSelection)this).AutomaticAssignment);
                    return m_STAInvoker.Call<bool>(funcToInvoke);
                }
                else
                {
                    // The AutomationFlag scope makes ThrowIfInvalid and the script-only rules in the
                    // setter apply for this call.
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        return this.AutomaticAssignment;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapperVoid<bool> funcToInvoke = new STAInvoker.STACallWrapperVoid<bool>(newValue => ((IPmKLineInterfaceSelection)this).AutomaticAssignment = newValue);
                    m_STAInvoker.Call<bool>(funcToInvoke, value);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        // Request an exclusive configuration of a platform.
                        // If currently an other script's platform configuration is in process throw an exception.
                        object[] storedData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // The AppDomain slot must hold [bool allowed, string message]. Any other
                        // shape, or a null message, lets the change through.
                        if ((storedData != null) && (storedData.Length == 2))
                        {
                            if ((storedData[0] is bool) && (!(bool)storedData[0]))
                            {
                                string message = storedData[1] as string;
                                if (message != null)
                                {
                                    // Another script holds exclusive configuration; its message is
                                    // surfaced unchanged.
                                    throw new System.InvalidOperationException(message);
                                }
                            }
                        }
                        this.AutomaticAssignment = value;
                    }
                }
            }
        }

        IPmKLineSelectedChannel IPmKLineInterfaceSelection.SelectedChannel
        {
            get
            {
                if (m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<IPmKLineSelectedChannel> funcToInvoke = new STAInvoker.STACallWrapper<IPmKLineSelectedChannel>(() => ((IPmKLineInterfaceSelection)this).SelectedChannel);
                    return m_STAInvoker.Call<IPmKLineSelectedChannel>(funcToInvoke);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        return this.SelectedChannel;
                    }
                }
            }
        }

        IPmKLineInterfaceVendors IPmKLineInterfaceSelection.Vendors 
        { 
            get
            {
                if (m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<IPmKLineInterfaceVendors> funcToInvoke = new STAInvoker.STACallWrapper<IPmKLineInterfaceVendors>(() => ((IPmKLineInterfaceSelection)this).Vendors);
                    return m_STAInvoker.Call<IPmKLineInterfaceVendors>(funcToInvoke);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        return this.Vendors;
                    }
                }
            }
        }

        IPmKLineChannels IPmKLineInterfaceSelection.AvailableChannels
        {
            get
            {
                if (m_STAInvoker.InvokeRequired == true)
                {
                    STAInvoker.STACallWrapper<IPmKLineChannels> funcToInvoke = new STAInvoker.STACallWrapper<IPmKLineChannels>(() => ((IPmKLineInterfaceSelection)this).AvailableChannels);
                    return m_STAInvoker.Call<IPmKLineChannels>(funcToInvoke);
                }
                else
                {
                    using (AutomationFlag flag = new AutomationFlag(true))
                    {
                        return this.AvailableChannels;
                    }
                }
            }
        }

        #endregion

        #endregion
	}
}
