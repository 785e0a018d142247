namespace torneTec.PlatformObjects.DoIP
{
    /// <summary>
    /// Interface defining access to part of validity of selectable interface.
    /// </summary>
    public interface IInterfaceSelectionAccess
    {
        /// <summary>
        /// Defines, if an Ethernet-Interface is valid.
        /// </summary>
        bool Valid
        {
            // This is settable, so callers can mark the current selection as valid or invalid
            // after checking it.
            get;
            set;
        }

        /// <summary>
        /// Updates available interfaces.
        /// </summary>
        void UpdateAvailableChannelsAndCurrentSelection();
    }
}
