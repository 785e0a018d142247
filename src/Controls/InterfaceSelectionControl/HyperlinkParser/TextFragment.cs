/*
 * Holds one piece of a parsed message that has no link. Its text is fixed at construction.
 */
namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class TextFragment : ITextFragment
    {
        public TextFragment(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
