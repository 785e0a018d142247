using System.Drawing;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Help arguments that carry a help topic id along with the mouse position.
    /// </summary>
    public class HelpIdEventArgs : HelpEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mousePos">The position of the mouse</param>
        /// <param name="helpId">The id of the help topic</param>
        public HelpIdEventArgs(Point mousePos, int helpId) : base(mousePos)
        {
            HelpId = helpId;
        }

        /// <summary>
        /// The id of the help topic.
        /// </summary>
        public int HelpId { get; }
    }
}
