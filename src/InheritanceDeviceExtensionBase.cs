/*
 * Base for device extensions that take part in inheritance. It owns a lazily built
 * InheritanceSettings object and routes connection, information and sync-group requests through it
 * or through the device. The settings are built on first access, and the convenience variant is
 * chosen when Context reports VVConvenience. Create subscribes the settings to events after a
 * successful base create, and Dispose releases them. Before a connection, and on every
 * IsConnectPossible query, the inherited IP is determined: first from bus access manager addresses
 * when that is the context, then by a refresh when inheritance and IP inheritance are both on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.DeviceInterfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformManagement.Foundation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.PlatformObjects.Common.Inheritance.Helpers;
using torneTec.ExceptionLogger;
using torneTec.PlatformObjects.Common.Inheritance.Settings;
using torneTec.PlatformObjects.Common.SynchronizationGroups;
using torneTec.Common.Automation;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Inheritance device extension
    /// </summary>
    public abstract class InheritanceDeviceExtensionBase : DeviceExtensionBase, IPlatformSyncGroupMember, IVirtualValidationProperties
    {
        /// <summary>
        /// Holds the settings until they are first used; the InheritanceSettings property triggers
        /// their creation.
        /// </summary>
        private readonly Lazy<InheritanceSettings> inheritanceSettings;

        /// <summary>
        /// Gets the name of the IP address property used in settings page for simulators and offline simulators
        /// </summary>
        /// <remarks>Is overriden by properties which do have that property</remarks>
        [Browsable(false)]
        public abstract string IPAddressPropertyName
        { get; }

        /// <summary>
        /// Per-instance set returned by SupportedPlatforms; derived classes can override that
        /// property to report other types.
        /// </summary>
        private readonly HashSet<PfmPlatformType> compatiblePlatformTypesList = new HashSet<PfmPlatformType>()
{
            PfmPlatformType.EventSimulator,
            PfmPlatformType.Simulator,
            PfmPlatformType.RealEcu,
            PfmPlatformType.CalibrationService
};
        /// <summary>
        /// Initializes a new instance of the <see cref="InheritanceDeviceExtensionBase"/> class.
        /// </summary>
        protected InheritanceDeviceExtensionBase()
        {
            // Creation is deferred to first access, so the virtual Context and InheritanceFeature
            // members are evaluated after derived constructors have run, not during base
            // construction.
            this.inheritanceSettings = new Lazy<InheritanceSettings>(() => { return this.CreateInheritanceSettings(); });
        }

        /// <summary>
        /// Creates the inheritance settings.
        /// </summary>
        /// <returns>Instance of inheritancesettings</returns>
        protected InheritanceSettings CreateInheritanceSettings()
        {
            // Only VVConvenience gets the convenience variant; with the default Context of
            // BusAccessManager, the plain InheritanceSettings is built. Context is read only once,
            // so a later change in what it returns does not change the type of the settings.
            if (this.Context == InheritanceContext.VVConvenience)
            {
                return new VVConvenienceInheritanceSettings(this, this.InheritanceFeature);
            }
            else
            {
                return new InheritanceSettings(this, this.InheritanceFeature);
            }
        }

        /// <summary>
        /// Gets the inheritance feature.
        /// </summary>
        /// <value>IInheritanceFeature.</value>
        protected virtual IInheritanceFeature InheritanceFeature
        {
            get
            {
                // A new feature object is created on each access; CreateInheritanceSettings reads
                // it once.
                return new InheritanceFeature();
            }
        }

        /// <summary>
        /// Defines for certain occasions, e.g. BusAccessManager, a different behavior like not setting a target IP address.
        /// </summary>
        /// <value>The context.</value>
        [Browsable(false)]
        public virtual InheritanceContext Context
        {
            // This default context also makes AddBamIp add bus access manager addresses before
            // every connect.
            get { return InheritanceContext.BusAccessManager; }
        }

        /// <summary>
        /// Gets the supported platforms.
        /// </summary>
        /// <value>The supported platforms.</value>
        [Browsable(false)]
        public virtual IReadOnlyCollection<PfmPlatformType> SupportedPlatforms
        {
            get
            {
                return compatiblePlatformTypesList;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override bool EnablePlatformEditable
        {
            get
            {
                // Editable only when both the base and the inheritance settings allow it; the
                // settings are not consulted when the base already says no.
                bool enabled = false;
                if (base.EnablePlatformEditable)
                {
                    enabled = this.InheritanceSettings.IsEnablePlatformEditable(true);
                }
                return enabled;
            }
        }

        /// <summary>
        /// Gets the inheritance settings.
        /// </summary>
        /// <value>The inheritance settings.</value>
        [LocalizableCategory("Cat_InheritSettings", "torneTec.PlatformObjects.Common.Inheritance.Resources.InheritanceResources", "torneTec.PlatformBase", 27500)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [HelpID(0x302703B)]
        public InheritanceSettings InheritanceSettings
        {
            get { return this.inheritanceSettings.Value; }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool ModelIsExecutedInRealTime
        {
            // Both accessors delegate to the settings object and create it on first use.
            get { return this.InheritanceSettings.ModelIsExecutedInRealTime; }
            set { this.InheritanceSettings.ModelIsExecutedInRealTime = value; }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool ModelIsExecutedInRealTimeEditable
        {
            get { return true; }
        }

        /// <inheritdoc />
        public override bool Create(object featureManager, object configuration)
        {
            // Events are subscribed only after the base create succeeds, so a failed create leaves
            // the settings unsubscribed.
            bool ok = base.Create(featureManager, configuration);
            if (ok)
            {
                this.InheritanceSettings.HandleEventSubscription(true);
            }
            return ok;
        }

        private void AddBamIp()
        {
            // Addresses are added from InheritanceHelpers only in the bus access manager context.
            if (this.Context == InheritanceContext.BusAccessManager)
            {
                InheritanceHelpers.AddIPaddressesForBAM(this);
            }
        }

        private void AddVEcuIp()
        {
            // The settings refresh their inherited IP only when both inheritance and IP address
            // inheritance are on.
            if (this.InheritanceSettings.InheritanceEnabled && this.InheritanceSettings.IPAddressEnabled)
            {
                this.InheritanceSettings.RefreshIP();
            }
        }

        private void DetermineInheritedIp()
        {
            // Bus access manager addresses are added before the virtual ECU refresh runs.
            this.AddBamIp();
            this.AddVEcuIp();
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override bool IsConnectPossible
        {
            get
            {
                // This getter has side effects: each query re-runs the IP determination before
                // asking the settings whether an inherited address is available.
                this.DetermineInheritedIp();
                return this.InheritanceSettings.IsInheritedIpAddressAvailable;
            }
        }

        /// <inheritdoc />
        protected override void ConnectInternal()
        {
            // The inherited IP is brought up to date before the base connection logic runs.
            this.DetermineInheritedIp();
            base.ConnectInternal();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (this.Disposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                    // A failure while disposing the settings is logged and not rethrown, so
                    // base.Dispose still runs. If the settings were never created, this access
                    // creates them first.
                    this.InheritanceSettings.Dispose();
                }
                catch (Exception ex)
                {
                    UnexpectedExceptionLogFactory.CreateLogger(nameof(InheritanceDeviceExtensionBase)).Error(ex);
                }
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        public void disableMasterReferenceClock()
        {
            // The sync-group members forward to the device only when it implements
            // ISyncGroupMember; otherwise they do nothing, return false or return null.
            if (this.Device is ISyncGroupMember)
            {
                ((ISyncGroupMember)this.Device).disableMasterReferenceClock();
            }
        }

        /// <inheritdoc />
        public void enableMasterReferenceClock(object masterReferenceClock)
        {
            if (this.Device is ISyncGroupMember)
            {
                ((ISyncGroupMember)this.Device).enableMasterReferenceClock(masterReferenceClock);
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool SyncGroupMember
        {
            get
            {
                return this.Device is ISyncGroupMember ? ((ISyncGroupMember)this.Device).SyncGroupMember : false;
            }
            set
            {
                if (this.Device is ISyncGroupMember)
                {
                    ((ISyncGroupMember)this.Device).SyncGroupMember = value;
                }

                // Called even when the device is not a sync-group member, so the settings see
                // every manual membership change.
                this.InheritanceSettings.HandleManualSimulationTimeGroupOverride();
            }
        }

        /// <inheritdoc />
        public object getReferenceClock()
        {
            if (this.Device is ISyncGroupMember)
            {
                object reference;
                // A return code of 0 means the clock was delivered. Any other code, or a device
                // without the interface, gives null.
                if (((ISyncGroupMember)this.Device).getReferenceClock(out reference) == 0)
                {
                    return reference;
                }
            }
            return null;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool HasMasterReferenceClock
        {
            get
            {
                bool hasMasterClock = false;
                if (this.Device is ISyncGroupMember)
                {
                    hasMasterClock = ((ISyncGroupMember)this.Device).HasMasterReferenceClock;
                }
                return hasMasterClock;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool SyncGroupMaster
        {
            get
            {
                return this.Device is ISyncGroupMember ? ((ISyncGroupMember)this.Device).SyncGroupMaster : false;
            }
            set
            {
                if (this.Device is ISyncGroupMember)
                {
                    ((ISyncGroupMember)this.Device).SyncGroupMaster = value;
                }
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool UseSimTimestamps
        {
            set
            {
                if (this.Device is ISyncGroupMember)
                {
                    ((ISyncGroupMember)this.Device).UseSimTimestamps = value;
                }
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public bool UseTimeStampRounding
        {
            get
            {
                bool useRounding = false;
                if (this.Device is ISyncGroupMember)
                {
                    useRounding = ((ISyncGroupMember)this.Device).UseTimeStampRounding;
                }
                return useRounding;
            }
            set
            {
                if (this.Device is ISyncGroupMember)
                {
                    ((ISyncGroupMember)this.Device).UseTimeStampRounding = value;
                }
            }
        }

        /// <inheritdoc />
        public override bool HasInformation(ExtensionInformation information)
        {
            bool result;
            switch (information)
            {
                // These four kinds of information are served by this class regardless of the base
                // implementation.
                case ExtensionInformation.ApplicationProcess:                
                case ExtensionInformation.InheritanceSettings:
                case ExtensionInformation.DisplayName:
                case ExtensionInformation.TaskReservation:
                    result = true;
                    break;
                default:
                    result = base.HasInformation(information);
                    break;
            }

            return result;
        }

        /// <inheritdoc />
        public override object GetInformation(ExtensionInformation information)
        {
            object value;
            switch (information)
            {
                // ApplicationProcess returns the settings' ApplicationProcess value, while the
                // other three kinds all return the settings object itself.
                case ExtensionInformation.ApplicationProcess:
                    value = this.InheritanceSettings.ApplicationProcess;
                    break;
                case ExtensionInformation.InheritanceSettings:
                case ExtensionInformation.DisplayName:
                case ExtensionInformation.TaskReservation:
                    value = this.InheritanceSettings;
                    break;
                default:
                    value = base.GetInformation(information);
                    break;
            }
            return value;
        }

        /// <inheritdoc/>
        public void UpdateAvailableRemoteResources(List<string> platformsToBeIgnored = null)
        {
            // Collects the experiment platforms' addresses, passing platformsToBeIgnored through,
            // and folds them together one by one with IPAddressCombiner, starting from an empty
            // string.
            List<string> ipAddresses = InheritanceHelpers.GetIPAddressesFromExperimentPlatforms(platformsToBeIgnored);

            // convert list to string
            string combinedIPAddress = string.Empty;
            if (ipAddresses.Count > 0)
            {
                foreach (var address in ipAddresses)
                {
                    combinedIPAddress = Common.IPAddressCombiner.Combine(combinedIPAddress, address);
                }
            }

            // An empty address list sets TargetIPAddress to an empty string.
            this.InheritanceSettings.TargetIPAddress = combinedIPAddress;
        }

    }
}
