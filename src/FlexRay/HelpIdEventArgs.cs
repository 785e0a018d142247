using System;
using System.Windows.Forms;
using System.Drawing;

namespace torneTec.PlatformObjects.FlexRay
{
    /// <summary>
    /// Component that extends the base EventArgs class with the
    /// possibility to provide a help ID
    /// </summary>
    internal class HelpIdEventArgs : HelpEventArgs
    {
        #region instance variables

        /// <summary>
        /// Help topic ID carried alongside the mouse position of the base HelpEventArgs.
        /// </summary>
        private int m_HelpId;

        #endregion

        #region constryuctors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mousePos">The position of the mouse</param>
        /// <param name="helpId">
        /// The unique id of a help topic that should be bound to the corresponding event
        /// </param>
        public HelpIdEventArgs(Point mousePos, int helpId) : base(mousePos)
        {
            m_HelpId = helpId;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The unique id of a help topic that should be bound to the corresponding event.
        /// </summary>
        public int HelpId
        {
            get { return m_HelpId; }
            set { m_HelpId = value; }
        }

        #endregion

    }
}
