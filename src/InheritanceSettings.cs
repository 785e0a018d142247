/*
 * Holds one platform's property-inheritance configuration. It decides whether the platform takes
 * its IP address, simulation time group and real-time execution mode from a chosen parent
 * platform, and it reads and writes every persisted value through DevicePropertyAccess. Public
 * properties feed the property grid, while the explicit IPmInheritanceSettings members serve COM
 * callers: they move the call onto the STA thread and set AutomationFlag, which makes the public
 * setters apply stricter checks and throw. Turning inheritance on or off runs
 * SwitchInheritanceState, which picks a parent, subscribes to parent and experiment events, and
 * calls UpdateAffectedInheritanceProperties to copy parent values or restore the saved user
 * values. Parent events such as disconnect, unplug, application unload or removal stop local
 * measurement and calibration, disconnect this device and raise PropertyChanged so the grid
 * refreshes.
 */
using torneTec.CDNGDialogLibrary;
using torneTec.Common.Automation;
using torneTec.Common.ServiceProvider;
using torneTec.Common.Types.Utilities;
using torneTec.ControlDesk.VariablesManagementInterfaces;
using torneTec.ControlDeskInterfaces.SimulationTimeGroups;
using torneTec.ControlDeskSequenceController.Enums;
using torneTec.ControlDeskSequenceController.Helpers;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.ExceptionLogger;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformUtilitiesInterfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.PlatformObjects;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Inheritance;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.PlatformObjects.Common.Inheritance.Resources;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using torneTec.ProjectExperimentInternalLib5;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using NLog;
using NLog.Fluent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Trace = System.Diagnostics.Trace;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Exposed to COM with IPmInheritanceSettings as the default interface, so COM clients reach
    /// the class through the explicit automation members below rather than the public grid
    /// properties. Those members then forward to the public properties inside an AutomationFlag
    /// scope.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(PlatformManagement.Automation.IPmInheritanceSettings))]
    [Guid("E91B4CDC-AF44-441C-816C-A16B43769764")]
    public class InheritanceSettings : PlatformManagement.Automation.IPmInheritanceSettings, INotifyPropertyChanged, IPropertiesInheritance, IPropertiesInheritanceInternal, IPropertiesInheritancePropertyGrid, IDisposable
    {
        /// <summary>
        /// The two resource constants name where the LocalizableDisplayName and
        /// LocalizableDescription attributes look up the grid captions and descriptions for the
        /// inheritance properties.
        /// </summary>
        public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";
        public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.Common.Inheritance.Resources.InheritanceResources";
        private const uint MaxRecentCountForApplicationProcessList = 10u;

        #region automation
        /// <summary>
        /// Invoker used only by the explicit automation members to detect a call from a non-STA
        /// thread and replay it on the STA thread. Real-time application event handlers use the
        /// separate staInvoker field instead.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Reads an app-domain data slot that may forbid configuration changes. The slot must hold
        /// a two-element array of a bool and a string. Only when the bool is false and the second
        /// element is a string does the call throw InvalidOperationException with that string. A
        /// missing slot, another length, a true flag or a non-string message all let the change
        /// proceed. Every automation setter calls this before writing, and getters never do.
        /// </summary>
        private static void CheckConfigurationAllowed()
        {
            object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool allowed && !allowed)
            {
                if (configurationAllowed[1] is string message)
                {
                    throw new InvalidOperationException(message);
                }
            }
        }

        /// <summary>
        /// Every automation property below uses the same two-pass pattern. Off the STA thread, it
        /// wraps a lambda that calls this same explicit member and hands it to the invoker. On the
        /// STA thread, it opens an AutomationFlag scope so the public property sees
        /// AutomationFlag.IsAutomated as true for the duration of the call.
        /// </summary>
        bool PlatformManagement.Automation.IPmInheritanceSettings.InheritanceEnabled
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The lambda casts to the interface so the replayed call enters this explicit
                    // member again, this time on the STA thread, and takes the non-marshalling
                    // path.
                    STAInvoker.STACallWrapper<bool> fDelegate = new STAInvoker.STACallWrapper<bool>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).InheritanceEnabled);
                    return m_STAInvoker.Call(fDelegate);
                }
                // The flag only lasts for the using block. While it is set, the public getters and
                // setters switch to automation rules, such as throwing COMException instead of
                // silently accepting the value.
                using (new AutomationFlag(true))
                {
                    return InheritanceEnabled;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> fDelegate = new STAInvoker.STACallWrapperVoid<bool>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).InheritanceEnabled = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // The configuration check comes first, so a forbidden change throws before
                        // the public setter runs any of its side effects such as event
                        // subscription or persistence.
                        CheckConfigurationAllowed();
                        InheritanceEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Automation view of the parent. The public getter throws COMException under automation
        /// when inheritance is off, and the public setter maps a platform name to its id before
        /// storing it.
        /// </summary>
        string PlatformManagement.Automation.IPmInheritanceSettings.InheritFromPlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> fDelegate = new STAInvoker.STACallWrapper<string>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).InheritFromPlatform);
                    return m_STAInvoker.Call(fDelegate);
                }
                using (new AutomationFlag(true))
                {
                    return InheritFromPlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> fDelegate = new STAInvoker.STACallWrapperVoid<string>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).InheritFromPlatform = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();
                        InheritFromPlatform = value;
                    }
                }
            }
        }

        /// <summary>
        /// Automation access to the application process name. Under automation the public setter
        /// stores the name as given, but only when the device is disconnected and the property is
        /// editable.
        /// </summary>
        string PlatformManagement.Automation.IPmInheritanceSettings.ApplicationProcess
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> fDelegate = new STAInvoker.STACallWrapper<string>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).ApplicationProcess);
                    return m_STAInvoker.Call(fDelegate);
                }
                using (new AutomationFlag(true))
                {
                    return ApplicationProcess;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> fDelegate = new STAInvoker.STACallWrapperVoid<string>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).ApplicationProcess = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();
                        ApplicationProcess = value;
                    }
                }
            }
        }

        /// <summary>
        /// Automation access to IP address inheritance. The public setter throws
        /// NotSupportedException when the feature lacks IP support and COMException when
        /// inheritance is off.
        /// </summary>
        bool PlatformManagement.Automation.IPmInheritanceSettings.IPAddressEnabled
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> fDelegate = new STAInvoker.STACallWrapper<bool>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).IPAddressEnabled);
                    return m_STAInvoker.Call(fDelegate);
                }
                using (new AutomationFlag(true))
                {
                    return IPAddressEnabled;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> fDelegate = new STAInvoker.STACallWrapperVoid<bool>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).IPAddressEnabled = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();
                        IPAddressEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Automation access to simulation time group inheritance. It follows the same marshal,
        /// flag and configuration-check sequence as the other properties.
        /// </summary>
        bool PlatformManagement.Automation.IPmInheritanceSettings.SimulationTimeGroupEnabled
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> fDelegate = new STAInvoker.STACallWrapper<bool>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).SimulationTimeGroupEnabled);
                    return m_STAInvoker.Call(fDelegate);
                }
                using (new AutomationFlag(true))
                {
                    return SimulationTimeGroupEnabled;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> fDelegate = new STAInvoker.STACallWrapperVoid<bool>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).SimulationTimeGroupEnabled = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();
                        SimulationTimeGroupEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Automation access to whether the parent decides the real-time execution mode. The public
        /// setter refuses under automation when the feature does not support it or inheritance is
        /// off.
        /// </summary>
        bool PlatformManagement.Automation.IPmInheritanceSettings.ModelIsExecutedInRealTimeEnabled
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> fDelegate = new STAInvoker.STACallWrapper<bool>(() => ((PlatformManagement.Automation.IPmInheritanceSettings)this).ModelIsExecutedInRealTimeEnabled);
                    return m_STAInvoker.Call(fDelegate);
                }
                using (new AutomationFlag(true))
                {
                    return ModelIsExecutedInRealTimeEnabled;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> fDelegate = new STAInvoker.STACallWrapperVoid<bool>(v => ((PlatformManagement.Automation.IPmInheritanceSettings)this).ModelIsExecutedInRealTimeEnabled = v);
                    m_STAInvoker.Call(fDelegate, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        CheckConfigurationAllowed();

                        ModelIsExecutedInRealTimeEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// The getter always returns true and the setter discards its value. As a result,
        /// InheritFromPlatformList, which reads this through IPropertiesInheritance, always merges
        /// the experiment platforms into the parent candidates.
        /// </summary>
        [Browsable(false)]
        public bool ShowExperimentPlatforms
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Optional supplier of extra candidate parents. GetPlatformObjectFromID and
        /// InheritFromPlatformList consult it before the experiment platforms, so a match here
        /// takes precedence over an experiment platform with the same experiment name.
        /// </summary>
        Func<List<IPlatformObject>> IPropertiesInheritance.AdditionalParentsFunctor { get; set; }

        /// <summary>
        /// Set from the platform with an as-cast in the constructor, so it is null when the
        /// platform is not an InheritanceDeviceExtensionBase. Most members dereference it without a
        /// check and therefore assume it is set.
        /// </summary>
        internal InheritanceDeviceExtensionBase DeviceExtension { get; set; }

        /// <summary>
        /// Derived from SerializedSynchronizationType: the value 2 means not real time, and any
        /// other value reads as real time. SetModelIsExecutedInRealTimePropertyInternal writes 1
        /// for true and 2 for false.
        /// </summary>
        internal bool ModelIsExecutedInRealTime
        {
            get
            {
                return !(DevicePropertyAccess.SerializedSynchronizationType == 2);
            }
            set
            {
                // Under automation the mode cannot be set directly while inheritance is on and the
                // parent supplies the mode. The same test is offered separately by
                // CheckIfSettingModelIsExecutedInRealTimeIsAllowed.
                if (AutomationFlag.IsAutomated && InheritanceEnabled && (ModelIsExecutedInRealTimeEnabled == true))
                {
                    throw new InvalidOperationException(InheritanceResources.IDS_PROP_MODEL_IS_EXECUTED_NOT_ALLOWED);
                }

                SetModelIsExecutedInRealTimePropertyInternal(value);
                UpdateGrid("ModelIsExecutedInRealTimeEnabled");
                UpdateGrid("ModelIsExecutedInRealTime");
            }
        }
        #endregion

        #region UTI
        /// <summary>
        /// Maps an InheritanceSettingsType to the matching property and returns it boxed, or null
        /// for an unknown type. ParentId returns InheritFromPlatform, which yields the parent's
        /// display name or NoPlatformAssigned rather than the stored id.
        /// </summary>
        [Browsable(false)]
        public object GetValue(InheritanceSettingsType type)
        {
            object retVal = null;
            switch (type)
            {
                case InheritanceSettingsType.ApplicationProcess:
                    retVal = ApplicationProcess;
                    break;
                case InheritanceSettingsType.InheritanceEnabled:
                    retVal = InheritanceEnabled;
                    break;
                case InheritanceSettingsType.ParentId:
                    retVal = InheritFromPlatform;
                    break;
                case InheritanceSettingsType.SynchronizeIpAddress:
                    retVal = IPAddressEnabled;
                    break;
                case InheritanceSettingsType.SynchronizeSynchronizationMethod:
                    retVal = ModelIsExecutedInRealTimeEnabled;
                    break;
                case InheritanceSettingsType.SynchronizeTimeBase:
                    retVal = SimulationTimeGroupEnabled;
                    break;
                default:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Replays the platform-removing handler for the given platform. If that platform is the
        /// current parent, this device stops measurement and calibration, disconnects, turns
        /// inheritance off and clears the parent id. For any other platform nothing changes.
        /// </summary>
        [Browsable(false)]
        public void ResetParent(IPlatformObject platform)
        {
            EventHandlerPlatformObjectHandlePlatformRemoving(null, new ExperimentPlatformAccessEventArgs() { PlatformName = platform.PoExperimentName });
        }

        /// <summary>
        /// Writes a property by type only when GetDependencyInvokeBinding allows it, then reports
        /// success by reading the value back. A rejected binding, an unknown type or a read-back
        /// mismatch returns false. The value is cast directly, so a value of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public bool SetValue(InheritanceSettingsType type, object value)
        {
            bool retVal = false;

            // check if binding allows setting the value
            if (GetDependencyInvokeBinding(type))
            {
                switch (type)
                {
                    case InheritanceSettingsType.ApplicationProcess:
                        string appValue = (string)value;
                        ApplicationProcess = appValue;
                        if (ApplicationProcess.Equals(appValue))
                        {
                            retVal = true;
                        }
                        break;
                    case InheritanceSettingsType.InheritanceEnabled:
                        bool inhValue = (bool)value;
                        InheritanceEnabled = inhValue;
                        if (InheritanceEnabled.Equals(inhValue))
                        {
                            retVal = true;
                        }
                        break;
                    case InheritanceSettingsType.ParentId:
                        string idValue = (string)value;
                        InheritFromPlatform = idValue;
                        // The stored id is compared instead of InheritFromPlatform because that
                        // getter returns the parent's display name, not the id that was passed in.
                        if (DevicePropertyAccess.SerializedInheritFromPlatformGUID.Equals(idValue))
                        {
                            retVal = true;
                        }
                        break;
                    case InheritanceSettingsType.SynchronizeIpAddress:
                        bool synValue = (bool)value;
                        IPAddressEnabled = synValue;
                        if (IPAddressEnabled.Equals(synValue))
                        {
                            retVal = true;
                        }
                        break;
                    case InheritanceSettingsType.SynchronizeSynchronizationMethod:
                        bool meValue = (bool)value;
                        ModelIsExecutedInRealTimeEnabled = meValue;
                        if (ModelIsExecutedInRealTimeEnabled.Equals(meValue))
                        {
                            retVal = true;
                        }
                        break;
                    case InheritanceSettingsType.SynchronizeTimeBase:
                        bool tbValue = (bool)value;
                        SimulationTimeGroupEnabled = tbValue;
                        if (SimulationTimeGroupEnabled.Equals(tbValue))
                        {
                            retVal = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return retVal;
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Raised through UpdateGrid and the IPAddressToDisplay setter. Several grid refreshes
        /// depend on a subscriber being attached, and without one UpdateGrid only writes a trace
        /// line.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region constructor / member variables
        /// <summary>
        /// Set by the InheritanceEnabled setter while this device is not yet part of the
        /// experiment. While it is true, UpdateAffectedInheritanceProperties skips parent
        /// synchronisation. The PlatformAdded handler runs the deferred sync when the parent
        /// appears and then clears the flag.
        /// </summary>
        private bool PostponeProjectExperimentActivities { get; set; }
        /// <summary>
        /// Becomes true once the experiment-opened event arrives. After that, RefreshIP raises
        /// lookup errors other than NoError and NoApplicationLoaded (which are then logged),
        /// whereas before it ignores them.
        /// </summary>
        private bool ExperimentLoaded { get; set; }
        private readonly BasePlatform device;

        /// <summary>
        /// Fixed at 10.
        /// </summary>
        [Browsable(false)]
        public int MaxRecentApplicationProcessCount => 10;
        /// <summary>
        /// STA invoker used by CallOnMainThread, so that real-time application events raised on
        /// other threads run their handling on the STA thread.
        /// </summary>
        private readonly STAInvoker staInvoker = new STAInvoker();
        
        /// <summary>
        /// Capability flags of this device. The automation setters throw NotSupportedException for
        /// an unsupported feature, and the matching *IsAllowed properties return false for it.
        /// </summary>
        private IInheritanceFeature inheritanceFeature;
        
        /// <summary>
        /// Wires this instance to its platform. It subscribes to the device's own enable changes
        /// and to experiment add/remove events, creates the property accessor, then clears
        /// persisted flags for unsupported features. Parent and experiment-opened subscriptions are
        /// not made here; HandleEventSubscription makes them later.
        /// </summary>
        public InheritanceSettings(BasePlatform platform, IInheritanceFeature inheritanceFeature)
        {
            device = platform;
            this.DeviceExtension = platform as InheritanceDeviceExtensionBase;
            this.PostponeProjectExperimentActivities = false;
            this.ExperimentLoaded = false;
            this.HandleUpdateRelevantEvents(subscribe: true);
            this.DevicePropertyAccess = new DevicePropertyAccess(platform);
            this.inheritanceFeature = inheritanceFeature;
            
            // Must follow the creation of DevicePropertyAccess, because ApplyFeatures writes
            // through it.
            ApplyFeatures(inheritanceFeature);
        }

        /// <summary>
        /// Only ever switches persisted sync flags off, never on, so a stored configuration cannot
        /// keep a sync active that this device's feature set does not support.
        /// </summary>
        private void ApplyFeatures(IInheritanceFeature inheritanceFeature)
        {
            if (!inheritanceFeature.SupportIPAddress)
            {
                DevicePropertyAccess.SerializedIPAddressEnabled = false;
            }

            if (!inheritanceFeature.SupportSimulationTimeGroup)
            {
                DevicePropertyAccess.SerializedSimulationTimeGroupEnabled = false;
            }

            if (!inheritanceFeature.SupportModelIsExecutedInRealTime)
            {
                DevicePropertyAccess.SerializedModelIsExecutedInRealTimeEnabled = false;
            }            
        }

        /// <summary>
        /// Single access point for the persisted state. It holds the Serialized* values that the
        /// grid shows and the User* backups that are restored when a sync is switched off.
        /// </summary>
        internal DevicePropertyAccess DevicePropertyAccess { get; set; }
        #endregion


        #region destructor / dispose
        /// <summary>
        /// The finalizer path only marks the object disposed. Event handlers are detached only by
        /// an explicit Dispose call.
        /// </summary>
        ~InheritanceSettings()
        {
            Dispose(disposing: false);
        }
        #endregion

        #region data members
        /// <summary>
        /// Prefers the experiment platform access held by InheritanceHelpers and falls back to the
        /// service lookup. The result is cast directly, so a non-null object that does not
        /// implement ISimulationTimeGroupProvider throws InvalidCastException, while null stays
        /// null.
        /// </summary>
        [Browsable(false)]
        public ISimulationTimeGroupProvider PlatformProvider => (ISimulationTimeGroupProvider)(InheritanceHelpers.ExperimentPlatformAccess ?? ServiceAccess.GetService<IExperimentPlatformAccess>());
        #endregion

        #region methods
        #region IP
        /// <summary>
        /// Recomputes the target IP only while both inheritance and IP sync are on. The inherited
        /// value, or the default IP when the lookup fails, is written even when an error is
        /// reported. The COMException is caught a few lines down and only logged, so callers never
        /// receive it.
        /// </summary>
        internal void RefreshIP()
        {
            try
            {
                if (InheritanceEnabled && IPAddressEnabled)
                {
                    ErrorTypes error;
                    string ip = GetInheritedIP(out error);
                    TargetIPAddress = ip;
                    // NoApplicationLoaded is tolerated because the parent may be connected without
                    // an application. Before the experiment has loaded, no error is raised at all.
                    if (!error.Equals(ErrorTypes.NoError) && !error.Equals(ErrorTypes.NoApplicationLoaded) && ExperimentLoaded)
                    {
                        throw new COMException(GetMessageForErrorType(error));
                    }
                }
            }
            catch (Exception e)
            {
                UnexpectedExceptionLogFactory
                    .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                    .Error(e);
            }
        }

        /// <summary>
        /// Builds a message starting with this device's display name. If the parent is connected,
        /// the text depends on whether no application is loaded. If it is not connected, the
        /// parent-not-connected text is used. The parent id must resolve to an IBasePlatform for
        /// the state query.
        /// </summary>
        private string GetMessageForErrorType(ErrorTypes type)
        {
            string errorMessage = this.DeviceExtension.DisplayName + ": ";
            if ((PlatformManagement.Automation.ConnectionState)((IBasePlatform)GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID)).GetPlatformState(PlatformStates.Connection) == PlatformManagement.Automation.ConnectionState.Connected)
            {
                if (type.Equals(ErrorTypes.NoApplicationLoaded))
                {
                    errorMessage += InheritanceResources.IDS_INHERITANCE_CONNECT_PREVENTED_NO_APPLICATION_LOADED;
                }
                else
                {
                    errorMessage += InheritanceResources.IDS_INHERITANCE_CONNECT_PREVENTED;
                }
            }
            else
            {
                errorMessage += InheritanceResources.IDS_INHERITANCE_CONNECT_PREVENTED_PARENT_NOT_CONNECTED;
            }

            return errorMessage;
        }

        /// <summary>
        /// Applies a change of the IP sync flag. It is called by the IPAddressEnabled setter before
        /// the new flag is stored, which lets the check below see whether sync was already on.
        /// </summary>
        internal void HandleIPAddress(bool state)
        {
            string newIP = InheritanceHelpers.DefaultIP;

            if (state)
            {
                // if inheritance gets activated for the first time or SynchronizeIpAddress wasn't used before save current TargetIpAddress

                if (!DevicePropertyAccess.SerializedIPAddressEnabled)
                {
                    DevicePropertyAccess.UserTargetIpAddress = TargetIPAddress;
                }

                // get next parent ip address and set targetipaddress to the parents ip
                ErrorTypes error;
                string newTargetIP = GetInheritedIP(out error);

                // When the lookup fails, newIP keeps the default IP instead of the partial result.
                if (!error.Equals(ErrorTypes.NoError))
                {
                    Trace.WriteLine("[Inheritance]could not receive ip Address");
                }
                else
                {
                    Trace.WriteLine("[Inheritance] " + error.ToString());
                    newIP = newTargetIP;
                }
            }
            else
            {
                // restore TargetIPAddress with the last manual ip
                newIP = DevicePropertyAccess.UserTargetIpAddress;
            }

            // Goes through the IPAddressToDisplay setter, which writes the target IP and raises
            // PropertyChanged under the device's IP property name.
            IPAddressToDisplay = newIP;
            UpdateInheritanceGrid();
        }

        /// <summary>
        /// Looks up the parent's address according to the device context. Any context other than
        /// the two handled ones returns the default IP with NoError. The error is reported through
        /// the out parameter, and the returned string is still the default IP whenever no address
        /// was chosen.
        /// </summary>
        private string GetInheritedIP(out ErrorTypes error)
        {
            ErrorTypes errorResult = ErrorTypes.NoError;
            string retVal = InheritanceHelpers.DefaultIP;

            switch (DeviceExtension.Context)
            {
                case InheritanceContext.BusAccessManager:
                    // Bus access context: the addresses of all non-null applications across all
                    // dictionaries, with duplicates removed, are joined with a vertical bar. For
                    // example, three applications on addresses A, A and B give "A|B". A null
                    // result leaves the default IP, and an empty list gives an empty string.
                    List<Dictionary<string, IRealTimeApplicationPart>> applications = InheritanceHelpers.GetAllApplications(DevicePropertyAccess.SerializedInheritFromPlatformGUID, ref errorResult);

                    if (applications != null)
                    {
                        var ipAddresses = applications.
                                        SelectMany(dict => dict.Values)
                                        .Where(application => application != null)
                                        .Select(application => application.IPAddress)
                                        .Distinct();

                        retVal = string.Join("|", ipAddresses);
                    }
                    break;
                case InheritanceContext.VVConvenience:
                    Dictionary<string, IRealTimeApplicationPart> appList;
                    InheritanceHelpers.GetApplications(DevicePropertyAccess.SerializedInheritFromPlatformGUID, out appList, ref errorResult);
                    if (errorResult == ErrorTypes.NoError)
                    {
                        List<string> ipAdresses = appList.Values
                                                .Where(application => application != null)
                                                .Select(application => application.IPAddress)
                                                .Distinct()
                                                .ToList();

                        // Exactly one distinct address makes the choice unambiguous. With zero or
                        // several addresses, the configured application process name must pick the
                        // application.
                        if (ipAdresses.Count() == 1)
                        {
                            retVal = ipAdresses.First();
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(ApplicationProcess))
                            {
                                // Matches by name ignoring case, so an ApplicationProcess of "App"
                                // selects an application named "app". No match sets
                                // NoMatchingApplicationNameFound, and an empty name sets
                                // NoApplicationName. Both leave the default IP.
                                IRealTimeApplicationPart application = appList.Values.FirstOrDefault(application => string.Equals(application.Name, ApplicationProcess, StringComparison.OrdinalIgnoreCase));

                                if (application != null)
                                {
                                    retVal = application.IPAddress;
                                }
                                else
                                {
                                    errorResult = ErrorTypes.NoMatchingApplicationNameFound;
                                }
                            }
                            else
                            {
                                errorResult = ErrorTypes.NoApplicationName;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            error = errorResult;
            return retVal;
        }
        #endregion

        #region ModelExTime
        /// <summary>
        /// Returns true (real time) unless sync is on, a parent is assigned and that parent
        /// implements IVirtualValidationProperties. Only then does it return the parent's own mode.
        /// </summary>
        private bool GetInheritedModelExecutionMode()
        {
            bool retVal = true;

            if (ModelIsExecutedInRealTimeEnabled && DevicePropertyAccess != null && DevicePropertyAccess.SerializedInheritFromPlatformGUID != ParentTypeEditor.NoPlatformAssigned)
            {
                IVirtualValidationProperties parent = GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID) as IVirtualValidationProperties;
                if (parent != null)
                {
                    retVal = parent.ModelIsExecutedInRealTime;
                }
            }

            return retVal;
        }
        #endregion
        #region SimulationTimeGroup

        // simulation time group which contains the platform
        internal string CurrentSTGName
        {
            get
            {
                string retVal;

                // A failing provider call, including one caused by a null provider, is logged and
                // gives an empty name instead of propagating.
                try
                {
                    PlatformProvider.GetSyncGroupByContainingPlatform(this.device.PoExperimentName, out retVal);
                }
                catch (Exception e)
                {
                    UnexpectedExceptionLogFactory
                        .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                        .Error(e);
                    
                    retVal = string.Empty;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Group that contains the parent, looked up by the stored parent id. Any failure is logged
        /// and yields an empty string.
        /// </summary>
        private string ParentSTGName
        {
            get
            {
                string retVal;
                try
                {
                    PlatformProvider.GetSyncGroupByContainingPlatform(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID, out retVal);
                }
                catch (Exception e)
                {
                    UnexpectedExceptionLogFactory
                        .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                        .Error(e);
                    
                    retVal = string.Empty;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Moves this device from its current group to the given one. It leaves the current group
        /// first whenever the name is non-null, and joins the new group only when the id is not
        /// null or empty, so passing null simply leaves the group.
        /// </summary>
        private void SetSimulationTimeGroupMembership(string newSimulationTimeGroupGUID)
        {
            if (PlatformProvider != null)
            {
                string deviceID = this.device.PoExperimentName;

                string currentSTGName = this.CurrentSTGName;

                if (currentSTGName != null)
                {
                    PlatformProvider.RemovePlatformObjectFromSyncGroup(deviceID, currentSTGName);
                }

                if (!string.IsNullOrEmpty(newSimulationTimeGroupGUID))
                {
                    PlatformProvider.AddPlatformObjectToSyncGroup(deviceID, newSimulationTimeGroupGUID);
                }
            }
        }

        /// <summary>
        /// Turning sync on backs up this device's own group, but only when sync was off before, and
        /// then joins the parent's group. Turning it off restores the backed-up group through
        /// ResetSimulationTimeGroupMembership.
        /// </summary>
        private void ResynchronizeTimeGroupMembership(bool state)
        {
            if (PlatformProvider != null)
            {
                if (state)
                {
                    if (!DevicePropertyAccess.SerializedSimulationTimeGroupEnabled)
                    {
                        DevicePropertyAccess.UserSimulationTimeGroupName = this.CurrentSTGName;
                    }
                    this.SetSimulationTimeGroupMembership(this.ParentSTGName);
                }
                else
                {
                    this.ResetSimulationTimeGroupMembership();
                }
            }
        }

        /// <summary>
        /// Restores the user's group. With no backup, it just leaves the current group. Otherwise,
        /// if the current group differs from the backup, it leaves the current group (when
        /// non-null) and joins the backup. Example: current "G2", backup "G1" gives remove from G2,
        /// add to G1. Equal names change nothing.
        /// </summary>
        internal void ResetSimulationTimeGroupMembership()
        {
            string newTime = CurrentSTGName;
            string idle = DevicePropertyAccess.UserSimulationTimeGroupName;
            string id = device.PoExperimentName;
            ISimulationTimeGroupProvider provider = PlatformProvider;
            if (provider == null)
            { return; }
            if (string.IsNullOrEmpty(idle) && !string.IsNullOrEmpty(newTime))
            {
                provider.RemovePlatformObjectFromSyncGroup(id, newTime);
            }
            else
            {
                if (newTime != idle)
                {
                    if (newTime != null)
                    {
                        provider.RemovePlatformObjectFromSyncGroup(id, newTime);
                    }
                    if (!string.IsNullOrEmpty(idle))
                    {
                        provider.AddPlatformObjectToSyncGroup(id, idle);
                    }
                }
            }
        }

        /// <summary>
        /// Called after the user moves the device to another group. If inheritance and STG sync are
        /// on but the device is no longer in the parent's group, the manual choice wins: sync is
        /// switched off and the current group becomes the saved user group.
        /// </summary>
        [Browsable(false)]
        public void HandleManualSimulationTimeGroupOverride()
        {
            // check if user changed the actual stg will set serialized active stg to false
            string currentSTG = CurrentSTGName;
            if (DevicePropertyAccess.SerializedInheritanceEnabled && SimulationTimeGroupEnabled && currentSTG != ParentSTGName)
            {
                DevicePropertyAccess.SerializedSimulationTimeGroupEnabled = false;
                DevicePropertyAccess.UserSimulationTimeGroupName = currentSTG;
                if (PropertyChanged != null)
                {
                    UpdateGrid("SimulationTimeGroupEnabled");
                }
            }
            // While sync is off, the backup follows every manual change, so a later reset returns
            // to the latest user choice.
            if (InheritanceEnabled && !SimulationTimeGroupEnabled)
            {
                DevicePropertyAccess.UserSimulationTimeGroupName = currentSTG;
            }
        }
#endregion

        #region events
        /// <summary>
        /// The two flags guard against adding the same handlers twice. They are set by the connect
        /// methods and cleared by the matching disconnect methods.
        /// </summary>
        [Browsable(false)]
        public bool IsSubscribedToParentEvents { get; set; }
        [Browsable(false)]
        public bool IsSubscribedToExperimentPlatformEvents { get; set; }

        /// <summary>
        /// Subscribes or unsubscribes both the experiment-level and the parent-level events in one
        /// call. SwitchInheritanceState calls it when the inheritance state changes, the
        /// platforms-destroying handler calls it, and so does Dispose.
        /// </summary>
        [Browsable(false)]
        public void HandleEventSubscription(bool subscribe)
        {
            if (subscribe)
            {
                ConnectToExperimentPlatformAccess();

                ConnectToParentEvents();
            }
            else
            {
                DisconnectFromExperimentPlatformAccess();

                DisconnectFromParentEvents();
            }
        }
        private void ConnectToParentEvents()
        {
            string parentGuid = DevicePropertyAccess.SerializedInheritFromPlatformGUID;

            // No parent id means there is nothing to attach to. The flag stays false, so a later
            // call can still subscribe once an id is set.
            if (parentGuid.Equals(string.Empty))
            {
                return;
            }

            if (!IsSubscribedToParentEvents)
            {
                IPlatformObject parentPlatform = GetPlatformObjectFromID(parentGuid);

                // The subscription flag is only set when the parent resolves, so an unresolved
                // parent is retried on the next call.
                if(parentPlatform != null)
                {
                    ConnectToPlatformIConnectionEvents(parentPlatform);
                    ConnectToPlatformIRTPEvents(parentPlatform);

                    this.IsSubscribedToParentEvents = true;
                }
            }
        }

        /// <summary>
        /// Resolves the parent from the currently stored id. Callers must therefore run it before
        /// replacing the id, or the handlers stay attached to the old parent.
        /// </summary>
        private void DisconnectFromParentEvents()
        {
            if (IsSubscribedToParentEvents)
            {
                string parentGuid = DevicePropertyAccess.SerializedInheritFromPlatformGUID;

                IPlatformObject parentPlatform = GetPlatformObjectFromID(parentGuid);

                DisconnectFromPlatformIConnectionEvents(parentPlatform);
                DisconnectFromPlatformIRTPEvents(parentPlatform);

                this.IsSubscribedToParentEvents = false;
            }
        }

        /// <summary>
        /// Attaches only when the parent implements IRTPEvents. The load, start, stop, unload and
        /// upcoming-unload events drive IP refresh and the forced disconnects.
        /// </summary>
        internal void ConnectToPlatformIRTPEvents(IPlatformObject platform)
        {
            IRTPEvents rtpPlatform = platform as IRTPEvents;

            if (rtpPlatform != null)
            {
                rtpPlatform.RealTimeApplicationLoaded += EventHandlerRealTimeApplicationLoaded;
                rtpPlatform.RealTimeApplicationStarted += EventHandlerRealTimeApplicationStarted;
                rtpPlatform.RealTimeApplicationStopped += EventHandlerRealTimeApplicationStopped;
                rtpPlatform.RealTimeApplicationUnloaded += EventHandlerRealTimeApplicationUnloaded;

                rtpPlatform.RealTimeApplicationUnloadAttemptUpcoming += EventHandlerRealTimeApplicationUnloadAttemptUpcoming;
            }
        }

        internal void DisconnectFromPlatformIRTPEvents(IPlatformObject platform)
        {
            IRTPEvents rtpPlatform = platform as IRTPEvents;

            if (rtpPlatform != null)
            {
                rtpPlatform.RealTimeApplicationLoaded -= EventHandlerRealTimeApplicationLoaded;
                rtpPlatform.RealTimeApplicationStarted -= EventHandlerRealTimeApplicationStarted;
                rtpPlatform.RealTimeApplicationStopped -= EventHandlerRealTimeApplicationStopped;
                rtpPlatform.RealTimeApplicationUnloaded -= EventHandlerRealTimeApplicationUnloaded;
                rtpPlatform.RealTimeApplicationUnloadAttemptUpcoming -= EventHandlerRealTimeApplicationUnloadAttemptUpcoming;
            }
        }

        /// <summary>
        /// Attaches to the parent's dirty event and, when available, its connection, plug and
        /// enable events. The removing/removed handlers are attached to the shared experiment
        /// platform access, not to the parent, and only when the parent implements
        /// IPlatformObjectEvents.
        /// </summary>
        internal void ConnectToPlatformIConnectionEvents(IPlatformObject platform)
        {
            IPlatformObjectEvents eventPlatform = platform as IPlatformObjectEvents;

            if(eventPlatform != null)
            {
                eventPlatform.OnPlatformDirty += EventHandlerPlatformObjectUpdateChild;

                IExperimentPlatformAccess epa = InheritanceHelpers.ExperimentPlatformAccess;
                epa.PlatformRemoving += EventHandlerPlatformObjectHandlePlatformRemoving;
                epa.PlatformRemoved += EventHandlerPlatformObjectHandlePlatformRemoved;
                
                IConnectionEvents connPlatform = platform as IConnectionEvents;
                if (connPlatform != null)
                {
                    connPlatform.PlatformConnected += EventHandlerPlatformObjectPlatformConnected;
                    connPlatform.PlatformDisconnected += EventHandlerPlatformObjectPlatformDisconnected;
                    connPlatform.PlatformPlugged += EventHandlerPlatformObjectPlatformPlugged;
                    connPlatform.PlatformUnplugged += EventHandlerPlatformObjectPlatformUnplugged;
                }

                IEnablePlatformProperty enPlatform = platform as IEnablePlatformProperty;
                if (enPlatform != null)
                {
                    enPlatform.EnablePlatformChanged += EventHandlerParentPropertyChanged;
                }
            }
        }

        /// <summary>
        /// reacts to change of parent property (EnablePlatform) from parent platform object, reflects changes in this platform
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventHandlerParentPropertyChanged(object sender, EnablePlatformEventArgs e)
        {
            // Ignores events from any platform other than the current parent. A disabled parent
            // disconnects this device and disables it. A re-enabled parent restores the device's
            // enabled state only if the user had it enabled, based on the value saved by
            // OnEnablePlatformChanged.
            if (e != null && e.PlatformObject != null && e.PlatformObject.PoExperimentName.Equals(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID))
            {
                bool isParentEnabled = this.ParentIsEnabled;

                if (!isParentEnabled)
                {
                    if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
                    {
                        this.DeviceExtension.Disconnect();
                    }

                    DevicePropertyAccess.SerializedDeviceEnabled = false;
                }

                if (DevicePropertyAccess.UserDeviceEnabledSetting && isParentEnabled)
                {
                    DevicePropertyAccess.SerializedDeviceEnabled = true;
                }

                // Called in both cases, because whether EnablePlatform is editable depends on the
                // parent state through IsEnablePlatformEditable.
                DeviceExtension.OnEnablePlatformEditableChanged();
            }
        }

        /// <summary>
        /// Mirror of ConnectToPlatformIConnectionEvents. It detaches the same handlers under the
        /// same interface checks.
        /// </summary>
        internal void DisconnectFromPlatformIConnectionEvents(IPlatformObject platform)
        {
            IPlatformObjectEvents eventPlatform = platform as IPlatformObjectEvents;

            if (eventPlatform != null)
            {
                eventPlatform.OnPlatformDirty -= EventHandlerPlatformObjectUpdateChild;

                IExperimentPlatformAccess epa = InheritanceHelpers.ExperimentPlatformAccess;
                epa.PlatformRemoving -= EventHandlerPlatformObjectHandlePlatformRemoving;
                epa.PlatformRemoved -= EventHandlerPlatformObjectHandlePlatformRemoved;

                IConnectionEvents connPlatform = platform as IConnectionEvents;
                if (connPlatform != null)
                {
                    connPlatform.PlatformConnected -= EventHandlerPlatformObjectPlatformConnected;
                    connPlatform.PlatformDisconnected -= EventHandlerPlatformObjectPlatformDisconnected;
                    connPlatform.PlatformPlugged -= EventHandlerPlatformObjectPlatformPlugged;
                    connPlatform.PlatformUnplugged -= EventHandlerPlatformObjectPlatformUnplugged;
                }

                IEnablePlatformProperty enPlatform = platform as IEnablePlatformProperty;
                if (enPlatform != null)
                {
                    enPlatform.EnablePlatformChanged -= EventHandlerParentPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Attaches the experiment-wide add, remove, replace and destroy events, plus the
        /// experiment-opened event, once only as guarded by the flag. PlatformRemoving may also
        /// hold the parent-removal handler from ConnectToPlatformIConnectionEvents. Once the first
        /// run clears the stored parent id, later runs no longer match.
        /// </summary>
        private void ConnectToExperimentPlatformAccess()
        {
            IExperimentPlatformAccess epa = InheritanceHelpers.ExperimentPlatformAccess;

            if (epa != null && !IsSubscribedToExperimentPlatformEvents)
            {
                epa.PlatformAdded += EventHandlerExperimentPlatformAccessPlatformAdded;
                epa.PlatformRemoved += EventHandlerExperimentPlatformAccessPlatformRemoved;
                epa.PlatformRemoving += EventHandlerExperimentPlatformAccessPlatformRemoving;
                epa.PlatformReplaced += EventHandlerExperimentPlatformAccessPlatformReplaced;
                epa.PlatformsDestroying += EventHandlerExperimentPlatformAccessPlatformDestroying;

                SubscribeToExperimentEvent(true);

                IsSubscribedToExperimentPlatformEvents = true;
            }
        }

        private void DisconnectFromExperimentPlatformAccess()
        {
            IExperimentPlatformAccess epa = InheritanceHelpers.ExperimentPlatformAccess;

            if (epa != null && IsSubscribedToExperimentPlatformEvents)
            {
                epa.PlatformAdded -= EventHandlerExperimentPlatformAccessPlatformAdded;
                epa.PlatformRemoved -= EventHandlerExperimentPlatformAccessPlatformRemoved;
                epa.PlatformRemoving -= EventHandlerExperimentPlatformAccessPlatformRemoving;
                epa.PlatformReplaced -= EventHandlerExperimentPlatformAccessPlatformReplaced;
                epa.PlatformsDestroying -= EventHandlerExperimentPlatformAccessPlatformDestroying;

                SubscribeToExperimentEvent(false);

                IsSubscribedToExperimentPlatformEvents = false;
            }
        }

        /// <summary>
        /// The experiment-opened handler detaches itself after running, so each subscription here
        /// produces at most one call.
        /// </summary>
        private void SubscribeToExperimentEvent(bool subscribe)
        {
            if (subscribe)
            {
                this.ProjectExperimentEventProvider.OnExperimentOpened += EventHandlerProjectExperimentUpdateReference;
            }
            else
            {
                this.ProjectExperimentEventProvider.OnExperimentOpened -= EventHandlerProjectExperimentUpdateReference;
            }
        }


        /// <summary>
        /// Reacts to the parent marking itself dirty by pulling inherited values, but only while
        /// inheritance is on and this device is disconnected. The address is written only when the
        /// lookup succeeded and differs from the current one. The display name and grid are
        /// refreshed in every case.
        /// </summary>
        private void EventHandlerPlatformObjectUpdateChild(object sender, PlatformDirtyEventArgs eventArgs)
        {
            bool state = InheritanceEnabled;
            if (state && this.ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected)
            {
                if (IPAddressEnabled)
                {
                    ErrorTypes error;
                    string ip = GetInheritedIP(out error);
                    if (error == ErrorTypes.NoError && TargetIPAddress != ip)
                    {
                        IPAddressToDisplay = ip;
                    }
                }
                if (SimulationTimeGroupEnabled)
                {
                    SwitchSimulationTimeGroupState(true);
                }
                if (ModelIsExecutedInRealTimeEnabled)
                {
                    SetModelIsExecutedInRealTimePropertyInternal(GetInheritedModelExecutionMode());
                }
            }
            UpdateDisplayName(state);
            UpdateInheritanceGrid();
        }

        /// <summary>
        /// A connected parent can now report its application addresses, so the inherited IP is
        /// recomputed.
        /// </summary>
        private void EventHandlerPlatformObjectPlatformConnected(object sender, EventArgs e)
        {
            RefreshIP();
            UpdateInheritanceGrid();
        }
        /// <summary>
        /// Parent lost its connection: running measurement and calibration sequences are stopped
        /// first, then this device is disconnected, and finally the IP and grid are refreshed.
        /// </summary>
        private void EventHandlerPlatformObjectPlatformDisconnected(object sender, EventArgs e)
        {
            if (this.DeviceExtension.MeasurementState == MeasurementState.MeasurementRunning)
            {
                StopLocalMeasurement(this.DeviceExtension.PoExperimentName);
            }

            if (this.DeviceExtension.CalibrationState == PlatformCalibrationState.OnlineCalibrationRunning)
            {
                StopLocalOnlineCalibration(this.DeviceExtension.PoExperimentName);
            }

            if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
            {
                this.DeviceExtension.Disconnect();
            }
            
            RefreshIP();
            UpdateInheritanceGrid();
        }

        private void EventHandlerPlatformObjectPlatformPlugged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same shutdown order as a parent disconnect, without recomputing the IP.
        /// </summary>
        private void EventHandlerPlatformObjectPlatformUnplugged(object sender, EventArgs e)
        {
            if (this.DeviceExtension.MeasurementState == MeasurementState.MeasurementRunning)
            {
                StopLocalMeasurement(this.DeviceExtension.PoExperimentName);
            }

            if (this.DeviceExtension.CalibrationState == PlatformCalibrationState.OnlineCalibrationRunning)
            {
                StopLocalOnlineCalibration(this.DeviceExtension.PoExperimentName);
            }

            if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
            {
                this.DeviceExtension.Disconnect();
            }

            UpdateInheritanceGrid();
        }

        /// <summary>
        /// Runs when any platform is being removed, and acts only when it is the current parent.
        /// After stopping and disconnecting, inheritance is turned off through its property setter,
        /// which restores the saved user values. The parent id is then cleared and the removed id
        /// is passed to UpdateAvailableRemoteResources.
        /// </summary>
        private void EventHandlerPlatformObjectHandlePlatformRemoving(object sender, ExperimentPlatformAccessEventArgs eventArgs)
        {
            string m_parentId = eventArgs.PlatformName;

            if (m_parentId == this.DevicePropertyAccess.SerializedInheritFromPlatformGUID)
            {
                if (this.DeviceExtension.MeasurementState == MeasurementState.MeasurementRunning)
                {
                    StopLocalMeasurement(this.DeviceExtension.PoExperimentName);
                } 

                if (this.DeviceExtension.CalibrationState == PlatformCalibrationState.OnlineCalibrationRunning)
                {
                    StopLocalOnlineCalibration(this.DeviceExtension.PoExperimentName);
                }

                if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
                {
                    this.DeviceExtension.Disconnect();
                }
                
                InheritanceEnabled = false;
                this.DevicePropertyAccess.SerializedInheritFromPlatformGUID = string.Empty;
                this.DeviceExtension.UpdateAvailableRemoteResources(new List<string> { m_parentId });

                UpdateInheritanceGrid();
            }
        }
        /// <summary>
        /// Turns inheritance off if the removed platform was the parent. The grid is refreshed for
        /// any removal, because the list of possible parents may have changed.
        /// </summary>
        private void EventHandlerPlatformObjectHandlePlatformRemoved(object sender, ExperimentPlatformAccessEventArgs eventArgs)
        {
            if (eventArgs.PlatformName == this.DevicePropertyAccess.SerializedInheritFromPlatformGUID)
            {
                InheritanceEnabled = false;
            }
            UpdateInheritanceGrid();
        }

        /// <summary>
        /// Runs once after the experiment opens: it marks the experiment loaded and, with
        /// inheritance on, attaches to the parent and refreshes the IP. It connects automatically
        /// only when the device is disconnected, enabled and has a non-default inherited address. A
        /// COMException from that connect is swallowed.
        /// </summary>
        private void EventHandlerProjectExperimentUpdateReference(object sender, ProjectExperimentEventArgs events)
        {
            bool state = InheritanceEnabled;   

            this.ExperimentLoaded = true;
            if (state)
            {
                if (!this.IsSubscribedToParentEvents)
                {
                    ConnectToParentEvents();
                }

                RefreshIP();

                if (this.DeviceIsAllowedToConnectToParent)
                {
                    try
                    {
                        this.DeviceExtension.Connect();
                    }
                    catch (COMException)
                    {
                    }
                }
            }
            UpdateDisplayName(state);
            // Detaches itself, so re-opening does not re-run this handler unless
            // SubscribeToExperimentEvent attaches it again.
            this.ProjectExperimentEventProvider.OnExperimentOpened -= this.EventHandlerProjectExperimentUpdateReference;
        }

        /// <summary>
        /// A replaced platform may be the parent, so with inheritance on all inherited values are
        /// re-pulled.
        /// </summary>
        private void EventHandlerExperimentPlatformAccessPlatformReplaced(object sender, ExperimentPlatformAccessEventArgs e)
        {
            if (this.InheritanceEnabled)
            {
                this.UpdateAffectedInheritanceProperties();
            }
        }

        private void EventHandlerExperimentPlatformAccessPlatformDestroying(object sender, ExperimentPlatformAccessBaseEventArgs e)
        {
            HandleEventSubscription(false);
        }

        /// <summary>
        /// Delegates to the parent-removal handler and then turns inheritance off if the removing
        /// platform is the parent. Because that handler has already cleared the parent id, the
        /// second check matches only when the id was not cleared.
        /// </summary>
        private void EventHandlerExperimentPlatformAccessPlatformRemoving(object sender, ExperimentPlatformAccessEventArgs e)
        {
            this.EventHandlerPlatformObjectHandlePlatformRemoving(sender, e);
            
            if (e.PlatformName.Equals(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID))
            {
                this.InheritanceEnabled = false;
            }

            return;
        }

        private void EventHandlerExperimentPlatformAccessPlatformRemoved(object sender, ExperimentPlatformAccessEventArgs e)
        {
        }

        /// <summary>
        /// With inheritance on, a newly added parent (matched ignoring case) gets its events
        /// attached. Any sync deferred while this device was outside the experiment is then
        /// performed. When this device itself is added, its group membership is re-synchronised
        /// according to the stored STG flag.
        /// </summary>
        private void EventHandlerExperimentPlatformAccessPlatformAdded(object sender, ExperimentPlatformAccessEventArgs e)
        {
            bool state = InheritanceEnabled;

            if (state)
            {
                if (e.PlatformName.Equals(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!IsSubscribedToParentEvents)
                    {
                        ConnectToParentEvents();
                    }
                    if (PostponeProjectExperimentActivities)
                    {
                        UpdateAffectedInheritanceProperties();
                        PostponeProjectExperimentActivities = false;
                        ResynchronizeTimeGroupMembership(state: true);
                    }
                }
                else if (this.DevicePropertyAccess.SerializedInheritFromPlatformGUID.Equals(e.PlatformName) ||
                         this.device.PoExperimentName.Equals(e.PlatformName))
                {
                    ResynchronizeTimeGroupMembership(this.DevicePropertyAccess.SerializedSimulationTimeGroupEnabled);
                }
            }

            UpdateDisplayName(state);
        }

        /// <summary>
        /// Real-time application events can arrive off the STA thread, so the work is passed
        /// through CallOnMainThread. Once the application is unloaded, measurement and calibration
        /// stop and this device disconnects.
        /// </summary>
        private void EventHandlerRealTimeApplicationUnloaded(object sender, RTPEventArgs e)
        {
            CallOnMainThread
            (
                () =>
                {
                    if (this.DeviceExtension.MeasurementState == MeasurementState.MeasurementRunning)
                    {
                        StopLocalMeasurement(this.DeviceExtension.PoExperimentName);
                    }

                    if (this.DeviceExtension.CalibrationState == PlatformCalibrationState.OnlineCalibrationRunning)
                    {
                        StopLocalOnlineCalibration(this.DeviceExtension.PoExperimentName);
                    }

                    if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
                    {
                        this.DeviceExtension.Disconnect();
                    }

                    UpdateInheritanceGrid();
                }
            );
        }

        /// <summary>
        /// Fetches the sequence controller from the service provider and runs its
        /// stop-local-measurement sequence for one platform. A missing controller, sequence or
        /// context silently skips the stop. Exceptions, including a context that is not the
        /// expected type, are logged and not rethrown.
        /// </summary>
        private void StopLocalMeasurement(string platformGUID)
        {
            ISequenceController sequenceController = ServiceProvider.Instance.GetService(typeof(ISequenceController).GUID) as ISequenceController;

            if (sequenceController != null)
            {
                ICSCSequence sequence = sequenceController.GetSequence(SequenceTypes.StopLocalMeasurement);
                
                if (sequence != null)
                {
                    ICSCContext context = sequence.CreateInitialContext();

                    if (context != null)
                    {
                        try
                        {
                            var measurementContext = (ICSCContextStopLocalMeasurement)context;

                            measurementContext.AffectedPlatforms = new string[] { platformGUID };

                            sequence.Run(context);
                        }
                        catch (Exception e)
                        {
                            UnexpectedExceptionLogFactory
                                .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                                .Error(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same shape as StopLocalMeasurement, using the stop-local-online-calibration sequence and
        /// its context type.
        /// </summary>
        private void StopLocalOnlineCalibration(string platformGUID)
        {
            ISequenceController sequenceController = ServiceProvider.Instance.GetService(typeof(ISequenceController).GUID) as ISequenceController;

            if (sequenceController != null)
            {
                ICSCSequence localOnlineMeasurementSequence = sequenceController.GetSequence(SequenceTypes.StopLocalOnlineCalibration);
                
                if (localOnlineMeasurementSequence != null)
                {
                    ICSCContext context = localOnlineMeasurementSequence.CreateInitialContext();

                    if (context != null)
                    {
                        try
                        {
                            var calibrationContext = (ICSCContextStopLocalOnlineCalibration)context;

                            calibrationContext.AffectedPlatforms = new string[] { platformGUID };

                            localOnlineMeasurementSequence.Run(context);
                        }
                        catch (Exception e)
                        {
                            UnexpectedExceptionLogFactory
                                .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                                .Error(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same shutdown as the unloaded handler, but before the unload happens, so
        /// measurement and calibration stop while the application is still present.
        /// </summary>
        private void EventHandlerRealTimeApplicationUnloadAttemptUpcoming(object sender, RTPEventArgs e)
        {
            CallOnMainThread
            (
                () =>
                {
                    if (this.DeviceExtension.MeasurementState == MeasurementState.MeasurementRunning)
                    {
                        StopLocalMeasurement(this.DeviceExtension.PoExperimentName);
                    }

                    if (this.DeviceExtension.CalibrationState == PlatformCalibrationState.OnlineCalibrationRunning)
                    {
                        StopLocalOnlineCalibration(this.DeviceExtension.PoExperimentName);
                    }

                    if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
                    {
                        this.DeviceExtension.Disconnect();
                    }
                    UpdateInheritanceGrid();
                }
            );
        }

        private void EventHandlerRealTimeApplicationStopped(object sender, RTPEventArgs e)
        {
            CallOnMainThread
            (
                () =>
                {
                }
            );
        }

        private void EventHandlerRealTimeApplicationStarted(object sender, RTPEventArgs e)
        {
            CallOnMainThread
            (
                () =>
                {
                }
            );
        }

        /// <summary>
        /// A newly loaded application may change the parent's addresses, so the inherited IP is
        /// recomputed on the STA thread.
        /// </summary>
        private void EventHandlerRealTimeApplicationLoaded(object sender, RTPEventArgs e)
        {
            CallOnMainThread
            (
                () =>
                {
                    RefreshIP();
                }
            );
        }
        #endregion

        #region helper functions
        #region Device Enable

        /// <summary>
        /// Subscribes to this device's own enable changes and to the experiment's add and remove
        /// events, both routed to one grid-refresh handler. Both the device's
        /// IEnablePlatformProperty and the experiment platform access are dereferenced without
        /// checks, so they must exist.
        /// </summary>
        private void HandleUpdateRelevantEvents(bool subscribe)
        {
            IEnablePlatformProperty m_platform = this.device as IEnablePlatformProperty;
            IExperimentPlatformAccess epa = InheritanceHelpers.ExperimentPlatformAccess;

            if (subscribe)
            {
                // own device enable changed
                m_platform.EnablePlatformChanged += OnEnablePlatformChanged;

                // update ui if a platform is added to or removed from the experiment
                epa.PlatformAdded += EventHandlerOnPlatformAddedUpdateInheritanceEnabledCheckBox;
                epa.PlatformRemoved += EventHandlerOnPlatformAddedUpdateInheritanceEnabledCheckBox;
            }
            else
            {
                m_platform.EnablePlatformChanged -= OnEnablePlatformChanged;
                epa.PlatformAdded -= EventHandlerOnPlatformAddedUpdateInheritanceEnabledCheckBox;
                epa.PlatformRemoved -= EventHandlerOnPlatformAddedUpdateInheritanceEnabledCheckBox;
            }

        }
        /// <summary>
        /// Runs when this device's own enable flag changes. The new value is saved as the user's
        /// choice when inheritance is off or the parent is enabled. Example: inheritance on, parent
        /// disabled, device switched on gives the flag forced back to false, and under automation a
        /// COMException after the reset.
        /// </summary>
        private void OnEnablePlatformChanged(object sender, EnablePlatformEventArgs e)
        {
            bool inheritanceEnabled = this.DevicePropertyAccess.SerializedInheritanceEnabled;

            // if parent is enabled and this device is enabled save that
            if ((inheritanceEnabled && ParentIsEnabled) || !inheritanceEnabled)
            {
                this.DevicePropertyAccess.UserDeviceEnabledSetting = this.DevicePropertyAccess.SerializedDeviceEnabled;
            }

            // if parent state changed to disabled disable this device (restore saved setting after parent gets enabled again)
            if (inheritanceEnabled && !ParentIsEnabled && this.DevicePropertyAccess.SerializedDeviceEnabled)
            {
                this.DevicePropertyAccess.SerializedDeviceEnabled = false;
                
                if (AutomationFlag.IsAutomated)
                {
                    throw new COMException(InheritanceResources.INHERIT_ERROR_ENABLE_DEVICE_NOT_ALLOWED);
                }
            }
        }

        /// <summary>
        /// if user removes or adds a platform, update parentIsAllowed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventHandlerOnPlatformAddedUpdateInheritanceEnabledCheckBox(object sender, ExperimentPlatformAccessEventArgs e)
        {
            // Only refreshes the grid once this device belongs to the experiment. Only
            // InheritanceEnabled is notified, because its availability depends on the candidate
            // parents.
            if (InheritanceHelpers.ExperimentContainsPlatformWithGuid(this.device.PoExperimentName))
            {
                this.UpdateGrid("InheritanceEnabled");
            }
        }

        /// <summary>
        /// False when no parent resolves or the parent lacks IEnablePlatformProperty.
        /// </summary>
        internal bool ParentIsEnabled
        {
            get
            {
                bool retVal = false;
                if (GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID) is IEnablePlatformProperty parent)
                {
                    retVal = parent.EnablePlatform;
                }

                return retVal;
            }
        }
        /// <summary>
        /// returns displayname
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Browsable(false)]
        public string GetParentDisplayNameFromID(string id)
        {
            // Falls back to the id itself when no platform with that id is found.
            string retVal = id;
            IPlatformObject parent = GetPlatformObjectFromID(id);

            if (parent != null)
            {
                retVal = parent.PoDisplayName;
            }

            return retVal;
        }

        /// <summary>
        /// returns the connectionstate of the extension or disconnected, if an exception occures (occures for example if we modify the inheritance settings by keyboard
        /// and the mouse is over the propertygrid)
        /// </summary>
        [Browsable(false)]
        public PlatformManagement.Automation.ConnectionState ConnectionState
        {
            get
            {
                PlatformManagement.Automation.ConnectionState state = PlatformManagement.Automation.ConnectionState.Disconnected;
                // Because any failure reads as Disconnected, checks that compare against
                // Disconnected treat an unreadable state as editable.
                try
                {
                    state = this.DeviceExtension.ConnectionState;
                }
                catch (Exception e)
                {
                    UnexpectedExceptionLogFactory
                        .CreateLogger(MethodBase.GetCurrentMethod().DeclaringType?.Name)
                        .Error(e);
                }
                return state;
            }
        }
        #endregion

        #region ModelExTime other
        /// <summary>
        /// Write-only entry for the sync flag of the execution mode. With inheritance on it stores
        /// the flag. With inheritance off it restores the user's mode. When disconnected, it then
        /// applies the effective mode. Example: inheritance on, true, parent not real time gives
        /// synchronization type 2.
        /// </summary>
        private bool ModelIsExecutedInRealTimeEnabledInternal
        {
            set
            {
                if (InheritanceEnabled)
                {
                    DevicePropertyAccess.SerializedModelIsExecutedInRealTimeEnabled = value;
                }
                else
                {
                    SetModelIsExecutedInRealTimePropertyInternal(DevicePropertyAccess.UserRealtimeExecutionMode);
                }

                if (this.ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected)
                {
                    SetModelIsExecutedInRealTimePropertyInternal(this.GetRealTimeExecutionModeForProperty());
                }
            }
        }

        /// <summary>
        /// With overrideInheritance, forcing a mode that differs from the current one while the
        /// parent supplies it first switches sync off. Under automation the device must be
        /// disconnected. The mode is then encoded as 1 for real time and 2 otherwise.
        /// </summary>
        internal void SetModelIsExecutedInRealTimePropertyInternal(bool state, bool overrideInheritance = false)
        {
            if (overrideInheritance && InheritanceEnabled && ModelIsExecutedInRealTimeEnabled && state != ModelIsExecutedInRealTime)
            {
                ModelIsExecutedInRealTimeEnabled = false;
                UpdateGrid("ModelIsExecutedInRealTimeEnabled");
            }
           
            int synchMethod = 1;

            if (AutomationFlag.IsAutomated)
            {
                this.DeviceExtension.CheckDeviceStateDisconnected();
            }

            if (!state)
            {
                synchMethod = 2;
            }

            DevicePropertyAccess.SerializedSynchronizationType = synchMethod;
            UpdateGrid("ModelIsExecutedInRealTime");
        }
        #endregion

        #region UI
        /// <summary>
        /// Raises PropertyChanged for one property name, or only writes a trace line when nothing
        /// is subscribed.
        /// </summary>
        private void UpdateGrid(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
            else
            {
                Trace.WriteLine("[Inheritance]PropertyChanged is null in 'UpdateGrid'");
            }
        }

        /// <summary>
        /// Computes the navigator label for the given inheritance state and writes it to the
        /// matching tree item. It looks for a platform item first, then a member item. Without the
        /// project-experiment feature it returns before touching the device name.
        /// </summary>
        private void UpdateDisplayName(bool value)
        {
            var platformManagement = this.device.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport) as IProjectExperimentHelper2;

            string displayName = InheritanceHelpers.GetDisplayName(this.device, value);

            if (platformManagement == null)
            {
                return;
            }

            var item = platformManagement.GetCorrespondingPlatformItem(this.device, false) ?? platformManagement.GetCorrespondingMpMemberItem(this.device, false);

            if (item != null)
            {
                platformManagement.SetNavigatorItemDisplayName(item, displayName);
            }
            else
            {
                Trace.WriteLine("[Inheritance]failed to get corresponding item for updating DisplayName in treeview for device " + this.DeviceExtension.DisplayName);
            }

            // Assigns the current value to itself so that the PoDisplayName setter runs again with
            // the unchanged name.
            this.device.PoDisplayName = this.device.PoDisplayName;
        }

        /// <summary>
        /// Force updating Inheritance Properties currently in Use.
        /// UI will update with new Properties.
        /// </summary>
        [Browsable(false)]
        public void UpdateAffectedInheritanceProperties()
        {
            bool state = this.InheritanceEnabled;

            if (!this.PostponeProjectExperimentActivities)
            {
                IPlatformObject parent = this.GetPlatformObjectFromID(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID);

                if (state)
                {
                    if (this.IPAddressEnabled)
                    {
                        RefreshIP();
                    }

                    // When the parent does not permit group inheritance, the device leaves its
                    // current group instead of following the parent.
                    if (InheritanceHelpers.CheckForSTGInheritanceAllowed(parent))
                    {
                        ResynchronizeTimeGroupMembership(this.DevicePropertyAccess.SerializedSimulationTimeGroupEnabled);
                    }
                    else
                    {
                        SetSimulationTimeGroupMembership(newSimulationTimeGroupGUID: null);
                    }

                    // The direct cast lets a null parent through as null but throws
                    // InvalidCastException for a parent that does not implement
                    // IEnablePlatformProperty.
                    IEnablePlatformProperty pl = (IEnablePlatformProperty)parent;
                    if (pl != null)
                    {
                        this.EnablePlatform = pl.EnablePlatform;
                    }
                }
                else
                {
                    ResetSimulationTimeGroupMembership();
                    this.EnablePlatform = DevicePropertyAccess.UserDeviceEnabledSetting;
                    this.DevicePropertyAccess.SerializedInheritFromPlatformGUID = string.Empty;
                }

                // Assigns the current flag to the internal setter so that the effective execution
                // mode is re-applied for the new state.
                this.ModelIsExecutedInRealTimeEnabledInternal = ModelIsExecutedInRealTimeEnabled;
            }

            this.DeviceExtension.OnEnablePlatformEditableChanged();
            this.UpdateInheritanceGrid();
        }

        /// <summary>
        /// Force updating Inheritance Properties currently in Use.
        /// UI will update with new Properties.
        /// </summary>
        [Browsable(false)]
        public void UpdateInheritanceGrid()
        {
            this.UpdateGrid("InheritanceEnabled");
            this.UpdateGrid("InheritFromPlatform");
            this.UpdateGrid("ApplicationProcess");
            this.UpdateGrid("IPAddressEnabled");
            this.UpdateGrid("SimulationTimeGroupEnabled");
            this.UpdateGrid("ModelIsExecutedInRealTimeEnabled");
            this.UpdateGrid(this.IPAddressPropertyName);
            this.DeviceExtension.OnEnablePlatformEditableChanged();
        }
        #endregion

        #region recentapplicationprocesslist
        /// <summary>
        /// Adds a name with origin recent unless an entry with the same Name already exists; the
        /// Name comparison is case-sensitive. The list is assigned back through the
        /// ApplicationProcessList property after the add.
        /// </summary>
        private void AddUniqueRecentApplicationProcess(string value)
        {
            List<ApplicationProcessName> recentApplicationProcessList = DevicePropertyAccess.ApplicationProcessList;

            bool listContainsApplicationProcessName = recentApplicationProcessList.Any(recentApplicationProcess => recentApplicationProcess.Name.Equals(value));
            bool listContainsValue = recentApplicationProcessList.Any(recentApplicationProcess => recentApplicationProcess.Equals(value));

            if (!listContainsApplicationProcessName && !listContainsValue)
            {
                // add new to list
                recentApplicationProcessList.Add(new ApplicationProcessName(value, ApplicationOrigin.recent));

                DevicePropertyAccess.ApplicationProcessList = recentApplicationProcessList;
            }
        }
        #endregion

        #region other
        /// <summary>
        /// Effective mode when disconnected: the user's saved mode while sync is off, otherwise the
        /// parent's mode.
        /// </summary>
        private bool GetRealTimeExecutionModeForProperty()
        {
            if (!ModelIsExecutedInRealTimeEnabled)
            {
                return DevicePropertyAccess.UserRealtimeExecutionMode;
            }
            else
            {
                return GetInheritedModelExecutionMode();
            }
        }

        /// <summary>
        /// checks if parent plattform was assigned to this plattform already, if not initialize parent if possible
        /// </summary>
        private void InitParent()
        {
            // Candidate parents come from InheritFromPlatformList. When none is stored yet, the
            // first entry the dictionary enumerates becomes the parent, and the parent's events
            // are then attached. An empty or null list leaves the parent untouched.
            Dictionary<string, string> pdict = InheritFromPlatformList;

            if (pdict != null && pdict.Count > 0)
            {
                string currentParentId = DevicePropertyAccess.SerializedInheritFromPlatformGUID;

                // if no parent is serialized, use the first in list and subscribe to parent events
                if (string.IsNullOrEmpty(currentParentId) || currentParentId.Equals(ParentTypeEditor.NoPlatformAssigned))
                {
                    DevicePropertyAccess.SerializedInheritFromPlatformGUID = pdict.First().Key;
                }

                if (!this.IsSubscribedToParentEvents)
                {
                    ConnectToParentEvents();
                }
            }

            // Only the VVConvenience context selects the parent address by application name, so
            // only there is a default name filled in.
            if (DeviceExtension.Context == InheritanceContext.VVConvenience)
            {
                UpdateApplicationProcessIfUntouched();
            }

            // refresh ip in case the connection state is connected
            RefreshIP();
        }

        /// <summary>
        /// Fills in an application process name only while it is empty or "---". The name is the
        /// first dot-separated segment of the active variable description. Example:
        /// "App1.Model.Signal" gives "App1". Without an active variable description nothing
        /// changes.
        /// </summary>
        private void UpdateApplicationProcessIfUntouched()
        {
            string applicationProcess = this.ApplicationProcess;

            if (string.IsNullOrEmpty(applicationProcess) || applicationProcess.Equals("---"))
            {
                if (this.DeviceExtension.ActiveVariableDescription != null)
                {
                    string pathToApp = this.DeviceExtension.ActiveVariableDescriptionInternal.Split('.')[0];

                    // must use setdevicepropertyvalue instead of simply setting applicationprocess, to restore ability to distinguish manual from apitriggered property changes
                    this.DeviceExtension.SetDevicePropertyValue(nameof(ApplicationProcess), pathToApp);
                    ApplicationProcess = pathToApp;
                }
            }
        }

        /// <summary>
        /// checks if this platform has already been configured / reads prior values from settings, otherwise intializes parent information
        /// </summary>
        /// <param name="state"></param>
        private void SwitchInheritanceState(bool state)
        {
            // The change is detected against the stored flag before anything is written, so the
            // previous settings are saved and events are (un)subscribed only on a real change.
            bool hasChanges = (state != this.DevicePropertyAccess.SerializedInheritanceEnabled);

            if (hasChanges)
            {
                this.DevicePropertyAccess.HandleSavingPreviousSettings(state, this);
            }

            string parentId = this.DevicePropertyAccess.SerializedInheritFromPlatformGUID;

            if (state)
            {
                // Enabling requires a disconnected device and at least one candidate parent;
                // otherwise InvalidOperationException is thrown. Parent initialisation runs only
                // when the stored parent id is not valid.
                if (this.InheritanceIsAllowed)
                {
                    if (!InheritanceHelpers.IsPlatformIDValid(parentId))
                    {
                        this.InitParent();
                        UpdateAffectedInheritanceProperties();
                    }
                }
                else
                {
                    throw new InvalidOperationException(InheritanceResources.INHERIT_ERROR_NO_PARENT);
                }
            }

            UpdateDisplayName(state);
            if (hasChanges)
            {
                // On a real change the events are (un)subscribed first, then the flag is stored,
                // so the following UpdateAffectedInheritanceProperties sees the new state. Finally
                // the execution mode is re-applied from the stored sync flag.
                this.HandleEventSubscription(state);

                this.DevicePropertyAccess.SerializedInheritanceEnabled = state;
                UpdateAffectedInheritanceProperties();

                this.ModelIsExecutedInRealTimeEnabledInternal = this.DevicePropertyAccess.SerializedModelIsExecutedInRealTimeEnabled;
            }

            UpdateInheritanceGrid();
        }
                
        /// <summary>
        /// Detaches from the parent named by a valid stored id, then attaches to the stored parent.
        /// When the caller has already detached, the first step finds the flag cleared and does
        /// nothing.
        /// </summary>
        private void UpdateReferencesForParentEvents()
        {
            if (InheritanceHelpers.IsPlatformIDValid(this.DevicePropertyAccess.SerializedInheritFromPlatformGUID))
            {
                DisconnectFromParentEvents();
            }

            ConnectToParentEvents();
        }

        /// <summary>
        /// Looks up a platform by experiment name, first among the additional parents (exact,
        /// case-sensitive match), then through InheritanceHelpers. Returns null when neither knows
        /// the id.
        /// </summary>
        private IPlatformObject GetPlatformObjectFromID(string id)
        {
            IPlatformObject parent = null;

            if (((IPropertiesInheritance)this).AdditionalParentsFunctor != null)
            {
                var parents = ((IPropertiesInheritance)this).AdditionalParentsFunctor?.Invoke();
                if (parents != null)
                {
                    parent = parents.FirstOrDefault(x => x.PoExperimentName.Equals(id));
                }
            }
            return parent ?? InheritanceHelpers.GetPlatformObjectFromID(id);
        }

        /// <summary>
        /// get all platforms the current one can inherit properties from
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string> InheritFromPlatformList
        {
            get
            {
                // Maps experiment name to display name. Additional parents whose platform type is
                // supported come first, then experiment platforms; on a duplicate key the first
                // entry wins. A null experiment list makes the whole result null, discarding the
                // additional parents, and InheritanceIsAllowed treats that as no parents.
                var parents = new Dictionary<string, string>();

                if (((IPropertiesInheritance)this).AdditionalParentsFunctor != null)
                {
                    var supportedPlatforms = (this.device as InheritanceDeviceExtensionBase)?.SupportedPlatforms;
                    
                    var platformFromPlatformList = ((IPropertiesInheritance)this).AdditionalParentsFunctor.Invoke();

                    foreach (var platform in platformFromPlatformList)
                    {
                        if (InheritanceHelpers.SupportsInheritance(supportedPlatforms, platform.ProvidedPlatformType))
                        {
                            string platformId = platform.PoExperimentName;

                            if (!parents.ContainsKey(platformId))
                            {
                                parents.Add(platformId, platform.PoDisplayName);
                            }
                        }
                    }
                }

                if (((IPropertiesInheritance)this).ShowExperimentPlatforms)
                {
                    var supportedPlatforms = (this.device as InheritanceDeviceExtensionBase)?.SupportedPlatforms;

                    Dictionary<string, string> platformFromPIL = InheritanceHelpers.GenerateDictFromExperimentPlatforms(supportedPlatforms);

                    if (platformFromPIL != null)
                    {
                        foreach (KeyValuePair<string, string> entry in platformFromPIL)
                        {
                            if (!parents.ContainsKey(entry.Key))
                            {
                                parents.Add(entry.Key, entry.Value);
                            }
                        }
                    }
                    else
                    {
                        parents = null;
                    }
                }
                return parents;
            }
        }

        /// <summary>
        /// Looked up on every access, so it is null whenever the device lacks the
        /// project-experiment feature or that feature does not implement the events interface.
        /// </summary>
        internal IProjectExperimentSupportEvents ProjectExperimentEventProvider => this.device.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderProjectExperimentSupport) as IProjectExperimentSupportEvents;

        /// <summary>
        /// Stored under the device extension's IP property name, so the same value also appears
        /// under that name in the grid.
        /// </summary>
        internal string TargetIPAddress
        {
            get
            {
                return DevicePropertyAccess.GetTargetIPAddress(this.IPAddressPropertyName);
            }
            set
            {
                DevicePropertyAccess.SetTargetIPAddress(this.IPAddressPropertyName, value);
            }
        }

        internal bool EnablePlatform
        {
            get
            {
                return this.DevicePropertyAccess.SerializedDeviceEnabled;
            }
            set
            {
                this.DevicePropertyAccess.SerializedDeviceEnabled = value;
            }
        }

        /// <summary>
        /// Runs the action through staInvoker when called off the STA thread, and otherwise inline
        /// on the current thread.
        /// </summary>
        private void CallOnMainThread(Action action)
        {
            if (this.staInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid fDelegate = new STAInvoker.STACallWrapperVoid(action);
                this.staInvoker.Call(fDelegate);
            }
            else
            {
                action();
            }
        }
        #endregion
        #endregion
        #endregion

        #region wishlist
        #region wl property grid
        /// <summary>
        /// Under automation a disconnected device with IP inheritance on has no address yet,
        /// because it is known only after connecting. So this throws a plain Exception with the
        /// unknown-address message.
        /// </summary>
        [Browsable(false)]
        public void CheckIfIpAddressIsKnown()
        {
            if (AutomationFlag.IsAutomated
                && this.ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected
                && InheritanceEnabled
                && IPAddressEnabled)
            {
                throw new Exception(InheritanceResources.IDS_PROP_INHERITANCE_IP_ADDRESS_UNKNOWN);
            }
        }

        /// <summary>
        /// With IP sync on, a disconnected device shows the automatic-assignment text, a connected
        /// one shows the inherited prefix followed by the address, and any other connection state
        /// shows an empty string. Without sync it shows the raw target address. The setter stores
        /// the raw value, not the display text.
        /// </summary>
        [Browsable(false)]
        public string IPAddressToDisplay
        {
            get
            {
                StringBuilder retVal = new StringBuilder();

                if (IPAddressEnabled)
                {
                    if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Disconnected))
                    {
                        retVal.Append(InheritanceResources.INHERIT_ECUIP_AUTOMATIC_ASSIGNMENT);
                    }
                    else if (this.ConnectionState.Equals(PlatformManagement.Automation.ConnectionState.Connected))
                    {
                        retVal.Append(InheritanceResources.INHERIT_ECUIP_INHERITED_PREFIX);
                        retVal.Append(TargetIPAddress);
                    }
                }
                else
                {
                    retVal.Append(TargetIPAddress);
                }
                return retVal.ToString();
            }
            set
            {
                TargetIPAddress = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(IPAddressPropertyName));
                }
            }
        }
        #endregion
        #region enable / disable inheritance
        /// <summary>
        /// Calls SwitchInheritanceState directly, bypassing the InheritanceEnabled setter's
        /// postponement flag and automation disconnect check.
        /// </summary>
        public virtual void EnableInheritance()
        {
            SwitchInheritanceState(true);
        }

        public virtual void DisableInheritance()
        {
            SwitchInheritanceState(false);
        }
        #endregion
        #region ApplicationProcess

        [Browsable(false)]
        public string IPAddressPropertyName => DeviceExtension.IPAddressPropertyName;

        /// <summary>
        /// Editable only while disconnected and only in the VVConvenience context, the only context
        /// in which the application name selects the parent address.
        /// </summary>
        [Browsable(false)]
        public bool ApplicationProcessEditable => ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected && IsApplicationProcessSupported;

        private bool IsApplicationProcessSupported => DeviceExtension.Context == InheritanceContext.VVConvenience;
        #endregion
        #endregion

        #region property grid


        #region grid layout

        #region PropGrid01
        #region Parent1
        /// <summary>
        /// Hidden from the grid by Browsable(false), yet it carries the grid attributes for its
        /// caption, editor and the ApplicationProcessEditable binding.
        /// </summary>
        [Browsable(false)]
        [SortOrder(110)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_APP_PROCESS", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_APP_PROCESS_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ApplicationProcessEditable", true)]
        [Editor(typeof(ApplicationProcessEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [HelpID(50491591)]
        public virtual string ApplicationProcess
        {
            get
            {
                return DevicePropertyAccess.SerializedApplicationProcess;
            }
            set
            {
                string appName = value;

                // Under automation the value is stored as given, but only while disconnected and
                // editable; otherwise COMException is thrown.
                if (AutomationFlag.IsAutomated)
                {
                    DeviceExtension.CheckDeviceStateDisconnected();

                    if (!ApplicationProcessEditable)
                    {
                        throw new COMException(InheritanceResources.INHERIT_ERROR_PROPERTY_NOT_WRITEABLE);
                    }
                }
                else
                {
                    // From the grid the text may be an entry's display form, so it is mapped back
                    // to a plain name. First the available applications are checked: an exact
                    // match of the display text, or text containing the display text minus its
                    // last character. Then the recent list is checked by exact display text.
                    // Unmatched text is kept as typed.
                    bool noMatchingApplicationNameFound = false;
                    foreach (ApplicationProcessName currentApplication in InheritanceHelpers.GetAvailableApplicationsList(DevicePropertyAccess.SerializedInheritFromPlatformGUID))
                    {
                        string currentApplicationName = currentApplication.ToString();
                        if (appName.Equals(currentApplicationName) || appName.Contains(currentApplicationName.Substring(0, currentApplicationName.Length - 1)))
                        {
                            appName = currentApplication.Name;
                            noMatchingApplicationNameFound = true;
                            break;
                        }
                    }

                    if (!noMatchingApplicationNameFound)
                    {
                        foreach (ApplicationProcessName recentApplication in DevicePropertyAccess.ApplicationProcessList)
                        {
                            string recentApplicationName = recentApplication.ToString();
                            if (appName.Equals(recentApplicationName))
                            {
                                appName = recentApplication.Name;
                                break;
                            }
                        }
                    }
                }

                AddUniqueRecentApplicationProcess(appName);

                // Stored before inherited values are refreshed, so RefreshIP sees the new name.
                DevicePropertyAccess.SerializedApplicationProcess = appName;

                // With inheritance on, the new name can change which parent application supplies
                // the address, so inherited values are refreshed.
                if (InheritanceEnabled)
                {
                    UpdateAffectedInheritanceProperties();
                }

                UpdateGrid("ApplicationProcess");
            }
        }

        [Browsable(false)]
        public List<string> ApplicationProcessList
        {
            // Builds the drop-down list. Recent names also found on the parent are tagged
            // foundAndRecent and listed first, in reverse order of the recent list. The remaining
            // found names follow, then the remaining recent names, all as display strings.
            // Example: recent [A, B] and found [B, C] give B, C, A.
            get
            {

                List<ApplicationProcessName> recentAppList = DevicePropertyAccess.ApplicationProcessList;
                List<ApplicationProcessName> foundAppList = InheritanceHelpers.GetAvailableApplicationsList(DevicePropertyAccess.SerializedInheritFromPlatformGUID);

                List<ApplicationProcessName> tempApplicationProcessNameList = new List<ApplicationProcessName>();

                for (int i = recentAppList.Count; i > 0; i--)
                {
                    ApplicationProcessName appName = recentAppList[i - 1];

                    if (foundAppList.Contains(appName))
                    {
                        tempApplicationProcessNameList.Add(new ApplicationProcessName(appName.Name, ApplicationOrigin.foundAndRecent));
                        foundAppList.Remove(appName);
                        recentAppList.Remove(appName);
                    }
                }

                List<string> applicationProcessNameList = new List<string>();
                applicationProcessNameList.AddRange(tempApplicationProcessNameList.Select(applicationProcess => applicationProcess.ToString()));
                applicationProcessNameList.AddRange(foundAppList.Select(applicationProcess => applicationProcess.ToString()));
                applicationProcessNameList.AddRange(recentAppList.Select(applicationProcess => applicationProcess.ToString()));

                return applicationProcessNameList;
            }
            set
            {
                // Each given name is added as a recent entry unless that name is already present.
                // A null or empty list changes nothing.
                if (value != null && value.Count > 0)
                {
                    List<ApplicationProcessName> applicationProcessNameList = value.Select(applicationProcessName => new ApplicationProcessName(applicationProcessName, ApplicationOrigin.unknown)).ToList();
                    foreach (ApplicationProcessName applicationProcess in applicationProcessNameList)
                    {
                        AddUniqueRecentApplicationProcess(applicationProcess.Name);
                    }
                }
            }
        }

        [Browsable(false)]
        public List<ApplicationProcessName> ApplicationProcessNameList
        {
            // Concatenates the recent entries and the parent's available applications without
            // removing duplicates. The setter replaces the stored recent list as a whole.
            get
            {
                List<ApplicationProcessName> recentAppList = DevicePropertyAccess.ApplicationProcessList;
                // Looked up by the stored parent id, as ApplicationProcessList does.
                List<ApplicationProcessName> foundAppList = InheritanceHelpers.GetAvailableApplicationsList(DevicePropertyAccess.SerializedInheritFromPlatformGUID);

                List<ApplicationProcessName> applicationProcessNameList = new List<ApplicationProcessName>();
                applicationProcessNameList.AddRange(recentAppList);
                applicationProcessNameList.AddRange(foundAppList);

                return applicationProcessNameList;
            }
            set
            {
                DevicePropertyAccess.ApplicationProcessList = value;
            }
        }
        #endregion

        #region parent2
        /// <summary>
        /// The grid enables the checkbox only while InheritanceIsAllowed holds, that is,
        /// disconnected with at least one candidate parent.
        /// </summary>
        [SortOrder(100)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_ENABLE", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_ENABLE_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("InheritanceIsAllowed", true)]
        [Browsable(true)]
        [HelpID(50491589)]
        public bool InheritanceEnabled
        {
            get
            {
                return DevicePropertyAccess.SerializedInheritanceEnabled;
            }
            set
            {
                // While this device is not yet in the experiment, the requested state is
                // remembered so that the parent sync runs once the platform is added.
                if (!InheritanceHelpers.ExperimentContainsPlatformWithGuid(this.device.PoExperimentName))
                {
                    this.PostponeProjectExperimentActivities = value;
                }

                if (AutomationFlag.IsAutomated)
                {
                    DeviceExtension.CheckDeviceStateDisconnected();
                }
                SwitchInheritanceState(value);
            }
        }

        /// <summary>
        /// The grid binds this through ParentTypeEditor and allows editing only while disconnected
        /// with inheritance on.
        /// </summary>
        [SortOrder(80)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_PARENT", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_PARENT_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("SelectParentIsAllowed", true)]
        [Browsable(true)]
        [Editor(typeof(ParentTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [HelpID(50491590)]
        public string InheritFromPlatform
        {
            get
            {
                // Reads the parent's display name, not its id, and only while inheritance is on.
                // Any other case yields NoPlatformAssigned. Under automation, reading while
                // inheritance is off throws COMException.
                bool parentEnabled = InheritanceEnabled;

                string currentParentPlatformGUID = string.Empty;

                if (AutomationFlag.IsAutomated && !parentEnabled)
                {
                    throw new COMException(InheritanceResources.IDS_PROP_INHERITANCE_ERROR_PROPERTY_DISABLED);
                }

                IPlatformObject parent = GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID);
                if (parent != null)
                {
                    currentParentPlatformGUID = parentEnabled ? parent.PoDisplayName : null;
                }

                if (string.IsNullOrEmpty(currentParentPlatformGUID))
                {
                    currentParentPlatformGUID = ParentTypeEditor.NoPlatformAssigned;
                }

                return currentParentPlatformGUID;
            }
            set
            {
                bool parentEnabled = InheritanceEnabled;
                string parentGUID = value;

                // Any caller needs a disconnected device. Under automation, inheritance must be on
                // and the value non-null, and the platform name is mapped to an id among the
                // supported platform types. Outside automation, the value is stored as given, so
                // it must already be a platform id.
                this.DeviceExtension.CheckDeviceStateDisconnected();

                if (AutomationFlag.IsAutomated)
                {
                    if (!parentEnabled)
                    {
                        throw new COMException(InheritanceResources.IDS_PROP_INHERITANCE_ERROR_PROPERTY_DISABLED);
                    }
                    else if (parentGUID == null)
                    {
                        throw new COMException(InheritanceResources.INHERIT_ERROR_CANNOT_MAP_PARENT);
                    }
                    parentGUID = InheritanceHelpers.GetGuidFromPlatformName(supportedPlatforms: (this.device as InheritanceDeviceExtensionBase)?.SupportedPlatforms, name: parentGUID);
                }
                if (!string.IsNullOrEmpty(parentGUID))
                {
                    // The old parent is detached before the new id is stored, because detaching
                    // resolves the parent from the stored id. Afterwards the new parent is
                    // attached and its values are pulled. An empty id throws ArgumentException.
                    DisconnectFromParentEvents();
                    this.DevicePropertyAccess.SerializedInheritFromPlatformGUID = parentGUID;
                    UpdateReferencesForParentEvents();

                    UpdateAffectedInheritanceProperties();
                    UpdateDisplayName(parentEnabled);
                }
                else
                {
                    throw new ArgumentException(InheritanceResources.INHERIT_ERROR_CANNOT_MAP_PARENT);
                }
            }
        }
        #endregion
        #endregion
        #region PropGrid02
        #region SimulationSettings
        /// <summary>
        /// Editing is bound to IPAddressInheritanceIsAllowed, which requires a disconnected device,
        /// inheritance on and a parent that supports IP inheritance.
        /// </summary>
        [SortOrder(40)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_IPADDRESS", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_IPADDRESS_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [Browsable(true)]
        [DependencyInvokeBinding("IPAddressInheritanceIsAllowed", true)]
        [HelpID(50491630)]
        public bool IPAddressEnabled
        {
            get
            {
                // Reads as false whenever the parent does not support IP inheritance, regardless
                // of the stored flag, so the flag takes effect only together with inheritance and
                // a supporting parent.
                if (!InheritIPAddressIsSupportedByParentPlatform)
                {
                    return false;
                }
                return DevicePropertyAccess.SerializedIPAddressEnabled && DevicePropertyAccess.SerializedInheritanceEnabled;
            }
            set
            {
                if (AutomationFlag.IsAutomated)
                {
                    if (!this.inheritanceFeature.SupportIPAddress)
                    {
                        throw new NotSupportedException();
                    }
                    DeviceExtension.CheckDeviceStateDisconnected();

                    if (!InheritanceEnabled)
                    {
                        throw new COMException(InheritanceResources.IDS_PROP_INHERITANCE_ERROR_PROPERTY_DISABLED);
                    }
                }
                // The parent-support check applies to grid and automation callers alike.
                // HandleIPAddress then runs before the flag is stored, so it can still tell
                // whether sync was already on.
                if (!InheritIPAddressIsSupportedByParentPlatform)
                {
                    throw new COMException(InheritanceResources.INHERIT_ERROR_IP_NOT_SUPPORTED);
                }
                HandleIPAddress(value);
                DevicePropertyAccess.SerializedIPAddressEnabled = value;
                UpdateGrid("IPAddressEnabled");
            }
        }

        [SortOrder(0)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_MODEL_EX", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_MODEL_EX_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("ModelIsExecutedInRealTimeEnabledInheritanceIsAllowed", true)]
        [HelpID(50491594)]
        public virtual bool ModelIsExecutedInRealTimeEnabled
        {
            get
            {
                // The stored flag counts only while inheritance is on, so disabling inheritance
                // hides it without erasing it.
                return DevicePropertyAccess.SerializedModelIsExecutedInRealTimeEnabled && DevicePropertyAccess.SerializedInheritanceEnabled;
            }
            set
            {
                if (AutomationFlag.IsAutomated)
                {
                    if(!this.inheritanceFeature.SupportModelIsExecutedInRealTime)
                    {
                        throw new NotSupportedException();
                    }
                    DeviceExtension.CheckDeviceStateDisconnected();

                    if (!InheritanceEnabled)
                    {
                        throw new COMException(InheritanceResources.IDS_PROP_INHERITANCE_ERROR_PROPERTY_DISABLED);
                    }
                }

                // The internal setter stores the flag and applies the effective mode. When sync is
                // turned off, the user's saved mode is written explicitly as well. Afterwards, if
                // the XGridProvider feature is present, the XGrid is refreshed.
                ModelIsExecutedInRealTimeEnabledInternal = value;

                if (!value)
                {
                    bool currentExecutionMode = DevicePropertyAccess.UserRealtimeExecutionMode;
                    this.SetModelIsExecutedInRealTimePropertyInternal(currentExecutionMode);
                }

                IXGridProvider xGridProvider = this.device.FeatureManager.GetFeature("XGridProvider") as IXGridProvider;

                xGridProvider?.RefreshXGrid();

                UpdateGrid("ModelIsExecutedInRealTimeEnabled");
            }
        }

        [SortOrder(20)]
        [LocalizableDisplayName("IDS_PROP_INHERITANCE_SIMTIMEGRP", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [LocalizableDescription("IDS_PROP_INHERITANCE_SIMTIMEGRP_DESC", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
        [DependencyInvokeBinding("SwitchingSTGInheritanceIsAllowed", true)]
        [HelpID(50491593)]
        public virtual bool SimulationTimeGroupEnabled
        {
            get
            {
                // Reads as false whenever group inheritance is not allowed, for example when the
                // feature or the parent does not support it, or inheritance is off.
                if (!STGInheritanceIsAllowed)
                {
                    return false;
                }
                return DevicePropertyAccess.SerializedSimulationTimeGroupEnabled && DevicePropertyAccess.SerializedInheritanceEnabled;
            }
            set
            {
                if (AutomationFlag.IsAutomated)
                {
                    if (!this.inheritanceFeature.SupportSimulationTimeGroup)
                    {
                        throw new NotSupportedException();
                    }
                    DeviceExtension.CheckDeviceStateDisconnected();
                }
                // Unlike the IP and execution mode setters, the inheritance-on and
                // switching-allowed checks here apply to grid callers too, not only under
                // automation. Switching also requires a disconnected device.
                if (!InheritanceEnabled)
                {
                    throw new COMException(InheritanceResources.IDS_PROP_INHERITANCE_ERROR_PROPERTY_DISABLED);
                }
                if (!SwitchingSTGInheritanceIsAllowed)
                {
                    throw new COMException(InheritanceResources.INHERIT_ERROR_STG_NOT_SUPPORTED);
                }

                this.SwitchSimulationTimeGroupState(value);
                UpdateGrid("SimulationTimeGroupEnabled");
            }
        }
        #endregion

        #region Dependency Invoke Binding
        /// <summary>
        /// Gives SetValue the same guards the grid bindings use. ApplicationProcess is checked only
        /// for a disconnected device, and SynchronizeTimeBase uses STGInheritanceIsAllowed, which
        /// ignores the connection state. Unknown types return false.
        /// </summary>
        public bool GetDependencyInvokeBinding(InheritanceSettingsType type)
        {
            bool retVal = false;
            switch (type)
            {
                case InheritanceSettingsType.ApplicationProcess:
                    retVal = this.ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected;
                    break;
                case InheritanceSettingsType.InheritanceEnabled:
                    retVal = InheritanceIsAllowed;
                    break;
                case InheritanceSettingsType.ParentId:
                    retVal = SelectParentIsAllowed;
                    break;
                case InheritanceSettingsType.SynchronizeIpAddress:
                    retVal = IPAddressInheritanceIsAllowed;
                    break;
                case InheritanceSettingsType.SynchronizeSynchronizationMethod:
                    retVal = ModelIsExecutedInRealTimeEnabledInheritanceIsAllowed;
                    break;
                case InheritanceSettingsType.SynchronizeTimeBase:
                    retVal = STGInheritanceIsAllowed;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Membership is changed before the flag is stored, so ResynchronizeTimeGroupMembership
        /// still sees the old flag when deciding whether to back up the current group.
        /// </summary>
        private void SwitchSimulationTimeGroupState(bool value)
        {
            if (value)
            {
                ResynchronizeTimeGroupMembership(true);
            }
            else
            {
                ResetSimulationTimeGroupMembership();
            }

            DevicePropertyAccess.SerializedSimulationTimeGroupEnabled = value;
        }
        #endregion
        #endregion
        #endregion
        #region Enable Areas
        [Browsable(false)]
        public bool InheritanceIsAllowed
        {
            // True only when disconnected with at least one candidate parent. As a side effect, a
            // non-null but empty candidate list with inheritance stored on turns inheritance off
            // through its setter. A null list does not trigger that.
            get
            {
                var parents = InheritFromPlatformList;
                bool isDisconnected = (ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected);
                bool parentsIsNotNull = (parents != null);
                bool parentsHasPlatformsAvailable = (parents != null && parents.Count > 0);
                bool inheritonaceIsAllowed = isDisconnected && parentsHasPlatformsAvailable;

                if (parentsIsNotNull && DevicePropertyAccess.SerializedInheritanceEnabled && parents.Count == 0)
                {
                    this.InheritanceEnabled = false;
                }
                return inheritonaceIsAllowed;
            }
        }

        [Browsable(false)]
        public bool STGInheritanceIsAllowed
        {
            // False when the feature lacks group support or inheritance is off. Otherwise the
            // helper decides for the stored parent, which is resolved only through
            // InheritanceHelpers and not through AdditionalParentsFunctor.
            get
            {
                if (!this.inheritanceFeature.SupportSimulationTimeGroup)
                {
                    return false;
                }
                bool isAllowed = false;
                if (InheritanceEnabled)
                {
                    isAllowed = InheritanceHelpers.CheckForSTGInheritanceAllowed(InheritanceHelpers.GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID));
                }
                return isAllowed;
            }
        }

        /// <summary>
        /// Group inheritance may only be switched while it is allowed and the device is
        /// disconnected.
        /// </summary>
        [Browsable(false)]
        public bool SwitchingSTGInheritanceIsAllowed => STGInheritanceIsAllowed && ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected;

        /// <summary>
        /// The parent can be chosen only while disconnected with inheritance on.
        /// </summary>
        [Browsable(false)]
        public bool SelectParentIsAllowed => ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected && InheritanceEnabled;

        [Browsable(false)]
        public bool IPAddressInheritanceIsAllowed
        {
            // Requires IP support in the feature flags, a disconnected device, inheritance on and
            // a parent that permits IP inheritance.
            get
            {
                if (!this.inheritanceFeature.SupportIPAddress)
                {
                    return false;
                }
                return ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected && InheritanceEnabled && InheritIPAddressIsSupportedByParentPlatform;
            }
        }

        [Browsable(false)]
        public bool InheritIPAddressIsSupportedByParentPlatform
        {
            // False while inheritance is off. Otherwise the helper checks the parent resolved
            // through InheritanceHelpers by the stored id.
            get
            {
                bool isSupported = false;
                if (InheritanceEnabled)
                {
                    isSupported = InheritanceHelpers.CheckForIPInheritanceAllowed(InheritanceHelpers.GetPlatformObjectFromID(DevicePropertyAccess.SerializedInheritFromPlatformGUID));
                }
                return isSupported;
            }
        }

        [Browsable(false)]
        public bool ModelIsExecutedInRealTimeEnabledInheritanceIsAllowed
        {
            // Requires feature support for the execution mode, a disconnected device and
            // inheritance on.
            get
            {
                if (!this.inheritanceFeature.SupportModelIsExecutedInRealTime)
                {
                    return false;
                }
                return ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected && InheritanceEnabled;
            }
        }

        /// <summary>
        /// Used by the experiment-opened handler to decide on an automatic connect: disconnected,
        /// enabled and holding an inherited address other than the default.
        /// </summary>
        [Browsable(false)]
        internal bool DeviceIsAllowedToConnectToParent => ConnectionState == PlatformManagement.Automation.ConnectionState.Disconnected && DevicePropertyAccess.SerializedDeviceEnabled && this.IsInheritedIpAddressAvailable;

        /// <summary>
        /// Compares the stored target address with the default IP, so the target address must not
        /// be null when this is read.
        /// </summary>
        [Browsable(false)]
        public bool IsInheritedIpAddressAvailable => !TargetIPAddress.Equals(InheritanceHelpers.DefaultIP);

        /// <summary>
        /// Passes the requested state through unless it is true and inheritance is on; in that case
        /// the parent's enable state decides. Example: state true, inheritance on, parent disabled
        /// gives false.
        /// </summary>
        [Browsable(false)]
        public bool IsEnablePlatformEditable(bool state)
        {
            bool isEditable = state;
            if (isEditable && InheritanceEnabled)
            {
                isEditable = ParentIsEnabled;
            }
            return isEditable;
        }


        /// <summary>
        /// prevent changing the model execution time, while model is executed on hardware
        /// </summary>
        public void CheckIfSettingModelIsExecutedInRealTimeIsAllowed()
        {
            // Applies the same condition as the ModelIsExecutedInRealTime setter, so a caller can
            // test before trying to write the mode.
            if (AutomationFlag.IsAutomated && InheritanceEnabled && this.ModelIsExecutedInRealTimeEnabled == true)
            {
                throw new InvalidOperationException(InheritanceResources.IDS_PROP_MODEL_IS_EXECUTED_NOT_ALLOWED);
            }
        }
        #endregion
        #endregion

        #region IDisposable
        /// <summary>
        /// Makes Dispose idempotent: once set, later calls do nothing.
        /// </summary>
        private bool disposed = false;

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Only an explicit Dispose detaches the handlers. The finalizer path skips this
                // step.
                if (disposing)
                {
                    // Handle managed resources.
                    HandleEventSubscription(false);
                    HandleUpdateRelevantEvents(false);
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Detaches all handlers and suppresses the finalizer, since nothing is left for it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
