/*
 * Keeps at most one node of a TreeView checked at a time and can strip the checkbox from nodes
 * whose HideCheckBox flag is set. m_CheckedNode records the single checked node; OnBeforeCheck
 * enforces the rule as the user clicks, and AdjustCheckBoxes brings an already-filled tree into
 * line. AdjustCheckBoxes should run after nodes are added: it flattens the tree, unchecks the
 * surplus, then removes hidden checkboxes through a native message. Whenever the control changes
 * Checked itself, m_IgnoreCheckEvent is set around the change so OnBeforeCheck lets that change
 * through without applying its rules.
 */
namespace torneTec.PlatformObjects.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class DSInterfaceSelectionTreeView : TreeView
    {
        private const int TVIF_STATE = 8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        private const int TVM_SETITEM = 0x113F;
        private TreeNode m_CheckedNode;
        private bool m_IgnoreCheckEvent;

        [DllImport("user32.dll", EntryPoint="SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        public void AdjustCheckBoxes()
        {
            if (this.CheckBoxes)
            {
                // Both node handles and the native message need the window handle, so it is
                // created here if the control has not shown yet.
                if (!base.IsHandleCreated)
                {
                    base.CreateHandle();
                }
                List<TreeNode> nodeList = new List<TreeNode>();
                this.GetAllNodes(base.Nodes, ref nodeList);
                // Unchecking runs first so a checked node with a hidden checkbox is cleared before
                // its checkbox image is removed.
                this.UncheckMultipleCheckedCheckBoxes(nodeList);
                this.SuppressHiddenCheckBoxes(nodeList);
            }
        }

        /// <summary>
        /// Walks depth-first, adding each parent before its children, so a top node's check wins
        /// over any checked node below it; a null collection adds nothing.
        /// </summary>
        private void GetAllNodes(TreeNodeCollection Nodes, ref List<TreeNode> NodeList)
        {
            if (Nodes != null)
            {
                foreach (TreeNode node in Nodes)
                {
                    if (node != null)
                    {
                        NodeList.Add(node);
                        this.GetAllNodes(node.Nodes, ref NodeList);
                    }
                }
            }
        }

        /// <summary>
        /// Rules for a user check: a hidden-checkbox node cannot change; when nothing is tracked,
        /// checking a node makes it tracked; the tracked node cannot be unchecked; checking a
        /// different node unchecks the tracked one and tracks the new node.
        /// </summary>
        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCheck(e);
            if (!this.m_IgnoreCheckEvent && (e.Node != null))
            {
                DSInterfaceSelectionTreeNode node = e.Node as DSInterfaceSelectionTreeNode;
                if ((node != null) && node.HideCheckBox)
                {
                    e.Cancel = true;
                }
                if (!e.Cancel)
                {
                    if (this.m_CheckedNode == null)
                    {
                        if (!e.Node.Checked)
                        {
                            this.m_CheckedNode = e.Node;
                        }
                    }
                    else if (e.Node.Equals(this.m_CheckedNode))
                    {
                        if (e.Node.Checked)
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // Setting Checked raises BeforeCheck again, so the flag makes that nested
                        // call skip the rules above.
                        this.m_IgnoreCheckEvent = true;
                        this.m_CheckedNode.Checked = false;
                        this.m_IgnoreCheckEvent = false;
                        if (!e.Node.Checked)
                        {
                            this.m_CheckedNode = e.Node;
                        }
                        else
                        {
                            // Reached when a checked node other than the tracked one is being
                            // unchecked; tracking is cleared.
                            this.m_CheckedNode = null;
                        }
                    }
                }
            }
            // Runs even for changes made under m_IgnoreCheckEvent, so the selection follows the
            // tracked node.
            if (this.m_CheckedNode != null)
            {
                base.SelectedNode = this.m_CheckedNode;
            }
        }

        private void SuppressHiddenCheckBoxes(List<TreeNode> NodeList)
        {
            base.BeginUpdate();
            foreach (TreeNode node in NodeList)
            {
                DSInterfaceSelectionTreeNode node2 = node as DSInterfaceSelectionTreeNode;
                if ((node2 != null) && node2.HideCheckBox)
                {
                    // The values match TVIF_STATE and TVIS_STATEIMAGEMASK: only the state image
                    // bits are written, and setting them to 0 leaves the item with no checkbox
                    // image.
                    TVITEM structure = new TVITEM {
                        hItem = node2.Handle,
                        mask = 8,
                        state = 0,
                        stateMask = 0xf000,
                        lpszText = "",
                        cchTextMax = 0,
                        iImage = 0,
                        iSelectedImage = 0,
                        cChildren = 0,
                        lParam = IntPtr.Zero
                    };
                    // The struct is copied to unmanaged memory for SendMessage; the call is
                    // synchronous, so the block can be freed right after.
                    IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(structure));
                    Marshal.StructureToPtr(structure, ptr, false);
                    SendMessage(base.Handle, 0x113f, IntPtr.Zero, ptr);
                    Marshal.FreeHGlobal(ptr);
                }
            }
            base.EndUpdate();
        }

        /// <summary>
        /// Example with nothing tracked and nodes A (checked, hidden), B (checked), C (checked) in
        /// walk order: A is unchecked, B becomes tracked, C is unchecked.
        /// </summary>
        private void UncheckMultipleCheckedCheckBoxes(List<TreeNode> NodeList)
        {
            base.BeginUpdate();
            bool flag = false;
            foreach (TreeNode node in NodeList)
            {
                if (this.m_CheckedNode == null)
                {
                    if (node.Checked)
                    {
                        DSInterfaceSelectionTreeNode node2 = node as DSInterfaceSelectionTreeNode;
                        if (node2 != null)
                        {
                            if (node2.HideCheckBox)
                            {
                                this.m_IgnoreCheckEvent = true;
                                node.Checked = false;
                                this.m_IgnoreCheckEvent = false;
                            }
                            else
                            {
                                flag = true;
                                this.m_CheckedNode = node;
                            }
                        }
                        else
                        {
                            flag = true;
                            this.m_CheckedNode = node;
                        }
                    }
                    continue;
                }
                // A tracked node found unchecked in the tree is checked again, so the tracked node
                // and the display agree.
                if (node.Equals(this.m_CheckedNode))
                {
                    flag = true;
                    if (!node.Checked)
                    {
                        this.m_IgnoreCheckEvent = true;
                        node.Checked = true;
                        this.m_IgnoreCheckEvent = false;
                    }
                    continue;
                }
                if (node.Checked)
                {
                    this.m_IgnoreCheckEvent = true;
                    node.Checked = false;
                    this.m_IgnoreCheckEvent = false;
                }
            }
            // flag stays false when the tracked node is not in the tree and no other node
            // qualified; tracking is then cleared.
            if (!flag)
            {
                this.m_CheckedNode = null;
            }
            base.EndUpdate();
        }

        /// <summary>
        /// Clears every check without applying the one-check rules, then forgets the tracked node.
        /// </summary>
        public void UncheckAll()
        {
            base.BeginUpdate();
            List<TreeNode> nodeList = new List<TreeNode>();
            this.GetAllNodes(base.Nodes, ref nodeList);
            foreach (TreeNode node in nodeList)
            {
                if (node.Checked)
                {
                    this.m_IgnoreCheckEvent = true;
                    node.Checked = false;
                    this.m_IgnoreCheckEvent = false;
                }
            }
            this.m_CheckedNode = null;
            base.EndUpdate();
        }

        /// <summary>
        /// Null when no node is checked.
        /// </summary>
        public TreeNode CheckedNode
        {
            get
            {
                return this.m_CheckedNode;
            }
        }

        /// <summary>
        /// Field order follows the Win32 TVITEM layout that TVM_SETITEM reads.
        /// </summary>
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }
    }
}
