using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser
{
    /// <summary>
    /// Text fragment that contains hyperlink.
    /// </summary>
    [ComVisible(false)]
    internal interface IHyperlinkFragment : ITextFragment
    {
        /// <summary>
        /// Gets hyperlink.
        /// </summary>
        string Hyperlink { get; }
    }
}
