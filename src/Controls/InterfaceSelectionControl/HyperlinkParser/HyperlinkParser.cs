using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionControl.HyperlinkParser
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class HyperlinkParser
    {
        private const string HelpLink = "file://cdhelp/";
        private const string LinkTag = @"<a href=""{0}"">{1}</a>";
        private static readonly Regex RegexHelpLink = new Regex(@"^file:\/\/cdhelp\/(?<helpId>.+)$", RegexOptions.Compiled);
        /// <summary>
        /// The lazy text group ends at the first closing tag, so each link in a message is read as a
        /// fragment of its own.
        /// </summary>
        private static readonly Regex RegexLinkTag = new Regex(@"(?<tag><a href=""(?<link>[^""]+)"">(?<text>.+?)</a>)", RegexOptions.Compiled);

        public static string CreateHelpLink(string helpId, string displayText)
        {
            return string.Format(LinkTag, HelpLink + helpId, displayText);
        }

        internal static IEnumerable<ITextFragment> ParseTextFragments(string text)
        {
            // The first match is split off; text before it becomes a plain fragment and text after
            // it is parsed again, so every link is found. Empty parts are skipped.
            var match = RegexLinkTag.Match(text);
            if (match.Success)
            {
                int preStart = match.Groups["tag"].Index;
                if (preStart > 0)
                {
                    yield return new TextFragment(text.Substring(0, preStart));
                }
                yield return new HyperlinkFragment(match.Groups["text"].Value, match.Groups["link"].Value);
                int postStart = match.Groups["tag"].Index + match.Groups["tag"].Length;
                int postLength = text.Length - postStart;
                if (postLength > 0)
                {
                    foreach (var fragment in ParseTextFragments(text.Substring(postStart, postLength)))
                    {
                        yield return fragment;
                    }
                }
            }
            else
            {
                yield return new TextFragment(text);
            }
        }

        internal static bool TryGetHelpId(string hyperlink, out string helpId)
        {
            var match = RegexHelpLink.Match(hyperlink);
            if (match.Success)
            {
                helpId = match.Groups["helpId"].Value;
                return true;
            }
            helpId = null;
            return false;
        }
    }
}
