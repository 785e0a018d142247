namespace torneTec.PlatformObjects.Controls
{
    partial class RotarySwitch
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_NewValueDescLabel = new System.Windows.Forms.Label();
            this.m_NewValueLabel = new System.Windows.Forms.Label();
            this.m_RotarySwitch3 = new torneTec.PlatformObjects.Controls.SingleRotarySwitch();
            this.m_RotarySwitch2 = new torneTec.PlatformObjects.Controls.SingleRotarySwitch();
            this.m_RotarySwitch1 = new torneTec.PlatformObjects.Controls.SingleRotarySwitch();
            this.m_DisabledCheckBox = new System.Windows.Forms.CheckBox();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.m_NewValueDescLabel.AutoSize = true;
            this.m_NewValueDescLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NewValueDescLabel.Location = new System.Drawing.Point(3, 2);
            this.m_NewValueDescLabel.Name = "label1";
            this.m_NewValueDescLabel.Size = new System.Drawing.Size(71, 13);
            this.m_NewValueDescLabel.TabIndex = 0;
            this.m_NewValueDescLabel.Text = "New value:";
            // 
            // label2
            // 
            this.m_NewValueLabel.AutoSize = true;
            this.m_NewValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NewValueLabel.Location = new System.Drawing.Point(80, 2);
            this.m_NewValueLabel.Name = "label2";
            this.m_NewValueLabel.Size = new System.Drawing.Size(34, 13);
            this.m_NewValueLabel.TabIndex = 0;
            this.m_NewValueLabel.Text = "0x00";
            // 
            // rotarySwitch3
            // 
            this.m_RotarySwitch3.Location = new System.Drawing.Point(126, 24);
            this.m_RotarySwitch3.Name = "rotarySwitch3";
            this.m_RotarySwitch3.Size = new System.Drawing.Size(60, 60);
            this.m_RotarySwitch3.TabIndex = 3;
            this.m_RotarySwitch3.Value = 0;
            this.m_RotarySwitch3.ValueChanged += new torneTec.PlatformObjects.Controls.SingleRotarySwitch.OnValueChanged(this.SingleSwitch_ValueChanged);
            // 
            // rotarySwitch2
            // 
            this.m_RotarySwitch2.Location = new System.Drawing.Point(63, 24);
            this.m_RotarySwitch2.Name = "rotarySwitch2";
            this.m_RotarySwitch2.Size = new System.Drawing.Size(60, 60);
            this.m_RotarySwitch2.TabIndex = 2;
            this.m_RotarySwitch2.Value = 0;
            this.m_RotarySwitch2.ValueChanged += new torneTec.PlatformObjects.Controls.SingleRotarySwitch.OnValueChanged(this.SingleSwitch_ValueChanged);
            // 
            // rotarySwitch1
            // 
            this.m_RotarySwitch1.Location = new System.Drawing.Point(0, 24);
            this.m_RotarySwitch1.Name = "rotarySwitch1";
            this.m_RotarySwitch1.Size = new System.Drawing.Size(60, 60);
            this.m_RotarySwitch1.TabIndex = 1;
            this.m_RotarySwitch1.Value = 0;
            this.m_RotarySwitch1.ValueChanged += new torneTec.PlatformObjects.Controls.SingleRotarySwitch.OnValueChanged(this.SingleSwitch_ValueChanged);
            // 
            // checkBox1
            // 
            this.m_DisabledCheckBox.AutoSize = true;
            this.m_DisabledCheckBox.Location = new System.Drawing.Point(3, 83);
            this.m_DisabledCheckBox.Name = "checkBox1";
            this.m_DisabledCheckBox.Size = new System.Drawing.Size(100, 17);
            this.m_DisabledCheckBox.TabIndex = 4;
            this.m_DisabledCheckBox.Text = "Disabled";
            this.m_DisabledCheckBox.UseVisualStyleBackColor = true;
            this.m_DisabledCheckBox.CheckedChanged += new System.EventHandler(this.DisabledCheckBox_CheckedChanged);
            // 
            // button1
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(130, 98);
            this.m_CloseButton.Name = "button1";
            this.m_CloseButton.Size = new System.Drawing.Size(50, 23);
            this.m_CloseButton.TabIndex = 5;
            this.m_CloseButton.Text = "Close";
            this.m_CloseButton.UseVisualStyleBackColor = true;
            this.m_CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // RotarySwitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_NewValueLabel);
            this.Controls.Add(this.m_NewValueDescLabel);
            this.Controls.Add(this.m_RotarySwitch3);
            this.Controls.Add(this.m_RotarySwitch2);
            this.Controls.Add(this.m_RotarySwitch1);
            this.Controls.Add(this.m_DisabledCheckBox);
            this.Controls.Add(this.m_CloseButton);
            this.Name = "RotarySwitch";

            this.Size = new System.Drawing.Size(184, 123);
            this.MinimumSize = this.Size;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_NewValueLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_NewValueDescLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_RotarySwitch3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_RotarySwitch2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_RotarySwitch1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_DisabledCheckBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);
            this.m_CloseButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.On_KeyDown);            
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private SingleRotarySwitch m_RotarySwitch1;
        private SingleRotarySwitch m_RotarySwitch2;
        private SingleRotarySwitch m_RotarySwitch3;
        private System.Windows.Forms.Label m_NewValueDescLabel;
        private System.Windows.Forms.Label m_NewValueLabel;
        private System.Windows.Forms.CheckBox m_DisabledCheckBox;
        private System.Windows.Forms.Button m_CloseButton;




    }
}
