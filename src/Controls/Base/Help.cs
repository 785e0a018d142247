namespace torneTec.PlatformObjects.Controls.Base
{
    using System.Runtime.InteropServices;

    using torneTec.Common.Help;
    using torneTec.Common.Types.Utilities;

    /// <summary>
    /// Wrapper class to access the help functionality.
    /// </summary>
    [ComVisible(false)]
    internal static class Help
    {
        /// <summary>
        /// Open the help document and search for string.
        /// </summary>
        /// <param name="helpId">A string representing the help id.</param>
        public static void DisplayHelp(string helpId)
        {
            // Requires an IHelpDesk service to be registered. An empty first argument is passed
            // together with the help id.
            IHelpDesk helpDesk = ServiceAccess.GetService<IHelpDesk>();
            helpDesk.Open(string.Empty, helpId);
        }

        /// <summary>
        /// Open the help document and search for number.
        /// </summary>
        /// <param name="helpId">A number representing the help id.</param>
        public static void DisplayHelp(int helpId)
        {
            // The number is formatted with the current culture.
            DisplayHelp(helpId.ToString());
        }
    }
}
