namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    /// <summary>
    /// ErrorTypes contains possible errors of the EntityDescModule.exe.
    /// </summary>
    public enum ErrorTypes
    {
        /// <summary>
        /// No error occured.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// No MCS application loaded, when calling EntityDescModule.exe.
        /// </summary>
        NoApplicationLoaded,

        /// <summary>
        /// No application name was retrieved from the MCS application file.
        /// </summary>
        NoApplicationName,

        /// <summary>
        /// The retrieved MCS application name differs from the MCS application name in the MCS application file directory.
        /// </summary>
        NoMatchingApplicationNameFound,

        /// <summary>
        /// No "LayoutId" was found for any platform object.
        /// </summary>
        NoParentID,

        /// <summary>
        /// No platform object was found in the MCS application file directory.
        /// </summary>
        NoPlatformObjectFound
    }
}
