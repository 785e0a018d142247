using System;
using System.Windows.Forms;
using torneTec.PlatformObjects.CAN.Resources;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Dialog for editing the bit timing registers of CAN settings around a <see cref="DSCANSettingsBTRControl"/>.
    /// </summary>
    public class DSCANSettingsBTRDialog : Form
    {
        private DSCANSettingsBTRControl m_BTRControl;
        private Button m_OKButton;
        private Button m_CancelButton;

        /// <summary>
        /// Initializes the dialog with the current registers.
        /// </summary>
        /// <param name="Values">The registers and their CAN settings.</param>
        public DSCANSettingsBTRDialog(BTRPropertiesData Values)
        {
            InitializeComponent();

            Text = CanResources.CANSettingsBTRDialog_Caption;
            m_OKButton.Text = CanResources.CANSettingsBTRDialog_OKButtonText;
            m_CancelButton.Text = CanResources.CANSettingsBTRDialog_CancelButtonText;

            m_BTRControl.InitData(Values);
        }

        /// <summary>
        /// Gets the registers set in the dialog.
        /// </summary>
        public BTRData GetBTRData()
        {
            return m_BTRControl.GetBTRData();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // An invalid register pair keeps the dialog open; the control marks the error.
            if (m_BTRControl.GetBTRData().IsValid)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.m_BTRControl = new DSCANSettingsBTRControl();
            this.m_OKButton = new Button();
            this.m_CancelButton = new Button();
            this.SuspendLayout();
            // 
            // m_BTRControl
            // 
            this.m_BTRControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_BTRControl.Location = new System.Drawing.Point(12, 12);
            this.m_BTRControl.Name = "m_BTRControl";
            this.m_BTRControl.Size = new System.Drawing.Size(435, 300);
            this.m_BTRControl.TabIndex = 0;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OKButton.Location = new System.Drawing.Point(291, 318);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 23);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelButton.Location = new System.Drawing.Point(372, 318);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.Click += new EventHandler(this.CancelButton_Click);
            // 
            // DSCANSettingsBTRDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(459, 353);
            this.Controls.Add(this.m_BTRControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DSCANSettingsBTRDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
