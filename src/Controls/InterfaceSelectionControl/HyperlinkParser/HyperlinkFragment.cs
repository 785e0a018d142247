/*
 * Holds one linked piece of a parsed message: the visible text and its link target. Both are fixed
 * at construction.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class HyperlinkFragment : IHyperlinkFragment, ITextFragment
    {
        public HyperlinkFragment(string text, string hyperlink)
        {
            Text = text;
            Hyperlink = hyperlink;
        }

        public string Hyperlink { get; }
        public string Text { get; }
    }
}
