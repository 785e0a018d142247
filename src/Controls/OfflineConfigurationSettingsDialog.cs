using System;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Model handling offline configuration dialog, used to set
    /// offline configuration's settings.
    /// </summary>
    public class OfflineConfigurationSettingsDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox m_UserIDEditBox;
        private TextBox m_ChannelIndexEditBox;
        private Label m_UserIDStaticText;
        private Label m_ChannelIndexStaticText;
        private Button m_OKButton;
        private Button m_CancelButton;
        private string m_UserID;
        private int m_ChannelIndex;
        private bool m_ChannelIndexEditBox_InvalidKeyPressed;

        /// <summary>
        /// Constructor of model handling offline configuration dialog.
        /// </summary>
        /// <param name="DialogCaption">Caption of dialog.</param>
        /// <param name="UserIDEditBoxCaption">Caption of user ID edit box.</param>
        /// <param name="ChannelIndexEditBoxCaption">Caption of channel index edit box.</param>
        /// <param name="OKButtonText">Text on "ok" button.</param>
        /// <param name="CancelButtonText">Text on "cancel" button.</param>
        /// <param name="UserID">Initial value of user ID.</param>
        /// <param name="ChannelIndex">Initial value of channel index.</param>
        public OfflineConfigurationSettingsDialog(
            string DialogCaption,
            string UserIDEditBoxCaption,
            string ChannelIndexEditBoxCaption,
            string OKButtonText,
            string CancelButtonText,
            string UserID,
            int ChannelIndex
            )
        {
            InitializeComponent();

            // Copy values to dialog
            this.Text = DialogCaption;
            m_UserIDStaticText.Text       = UserIDEditBoxCaption;
            m_ChannelIndexStaticText.Text = ChannelIndexEditBoxCaption;
            m_OKButton.Text       = OKButtonText;
            m_CancelButton.Text   = CancelButtonText;

            // Stored here so that after Cancel the properties still return the initial values.
            m_UserID = UserID;
            m_ChannelIndex = ChannelIndex;

            m_ChannelIndexEditBox_InvalidKeyPressed = false;

            m_UserIDEditBox.Text = m_UserID;
            m_ChannelIndexEditBox.Text = m_ChannelIndex.ToString();

            // Called explicitly because assigning a Text equal to the current value raises no
            // TextChanged. With an initial index of 0 the dialog opens with OK disabled.
            DeActivateOKButton();
        }

        /// <summary>
        /// Get user identifier.
        /// </summary>
        public string UserID
        {
            get { return m_UserID; }
        }

        /// <summary>
        /// Get channel index.
        /// </summary>
        public int ChannelIndex
        {
            get { return m_ChannelIndex; }
        }

        /// <summary>
        /// DeActivate also "OK" button, depending on the valid input on text fields.
        /// </summary>
        private void DeActivateOKButton()
        {
            // Stripping leading zeros turns "0" and "00" into an empty string, so a zero index
            // keeps OK disabled, while "05" passes. A user ID made only of whitespace is also
            // rejected.
            if (("" == m_UserIDEditBox.Text.Trim()) || ("" == m_ChannelIndexEditBox.Text.TrimStart(new char[] { '0' })))
            {
                m_OKButton.Enabled = false;
            }
            else
            {
                m_OKButton.Enabled = true;
            }
        }

        /// <summary>
        /// UserIDEditBox_TextChanged
        /// </summary>
        private void UserIDEditBox_TextChanged(object sender, EventArgs e)
        {
            DeActivateOKButton();
        }

        /// <summary>
        /// ChannelIndexEditBox_TextChanged
        /// </summary>
        private void ChannelIndexEditBox_TextChanged(object sender, EventArgs e)
        {
            DeActivateOKButton();
        }

        /// <summary>
        /// ChannelIndexEditBox_KeyDown
        /// Key down event monitoring on channel index edit box.
        /// Non numerical keys are not allowed. Invalid input will
        /// be captured inside key press event.
        /// </summary>
        private void ChannelIndexEditBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key starts out as rejected. KeyPress follows KeyDown for the same key and
            // reads this flag, so only the cases cleared below let a character through.
            m_ChannelIndexEditBox_InvalidKeyPressed = true;

            // Backspace key is allowed
            if (Keys.Back == e.KeyCode)
            {
                // Backspace is accepted at any length so that a full two-digit entry can still be
                // shortened.
                m_ChannelIndexEditBox_InvalidKeyPressed = false;
            }

            // Only numeric input is allowed
            if ((((int)Keys.D0 <= (int)e.KeyCode) && ((int)Keys.D9 >= (int)e.KeyCode)) ||
                (((int)Keys.NumPad0 <= (int)e.KeyCode) && ((int)Keys.NumPad9 >= (int)e.KeyCode)))
            {
                // At most two digits are allowed
                if (2 > m_ChannelIndexEditBox.TextLength)
                {
                    // TextLength is read before the new digit is inserted, so a digit is accepted
                    // only at length 0 or 1, giving at most two digits.
                    m_ChannelIndexEditBox_InvalidKeyPressed = false;
                }
            }
        }

        /// <summary>
        /// ChannelIndexEditBox_KeyPress
        /// Key press event monitoring on channel index edit box.
        /// If invalid key was pressed, the event handled will stop
        /// processing the character input.
        /// </summary>
        private void ChannelIndexEditBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled stops the character from being inserted into the text box.
            if (m_ChannelIndexEditBox_InvalidKeyPressed ||
                (('\b' != e.KeyChar) && (('0' > e.KeyChar) || ('9' < e.KeyChar))))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// OKButton_Click
        /// Take over input to values. Dispose dialog with DialogResult.OK.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // A leading zero parses away, so "07" becomes 7. If parsing fails, the dialog stays
            // open and the stored values are kept.
            int channelIndex;
            if (!int.TryParse(m_ChannelIndexEditBox.Text.ToString(), System.Globalization.NumberStyles.Integer, null, out channelIndex))
            {
                return;
            }
            // The ID is stored trimmed, so leading and trailing spaces never reach the caller.
            m_UserID = m_UserIDEditBox.Text.Trim();
            m_ChannelIndex = channelIndex;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// CancelButton_Click
        /// Dispose dialog with DialogResult.Cancel.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Dispose
        /// Standard Windows Forms function.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// Standard Windows Forms function.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_UserIDEditBox = new System.Windows.Forms.TextBox();
            this.m_ChannelIndexEditBox = new System.Windows.Forms.TextBox();
            this.m_UserIDStaticText = new System.Windows.Forms.Label();
            this.m_ChannelIndexStaticText = new System.Windows.Forms.Label();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_UserIDEditBox
            // 
            this.m_UserIDEditBox.Location = new System.Drawing.Point(12, 25);
            this.m_UserIDEditBox.MaxLength = 123;
            this.m_UserIDEditBox.Name = "m_UserIDEditBox";
            this.m_UserIDEditBox.Size = new System.Drawing.Size(166, 20);
            this.m_UserIDEditBox.TabIndex = 0;
            this.m_UserIDEditBox.TextChanged += new System.EventHandler(this.UserIDEditBox_TextChanged);
            // 
            // m_ChannelIndexEditBox
            // 
            this.m_ChannelIndexEditBox.Location = new System.Drawing.Point(12, 64);
            this.m_ChannelIndexEditBox.Name = "m_ChannelIndexEditBox";
            this.m_ChannelIndexEditBox.Size = new System.Drawing.Size(166, 20);
            this.m_ChannelIndexEditBox.TabIndex = 1;
            this.m_ChannelIndexEditBox.TextChanged += new System.EventHandler(this.ChannelIndexEditBox_TextChanged);
            this.m_ChannelIndexEditBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChannelIndexEditBox_KeyDown);
            this.m_ChannelIndexEditBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChannelIndexEditBox_KeyPress);
            // 
            // m_UserIDStaticText
            // 
            this.m_UserIDStaticText.AutoSize = true;
            this.m_UserIDStaticText.Location = new System.Drawing.Point(12, 9);
            this.m_UserIDStaticText.Name = "m_UserIDStaticText";
            this.m_UserIDStaticText.Size = new System.Drawing.Size(75, 13);
            this.m_UserIDStaticText.TabIndex = 2;
            this.m_UserIDStaticText.Text = "User Identifier:";
            // 
            // m_ChannelIndexStaticText
            // 
            this.m_ChannelIndexStaticText.AutoSize = true;
            this.m_ChannelIndexStaticText.Location = new System.Drawing.Point(12, 48);
            this.m_ChannelIndexStaticText.Name = "m_ChannelIndexStaticText";
            this.m_ChannelIndexStaticText.Size = new System.Drawing.Size(83, 13);
            this.m_ChannelIndexStaticText.TabIndex = 3;
            this.m_ChannelIndexStaticText.Text = "Controller Index:";
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(12, 90);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(80, 23);
            this.m_OKButton.TabIndex = 4;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(98, 90);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(80, 23);
            this.m_CancelButton.TabIndex = 5;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OfflineConfigurationSettingsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(190, 125);
            this.Controls.Add(this.m_ChannelIndexEditBox);
            this.Controls.Add(this.m_UserIDEditBox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_ChannelIndexStaticText);
            this.Controls.Add(this.m_UserIDStaticText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineConfigurationSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Offline Configuration";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
