#region ***** Using Directives *****
using System;
using System.ComponentModel; // Access to CancelEventArgs, IContainer
using System.Drawing; // Access to Color, Font, SystemColors
using System.Windows.Forms; // Access to UserControl, Control, CheckBox, DataGridViewCellEventArgs, DataGridViewAutoSizeColumnsMode, DataGridViewColumn, DataGridViewColumnHeadersHeightSizeMode, MessageBox, MessageBoxButtons, MessageBoxIcon, DialogResult
using torneTec.Common.Types.DataGridTreeView;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.Controls.Resources;
#endregion

namespace torneTec.PlatformObjects.CAN
{
	#region ***** Type declarations *****
	/// <summary>
	/// Represents a panel that that allows the user to select a CAN channel
	/// </summary>
	/// <remarks>
	/// It will also allow the user to auto assign the generated configuration sections to phyiscal channels and select a user ID 
	/// for configuration sections that will be downloaded using offline configuration.
	/// </remarks>
	public class DSCANInterfaceSelectionControl : UserControl
	{
		#region ***** Private consts *****
		/// <summary>
		/// Name of the torneTec CAN interface vendor
		/// </summary>
		private const string NAME_VENDOR_TORNETEC = "torneTec";
		/// <summary>
		/// Name of the Vector CAN interface vendor
		/// </summary>
		private const string NAME_VENDOR_VECTOR = "Vector Informatik";
		/// <summary>
		/// Name of the Kvaser CAN interface vendor
		/// </summary>
		private const string NAME_VENDOR_KVASER = "Kvaser";

		
		/// <summary>
		/// Name of the virtual CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VIRTUAL = "Virtual";
		/// <summary>
		/// Name of the torneTec DCI-CAN1 CAN interface
		/// </summary>
		private const string NAME_INTERFACE_TORNETEC_DCI_CAN1 = "DCI-CAN1";
		/// <summary>
		/// Name of the torneTec Calibration Hub
		/// </summary>
		private const string NAME_INTERFACE_TORNETEC_CAL_HUB = "Calibration Hub";
		/// <summary>
		/// Name of the Vector CANcardX CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_CANCARD_X = "CANcardX";
		/// <summary>
		/// Name of the Vector CANcardXL CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_CANCARD_XL = "CANcardXL";
		/// <summary>
		/// Name of the Vector CANcardXLe CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_CANCARD_XLE = "CANcardXLe";
		/// <summary>
		/// Name of the Vector CANcaseXL CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_CANCASE_XL = "CANcaseXL";
		/// <summary>
		/// Name of the Vector VN7600 Compact CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN7600 = "VN7600";
		/// <summary>
		/// Name of the Vector VN8900 Compact CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN8900 = "VN8900";
		/// <summary>
		/// Name of the Vector VN1610 CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN1610 = "VN1610";
		/// <summary>
		/// Name of the Vector VN1611 CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN1611 = "VN1611";
		/// <summary>
		/// Name of the Vector VN1630 CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN1630 = "VN1630";
		/// <summary>
		/// Name of the Vector VN1640 CAN interface
		/// </summary>
		private const string NAME_INTERFACE_VECTOR_VN1640 = "VN1640";

		/// <summary>
		/// Name of the Kvaser LAPcan(II) CAN interface
		/// </summary>
		private const string NAME_INTERFACE_KVASER_LAPCAN = "LAPcan";
		/// <summary>
		/// Name of the Kvaser Leaf CAN interface
		/// </summary>
		private const string NAME_INTERFACE_KVASER_LEAF = "Leaf";
		/// <summary>
		/// Name of the Kvaser USBcan II CAN interface
		/// </summary>
		private const string NAME_INTERFACE_KVASER_USBCAN_II = "USBcan II";
		/// <summary>
		/// Name of the Kvaser USBcan Professional CAN interface
		/// </summary>
		private const string NAME_INTERFACE_KVASER_USBCAN_PRO = "USBcan Professional";
		/// <summary>
		/// Name of the Kvaser Memorator Professional CAN interface
		/// </summary>
		private const string NAME_INTERFACE_KVASER_MEMORATOR_PRO = "Memorator Professional";
		#endregion

		#region ***** Private fields and properties *****
		/// <summary>
		/// The container for disposable components
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Checkbox to switch the automatic assignment of channels on or off
		/// </summary>
		private System.Windows.Forms.CheckBox autoAssignCheckBox;
		/// <summary>
		/// Tree with the available vendors, interfaces and channels
		/// </summary>
		private torneTec.Common.Types.DataGridTreeView.DataGridTreeView interfaceSelectionTree;
		/// <summary>
		/// Button to flash a user identifier to the selected interface
		/// </summary>
		private System.Windows.Forms.Button flashButton;
		/// <summary>
		/// Icons used by the tree nodes
		/// </summary>
		private System.Windows.Forms.ImageList interfaceIcons;
		/// <summary>
		/// Tree column showing the interface
		/// </summary>
		private torneTec.Common.Types.DataGridTreeView.DataGridTreeViewColumn interfaceColumn;
		/// <summary>
		/// Column showing the serial number
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn serialNrColumn;

		/// <summary>
		/// Icon index for the unknown vendor icon
		/// </summary>
		private readonly int ICON_VENDOR_UNKNOWN;
		/// <summary>
		/// Icon index for the torneTec vendor icon
		/// </summary>
		private readonly int ICON_VENDOR_TORNETEC;
		/// <summary>
		/// Icon index for the Vector CAN interface vendor icon
		/// </summary>
		private readonly int ICON_VENDOR_VECTOR;
		/// <summary>
		/// Icon index for the Kvaser CAN interface vendor icon
		/// </summary>
		private readonly int ICON_VENDOR_KVASER;

		/// <summary>
		/// Icon index for the unknown CAN interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_UNKNOWN;
		/// <summary>
		/// Icon index for the offline configuration icon
		/// </summary>
		private readonly int ICON_INTERFACE_OFFLINE_CONFIGURATION;

