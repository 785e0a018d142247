/*
 * Dialog that hosts a FlexRayInterfaceSelectionControl with OK and Cancel buttons. The constructor
 * replaces the designer texts with resource strings and fills the control's tree from the given
 * interface selection. OK closes the dialog only when the control's WriteSelection succeeds;
 * otherwise the dialog stays open. Help requests are re-raised as HelpIdEventArgs, so a help ID is
 * attached.
 */
using System;
using System.Windows.Forms;
using torneTec.PlatformObjects.FlexRay.Resources;
using torneTec.PlatformObjects.Ethernet;

namespace torneTec.PlatformObjects.FlexRay
{
    public class FlexRayInterfaceSelectionDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private FlexRayInterfaceSelectionControl m_InterfaceSelectionControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_InterfaceSelectionControl = new FlexRayInterfaceSelectionControl();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_CancelButton.Location = new System.Drawing.Point(278, 312);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 0;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.m_OKButton.Location = new System.Drawing.Point(197, 312);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // m_InterfaceSelectionControl
            // 
            this.m_InterfaceSelectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_InterfaceSelectionControl.Location = new System.Drawing.Point(12, 12);
            this.m_InterfaceSelectionControl.Name = "m_InterfaceSelectionControl";
            this.m_InterfaceSelectionControl.Size = new System.Drawing.Size(341, 294);
            this.m_InterfaceSelectionControl.TabIndex = 2;
            // 
            // FlexRayInterfaceSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 347);
            this.Controls.Add(this.m_InterfaceSelectionControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(373, 373);
            this.Name = "FlexRayInterfaceSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Interface Selection";
            this.ResumeLayout(false);

        }
        #endregion

        public FlexRayInterfaceSelectionDialog(PmFlexRayInterfaceSelection interfaceSelection)
        {
            // InitializeComponent has to run first so the buttons and the selection control exist
            // before their texts and the tree are set.
            InitializeComponent();

            // initialize texts
            this.Text = FlexRayResource.FlexRayInterfaceSelectionDialog_Caption;
            m_OKButton.Text = FlexRayResource.FlexRayInterfaceSelectionDialog_OKButtonText;
            m_CancelButton.Text = FlexRayResource.FlexRayInterfaceSelectionDialog_CancelButtonText;

            // initialize the interfaces and their ports
            m_InterfaceSelectionControl.BuildTree(interfaceSelection);
        }

        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // On false the DialogResult stays unchanged and the dialog stays open, so the user can
            // change the selection.
            if (m_InterfaceSelectionControl.WriteSelection())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpEventArgs helpEventArgs = null;
            // Args that are already HelpIdEventArgs pass through unchanged so their ID is kept;
            // any other request gets the fixed ID given here.
            if (!(hevent is HelpIdEventArgs))
            {
                helpEventArgs = new HelpIdEventArgs(hevent.MousePos, 7137);
            }
            else
            {
                helpEventArgs = hevent;
            }
            // The incoming args are marked handled even when a new object is passed on to the base
            // class.
            hevent.Handled = true;
            base.OnHelpRequested(helpEventArgs);
        }
    }
}
