/*
 * Shows a FlexRay interface selection as a two-column tree of vendors, each vendor's offline
 * configuration, its interfaces and each interface's controllers, and writes the user's choice
 * back to the selection. BuildTree refreshes the selection's collections and rebuilds the tree,
 * storing each node's model object in its Tag. It checks the node that matches the stored
 * selection and, when a stored controller is not among the listed nodes, adds greyed italic nodes
 * for it. The automatic assignment checkbox disables the tree, and the check handlers ask for
 * offline settings and remember the last checked node. WriteSelection must follow BuildTree, since
 * it writes into the selection that BuildTree kept.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using torneTec.Common;
using torneTec.Common.Types.DataGridTreeView;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.Controls.Resources;
using torneTec.PlatformObjects.FlexRay.Resources;

namespace torneTec.PlatformObjects.FlexRay
{
    // Typical Control with an instance of PmFlexRayInterfaceSelection
    public class FlexRayInterfaceSelectionControl : UserControl
    {
        #region Constants

        // Constants with bitmap IDs
        // Vandors
        private const string NAME_VENDOR_TORNETEC = "torneTec";
        /// <summary>
        /// Vendor names double as image list keys; BuildTree looks up a vendor's icon by its Name,
        /// so a vendor whose name matches none of these keys gets the NAME_VENDOR_UNKNOWN icon.
        /// </summary>
        private const string NAME_VENDOR_EBERSPAECHER = "Eberspaecher";
        private const string NAME_VENDOR_ELEKTROBIT = "Elektrobit";
        private const string NAME_VENDOR_VECTOR = "Vector Informatik";
        private const string NAME_VENDOR_UNKNOWN = "VendorUnknown";

        // Interfaces - just add as many as you like...
        private const string NAME_INTERFACE_EBERSPAECHER_CYCLONE_II = "FlexCard Cyclone II";
        /// <summary>
        /// Interface names are image keys in the same way: an interface whose Name has no key here
        /// falls back to NAME_INTERFACE_UNKNOWN.
        /// </summary>
        private const string NAME_INTERFACE_EBERSPAECHER_CYCLONE_II_SE = "FlexCard Cyclone II SE";
        private const string NAME_INTERFACE_EBERSPAECHER_FLEXXCON_MIDGET = "FlexXCon Midget";
        private const string NAME_INTERFACE_ELEKTROBIT_EB6100 = "EB6100";
        private const string NAME_INTERFACE_UNKNOWN = "InterfaceUnknown";

        #endregion

        #region Members

        /// <summary>
        /// The container owns the image list, which is created with it in InitializeComponent, so
        /// disposing the container in Dispose releases the images as well.
        /// </summary>
        private IContainer components;
        private CheckBox m_AutomaticAssignmentCheckbox;
        private ImageList m_ImageList;
        /// <summary>
        /// Runs in single check mode, so at most one node is checked at a time; WriteSelection
        /// reads that node through CheckedNode.
        /// </summary>
        private DataGridTreeView m_InterfaceSelectionTree;
        private DataGridTreeViewColumn controllerColumn;
        private DataGridViewTextBoxColumn serialNumberColumn;

        // Reference to the assigned instance
        private PmFlexRayInterfaceSelection m_InterfaceSelection;

        // These members do illustrate the context of an tree node
        private readonly string m_OfflineNodeText;
        /// <summary>
        /// The node the user checked last; BuildTree resets it, and unchecking automatic assignment
        /// uses it to expand and reselect that node.
        /// </summary>
        private DataGridTreeViewNode m_PreviousCheckedNode;
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the component container only on an explicit dispose, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the checkbox and the read-only, full-row-select tree; the checkbox starts
        /// checked, but BuildTree overwrites that from the selection.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_AutomaticAssignmentCheckbox = new CheckBox();
            this.m_ImageList = new ImageList(this.components);
            this.m_InterfaceSelectionTree = new DataGridTreeView();
            this.controllerColumn = new DataGridTreeViewColumn();
            this.serialNumberColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.m_InterfaceSelectionTree).BeginInit();
            this.SuspendLayout();
            // 
            // m_AutomaticAssignmentCheckbox
            // 
            this.m_AutomaticAssignmentCheckbox.AutoSize = true;
            this.m_AutomaticAssignmentCheckbox.Checked = true;
            this.m_AutomaticAssignmentCheckbox.CheckState = CheckState.Checked;
            this.m_AutomaticAssignmentCheckbox.Location = new Point(0, 0);
            this.m_AutomaticAssignmentCheckbox.Name = "m_AutomaticAssignmentCheckbox";
            this.m_AutomaticAssignmentCheckbox.Size = new Size(129, 17);
            this.m_AutomaticAssignmentCheckbox.TabIndex = 0;
            this.m_AutomaticAssignmentCheckbox.Text = "Automatic assignment";
            this.m_AutomaticAssignmentCheckbox.UseVisualStyleBackColor = true;
            this.m_AutomaticAssignmentCheckbox.CheckedChanged += new EventHandler(this.AutomaticAssignmentCheckbox_CheckedChanged);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ColorDepth = ColorDepth.Depth8Bit;
            this.m_ImageList.ImageSize = new Size(18, 18);
            this.m_ImageList.TransparentColor = Color.Transparent;
            // 
            // m_InterfaceSelectionTree
            // 
            this.m_InterfaceSelectionTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_InterfaceSelectionTree.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.m_InterfaceSelectionTree.CheckBoxes = true;
            this.m_InterfaceSelectionTree.CheckMode = DataGridTreeViewCheckMode.Single;
            this.m_InterfaceSelectionTree.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_InterfaceSelectionTree.Columns.AddRange(new DataGridViewColumn[] { this.controllerColumn, this.serialNumberColumn });
            this.m_InterfaceSelectionTree.ImageList = this.m_ImageList;
            this.m_InterfaceSelectionTree.LineColor = SystemColors.ControlDark;
            this.m_InterfaceSelectionTree.Location = new Point(0, 23);
            this.m_InterfaceSelectionTree.MultiSelect = false;
            this.m_InterfaceSelectionTree.Name = "m_InterfaceSelectionTree";
            this.m_InterfaceSelectionTree.ReadOnly = true;
            this.m_InterfaceSelectionTree.RootCustomCheckMode = DataGridTreeViewNodeCustomCheckMode.Default;
            this.m_InterfaceSelectionTree.RowHeadersVisible = false;
            this.m_InterfaceSelectionTree.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.m_InterfaceSelectionTree.Size = new Size(441, 342);
            this.m_InterfaceSelectionTree.StandardTab = true;
            this.m_InterfaceSelectionTree.TabIndex = 1;
            this.m_InterfaceSelectionTree.CellContentDoubleClick += new DataGridViewCellEventHandler(this.InterfaceSelectionTree_CellContentDoubleClick);
            // 
            // controllerColumn
            // 
            this.controllerColumn.HeaderText = "Controller";
            this.controllerColumn.Name = "controllerColumn";
            this.controllerColumn.ReadOnly = true;
            this.controllerColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // serialNumberColumn
            // 
            this.serialNumberColumn.HeaderText = "Serial Number";
            this.serialNumberColumn.Name = "serialNumberColumn";
            this.serialNumberColumn.ReadOnly = true;
            this.serialNumberColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // FlexRayInterfaceSelectionControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_InterfaceSelectionTree);
            this.Controls.Add(this.m_AutomaticAssignmentCheckbox);
            this.Name = "FlexRayInterfaceSelectionControl";
            this.Size = new Size(441, 365);
            ((ISupportInitialize)this.m_InterfaceSelectionTree).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Registers one icon per vendor, interface, offline configuration and controller; the
        /// literal keys "Offline Configuration" and "Controller" must match the lookups in
        /// BuildTree, or IndexOfKey returns -1 for those nodes.
        /// </summary>
        public FlexRayInterfaceSelectionControl()
        {
            InitializeComponent();
            m_InterfaceSelectionTree.BackgroundColor = SystemColors.Window;

            // Create and fill image list
            // Add one item to the image list for each bitmap that shall occur in the tree
            this.m_ImageList.Images.Add(NAME_VENDOR_TORNETEC, ControlResources.NodeIcon_Vendor_priveDor);
            this.m_ImageList.Images.Add(NAME_VENDOR_EBERSPAECHER, ControlResources.NodeIcon_Vendor_Eberspaecher);
            this.m_ImageList.Images.Add(NAME_VENDOR_ELEKTROBIT, ControlResources.NodeIcon_Vendor_Elektrobit);
            this.m_ImageList.Images.Add(NAME_VENDOR_VECTOR, ControlResources.NodeIcon_Vendor_Vector);
            this.m_ImageList.Images.Add(NAME_VENDOR_UNKNOWN, ControlResources.NodeIcon_Vendor_Unknown);
            this.m_ImageList.Images.Add(NAME_INTERFACE_EBERSPAECHER_CYCLONE_II, ControlResources.NodeIcon_Interface_Eberspaecher_Cyclone_II);
            this.m_ImageList.Images.Add(NAME_INTERFACE_EBERSPAECHER_CYCLONE_II_SE, ControlResources.NodeIcon_Interface_Eberspaecher_Cyclone_II_SE);
            this.m_ImageList.Images.Add(NAME_INTERFACE_EBERSPAECHER_FLEXXCON_MIDGET, ControlResources.NodeIcon_Interface_Eberspaecher_FlexXCon_Midget);
            this.m_ImageList.Images.Add(NAME_INTERFACE_ELEKTROBIT_EB6100, ControlResources.NodeIcon_Interface_Elektrobit_EB6100);
            this.m_ImageList.Images.Add(NAME_INTERFACE_UNKNOWN, ControlResources.NodeIcon_Interface_Unknown);
            this.m_ImageList.Images.Add("Offline Configuration", ControlResources.NodeIcon_Interface_OfflineConfiguration);
            this.m_ImageList.Images.Add("Controller", ControlResources.NodeIcon_Controller);
            m_OfflineNodeText = FlexRayResource.FlexRayInterfaceSelectionControl_OfflineConfigurationNodeText;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a tree with passed interface selection.
        /// </summary>
        /// <param name="interfaceSelection">Interface selection to show</param>
        public void BuildTree(PmFlexRayInterfaceSelection interfaceSelection)
        {
            // Detaches the check handlers while the tree is rebuilt, so the checks set below
            // neither open the offline settings dialog nor count as the user's last checked node;
            // they are attached again at the end.
            m_InterfaceSelectionTree.AfterCheck -= InterfaceSelectionTree_AfterCheck;
            m_InterfaceSelectionTree.BeforeCheck -= InterfaceSelectionTree_BeforeCheck;
            m_InterfaceSelection = interfaceSelection;
            m_InterfaceSelectionTree.Nodes.Clear();
            m_PreviousCheckedNode = null;
            // The selection must not be null here, because its collections are refreshed before
            // the vendors are read.
            interfaceSelection.UpdateCollections();

            PmFlexRaySelectedController selectedController = interfaceSelection.SelectedController;
            // An offline configuration in the stored selection takes precedence: controllers are
            // then never checked, only the matching offline configuration node.
            bool isOfflineConfigurationSelected = false;
            if (selectedController.OfflineConfiguration != null)
            {
                isOfflineConfigurationSelected = true;
            }
            // Starts true under automatic assignment, so no greyed placeholder is added then;
            // otherwise it becomes true only once the stored choice is found and checked among the
            // listed nodes.
            bool hasConnectedNodes = interfaceSelection.AutomaticAssignment;

            // Create nodes for vendors and their interfaces
            foreach (PmFlexRayInterfaceVendor vendor in interfaceSelection.Vendors)
            {
                // Add a node for the vendor
                int imageIndex = this.m_ImageList.Images.IndexOfKey(vendor.Name);
                // IndexOfKey returns -1 for a name with no registered image, so such vendors fall
                // back to the unknown vendor icon.
                if (imageIndex == -1)
                {
                    imageIndex = this.m_ImageList.Images.IndexOfKey(NAME_VENDOR_UNKNOWN);
                }
                DataGridTreeViewNode vendorNode = m_InterfaceSelectionTree.Nodes.Add(new object[1] { vendor.ToString() });
                vendorNode.ImageIndex = imageIndex;
                // Vendor and interface nodes carry no checkbox; only offline configuration and
                // controller nodes can be checked, which is what WriteSelection relies on.
                vendorNode.ShowCheckBox = false;
                vendorNode.Tag = vendor;

                // Add a node for the offline configuration
                imageIndex = this.m_ImageList.Images.IndexOfKey("Offline Configuration");
                // Every vendor gets an offline configuration node as its first child, before its
                // interfaces.
                DataGridTreeViewNode offlineConfigurationNode = vendorNode.Nodes.Add(new object[1] { vendor.OfflineConfiguration.ToString() });
                offlineConfigurationNode.ImageIndex = imageIndex;
                offlineConfigurationNode.ShowCheckBox = true;
                offlineConfigurationNode.Tag = vendor.OfflineConfiguration;

                // Offline Configurations
                if (!interfaceSelection.AutomaticAssignment)
                {
                    if (isOfflineConfigurationSelected)
                    {
                        PmFlexRayOfflineConfiguration offlineConfiguration = selectedController.OfflineConfiguration;
                        // Checked only when the stored offline configuration belongs to this
                        // vendor and equals the vendor's own offline configuration, and only when
                        // automatic assignment is off.
                        if (offlineConfiguration != null && offlineConfiguration.Vendor.Equals(vendor) && offlineConfiguration.Equals(vendor.OfflineConfiguration))
                        {
                            offlineConfigurationNode.Checked = true;
                            vendorNode.Expand();
                            hasConnectedNodes = true;
                        }
                    }
                }

                // Add a node for each available interface of the vendor
                foreach (PmFlexRayInterface key in vendor.AvailableInterfaces)
                {
                    imageIndex = this.m_ImageList.Images.IndexOfKey(key.Name);
                    if (imageIndex == -1)
                    {
                        imageIndex = this.m_ImageList.Images.IndexOfKey(NAME_INTERFACE_UNKNOWN);
                    }
                    // Interface rows fill both columns, name and serial number, whereas controller
                    // rows fill only the first.
                    DataGridTreeViewNode interfaceNode = vendorNode.Nodes.Add(new object[] { key.Name, key.SerialNumber });
                    interfaceNode.ImageIndex = imageIndex;
                    interfaceNode.ShowCheckBox = false;
                    interfaceNode.Tag = key;

                    // Add a node for each controller
                    foreach (PmFlexRayController controller in key.Controllers)
                    {
                        imageIndex = this.m_ImageList.Images.IndexOfKey("Controller");
                        // The label is the resource text, a space and the controller index; for
                        // index 1 it ends in " 1".
                        DataGridTreeViewNode controllerNode = interfaceNode.Nodes.Add(new object[] { FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_FlexRayConroller + " " + controller.ControllerIndex });
                        controllerNode.ImageIndex = imageIndex;
                        controllerNode.ShowCheckBox = true;
                        controllerNode.Tag = controller;

                        // Controllers
                        if (!interfaceSelection.AutomaticAssignment && !isOfflineConfigurationSelected)
                        {
                            PmFlexRayController pmCtl = selectedController.Controller;
                            // The stored controller is matched by its interface's vendor and by
                            // Equals; a match checks it and expands its interface and vendor so it
                            // is visible.
                            if (pmCtl != null && pmCtl.Interface.Vendor.Equals(vendor) && pmCtl.Equals(controller))
                            {
                                controllerNode.Checked = true;
                                interfaceNode.Expand();
                                vendorNode.Expand();
                                hasConnectedNodes = true;
                            }
                        }
                    }
                }
            }

            // Add offline connected nodes
            if (selectedController.OfflineConfiguration == null && selectedController.Controller != null && !hasConnectedNodes)
            {
                PmFlexRayController pmCtl = selectedController.Controller;
                if (pmCtl != null)
                {
                    int vendorRowIndex = -1;
                    for (int i = 0; i < m_InterfaceSelectionTree.Nodes.Count; i++)
                    {
                        // Root nodes hold vendors in their Tag, so the stored controller's vendor
                        // is searched among them; if the vendor itself is absent, nothing is
                        // added.
                        if (m_InterfaceSelectionTree.Nodes[i].Tag.Equals(pmCtl.Interface.Vendor))
                        {
                            vendorRowIndex = i;
                            break;
                        }
                    }
                    if (vendorRowIndex > -1)
                    {
                        DataGridTreeViewNode vendorNode = m_InterfaceSelectionTree.Nodes[vendorRowIndex];

                        int interfaceRowIndex = -1;
                        for (int i = 0; i < vendorNode.Nodes.Count; i++)
                        {
                            // Children of a vendor node include the offline configuration node,
                            // whose Tag is no interface, so only interface nodes can match here.
                            if (vendorNode.Nodes[i].Tag.Equals(pmCtl.Interface))
                            {
                                interfaceRowIndex = i;
                                break;
                            }
                        }
                        if (interfaceRowIndex > -1)
                        {
                            DataGridTreeViewNode interfaceNode = vendorNode.Nodes[interfaceRowIndex];
                            // The interface is still listed, but this controller is not, so only a
                            // greyed controller node is added beneath it.
                            DataGridTreeViewNode controllerNode = interfaceNode.Nodes.Add(new object[] { FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_FlexRayConroller + " " + pmCtl.ControllerIndex });
                            controllerNode.ShowCheckBox = true;
                            controllerNode.Tag = pmCtl;
                            controllerNode.Checked = true;
                            controllerNode.ImageIndex = m_ImageList.Images.IndexOfKey("Controller");
                            MarkAsNotConnected(controllerNode);

                            interfaceNode.Expand();
                            // The interface node's parent is the vendor node, expanded so the
                            // placeholder is visible.
                            interfaceNode.Parent.Expand();
                        }
                        else
                        {
                            // Neither the interface nor the controller is listed, so both are
                            // added and marked as not connected; the interface gets its icon by
                            // name, with the unknown fallback, as in the main loop.
                            DataGridTreeViewNode interfaceNode = vendorNode.Nodes.Add(new object[] { pmCtl.Interface.Name, pmCtl.Interface.SerialNumber });
                            interfaceNode.ShowCheckBox = false;
                            interfaceNode.Tag = pmCtl.Interface;

                            int imageIndex = this.m_ImageList.Images.IndexOfKey(pmCtl.Interface.Name);
                            if (imageIndex == -1)
                            {
                                imageIndex = this.m_ImageList.Images.IndexOfKey(NAME_INTERFACE_UNKNOWN);
                            }
                            interfaceNode.ImageIndex = imageIndex;
                            MarkAsNotConnected(interfaceNode);

                            DataGridTreeViewNode controllerNode = interfaceNode.Nodes.Add(new object[] { FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_FlexRayConroller + " " + pmCtl.ControllerIndex });
                            controllerNode.ShowCheckBox = true;
                            controllerNode.Tag = pmCtl;
                            controllerNode.Checked = true;
                            controllerNode.ImageIndex = m_ImageList.Images.IndexOfKey("Controller");
                            MarkAsNotConnected(controllerNode);

                            interfaceNode.Expand();
                            interfaceNode.Parent.Expand();
                        }
                    }
                }
            }

            // Take over the automatic assignment setting into the check box
            m_AutomaticAssignmentCheckbox.Checked = interfaceSelection.AutomaticAssignment;
            // Called directly because setting Checked raises CheckedChanged only when the value
            // changes; this applies the enabled state and colours to the freshly built rows in
            // either case.
            AutomaticAssignmentCheckbox_CheckedChanged(null, null);
            m_InterfaceSelectionTree.AfterCheck += InterfaceSelectionTree_AfterCheck;
            m_InterfaceSelectionTree.BeforeCheck += InterfaceSelectionTree_BeforeCheck;
        }

        // Call this if OK has been pressed
        public bool WriteSelection()
        {
            // Stays false when BuildTree has not yet provided a selection, when no node is
            // checked, or when the checked node holds neither a controller nor an offline
            // configuration.
            bool ok = false;

            // Write the configuration into the interface list
            if (m_InterfaceSelection != null)
            {
                // With automatic assignment on, only the flag is written; whichever node is
                // checked in the tree is ignored.
                if (this.m_AutomaticAssignmentCheckbox.Checked == true)
                {
                    m_InterfaceSelection.AutomaticAssignment = true;
                    ok = true;
                }
                else
                {
                    DataGridTreeViewNode checkedNode = m_InterfaceSelectionTree.CheckedNode;
                    if (checkedNode != null)
                    {
                        if (checkedNode.Tag is PmFlexRayController)
                        {
                            PmFlexRayController selectedController = checkedNode.Tag as PmFlexRayController;
                            // The checked controller selects itself; the automatic flag is then
                            // cleared so the explicit choice applies.
                            selectedController.Select();
                            m_InterfaceSelection.AutomaticAssignment = false;
                            ok = true;
                        }
                        else if (checkedNode.Tag is PmFlexRayOfflineConfiguration)
                        {
                            PmFlexRayOfflineConfiguration offlineConfiguration = checkedNode.Tag as PmFlexRayOfflineConfiguration;
                            // The offline configuration is selected with its current user
                            // identifier and controller index, which the settings dialog may have
                            // changed earlier.
                            offlineConfiguration.Select(offlineConfiguration.UserIdentifier, offlineConfiguration.ControllerIndex);
                            m_InterfaceSelection.AutomaticAssignment = false;
                            ok = true;
                        }
                    }
                    else
                    {
                        // With manual assignment and nothing checked, an error box is shown and
                        // false is returned, so the caller can keep its dialog open.
                        string badSelectionErrorText = FlexRayResource.FlexRayInterfaceSelectionErrorDialog_ErrorText;
                        string badSelectionCaption = FlexRayResource.FlexRayInterfaceSelectionErrorDialog_Caption;
                        MessageBox.Show(badSelectionErrorText, badSelectionCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return ok;
        }

        #endregion

        #region Helpers

        // Fonts used for marking nodes as not connected
        private void MarkAsNotConnected(DataGridTreeViewNode Node)
        {
            // A node without a font of its own inherits the tree's font; the new font keeps all
            // existing style flags and adds italic, so bold becomes bold italic.
            Font oldFont = Node.DefaultCellStyle.Font;
            if (oldFont == null)
            {
                oldFont = m_InterfaceSelectionTree.Font;
            }
            Node.DefaultCellStyle.Font = new Font(oldFont, oldFont.Style | FontStyle.Italic);
            // Grey text together with italics marks nodes that come from the stored selection but
            // are not among the currently listed interfaces or controllers.
            Node.DefaultCellStyle.ForeColor = SystemColors.GrayText;
        }
        /// <summary>
        /// Also invoked with null arguments from BuildTree, so it reads only the checkbox state and
        /// never its parameters.
        /// </summary>
        private void AutomaticAssignmentCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the tree is collapsed, disabled and cleared of selection, and each row
            // is given the control background so it looks inactive.
            if (m_AutomaticAssignmentCheckbox.Checked == true)
            {
                m_InterfaceSelectionTree.CollapseAll();
                m_InterfaceSelectionTree.BackgroundColor = SystemColors.Control;
                m_InterfaceSelectionTree.Enabled = false;
                m_InterfaceSelectionTree.ClearSelection();
                for (int i = 0; i < m_InterfaceSelectionTree.RowCount; i++)
                {
                    m_InterfaceSelectionTree.GetNodeForRow(i).DefaultCellStyle.BackColor = SystemColors.Control;
                }
            }
            else
            {
                // When unchecked, the tree is enabled with the window background; if the user had
                // checked a node before, its parent is expanded and the node becomes selected and
                // current so the earlier choice is visible again.
                m_InterfaceSelectionTree.Focus();
                m_InterfaceSelectionTree.Enabled = true;
                m_InterfaceSelectionTree.BackgroundColor = SystemColors.Window;
                for (int i = 0; i < m_InterfaceSelectionTree.RowCount; i++)
                {
                    m_InterfaceSelectionTree.GetNodeForRow(i).DefaultCellStyle.BackColor = SystemColors.Window;
                }
                if (m_PreviousCheckedNode != null)
                {
                    m_PreviousCheckedNode.Parent.Expand();
                    m_PreviousCheckedNode.Selected = true;
                    m_InterfaceSelectionTree.CurrentCell = m_PreviousCheckedNode.Cells[0];
                }
            }
        }

        /// <summary>
        /// Runs before a node's check state changes; e.Cancel set to true keeps the node in its
        /// previous state.
        /// </summary>
        private void InterfaceSelectionTree_BeforeCheck(object sender, DataGridTreeViewCancelEventArgs e)
        {
            // Ask for the user id when an offline configuration without one gets checked
            PmFlexRayOfflineConfiguration offlineConfiguration = e.Node.Tag as PmFlexRayOfflineConfiguration;
            if (offlineConfiguration != null)
            {
                // The dialog appears only when an unchecked offline configuration without a user
                // identifier is about to be checked; one that already has an identifier is checked
                // straight away.
                if (!e.Node.Checked && (string.IsNullOrEmpty(offlineConfiguration.UserIdentifier)))
                {
                    OfflineConfigurationSettingsDialog dialog = new OfflineConfigurationSettingsDialog(
                        FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_Caption,
                        FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_UserIDStaticText,
                        FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_ChannelIndexStaticText,
                        FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_OKButtonText,
                        FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_CancelButtonText,
                        offlineConfiguration.UserIdentifier,
                        offlineConfiguration.ControllerIndex);

                    // On OK, the entered user ID and channel index are stored and the label is
                    // refreshed from ToString; any other result cancels the check, so the node
                    // stays unchecked.
                    if (DialogResult.OK == dialog.ShowDialog())
                    {
                        offlineConfiguration.UserIdentifier = dialog.UserID;
                        offlineConfiguration.ControllerIndex = dialog.ChannelIndex;
                        e.Node.Cells[0].Value = offlineConfiguration.ToString();
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the node last checked by the user; this only happens after BuildTree has
        /// attached the handler, so checks made while building are not recorded.
        /// </summary>
        private void InterfaceSelectionTree_AfterCheck(object sender, DataGridTreeViewNodeEventArgs e)
        {
            m_PreviousCheckedNode = e.Node;
        }

        /// <summary>
        /// Double-clicking a checked offline configuration row opens the same settings dialog to
        /// edit its user ID and channel index; other rows are ignored.
        /// </summary>
        private void InterfaceSelectionTree_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 is the column header row, which has no node.
            if (e.RowIndex > -1)
            {
                DataGridTreeViewNode dataGridViewRow = m_InterfaceSelectionTree.GetNodeForRow(e.RowIndex);
                if (dataGridViewRow.Checked)
                {
                    PmFlexRayOfflineConfiguration offlineConfiguration = dataGridViewRow.Tag as PmFlexRayOfflineConfiguration;

                    if (offlineConfiguration != null)
                    {
                        OfflineConfigurationSettingsDialog dialog = new OfflineConfigurationSettingsDialog(
                           FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_Caption,
                           FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_UserIDStaticText,
                           FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_ChannelIndexStaticText,
                           FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_OKButtonText,
                           FlexRayResource.FlexRayOfflineConfigurationSettingsDialog_CancelButtonText,
                           offlineConfiguration.UserIdentifier,
                           offlineConfiguration.ControllerIndex);

                        // Cancel leaves the stored settings and the label unchanged, and the node
                        // stays checked either way.
                        DialogResult dr = dialog.ShowDialog();
                        if (DialogResult.OK == dr)
                        {
                            offlineConfiguration.UserIdentifier = dialog.UserID;
                            offlineConfiguration.ControllerIndex = dialog.ChannelIndex;
                            dataGridViewRow.Cells[0].Value = offlineConfiguration.ToString();
                        }
                    }
                }
            }
        }
    }
    #endregion
}
