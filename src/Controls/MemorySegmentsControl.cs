/*
 * Shows a collection of memory segments in an editable grid inside a wizard pane, and writes the
 * edits back to that collection only when the wizard finishes. InitData builds the six columns and
 * loads one row per segment. Rows added with the Add button take their values from the
 * collection's GetNextMemorySegmentInfo and are tagged with an int display number, while loaded
 * rows keep a null tag. Edits, removals and reserved infos are only recorded in the fields until
 * WizardFinished calls ApplyChanges, which replays removals, then edits, then appends the added
 * rows and activates the changes. Rows loaded by InitData come before rows added with Add, and
 * both CellValueChanged and ApplyChanges rely on that order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using torneTec.Common.Wizard;

using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls.Resources;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// The wizard drives this pane through IWizardPane: finishing applies the recorded changes and
    /// cancelling only releases reserved segment infos.
    /// </summary>
    public class MemorySegmentsControl : UserControl,
        IWizardPane, IWizardCaptionStringProvider
    {
        #region Constants

        #endregion

        #region Fields

        private const int DEFAULT_SIZE = 256;
        /// <summary>
        /// AddButton_Click overwrites this with the address just after the last row's end address.
        /// </summary>
        private int m_StartAddress = 0x2710;
        private PmMemorySegments m_MemorySegments;
        /// <summary>
        /// Display numbers given back by removed added rows; RemoveButton_Click sorts the list
        /// ascending after each removal, so entry 0 is the smallest.
        /// </summary>
        private List<int> m_FreeIndexes = new List<int>();
        /// <summary>
        /// Number of rows added with Add since the last ApplyChanges; because those rows sit at the
        /// end of the grid, Rows.Count minus this count is the index of the first of them.
        /// </summary>
        private int m_CountUserAddedRows = 0;
        /// <summary>
        /// Highest display number handed out so far; InitData starts it at the count of loaded
        /// segments that are not A2L, so the first added row gets the next number.
        /// </summary>
        private int m_NextIndex = 0;
        /// <summary>
        /// Cells of loaded rows changed by the user, as Point(column, row); each cell appears once,
        /// and its row is shifted up when a loaded row above it is removed.
        /// </summary>
        private List<Point> m_EditedCells = new List<Point>();
        /// <summary>
        /// Grid indexes of removed loaded rows, each taken as the grid stood at that removal, so
        /// later entries already account for earlier removals.
        /// </summary>
        private List<int> m_RowsToDelete = new List<int>();
        /// <summary>
        /// Segment infos reserved through GetNextMemorySegmentInfo for added rows; they are
        /// released again on removal, in ApplyChanges and on cancel.
        /// </summary>
        private List<MemorySegmentInfo> m_MemorySegmentInfos = null;
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MemorySegmentsControl()
        {
            InitializeComponent();
            m_AddButton.Text = ControlResources.MEMORY_SEGMENTS_AddButton;
            m_RemoveButton.Text = ControlResources.MEMORY_SEGMENTS_RemoveButton;
            m_MemorySegmentInfos = new List<MemorySegmentInfo>();
        }

        /// <summary>
        /// Builds the columns first and then loads one row per segment in collection order, so a
        /// loaded row's grid index is the index ApplyChanges later passes to Item and Remove.
        /// </summary>
        public void InitData(PmMemorySegments memorySegments)
        {
            m_MemorySegments = memorySegments;
            BuildColumns();

            // In operator mode every column is read-only and both buttons are disabled, so the
            // grid can only be viewed.
            if(IsOperatorMode())
            {
                // no changes allowed so lock all columns
                foreach(DataGridViewColumn dataGridViewColumn in m_SegmentDataGridView.Columns)
                {
                    dataGridViewColumn.ReadOnly = true;
                }
                m_RemoveButton.Enabled = false;
                m_AddButton.Enabled = false;
            }
            foreach(PmMemorySegment memorySegment in m_MemorySegments)
            {
                // Values follow the column order set in BuildColumns; going through AddRow keeps
                // this load from being recorded as edits.
                int index =
                    AddRow(new object[] { memorySegment.Name, 
                                                                  memorySegment.StartAddress,
                                                                  memorySegment.Size,
                                                                  memorySegment.EndAddress,
                                                                  memorySegment.Type,
                                                                  memorySegment.Description});
                ImageDataGridViewTextBoxCell cell = m_SegmentDataGridView.Rows[index].Cells[0] as ImageDataGridViewTextBoxCell;
                PmMemorySegment memSegInt = memorySegment as PmMemorySegment;
                if (memSegInt != null)
                {
                    // A2L segments get their own name icon and don't count toward m_NextIndex;
                    // every other loaded segment advances it by one, so with two such segments the
                    // first added row is numbered 3.
                    if (memSegInt.InternalSegmentType == torneTec.Common.InterfaceDefinitions.DeviceInterfacesEnums.MemorySegmentTypes.MEMORYSEGMENTTYPE_A2L)
                    {
                        // skip default naming for a2l segments
                        cell.Image = ControlResources.a2l_seg;
                    }
                    else
                    {
                        m_NextIndex++;
                    }
                }
             }
        }

        /// <summary>
        /// Adds a row; filling it is no edit, although Mono's grid raises CellValueChanged for
        /// every value of an added row.
        /// </summary>
        private int AddRow(object[] values)
        {
            // Detaching the handler while adding keeps the new values out of m_EditedCells and out
            // of the EndAddress recomputation.
            m_SegmentDataGridView.CellValueChanged -= DataGridView_CellValueChanged;
            int index = m_SegmentDataGridView.Rows.Add(values);
            m_SegmentDataGridView.CellValueChanged += DataGridView_CellValueChanged;
            return index;
        }

        /// <summary>
        /// Determines whether the Operator mode is enabled.
        /// </summary>
        /// <returns>Returns <c>True</c> if the operator mode is enabled and otherwise, <c>False</c>.</returns>
        private bool IsOperatorMode()
        {
            // Operator mode is read from data stored in the current AppDomain under this key.
            object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            // Only an object[] of exactly two entries, whose first is the bool false and whose
            // second is a non-null string, counts as operator mode; missing data or any other
            // shape returns false.
            if ((data != null) && (data.Length == 2) && (data[0] is bool) && ((bool)data[0] == false))
            {
                string strUserData = data[1] as string;
                if (strUserData != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the columns in a fixed order: Name 0, StartAddress 1, Size 2, EndAddress 3, Type 4,
        /// Description 5; CellValueChanged and ApplyChanges switch on these indexes, so reordering
        /// here breaks them. No column is sortable, which keeps grid rows in collection order.
        /// </summary>
        private void BuildColumns()
        {
            ImageDataGridViewTextBoxColumn imageDataGridViewColumnName = new ImageDataGridViewTextBoxColumn();
            imageDataGridViewColumnName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            imageDataGridViewColumnName.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_NAME;
            imageDataGridViewColumnName.Image = ControlResources.user_seg;
            imageDataGridViewColumnName.MinimumWidth = 60;
            imageDataGridViewColumnName.Name = "Name";
            imageDataGridViewColumnName.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_SegmentDataGridView.Columns.Add(imageDataGridViewColumnName);
            HexIntegerDataGridViewColumn hexIntegerDataGridViewColumnStartAddress = new HexIntegerDataGridViewColumn();
            hexIntegerDataGridViewColumnStartAddress.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            hexIntegerDataGridViewColumnStartAddress.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_START_ADDRESS;
            hexIntegerDataGridViewColumnStartAddress.MinimumWidth = 75;
            hexIntegerDataGridViewColumnStartAddress.Name = "StartAddress";
            hexIntegerDataGridViewColumnStartAddress.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_SegmentDataGridView.Columns.Add(hexIntegerDataGridViewColumnStartAddress);
            HexIntegerDataGridViewColumn hexIntegerDataGridViewColumnSize = new HexIntegerDataGridViewColumn();
            hexIntegerDataGridViewColumnSize.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            hexIntegerDataGridViewColumnSize.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_SIZE;
            hexIntegerDataGridViewColumnSize.MinimumWidth = 75;
            hexIntegerDataGridViewColumnSize.Name = "Size";
            hexIntegerDataGridViewColumnSize.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_SegmentDataGridView.Columns.Add(hexIntegerDataGridViewColumnSize);
            HexIntegerDataGridViewColumn hexIntegerDataGridViewColumnEndAddress = new HexIntegerDataGridViewColumn();
            hexIntegerDataGridViewColumnEndAddress.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            hexIntegerDataGridViewColumnEndAddress.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_END_ADDRESS;
            hexIntegerDataGridViewColumnEndAddress.MinimumWidth = 75;
            hexIntegerDataGridViewColumnEndAddress.Name = "EndAddress";
            // EndAddress is computed from StartAddress and Size in CellValueChanged, so users
            // can't type it.
            hexIntegerDataGridViewColumnEndAddress.ReadOnly = true;
            hexIntegerDataGridViewColumnEndAddress.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_SegmentDataGridView.Columns.Add(hexIntegerDataGridViewColumnEndAddress);
            DataGridViewComboBoxColumn dataGridViewComboBoxColumn = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // The combo lists every value of the enum, and with ValueType set to the same enum the
            // cell holds an enum value that ApplyChanges casts back.
            dataGridViewComboBoxColumn.DataSource = System.Enum.GetValues(typeof(PlatformManagement.Automation.MemorySegmentType));
            dataGridViewComboBoxColumn.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_TYPE;
            dataGridViewComboBoxColumn.MinimumWidth = 50;
            dataGridViewComboBoxColumn.Name = "Type";
            dataGridViewComboBoxColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewComboBoxColumn.ValueType = typeof(PlatformManagement.Automation.MemorySegmentType);
            m_SegmentDataGridView.Columns.Add(dataGridViewComboBoxColumn);
            DataGridViewTextBoxColumn dataGridViewTextBoxColumnDescription = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumnDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumnDescription.HeaderText = ControlResources.IDS_DISPLAY_NAME_MEMORY_SEGMENT_DESCRIPTION;
            dataGridViewTextBoxColumnDescription.MinimumWidth = 190;
            dataGridViewTextBoxColumnDescription.Name = "Description";
            dataGridViewTextBoxColumnDescription.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_SegmentDataGridView.Columns.Add(dataGridViewTextBoxColumnDescription);
        }
        #region Events

        /// <summary>
        /// Appends a row from the collection's next segment info and tags it with a display number.
        /// </summary>
        private void AddButton_Click(object sender, System.EventArgs e)
        {
            if (m_SegmentDataGridView.Rows.Count > 0)
            {
                // The last row's end address plus one becomes the next start address, e.g. an end
                // of 0x1FF gives 0x200; the cast needs that cell to hold an int.
                m_StartAddress = (int)m_SegmentDataGridView.Rows[m_SegmentDataGridView.Rows.Count - 1].Cells["EndAddress"].Value + 1;
            }
            m_CountUserAddedRows++;
            // With m_NextIndex at 4 and number 3 freed, number first becomes 5, then takes 3 while
            // m_NextIndex falls back to 4.
            int number = ++m_NextIndex;
            // A number freed by a removed user row is reused before a new one is taken; the new
            // number is then not used up, so the next row doesn't get a number in use.
            // RemoveButton_Click sorts m_FreeIndexes, so entry 0 is the smallest.
            if (m_FreeIndexes.Count > 0)
            {
                number = m_FreeIndexes[0];
                m_NextIndex--;
                m_FreeIndexes.RemoveAt(0); // not sorted because smallest index gets always taken first
            }
            
            string name = "User Segment";
            if (number > 1)
            {
                name += "(#" + number + ")";
            }
            // The row's values come from the next segment info of the collection, which stays in
            // m_MemorySegmentInfos until it is released.
            IMemorySegmentsInternal internalMemorySegments = m_MemorySegments;
            if (internalMemorySegments != null)
            {
                MemorySegmentInfo memInfo = internalMemorySegments.GetNextMemorySegmentInfo();
                m_MemorySegmentInfos.Add(memInfo);
                int rowIndex = AddRow(new object[] { memInfo.Name, 
                                                                        memInfo.StartAddress, 
                                                                       memInfo.Size, 
                                                                        memInfo.EndAddress, 
                                                                        memInfo.Type, 
                                                                        memInfo.Description});
                // An int tag marks a row added since the last ApplyChanges and holds its display
                // number; RemoveButton_Click uses it to tell such rows from loaded ones.
                m_SegmentDataGridView.Rows[rowIndex].Tag = number;
            }
        }

        /// <summary>
        /// Removes the rows of the selected cells; with MultiSelect off and cell selection this is
        /// at most one row.
        /// </summary>
        private void RemoveButton_Click(object sender, System.EventArgs e)
        {
            foreach(DataGridViewCell cell in m_SegmentDataGridView.SelectedCells)
            {
                try
                {
                    object tag = m_SegmentDataGridView.Rows[cell.RowIndex].Tag;
                    // An added row only gives back its number, since the collection never held it;
                    // a loaded row is queued for deletion and the edit list is adjusted.
                    if (tag is int)
                    {
                        m_FreeIndexes.Add((int)tag);
                        m_CountUserAddedRows--;
                    }
                    else
                    {
                        m_RowsToDelete.Add(cell.RowIndex);
                        // Edits in the removed row are dropped and edits below it move up one row
                        // to match the grid after removal, e.g. with row 1 removed an edit at (2,
                        // 3) becomes (2, 2).
                        List<int> editIndexesToDecrement = new List<int>();
                        for (int i = 0; i < m_EditedCells.Count; i++)
                        {
                            // if edited cell is in deleted row remove from edited cell list!
                            Point cellPoint = m_EditedCells[i];
                            if (cellPoint.Y == cell.RowIndex)
                            {
                                m_EditedCells.RemoveAt(i);
                                i--;
                            }
                            else if (m_EditedCells[i].Y > cell.RowIndex)
                            {
                                // decrement row indexes of subsequent rows
                                editIndexesToDecrement.Add(i);
                            }
                        }
                        foreach (int index in editIndexesToDecrement)
                        {
                            Point cellPoint = m_EditedCells[index];
                            cellPoint.Y -= 1;
                            m_EditedCells[index] = cellPoint;
                        }
                    }
                    IMemorySegmentsInternal internalMemorySegments = m_MemorySegments;
                    if (internalMemorySegments != null)
                    {
                        // Reserved infos are matched to the row by name, and every info with that
                        // name is released.
                        string memorySegmentName = (string)m_SegmentDataGridView.Rows[cell.RowIndex].Cells["Name"].Value;
                        foreach (MemorySegmentInfo memInfo in m_MemorySegmentInfos)
                        {
                            if (memInfo.Name == memorySegmentName)
                            {
                                internalMemorySegments.ReleaseUserMemorySegmentInfos(memInfo);
                            }
                        }
                    }
                    // The row leaves the grid only after its tag, name and index were read.
                    m_SegmentDataGridView.Rows.RemoveAt(cell.RowIndex);
                    // Sorting after each removal keeps the smallest free number first for
                    // AddButton_Click.
                    m_FreeIndexes.Sort();
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // catch exception if row is new row
                }
            }


        }

        /// <summary>
        /// Keeps EndAddress in step with StartAddress and Size, and marks changed loaded rows as
        /// user segments.
        /// </summary>
        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            switch (e.ColumnIndex)
            {
                case 1: // Start Address
                case 2: // Size
                        // End is the last address inside the segment: start 0x100 with size 0x10
                        // gives 0x10F, and size 0 gives the start itself. Both cells must hold
                        // ints for the casts.
                        int start = (int)m_SegmentDataGridView.Rows[e.RowIndex].Cells["StartAddress"].Value;
                        int size = (int)m_SegmentDataGridView.Rows[e.RowIndex].Cells["Size"].Value;
                        if (size != 0)
                        {
                            // Writing EndAddress raises this handler again for column 3, which
                            // skips the switch and only reaches the marking below.
                            m_SegmentDataGridView.Rows[e.RowIndex].Cells["EndAddress"].Value = start + (size - 1);
                        }
                        else
                        {
                            m_SegmentDataGridView.Rows[e.RowIndex].Cells["EndAddress"].Value = start;
                        }
                        break;
            }
            // if this is not a newly create user segment, it is manipulated to a user defined segment
            if (e.RowIndex < (int)(m_SegmentDataGridView.Rows.Count - m_CountUserAddedRows))
            {
                // change image to resource characteristic for user defined segments
                ImageDataGridViewTextBoxCell name = m_SegmentDataGridView.Rows[e.RowIndex].Cells[0] as ImageDataGridViewTextBoxCell;
                name.Image = ControlResources.user_seg;
                // The name cell redraws itself when it is the edited one; otherwise it is
                // invalidated so the new icon shows.
                if (e.ColumnIndex > 0)
                {
                    m_SegmentDataGridView.InvalidateCell(e.RowIndex, 0);
                }
                // Recorded as (column, row) and only once, so ApplyChanges writes each edited cell
                // a single time.
                Point cell = new Point(e.ColumnIndex, e.RowIndex);
                if (!m_EditedCells.Contains(cell))
                {
                    m_EditedCells.Add(cell);
                }
            }
        }

        /// <summary>
        /// Ctrl+V with no other modifier pastes the clipboard text into the selected cell, parsed
        /// by the cell itself; if parsing throws, the value stays unchanged.
        /// </summary>
        private void DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Modifiers == Keys.Control) && !IsOperatorMode() && e.KeyCode == Keys.V && m_SegmentDataGridView.SelectedCells.Count > 0)
            {
                try
                {
                    DataGridViewCell dataGridViewCell = m_SegmentDataGridView.SelectedCells[0];
                    dataGridViewCell.Value = dataGridViewCell.ParseFormattedValue(System.Windows.Forms.Clipboard.GetText(), dataGridViewCell.Style, null, null);
                }
                catch { }
                // The key is marked handled even when the paste failed, so the grid's own handling
                // of it is skipped.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Remove is enabled only outside operator mode and with a cell selected.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, System.EventArgs e)
        {
            if (IsOperatorMode())
            {
                m_RemoveButton.Enabled = false;
            }
            else if (m_SegmentDataGridView.SelectedCells.Count > 0)
            {
                m_RemoveButton.Enabled = true;
            }
            else
            {
                m_RemoveButton.Enabled = false;
            }
        }

        /// <summary>
        /// Lets the last column fill the leftover width when the columns together are narrower than
        /// the grid, and returns it to fitting its cells otherwise.
        /// </summary>
        private void DataGridView_SizeChanged(object sender, System.EventArgs e)
        {
            int accumulatedColumnWidth = 0;
            int lastColumnDisplayPosition = 0;
            foreach (DataGridViewColumn dataGridViewColumn in m_SegmentDataGridView.Columns)
            {
                accumulatedColumnWidth += dataGridViewColumn.Width;
                if (lastColumnDisplayPosition < dataGridViewColumn.DisplayIndex)
                {
                    lastColumnDisplayPosition = dataGridViewColumn.DisplayIndex;
                }
            }
            // With no columns both values are 0, so nothing changes.
            if (lastColumnDisplayPosition < m_SegmentDataGridView.Columns.Count)
            {
                if (accumulatedColumnWidth < m_SegmentDataGridView.ClientSize.Width)
                {
                    m_SegmentDataGridView.Columns[lastColumnDisplayPosition].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                else
                {
                    // set default autosize mode (not desired for column which Fill is set
                    // because could lead into forever loop if there is more space than autosize)
                    m_SegmentDataGridView.Columns[lastColumnDisplayPosition].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }
        }

        /// <summary>
        /// Applies the settings of the Memory Segments UserControl instance.
        /// </summary>
        internal void ApplyChanges()
        {
            // Reserved infos are released first and the list cleared; the added rows are written
            // from their cell values below, not from the infos.
            IMemorySegmentsInternal internalMemorySegments = m_MemorySegments;
            if (internalMemorySegments != null)
            {
                foreach (MemorySegmentInfo memInfo in m_MemorySegmentInfos)
                {
                    internalMemorySegments.ReleaseUserMemorySegmentInfos(memInfo);
                }
            }
            m_MemorySegmentInfos.Clear();
            // remove rows first
            foreach (int rowIndex in m_RowsToDelete)
            {
                // Indexes are replayed in recorded order, each already shifted by the earlier
                // removals, and m_EditedCells rows were shifted the same way, so removals must run
                // before edits.
                m_MemorySegments.Remove(rowIndex);
            }
            foreach (Point cell in m_EditedCells)
            {
                PmMemorySegment memSegment = m_MemorySegments.Item(cell.Y);
                // Column 3, EndAddress, has no case, so it is never written back.
                switch (cell.X)
                {
                    case 0:
                        memSegment.Name = (string)m_SegmentDataGridView.Rows[cell.Y].Cells[cell.X].Value;
                        break;
                    case 1:
                        memSegment.StartAddress = (int)m_SegmentDataGridView.Rows[cell.Y].Cells[cell.X].Value;
                        break;
                    case 2:
                        memSegment.Size = (int)m_SegmentDataGridView.Rows[cell.Y].Cells[cell.X].Value;
                        break;
                    case 4:
                        memSegment.Type = (torneTec.PlatformManagement.Automation.MemorySegmentType)m_SegmentDataGridView.Rows[cell.Y].Cells[cell.X].Value;
                        break;
                    case 5:
                        memSegment.Description = (string)m_SegmentDataGridView.Rows[cell.Y].Cells[cell.X].Value;
                        break;
                }
            }
            m_EditedCells.Clear();
            m_RowsToDelete.Clear();
            // Rows from the collection's Count on are taken as added rows, since loaded rows come
            // first; e.g. 3 remaining segments and 5 rows append rows 3 and 4.
            for (int i = m_MemorySegments.Count; i < m_SegmentDataGridView.Rows.Count; i++)
            {
                int startAddress = (int)m_SegmentDataGridView.Rows[i].Cells["StartAddress"].Value;
                int size = (int)m_SegmentDataGridView.Rows[i].Cells["Size"].Value;
                // The segment is created from start address and size, then the other cells are
                // copied onto it.
                PmMemorySegment memorySegment = m_MemorySegments.Add(startAddress, size);
                memorySegment.Name = (string)m_SegmentDataGridView.Rows[i].Cells["Name"].Value;
                memorySegment.Type = (torneTec.PlatformManagement.Automation.MemorySegmentType)m_SegmentDataGridView.Rows[i].Cells["Type"].Value;
                memorySegment.Description = (string)m_SegmentDataGridView.Rows[i].Cells["Description"].Value;
                // The row is a loaded row now, so removing it later deletes its segment.
                m_SegmentDataGridView.Rows[i].Tag = null;
            }
            // Called once all removals, edits and additions have reached the collection.
            m_MemorySegments.ActivateMemorySegmentChanges();
            // With the count at zero, CellValueChanged treats every row as loaded from now on.
            m_CountUserAddedRows = 0; // resetting to initial
        }
        #endregion


        #region IWizardPane Members
        public void PaneEntered()
        {
        }

        public void PaneLeft()
        {
        }

        /// <summary>
        /// Cancel only releases reserved infos; recorded edits, removals and the collection are
        /// left as they are.
        /// </summary>
        public void WizardCanceled()
        {
            IMemorySegmentsInternal internalMemorySegments = m_MemorySegments;
            if (internalMemorySegments != null)
            {
                foreach (MemorySegmentInfo memInfo in m_MemorySegmentInfos)
                {
                    internalMemorySegments.ReleaseUserMemorySegmentInfos(memInfo);
                }
            }
            m_MemorySegmentInfos.Clear();
        }

        public void WizardFinished()
        {
            ApplyChanges();
        }

        #endregion

        #region IWizardCaptionStringProvider Members

        public string CaptionString
        {
            get
            {
                return ControlResources.MEMORY_SEGMENTS_DialogCaption;
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose Method of the MemorySegmentsControl
        /// </summary>
        /// <param name="disposing">true management resources should be disposed in addition otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Row and column indexes of this grid are stored in the fields above, so its rows and
        /// columns must keep the order InitData and BuildColumns give them.
        /// </summary>
        private EmptyRowFilledDataGridView m_SegmentDataGridView;
        private Button m_RemoveButton;
        private Button m_AddButton;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_SegmentDataGridView = new EmptyRowFilledDataGridView();
            m_RemoveButton = new Button();
            m_AddButton = new Button();
            ((System.ComponentModel.ISupportInitialize)m_SegmentDataGridView).BeginInit();
            SuspendLayout();
            // 
            // m_SegmentDataGridView
            // 
            m_SegmentDataGridView.AllowUserToAddRows = false;
            m_SegmentDataGridView.AllowUserToResizeRows = false;
            m_SegmentDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_SegmentDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_SegmentDataGridView.Location = new Point(0, 0);
            m_SegmentDataGridView.MultiSelect = false;
            m_SegmentDataGridView.Name = "m_SegmentDataGridView";
            m_SegmentDataGridView.RowHeadersVisible = false;
            m_SegmentDataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_SegmentDataGridView.StandardTab = true;
            m_SegmentDataGridView.Size = new Size(529, 213);
            m_SegmentDataGridView.TabIndex = 4;
            m_SegmentDataGridView.CellValueChanged += new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            m_SegmentDataGridView.KeyDown += new KeyEventHandler(DataGridView_KeyDown);
            m_SegmentDataGridView.SelectionChanged += new System.EventHandler(DataGridView_SelectionChanged);
            m_SegmentDataGridView.SizeChanged += new System.EventHandler(DataGridView_SizeChanged);
            // 
            // m_RemoveButton
            // 
            m_RemoveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_RemoveButton.Location = new Point(81, 219);
            m_RemoveButton.Name = "m_RemoveButton";
            m_RemoveButton.Size = new Size(75, 23);
            m_RemoveButton.TabIndex = 6;
            m_RemoveButton.Text = "Remove";
            m_RemoveButton.UseVisualStyleBackColor = true;
            m_RemoveButton.Click += new System.EventHandler(RemoveButton_Click);
            // 
            // m_AddButton
            // 
            m_AddButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_AddButton.Location = new Point(0, 219);
            m_AddButton.Name = "m_AddButton";
            m_AddButton.Size = new Size(75, 23);
            m_AddButton.TabIndex = 5;
            m_AddButton.Text = "Add";
            m_AddButton.UseVisualStyleBackColor = true;
            m_AddButton.Click += new System.EventHandler(AddButton_Click);
            // 
            // MemorySegmentsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_RemoveButton);
            Controls.Add(m_AddButton);
            Controls.Add(m_SegmentDataGridView);
            Name = "MemorySegmentsControl";
            Size = new Size(529, 242);
            ((System.ComponentModel.ISupportInitialize)m_SegmentDataGridView).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
