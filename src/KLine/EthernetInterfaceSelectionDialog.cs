/*
 * Windows Forms dialog hosting the Ethernet interface selection control with OK and Cancel
 * buttons. OK closes with DialogResult.OK, while Cancel closes without setting a result. When the
 * form is shown, the tree selection is cleared if automatic assignment is on.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.DoIP;

namespace torneTec.PlatformObjects.KLine
{
  /// <summary>
  /// Hosts the interface selection control; OK closes the form with DialogResult.OK, Cancel just
  /// closes it.
  /// </summary>
  public class EthernetInterfaceSelectionDialog : System.Windows.Forms.Form
  {
    private IPmDoIPEntitySelection ethernetSelection;
    private IContainer components;
    private EthernetInterfaceSelectionControl ethernetInterfaceSelectionControl;
    private Button applyButton;
    private Button cancelButton;
    
    public EthernetInterfaceSelectionDialog(IPmDoIPEntitySelection selection)
    {
      InitializeComponent();
      // The as cast yields null when the given selection is not a PmDoIPEntitySelection.
      ethernetSelection = selection as PmDoIPEntitySelection;

      this.Text = DoIP.Resources.DoIP.DialogTitle;

      applyButton.Text = CanResources.CANInterfaceSelectionDialog_OKButtonText;
      cancelButton.Text = CanResources.CANInterfaceSelectionDialog_CancelButtonText;
    }

    private void OnButtonOkClick(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// DialogResult is left unset here, so a caller of ShowDialog gets Cancel.
    /// </summary>
    private void OnButtonCloseClick(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// Runs once the form first appears, so no grid row stays selected while assignment is
    /// automatic.
    /// </summary>
    private void OnShown(object sender, EventArgs eventArgs)
    {
      if (ethernetInterfaceSelectionControl.AutomaticAssignement)
        ethernetInterfaceSelectionControl.ClearSelection();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.ethernetInterfaceSelectionControl = new EthernetInterfaceSelectionControl();
      this.applyButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // ethernetInterfaceSelectionControl
      // 
      this.ethernetInterfaceSelectionControl.Location = new System.Drawing.Point(12, 12);
      this.ethernetInterfaceSelectionControl.Name = "kLineInterfaceSelectionControl1";
      this.ethernetInterfaceSelectionControl.Size = new System.Drawing.Size(341, 294);
      this.ethernetInterfaceSelectionControl.TabIndex = 0;
      this.ethernetInterfaceSelectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      // 
      // applyButton
      // 
      this.applyButton.Location = new System.Drawing.Point(187, 312);
      this.applyButton.Name = "button1";
      this.applyButton.Size = new System.Drawing.Size(80, 23);
      this.applyButton.TabIndex = 1;
      this.applyButton.Text = "OK";
      this.applyButton.UseVisualStyleBackColor = true;
      this.applyButton.Click += new System.EventHandler(this.OnButtonOkClick);
      this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
      // 
      // cancelButton
      // 
      this.cancelButton.Location = new System.Drawing.Point(273, 312);
      this.cancelButton.Name = "button2";
      this.cancelButton.Size = new System.Drawing.Size(80, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.OnButtonCloseClick);
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
      // 
      // EthernetInterfaceSelectionDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(365, 347);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.applyButton);
      this.Controls.Add(this.ethernetInterfaceSelectionControl);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Name = "KLineInterfaceSelectionDialog";
      this.MinimumSize = new System.Drawing.Size(373, 373);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "KLineInterfaceSelectionDialog";
      this.ResumeLayout(false);
      this.Shown += OnShown;
    }
  }
}
