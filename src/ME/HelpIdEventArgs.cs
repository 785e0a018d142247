using System.Drawing;

namespace torneTec.PlatformObjects.ME
{
    /// <summary>
    /// Help arguments that carry a topic id along with the mouse position.
    /// </summary>
    internal class HelpIdEventArgs : System.Windows.Forms.HelpEventArgs
    {
        private int m_HelpId;

        /// <summary>
        /// HelpIdEventArgs constructor
        /// </summary>
        public HelpIdEventArgs(System.Drawing.Point mousePos, int helpId)
            :base(mousePos)
        {
            m_HelpId = helpId;
        }

        public int HelpId
        {
            get { return m_HelpId; }
            set { m_HelpId = value; }
        }
    }
}
