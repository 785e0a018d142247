using System.Runtime.InteropServices;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser
{
    /// <summary>
    /// Text fragment.
    /// </summary>
    [ComVisible(false)]
    internal interface ITextFragment
    {
        /// <summary>
        /// Gets text.
        /// </summary>
        string Text { get; }
    }
}
