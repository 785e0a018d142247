/*
 * Draws one switch as a gray box with a sunken frame and a red lever in the top half when on or
 * the bottom half when off. A click flips the state, raises SwitchChanged and repaints. Setting On
 * from code only stores the state, so it raises no event and the caller must repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace torneTec.PlatformObjects.Controls
{
   internal class SingleDipSwitch : System.Windows.Forms.UserControl
   {
      bool m_On;
      public delegate void OnSwitchChanged(object sender, EventArgs e);
      OnSwitchChanged onSwitchChanged;

      public SingleDipSwitch()
      {
         m_On = false;
      }

      /// <summary>
      /// Property to access the switch on/off state.
      /// Access this property will not invoke the SwitchChanged event handler.
      /// </summary>
      public bool On
      {
         get
         {
            return m_On;
         }
         set
         {
            m_On = value;
         }
      }

      /// <summary>
      /// DipSwitch click handler.
      /// </summary>
      protected override void OnClick(EventArgs e)
      {
         // Click subscribers run here, before the state flips.
         base.OnClick(e);
         // negate the On state
         this.On = !this.On;
         // invoke the SwitchChanged event handler
         if (onSwitchChanged != null)
            onSwitchChanged(this, EventArgs.Empty);
         // repaint this control
         this.Invalidate();
      }

      /// <summary>
      /// DipSwitch paint handler.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);

         // Black top and left edges with white bottom and right edges, inset 2 pixels, give the
         // frame a sunken look.
         e.Graphics.DrawLine(Pens.Black, new Point(2, 2), new Point(2, this.Height - 3));
         e.Graphics.DrawLine(Pens.Black, new Point(2, 2), new Point(this.Width - 3, 2));
         e.Graphics.DrawLine(Pens.White, new Point(3, this.Height - 3), new Point(this.Width - 3, this.Height - 3));
         e.Graphics.DrawLine(Pens.White, new Point(this.Width - 3, 3), new Point(this.Width - 3, this.Height - 3));

         if (m_On) // if the dipswitch is on, draw dipswitch on
         {
            // At the 17x29 size set by DipSwitch, this is Rectangle(4, 3, 10, 12), covering rows 3
            // to 14; the off branch starts at row 14 (29 / 2) with the same height.
            e.Graphics.FillRectangle(Brushes.Red, new Rectangle(4, 3, this.Width - 7, (this.Height - 4) / 2));

            // White top-left and black bottom-right edges make the lever look raised.
            e.Graphics.DrawLine(Pens.White, new Point(3, 3), new Point(3, this.Height / 2));
            e.Graphics.DrawLine(Pens.White, new Point(3, 3), new Point(this.Width - 3, 3));
            e.Graphics.DrawLine(Pens.Black, new Point(3, this.Height / 2 + 1), new Point(this.Width - 4, this.Height / 2 + 1));
            e.Graphics.DrawLine(Pens.Black, new Point(this.Width - 4, 3), new Point(this.Width - 4, this.Height / 2 + 1));
         }
         else // if the dipswitch is off, draw dipswitch off
         {
            e.Graphics.FillRectangle(Brushes.Red, new Rectangle(4, this.Height / 2, this.Width - 7, (this.Height - 4) / 2));

            e.Graphics.DrawLine(Pens.White, new Point(3, this.Height / 2), new Point(3, this.Height - 4));
            e.Graphics.DrawLine(Pens.White, new Point(3, this.Height / 2), new Point(this.Width - 4, this.Height / 2));
            e.Graphics.DrawLine(Pens.Black, new Point(3, this.Height - 3), new Point(this.Width - 3, this.Height - 3));
            e.Graphics.DrawLine(Pens.Black, new Point(this.Width - 4, this.Height - 3), new Point(this.Width - 4, this.Height / 2 + 1));

         }

      }

      protected override void OnPaintBackground(PaintEventArgs e)
      {
         base.OnPaintBackground(e);
         // Leaves a 1-pixel border in the control's BackColor, which DipSwitch sets to black.
         e.Graphics.FillRectangle(Brushes.Gray, new Rectangle(1, 1, this.Width - 2, this.Height - 2));
      }

      public event OnSwitchChanged SwitchChanged
      {
         add { onSwitchChanged += value; }
         remove { onSwitchChanged -= value; }
      }

   }
}
