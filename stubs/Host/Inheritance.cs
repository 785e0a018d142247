// Stand-in for the host's side of inheritance: the experiment's platform access and its simulation time
// groups (torneTec.InterfaceDefinitions.CDNGPlatformManagement, torneTec.ControlDeskInterfaces.SimulationTimeGroups),
// the experiment's navigator items and grid refresh, the inheritance settings as the platform management
// sets them up, the platform events a child listens to and the device's synchronization interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;

namespace torneTec.InterfaceDefinitions.CDNGPlatformManagement
{
    public enum ExperimentPlatformAccessScope { Experiment }

    public class ExperimentPlatformAccessBaseEventArgs : EventArgs { }

    public class ExperimentPlatformAccessEventArgs : ExperimentPlatformAccessBaseEventArgs
    {
        public string PlatformName { get; set; }
    }

    /// <summary>The platforms of the open experiment and the changes to them.</summary>
    public interface IExperimentPlatformAccess
    {
        IEnumerable<IPlatformObject> GetPlatforms(ExperimentPlatformAccessScope scope);
        IPlatformObject GetPlatform(string experimentName);
        event EventHandler<ExperimentPlatformAccessEventArgs> PlatformAdded;
        event EventHandler<ExperimentPlatformAccessEventArgs> PlatformRemoving;
        event EventHandler<ExperimentPlatformAccessEventArgs> PlatformRemoved;
        event EventHandler<ExperimentPlatformAccessEventArgs> PlatformReplaced;
        event EventHandler<ExperimentPlatformAccessBaseEventArgs> PlatformsDestroying;
    }

    /// <summary>A platform whose model runs in real time or offline.</summary>
    public interface IVirtualValidationProperties
    {
        bool ModelIsExecutedInRealTime { get; set; }
        bool ModelIsExecutedInRealTimeEditable { get; }
    }
}

namespace torneTec.ControlDeskInterfaces.SimulationTimeGroups
{
    public interface ISimulationTimeGroupProvider
    {
        void GetSyncGroupByContainingPlatform(string platform, out string group);
        void AddPlatformObjectToSyncGroup(string platform, string group);
        void RemovePlatformObjectFromSyncGroup(string platform, string group);
    }
}

namespace torneTec.CDNGPlatformManagementInterfaces
{
    using torneTec.ControlDeskInterfaces.SimulationTimeGroups;
    using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
    using torneTec.InterfaceDefinitions.PlatformManagement.PlatformUtilitiesInterfaces;
    using torneTec.ProjectExperimentInternalLib5;

    /// <summary>
    /// The experiment of a host (a test, the example): the platforms it is handed, in order, the
    /// simulation time group of each and the names its navigator shows them with. Adding and removing
    /// raise the experiment's events; Open raises the experiment-opened event.
    /// </summary>
    public class ExperimentPlatforms : IExperimentPlatformAccess, ISimulationTimeGroupProvider, IProjectExperimentSupportEvents, IProjectExperimentHelper2
    {
        private readonly List<IPlatformObject> platforms = new List<IPlatformObject>();

        public Dictionary<string, string> Groups { get; } = new Dictionary<string, string>();

        /// <summary>The navigator's names of the platforms, by experiment name.</summary>
        public Dictionary<string, string> NavigatorNames { get; } = new Dictionary<string, string>();

        public event EventHandler<ProjectExperimentEventArgs> OnExperimentClosing;
        public event EventHandler<ProjectExperimentEventArgs> OnExperimentClosed;
        public event EventHandler<ProjectExperimentEventArgs> OnExperimentOpened;

        public void Open() { OnExperimentOpened?.Invoke(this, new ProjectExperimentEventArgs()); }

        public bool IsPlatformInExperiment(object platform) { return platforms.Contains(platform); }

        // The navigator item of a platform is the platform itself.
        public object GetCorrespondingPlatformItem(object platform, bool create) { return IsPlatformInExperiment(platform) ? platform : null; }

        public object GetCorrespondingMpMemberItem(object platform, bool create) { return null; }

        public void SetNavigatorItemDisplayName(object item, string displayName) { NavigatorNames[((IPlatformObject)item).PoExperimentName] = displayName; }

