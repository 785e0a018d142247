/*
 * Represents one XCP transport layer instance name that belongs to an XCPInstanceSelection. Each
 * COM interface member checks whether it must move to the STA thread; if so, it re-enters the same
 * explicit member through STAInvoker, and otherwise it runs the public member inside an
 * AutomationFlag scope. Selecting an instance first checks the app-domain configuration lock and
 * the platform state. It then runs a transport-layer context-change sequence if the sequence
 * controller provides one. On success it writes the name into the platform's active-instance
 * property through the selection and refreshes the property grid.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.PlatformObjects.XCP
{
    /// <summary>
    /// Encapsulates one XCP Instance
    /// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IPmXCPInstance))]
	public class XCPInstance : IPmXCPInstance
	{
		#region Constructor
		/// <summary>
		/// default ctor
		/// </summary>	
		public XCPInstance(XCPInstanceSelection instanceSelection, string transportLayerInstance)
		{
            this.instanceSelection = instanceSelection;
            // Trimmed so that the name compares equal to the trimmed names that
            // XCPInstanceSelection reads from the platform properties; a null name throws here.
            this.transportLayerInstance = transportLayerInstance.Trim();
		}
		#endregion

        #region Explicit interface implementation (XAPI)
        string IPmXCPInstance.TransportLayerInstance
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate is bound by its full explicit-interface name to this same
                    // getter, so the STA thread re-enters it, finds InvokeRequired false and takes
                    // the direct path; renaming the interface or its namespace breaks this binding
                    // only at run time.
                    STAInvoker.STACallWrapper<string> wrapper = (STAInvoker.STACallWrapper<string>)Delegate.CreateDelegate(
                        typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmXCPInstance.get_TransportLayerInstance");
                    return m_STAInvoker.Call<string>(wrapper);
                }
                // The AutomationFlag scope is disposed even if the public member throws.
                using (new AutomationFlag(true))
                {
                    return TransportLayerInstance;
                }
            }
        }

        void IPmXCPInstance.Select()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                // Same re-entry pattern as the getter above, bound to the explicit Select member.
                STAInvoker.STACallWrapperVoid wrapper = (STAInvoker.STACallWrapperVoid)Delegate.CreateDelegate(
                    typeof(STAInvoker.STACallWrapperVoid), this,
                    "torneTec.PlatformManagement.Automation.IPmXCPInstance.Select");
                m_STAInvoker.Call(wrapper);
                return;
            }
            using (new AutomationFlag(true))
            {
                // The lock is read from an app-domain slot that is expected to hold a two-element
                // array of a bool flag and a reason text. Selection throws only when the flag is
                // false and the reason is a string; a missing slot, another shape or a null reason
                // lets it proceed.
                object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                if (configurationAllowed != null && configurationAllowed.Length == 2
                    && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
                {
                    string reason = configurationAllowed[1] as string;
                    if (reason != null)
                    {
                        throw new InvalidOperationException(reason);
                    }
                }
                // The public Select does the actual work, so calls from the property grid skip the
                // lock check above.
                Select();
            }
        }
        #endregion

		#region Wrapped Functions
		#region Methods
        /// <summary>
        /// Get a string representation of this item. it exists for debugging reasons
        /// only
        /// </summary>
        public override string ToString()
        {
            return transportLayerInstance;
        }
        #endregion

		#region Properties

        /// <summary>
        /// Gets the XCP TL instance name.
        /// </summary>
        public string TransportLayerInstance
        {
            get { return this.transportLayerInstance; }
        }

        /// <summary>
        /// Selects this XCP TL instance (see 'ActiveTLInstanceName' property of the platform).
        /// </summary>
        public void Select()
        {
            DeviceExtensionBase connectedPlatform = this.instanceSelection.ParentPlatform;

            // The platform state is checked before any sequence runs or any property is written,
            // so nothing changes for a platform that fails this check.
            connectedPlatform.CheckDeviceStateDisconnected();
            ISequenceController sequenceController = new torneTec.Common.ServiceProvider.ServiceProvider().GetService(typeof(ISequenceController).GUID) as ISequenceController;
            // Without a sequence controller there is no context to change, and the new name is
            // stored directly.
            ICSCSequence cntxtChangeTransportLayer = sequenceController?.GetSequence(SequenceTypes.ContextChangeTransportLayer);
            // The property is written only when no sequence exists or its Run reports Success; a
            // run that does not succeed leaves the active name unchanged and raises no exception.
            if (cntxtChangeTransportLayer == null
                || cntxtChangeTransportLayer.Run(this.CreateChangeTransportLayerContext(cntxtChangeTransportLayer, connectedPlatform)).Success)
            {
                // Set the instance property in the platform
                if (!this.instanceSelection.WriteSelectedInstance(TransportLayerInstance))
                {
                    // A rejected write raises COMException and skips the property grid refresh.
                    throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
                }
                // The refresh is needed because the grid caches values derived from
                // ACTIVE_TL_INSTANCE_NAME.
                this.instanceSelection.UpdatePropertyGrid();
            }
        }

        private ICSCContextChangeTransportLayer CreateChangeTransportLayerContext(ICSCSequence sequence, DeviceExtensionBase platform)
        {
            // The context is built before the write, so it still describes the currently active
            // instance.
            ICSCContextChangeTransportLayer context = sequence.CreateInitialContext() as ICSCContextChangeTransportLayer;

            context.VariableDescription = platform.ActiveVariableDescription;
            context.PlatformId = platform.PoExperimentName;
            context.RasterService = platform.RasterService;
            // Reading SelectedInstance here rescans the available instances, and it throws
            // COMException if the active name is not among them.
            context.OldTransportLayerName = this.instanceSelection.SelectedInstance.TransportLayerInstance;
            context.NewTransportLayerName = this.TransportLayerInstance;
            return context;
        }
        #endregion

        #endregion

        #region Members
        private XCPInstanceSelection instanceSelection;
        private string transportLayerInstance;
        /// <summary>
        /// Each object owns its own STAInvoker, which decides per call whether marshalling is
        /// required.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        #endregion
    }
}