		/// <summary>
		/// Icon index for the virtual interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VIRTUAL;
		/// <summary>
		/// Icon index for the torneTec DCI-CAN1 interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_TORNETEC_DCI_CAN1;
		/// <summary>
		/// Icon index for the torneTec Calibration Hub interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_TORNETEC_CAL_HUB;
		/// <summary>
		/// Icon index for the Vector CANcardX interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_CANCARD_X;
		/// <summary>
		/// Icon index for the Vector CANcardXL interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_CANCARD_XL;
		/// <summary>
		/// Icon index for the Vector CANcardXLe interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_CANCARD_XLE;
		/// <summary>
		/// Icon index for the Vector CANcaseXL interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_CANCASE_XL;
		/// <summary>
		/// Icon index for the Vector VN7600 Compact interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN7600;
		/// <summary>
		/// Icon index for the Vector VN8900 Compact interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN8900;
		/// <summary>
		/// Icon index for the Vector VN1610 interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN1610;
		/// <summary>
		/// Icon index for the Vector VN1611 interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN1611;
		/// <summary>
		/// Icon index for the Vector VN1630 interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN1630;
		/// <summary>
		/// Icon index for the Vector VN1640 interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_VECTOR_VN1640;

		/// <summary>
		/// Icon index for the Kvaser LAPcan(II) interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_KVASER_LAPCAN;
		/// <summary>
		/// Icon index for the Kvaser Leaf interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_KVASER_LEAF;
		/// <summary>
		/// Icon index for the Kvaser USBcan interface icon
		/// </summary>
		private readonly int ICON_INTERFACE_KVASER_USBCAN;

		/// <summary>
		/// Icon index for the channel icon
		/// </summary>
		private readonly int ICON_CHANNEL;

		/// <summary>
		/// The currently checked node of the interface selection tree
		/// </summary>
		private DataGridTreeViewNode checkedNode = null;
		#endregion

		#region ***** Methods *****
		#region * Dispose
		/// <summary>
		/// Will be called when this control is disposed
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources and false to release only unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion * Dispose