        public event EventHandler<ExperimentPlatformAccessEventArgs> PlatformAdded;
        public event EventHandler<ExperimentPlatformAccessEventArgs> PlatformRemoving;
        public event EventHandler<ExperimentPlatformAccessEventArgs> PlatformRemoved;
        public event EventHandler<ExperimentPlatformAccessEventArgs> PlatformReplaced;
        public event EventHandler<ExperimentPlatformAccessBaseEventArgs> PlatformsDestroying;

        public void Add(IPlatformObject platform)
        {
            platforms.Add(platform);
            PlatformAdded?.Invoke(this, new ExperimentPlatformAccessEventArgs { PlatformName = platform.PoExperimentName });
        }

        public void Remove(IPlatformObject platform)
        {
            var e = new ExperimentPlatformAccessEventArgs { PlatformName = platform.PoExperimentName };
            PlatformRemoving?.Invoke(this, e);
            platforms.Remove(platform);
            PlatformRemoved?.Invoke(this, e);
        }

        public IEnumerable<IPlatformObject> GetPlatforms(ExperimentPlatformAccessScope scope) { return platforms.ToList(); }

        public IPlatformObject GetPlatform(string experimentName) { return platforms.FirstOrDefault(p => p.PoExperimentName == experimentName); }

        // A platform in no group is in the group of empty name.
        public void GetSyncGroupByContainingPlatform(string platform, out string group) { group = Groups.TryGetValue(platform ?? string.Empty, out string name) ? name : string.Empty; }

        public void AddPlatformObjectToSyncGroup(string platform, string group) { Groups[platform] = group; }

        public void RemovePlatformObjectFromSyncGroup(string platform, string group)
        {
            if (Groups.TryGetValue(platform, out string current) && current == group)
            {
                Groups.Remove(platform);
            }
        }
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>One part of a real-time application loaded on a platform.</summary>
    public interface IRealTimeApplicationPart
    {
        string Name { get; }
        string IPAddress { get; }
    }

    /// <summary>The real-time application events of a platform.</summary>
    public interface IRTPEvents
    {
        event EventHandler<RTPEventArgs> RealTimeApplicationLoaded;
        event EventHandler<RTPEventArgs> RealTimeApplicationStarted;
        event EventHandler<RTPEventArgs> RealTimeApplicationStopped;
        event EventHandler<RTPEventArgs> RealTimeApplicationUnloaded;
        event EventHandler<RTPEventArgs> RealTimeApplicationUnloadAttemptUpcoming;
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformUtilitiesInterfaces
{
    public interface IProjectExperimentHelper2 : torneTec.ProjectExperimentInternalLib5.IProjectExperimentHelper
    {
        object GetCorrespondingMpMemberItem(object platform, bool create);
        void SetNavigatorItemDisplayName(object item, string displayName);
    }

    public interface IXGridProvider
    {
        void RefreshXGrid();
    }
}

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal
{
    public enum InheritanceSettingsType { ApplicationProcess, InheritanceEnabled, ParentId, SynchronizeIpAddress, SynchronizeSynchronizationMethod, SynchronizeTimeBase }

    /// <summary>Inheritance settings as the platform management sets them up: further parents and which platforms show.</summary>
    public interface IPropertiesInheritance
    {
        Func<List<IPlatformObject>> AdditionalParentsFunctor { get; set; }
        bool ShowExperimentPlatforms { get; set; }
    }

    public interface IPropertiesInheritancePropertyGrid { }
}

namespace torneTec.InterfaceDefinitions.DeviceInterfaces
{
    /// <summary>A device that can be a member of a simulation time group.</summary>
    public interface ISyncGroupMember
    {
        bool SyncGroupMember { get; set; }
        bool SyncGroupMaster { get; set; }
        bool HasMasterReferenceClock { get; }
        bool UseSimTimestamps { set; }
        bool UseTimeStampRounding { get; set; }
        void disableMasterReferenceClock();
        void enableMasterReferenceClock(object masterReferenceClock);
        int getReferenceClock(out object referenceClock);
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfaces
{
    public enum DeviceSynchronizationModes { OfflineSynchronization = 1, RealtimeUnsynchronizedMode = 2 }
}
