// Stands in for the host tool's tree-grid control: a DataGridView whose rows are the shown nodes
// of a tree, with expand/collapse, per-node check boxes under a check mode, and check events.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace torneTec.Common.Types.DataGridTreeView
{
    public class DataGridTreeView : DataGridView
    {
        private readonly DataGridTreeViewNodeCollection m_Nodes;
        private bool m_CheckBoxes;
        private DataGridTreeViewCheckMode m_CheckMode = DataGridTreeViewCheckMode.MultipleIndependent;
        private DataGridTreeViewNodeCustomCheckMode m_RootCustomCheckMode = DataGridTreeViewNodeCustomCheckMode.Default;
        private ImageList m_ImageList;
        private Color m_LineColor = SystemColors.ControlDark;
        private bool m_PartHit;
        private static readonly bool s_IsMono = Type.GetType("Mono.Runtime") != null;

        public DataGridTreeView()
        {
            // Rows are the tree's nodes, so the grid adds and deletes none of its own.
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            m_Nodes = new DataGridTreeViewNodeCollection(this, null);
        }

        /// <summary>Raised before a node's check state changes; setting Cancel keeps the state.</summary>
        public event EventHandler<DataGridTreeViewCancelEventArgs> BeforeCheck;

        /// <summary>Raised after a node's check state has changed.</summary>
        public event EventHandler<DataGridTreeViewNodeEventArgs> AfterCheck;

        /// <summary>The top-level nodes.</summary>
        public DataGridTreeViewNodeCollection Nodes { get { return m_Nodes; } }

        /// <summary>Whether nodes show check boxes (each node can hide its own).</summary>
        public bool CheckBoxes
        {
            get { return m_CheckBoxes; }
            set { m_CheckBoxes = value; Invalidate(); }
        }

        public DataGridTreeViewCheckMode CheckMode
        {
            get { return m_CheckMode; }
            set
            {
                m_CheckMode = value;
                if (value == DataGridTreeViewCheckMode.Single)
                {
                    MultiSelect = false;
                }
            }
        }

        /// <summary>The custom check mode of the invisible root, which applies to the whole tree.</summary>
        public DataGridTreeViewNodeCustomCheckMode RootCustomCheckMode
        {
            get { return m_RootCustomCheckMode; }
            set { m_RootCustomCheckMode = value; Invalidate(); }
        }

        /// <summary>The images that the nodes' ImageIndex refers to.</summary>
        public ImageList ImageList
        {
            get { return m_ImageList; }
            set { m_ImageList = value; Invalidate(); }
        }

        /// <summary>Colour of the lines joining the nodes.</summary>
        public Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; Invalidate(); }
        }

        /// <summary>The node of the current cell's row, or null.</summary>
        public DataGridTreeViewNode CurrentNode { get { return CurrentRow as DataGridTreeViewNode; } }

        /// <summary>The first checked node in tree order, shown or not, or null.</summary>
        public DataGridTreeViewNode CheckedNode { get { return m_Nodes.All().FirstOrDefault(node => node.m_Checked); } }

        /// <summary>The node shown in a row; row indices count the shown nodes only.</summary>
        public DataGridTreeViewNode GetNodeForRow(int rowIndex)
        {
            return Rows[rowIndex] as DataGridTreeViewNode;
        }

        public void ExpandAll()
        {
            foreach (DataGridTreeViewNode node in m_Nodes.All())
            {
                node.Expand();
            }
        }

        /// <summary>Collapses every node, so only the top-level nodes stay shown.</summary>
        public void CollapseAll()
        {
            foreach (DataGridTreeViewNode node in m_Nodes.All())
            {
                node.Collapse();
            }
        }

        internal bool ShowsCheckBox(DataGridTreeViewNode node)
        {
            return m_CheckBoxes && node.ShowCheckBox;
        }

        internal bool IsCheckEnabled(DataGridTreeViewNode node)
        {
            return m_RootCustomCheckMode != DataGridTreeViewNodeCustomCheckMode.ChildrenEnabledForSelfChecked
                || node.Parent == null || !ShowsCheckBox(node.Parent) || node.Parent.m_Checked;
        }

        internal bool ShowsMixed(DataGridTreeViewNode node)
        {
            return m_RootCustomCheckMode == DataGridTreeViewNodeCustomCheckMode.SupportChildrenNodeCheckStates
                && !node.m_Checked && node.Nodes.All().Any(descendant => descendant.m_Checked);
        }

        /// <summary>Raises BeforeCheck, and unless cancelled sets the state and raises AfterCheck.
        /// In the single-check modes a check silently unchecks the node checked before, so the
        /// last AfterCheck names the one checked node.</summary>
        internal void SetChecked(DataGridTreeViewNode node, bool value)
        {
            DataGridTreeViewCancelEventArgs before = new DataGridTreeViewCancelEventArgs(node);
            BeforeCheck?.Invoke(this, before);
            if (before.Cancel)
            {
                return;
            }
            if (value && m_CheckMode != DataGridTreeViewCheckMode.MultipleIndependent)
            {
                foreach (DataGridTreeViewNode other in m_Nodes.All())
                {
                    other.m_Checked = false;
                }
            }
            node.m_Checked = value;
            Invalidate();
            AfterCheck?.Invoke(this, new DataGridTreeViewNodeEventArgs(node));
        }

        /// <summary>Shows the node at the row index, and its descendants while expanded; returns the next row index.</summary>
        internal int InsertRows(DataGridTreeViewNode node, int rowIndex)
        {
            Rows.Insert(rowIndex++, node);
            if (node.m_Expanded)
            {
                foreach (DataGridTreeViewNode child in node.Nodes)
                {
                    rowIndex = InsertRows(child, rowIndex);
                }
            }
            return rowIndex;
        }

        /// <summary>Removes the rows of the node and its shown descendants.</summary>
        internal void RemoveRows(DataGridTreeViewNode node)
        {
            if (node.m_Expanded)
            {
                foreach (DataGridTreeViewNode child in node.Nodes)
                {
                    RemoveRows(child);
                }
            }
            // A hidden row is not selected, and a selected row cannot be inserted again.
            node.Selected = false;
            Rows.Remove(node);
        }

        private DataGridTreeViewNode TreeCellNode(int columnIndex, int rowIndex)
        {
            return rowIndex >= 0 && columnIndex >= 0 && Columns[columnIndex] is DataGridTreeViewColumn ? GetNodeForRow(rowIndex) : null;
        }

        /// <summary>A click on the glyph expands or collapses, a click on the check box toggles it.</summary>
        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDown(e);
            m_PartHit = false;
            DataGridTreeViewNode node = TreeCellNode(e.ColumnIndex, e.RowIndex);
            if (node == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            int[] x = DataGridTreeViewCell.Layout(node);
            if (e.X >= x[0] && e.X < x[1] && node.HasChildren)
            {
                m_PartHit = true;
                node.Toggle();
            }
            else if (e.X >= x[1] && e.X < x[2] && IsCheckEnabled(node))
            {
                m_PartHit = true;
                node.Checked = !node.Checked;
            }
        }

        /// <summary>A double click elsewhere in the tree cell expands or collapses.</summary>
        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            // Mono's grid never raises CellContentDoubleClick for text cells, which the callers
            // use to edit a node: it is raised here when the double click is on the cell's text.
            if (s_IsMono && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                Rectangle content = this[e.ColumnIndex, e.RowIndex].ContentBounds;
                content.Offset(GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location);
                if (content.Contains(PointToClient(MousePosition)))
                {
                    OnCellContentDoubleClick(e);
                }
            }
            DataGridTreeViewNode node = TreeCellNode(e.ColumnIndex, e.RowIndex);
            if (node != null && node.HasChildren && !m_PartHit)
            {
                node.Toggle();
            }
        }

        /// <summary>Space toggles the current node's check box, Right expands, Left collapses or goes to the parent.</summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            DataGridTreeViewNode node = CurrentNode;
            if (node != null && e.Modifiers == Keys.None)
            {
                if (e.KeyCode == Keys.Space && ShowsCheckBox(node) && IsCheckEnabled(node))
                {
                    node.Checked = !node.Checked;
                    return true;
                }
                if (e.KeyCode == Keys.Right && node.HasChildren && !node.m_Expanded)
                {
                    node.Expand();
                    return true;
                }
                if (e.KeyCode == Keys.Left && node.HasChildren && node.m_Expanded)
                {
                    node.Collapse();
                    return true;
                }
                if (e.KeyCode == Keys.Left && node.Parent != null)
                {
                    CurrentCell = node.Parent.Cells[CurrentCell.ColumnIndex];
                    return true;
                }
            }
            return base.ProcessDataGridViewKey(e);
        }
    }
}
