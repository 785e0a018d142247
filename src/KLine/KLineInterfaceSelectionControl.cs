/*
 * Shows the K-Line vendors, interfaces and channels of a selection object as a three-level
 * checkable tree, and lets the user pick one channel or switch to automatic assignment. BuildTree
 * fills the tree from a PmKLineInterfaceSelection. It copies the automatic flag into the checkbox
 * and the backing field, checks the node of the current channel and greys the tree out while
 * automatic assignment is on. After that, the checkbox handler and the tree's AfterCheck handler
 * keep AutomaticAssignement and NewSelectedChannel in step with the user's input, and those two
 * properties carry the result. Icon indices are fixed once in the constructor and chosen per node
 * by exact name comparison in the small helpers.
 */
using torneTec.Common;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.Controls.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using torneTec.Common.Types.DataGridTreeView;

namespace torneTec.PlatformObjects.KLine
{
    /// <summary>
    /// This user control is used select the K-Line channel of a platform in the configuration dialog
    /// </summary>
    public class KLineInterfaceSelectionControl : System.Windows.Forms.UserControl
    {
        #region Members

        /// <summary>
        /// Compared with == (ordinal, case-sensitive) against each interface name, so only this
        /// exact name gets the torneTec interface icon and every other name gets the unknown one.
        /// </summary>
        private const string TornetecKLine1InterfaceName = "DCI-KLine1";
        /// <summary>
        /// Matched exactly against vendor names in the same way to choose the vendor icon.
        /// </summary>
        private const string TornetecVendorName = "torneTec";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox automaticAssignmentCheckbox;
        private DataGridTreeView interfaceSelectionTreeView;
        private DataGridTreeViewColumn nameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn serialNumberColumn;
        private System.Windows.Forms.ImageList interfaceIcons;

        /// <summary>
        /// Positions in interfaceIcons, set only in the constructor in the order the images are
        /// added; the helpers below return these instead of literal numbers.
        /// </summary>
        private readonly int unknownVendorIcon;
        private readonly int tornetecVendorIcon;
        private readonly int unknownInterfaceIcon;
        private readonly int tornetecInterfaceIcon;
        private readonly int channelIcon;

        /// <summary>
        /// The selected K-Line channel
        /// </summary>
        private PmKLineChannel newSelectedChannel;

        /// <summary>
        /// Specifies whether automatic assignment is switched on or off
        /// </summary>
        private bool automaticAssignement;

        #endregion

