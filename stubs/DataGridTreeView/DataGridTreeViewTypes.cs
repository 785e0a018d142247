// Stands in for the host tool's tree-grid control: its check modes and the event arguments of its
// check events.
using System;
using System.ComponentModel;

namespace torneTec.Common.Types.DataGridTreeView
{
    /// <summary>How many nodes of the tree may be checked at a time.</summary>
    public enum DataGridTreeViewCheckMode
    {
        /// <summary>Any number of nodes, each checked on its own.</summary>
        MultipleIndependent,
        /// <summary>At most one checked node, and one selected row.</summary>
        Single,
        /// <summary>At most one checked node, while several rows may be selected.</summary>
        AllowMultiSelectSingleCheck
    }

    /// <summary>How the check boxes of a node's children depend on the node (set for the root).</summary>
    public enum DataGridTreeViewNodeCustomCheckMode
    {
        /// <summary>Children follow the tree's check mode only.</summary>
        Default,
        /// <summary>No dependency between a node and its children.</summary>
        Disable,
        /// <summary>Children can be checked only while their parent's check box is checked; the root
        /// counts as checked, and a parent without a check box does not restrict its children.</summary>
        ChildrenEnabledForSelfChecked,
        /// <summary>An unchecked parent's check box shows mixed while any descendant is checked.</summary>
        SupportChildrenNodeCheckStates
    }

    /// <summary>Names the node whose check state has changed.</summary>
    public class DataGridTreeViewNodeEventArgs : EventArgs
    {
        public DataGridTreeViewNodeEventArgs(DataGridTreeViewNode node) { Node = node; }

        public DataGridTreeViewNode Node { get; private set; }
    }

    /// <summary>Names the node whose check state is about to change; Cancel keeps it.</summary>
    public class DataGridTreeViewCancelEventArgs : CancelEventArgs
    {
        public DataGridTreeViewCancelEventArgs(DataGridTreeViewNode node) { Node = node; }

        public DataGridTreeViewNode Node { get; private set; }
    }
}
