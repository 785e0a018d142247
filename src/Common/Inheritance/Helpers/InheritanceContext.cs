namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    /// <summary>
    /// Specifies the context in which the <see cref="torneTec.PlatformObjects.DeviceExtensionBase.InheritConfigurationsFromLayout"/> method is called.
    /// </summary>
    public enum InheritanceContext
    {
        /// <summary>
        /// Specifies the call as made from the BAM.
        /// </summary>
        BusAccessManager = 0,

        /// <summary>
        /// Specifies the call as made from a VV convenience means.
        /// </summary>
        VVConvenience
    }
}
