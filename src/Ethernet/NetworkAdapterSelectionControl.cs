/*
 * Shows the network adapters as a tree grid, with one root node per interface type and the
 * adapters as checkable children, and reports which adapter the user has checked. InitData builds
 * the tree from a NetworkAdapters collection and checks the collection's selected adapter. If that
 * adapter is not among the listed adapters, a grey italic placeholder is added for it. The
 * AfterCheck handler keeps track of the last node whose check state changed. GetSelectedAdapter
 * reads that node back, so InitData must run first.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.PlatformObjects.Ethernet.Resources;

namespace torneTec.PlatformObjects.Ethernet
{
    // control for network adapter selection
    public class NetworkAdapterSelectionControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private torneTec.Common.Types.DataGridTreeView.DataGridTreeView selectionDataTreeView;
        System.Windows.Forms.ImageList imageList;

        /// <summary>
        /// Null until InitData finds or adds the active adapter, or until the first AfterCheck
        /// event; after that it points to an adapter node, never a root node, because root nodes
        /// show no checkbox.
        /// </summary>
        private DataGridTreeViewNode checkedNode;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The image list was created with this container, so it is disposed here together
                // with the container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.selectionDataTreeView = new torneTec.Common.Types.DataGridTreeView.DataGridTreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.selectionDataTreeView)).BeginInit();
            this.SuspendLayout();
            // 
            // selectionDataTreeView
            // 
            this.selectionDataTreeView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.selectionDataTreeView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.selectionDataTreeView.CheckBoxes = true;
            this.selectionDataTreeView.CheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewCheckMode.Single;
            this.selectionDataTreeView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.selectionDataTreeView.Dock = DockStyle.Fill;
            this.selectionDataTreeView.ImageList = imageList;
            this.selectionDataTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.selectionDataTreeView.Location = new System.Drawing.Point(0, 0);
            this.selectionDataTreeView.MultiSelect = false;
            this.selectionDataTreeView.Name = "selectionDataTreeView";
            this.selectionDataTreeView.ReadOnly = true;
            this.selectionDataTreeView.RootCustomCheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewNodeCustomCheckMode.SupportChildrenNodeCheckStates;
            this.selectionDataTreeView.RowHeadersVisible = false;
            this.selectionDataTreeView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.selectionDataTreeView.Size = new System.Drawing.Size(150, 150);
            this.selectionDataTreeView.StandardTab = true;
            this.selectionDataTreeView.TabIndex = 0;
            this.selectionDataTreeView.AfterCheck += new EventHandler<DataGridTreeViewNodeEventArgs>(SelectionDataTreeView_AfterCheck);
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // NetworkAdapterSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectionDataTreeView);
            this.Name = "NetworkAdapterSelectionControl";

            ((System.ComponentModel.ISupportInitialize)(this.selectionDataTreeView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public NetworkAdapterSelectionControl()
        {
            int index = 0;

            // Must run before the column setup below, because it creates selectionDataTreeView and
            // imageList.
            InitializeComponent();

            // Set up the selectionDataTreeView...
            index = selectionDataTreeView.Columns.Add(new DataGridTreeViewColumn());
            selectionDataTreeView.Columns[index].HeaderText = EthernetResources.IDS_NetworkAdapterSelectionControl_ColumnCaption_NetworkAdapter;
            selectionDataTreeView.Columns[index].ReadOnly = true;
            selectionDataTreeView.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            // With Fill auto-sizing, the weights give this column 175 of 475 parts, about 37% of
            // the width; each of the other three columns gets about 21%.
            selectionDataTreeView.Columns[index].FillWeight = 175;

            index = selectionDataTreeView.Columns.Add(EthernetResources.IDS_NetworkAdapterSelectionControl_ColumnCaption_IP_Address, EthernetResources.IDS_NetworkAdapterSelectionControl_ColumnCaption_IP_Address);
            selectionDataTreeView.Columns[index].ReadOnly = true;
            selectionDataTreeView.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            selectionDataTreeView.Columns[index].FillWeight = 100;

            index = selectionDataTreeView.Columns.Add(EthernetResources.IDS_NetworkAdapterSelectionControl_ColumnCaption_MAC_Address, EthernetResources.IDS_NetworkAdapterSelectionControl_ColumnCaption_MAC_Address);
            selectionDataTreeView.Columns[index].ReadOnly = true;
            selectionDataTreeView.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            selectionDataTreeView.Columns[index].FillWeight = 100;

            index = selectionDataTreeView.Columns.Add("Default Gateway", "Default Gateway");
            selectionDataTreeView.Columns[index].ReadOnly = true;
            selectionDataTreeView.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            selectionDataTreeView.Columns[index].FillWeight = 100;

            // Image index 0 is the interface-type image; index 1 is the adapter image that adapter
            // nodes use through ImageIndex = 1.
            imageList.Images.Add(EthernetResources.NetworkAdapter_InterfaceType);
            imageList.Images.Add(EthernetResources.NetworkAdapter);
        }

        // to bind it to special control in propertys
        internal void InitData(NetworkAdapters availableAdapters)
        {
            // Clearing first lets InitData be called again to rebuild the tree from scratch.
            selectionDataTreeView.Nodes.Clear();

            // store values in sorted list
            // this enum is sorted by the correct order...
            List<NetworkAdapters.interfaceTypes> typeValues = new List<NetworkAdapters.interfaceTypes>();
            // Every enum value gets a root node, so the dictionary lookups below find any adapter
            // type that is a declared enum member.
            foreach (NetworkAdapters.interfaceTypes currentIFTypes in Enum.GetValues(typeof(NetworkAdapters.interfaceTypes)))
            {
                typeValues.Add(currentIFTypes);
            }
            // ...but the enum doesn't have the right values for the sortorder
            typeValues.Sort(new EnumSortOrderComparer());

            Dictionary<NetworkAdapters.interfaceTypes, DataGridTreeViewNode> dictTypesNodes = new Dictionary<NetworkAdapters.interfaceTypes, DataGridTreeViewNode>();
            string strItemName;
            MemberInfo[] aryMemberInfo;
            object[] aryAttributes;

            // Create root nodes
            foreach (NetworkAdapters.interfaceTypes iftype in typeValues)
            {
                // Falls back to the enum member name when the member has no
                // LocalizableEnumDescription attribute.
                strItemName = iftype.ToString();
                aryMemberInfo = typeof(NetworkAdapters.interfaceTypes).GetMember(strItemName);
                if (null != aryMemberInfo)
                {
                    if (1 <= aryMemberInfo.Length)
                    {
                        aryAttributes = aryMemberInfo[0].GetCustomAttributes(typeof(torneTec.Common.PropertyGrid.LocalizableEnumDescription), false);
                        if (null != aryAttributes && 1 <= aryAttributes.Length)
                        {
                            strItemName = ((torneTec.Common.PropertyGrid.LocalizableEnumDescription)aryAttributes[0]).DisplayName;
                        }
                    }
                }

                DataGridTreeViewNode nodeInterfaceType = selectionDataTreeView.Nodes.Add(strItemName);
                // Root nodes get no checkbox, so in single-check mode only adapters can be
                // checked.
                nodeInterfaceType.ShowCheckBox = false;

                // add to the dic to know the node
                dictTypesNodes.Add(iftype, nodeInterfaceType);
            }

            // Matching uses NetworkAdapter.Equals, which compares only IP address strings. Two
            // adapters with the same IP are treated as the same adapter, and every adapter that
            // matches is checked.
            NetworkAdapter activeAdapter = availableAdapters.SelectedNetworkAdapter;
            bool bFound = false;

            for (int nAdapter = 0; nAdapter < availableAdapters.Count; nAdapter++)
            {
                NetworkAdapter currentAdapter = availableAdapters.Item(nAdapter);

                // Null entries in the collection are skipped and get no row.
                if (null == currentAdapter)
                    continue;

                DataGridTreeViewNode foundNode;

                // check the dictonary...
                foundNode = dictTypesNodes[currentAdapter.Type];
                if (null == foundNode)
                {
                    continue;
                }

                //...if found add the node...
                DataGridTreeViewNode adapterNode = foundNode.Nodes.Add(currentAdapter.Description, currentAdapter.IPAddress,
                    currentAdapter.physicalAddress, currentAdapter.DefaultGateway);

                adapterNode.ImageIndex = 1;
                adapterNode.ShowCheckBox = true;
                // The Tag carries the adapter object so that GetSelectedAdapter can return it.
                adapterNode.Tag = currentAdapter;

                // ...and use the node to show only the checked node
                if (currentAdapter.Equals(activeAdapter))
                {
                    adapterNode.Checked = true;
                    checkedNode = adapterNode;
                    bFound = true;
                }
            }

            // Reached when no listed adapter matched the active one. The active adapter is then
            // shown anyway, first in its type group, checked, and greyed to set it apart.
            if (!bFound)
            {
                // the node is in the first but configured and not alive, add an info node
                DataGridTreeViewNode foundNode;

                // check the dictonary...
                foundNode = dictTypesNodes[activeAdapter.Type];
                if (null != foundNode)
                {
                    DataGridTreeViewNode adapterNode = foundNode.Nodes.Insert(0, activeAdapter.Description, activeAdapter.IPAddress,
                        activeAdapter.physicalAddress, activeAdapter.DefaultGateway);

                    adapterNode.ImageIndex = 1;
                    adapterNode.ShowCheckBox = true;
                    adapterNode.Tag = activeAdapter;
                    adapterNode.Checked = true;
                    checkedNode = adapterNode;
                    // now, make it italic and grey
                    adapterNode.DefaultCellStyle.Font = new System.Drawing.Font(selectionDataTreeView.Font,
                        selectionDataTreeView.Font.Style | System.Drawing.FontStyle.Italic);
                    adapterNode.DefaultCellStyle.ForeColor = SystemColors.GrayText;
                }
            }

            // remove unneeded default nodes
            foreach (KeyValuePair<NetworkAdapters.interfaceTypes, DataGridTreeViewNode> kvp in dictTypesNodes)
            {
                // Removes type groups that ended up without adapters. A group that holds only the
                // placeholder node is kept.
                if (!kvp.Value.HasChildren)
                {
                    selectionDataTreeView.Nodes.Remove(kvp.Value);
                }
            }

            // Expands every group so that the checked node is visible before it is selected.
            selectionDataTreeView.ExpandAll();

            if (null != checkedNode)
                checkedNode.Selected = true;
        }

        /// <summary>
        /// Requires InitData to have set checkedNode, otherwise this throws on null. Returns null
        /// if the node's Tag is not a NetworkAdapter or the node was unchecked last.
        /// </summary>
        internal NetworkAdapter GetSelectedAdapter()
        {
            // Tag is read with "as", so a non-adapter Tag gives null instead of throwing.
            return checkedNode.Checked ? checkedNode.Tag as NetworkAdapter : null;
        }

        /// <summary>
        /// Wired to AfterCheck in InitializeComponent.
        /// </summary>
        private void SelectionDataTreeView_AfterCheck(object sender, DataGridTreeViewNodeEventArgs e)
        {
            // The last node whose check state changed is kept, also one that was just unchecked
            // (GetSelectedAdapter then gives none); checking a node unchecks the one checked before.
            checkedNode = e.Node;
        }

        #region comparer
        /// <summary>
        /// Sorts the interface types enum by the expected order
        /// </summary>
        private class EnumSortOrderComparer : IComparer<NetworkAdapters.interfaceTypes>
        {
            public int Compare(NetworkAdapters.interfaceTypes x, NetworkAdapters.interfaceTypes y)
            {
                // A type with a higher sort number sorts first, so the comparer orders types in
                // descending order: loopback (4), ethernet (3), other (2), undefined (1).
                int xSort = GetSortOrder(x);
                int ySort = GetSortOrder(y);

                // Returning 1 when x has the lower number puts x after y, which reverses the usual
                // ascending order.
                if (xSort < ySort)
                    return 1;
                else if (xSort > ySort)
                    return -1;
                else
                    return 0;
            }

            // unfortunatly the sortorder of the enumvalues are not the right order
            private int GetSortOrder(NetworkAdapters.interfaceTypes value)
            {
                switch (value)
                {
                    case NetworkAdapters.interfaceTypes.ethernet:
                        return 3;
                    case NetworkAdapters.interfaceTypes.loopback:
                        return 4;
                    case NetworkAdapters.interfaceTypes.other:
                        return 2;
                    case NetworkAdapters.interfaceTypes.undefined:
                        return 1;
                    default:
                        // Any enum member not listed here gets -1, so its root node goes after
                        // undefined.
                        return -1;
                }
            }
        }
        #endregion
    }
}
