using System.Drawing;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Help arguments that carry a help topic id along with the mouse position.
    /// </summary>
    public class HelpIdEventArgs : HelpEventArgs
    {
        private int m_HelpId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mousePos">The position of the mouse</param>
        /// <param name="helpId">The id of the help topic</param>
        public HelpIdEventArgs(Point mousePos, int helpId)
            : base(mousePos)
        {
            m_HelpId = helpId;
        }

        /// <summary>
        /// The id of the help topic.
        /// </summary>
        public int HelpId
        {
            get { return m_HelpId; }
            set { m_HelpId = value; }
        }
    }
}
