/*
 * Shows a small fixed-size dialog where the user edits a user identifier, then confirms it with
 * Flash or drops it with Cancel. The constructor sets the captions and the starting identifier.
 * The Flash button is enabled only while the trimmed text differs from that identifier. Flash
 * stores the trimmed text and closes with OK. Cancel closes without touching it, so UserID then
 * still returns the value passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.CAN
{
	/// <summary>
	/// Dialog for selection of a user ID that will be flashed to the selected device
	/// </summary>
	public class DSCANFlashUserIdentifierDialog : Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Releases the designer container only on an explicit dispose, not on the finalizer path,
		/// then lets Form release its own resources.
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
	

		private TextBox m_UserIDEditBox;
		private Label m_UserIDStaticText;
		private Button m_FlashButton;
		private Button m_CancelButton;

		#region Attributes
		/// <summary>
		/// User ID that will be flashed to the device.
		/// </summary>
		private string m_UserID;
		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			this.m_UserIDEditBox = new System.Windows.Forms.TextBox();
			this.m_UserIDStaticText = new System.Windows.Forms.Label();
			this.m_FlashButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_UserIDEditBox
			// 
			this.m_UserIDEditBox.Location = new System.Drawing.Point(12, 25);
			this.m_UserIDEditBox.MaxLength = 123;
			this.m_UserIDEditBox.Name = "m_UserIDEditBox";
			this.m_UserIDEditBox.Size = new System.Drawing.Size(156, 20);
			this.m_UserIDEditBox.TabIndex = 0;
			this.m_UserIDEditBox.TextChanged += new System.EventHandler(this.UserIDEditBox_TextChanged);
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
			// m_FlashButton
			// 
			this.m_FlashButton.Location = new System.Drawing.Point(12, 51);
			this.m_FlashButton.Name = "m_FlashButton";
			this.m_FlashButton.Size = new System.Drawing.Size(75, 23);
			this.m_FlashButton.TabIndex = 4;
			this.m_FlashButton.Text = "Flash";
			this.m_FlashButton.UseVisualStyleBackColor = true;
			this.m_FlashButton.Click += new System.EventHandler(this.FlashButton_Click);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.Location = new System.Drawing.Point(93, 51);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_CancelButton.TabIndex = 5;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			this.m_CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// DSCANFlashUserIdentifierDialog
			// 
			this.AcceptButton = this.m_FlashButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(180, 86);
			this.Controls.Add(this.m_UserIDEditBox);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_FlashButton);
			this.Controls.Add(this.m_UserIDStaticText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DSCANFlashUserIdentifierDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Flash User Identifier";
			this.ResumeLayout(false);
			this.PerformLayout();

		}



		#endregion

        #region Constructor
	    /// <summary>
	    /// Constructs a DSCANFlashUserIdentifier dialog
	    /// </summary>
	    public DSCANFlashUserIdentifierDialog(string DialogCaption, string UserIDEditBoxCaption,
		    string FlashButtonText, string CancelButtonText, string UserID)
		{
			InitializeComponent();
			this.Text = DialogCaption;
			m_UserIDStaticText.Text = UserIDEditBoxCaption;
			m_FlashButton.Text = FlashButtonText;
			m_CancelButton.Text = CancelButtonText;
			m_UserID = UserID;
			m_UserIDEditBox.Text = m_UserID;

			// Deactivate the Flash button if there are no changes to be flashed to the selected device.
			DeActivateFlashButton();
		}
        #endregion

		#region Members
		/// <summary>
		/// Gets the User ID that was entered in this dialog.
		/// </summary>
		public string UserID
		{
			get
            {
                return m_UserID;
            }
		}



		/// <summary>
		/// Enables Flash only when the trimmed edit text differs from the stored identifier; for
		/// example, a stored "A1" with the text " A1 " keeps it disabled.
		/// </summary>
		private void DeActivateFlashButton()
		{
			if (m_UserID == m_UserIDEditBox.Text.Trim())
			{
				m_FlashButton.Enabled = false;
			}
			else
			{
				m_FlashButton.Enabled = true;
			}
		}
		#endregion

		#region Events handling

		private void UserIDEditBox_TextChanged(object sender, System.EventArgs e)
		{
			DeActivateFlashButton();
		}

		private void FlashButton_Click(object sender, System.EventArgs e)
		{
			// Trims before storing, so the value read through UserID matches what
			// DeActivateFlashButton compared against.
			m_UserID = m_UserIDEditBox.Text.Trim();

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
        #endregion
	}
}
