/*
 * Draws a check box glyph centred in a DataGridView row header and tracks its checked flag and
 * visual state. Paint works out the glyph's rectangle relative to the cell and keeps it in
 * m_CheckBoxRect. The mouse handlers then test that rectangle against mouse locations, which are
 * also relative to the cell. Every mouse handler and the Checked setter go through
 * InitCheckedState. It picks the normal, hot or pressed look from the flag, the button-down flag
 * and the pointer position, and repaints the cell only when that look changes. Clicking the glyph
 * can only set the flag; clearing it goes through Checked.
 */
using System;
using System.Windows.Forms.VisualStyles;
using System.Drawing; 
using System.Windows.Forms; 

namespace torneTec.PlatformObjects.Controls
{
#region DataGridViewCheckBoxRowHeader class

    internal class DataGridViewCheckBoxRowHeader : DataGridViewRowHeaderCell
    {
        #region Members
        /// <summary>
        /// Checked flag; mouse input only moves it from false to true, while the Checked property
        /// can move it either way.
        /// </summary>
        private bool m_Checked;
        /// <summary>
        /// Visual state last chosen by InitCheckedState; Paint both measures and draws the glyph
        /// with it.
        /// </summary>
        private System.Windows.Forms.VisualStyles.CheckBoxState m_State;
        /// <summary>
        /// Glyph bounds relative to the cell's top-left corner, the same coordinates as mouse event
        /// locations. Empty until the first Paint, so no hit test succeeds before then.
        /// </summary>
        private Rectangle m_CheckBoxRect;

        /// <summary>
        /// True between OnMouseDown and OnMouseUp; makes InitCheckedState choose a pressed state.
        /// </summary>
        private bool m_MouseDown;
        #endregion

        #region ctor
        public DataGridViewCheckBoxRowHeader() 
            : base()
        {
            m_Checked = false;
            m_CheckBoxRect = new Rectangle();
            m_State = CheckBoxState.UncheckedNormal;
        }
        #endregion

        #region Public properties

        #region public Checked
        /// <summary>
        /// Checked Status Property 
        /// </summary>
        public bool Checked
        {
            get 
            {
                return m_Checked;
            }
            set 
            {
                if(m_Checked != value)
                {
                    m_Checked = value;
                    // Recomputes the look with a point outside the glyph (for any cell at least as
                    // large as the glyph), so it becomes CheckedNormal or UncheckedNormal.
                    this.InitCheckedState(new Point(-1, -1));
                    if(this.DataGridView != null)
                    {
                        this.DataGridView.InvalidateCell(this);

                    }
                   
                }
            }
        }
        #endregion
        #endregion Public properties

        #region Protected Methods

        #region protected Paint()
        /// <summary>
        /// Paint Method
        /// </summary>
        protected override void Paint(Graphics graphics, 
            System.Drawing.Rectangle clipBounds, Rectangle cellBounds, 
            int rowIndex, DataGridViewElementStates cellState, object value, 
            object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle 
            advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // this method draws a DataGridViewHeaderCell. The selected flag is 
            // removed from the cell state so the header is not painted as 
            // selected.
            DataGridViewElementStates correctState = cellState & 
                ~DataGridViewElementStates.Selected;
                        
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, correctState,
                value, formattedValue, errorText, cellStyle, advancedBorderStyle, 
                paintParts);
            
            // Create the point for the placement of the box.
            Point p = new Point();
            
            // because we don't wan't to paint a text, use the default size 
            // of the checkbox
            System.Drawing.Size checkBoxValues = CheckBoxRenderer.GetGlyphSize 
                (graphics, m_State);

            // now place it in the center
            int xpos = (int)(cellBounds.Width - checkBoxValues.Width) / 2;
            // Integer division rounds the offset down: a 40 by 22 cell and a 13 by 13 glyph give
            // xpos 13 and ypos 4.
            int ypos = (int)(cellBounds.Height - checkBoxValues.Height) / 2;
			
            // The drawing point is in grid coordinates, while m_CheckBoxRect below keeps only the
            // cell-relative offset so it can be hit-tested against mouse locations.
            p.X = cellBounds.Location.X + xpos;
            p.Y = cellBounds.Location.Y + ypos;
            m_CheckBoxRect = new Rectangle(new Point(xpos, ypos), 
                checkBoxValues);

            // now draw the box
            CheckBoxRenderer.DrawCheckBox(graphics, p, m_State);
        }
        #endregion

        #region protected OnMouseMove()
        /// <summary>
        /// Mouse Hover is implemeted here
        /// </summary>
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            // Lets the glyph switch between normal and hot as the pointer crosses its edge.
            this.InitCheckedState(e.Location);
            base.OnMouseMove(e);
        }
        #endregion

        #region protected OnMouseDown()
        /// <summary>
        /// The left MouseDown. Changes the Checkbox Value
        /// </summary>
        protected override void OnMouseDown
            (DataGridViewCellMouseEventArgs e)
        {
            // Set before InitCheckedState so that a press inside the glyph yields a pressed state.
            m_MouseDown = true;
            // A press on the glyph of an unchecked box checks it; a press on a checked box leaves
            // it checked.
            if(m_Checked == false && this.m_CheckBoxRect.Contains(e.Location))
            {
                m_Checked = true;
            }
            this.InitCheckedState(e.Location);
            base.OnMouseDown (e);
        }
        #endregion

        #region protecedtd OnMouseUp
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            // Cleared first so the look returns to hot while the pointer is still over the glyph,
            // or to normal otherwise.
            m_MouseDown = false;
            this.InitCheckedState(e.Location);
            base.OnMouseUp(e);
        }
        #endregion

        #region protected OnMouseEnter()
        /// <summary>
        /// We are entering the cell
        /// </summary>
        protected override void OnMouseEnter(int rowIndex)
        {
            // No pointer position is known here, so the hot look appears only with the next
            // OnMouseMove.
            this.InitCheckedState(new Point(-1, -1));
            base.OnMouseEnter(rowIndex);
        }

        #endregion

        #region protected OnMouseLeave
        protected override void OnMouseLeave(int rowIndex)
        {
            // Drops any hot look once the pointer leaves the cell.
            this.InitCheckedState(new Point(-1, -1));
            base.OnMouseLeave(rowIndex);
        }
        #endregion

        #endregion Protected methods

        #region Private methods

        #region InitCheckedState()
        /// <summary>
        /// This sets the right state depending on the location of the mouse and 
        /// mouse states
        /// </summary>
        private void InitCheckedState(Point p)
        {
            CheckBoxState state;
            state = (m_Checked == true) ? 
                CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            // Pressed wins over hot; both require the point to fall inside the glyph, otherwise
            // the normal state chosen above stands.
            if(m_MouseDown == true && m_CheckBoxRect.Contains(p))
            {
                state = (m_Checked == true) ? 
                    CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
            }
            else if(m_CheckBoxRect.Contains(p))
            {
                state = (m_Checked == true) ? 
                    CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot;
            }
            

            // Invalidating only on a change stops moves within the same region from repainting the
            // cell each time.
            if(m_State != state)
            {
                m_State = state;
                if(this.DataGridView != null)
                {
                    this.DataGridView.InvalidateCell(this);
                }
            }
        }
        #endregion

        #endregion Private methods


    }
#endregion DataGridViewCheckBoxRowHeader class
}
