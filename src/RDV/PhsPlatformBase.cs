/*
 * Provides the shared behaviour of a device-extension platform object. It reads an AssignmentNG
 * flag from its XML configuration, tracks the board name and processor state, loads and stops
 * real-time applications, clears flash and related memories, and routes navigator menu commands.
 * Most device-changing actions are wrapped in a TransactionHelperAdvanced, so that starting,
 * finishing or cancelling is reported under this object's PoName. Create subscribes to transaction
 * events: while a non-local transaction affecting this platform is changing, verificationEnabled
 * is cleared so Verify and CheckError skip, and it is set again once that transaction has changed.
 * With AssignmentNG on, SetAssignedPlatform binds this extension to another platform object and
 * listens for unplug and refresh events that undo the binding, and Dispose removes both kinds of
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;

using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using DialogResult = System.Windows.Forms.DialogResult;
using EnumLibAccess = torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsAccess;
using IPlatformInterfaces = torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using MenuCommand = torneTec.InterfaceDefinitions.PlatformManagement.MenuCommand;
using ProcessorState = torneTec.PlatformManagement.Automation.ProcessorState;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.MessageHandler;
using torneTec.InterfaceDefinitions.PlatformManagement;

using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.Common.Application;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.Common;
using torneTec.Common.MessageHandler.MessageWrapper;
using torneTec.PlatformObjects.RDV.Resources;
using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.RDV
{
    /// <summary>
    /// Platform Base class for RapidProto hardware. This type is a designated parent class.
    /// </summary>
    public abstract class PhsPlatformBase : DeviceExtensionBase, INonControllableRTApplicationSupportingPlatform, IPlatformAssignment2, IPlatformAssignment
    {
        /// <summary>
        /// Holds the name read from the BoardName property on connect. It is empty while
        /// disconnected and is what PlatformInformation.BoardName returns; it can become null if
        /// the property value is not a string.
        /// </summary>
        protected string boardName = string.Empty;

        /// <summary>
        /// Set to false by taState_TransactionStateChanging and back to true by
        /// taState_TransactionStateChanged; while false, Verify and CheckError do nothing.
        /// </summary>
        private bool verificationEnabled = true;

        /// <summary>
        /// Name of the device property whose text GetProcessorState searches for state keywords.
        /// </summary>
        protected const string ProcessorStateIdentifier = "ProcessorStatus";

        /// <summary>
        /// This platform object instance is capable of assignment so that it supports IPlatformAssignment.
        /// </summary>
        protected bool supportsAssignmentNG = false;

        /// <summary>
        /// The assigned platform
        /// </summary>
        protected IPlatformObject assignedPlatform = null;

        /// <summary>
        /// The register information of the board, set by the derived platform.
        /// </summary>
        protected PlatformRegisterInfo m_RegisterInfo = null;

        /// <summary>
        /// Constructor
        /// </summary>
        protected PhsPlatformBase()
        {
        }

        /// <summary>
        /// Copy connection properties from given register information.
        /// </summary>
        /// <param name="registerInfo">Register information</param>
        protected abstract void SetConnectionProperties(IPlatformRegisterInfo registerInfo);

        /// <summary>
        /// Assign from given platform register information.
        /// </summary>
        /// <param name="mode">assignment mode</param>
        /// <param name="registerInfo">platform register info</param>
        public abstract void AssignFromRegisterInfo(AssignmentMode mode, IPlatformRegisterInfo registerInfo);

        /// <summary>
        /// Gets the assignment information.
        /// </summary>
        /// <value>The assignment information.</value>
        public abstract IAssignmentInfo AssignmentInfo { get; set; }

        #region Overrides
        /// <summary>
        /// Create platform object.
        /// <para>This implementation subscribes the xml configuration for AssignmentType data.</para>
        /// </summary>
        /// <param name="featureManager">internal feature manager</param>
        /// <param name="configuration">access to platforms data format xml document</param>
        /// <returns>Returns whether platform creation succeeded.</returns>
        public override bool Create(object featureManager, object configuration)
        {
            // Configuration is read and transaction events are subscribed only when base creation
            // succeeds; on failure the method returns false with nothing hooked.
            bool bRet = base.Create(featureManager, configuration);
            if (bRet)
            {
                // A configuration that is not an XmlNode is skipped without error, leaving
                // supportsAssignmentNG at false.
                XmlNode configurationNode = configuration as XmlNode;
                if (configurationNode != null) // load the configuration
                {
                    // Only direct children are scanned; if several AssignmentNG elements exist,
                    // the last one decides the flag.
                    foreach (XmlNode node in configurationNode.ChildNodes)
                    {
                        if (node.NodeType != XmlNodeType.Comment)
                        {
                            if (node.Name.Equals("AssignmentNG"))
                            {
                                // InnerText must be an integer: "0" gives false, "1" or any other
                                // nonzero value gives true, and non-numeric text makes int.Parse
                                // throw out of Create.
                                int intAssignmentNG = int.Parse(node.InnerText);
                                supportsAssignmentNG = Convert.ToBoolean(intAssignmentNG);
                            }
                        }
                    }
                }
                // These handlers toggle verificationEnabled and reset the device around foreign
                // transactions; Dispose removes them again.
                ITransactionStateEvents taState = featureManager as ITransactionStateEvents;
                if (taState != null)
                {
                    taState.TransactionStateChanging += new EventHandler<TransactionStateEventArgs>(taState_TransactionStateChanging);
                    taState.TransactionStateChanged += new EventHandler<TransactionStateEventArgs>(taState_TransactionStateChanged);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Specific base implementation.
        /// </summary>
        protected override void ConnectInternal()
        {
            base.ConnectInternal();
            object name;
            // The board name is fetched only when the base connect actually reached Connected;
            // otherwise the previous value, normally empty after a disconnect, remains.
            if (ConnectionState == ConnectionState.Connected)
            {
                if (GetProperty(PlatformProperty.BoardName, out name))
                {
                    // The as-cast yields null when the property value is not a string.
                    boardName = name as string;
                }
            }
        }
        /// <summary>
        /// Want specific based implementation to be called as well.
        /// </summary>
        protected override void DisconnectInternal()
        {
            base.DisconnectInternal();
            // Clearing after the base disconnect keeps the BoardName information empty whenever
            // the platform is not connected.
            boardName = string.Empty;
        }

        /// <summary>
        /// Delegate
        /// </summary>
        /// <returns>The registration information.</returns>
        protected override IPlatformRegistrationInfo GetRegistrationInfo()
        {
            // Returns null when m_RegisterInfo is unset or does not implement
            // IPlatformRegistrationInfo.
            return m_RegisterInfo as IPlatformRegistrationInfo;
        }

        /// <summary>
        /// Returns whether supported.
        /// </summary>
        /// <param name="poInformation">The information.</param>
        /// <returns>true if supported, otherwise false</returns>
        public override bool HasPlatformInformation(PlatformInformation poInformation)
        {
            bool ret = false;
            // These four cases must stay in step with the cases answered directly in
            // GetPlatformInformation; every other kind defers to the base class.
            switch (poInformation)
            {
                case PlatformInformation.ProcessorState:
                case PlatformInformation.RealTimeApplicationPath:
                case PlatformInformation.VariableDescriptionPath:
                case PlatformInformation.BoardName:
                    {
                        ret = true;
                        break;
                    }
                default:
                    {
                        ret = base.HasPlatformInformation(poInformation);
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Returns requested information.
        /// </summary>
        /// <param name="poInformation">The information.</param>
        /// <returns>The platform information according to requested info</returns>
        public override object GetPlatformInformation(PlatformInformation poInformation)
        {
            object retVal = null;

            switch (poInformation)
            {
                case PlatformInformation.ProcessorState:
                    {
                        // The device is queried on every call rather than cached, so each caller
                        // gets the current state text interpreted afresh.
                        retVal = GetProcessorState();
                        break;
                    }
                case PlatformInformation.VariableDescriptionPath:
                    {
                        // The bool result is not checked; retVal holds whatever GetProperty wrote
                        // to its out parameter.
                        bool result = GetProperty(PlatformProperty.VariableDescriptionPath, out retVal);
                        break;
                    }
                case PlatformInformation.RealTimeApplicationPath:
                    {
                        // RealTimeApplicationPath returns the path of the loaded application, while
                        // VariableDescriptionPath is read from the device property.
                        retVal = new RealTimeApplication(this).FullPath;
                        break;
                    }
                case PlatformInformation.BoardName:
                    {
                        // Gives the cached value from the last connect, not a fresh device read.
                        retVal = this.boardName;
                        break;
                    }
                default:
                    {
                        retVal = base.GetPlatformInformation(poInformation);
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Evaluate current processor state.
        /// </summary>
        /// <returns>A processor state.</returns>
        protected virtual ProcessorState GetProcessorState()
        {
            // Maps the free-text state property to the enum by substring tests in a fixed order:
            // "running" first, then "flash" inside it, then "reset", then "loop".
            ProcessorState processorState = ProcessorState.Unknown;
            try
            {
                string stateName = this.ReadStringDeviceProperty(ProcessorStateIdentifier);
                // Because "running" is tested first, "running flash" gives FlashRunning, while a
                // text containing both "running" and "reset" gives Running. Matching is
                // case-sensitive.
                if (stateName.Contains("running"))
                {
                    processorState = ProcessorState.Running;
                    if (stateName.Contains("flash"))
                    {
                        processorState = ProcessorState.FlashRunning;
                    }
                }
                else if (stateName.Contains("reset"))
                {
                    processorState = ProcessorState.Reset;
                }
                else if (stateName.Contains("loop"))
                {
                    processorState = ProcessorState.LoopMode;
                }
                else
                {
                    processorState = ProcessorState.Unknown;
                }
            }
            catch (Exception)
            {
                // Any failure while reading, including a null string reaching Contains, reports
                // Unknown instead of propagating.
                processorState = ProcessorState.Unknown;
            }
            return processorState;
        }
        /// <summary>
        /// Loads the RT application.
        /// </summary>
        /// <param name="applicationFullPath">application full path.</param>
        /// <param name="options">The option(s) to use upon activation.</param>
        /// <returns>Returns the resulting instance.</returns>
        protected virtual IRealTimeApplication LoadApplicationInternal(string applicationFullPath, LoadOption options)
        {
            // The result stays null unless the processor reports Running or FlashRunning after the
            // load attempt.
            IRealTimeApplication newRtp = null;
            // hr stays 0 when the device lacks the needed interface, so no error is raised even
            // though nothing was loaded; the state check below then decides the result.
            int hr = 0;

            // The FlashLoad bit selects the flash path; any other option combination uses the
            // plain load.
            if ((options & LoadOption.FlashLoad) == LoadOption.FlashLoad)
            {
                IDeviceFlashManagement deviceFlashMngmnt = this.Device as IDeviceFlashManagement;
                if (deviceFlashMngmnt != null)
                {
                    hr = deviceFlashMngmnt.LoadRealtimeApplicationToFlash(applicationFullPath);
                }
            }
            else
            {
                IDeviceRealtimeApplication deviceRtaMngmnt = this.Device as IDeviceRealtimeApplication;
                if (deviceRtaMngmnt != null)
                {
                    hr = deviceRtaMngmnt.LoadRealtimeApplication(applicationFullPath);
                }
            }
            if (hr != 0)
            {
                // A nonzero code goes to HandleStack before the state check; if HandleStack
                // returns normally, the processor state is still evaluated.
                this.HandleStack(hr);
            }
            // Reading through GetPlatformInformation rather than GetProcessorState lets derived
            // overrides of either method influence the result.
            object processState = this.GetPlatformInformation(PlatformInformation.ProcessorState);
            if (processState is ProcessorState)
            {
                ProcessorState state = (ProcessorState)processState;
                if (state == ProcessorState.Running || state == ProcessorState.FlashRunning)
                {
                    // The returned instance is built from this platform only; the loaded path is
                    // not passed to it.
                    newRtp = new RealTimeApplication(this);
                }
            }
            return newRtp;      /// Create the return value
        }

        /// <summary>
        /// Stops the real-time application.
        /// </summary>
        protected virtual bool StopRtpInternal()
        {
            // The result is true only when, after the stop attempt, the processor state is a
            // ProcessorState other than Running and FlashRunning.
            bool bRet = false;
            IDeviceRealtimeApplication deviceRtaMngmnt = this.Device as IDeviceRealtimeApplication;
            if (deviceRtaMngmnt != null)
            {
                // Without IDeviceRealtimeApplication no stop is sent, yet the state check still
                // runs, so a device that is already stopped yields true.
                int hr = deviceRtaMngmnt.StopRTP();
                if (hr != 0)
                {
                    this.HandleStack(hr);     /// may throw an exception
                }
            }
            object processState = GetPlatformInformation(PlatformInformation.ProcessorState);
            // Unknown counts as stopped, so an unreadable state after the stop also returns true;
            // a value that is not a ProcessorState returns false.
            if ((processState is ProcessorState)
                && ((ProcessorState)processState != ProcessorState.Running)
                && ((ProcessorState)processState != ProcessorState.FlashRunning))
            {
                bRet = true;
            }
            return bRet;
        }
        #region INonControllableRTApplicationSupportingPlatform Members

        /// <summary>
        /// Loads the RT application from application file with targetApplicationPath. Returns corresponding RealTimeApplication instance.
        /// <para>Supports automation transactions.</para>
        /// <para>Default implementation loads application and
        /// checks for ProcessorState "Running" after applicationload.</para>
        /// </summary>
        /// <param name="applicationFullPath">The target file containing the real-time application.</param>
        /// <param name="options">The option(s) to use upon activation.</param>
        /// <returns>The corresponding application instance</returns>
        public virtual IRealTimeApplication LoadRTApplication(string applicationFullPath, LoadOption options)
        {
            // Every early exit below cancels the transaction before returning null.
            IRealTimeApplication newRtp = null;
            using (TransactionHelper tHelper = new TransactionHelperAdvanced(FeatureManager as ITransactionState,
                                TransactionType.Activation, MessageWrapper, true))
            {
                // RequestTransaction only reserves the platform; the StartTransaction further down
                // is the call that carries the application path.
                if (tHelper.RequestTransaction(new string[] { this.PoName }))
                {
                    // Only Disconnected stops the load here; other connection states go on.
                    if (ConnectionState == ConnectionState.Disconnected)
                    {
                        tHelper.CancelTransaction();
                        return null;
                    }
                    // Modernize application, if it is an sdf file.
                    string targetApplicationPath = string.Empty;
                    // The argument is always replaced by the out value, so only the returned path
                    // is used afterwards; an empty result or a file that does not exist cancels.
                    GetApplicationFilePathFromSDF(applicationFullPath, out targetApplicationPath);
                    applicationFullPath = targetApplicationPath;
                    if (string.IsNullOrEmpty(applicationFullPath) || !System.IO.File.Exists(applicationFullPath))
                    {
                        tHelper.CancelTransaction();
                        return null;
                    }
                    /// test for busy flag at platformmanager interface
                    IGlobalStateProvider globalState = FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderGlobaleStateManager) as IGlobalStateProvider;
                    // Without a global state provider the busy check is skipped and loading
                    // continues.
                    if (globalState != null)
                    {
                        int result;
                        globalState.GetGlobalState(GlobalState.Busy, out result);
                        // Any nonzero Busy value cancels, so no load happens while the platform
                        // manager reports busy.
                        if (result != 0)
                        {
                            tHelper.CancelTransaction();
                            return null;
                        }
                    }

                    // The application path is handed to StartTransaction so transaction listeners
                    // learn which file is being activated.
                    if (tHelper.StartTransaction(new string[] { this.PoName }, applicationFullPath))
                    {

                        ProcessorState state = ProcessorState.Unknown;
                        object processState = GetPlatformInformation(PlatformInformation.ProcessorState);
                        if (processState is ProcessorState)
                        {
                            state = (ProcessorState)processState;
                        }
                        // Decision table: not running loads directly; running with StopRun stops
                        // first and loads only if StopRtpInternal returns true; running without
                        // StopRun cancels and returns null.
                        bool isRtpRunning = (state == ProcessorState.Running || state == ProcessorState.FlashRunning);
                        // StopRun is tested as a bit, so it can be combined with FlashLoad, which
                        // LoadApplicationInternal reads from the same options.
                        bool stopForcely = (options & LoadOption.StopRun) == LoadOption.StopRun;
                        if (!isRtpRunning || stopForcely)
                        {
                            // isRtpRunning can be true here only when stopForcely is set, because
                            // the outer test already excluded running without StopRun.
                            if ((isRtpRunning && StopRtpInternal()) || (!isRtpRunning))
                            {
                                newRtp = LoadApplicationInternal(applicationFullPath, options);
                                if (newRtp != null)
                                {
                                    // Finishing needs a non-null instance, which
                                    // LoadApplicationInternal produces only when the processor
                                    // runs after the load.
                                    tHelper.FinishTransaction(new string[] { this.PoName }, applicationFullPath);
                                }
                                else
                                {
                                    tHelper.CancelTransaction();
                                }
                            }
                            else
                            {
                                tHelper.CancelTransaction();
                            }
                        }
                        else
                        {
                            tHelper.CancelTransaction();
                        }
                    }
                }
            }
            // Null whenever a check failed, the transaction could not start, or the load left no
            // running application.
            return newRtp;
        }


        /// <summary>
        /// Returns collection of all associated real-time application instances.
        /// </summary>
        /// <returns>The collection of real-time applications.</returns>
        [System.ComponentModel.Browsable(false)]
        public virtual IRealTimeApplications RTApplications
        {
            get
            {
                // A new collection is built on every read; it holds at most one entry, created
                // from this platform, and is empty when the processor is not running.
                RealTimeApplications rtas = new RealTimeApplications();
                ProcessorState state = GetProcessorState();     /// Get processor state
                bool isRtpRunning = (state == ProcessorState.Running || state == ProcessorState.FlashRunning);
                if (isRtpRunning)
                {
                    rtas.RTApplications.Add(new RealTimeApplication(this));
                }
                return rtas;
            }
        }

        /// <summary>
        /// Stops the real-time application.
        /// <para>Supports automation transactions.</para>
        /// </summary>
        public virtual bool StopRtp()
        {
            bool bRet = false;
            // Unlike LoadRTApplication, no RequestTransaction precedes StartTransaction here.
            using (TransactionHelperAdvanced tHelper = new TransactionHelperAdvanced(FeatureManager as ITransactionState,
                            TransactionType.Reset, MessageWrapper, true))
            {
                if (tHelper.StartTransaction(new string[] { this.PoName }, null))
                {
                    // The transaction is finished whatever StopRtpInternal returns; if
                    // StopRtpInternal throws, FinishTransaction is not reached.
                    bRet = StopRtpInternal();
                    tHelper.FinishTransaction(new string[] { this.PoName }, null);
                }
            }
            return bRet;
        }

        #endregion
        #endregion
        /// <summary>
        /// Verification runs only for platforms without AssignmentNG and outside a foreign
        /// transaction that cleared verificationEnabled.
        /// </summary>
        public override void Verify()
        {
            if (!this.supportsAssignmentNG && this.verificationEnabled)
            {
                base.Verify();
            }
        }
        /// <summary>
        /// Mirrors Verify: error checking is skipped under the same two conditions.
        /// </summary>
        public override void CheckError()
        {
            if (!this.supportsAssignmentNG && this.verificationEnabled)
            {
                base.CheckError();
            }
        }

        #region assignment
        /// <summary>
        /// Event handler for platformUnplug events (USB-events)
        /// </summary>
        /// <param name="sender">This instance.</param>
        /// <param name="e">The event arguments.</param>
        private void ConnectionEvent_PlatformUnplugged(object sender, EventArgs e)
        {
            // object.Equals makes the handler ignore unplug events from any platform other than
            // the one currently assigned, and all such events once assignedPlatform is null.
            if (object.Equals(this.assignedPlatform, sender))
            {
                // The connection is closed first, then SetAssignedPlatform(null) clears the
                // connection properties, name and event subscriptions.
                this.Disconnect();
                this.SetAssignedPlatform(null);
            }
        }
        /// <summary>
        /// Event handler for transaction events (USB-config-changed)
        /// </summary>
        /// <param name="sender">This instance.</param>
        /// <param name="e">The event arguments.</param>
        private void refreshProvider_InterfaceConnectionsRefreshing(object sender, RefreshInterfaceConnectionEventArgs e)
        {
            // Every refresh of interface connections drops the assignment, whatever the event
            // arguments contain.
            this.Disconnect();
            this.SetAssignedPlatform(null);
        }

        /// <summary>
        /// Gets the assigned platform.
        /// </summary>
        /// <value>The platform.</value>
        [Browsable(false)]
        public IPlatformObject AssignedPlatform
        {
            // Set only through SetAssignedPlatform; null while nothing is assigned.
            get { return this.assignedPlatform; }
        }

        /// <summary>
        /// Gets support for PlatformAssignmentNG feature.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [supports assignment NG]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool AssignmentNG
        {
            get
            {
                // Reflects the AssignmentNG value read in Create; false unless the configuration
                // set it.
                return supportsAssignmentNG;
            }
        }

        /// <summary>
        /// Sets the assigned platform (<paramref name="platform"/>).
        /// </summary>
        /// <param name="platform">The platform.</param>
        public void SetAssignedPlatform(IPlatformObject platform)
        {
            // Does nothing when AssignmentNG is off, so both assigning and unassigning depend on
            // supportsAssignmentNG having been set by Create.
            if (supportsAssignmentNG)
            {
                if (platform != null)
                {
                    // The platform is used as an IPlatformRegister here and as a BasePlatformNG
                    // below, and the results of these as-casts are dereferenced directly.
                    IPlatformRegisterInfo registerInfo = (platform as IPlatformRegister).RegisterInfo;
                    // Connection properties are copied first, then the name is adopted, so this
                    // extension appears under the assigned platform's PoName.
                    this.SetConnectionProperties(registerInfo);

                    this.PoName = platform.PoName;

                    this.assignedPlatform = platform;

                    (platform as BasePlatformNG).AssociatedExtension = this; // for detection of being assigned!!

                    (platform as BasePlatformNG).UpdatePlatformNode(null); // only to make sure, the navigator node for this platformobject has been created and visible.

                    IConnectionEvents conEvent = platform as IConnectionEvents;
                    if (conEvent != null)
                    {
                        // These subscriptions are removed by the null branch of this method, which
                        // Dispose also reaches when a platform is assigned.
                        conEvent.PlatformUnplugged += new EventHandler<EventArgs>(ConnectionEvent_PlatformUnplugged);
                    }

                    // The refresh provider is looked up by name; if it is missing, interface
                    // refreshes do not unassign.
                    IRefreshInterfaceConnectionProvider refreshProvider = this.FeatureManager.GetFeature("RefreshInterfaceConnectionProvider") as IRefreshInterfaceConnectionProvider;
                    if (refreshProvider != null)
                    {
                        refreshProvider.InterfaceConnectionsRefreshing += new EventHandler<RefreshInterfaceConnectionEventArgs>(refreshProvider_InterfaceConnectionsRefreshing);
                    }
                }
                else
                {
                    // The previous platform is read from the field before it is cleared below,
                    // because unsubscribing and resetting AssociatedExtension need it.
                    BasePlatformNG bPlat = this.assignedPlatform as BasePlatformNG;
                    IConnectionEvents conEvent = bPlat;
                    if (conEvent != null)
                    {
                        // Removing a newly created delegate works because delegates compare equal
                        // by target and method.
                        conEvent.PlatformUnplugged -= new EventHandler<EventArgs>(ConnectionEvent_PlatformUnplugged);
                    }

                    IRefreshInterfaceConnectionProvider refreshProvider = this.FeatureManager.GetFeature("RefreshInterfaceConnectionProvider") as IRefreshInterfaceConnectionProvider;
                    if (refreshProvider != null)
                    {
                        refreshProvider.InterfaceConnectionsRefreshing -= new EventHandler<RefreshInterfaceConnectionEventArgs>(refreshProvider_InterfaceConnectionsRefreshing);
                    }

                    // Passing null to SetConnectionProperties and then clearing the name and the
                    // field returns the extension to its unassigned state; this also happens when
                    // nothing was assigned.
                    this.SetConnectionProperties(null);         /// clears the connection properties
                    this.PoName = string.Empty;
                    this.assignedPlatform = null;
                    // Only a BasePlatformNG gets its association reset and its node updated; bPlat
                    // is null when nothing was assigned.
                    if (bPlat != null)
                    {
                        bPlat.AssociatedExtension = null;
                        bPlat.UpdatePlatformNode(null);         /// necessary to update navigator node from IPlatfromXXX to IDevice
                    }
                }
            }
        }
        #endregion

        #region Automation on DeviceExtensionBase level
        /// <summary>
        /// Clears complete flash memory.
        /// </summary>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void ClearCompleteFlash()
        {
            // All four memory-clearing overrides use the FlashMemoryCleaning transaction type and
            // pass their helper's start, finish and cancel methods to a protected overload.
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.FlashMemoryCleaning, MessageWrapper, true))
            {
                // Passing the helper's methods as delegates lets derived classes call the
                // protected overload with other transaction handling.
                ClearCompleteFlash(tHelper.StartTransaction, tHelper.FinishTransaction, tHelper.CancelTransaction);
            }
        }

        /// <summary>
        /// Clears the complete flash (<paramref name="startTransactionFunctor"/>, <paramref name="finishTransactionFunctor"/>, 
        /// and <paramref name="cancelTransactionFunctor"/>.
        /// </summary>
        /// <param name="startTransactionFunctor">The start transaction functor.</param>
        /// <param name="finishTransactionFunctor">The finish transaction functor.</param>
        /// <param name="cancelTransactionFunctor">The cancel transaction functor.</param>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        protected void ClearCompleteFlash(Func<IEnumerable<string>, object, bool> startTransactionFunctor,
            Action<IEnumerable<string>, object> finishTransactionFunctor,
            Action<IEnumerable<string>, object> cancelTransactionFunctor)
        {
            // The transaction names only this PoName. If the start is refused, a non-automated
            // call returns silently while an automated one throws a COMException.
            if (startTransactionFunctor(new string[] { this.PoName }, null))
            {
                try
                {
                    // Finish is reached only after the base clear returns; any exception cancels
                    // the transaction and is rethrown to the caller.
                    base.ClearCompleteFlash();
                    finishTransactionFunctor(new string[] { this.PoName }, null);
                }
                catch (Exception ex)
                {
                    cancelTransactionFunctor(new string[] { this.PoName }, null);
                    throw ex;
                }
            }
            else if (this.IsAutomated)
            {
                throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
            }
        }

        /// <summary>
        /// Clears flash application memory.
        /// </summary>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void ClearFlashApplicationMemory()
        {
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.FlashMemoryCleaning, MessageWrapper, true))
            {
                ClearFlashApplicationMemory(tHelper.StartTransaction, tHelper.FinishTransaction, tHelper.CancelTransaction);
            }
        }

        /// <summary>
        /// Same start, finish and cancel pattern as the ClearCompleteFlash overload, applied to the
        /// base flash application clear.
        /// </summary>
        protected void ClearFlashApplicationMemory(Func<IEnumerable<string>, object, bool> startTransactionFunctor,
            Action<IEnumerable<string>, object> finishTransactionFunctor,
            Action<IEnumerable<string>, object> cancelTransactionFunctor)
        {
            if (startTransactionFunctor(new string[] { this.PoName }, null))
            {
                try
                {
                    // Finish only follows a successful clear; a failure cancels and rethrows.
                    base.ClearFlashApplicationMemory();
                    finishTransactionFunctor(new string[] { this.PoName }, null);
                }
                catch (Exception ex)
                {
                    cancelTransactionFunctor(new string[] { this.PoName }, null);
                    throw ex;
                }
            }
            else if (this.IsAutomated)
            {
                throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
            }
        }

        /// <summary>
        /// Clear flight recorder memory.
        /// </summary>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void ClearFlightRecorderMemory()
        {
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.FlashMemoryCleaning, MessageWrapper, true))
            {
                this.ClearFlightRecorderMemory(tHelper.StartTransaction, tHelper.FinishTransaction, tHelper.CancelTransaction);
            }
        }
        /// <summary>
        /// Same pattern for the flight recorder memory, under whatever transaction type the
        /// caller's helper uses.
        /// </summary>
        protected void ClearFlightRecorderMemory(Func<IEnumerable<string>, object, bool> startTransactionFunctor,
            Action<IEnumerable<string>, object> finishTransactionFunctor,
            Action<IEnumerable<string>, object> cancelTransactionFunctor)
        {
            if (startTransactionFunctor(new string[] { this.PoName }, null))
            {
                try
                {
                    base.ClearFlightRecorderMemory();
                    finishTransactionFunctor(new string[] { this.PoName }, null);
                }
                catch (Exception ex)
                {
                    cancelTransactionFunctor(new string[] { this.PoName }, null);
                    throw ex;
                }
            }
            else if (this.IsAutomated)
            {
                throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
            }
        }

        /// <summary>
        /// Clears nonvolatile data.
        /// </summary>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void ClearNonvolatileData()
        {
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.FlashMemoryCleaning, MessageWrapper, true))
            {
                this.ClearNonvolatileData(tHelper.StartTransaction, tHelper.FinishTransaction, tHelper.CancelTransaction);
            }
        }
        /// <summary>
        /// Same pattern for nonvolatile data; through the public override that type is
        /// FlashMemoryCleaning.
        /// </summary>
        protected void ClearNonvolatileData(Func<IEnumerable<string>, object, bool> startTransactionFunctor,
            Action<IEnumerable<string>, object> finishTransactionFunctor,
            Action<IEnumerable<string>, object> cancelTransactionFunctor)
        {
            if (startTransactionFunctor(new string[] { this.PoName }, null))
            {
                try
                {
                    base.ClearNonvolatileData();
                    finishTransactionFunctor(new string[] { this.PoName }, null);
                }
                catch (Exception ex)
                {
                    cancelTransactionFunctor(new string[] { this.PoName }, null);
                    throw ex;
                }
            }
            else if (this.IsAutomated)
            {
                throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
            }
        }

        /// <summary>
        /// Loads the real-time application.
        /// </summary>
        /// <param name="ApplicationFullPath">The application full path.</param>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void LoadRealtimeApplication(string ApplicationFullPath)
        {
            // Activation transaction, as in LoadRTApplication, but without the request,
            // connection, path and busy checks made there.
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.Activation, MessageWrapper, true))
            {
                // The start passes the path, while the finish below passes null. A refused start
                // throws even when not automated, unlike the memory-clearing methods.
                if (tHelper.StartTransaction(new string[] { this.PoName }, ApplicationFullPath))
                {
                    try
                    {
                        base.LoadRealtimeApplication(ApplicationFullPath);
                        tHelper.FinishTransaction(new string[] { this.PoName }, null);
                    }
                    catch (Exception ex)
                    {
                        // The parameterless CancelTransaction is used here, while the
                        // memory-clearing overloads cancel with the PoName list.
                        tHelper.CancelTransaction();
                        throw ex;
                    }
                }
                else
                {
                    throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
                }
            }
        }
        /// <summary>
        /// Loads the real-time application to flash.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        /// <exception cref="COMException">Is thrown, if an error occurs.</exception>
        public override void LoadRealTimeApplicationToFlash(string fullPath)
        {
            // Same flow as LoadRealtimeApplication, with the base flash load in place of the plain
            // load.
            using (var tHelper = new TransactionHelperAdvanced(
                        FeatureManager as ITransactionState,
                        TransactionType.Activation, MessageWrapper, true))
            {
                if (tHelper.StartTransaction(new string[] { this.PoName }, fullPath))
                {
                    try
                    {
                        base.LoadRealTimeApplicationToFlash(fullPath);
                        tHelper.FinishTransaction(new string[] { this.PoName }, null);
                    }
                    catch (Exception ex)
                    {
                        tHelper.CancelTransaction();
                        throw ex;
                    }
                }
                else
                {
                    throw new COMException(Resources.RDVResources.IDS_EXCEPTION_FEATURE_UNAVAILABLE);
                }
            }
        }
        /// <summary>
        /// Stops the real-time application.
        /// </summary>
        public override void StopRTP()
        {
            // Plain delegation with no transaction, in contrast to StopRtp above.
            base.StopRTP();
        }
        #endregion Automation on DeviceExtensionBase level
        #region IDevice
        /// <summary>
        /// Empty hook that derived platforms may override to adjust menuId.
        /// </summary>
        protected virtual void GetMenuEntryStateInternal(object platform, string selectedNode, ref int menuId)
        {
        }

        /// <summary>
        /// Routes navigator menu commands to the internal node handler. Reset and run commands are
        /// wrapped in transactions, other commands pass straight through, and nothing is handled if
        /// PoInternalInterfaces is not INavigatorNodes2.
        /// </summary>
        protected virtual void HandleMenuEntryInternal(object platform, string selectedNode, int menuId, int menuCmd, ref object param1, ref object param2, ref object param3, ref object param4)
        {
            INavigatorNodes2 navNode = this.PoInternalInterfaces as INavigatorNodes2;
            if (navNode != null)
            {
                switch (menuCmd)
                {
                    case (int)MenuCommand.RESETAPPLICATION:
                        {
                            // The helpers in this method are created without the trailing true
                            // argument that the other methods of this class pass.
                            using (var tHelper = new TransactionHelperAdvanced(
                                    FeatureManager as ITransactionState,
                                    TransactionType.Reset, MessageWrapper))
                            {
                                // If the reset transaction cannot start, the handler is not called
                                // and the command has no effect.
                                if (tHelper.StartTransaction(new string[] { this.PoName }, string.Empty))
                                {
                                    navNode.CallMenuItemHandler(selectedNode, menuId, ref param1, ref param2, ref param3, ref param4);

                                    tHelper.FinishTransaction(new string[] { this.PoName }, string.Empty);
                                }
                            }
                            break;
                        }
                    case (int)MenuCommand.DEVICEINTERNAL_RUNAPP:
                        {
                            using (var tHelper = new TransactionHelperAdvanced(
                                    FeatureManager as ITransactionState,
                                    TransactionType.Activation, MessageWrapper))
                            {
                                if (tHelper.RequestTransaction(new string[] { this.PoName }))
                                {
                                    // The path is always empty here, so both the transaction and
                                    // the handler receive an empty string in param4.
                                    var pathToRtaOrVar = string.Empty;

                                    if (tHelper.StartTransaction(new string[] { this.PoName }, pathToRtaOrVar))
                                    {
                                        param4 = pathToRtaOrVar;
                                        navNode.CallMenuItemHandler(selectedNode, menuId, ref param1, ref param2, ref param3, ref param4);

                                        tHelper.FinishTransaction(new string[] { this.PoName }, pathToRtaOrVar);
                                    }
                                }
                            }
                            break;
                        }
                    case (int)MenuCommand.RUNAPP:
                    case (int)MenuCommand.LOADANDRUNAPP:
                        {
                            using (var tHelper = new TransactionHelperAdvanced(
                                        FeatureManager as ITransactionState,
                                        TransactionType.Activation, MessageWrapper))
                            {
                                if (tHelper.RequestTransaction(new string[] { this.PoName }))
                                {
                                    // An empty or null path, as after a cancelled dialog, cancels
                                    // the reserved transaction and nothing runs.
                                    var pathToRtaOrVar = GetRTApplicationPathInterActive();

                                    if (string.IsNullOrEmpty(pathToRtaOrVar))
                                    {
                                        tHelper.CancelTransaction();
                                    }
                                    else
                                    {
                                        // A true value leads to cancelling below; the flag becomes
                                        // false only for a non-SDF file or an SDF file with a
                                        // non-empty target path. The extension test ignores case,
                                        // so "App.SDF" counts as SDF, and a file without an
                                        // extension does not.
                                        var successfulApplicationModernization = true;  // If no SDF file, processing continues

                                        /// Is it a modern application, i.e. an SDF file (extension assumed one of maybe several)?
                                        if (Path.GetExtension(pathToRtaOrVar).ToLower().Equals(".sdf"))
                                        {
                                            // Without an SdfParserProvider feature the flag stays
                                            // true, so an SDF file is cancelled.
                                            var CoreFunctionality = this.FeatureManager.GetFeature("SdfParserProvider") as ISdfParser;
                                            if (CoreFunctionality != null)
                                            {
                                                var appPlatform = CoreFunctionality.GetPlatformType(pathToRtaOrVar);
                                                // The parser's platform number must equal this
                                                // platform's ProvidedPlatformType cast to int; a
                                                // mismatch submits an error message naming the file
                                                // and platform type.
                                                if ((int)this.ProvidedPlatformType != appPlatform)
                                                {
                                                    this.MessageWrapper.Submit(BasePlatformNG.NewMessageWithModuleName(new torneTec.PlatformManagement.PlatformObjects.Messages.ErrorApplicationTypeMismatch(pathToRtaOrVar, this.PlatformType.ToString()), this.PoName));
                                                    tHelper.CancelTransaction();
                                                    //change to fail safe default behaviour: do nothing, exit sub-method
                                                }
                                                else
                                                {
                                                    // The SDF path is replaced by the parser's target
                                                    // path; an empty result leaves the flag true, which
                                                    // cancels.
                                                    pathToRtaOrVar = CoreFunctionality.GetTargetPath(pathToRtaOrVar);

                                                    if (!string.IsNullOrEmpty(pathToRtaOrVar))
                                                    {
                                                        successfulApplicationModernization = false;
                                                    }
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // A non-SDF file is used exactly as chosen in the
                                            // dialog.
                                            successfulApplicationModernization = false;
                                        }


                                        if (successfulApplicationModernization)
                                        {
                                            /// cancel transaction, because message informing about xml error or platform mismatch
                                            /// was already generated by undelying methods
                                            tHelper.CancelTransaction();
                                        }
                                        else
                                        {
                                            // This StartTransaction, after the earlier
                                            // RequestTransaction, carries the final path, which is
                                            // also handed to the handler in param4.
                                            if (tHelper.StartTransaction(new string[] { this.PoName }, pathToRtaOrVar))
                                            {
                                                param4 = pathToRtaOrVar;
                                                navNode.CallMenuItemHandler(selectedNode, menuId, ref param1, ref param2, ref param3, ref param4);

                                                tHelper.FinishTransaction(new string[] { this.PoName }, pathToRtaOrVar);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        {
                            // Commands without a case are forwarded unchanged and without a
                            // transaction.
                            navNode.CallMenuItemHandler(selectedNode, menuId, ref param1, ref param2, ref param3, ref param4);
                            break;
                        }
                }
            }
        }
        #endregion

        #region RT application support
        /// <summary>
        /// Gets the RT application file filter.
        /// <para>By default, a file dialog filter corresponding to description-file as returned by
        /// properties <see cref="Resources.RDVResources.FileFilter"/>.
        /// The property is overridden by using SDF-Function blocks.</para>
        /// </summary>
        /// <value>The RT application file filter.</value>
        protected virtual string RTApplicationFileFilter
        {
            // Derived platforms may override this to offer other file types in the dialog.
            get { return Resources.RDVResources.FileFilter; }
        }

        /// <summary>
        /// Gets the RT application path interactively.
        /// </summary>
        /// <returns>The path to the selected application.</returns>
        protected string GetRTApplicationPathInterActive()
        {
            // Stays empty unless the dialog is confirmed; FirstOrDefault gives null if nothing was
            // selected, and callers test both with IsNullOrEmpty.
            string rtaPath = string.Empty;
            DSCFileDialogWrapper f = new DSCFileDialogWrapper();
            f.CreateFileDialog(true, RTApplicationFileFilter, false, "Select real-time application");
            if (f.ShowDialog() == DialogResult.OK)
            {
                rtaPath = f.SelectedFiles.FirstOrDefault();
            }
            // Destroy runs on both the OK and the cancel path.
            f.Destroy();
            return rtaPath;
        }
        #endregion

        #region ITransactionState Events
        /// <summary>
        /// Reacts only to non-local transactions whose affected platforms include this PoName; a
        /// null list is ignored.
        /// </summary>
        private void taState_TransactionStateChanging(object sender, TransactionStateEventArgs e)
        {
            if (!e.IsLocalTransaction
                && e.NewValue == TransactionState.Changing
                && e.AffectedPlatforms != null
                && e.AffectedPlatforms.Contains(this.PoName))
            {
                switch (e.Transaction)
                {
                    case TransactionType.Cleaning:
                    case TransactionType.Activation:
                    case TransactionType.FlashMemoryCleaning:
                    case TransactionType.Reset:
                        // CodeGeneration and other types leave verification as it is.
                        verificationEnabled = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Counterpart of the changing handler: for the same four types it resets the application
        /// and the device, then re-enables verification.
        /// </summary>
        private void taState_TransactionStateChanged(object sender, TransactionStateEventArgs e)
        {
            if (!e.IsLocalTransaction
                && e.NewValue == TransactionState.Changed
                && e.AffectedPlatforms != null
                && e.AffectedPlatforms.Contains(this.PoName))
            {
                switch (e.Transaction)
                {
                    case TransactionType.CodeGeneration:
                        {/// nothing to do on code generation
                            break;
                        }
                    case TransactionType.Cleaning:
                    case TransactionType.Activation:
                    case TransactionType.FlashMemoryCleaning:
                    case TransactionType.Reset:
                        {
                            try
                            {
                                // If PoInternalInterfaces is not _Device, no commands are sent,
                                // but verification is still re-enabled.
                                _Device devPtrInterface = this.PoInternalInterfaces as _Device;
                                if (devPtrInterface != null)
                                {
                                    object param1 = null;
                                    object param2 = null;
                                    object param3 = null;
                                    object param4 = null;
                                    // The application reset comes first, then the device reset;
                                    // the same four variables are reused, so values written back
                                    // by the first call reach the second.
                                    devPtrInterface.ExecuteCommand((int)EnumLibAccess.MenuItems.RESETAPPLICATION, ref param1, ref param2, ref param3, ref param4);
                                    devPtrInterface.ExecuteCommand((int)EnumLibAccess.MenuItems.RTRESETDEVICE, ref param1, ref param2, ref param3, ref param4);
                                }
                            }
                            finally
                            {
                                // Placed in finally so verification comes back even if a command
                                // throws, though the exception still leaves the handler.
                                verificationEnabled = true;
                            }
                            break;
                        }
                    default:
                        {
                            // everything else will be a nothing to do
                            break;
                        }
                }
            }

        }
        #endregion
        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only while Disposed is false; base.Dispose is called in either case.
            if (!this.Disposed)
            {
                ITransactionStateEvents taState = this.FeatureManager as ITransactionStateEvents;
                if (taState != null)
                {
                    // Removes the handlers that Create added.
                    taState.TransactionStateChanging -= new EventHandler<TransactionStateEventArgs>(taState_TransactionStateChanging);
                    taState.TransactionStateChanged -= new EventHandler<TransactionStateEventArgs>(taState_TransactionStateChanged);
                }
                if (this.assignedPlatform != null)
                {
                    // Unassigning drops the unplug and refresh subscriptions and clears the
                    // platform's AssociatedExtension before base.Dispose runs.
                    SetAssignedPlatform(null);
                }
            }
            base.Dispose(disposing);
        }
    }

}
