namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    /// <summary>
    /// Specifies which MCS application file was used.
    /// </summary>
    public enum ApplicationOrigin
    {
        /// <summary>
        /// Origin of MCS application file unknown.
        /// </summary>
        unknown = 1,

        /// <summary>
        /// MCS application file was found in file system or it was added by search/autoadd.
        /// </summary>
        found,

        /// <summary>
        /// MCS application file was loaded last time.
        /// </summary>
        recent,

        /// <summary>
        /// MCS application file was found in file system or it was added by search/autoadd and the MCS application file was loaded last time.
        /// </summary>
        foundAndRecent
    }
}
