namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    /// <summary>
    /// Collection of common dependency bindings.
    /// </summary>
    public static class DependencyBindings
    {
        /// <summary>
        /// Dependency binding for enabling <see cref="torneTec.PlatformManagement.Automation.IPmDeviceWithResynchronization.PlatformResynchronized"/> event.
        /// </summary>
        /// <remarks>
        /// This binding is checked by <see cref="torneTec.PlatformManagement.Automation.IPmDeviceWithResynchronization"/> consumers.
        /// </remarks>
        public const string EnableResynchronizePlatform = "9F5E8585-0CE4-4E71-B49D-5AE32F6CAE71";

        /// <summary>
        /// Dependency binding for enabling the "ModelIsExecutedInRealTime" configuration.
        /// </summary>
        /// <remarks>
        /// When binding is set, "ModelIsExecutedInRealTime" configuration is not available for editing and the value is set by the existing dependencies.
        /// </remarks>
        public const string ModelIsExecutedInRealTimeEnabled = "E72DA260-DF4E-4EF9-BC6C-C8568D0B9D24";
    }
}
