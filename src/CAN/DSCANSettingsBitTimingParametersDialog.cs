/*
 * Shows a bit-timing settings control above Cancel and OK buttons in a resizable dialog. The
 * constructor keeps the settings and applies localized captions, OnLoad hands them to the control,
 * and after the dialog closes the caller reads the edits with GetUserSelection. Help requests that
 * carry no help id are given a fixed one before going to the base form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.CAN.Resources;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// Dialog for displaying and editing of CAN settings' bit timing parameters.
    /// </summary>
    public class DSCANSettingsBitTimingParametersDialog : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canSettings">CAN settings</param>
        public DSCANSettingsBitTimingParametersDialog(PmCANSettings canSettings)
        {
            InitializeComponent();

            // The control is filled from canSettings in OnLoad. The dialog passes edits back only
            // through GetUserSelection.
            this.canSettings = canSettings;
            
            // initialize language-dependent strings
            Text = CanResources.CANSettingsBitTimingParametersDialog_Caption;
            // This runs after InitializeComponent, which sets fixed texts such as "OK" and
            // "Cancel"; assigning the captions earlier would let those texts overwrite them.
            m_OKButton.Text = CanResources.CANSettingsBitTimingParametersDialog_OK;
            cancelButton.Text = CanResources.CANSettingsBitTimingParametersDialog_Cancel;
        }

        /// <summary>
        /// Fills the control once its tables are created: creating a table makes its first row the
        /// current one, which would replace the row of the settings.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_SettingsControl.InitData(canSettings);
        }

        /// <summary>
        /// Event handler for clicking the OK button.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so that a ShowDialog caller receives OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Event handler for clicking the Cancel button.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Returns the edited CAN settings.
        /// </summary>
        public void GetUserSelection(ref PmCANSettings canSettings)
        {
            // The control writes into the caller's variable, which is passed by ref, so it may be
            // replaced rather than only changed.
            m_SettingsControl.GetUserSelection(ref canSettings);
        }

        /// <summary>
        /// Event handler for help requests.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            HelpEventArgs args;

            // A plain request keeps its mouse position but gets the fixed id 11172; a request that
            // already is a HelpIdEventArgs is passed on unchanged.
            if (!(hevent is HelpIdEventArgs))
            {
                args = new HelpIdEventArgs(hevent.MousePos, 11172);
            }
            else
            {
                args = hevent;
            }

            // The incoming event is marked handled even when a new args object goes to the base
            // method.
            hevent.Handled = true;

            base.OnHelpRequested(args);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so this field stays null unless it is
            // set elsewhere.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_OKButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SettingsControl = new torneTec.PlatformObjects.CAN.DSCANSettingsBitTimingParametersControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_OKButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_OKButton.Location = new System.Drawing.Point(644, 3);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(75, 28);
            this.m_OKButton.TabIndex = 3;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(563, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 28);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_SettingsControl, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(728, 689);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.m_OKButton, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.cancelButton, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 652);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(722, 34);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // m_SettingsControl
            // 
            this.m_SettingsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_SettingsControl.AutoSize = true;
            this.m_SettingsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_SettingsControl.BackColor = System.Drawing.SystemColors.Control;
            this.m_SettingsControl.Location = new System.Drawing.Point(3, 3);
            this.m_SettingsControl.MinimumSize = new System.Drawing.Size(612, 633);
            this.m_SettingsControl.Name = "m_SettingsControl";
            this.m_SettingsControl.Size = new System.Drawing.Size(722, 643);
            this.m_SettingsControl.TabIndex = 2;
            // 
            // DSCANSettingsBitTimingParametersDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(728, 689);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(550, 550);
            this.Name = "DSCANSettingsBitTimingParametersDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BTR";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;
        private Button m_OKButton;
        private Button cancelButton;
        private DSCANSettingsBitTimingParametersControl m_SettingsControl;
        /// <summary>
        /// Set in the constructor and read once in OnLoad to fill the control.
        /// </summary>
        private PmCANSettings canSettings;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

    }
}
