// Stands in for the host tool's tree-grid control: a node is a grid row that holds child nodes;
// it is a row of the grid only while all its ancestors are expanded.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace torneTec.Common.Types.DataGridTreeView
{
    public class DataGridTreeViewNode : DataGridViewRow
    {
        private readonly DataGridTreeViewNodeCollection m_Nodes;
        private bool m_ShowCheckBox = true;
        private int m_ImageIndex = -1;
        internal DataGridTreeViewNode m_Parent;
        internal DataGridTreeView m_Tree;   // set on top-level nodes; children reach it through the parent
        internal bool m_Checked;
        internal bool m_Expanded;

        public DataGridTreeViewNode()
        {
            m_Nodes = new DataGridTreeViewNodeCollection(null, this);
        }

        public DataGridTreeViewNodeCollection Nodes { get { return m_Nodes; } }

        /// <summary>The parent node, null for a top-level node.</summary>
        public DataGridTreeViewNode Parent { get { return m_Parent; } }

        public bool HasChildren { get { return m_Nodes.Count > 0; } }

        /// <summary>Whether the node shows a check box (when the tree's CheckBoxes is on).</summary>
        public bool ShowCheckBox
        {
            get { return m_ShowCheckBox; }
            set { m_ShowCheckBox = value; Refresh(); }
        }

        /// <summary>Index into the tree's ImageList, -1 for no image.</summary>
        public int ImageIndex
        {
            get { return m_ImageIndex; }
            set { m_ImageIndex = value; Refresh(); }
        }

        /// <summary>Setting a new value raises the tree's BeforeCheck (which may cancel it) and
        /// AfterCheck, whether the user or the code sets it.</summary>
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                if (value == m_Checked)
                {
                    return;
                }
                if (Tree != null)
                {
                    Tree.SetChecked(this, value);
                }
                else
                {
                    m_Checked = value;
                }
            }
        }

        internal DataGridTreeView Tree { get { return m_Parent != null ? m_Parent.Tree : m_Tree; } }

        /// <summary>Whether the node is a row of the grid now (its row index can outlive its removal).</summary>
        internal bool IsShown { get { return DataGridView != null; } }

        internal int Level { get { return m_Parent != null ? m_Parent.Level + 1 : 0; } }

        internal DataGridTreeViewNodeCollection Siblings { get { return m_Parent != null ? m_Parent.Nodes : Tree.Nodes; } }

        /// <summary>Row index of the last row shown for this node and its descendants.</summary>
        internal int LastRowIndex
        {
            get { return m_Expanded && HasChildren ? m_Nodes[m_Nodes.Count - 1].LastRowIndex : Index; }
        }

        /// <summary>Expands the node and its ancestors, so that the node and its children are shown.</summary>
        public void Expand()
        {
            if (m_Parent != null)
            {
                m_Parent.Expand();
            }
            if (m_Expanded)
            {
                return;
            }
            m_Expanded = true;
            if (IsShown)
            {
                int row = Index + 1;
                foreach (DataGridTreeViewNode child in m_Nodes)
                {
                    row = Tree.InsertRows(child, row);
                }
                Refresh();
            }
        }

        /// <summary>Hides the descendants; the children keep their own expanded state.</summary>
        public void Collapse()
        {
            if (!m_Expanded)
            {
                return;
            }
            if (IsShown)
            {
                foreach (DataGridTreeViewNode child in m_Nodes)
                {
                    Tree.RemoveRows(child);
                }
            }
            m_Expanded = false;
            Refresh();
        }

        internal void Toggle()
        {
            if (m_Expanded)
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        internal void Refresh()
        {
            if (IsShown)
            {
                DataGridView.InvalidateRow(Index);
            }
        }
    }

    /// <summary>The children of a node, or the top-level nodes of a tree; adding and removing
    /// nodes adds and removes their rows when they are shown.</summary>
    public class DataGridTreeViewNodeCollection : Collection<DataGridTreeViewNode>
    {
        private readonly DataGridTreeView m_Tree;
        private readonly DataGridTreeViewNode m_Owner;

        internal DataGridTreeViewNodeCollection(DataGridTreeView tree, DataGridTreeViewNode owner)
        {
            m_Tree = tree;
            m_Owner = owner;
        }

        private DataGridTreeView Tree { get { return m_Owner != null ? m_Owner.Tree : m_Tree; } }

        /// <summary>Adds a node whose cells take the values in column order.</summary>
        public DataGridTreeViewNode Add(params object[] values)
        {
            return Insert(Count, values);
        }

        /// <summary>Inserts a node whose cells take the values in column order.</summary>
        public DataGridTreeViewNode Insert(int index, params object[] values)
        {
            DataGridTreeViewNode node = new DataGridTreeViewNode();
            node.CreateCells(Tree, values);
            base.Insert(index, node);
            return node;
        }

        protected override void InsertItem(int index, DataGridTreeViewNode node)
        {
            node.m_Parent = m_Owner;
            node.m_Tree = m_Tree;
            base.InsertItem(index, node);
            DataGridTreeView tree = Tree;
            if (tree != null && node.Cells.Count == 0)
            {
                node.CreateCells(tree);
            }
            if (tree != null && (m_Owner == null || (m_Owner.m_Expanded && m_Owner.IsShown)))
            {
                int row = index > 0 ? this[index - 1].LastRowIndex + 1 : (m_Owner != null ? m_Owner.Index + 1 : 0);
                tree.InsertRows(node, row);
            }
        }

        protected override void RemoveItem(int index)
        {
            DataGridTreeViewNode node = this[index];
            if (node.IsShown)
            {
                Tree.RemoveRows(node);
            }
            base.RemoveItem(index);
            node.m_Parent = null;
            node.m_Tree = null;
        }

        protected override void SetItem(int index, DataGridTreeViewNode node)
        {
            RemoveItem(index);
            InsertItem(index, node);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveItem(Count - 1);
            }
        }

        /// <summary>These nodes and all their descendants, depth first.</summary>
        internal IEnumerable<DataGridTreeViewNode> All()
        {
            foreach (DataGridTreeViewNode node in this)
            {
                yield return node;
                foreach (DataGridTreeViewNode descendant in node.Nodes.All())
                {
                    yield return descendant;
                }
            }
        }
    }
}