        #region Constructors and Destructors

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The image list was created with the components container, so disposing the container
            // also releases the image list.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.automaticAssignmentCheckbox = new System.Windows.Forms.CheckBox();
			this.interfaceSelectionTreeView = new DataGridTreeView();
			this.nameColumn = new DataGridTreeViewColumn();
			this.serialNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTreeView)).BeginInit();
			this.interfaceIcons = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// automaticAssignmentCheckbox
			// 
			this.automaticAssignmentCheckbox.AutoSize = true;
			this.automaticAssignmentCheckbox.Location = new System.Drawing.Point(0, 0);
			this.automaticAssignmentCheckbox.Name = "checkBox1";
			this.automaticAssignmentCheckbox.Size = new System.Drawing.Size(129, 17);
			this.automaticAssignmentCheckbox.TabIndex = 0;
			this.automaticAssignmentCheckbox.Text = "Automatic assignment";
			this.automaticAssignmentCheckbox.UseVisualStyleBackColor = true;
			this.automaticAssignmentCheckbox.CheckedChanged += new System.EventHandler(this.OnAutomaticAssignmentCheckChanged);
			// 
			// interfaceIcons
			// 
			this.interfaceIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.interfaceIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.interfaceIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// interfaceSelectionTreeView
			// 
			this.interfaceSelectionTreeView.AllowUserToResizeRows = false;
			this.interfaceSelectionTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.interfaceSelectionTreeView.BackgroundColor = System.Drawing.Color.White;
			this.interfaceSelectionTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.interfaceSelectionTreeView.CheckBoxes = true;
			this.interfaceSelectionTreeView.CheckMode = DataGridTreeViewCheckMode.Single;
			this.interfaceSelectionTreeView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.interfaceSelectionTreeView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn,
            this.serialNumberColumn});
			this.interfaceSelectionTreeView.ImageList = this.interfaceIcons;
			this.interfaceSelectionTreeView.Location = new System.Drawing.Point(0, 23);
			this.interfaceSelectionTreeView.Name = "xTreeDataGridView1";
			this.interfaceSelectionTreeView.RowHeadersVisible = false;
			this.interfaceSelectionTreeView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.interfaceSelectionTreeView.MultiSelect = false;
			this.interfaceSelectionTreeView.Size = new System.Drawing.Size(450, 277);
			this.interfaceSelectionTreeView.TabIndex = 1;
			this.interfaceSelectionTreeView.AfterCheck += new System.EventHandler<DataGridTreeViewNodeEventArgs>(this.OnKLineChannelNodeChecked);
			this.interfaceSelectionTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
			// 
			// nameColumn
			// 
			this.nameColumn.HeaderText = "Name";
			this.nameColumn.Name = "m_Name";
			this.nameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.nameColumn.Width = 200;
			// 
			// serialNumberColumn
			// 
			this.serialNumberColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.serialNumberColumn.HeaderText = "Serial number";
			this.serialNumberColumn.Name = "m_SerialNumberColumn";
			this.serialNumberColumn.ReadOnly = true;
			this.serialNumberColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// KLineInterfaceSelectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.interfaceSelectionTreeView);
			this.Controls.Add(this.automaticAssignmentCheckbox);
			this.Name = "KLineInterfaceSelectionControl";
			this.Size = new System.Drawing.Size(450, 300);
			((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTreeView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public KLineInterfaceSelectionControl()
        {
            // Required for Windows Forms Designer support
            InitializeComponent();

            // The list is empty after InitializeComponent, so each index equals the number of
            // images added before it: unknown vendor 0, torneTec vendor 1, unknown interface 2,
            // torneTec interface 3, channel 4. Reordering the adds shifts these without touching
            // the helpers.
            int iconCount = 0;
            this.interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_Unknown);
            this.unknownVendorIcon = iconCount;
            iconCount++;
            this.interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_priveDor);
            this.tornetecVendorIcon = iconCount;
            iconCount++;
            this.interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Unknown);
            this.unknownInterfaceIcon = iconCount;
            iconCount++;
            this.interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_torneTec_DCI_CAN1);
            this.tornetecInterfaceIcon = iconCount;
            iconCount++;
            this.interfaceIcons.Images.Add(ControlResources.NodeIcon_Channel);
            this.channelIcon = iconCount;
            iconCount++;
            // Replaces the captions set in InitializeComponent with the resource strings, which
            // are shared with the CAN selection control.
            this.automaticAssignmentCheckbox.Text = CanResources.CANInterfaceSelectionControl_AutomaticAssignmentCheckboxText;
            this.nameColumn.HeaderText = CanResources.CANInterfaceSelectionControl_ControllerColumnCaption;
            this.serialNumberColumn.HeaderText = CanResources.CANInterfaceSelectionControl_SerialNumberColumnCaption;
            this.newSelectedChannel = null;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Returns automatic assignment is switched on or off
        /// </summary>
        public bool AutomaticAssignement
        {
            get
            {
                return this.automaticAssignement;
            }
            set
            {
                this.automaticAssignement = value;
            }
        }

        /// <summary>
        /// The selected channel object
        /// </summary>
        public PmKLineChannel NewSelectedChannel
        {
            get
            {
                return this.newSelectedChannel;
            }
            set
            {
                this.newSelectedChannel = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Build dynamically the channel selection tree depending on the XIL api configuration files
        /// </summary>
        /// <param name="selection">Containes the kline channel configuration</param>
        internal void BuildTree(PmKLineInterfaceSelection selection)
        {
            // Setting Checked raises CheckedChanged only when the value actually changes, and that
            // handler also updates the field. The explicit assignment on the next line covers the
            // case where the checkbox already had this value and no event fires.
            this.automaticAssignmentCheckbox.Checked = selection.AutomaticAssignment;
            this.automaticAssignement = selection.AutomaticAssignment;

            int iconIndex = 0;

            // Every node's Tag holds its model object so handlers can map a node back to the
            // vendor, interface or channel. Vendor and interface nodes hide their checkbox, so
            // channel nodes are the only checkable ones, and CheckMode.Single allows at most one
            // of them to be checked.
            foreach (PmKLineInterfaceVendor vendor in selection.Vendors)
            {
                iconIndex = this.GetVendorIconIndex(vendor.Name);

                DataGridTreeViewNode vendorNode = interfaceSelectionTreeView.Nodes.Add(new object[] { vendor.Name, "" });
                vendorNode.ImageIndex = iconIndex;
                vendorNode.ShowCheckBox = false;
                vendorNode.Tag = vendor;

                foreach (PmKLineInterface _interface in vendor.AvailableInterfaces)
                {
                    // Interface rows fill both columns. Vendor and channel rows leave the serial
                    // number column empty.
                    DataGridTreeViewNode ifaceNode = vendorNode.Nodes.Add(new object[] { _interface.Name, _interface.SerialNumber });
                    iconIndex = this.GetInterfaceIconIndex(_interface.Name);
                    ifaceNode.ShowCheckBox = false;
                    ifaceNode.Tag = _interface;
                    ifaceNode.ImageIndex = iconIndex;

                    foreach (PmKLineChannel channel in _interface.Channels)
                    {
                        DataGridTreeViewNode channelNode = ifaceNode.Nodes.Add(new object[] { "K-Line " + channel.ControllerIndex, "" });
                        channelNode.Tag = channel;
                        iconIndex = this.GetChannelIconIndex();
                        channelNode.ImageIndex = iconIndex;

                        // The stored channel is pre-checked only for a manual selection. With
                        // automatic assignment on, no channel node starts checked.
                        if (channel.Equals(selection.SelectedChannel) && !this.automaticAssignmentCheckbox.Checked)
                        {
                            channelNode.Checked = true;
                            channelNode.Expand();
                        }
                    }
                }
            }

            // The same enable and styling logic as OnAutomaticAssignmentCheckChanged. Here,
            // though, only the top-level vendor nodes are restyled and collapsed, and interface
            // nodes are not collapsed.
            this.interfaceSelectionTreeView.Enabled = !this.automaticAssignmentCheckbox.Checked;

            if (this.interfaceSelectionTreeView.Enabled)
            {
                this.interfaceSelectionTreeView.BackgroundColor = SystemColors.Window;
                this.interfaceSelectionTreeView.ForeColor = SystemColors.ControlText;
                foreach (DataGridTreeViewNode node in this.interfaceSelectionTreeView.Nodes)
                {
                    node.DefaultCellStyle.BackColor = SystemColors.Window;
                }
            }
            else
            {
                this.interfaceSelectionTreeView.BackgroundColor = SystemColors.Control;
                this.interfaceSelectionTreeView.ForeColor = SystemColors.GrayText;
                foreach (DataGridTreeViewNode node in this.interfaceSelectionTreeView.Nodes)
                {
                    node.DefaultCellStyle.BackColor = SystemColors.Control;
                    node.Collapse();
                }
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// A null name or any name other than the exact vendor constant yields the unknown vendor
        /// icon.
        /// </summary>
        private int GetVendorIconIndex(string vendorName)
        {
            int iconIndex = this.unknownVendorIcon;
            if (TornetecVendorName == vendorName)
            {
                iconIndex = this.tornetecVendorIcon;
            }
            return iconIndex;
        }

        /// <summary>
        /// Returns the torneTec interface icon only for the exact interface name constant,
        /// otherwise the unknown one.
        /// </summary>
        private int GetInterfaceIconIndex(string interfaceName)
        {
            int iconIndex = this.unknownInterfaceIcon;
            if (TornetecKLine1InterfaceName == interfaceName)
            {
                iconIndex = this.tornetecInterfaceIcon;
            }
            return iconIndex;
        }

        /// <summary>
        /// Every channel node uses the same icon regardless of vendor or interface.
        /// </summary>
        private int GetChannelIconIndex()
        {
            return this.channelIcon;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Runs both on user clicks and when BuildTree sets Checked programmatically, and keeps the
        /// backing field equal to the checkbox. Switching to automatic collapses vendor and
        /// interface nodes, which hides the channel rows. The checked channel and
        /// newSelectedChannel are not cleared, so a later switch back to manual shows the previous
        /// choice.
        /// </summary>
        private void OnAutomaticAssignmentCheckChanged(object sender, EventArgs e)
        {
            this.interfaceSelectionTreeView.Enabled = !this.automaticAssignmentCheckbox.Checked;
            this.automaticAssignement = this.automaticAssignmentCheckbox.Checked;

            if (this.interfaceSelectionTreeView.Enabled)
            {
                this.interfaceSelectionTreeView.BackgroundColor = SystemColors.Window;
                this.interfaceSelectionTreeView.ForeColor = SystemColors.ControlText;
                foreach (DataGridTreeViewNode node in this.interfaceSelectionTreeView.Nodes)
                {
                    node.DefaultCellStyle.BackColor = SystemColors.Window;
                }
            }
            else
            {
                this.interfaceSelectionTreeView.BackgroundColor = SystemColors.Control;
                this.interfaceSelectionTreeView.ForeColor = SystemColors.GrayText;
                foreach (DataGridTreeViewNode node in this.interfaceSelectionTreeView.Nodes)
                {
                    node.DefaultCellStyle.BackColor = SystemColors.Control;
                    node.Collapse();
                    foreach (DataGridTreeViewNode subNode in node.Nodes)
                    {
                        subNode.Collapse();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the channel from the checked node's Tag. A node whose Tag is not a PmKLineChannel
        /// yields null.
        /// </summary>
        private void OnKLineChannelNodeChecked(object sender, DataGridTreeViewNodeEventArgs e)
        {
            this.newSelectedChannel = e.Node.Tag as PmKLineChannel;
        }

        #endregion
    }
}
