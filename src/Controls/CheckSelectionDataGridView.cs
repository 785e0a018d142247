/*
 * A read-only grid in which each row header is a check box, and choosing a row ticks its header
 * and unticks the one ticked before. The constructor fixes the grid's options, and the hiding
 * properties below report those fixed values while still passing writes to the base grid. Rows
 * added later get a DataGridViewCheckBoxRowHeader header cell. A cell click, the space key or a
 * SelectedRow write all go through ChangeSelection, which moves the tick, keeps m_SelectedRow in
 * step and restores the previous highlight if the move fails.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace torneTec.PlatformObjects.Controls
{
    public class CheckSelectionDataGridView : EmptyRowFilledDataGridView
    {
        #region Construction

        public CheckSelectionDataGridView()
        {
            // These assignments resolve to the hiding properties below, which forward to the base
            // grid; RowHeadersWidth ignores the 20 and picks 25 with visual styles or 20 without.
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            MultiSelect = false;
            ReadOnly = true;
            RowHeadersWidth = 20;
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ShowCellErrors = false;
            ShowEditingIcon = false;
            ShowRowErrors = false;

            BackgroundColor = SystemColors.Control;
        }

        #endregion

        #region Instance variables

        /// <summary>
        /// Index of the ticked row, or -1 before any row is chosen. It can outlast row removals, so
        /// every use checks it against Rows.Count.
        /// </summary>
        private int m_SelectedRow = -1;

        #endregion
        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectedRow
        {
            get { return m_SelectedRow; }
            set
            {
                // A write only takes effect when rows exist and value is below RowCount, so with 4
                // rows a value of 7 is ignored. A negative value is passed on; Rows[index] then
                // throws inside ChangeSelection, and its catch re-highlights the previous row if
                // there is one.
                if ((0 < this.RowCount) && (this.RowCount > value))
                {
                    this.ChangeSelection(value);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool AllowDrop
        {
            // Like the other hiding properties below, the getter returns the value the constructor
            // fixes, whatever the base grid holds, while the setter still writes the base value.
            get { return false; }
            set
            {
                base.AllowDrop = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool AllowUserToAddRows
        {
            get { return false; }
            set
            {
                base.AllowUserToAddRows = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool AllowUserToDeleteRows
        {
            get { return false; }
            set
            {
                base.AllowUserToDeleteRows = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool MultiSelect
        {
            get { return false; }
            set
            {
                base.MultiSelect = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool ReadOnly
        {
            get { return true; }
            set
            {
                base.ReadOnly = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new int RowHeadersWidth
        {
            get { return base.RowHeadersWidth; }
            set
            {
                // The value passed in is ignored: the width follows whether visual styles render,
                // 25 pixels with them and 20 without.
                if (Application.RenderWithVisualStyles)
                {
                    base.RowHeadersWidth = 25;
                }
                else
                {
                    base.RowHeadersWidth = 20;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new DataGridViewRowHeadersWidthSizeMode RowHeadersWidthSizeMode
        {
            get
            { return DataGridViewRowHeadersWidthSizeMode.DisableResizing; }
            set
            {
                base.RowHeadersWidthSizeMode = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool RowHeadersVisible
        {
            get { return true; }
            set
            {
                base.RowHeadersVisible = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new DataGridViewSelectionMode SelectionMode
        {
            get { return DataGridViewSelectionMode.FullRowSelect; }
            set
            {
                base.SelectionMode = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool ShowCellErrors
        {
            get { return false; }
            set
            {
                base.ShowCellErrors = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool ShowEditingIcon
        {
            get { return false; }
            set
            {
                base.ShowEditingIcon = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new bool ShowRowErrors
        {
            get { return false; }
            set
            {
                base.ShowRowErrors = value;
            }
        }

        #endregion
        #region Operations

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            // Column header clicks have RowIndex -1 and are ignored, so they never change the
            // tick.
            if (0 <= e.RowIndex)
            {
                ChangeSelection(e.RowIndex);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Space does nothing without a highlighted row, because SelectedRows[0] throws on an
            // empty selection.
            if ((' ' == e.KeyChar) && (0 < SelectedRows.Count)) { ChangeSelection(SelectedRows[0].Index); }
        }

        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            // Covers the RowCount rows starting at RowIndex. A header that is already a check-box
            // header is kept, so its Checked state survives. Every row needs this header type
            // because ChangeSelection casts to it.
            for (int row = e.RowIndex; row < e.RowIndex + e.RowCount; ++row)
            {
                if (!(this.Rows[row].HeaderCell is DataGridViewCheckBoxRowHeader))
                {
                    this.Rows[row].HeaderCell = new DataGridViewCheckBoxRowHeader();
                }
            }
        }

        private void ChangeSelection(int index)
        {
            // Example: with row 2 ticked, selecting row 5 ticks 5, unticks 2, stores 5 and
            // highlights row 5. Selecting 5 again takes the else branch, which only re-ticks it.
            if (m_SelectedRow != index)
            {
                // The new row is ticked before the old one is unticked. A bad index or a header of
                // another type throws before m_SelectedRow changes, so the catch can put the
                // highlight back on the old row.
                try
                {
                    ((DataGridViewCheckBoxRowHeader)Rows[index].HeaderCell).Checked = true;
                    // Skips unticking when the stored index no longer names a row.
                    if ((0 <= m_SelectedRow) && (m_SelectedRow < base.Rows.Count))
                    {
                        ((DataGridViewCheckBoxRowHeader)Rows[m_SelectedRow].HeaderCell).Checked = false;
                    }
                    m_SelectedRow = index;
                    base.Rows[index].Selected = true;
                }
                catch
                {
                    if ((0 <= m_SelectedRow) && (m_SelectedRow < base.Rows.Count))
                    {
                        base.Rows[m_SelectedRow].Selected = true;
                        if (0 < base.Rows[m_SelectedRow].Cells.Count)
                        {
                            // Also puts the current cell back on the restored row; a row without
                            // cells only gets the highlight.
                            CurrentCell = base.Rows[m_SelectedRow].Cells[0];
                        }
                    }
                }
            }
            else if ((0 <= m_SelectedRow) && (m_SelectedRow < Rows.Count))
            {
                ((DataGridViewCheckBoxRowHeader)(Rows[m_SelectedRow].HeaderCell)).Checked = true;
            }
        }

        #endregion
    }
}