		#region * InitializeComponent
		/// <summary>
		/// Initializes the components used by this user control
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.autoAssignCheckBox = new System.Windows.Forms.CheckBox();
			this.interfaceSelectionTree = new torneTec.Common.Types.DataGridTreeView.DataGridTreeView();
			this.interfaceColumn = new torneTec.Common.Types.DataGridTreeView.DataGridTreeViewColumn();
			this.serialNrColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.interfaceIcons = new System.Windows.Forms.ImageList(this.components);
			this.flashButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTree)).BeginInit();
			this.SuspendLayout();
			// 
			// autoAssignCheckBox
			// 
			this.autoAssignCheckBox.AutoSize = true;
			this.autoAssignCheckBox.Location = new System.Drawing.Point(0, 0);
			this.autoAssignCheckBox.Name = "autoAssignCheckBox";
			this.autoAssignCheckBox.Size = new System.Drawing.Size(129, 17);
			this.autoAssignCheckBox.TabIndex = 0;
			this.autoAssignCheckBox.Text = "Automatic assignment";
			this.autoAssignCheckBox.UseVisualStyleBackColor = true;
			this.autoAssignCheckBox.CheckedChanged += new System.EventHandler(this.AutoAssignCheckBox_CheckedChanged);
			// 
			// interfaceSelectionTree
			// 
			this.interfaceSelectionTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.interfaceSelectionTree.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.interfaceSelectionTree.CheckBoxes = true;
			this.interfaceSelectionTree.CheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewCheckMode.AllowMultiSelectSingleCheck;
			this.interfaceSelectionTree.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.interfaceSelectionTree.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.interfaceColumn,
            this.serialNrColumn});
			this.interfaceSelectionTree.ImageList = this.interfaceIcons;
			this.interfaceSelectionTree.LineColor = System.Drawing.SystemColors.ControlDark;
			this.interfaceSelectionTree.Location = new System.Drawing.Point(0, 23);
			this.interfaceSelectionTree.MultiSelect = false;
			this.interfaceSelectionTree.Name = "interfaceSelectionTree";
			this.interfaceSelectionTree.ReadOnly = true;
			this.interfaceSelectionTree.RootCustomCheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewNodeCustomCheckMode.ChildrenEnabledForSelfChecked;
			this.interfaceSelectionTree.RowHeadersVisible = false;
			this.interfaceSelectionTree.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.interfaceSelectionTree.Size = new System.Drawing.Size(400, 248);
			this.interfaceSelectionTree.StandardTab = true;
			this.interfaceSelectionTree.TabIndex = 1;
			this.interfaceSelectionTree.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.InterfaceSelectionTree_CellContentDoubleClick);
			this.interfaceSelectionTree.BeforeCheck += new System.EventHandler<torneTec.Common.Types.DataGridTreeView.DataGridTreeViewCancelEventArgs>(this.InterfaceSelectionTree_BeforeCheck);
			this.interfaceSelectionTree.AfterCheck += new System.EventHandler<torneTec.Common.Types.DataGridTreeView.DataGridTreeViewNodeEventArgs>(this.InterfaceSelectionTree_AfterCheck);
			this.interfaceSelectionTree.SelectionChanged += new System.EventHandler(this.InterfaceSelectionTree_SelectionChanged);
			// 
			// interfaceColumn
			// 
			this.interfaceColumn.HeaderText = "Interface";
			this.interfaceColumn.Name = "interfaceColumn";
			this.interfaceColumn.ReadOnly = true;
			this.interfaceColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// serialNrColumn
			// 
			this.serialNrColumn.HeaderText = "Serial Number";
			this.serialNrColumn.Name = "serialNrColumn";
			this.serialNrColumn.ReadOnly = true;
			this.serialNrColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// interfaceIcons
			// 
			this.interfaceIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.interfaceIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.interfaceIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// flashButton
			// 
			this.flashButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.flashButton.AutoSize = true;
			this.flashButton.Location = new System.Drawing.Point(0, 277);
			this.flashButton.Name = "flashButton";
			this.flashButton.Size = new System.Drawing.Size(129, 23);
			this.flashButton.TabIndex = 2;
			this.flashButton.Text = "Flash User Identifier";
			this.flashButton.UseVisualStyleBackColor = true;
			this.flashButton.Click += new System.EventHandler(this.FlashButton_Click);
			// 
			// DSCANInterfaceSelectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flashButton);
			this.Controls.Add(this.interfaceSelectionTree);
			this.Controls.Add(this.autoAssignCheckBox);
			this.Name = "DSCANInterfaceSelectionControl";
			this.Size = new System.Drawing.Size(400, 300);
			((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion * InitializeComponent

		#region * Construction
		/// <summary>
		/// Creates a new user control to select an CAN interface
		/// </summary>
		public DSCANInterfaceSelectionControl()
		{
			// Must run first: the texts and image list below use controls created by
			// InitializeComponent.
			InitializeComponent();
			
			// Adjust the tree
			interfaceSelectionTree.BackgroundColor = SystemColors.Window;

			// Adjust texts
			autoAssignCheckBox.Text = CanResources.CANInterfaceSelectionControl_AutomaticAssignmentCheckboxText;
			// Resource texts replace the designer texts set in InitializeComponent.
			flashButton.Text = CanResources.CANInterfaceSelectionControl_FlashUserIDButtonText;
			interfaceColumn.HeaderText = CanResources.CANInterfaceSelectionControl_ControllerColumnCaption;
			serialNrColumn.HeaderText = CanResources.CANInterfaceSelectionControl_SerialNumberColumnCaption;
			
			// Add needed icons to the image list and get their index
			int iIconIndex = 0;
			// Vendor icons
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_Unknown); ICON_VENDOR_UNKNOWN = iIconIndex; iIconIndex++;
			// Each ICON_* index equals its position in interfaceIcons, so these adds must stay in
			// this order; inserting or removing a line shifts every later index. For example,
			// Kvaser vendor is index 3 because three vendor icons are added before it.
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_priveDor); ICON_VENDOR_TORNETEC = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_Vector); ICON_VENDOR_VECTOR = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Vendor_Kvaser); ICON_VENDOR_KVASER = iIconIndex; iIconIndex++;
			// interface icons
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Unknown); ICON_INTERFACE_UNKNOWN = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_OfflineConfiguration); ICON_INTERFACE_OFFLINE_CONFIGURATION = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Virtual); ICON_INTERFACE_VIRTUAL = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_torneTec_DCI_CAN1); ICON_INTERFACE_TORNETEC_DCI_CAN1 = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_torneTec_CAL_HUB); ICON_INTERFACE_TORNETEC_CAL_HUB = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcardX); ICON_INTERFACE_VECTOR_CANCARD_X = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcardXL); ICON_INTERFACE_VECTOR_CANCARD_XL = iIconIndex; iIconIndex++;
			// CANcardXLe reuses the CANcardXL image but still gets its own slot, so its index (11)
			// differs from CANcardXL's (10) while showing the same picture.
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcardXL); ICON_INTERFACE_VECTOR_CANCARD_XLE = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcaseXL); ICON_INTERFACE_VECTOR_CANCASE_XL = iIconIndex; iIconIndex++;
			// VN7600, VN8900, VN1630 and VN1640 each add another copy of the CANcaseXL image;
			// every name keeps a distinct index even when the picture repeats.
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcaseXL); ICON_INTERFACE_VECTOR_VN7600 = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcaseXL); ICON_INTERFACE_VECTOR_VN8900 = iIconIndex; iIconIndex++;
			// VN1610 and VN1611 get copies of the unknown interface image in their own slots
			// rather than reusing ICON_INTERFACE_UNKNOWN.
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Unknown); ICON_INTERFACE_VECTOR_VN1610 = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Unknown); ICON_INTERFACE_VECTOR_VN1611 = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcaseXL); ICON_INTERFACE_VECTOR_VN1630 = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Vector_CANcaseXL); ICON_INTERFACE_VECTOR_VN1640 = iIconIndex; iIconIndex++;
			// Only three Kvaser icon slots exist; GetInterfaceIconIndex maps USBcan II, USBcan
			// Professional and Memorator Professional all to the USBcan slot.
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Kvaser_LAPcan_II); ICON_INTERFACE_KVASER_LAPCAN = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Kvaser_Leaf); ICON_INTERFACE_KVASER_LEAF = iIconIndex; iIconIndex++;
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Interface_Kvaser_USBcan); ICON_INTERFACE_KVASER_USBCAN = iIconIndex; iIconIndex++;
			// channel icon
			interfaceIcons.Images.Add(ControlResources.NodeIcon_Channel); ICON_CHANNEL = iIconIndex; iIconIndex++;
		}
		#endregion * Construction
		
		#region * BuildTree
		/// <summary>
		/// Builds the contents of the tree CANinterfaceTree
		/// </summary>
		/// <param name="InterfaceSelection">CAN interface selection object to fill the tree with</param>
		public void BuildTree(PmCANInterfaceSelection InterfaceSelection)
		{
			// Refresh available CAN interfaces connected and update the CAN interface selection
			CANSelectedChannelIdentity CurrSelect = InterfaceSelection.UpdateAvailableChannelsAndCurrentSelection();

			// Build the tree
			interfaceSelectionTree.Nodes.Clear();
			// The old checked node belonged to the cleared tree; keeping it would let
			// GetSelectedChannel read a node no longer shown.
			checkedNode = null;

			// Reassigned before every node is added; the value set here is never used.
			int iIconIndex = 0;

			// build tree from CAN interface selection object
			// (the nodes are not checkable to identfy a single CAN channel from the CAN interface selection object at this point)
			
			foreach (PmCANInterfaceVendor CANVendor in InterfaceSelection.GetAllVendors())
			{
				// add the vendor
				iIconIndex = GetVendorIconIndex(CANVendor.Name);
				DataGridTreeViewNode VendorNode = interfaceSelectionTree.Nodes.Add(CANVendor.ToString());
				VendorNode.ImageIndex = iIconIndex;
				VendorNode.ShowCheckBox = false; // Not checkable
				VendorNode.Tag = CANVendor; // Reference to vendor object
				
				// With automatic assignment on, rows are grayed here as well as by
				// AutoAssignCheckBox_CheckedChanged, because setting Checked below does not raise
				// CheckedChanged when the value is unchanged.
				if (CurrSelect.AutomaticAssignment == true)
				{
					VendorNode.DefaultCellStyle.BackColor = SystemColors.Control;
				}

				// add the offline configuration entry
				iIconIndex = GetOfflineConfigutationIconIndex();
				// Every vendor gets exactly one offline configuration entry, placed before its
				// interfaces.
				DataGridTreeViewNode OfflineConfigurationNode = VendorNode.Nodes.Add(CANVendor.GetOfflineCongifuration().ToString());
				OfflineConfigurationNode.ImageIndex = iIconIndex;
				OfflineConfigurationNode.ShowCheckBox = true; // Checkable
				// The Tag type is what later code uses to tell node kinds apart: vendor, offline
				// configuration, interface, channel, or a CANSelectedChannelIdentity for an entry
				// that is not connected.
				OfflineConfigurationNode.Tag = CANVendor.GetOfflineCongifuration(); // Reference to offline configuration object
				
				foreach (PmCANInterface CANInterface in CANVendor.GetAllInterfaces())
				{
					// add the interface
					iIconIndex = GetInterfaceIconIndex(CANInterface.Name);
					// The serial number goes into the second column.
					DataGridTreeViewNode InterfaceNode = VendorNode.Nodes.Add(CANInterface.ToString(), CANInterface.SerialNumber);
					InterfaceNode.ImageIndex = iIconIndex;
					InterfaceNode.ShowCheckBox = false; // Not checkable
					InterfaceNode.Tag = CANInterface; // Reference to interface object
					
					foreach (PmCANChannel CANChannel in CANInterface.GetAllChannels())
					{
						// add CAN channels
						iIconIndex = GetChannelIconIndex();
						DataGridTreeViewNode ChannelNode = InterfaceNode.Nodes.Add(CANChannel.ToString());
						ChannelNode.ImageIndex = iIconIndex;
						ChannelNode.ShowCheckBox = true; // Checkable
						ChannelNode.Tag = CANChannel;
					}
				}
			}

			// Automatic assignment checkbox
			autoAssignCheckBox.Checked = CurrSelect.AutomaticAssignment;
			
			// If automatic assignment of channels should not be used, try to locate corresponding CAN interface tree node and check CAN channel
			if (!autoAssignCheckBox.Checked)
			{
				// indirect call of autoAssignCheckBox_CheckedChanged(), therefore, set focus now
				interfaceSelectionTree.Focus();
				// The saved selection names a specific channel, vendor or offline entry; the code
				// below finds its node, or creates a grayed italic placeholder when that hardware
				// is not connected now, so the selection stays visible and checkable.
				interfaceSelectionTree.BackgroundColor = SystemColors.Window;

                DataGridTreeViewNode TopNode = null;

                // Vendors are matched by name only; the first match wins.
                foreach (DataGridTreeViewNode CurNode in interfaceSelectionTree.Nodes)
                {
                    PmCANInterfaceVendor actVendor = CurNode.Tag as PmCANInterfaceVendor;

                    if((actVendor != null) && 
                        (actVendor.Name == CurrSelect.Channel.VendorName))
                    {
                        TopNode = CurNode;
                        break;
                    }
                }
                // no match found? -> create new
                if (TopNode == null)
                {
                    // add the vendor
                    iIconIndex = GetVendorIconIndex(CurrSelect.Channel.VendorName);
                    // A placeholder vendor has a null Tag, so it cannot be confused with a
                    // connected vendor.
                    TopNode = interfaceSelectionTree.Nodes.Add(PmCANInterfaceVendor.GetStringRepresentation(CurrSelect.Channel.VendorName));
                    TopNode.ImageIndex = iIconIndex;
                    TopNode.ShowCheckBox = false; // Not checkable
                    TopNode.Tag = null;
                    MarkAsNotConnected(TopNode);
                }

				if (CurrSelect.OfflineConfiguration)
				{
					// search for offline configuration entry
					DataGridTreeViewNode OfflineConfigurationNode = null;
					
                    // Takes the first child whose Tag is an offline configuration; each vendor
                    // built above has exactly one, and it is the first child.
                    foreach(DataGridTreeViewNode actOfflineConfigurationNode in TopNode.Nodes)
                    {
                        PmCANOfflineConfiguration actOfflineConfiguration = actOfflineConfigurationNode.Tag as PmCANOfflineConfiguration;

                        if (actOfflineConfiguration != null)
                        {
                            OfflineConfigurationNode = actOfflineConfigurationNode;
                            break;
                        }
                    }
					
					// offline configuration entry does not exist -> create
					if (OfflineConfigurationNode == null)
					{
						// add the offline configuration entry
						iIconIndex = GetOfflineConfigutationIconIndex();
						OfflineConfigurationNode = TopNode.Nodes.Add(
							PmCANOfflineConfiguration.GetStringRepresentation(CurrSelect.Channel.InterfaceUserID, CurrSelect.Channel.ChannelIndex));
						OfflineConfigurationNode.ImageIndex = iIconIndex;
						OfflineConfigurationNode.ShowCheckBox = true; // Checkable
						// A placeholder holds the saved selection itself in Tag;
						// GetSelectedChannel copies it back unchanged when this node stays
						// checked.
						OfflineConfigurationNode.Tag = CurrSelect;
						MarkAsNotConnected(OfflineConfigurationNode);
					}
					
					// Parent is the vendor node here, never null.
					OfflineConfigurationNode.Parent.Expand();
					OfflineConfigurationNode.Selected = true;
					// indirect call of CANinterfaceTree_AfterCheck()
					OfflineConfigurationNode.Checked = true;
					// The AfterCheck handler has set checkedNode, unless the check was cancelled
					// in BeforeCheck.
					if (checkedNode != null)
					{
						interfaceSelectionTree.CurrentCell = checkedNode.Cells[0];
					}
				}
				else
				{
					DataGridTreeViewNode InterfaceNode = null;

                    foreach(DataGridTreeViewNode actInterfaceNode in TopNode.Nodes)
                    {
                        PmCANInterface actCANInterface = actInterfaceNode.Tag as PmCANInterface;

                        if((actCANInterface != null) &&
                            (actCANInterface.Name == CurrSelect.Channel.InterfaceName))
                        {
                            // Interfaces that can hold a flashed user ID are matched by that ID,
                            // because their serial number can change after replugging. Only when
                            // both the device and the saved selection have an empty ID does the
                            // serial number decide.
                            if (actCANInterface.FlashUserIdentifierSupported)
                            {
                                // interface supports ID-Flashing, but no UserID has been flashed and is given
                                if (("" == actCANInterface.UserIdentifier) && ("" == CurrSelect.Channel.InterfaceUserID))
                                {
                                    // Same name but a different device: keep searching the other
                                    // interfaces.
                                    if (actCANInterface.SerialNumber != CurrSelect.Channel.InterfaceSerialNumber)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    // (serial number may have changed if interface was replugged)
                                    if (actCANInterface.UserIdentifier != CurrSelect.Channel.InterfaceUserID)
                                    {
                                        continue;
                                    }
                                }


                            }
                            else
                            {
                                // interface supports no ID-Flashing - check serial number
                                if (actCANInterface.SerialNumber != CurrSelect.Channel.InterfaceSerialNumber)
                                {
                                    continue;
                                }
                            }

                            // Reached only when name and identity (user ID or serial number) both
                            // match.
                            InterfaceNode = actInterfaceNode;
                            break;
                        }
                    }
					
					// interface node does not exist -> create
					if (InterfaceNode == null)
					{
						// add the CAN interface
						iIconIndex = GetInterfaceIconIndex(CurrSelect.Channel.InterfaceName);
						// The placeholder shows the saved serial number in the second column, like
						// a connected interface.
						InterfaceNode = TopNode.Nodes.Add(
							PmCANInterface.GetStringRepresentation(
								CurrSelect.Channel.InterfaceName,
								CurrSelect.Channel.InterfaceSerialNumber,
								CurrSelect.Channel.InterfaceUserID,
								CurrSelect.Channel.InterfaceSupportsUserID),
							CurrSelect.Channel.InterfaceSerialNumber);
						InterfaceNode.ImageIndex = iIconIndex;
						InterfaceNode.ShowCheckBox = false; // Not checkable
						// A null Tag keeps the flash button disabled for a placeholder interface,
						// because DeActivateFlashButton only enables it for a PmCANInterface.
						InterfaceNode.Tag = null;
						MarkAsNotConnected(InterfaceNode);
					}

					// search for node of desired CAN channel
					DataGridTreeViewNode ChannelNode = null;
                    // Channels are matched by controller index within the chosen interface.
                    foreach (DataGridTreeViewNode actCANChannelNode in InterfaceNode.Nodes)
                    {
                        PmCANChannel actCANChannel = actCANChannelNode.Tag as PmCANChannel;

                        if ((actCANChannel != null) &&
                            (actCANChannel.ControllerIndex == CurrSelect.Channel.ChannelIndex))
                        {
                            ChannelNode = actCANChannelNode;
                            break;
                        }
                    }
					
					// channel node does not exist -> create
					if (ChannelNode == null)
					{
						// add the CAN channel
						iIconIndex = GetChannelIconIndex();
						ChannelNode = InterfaceNode.Nodes.Add(
							PmCANChannel.GetStringRepresentation(CurrSelect.Channel.ChannelIndex));
						ChannelNode.ImageIndex = iIconIndex;
						ChannelNode.ShowCheckBox = true; // Checkable
						// The saved selection is stored instead of a PmCANChannel, so
						// GetSelectedChannel returns the saved identity for a channel that is not
						// connected.
						ChannelNode.Tag = CurrSelect;
						MarkAsNotConnected(ChannelNode);
					}

					ChannelNode.Parent.Expand();
					ChannelNode.Selected = true;

					// indirect call of CANinterfaceTree_AfterCheck()
					ChannelNode.Checked = true;
					// As above, checkedNode has been set by AfterCheck when this runs.
					interfaceSelectionTree.CurrentCell = checkedNode.Cells[0];
				}
			}
		}
		#endregion * BuildTree

		#region * GetSelectedChannel()
		/// <summary>
		/// Gets the currently selected CAN channel
		/// </summary>
		/// <param name="CurrentSelection">The CAN selected channel identity structure representing the currently selected CAN channel</param>
		/// <returns>True if the selected CAN channel identity structure is valid and false otherwise</returns>
		public bool GetSelectedChannel(out CANSelectedChannelIdentity CurrentSelection)
		{
            bool retVal = false;
			// Starts from initialized data, so a false return still gives the caller a defined
			// structure.
			CANSelectedChannelIdentity.InitData(out CurrentSelection);

			// Automatic assignment wins over any checked node; the tree selection is ignored.
			if (true == autoAssignCheckBox.Checked)
			{
                CurrentSelection.AutomaticAssignment = true;
				retVal = true;
			}
			else
			{
				// Returns false when nothing is checked or the checked node's Tag is none of the
				// three known kinds.
				DataGridTreeViewNode CheckedNode = checkedNode;

				if (CheckedNode != null)
				{
					if (CheckedNode.Tag is PmCANChannel)
					{
						PmCANChannel actChannel = CheckedNode.Tag as PmCANChannel;

						CurrentSelection.AutomaticAssignment = false;
						CurrentSelection.OfflineConfiguration = false;
						// The channel's interface and vendor give the name, serial number and user
						// ID stored with the selection.
						CurrentSelection.Channel.VendorName = actChannel.GetInterface().GetVendor().Name;
						CurrentSelection.Channel.InterfaceName = actChannel.GetInterface().Name;
						CurrentSelection.Channel.ChannelIndex = actChannel.ControllerIndex;
						CurrentSelection.Channel.InterfaceSerialNumber = actChannel.GetInterface().SerialNumber;
						CurrentSelection.Channel.InterfaceUserID = actChannel.GetInterface().UserIdentifier;
						CurrentSelection.Channel.InterfaceSupportsUserID = actChannel.GetInterface().FlashUserIdentifierSupported;
						retVal = true;
					}
					else if (CheckedNode.Tag is PmCANOfflineConfiguration)
					{
						PmCANOfflineConfiguration actOfflineConfiguration = CheckedNode.Tag as PmCANOfflineConfiguration;

						CurrentSelection.AutomaticAssignment = false;
						CurrentSelection.OfflineConfiguration = true;
						// An offline selection fills no interface name or serial number; vendor,
						// channel index and user ID identify it.
						CurrentSelection.Channel.VendorName = actOfflineConfiguration.GetVendor().Name;
						CurrentSelection.Channel.ChannelIndex = actOfflineConfiguration.ControllerIndex;
						CurrentSelection.Channel.InterfaceUserID = actOfflineConfiguration.UserIdentifier;
						retVal = true;
					}
					else if (CheckedNode.Tag is CANSelectedChannelIdentity)
					{
						// A placeholder's Tag is copied field by field, so the caller gets the
						// saved selection as it was loaded.
						CANSelectedChannelIdentity actCANSelectedChannelIdentity = (CANSelectedChannelIdentity)CheckedNode.Tag;

						CurrentSelection.AutomaticAssignment = actCANSelectedChannelIdentity.AutomaticAssignment;
						CurrentSelection.OfflineConfiguration = actCANSelectedChannelIdentity.OfflineConfiguration;
						CurrentSelection.Channel.VendorName = actCANSelectedChannelIdentity.Channel.VendorName;
						CurrentSelection.Channel.InterfaceName = actCANSelectedChannelIdentity.Channel.InterfaceName;
						CurrentSelection.Channel.ChannelIndex = actCANSelectedChannelIdentity.Channel.ChannelIndex;
						CurrentSelection.Channel.InterfaceSerialNumber = actCANSelectedChannelIdentity.Channel.InterfaceSerialNumber;
						CurrentSelection.Channel.InterfaceUserID = actCANSelectedChannelIdentity.Channel.InterfaceUserID;
						CurrentSelection.Channel.InterfaceSupportsUserID = actCANSelectedChannelIdentity.Channel.InterfaceSupportsUserID;
						retVal = true;
					}
				}
			}
            return retVal;
		}
		#endregion * GetSelectedChannel()

		#region * ShowNoSelectionPerformedError()
		/// <summary>
		/// Shows an error dialog that the user did not made a valid selection in the tree before
		/// </summary>
		public void ShowNoSelectionPerformedError()
		{
			MessageBox.Show(
				CanResources.CANInterfaceSelectionErrorDialog_ErrorText,
				CanResources.CANInterfaceSelectionErrorDialog_Caption,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion * ShowNoSelectionPerformedError()

		#region * DeActivateFlashButton
		/// <summary>
		/// Disables flash button, if CAN interface of the currently selected element does not support ID flashing or the element is not a CAN interface
		/// </summary>
		private void DeActivateFlashButton()
		{
			// The flash button is enabled only for a connected interface node whose hardware
			// supports flashing a user ID; vendor, channel, offline and placeholder nodes turn it
			// off.
			DataGridTreeViewNode CurrentNode = interfaceSelectionTree.CurrentNode;

			// no tree nodes available -> disable flash button
			if (CurrentNode == null)
			{
				flashButton.Enabled = false;
				return; // exit subroutine
			}

			// element is not a CAN interface -> disable flash button
			PmCANInterface CANInterface = CurrentNode.Tag as PmCANInterface;

			if (CANInterface == null)
			{
				flashButton.Enabled = false;
				return; // exit subroutine
			}

			flashButton.Enabled = CANInterface.FlashUserIdentifierSupported;
		}
		#endregion * DeActivateFlashButton

		#region * MarkAsNotConnected
		/// <summary>
		/// Mark tree element as currently not connected
		/// </summary>
		/// <param name="Node">Tree element object to mark</param>
		private void MarkAsNotConnected(DataGridTreeViewNode Node)
		{
			// A null cell font means the style inherits, so the tree's font is used as the base.
			Font currFont = Node.DefaultCellStyle.Font;

			if (currFont == null)
			{
				currFont = interfaceSelectionTree.Font;
			}
			
			// Italic is added on top of the current style, so bold or other flags are kept.
			Node.DefaultCellStyle.Font = new Font(currFont, currFont.Style | FontStyle.Italic);
			Node.DefaultCellStyle.ForeColor = SystemColors.GrayText;
		}
		#endregion * MarkAsNotConnected

		#region * GetVendorIconIndex
		/// <summary>
		/// Gets the index of the icon for a CAN interface vendor
		/// </summary>
		/// <param name="VendorName">Name of vendor to retrieve index of the icon for</param>
		/// <returns>The icon index (zero based)</returns>
		private int GetVendorIconIndex(string VendorName)
		{
			// Names are compared exactly and case-sensitively; any other vendor gets the unknown
			// icon.
			int retVal = ICON_VENDOR_UNKNOWN;

			if (NAME_VENDOR_TORNETEC == VendorName)
			{
				retVal = ICON_VENDOR_TORNETEC;
			}
			else if (NAME_VENDOR_VECTOR == VendorName)
			{
				retVal = ICON_VENDOR_VECTOR;
			}
			else if (NAME_VENDOR_KVASER == VendorName)
			{
				retVal = ICON_VENDOR_KVASER;
			}
			return retVal;
		}
		#endregion * GetVendorIconIndex

		#region * GetInterfaceIconIndex
		/// <summary>
		/// Gets the index of the icon for a CAN interface
		/// </summary>
		/// <param name="InterfaceName">Name of CAN interface to retrieve index of the icon for</param>
		/// <returns>The icon index (zero based)</returns>
		private int GetInterfaceIconIndex(string InterfaceName)
		{
			// Exact, case-sensitive match; unlisted interface names fall back to the unknown
			// interface icon.
			int retVal = ICON_INTERFACE_UNKNOWN;

			if (NAME_INTERFACE_VIRTUAL == InterfaceName)
			{
				retVal = ICON_INTERFACE_VIRTUAL;
			}
			else if (NAME_INTERFACE_TORNETEC_DCI_CAN1 == InterfaceName)
			{
				retVal = ICON_INTERFACE_TORNETEC_DCI_CAN1;
			}
			else if (NAME_INTERFACE_TORNETEC_CAL_HUB == InterfaceName)
			{
				retVal = ICON_INTERFACE_TORNETEC_CAL_HUB;
			}
			else if (NAME_INTERFACE_VECTOR_CANCARD_X == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_CANCARD_X;
			}
			else if (NAME_INTERFACE_VECTOR_CANCARD_XL == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_CANCARD_XL;
			}
			else if (NAME_INTERFACE_VECTOR_CANCARD_XLE == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_CANCARD_XLE;
			}
			else if (NAME_INTERFACE_VECTOR_CANCASE_XL == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_CANCASE_XL;
			}
			else if (NAME_INTERFACE_VECTOR_VN7600 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN7600;
			}
			else if (NAME_INTERFACE_VECTOR_VN8900 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN8900;
			}
			else if (NAME_INTERFACE_VECTOR_VN1610 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN1610;
			}
			else if (NAME_INTERFACE_VECTOR_VN1611 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN1611;
			}
			else if (NAME_INTERFACE_VECTOR_VN1630 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN1630;
			}
			else if (NAME_INTERFACE_VECTOR_VN1640 == InterfaceName)
			{
				retVal = ICON_INTERFACE_VECTOR_VN1640;
			}
			else if (NAME_INTERFACE_KVASER_LAPCAN == InterfaceName)
			{
				retVal = ICON_INTERFACE_KVASER_LAPCAN;
			}
			else if (NAME_INTERFACE_KVASER_LEAF == InterfaceName)
			{
				retVal = ICON_INTERFACE_KVASER_LEAF;
			}
			else if (NAME_INTERFACE_KVASER_USBCAN_II == InterfaceName)
			{
				retVal = ICON_INTERFACE_KVASER_USBCAN;
			}
			else if (NAME_INTERFACE_KVASER_USBCAN_PRO == InterfaceName)
			{
				retVal = ICON_INTERFACE_KVASER_USBCAN;
			}
			else if (NAME_INTERFACE_KVASER_MEMORATOR_PRO == InterfaceName)
			{
				retVal = ICON_INTERFACE_KVASER_USBCAN;
			}
			return retVal;
		}
		#endregion * GetInterfaceIconIndex

		#region * GetOfflineConfigutationIconIndex
		/// <summary>
		/// Gets the index of the icon for the offline configuration
		/// </summary>
		/// <returns>The icon index (zero based)</returns>
		private int GetOfflineConfigutationIconIndex()
		{
			return ICON_INTERFACE_OFFLINE_CONFIGURATION;
		}
		#endregion * GetOfflineConfigutationIconIndex

		#region * GetChannelIconIndex
		/// <summary>
		/// Gets the index of the icon for a CAN channel
		/// </summary>
		/// <returns>The icon index (zero based)</returns>
		private int GetChannelIconIndex()
		{
			return ICON_CHANNEL;
		}
		#endregion * GetChannelIconIndex

		#region * InterfaceSelectionTree_AfterCheck
		/// <summary>
		/// Will be called after a tree node was checked / unchecked
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">The event arguments which includes the node</param>
		private void InterfaceSelectionTree_AfterCheck(object sender, DataGridTreeViewNodeEventArgs e)
		{
			// Records the node when it is checked and clears it when that node is unchecked; with
			// single-check mode this is the one node GetSelectedChannel reads.
			if (e.Node.Checked)
			{
				checkedNode = e.Node;
			}
			else if (checkedNode == e.Node)
			{
				checkedNode = null;
			}
		}
		#endregion * InterfaceSelectionTree_AfterCheck

		#region * AutoAssignCheckBox_CheckedChanged
		/// <summary>
		/// Will be called after the state of the automatic CAN interface checkbox was changed
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">An EventArgs that contains the event data</param>
		private void AutoAssignCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (true == autoAssignCheckBox.Checked)
			{
				// Turning auto-assignment on grays and disables the whole tree but keeps
				// checkedNode, so turning it off again restores the earlier choice.
				interfaceSelectionTree.ClearSelection();
				interfaceSelectionTree.CollapseAll();
				interfaceSelectionTree.BackgroundColor = SystemColors.Control;
				// Iterates RowCount after CollapseAll.
				for (int i = 0; i < interfaceSelectionTree.RowCount; i++)
				{
					interfaceSelectionTree.GetNodeForRow(i).DefaultCellStyle.BackColor = SystemColors.Control;
				}
				interfaceSelectionTree.Enabled = false;
				flashButton.Enabled = false;
			}
			else
			{
				interfaceSelectionTree.Enabled = true;
				interfaceSelectionTree.BackgroundColor = SystemColors.Window;
				for(int i = 0; i < interfaceSelectionTree.RowCount; i++)
				{
					interfaceSelectionTree.GetNodeForRow(i).DefaultCellStyle.BackColor = SystemColors.Window;
				}
				// expand and select corresponding tree element
				if (checkedNode != null)
				{					
					// A checked node is always an offline entry or a channel, so Parent is a
					// vendor or interface node.
					checkedNode.Parent.Expand();
					checkedNode.Selected = true;
					interfaceSelectionTree.CurrentCell = checkedNode.Cells[0];
				}
				interfaceSelectionTree.Focus();
				// Runs after the selection is restored so the button matches the reselected node.
				DeActivateFlashButton();
			}
		}
		#endregion * AutoAssignCheckBox_CheckedChanged

		#region * InterfaceSelectionTree_BeforeCheck
		/// <summary>
		/// Will be called before a tree node was checked / unchecked by user
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">An CancelEventArgs that contains the event data including node</param>
		private void InterfaceSelectionTree_BeforeCheck(object sender, DataGridTreeViewCancelEventArgs e)
		{
			// Checking an offline configuration with no user ID first asks for one; the check goes
			// ahead only if the dialog is confirmed.
			PmCANOfflineConfiguration CheckedOfflineCAN = e.Node.Tag as PmCANOfflineConfiguration;
			
			// check if selected node is offline configuration
			if (CheckedOfflineCAN != null)
			{
				// check if no user ID has been assigned
				if ("" == CheckedOfflineCAN.UserIdentifier)
				{
					// (show UserID-setting dialog)
					OfflineConfigurationSettingsDialog OfflineConfigurationSettingsDlg = new OfflineConfigurationSettingsDialog(
						CanResources.CANOfflineConfigurationSettingsDialog_Caption,
						CanResources.CANOfflineConfigurationSettingsDialog_UserIDStaticText,
						CanResources.CANOfflineConfigurationSettingsDialog_ChannelIndexStaticText,
						CanResources.CANOfflineConfigurationSettingsDialog_OKButtonText,
						CanResources.CANOfflineConfigurationSettingsDialog_CancelButtonText,
						CheckedOfflineCAN.UserIdentifier,
						CheckedOfflineCAN.ControllerIndex);

					DialogResult OfflineConfigurationSettingsDlgRes = OfflineConfigurationSettingsDlg.ShowDialog();
					
					if (DialogResult.OK == OfflineConfigurationSettingsDlgRes)
					{
						// (define new assigned user ID and update tree element description)
						CheckedOfflineCAN.SetUserIdentifier(OfflineConfigurationSettingsDlg.UserID.Trim());
						CheckedOfflineCAN.SetChannelIndex(OfflineConfigurationSettingsDlg.ChannelIndex);
						// The cell text is refreshed because the node was built from the old
						// ToString value.
						e.Node.Cells[0].Value = CheckedOfflineCAN.ToString();
					}
					else
					{
						// (don't allow node to be checked)
						e.Cancel = true;
					}
				}
			}
		}
		#endregion * InterfaceSelectionTree_BeforeCheck
		
		#region * InterfaceSelectionTree_CellContentDoubleClick
		/// <summary>
		/// Will be called if some content of a tree cell was double clicked
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">An EventArgs that contains the event data including row index</param>
		private void InterfaceSelectionTree_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A row index of -1 is the column header row, which has no node.
			if (e.RowIndex > -1)
			{
				DataGridTreeViewNode SelectedNode = interfaceSelectionTree.GetNodeForRow(e.RowIndex); 
				// Only an offline entry that is already checked can be edited by double-click;
				// unchecked entries are set up through BeforeCheck.
				if (SelectedNode.Checked)
				{
					// check, if this node is an offline configruation node
					PmCANOfflineConfiguration OfflineCAN = SelectedNode.Tag as PmCANOfflineConfiguration;
					if (OfflineCAN != null)
					{					
						OfflineConfigurationSettingsDialog OfflineConfigurationSettingsDlg =
							new OfflineConfigurationSettingsDialog(
							CanResources.CANOfflineConfigurationSettingsDialog_Caption,
							CanResources.CANOfflineConfigurationSettingsDialog_UserIDStaticText,
							CanResources.CANOfflineConfigurationSettingsDialog_ChannelIndexStaticText,
							CanResources.CANOfflineConfigurationSettingsDialog_OKButtonText,
							CanResources.CANOfflineConfigurationSettingsDialog_CancelButtonText,
							OfflineCAN.UserIdentifier,
							OfflineCAN.ControllerIndex);

						DialogResult OfflineConfigurationSettingsDlgRes = OfflineConfigurationSettingsDlg.ShowDialog();

						if (DialogResult.OK == OfflineConfigurationSettingsDlgRes)
						{
							// Unlike BeforeCheck, an empty trimmed ID is accepted here.
							OfflineCAN.SetUserIdentifier(OfflineConfigurationSettingsDlg.UserID.Trim());
							OfflineCAN.SetChannelIndex(OfflineConfigurationSettingsDlg.ChannelIndex);
							// update tree element description
							SelectedNode.Cells[0].Value = OfflineCAN.ToString();
						}      					
					}
				}     
			}
		}
		#endregion * InterfaceSelectionTree_CellContentDoubleClick

		#region * InterfaceSelectionTree_SelectionChanged
		/// <summary>
		/// Will be called after the selection in the tree was changed
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">An EventArgs that contains the event data</param>
		private void InterfaceSelectionTree_SelectionChanged(object sender, EventArgs e)
		{
			// The flash button follows the current node, so it is rechecked on each selection
			// change.
			DeActivateFlashButton();
		}
		#endregion * InterfaceSelectionTree_SelectionChanged
		
		#region * FlashButton_Click
		/// <summary>
		/// Will be called if the flash button was clicked
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">An EventArgs that contains the event data</param>
		private void FlashButton_Click(object sender, EventArgs e)
		{
			if (interfaceSelectionTree.CurrentNode != null)
			{
				PmCANInterface CurrCANInterface = interfaceSelectionTree.CurrentNode.Tag as PmCANInterface;
			
				if (CurrCANInterface != null)
				{
					if (CurrCANInterface.FlashUserIdentifierSupported)
					{
						// (show UserID-flashing dialog)
						DSCANFlashUserIdentifierDialog FlashUserIdentifierDlg = new DSCANFlashUserIdentifierDialog(
							CanResources.CANFlashUserIdentifierDialog_Caption,
							CanResources.CANFlashUserIdentifierDialog_UserIDStaticText,
							CanResources.CANFlashUserIdentifierDialog_FlashButtonText,
							CanResources.CANFlashUserIdentifierDialog_CancelButtonText,
							CurrCANInterface.UserIdentifier);

						DialogResult FlashUserIdentifierDlgRes = FlashUserIdentifierDlg.ShowDialog();

						if (DialogResult.OK == FlashUserIdentifierDlgRes)
						{
							string newUserIdentifier = FlashUserIdentifierDlg.UserID.Trim();
							// new ID ?
							if (CurrCANInterface.UserIdentifier != newUserIdentifier)
							{
								// Assigning UserIdentifier is the only step here that passes the
								// new ID to the interface.
								CurrCANInterface.UserIdentifier = newUserIdentifier;
								// update tree element description
								interfaceSelectionTree.CurrentNode.Cells[0].Value = CurrCANInterface.ToString();
							}

						}
						// Navigate back to tree (if dialog was canceled or confirmed)
						interfaceSelectionTree.Select();
					}
				}
			}
		}
		#endregion * FlashButton_Click
		#endregion ***** Methods *****

	}
	#endregion ***** Type declarations *****
}
