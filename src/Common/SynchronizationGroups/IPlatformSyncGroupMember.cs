namespace torneTec.PlatformObjects.Common.SynchronizationGroups
{
    /// <summary>
    /// A platform that can be a member of a simulation time group; it passes the group's clock to its device.
    /// </summary>
    public interface IPlatformSyncGroupMember
    {
        bool SyncGroupMember { get; set; }
        bool SyncGroupMaster { get; set; }
        bool HasMasterReferenceClock { get; }
        bool UseSimTimestamps { set; }
        bool UseTimeStampRounding { get; set; }
        void disableMasterReferenceClock();
        void enableMasterReferenceClock(object masterReferenceClock);
        object getReferenceClock();
    }
}
