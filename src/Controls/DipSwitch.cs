/*
 * Shows eight clickable switches and packs their on/off states into one integer, where switch i
 * sets bit m_Shiftmask[i]. The Value getter sums those bits, and the setter unpacks a number back
 * into the switches, raises ValueChanged and refreshes the hex label. A click on one switch
 * reaches SingleSwitch_Changed, which raises the same event and refreshes the same label. The
 * constructor must run InitializeComponent before it builds m_Switches, because the array copies
 * the switch fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torneTec.PlatformObjects.Controls
{
  public class DipSwitch : UserControl
  {
     /// <summary>
     /// Bit position for each switch, by the same index as m_Switches: switch 1 is bit 15 and
     /// switch 8 is bit 4, so bits 0 to 3 and 10 to 13 are never set.
     /// </summary>
     int[] m_Shiftmask;
     SingleDipSwitch[] m_Switches;
     #region DipSwitch elements
     private Label m_DipLabel1;
     private Label m_DipLabel2;
     private Label m_DipLabel3;
     private Label m_DipLabel4;
     private Label m_DipLabel5;
     private Label m_DipLabel6;
     private Label m_DipLabel7;
     private Label m_DipLabel8;
     private Label m_OffLabel;
     private Label m_NewValueDescLabel;
     private Label m_NewValueLabel;

     private  SingleDipSwitch m_Switch8;
     private  SingleDipSwitch m_Switch7;
     private  SingleDipSwitch m_Switch1;
     private  SingleDipSwitch m_Switch6;
     private  SingleDipSwitch m_Switch2;
     private  SingleDipSwitch m_Switch5;
     private  SingleDipSwitch m_Switch3;
     private  SingleDipSwitch m_Switch4;

     #endregion DipSwitch elements

     public DipSwitch()
     {
        InitializeComponent();

        // hard coded configurability
        m_Shiftmask = new int[8] {15, 14, 9, 8, 7, 6, 5, 4};
        // Before InitializeComponent these fields are null, so this array would hold nulls.
        m_Switches = new SingleDipSwitch[8] {m_Switch1, m_Switch2, m_Switch3, m_Switch4, m_Switch5, m_Switch6, m_Switch7, m_Switch8};
     }

     /// <summary>
     /// Property to get/set the DipSwitch value.
     /// </summary>
     public int Value
     {
        get
        {
           int result = 0;
           for (int i = 0; i < 8; i++)
           {
              if (m_Switches[i].On)
              {
                 // Positions are distinct, so adding works as OR; for example, switches 1 and 3 on
                 // give 0x8000 + 0x200 = 0x8200.
                 result += (1 << m_Shiftmask[i]);
              }
           }
           return result;
        }
        set
        {
           // GetMaximum is 0xC3F0, so a number in range can still hold bits outside the mask, such
           // as 0x1; those bits are dropped and Value reads back without them.
           if (value >= 0 && value <= this.GetMaximum())
           {
              // An unchanged value does nothing, so no event fires.
              if (value != Value)
              {
                 for (int i = 0; i < 8; i++)
                 {
                    if ((value & (1 << m_Shiftmask[i])) > 0)
                    {
                       m_Switches[i].On = true;
                    }
                    else
                    {
                       m_Switches[i].On = false;
                    }
                 }
                 // Setting On does not raise SwitchChanged, so this is the only event for the
                 // whole set, and it fires after every switch holds its new state.
                 if(onValueChanged != null)
                    onValueChanged(this, EventArgs.Empty);

                 m_NewValueLabel.Text = String.Format("0x{0:X}", this.Value);
                 // Invalidate(true) repaints the child switches, because the On setter does not
                 // repaint them.
                 this.Invalidate(true);
              }              
           }
           else
           {
              // Negative numbers also land here.
              throw new OverflowException("DipSwitch value out of range {0, " + GetMaximum() + "}");
           }
        }
     }

     /// <summary>
     /// Returns a hex representaion of the DipSwitch value.
     /// </summary>
     public String HexRepresentation
     {
        get
        {
           return String.Format("0x{0:X}", this.Value);
        }
     }



     /// <summary>
     /// Property to access the shift mask.
     /// </summary>
     public int[] ShiftMask
     {
        get
        {
           return m_Shiftmask;
        }
     }


     /// <summary>
     /// Sum of every mask bit: 0xC000 + 0x300 + 0xF0 = 0xC3F0 (50160).
     /// </summary>
     private int GetMaximum()
     {
        int result = 0;
        for (int i = 0; i < 8; i++)
        {
           result += (1 << m_Shiftmask[i]);
        }
        return result;
     }

     /// <summary>
     /// Runs after a clicked switch has toggled itself and asked to repaint, so Value here already
     /// holds the new state.
     /// </summary>
     private void SingleSwitch_Changed(object sender, EventArgs e)
     {
        if (onValueChanged != null)
           onValueChanged(this, EventArgs.Empty);

        m_NewValueLabel.Text = String.Format("0x{0:X}", this.Value);
     }

     public delegate void OnValueChanged(object sender, EventArgs e);
     /// <summary>
     /// Backing delegate for ValueChanged, null while there are no subscribers.
     /// </summary>
     OnValueChanged onValueChanged;
     public event OnValueChanged ValueChanged
     {
        add { onValueChanged += value; }
        remove { onValueChanged -= value; }
     }


     #region Component Designer generated code
     /// <summary> 
     /// Required designer variable.
     /// </summary>
     private System.ComponentModel.IContainer components = null;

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

     #region Component Designer generated code

     /// <summary> 
     /// Required method for Designer support - do not modify 
     /// the contents of this method with the code editor.
     /// </summary>
     private void InitializeComponent()
     {
      this.m_DipLabel1 = new System.Windows.Forms.Label();
      this.m_DipLabel2 = new System.Windows.Forms.Label();
      this.m_DipLabel3 = new System.Windows.Forms.Label();
      this.m_DipLabel4 = new System.Windows.Forms.Label();
      this.m_DipLabel5 = new System.Windows.Forms.Label();
      this.m_DipLabel6 = new System.Windows.Forms.Label();
      this.m_DipLabel7 = new System.Windows.Forms.Label();
      this.m_DipLabel8 = new System.Windows.Forms.Label();
      this.m_OffLabel = new System.Windows.Forms.Label();
      this.m_NewValueDescLabel = new System.Windows.Forms.Label();
      this.m_NewValueLabel = new System.Windows.Forms.Label();
      this.m_Switch8 = new SingleDipSwitch();
      this.m_Switch7 = new SingleDipSwitch();
      this.m_Switch1 = new SingleDipSwitch();
      this.m_Switch6 = new SingleDipSwitch();
      this.m_Switch2 = new SingleDipSwitch();
      this.m_Switch5 = new SingleDipSwitch();
      this.m_Switch3 = new SingleDipSwitch();
      this.m_Switch4 = new SingleDipSwitch();
      this.SuspendLayout();
      // 
      // m_DipLabel1
      // 
      this.m_DipLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel1.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel1.Location = new System.Drawing.Point(28, 22);
      this.m_DipLabel1.Name = "label1";
      this.m_DipLabel1.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel1.TabIndex = 19;
      this.m_DipLabel1.Text = "1";
      this.m_DipLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel2
      // 
      this.m_DipLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel2.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel2.Location = new System.Drawing.Point(45, 22);
      this.m_DipLabel2.Name = "label2";
      this.m_DipLabel2.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel2.TabIndex = 20;
      this.m_DipLabel2.Text = "2";
      this.m_DipLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel3
      // 
      this.m_DipLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel3.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel3.Location = new System.Drawing.Point(62, 22);
      this.m_DipLabel3.Name = "label3";
      this.m_DipLabel3.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel3.TabIndex = 21;
      this.m_DipLabel3.Text = "3";
      this.m_DipLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel4
      // 
      this.m_DipLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel4.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel4.Location = new System.Drawing.Point(79, 22);
      this.m_DipLabel4.Name = "label4";
      this.m_DipLabel4.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel4.TabIndex = 22;
      this.m_DipLabel4.Text = "4";
      this.m_DipLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel5
      // 
      this.m_DipLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel5.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel5.Location = new System.Drawing.Point(96, 22);
      this.m_DipLabel5.Name = "label5";
      this.m_DipLabel5.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel5.TabIndex = 23;
      this.m_DipLabel5.Text = "5";
      this.m_DipLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel6
      // 
      this.m_DipLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel6.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel6.Location = new System.Drawing.Point(113, 22);
      this.m_DipLabel6.Name = "label6";
      this.m_DipLabel6.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel6.TabIndex = 24;
      this.m_DipLabel6.Text = "6";
      this.m_DipLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel7
      // 
      this.m_DipLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel7.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel7.Location = new System.Drawing.Point(130, 22);
      this.m_DipLabel7.Name = "label7";
      this.m_DipLabel7.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel7.TabIndex = 25;
      this.m_DipLabel7.Text = "7";
      this.m_DipLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_DipLabel8
      // 
      this.m_DipLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DipLabel8.ForeColor = System.Drawing.Color.White;
      this.m_DipLabel8.Location = new System.Drawing.Point(147, 22);
      this.m_DipLabel8.Name = "label8";
      this.m_DipLabel8.Size = new System.Drawing.Size(17, 13);
      this.m_DipLabel8.TabIndex = 26;
      this.m_DipLabel8.Text = "8";
      this.m_DipLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_OffLabel
      // 
      this.m_OffLabel.AutoSize = true;
      this.m_OffLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_OffLabel.ForeColor = System.Drawing.Color.White;
      this.m_OffLabel.Location = new System.Drawing.Point(3, 54);
      this.m_OffLabel.Name = "label9";
      this.m_OffLabel.Size = new System.Drawing.Size(22, 13);
      this.m_OffLabel.TabIndex = 27;
      this.m_OffLabel.Text = "off";
      // 
      // m_NewValueDescLabel
      // 
      this.m_NewValueDescLabel.AutoSize = true;
      this.m_NewValueDescLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_NewValueDescLabel.ForeColor = System.Drawing.Color.White;
      this.m_NewValueDescLabel.Location = new System.Drawing.Point(3, 4);
      this.m_NewValueDescLabel.Name = "label10";
      this.m_NewValueDescLabel.Size = new System.Drawing.Size(71, 13);
      this.m_NewValueDescLabel.TabIndex = 28;
      this.m_NewValueDescLabel.Text = "New value:";
      // 
      // m_NewValueLabel
      // 
      this.m_NewValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_NewValueLabel.ForeColor = System.Drawing.Color.White;
      this.m_NewValueLabel.Location = new System.Drawing.Point(80, 4);
      this.m_NewValueLabel.Name = "label11";
      this.m_NewValueLabel.Size = new System.Drawing.Size(95, 13);
      this.m_NewValueLabel.TabIndex = 29;
      this.m_NewValueLabel.Text = "0x00";
      // 
      // m_Switch8
      // 
      this.m_Switch8.BackColor = System.Drawing.Color.Black;
      this.m_Switch8.Location = new System.Drawing.Point(147, 38);
      this.m_Switch8.Name = "m_Switch8";
      this.m_Switch8.On = false;
      this.m_Switch8.Size = new System.Drawing.Size(17, 29);
      this.m_Switch8.TabIndex = 18;
      this.m_Switch8.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch7
      // 
      this.m_Switch7.BackColor = System.Drawing.Color.Black;
      this.m_Switch7.Location = new System.Drawing.Point(130, 38);
      this.m_Switch7.Name = "m_Switch7";
      this.m_Switch7.On = false;
      this.m_Switch7.Size = new System.Drawing.Size(17, 29);
      this.m_Switch7.TabIndex = 17;
      this.m_Switch7.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch1
      // 
      this.m_Switch1.BackColor = System.Drawing.Color.Black;
      this.m_Switch1.Location = new System.Drawing.Point(28, 38);
      this.m_Switch1.Name = "m_Switch1";
      this.m_Switch1.On = false;
      this.m_Switch1.Size = new System.Drawing.Size(17, 29);
      this.m_Switch1.TabIndex = 11;
      this.m_Switch1.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch6
      // 
      this.m_Switch6.BackColor = System.Drawing.Color.Black;
      this.m_Switch6.Location = new System.Drawing.Point(113, 38);
      this.m_Switch6.Name = "m_Switch6";
      this.m_Switch6.On = false;
      this.m_Switch6.Size = new System.Drawing.Size(17, 29);
      this.m_Switch6.TabIndex = 16;
      this.m_Switch6.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch2
      // 
      this.m_Switch2.BackColor = System.Drawing.Color.Black;
      this.m_Switch2.Location = new System.Drawing.Point(45, 38);
      this.m_Switch2.Name = "m_Switch2";
      this.m_Switch2.On = false;
      this.m_Switch2.Size = new System.Drawing.Size(17, 29);
      this.m_Switch2.TabIndex = 12;
      this.m_Switch2.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch5
      // 
      this.m_Switch5.BackColor = System.Drawing.Color.Black;
      this.m_Switch5.Location = new System.Drawing.Point(96, 38);
      this.m_Switch5.Name = "m_Switch5";
      this.m_Switch5.On = false;
      this.m_Switch5.Size = new System.Drawing.Size(17, 29);
      this.m_Switch5.TabIndex = 15;
      this.m_Switch5.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch3
      // 
      this.m_Switch3.BackColor = System.Drawing.Color.Black;
      this.m_Switch3.Location = new System.Drawing.Point(62, 38);
      this.m_Switch3.Name = "m_Switch3";
      this.m_Switch3.On = false;
      this.m_Switch3.Size = new System.Drawing.Size(17, 29);
      this.m_Switch3.TabIndex = 13;
      this.m_Switch3.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // m_Switch4
      // 
      this.m_Switch4.BackColor = System.Drawing.Color.Black;
      this.m_Switch4.Location = new System.Drawing.Point(79, 38);
      this.m_Switch4.Name = "m_Switch4";
      this.m_Switch4.On = false;
      this.m_Switch4.Size = new System.Drawing.Size(17, 29);
      this.m_Switch4.TabIndex = 14;
      this.m_Switch4.SwitchChanged += new SingleDipSwitch.OnSwitchChanged(this.SingleSwitch_Changed);
      // 
      // DipSwitch
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.m_NewValueLabel);
      this.Controls.Add(this.m_NewValueDescLabel);
      this.Controls.Add(this.m_OffLabel);
      this.Controls.Add(this.m_DipLabel8);
      this.Controls.Add(this.m_DipLabel7);
      this.Controls.Add(this.m_DipLabel6);
      this.Controls.Add(this.m_DipLabel5);
      this.Controls.Add(this.m_DipLabel4);
      this.Controls.Add(this.m_DipLabel3);
      this.Controls.Add(this.m_DipLabel2);
      this.Controls.Add(this.m_DipLabel1);
      this.Controls.Add(this.m_Switch8);
      this.Controls.Add(this.m_Switch7);
      this.Controls.Add(this.m_Switch1);
      this.Controls.Add(this.m_Switch6);
      this.Controls.Add(this.m_Switch2);
      this.Controls.Add(this.m_Switch5);
      this.Controls.Add(this.m_Switch3);
      this.Controls.Add(this.m_Switch4);
      this.MinimumSize = new System.Drawing.Size(175, 75);
      this.Name = "DipSwitch";
      this.Size = new System.Drawing.Size(175, 75);
      this.ResumeLayout(false);
      this.PerformLayout();

     }
     #endregion

     #endregion Component Designer generated code
  }

}
