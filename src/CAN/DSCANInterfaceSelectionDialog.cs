using System;
using System.Windows.Forms;
using torneTec.PlatformObjects.CAN.Resources;
using torneTec.PlatformObjects.Controls;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Dialog for selecting the CAN channel of a CAN interface selection.
    /// </summary>
    public class DSCANInterfaceSelectionDialog : Form
    {
        private DSCANInterfaceSelectionControl m_InterfaceSelectionControl;
        private Button m_OKButton;
        private Button m_CancelButton;
        private CANSelectedChannelIdentity m_SelectedChannel;

        /// <summary>
        /// Initializes the dialog and builds the tree from the interface selection.
        /// </summary>
        /// <param name="InterfaceSelection">The CAN interface selection.</param>
        public DSCANInterfaceSelectionDialog(PmCANInterfaceSelection InterfaceSelection)
        {
            InitializeComponent();

            Text = CanResources.CANInterfaceSelectionDialog_Caption;
            m_OKButton.Text = CanResources.CANInterfaceSelectionDialog_OKButtonText;
            m_CancelButton.Text = CanResources.CANInterfaceSelectionDialog_CancelButtonText;

            CANSelectedChannelIdentity.InitData(out m_SelectedChannel);
            m_InterfaceSelectionControl.BuildTree(InterfaceSelection);
        }

        /// <summary>
        /// Gets the channel selected when the dialog was confirmed.
        /// </summary>
        public CANSelectedChannelIdentity GetSelectedChannel()
        {
            return m_SelectedChannel;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Without a selection the dialog stays open.
            if (m_InterfaceSelectionControl.GetSelectedChannel(out m_SelectedChannel))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                m_InterfaceSelectionControl.ShowNoSelectionPerformedError();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Plain help requests get the help id of the CAN interface selection.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpEventArgs args = hevent;
            if (!(hevent is HelpIdEventArgs))
            {
                args = new HelpIdEventArgs(hevent.MousePos, 11171);
            }
            hevent.Handled = true;
            base.OnHelpRequested(args);
        }

        private void InitializeComponent()
        {
            this.m_InterfaceSelectionControl = new DSCANInterfaceSelectionControl();
            this.m_OKButton = new Button();
            this.m_CancelButton = new Button();
            this.SuspendLayout();
            // 
            // m_InterfaceSelectionControl
            // 
            this.m_InterfaceSelectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_InterfaceSelectionControl.Location = new System.Drawing.Point(12, 12);
            this.m_InterfaceSelectionControl.Name = "m_InterfaceSelectionControl";
            this.m_InterfaceSelectionControl.Size = new System.Drawing.Size(400, 300);
            this.m_InterfaceSelectionControl.TabIndex = 0;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OKButton.Location = new System.Drawing.Point(256, 318);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelButton.Location = new System.Drawing.Point(337, 318);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.Click += new EventHandler(this.CancelButton_Click);
            // 
            // DSCANInterfaceSelectionDialog
            // 
            this.ClientSize = new System.Drawing.Size(424, 353);
            this.Controls.Add(this.m_InterfaceSelectionControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(300, 250);
            this.Name = "DSCANInterfaceSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
