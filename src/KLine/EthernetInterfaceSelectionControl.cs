/*
 * Windows Forms control showing an automatic-assignment checkbox above a single-check tree of
 * Ethernet entities. The constructor checks and disables the checkbox. The checkbox starts
 * unchecked and InitializeComponent has already wired its CheckedChanged handler, so that check
 * runs the handler, which records the state and greys out, disables and collapses the tree. Owners
 * read AutomaticAssignement and may call ClearSelection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using torneTec.PlatformObjects.DoIP.Resources;
using torneTec.PlatformObjects.CAN.Resources;

namespace torneTec.PlatformObjects.KLine
{
  public class EthernetInterfaceSelectionControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Mirrors the checkbox, and only the CheckedChanged handler writes it, so it is true once the
    /// constructor has run.
    /// </summary>
    private bool automaticAssignement;
    private IContainer components;
    private CheckBox automaticAssignmentCheckbox;
    private torneTec.Common.Types.DataGridTreeView.DataGridTreeView interfaceSelectionTreeView;
    private ImageList interfaceIcons;
    private torneTec.Common.Types.DataGridTreeView.DataGridTreeViewColumn nameColumn;

    public EthernetInterfaceSelectionControl()
    {
      InitializeComponent();

      automaticAssignmentCheckbox.Text = CanResources.CANInterfaceSelectionControl_AutomaticAssignmentCheckboxText;
      // Disabled, so the user cannot untick it and the tree stays disabled.
      automaticAssignmentCheckbox.Enabled = false;
      automaticAssignmentCheckbox.Checked = true;

      nameColumn.HeaderText = DoIP.Resources.DoIP.EthernetInterfaceSelectionControl_EthernetInterfaceSelectionControl_Entities;
      interfaceSelectionTreeView.Enabled = false;
    }

    public bool AutomaticAssignement
    {
      get { return automaticAssignement; }
    }

    /// <summary>
    /// The tree is enabled exactly when the checkbox is unchecked. While disabled, only root nodes
    /// and their direct children are collapsed, and deeper nodes keep their state.
    /// </summary>
    private void OnAutomaticAssignmentCheckChanged(object sender, EventArgs e)
    {
      interfaceSelectionTreeView.Enabled = !automaticAssignmentCheckbox.Checked;
      automaticAssignement = automaticAssignmentCheckbox.Checked;

      // Update ui control according to check result
      if (interfaceSelectionTreeView.Enabled)
      {
        interfaceSelectionTreeView.BackgroundColor = SystemColors.Window;
        interfaceSelectionTreeView.ForeColor = SystemColors.ControlText;

        foreach (var root in interfaceSelectionTreeView.Nodes)
        {
          root.DefaultCellStyle.BackColor = SystemColors.Window;
        }
      }
      else
      {
        interfaceSelectionTreeView.BackgroundColor = SystemColors.Control;
        interfaceSelectionTreeView.ForeColor = SystemColors.GrayText;

        foreach (var root in interfaceSelectionTreeView.Nodes)
        {
          root.DefaultCellStyle.BackColor = SystemColors.Control;

          root.Collapse();
          foreach (var subNode in root.Nodes)
          {
            subNode.Collapse();
          }
        }
      }
    }

    public void ClearSelection()
    {
      interfaceSelectionTreeView.ClearSelection();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The checkbox sits at the top, and the tree starts 23 pixels below it, anchored on all sides
    /// to fill the rest.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.automaticAssignmentCheckbox = new System.Windows.Forms.CheckBox();
      this.interfaceSelectionTreeView = new torneTec.Common.Types.DataGridTreeView.DataGridTreeView();
      this.interfaceIcons = new System.Windows.Forms.ImageList(this.components);
      this.nameColumn = new torneTec.Common.Types.DataGridTreeView.DataGridTreeViewColumn();
      ((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTreeView)).BeginInit();
      this.SuspendLayout();
      // 
      // automaticAssignmentCheckbox
      // 
      this.automaticAssignmentCheckbox.AutoSize = true;
      this.automaticAssignmentCheckbox.Location = new System.Drawing.Point(0, 0);
      this.automaticAssignmentCheckbox.Name = "automaticAssignmentCheckbox";
      this.automaticAssignmentCheckbox.Size = new System.Drawing.Size(129, 17);
      this.automaticAssignmentCheckbox.TabIndex = 0;
      this.automaticAssignmentCheckbox.Text = "Automatic assignment";
      this.automaticAssignmentCheckbox.UseVisualStyleBackColor = true;
      this.automaticAssignmentCheckbox.CheckedChanged += new System.EventHandler(this.OnAutomaticAssignmentCheckChanged);
      // 
      // interfaceSelectionTreeView
      // 
      this.interfaceSelectionTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.interfaceSelectionTreeView.BackgroundColor = System.Drawing.Color.White;
      this.interfaceSelectionTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.interfaceSelectionTreeView.CheckBoxes = true;
      this.interfaceSelectionTreeView.CheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewCheckMode.Single;
      this.interfaceSelectionTreeView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.interfaceSelectionTreeView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn});
      this.interfaceSelectionTreeView.ImageList = this.interfaceIcons;
      this.interfaceSelectionTreeView.LineColor = System.Drawing.SystemColors.ControlDark;
      this.interfaceSelectionTreeView.Location = new System.Drawing.Point(0, 23);
      this.interfaceSelectionTreeView.MultiSelect = false;
      this.interfaceSelectionTreeView.Name = "interfaceSelectionTreeView";
      this.interfaceSelectionTreeView.RootCustomCheckMode = torneTec.Common.Types.DataGridTreeView.DataGridTreeViewNodeCustomCheckMode.Disable;
      this.interfaceSelectionTreeView.RowHeadersVisible = false;
      this.interfaceSelectionTreeView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.interfaceSelectionTreeView.Size = new System.Drawing.Size(450, 277);
      this.interfaceSelectionTreeView.TabIndex = 1;
      // 
      // interfaceIcons
      // 
      this.interfaceIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.interfaceIcons.ImageSize = new System.Drawing.Size(16, 16);
      this.interfaceIcons.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // nameColumn
      // 
      this.nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.nameColumn.HeaderText = "Name";
      this.nameColumn.Name = "nameColumn";
      this.nameColumn.ReadOnly = true;
      this.nameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // EthernetInterfaceSelectionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.interfaceSelectionTreeView);
      this.Controls.Add(this.automaticAssignmentCheckbox);
      this.Name = "EthernetInterfaceSelectionControl";
      this.Size = new System.Drawing.Size(450, 300);
      ((System.ComponentModel.ISupportInitialize)(this.interfaceSelectionTreeView)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
