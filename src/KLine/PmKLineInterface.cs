/*
 * Models one K-Line interface device: its name, serial number, vendor, user identifier, a flag for
 * flashing the user identifier, and its channel collection. A validity flag, also passed down to
 * the channels, marks objects that no longer stand for a live device. Public properties check that
 * flag through ThrowIfInvalid, which throws only while an AutomationFlag scope is active. Each
 * explicit COM member marshals to the STA thread when needed, opens that scope and calls the
 * matching public property. As a result, invalid objects fail for automation clients while
 * internal code can still read them. Equality is defined by serial number, vendor name and name.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ManagedResources = torneTec.Common.ManagedResources.Resource;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects.KLine
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComDefaultInterface(typeof(PlatformManagement.Automation.IPmKLineInterface))]
    public class PmKLineInterface : PlatformManagement.Automation.IPmKLineInterface
    {
        #region Members
        /// <summary>
        /// Created empty in the constructor and filled only through AddChannel; its own Valid flag
        /// is kept in step by this class's Valid setter.
        /// </summary>
        private PmKLineChannels channels;
        private string name;
        private string serialNumber;
        private string userIdentifier;
        private PmKLineInterfaceVendor vendor;
        private PmKLineInterfaceSelection interfaceSelection;
        private bool supportsFlashingOfUserId;
        private bool valid;
        #endregion
        #region Constructor(s)
        /// <summary>
        /// A new interface starts valid, with an empty user identifier, flashing unsupported and no
        /// channels.
        /// </summary>
        internal PmKLineInterface(PmKLineInterfaceSelection interfaceSelection, string name, string serialNumber, PmKLineInterfaceVendor vendor)
        {
            this.name = name;
            this.vendor = vendor;
            this.userIdentifier = String.Empty;
            this.serialNumber = serialNumber;
            this.interfaceSelection = interfaceSelection;
            this.supportsFlashingOfUserId = false;
            this.channels = new PmKLineChannels();
            this.valid = true;
        }
        #endregion
        #region Member Handling Functions
        /// <summary>
        /// Setting this also sets the channel collection's flag, so one assignment invalidates
        /// access through the interface and its channels together.
        /// </summary>
        internal bool Valid
        {
            get { return this.valid; }
            set 
            { 
                this.valid = value;
                this.channels.Valid = value;
            }
        }
        /// <summary>
        /// Throws a COMException with RPC_E_DISCONNECTED as its HRESULT only when the object is
        /// invalid and an automation scope is active. Outside such a scope, invalid objects are
        /// read normally.
        /// </summary>
        private void ThrowIfInvalid()
        {
            if (!this.valid && AutomationFlag.IsAutomated)
            {
                throw new COMException(ManagedResources.Invalidobject, (int)KLineHelper.NativeRPCHResults.RPC_E_DISCONNECTED);
            }
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// There is no check for an existing channel with the same index, so two calls with index 2
        /// add two entries.
        /// </summary>
        internal PmKLineChannel AddChannel(int channelIndex)
        {
            PmKLineChannel channel = new PmKLineChannel(this.interfaceSelection, channelIndex, this);
			this.channels.Add(channel);
            return channel;
        }

        /// <summary>
        /// Removes only the first channel whose ControllerIndex matches, so after two adds with
        /// index 2 one entry remains. An unmatched index leaves the collection unchanged.
        /// </summary>
        internal void RemoveChannel(int channelIndex)
        {
            for (int i = 0; i < this.channels.Count; i++)
            {
                if (this.channels[i].ControllerIndex == channelIndex)
                {
					this.channels.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads other's members and Vendor through the public properties, so inside an automation
        /// scope an invalidated object makes this throw. Serial number, vendor name and name must
        /// be non-null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PmKLineInterface)
            {
                PmKLineInterface other = (PmKLineInterface)obj;
                return (other.SerialNumber.Equals(this.serialNumber) && this.Vendor.Name.Equals(other.Vendor.Name) && other.Name.Equals(this.name));
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Hashing the serial number alone stays consistent with Equals, since equal interfaces
        /// always share a serial number.
        /// </summary>
        public override int GetHashCode()
        {
            return this.serialNumber.GetHashCode();
        }

        #region Public Properties
        /// <summary>
        /// Returns the field's own collection, so changes made through it affect this interface.
        /// </summary>
        public PmKLineChannels Channels
        {
            get
            {
                ThrowIfInvalid();
                return this.channels;
            }
        }
        /// <summary>
        /// Unlike Name and SerialNumber, this property and UserIdentifier can also be written, and
        /// both setters are guarded by ThrowIfInvalid.
        /// </summary>
        public bool FlashUserIdentifierSupported
        {
            get
            {
                ThrowIfInvalid();
                return this.supportsFlashingOfUserId;
            }
            set
            {
                ThrowIfInvalid();
                this.supportsFlashingOfUserId = value;
            }
        }
        public string Name
        {
            get
            {
                ThrowIfInvalid();
                return this.name;
            }
        }
        public string SerialNumber
        {
            get
            {
                ThrowIfInvalid();
                return this.serialNumber;
            }
        }
        public string UserIdentifier
        {
            get
            {
                ThrowIfInvalid();
                return this.userIdentifier;
            }
            set
            {
                ThrowIfInvalid();
                this.userIdentifier = value;
            }
        }
        public PmKLineInterfaceVendor Vendor
        {
            get
            {
                ThrowIfInvalid();
                return this.vendor;
            }
        }
        #endregion

        #region Explicit interface implementation
        string PlatformManagement.Automation.IPmKLineInterface.Name
        {
            get
            {
                // Off the STA thread, the proxy calls this same getter through m_STAInvoker and
                // returns the result unchanged; the same pattern repeats for each member below.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).Name; };
                    return m_STAInvoker.Call(STAProxy);
                }

                // The flag is scoped to this call, which makes ThrowIfInvalid throw for invalidated
                // objects only during automation access.
                using (new AutomationFlag(true))
                {
                    return this.Name;
                }
            }
        }
        string PlatformManagement.Automation.IPmKLineInterface.SerialNumber
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).SerialNumber; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new AutomationFlag(true))
                {
                    return this.SerialNumber;
                }
            }
        }
        PlatformManagement.Automation.IPmKLineInterfaceVendor PlatformManagement.Automation.IPmKLineInterface.Vendor
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmKLineInterfaceVendor> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).Vendor; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new AutomationFlag(true))
                {
                    return this.Vendor;
                }
            }
        }
        bool PlatformManagement.Automation.IPmKLineInterface.FlashUserIdentifierSupported
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).FlashUserIdentifierSupported; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new AutomationFlag(true))
                {
                    return this.FlashUserIdentifierSupported;
                }
            }
        }
        string PlatformManagement.Automation.IPmKLineInterface.UserIdentifier
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).UserIdentifier; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new AutomationFlag(true))
                {
                    return this.UserIdentifier;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The setter uses the void wrapper and passes value as the call argument
                    // rather than capturing it.
                    STAInvoker.STACallWrapperVoid<string> STAProxy = (string v) => { ((PlatformManagement.Automation.IPmKLineInterface)this).UserIdentifier = v; };
                    m_STAInvoker.Call(STAProxy, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // Configuration is refused only when the application domain holds a
                    // two-element array whose first item is false and whose second is a string;
                    // that string becomes the InvalidOperationException message. Any other shape,
                    // or a null message, lets the value through.
                    object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if ((configurationAllowed != null) && (configurationAllowed.Length == 2) && (configurationAllowed[0] is bool) && !((bool)configurationAllowed[0]))
                    {
                        string refusalMessage = configurationAllowed[1] as string;
                        if (refusalMessage != null)
                        {
                            throw new InvalidOperationException(refusalMessage);
                        }
                    }
                    // Goes through the public setter while the automation scope is active, so an
                    // invalidated object still throws here.
                    this.UserIdentifier = value;
                }
            }
        }
        PlatformManagement.Automation.IPmKLineChannels PlatformManagement.Automation.IPmKLineInterface.Channels
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformManagement.Automation.IPmKLineChannels> STAProxy = () => { return ((PlatformManagement.Automation.IPmKLineInterface)this).Channels; };
                    return m_STAInvoker.Call(STAProxy);
                }

                using (new AutomationFlag(true))
                {
                    return this.Channels;
                }
            }
        }
        /// <summary>
        /// Initialized with the object before the constructor body runs, so every explicit member
        /// can use it.
        /// </summary>
        readonly torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        #endregion
    }
}
