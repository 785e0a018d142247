/*
 * Draws a circular sixteen-position selector for values 0 to 15, labelled 0 to F clockwise from
 * the top, and lets the user change the value with the mouse or keyboard. Each resize runs
 * CalculateResize, which derives the circle radius, the numeral font and the glyph width that the
 * three drawing methods share as margin and layout values. Clicks, PageUp/PageDown, digit keys and
 * A to F go through the Value setter, which enforces the range and repaints, and then raise
 * ValueChanged. Painting draws the circle, then the numerals, then the antialiased hand on top.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace torneTec.PlatformObjects.Controls
{
    internal class SingleRotarySwitch : UserControl
    {
        Color m_CircleColorEnabled = Color.Crimson;
        Color m_CircleColorDisabled = Color.Gray;
        Color m_HandColorEnabled = Color.DarkGray;
        Color m_HandColorDisabled = Color.DarkGray;
        Color m_NumeralsColorEnabled = SystemColors.InfoText;
        Color m_NumeralsColorDisabled = SystemColors.GrayText;
        int m_Value;
        /// <summary>
        /// Circle radius in pixels, 0.325 times the smaller side; set on every resize, even when
        /// that side is zero.
        /// </summary>
        float m_Radius;
        /// <summary>
        /// Measured width of a "0" in the numeral font; used both as the margin before the circle
        /// and as the extra distance that pushes the numerals outside it.
        /// </summary>
        float m_FontSize;
        /// <summary>
        /// Numeral font, recreated at a tenth of the smaller side on each resize; its family is
        /// carried over from the previous font, or taken from the control's Font the first time.
        /// </summary>
        Font m_TextFont;

        public delegate void OnValueChanged(object sender, EventArgs e);

        /// <summary>
        /// Raised only by the mouse and key handlers after they set Value; assigning Value from
        /// code does not raise it.
        /// </summary>
        public event OnValueChanged ValueChanged;

        public SingleRotarySwitch()
            : base()
        {
            // Double buffering keeps the full repaint triggered by each Invalidate from
            // flickering.
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Computes the layout for the default size so a paint before any resize already has a
            // radius and font.
            CalculateResize();
        }

        /// <summary>
        /// Sets only the enabled-state circle colour; a disabled control is drawn with the gray
        /// disabled colour.
        /// </summary>
        public Color CircleColor
        {
            get { return m_CircleColorEnabled; }
            set
            {
                m_CircleColorEnabled = value;
                Invalidate();
            }
        }

        public int Value
        {
            get { return m_Value; }
            set
            {
                // Accepts 0 to 15 and repaints only on an actual change; anything else throws, so
                // callers stepping the value must wrap it themselves.
                if (0 <= value && 15 >= value)
                {
                    if (m_Value != value)
                    {
                        m_Value = value;
                        Invalidate();
                    }
                }
                else
                {
                    throw (new OverflowException("RotarySwitch value out of range {0, 15}"));
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Keys held with Shift, Ctrl or Alt are ignored, so Shift+A does not select 10.
            if (Enabled && e.Modifiers == Keys.None)
            {
                if (e.KeyCode == Keys.PageUp)
                {
                    // Steps with wraparound: 15 goes to 0 here, and 0 goes to 15 on PageDown.
                    Value = Value < 15 ? Value + 1 : 0;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
                if (e.KeyCode == Keys.PageDown)
                {
                    Value = Value > 0 ? Value - 1 : 15;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
                if (e.KeyCode == Keys.D0 || e.KeyCode == Keys.D1 || e.KeyCode == Keys.D2 ||
                    e.KeyCode == Keys.D3 || e.KeyCode == Keys.D4 || e.KeyCode == Keys.D5 ||
                    e.KeyCode == Keys.D6 || e.KeyCode == Keys.D7 || e.KeyCode == Keys.D8 ||
                    e.KeyCode == Keys.D9)
                {
                    // Keys.D0 through Keys.D9 share the codes of the characters '0' to '9', so D7
                    // yields 7.
                    Value = e.KeyValue - '0';
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
                if (e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.NumPad1 || e.KeyCode == Keys.NumPad2 ||
                    e.KeyCode == Keys.NumPad3 || e.KeyCode == Keys.NumPad4 || e.KeyCode == Keys.NumPad5 ||
                    e.KeyCode == Keys.NumPad6 || e.KeyCode == Keys.NumPad7 || e.KeyCode == Keys.NumPad8 ||
                    e.KeyCode == Keys.NumPad9)
                {
                    Value = e.KeyValue - (int)Keys.NumPad0;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
                if (e.KeyCode == Keys.A || e.KeyCode == Keys.B || e.KeyCode == Keys.C ||
                    e.KeyCode == Keys.D || e.KeyCode == Keys.E || e.KeyCode == Keys.F)
                {
                    // Keys.A equals the code of 'A', so C gives 67 - 65 + 10 = 12.
                    Value = e.KeyValue - 'A' + 10;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (Enabled)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Value = Value < 15 ? Value + 1 : 0;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
                if (e.Button == MouseButtons.Right)
                {
                    Value = Value > 0 ? Value - 1 : 15;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Forwarding means the second click of a double-click, which arrives here rather than
            // in OnMouseClick, also steps the value, so two fast clicks move two positions.
            OnMouseClick(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Repaints so DrawCircle adds the dashed focus ring, which it draws only while
            // Focused; OnLeave repaints to remove it.
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawCircle(e);
            DrawNumerals(e);

            // Only the hand is antialiased; the previous Graphics settings are saved and restored
            // afterwards so the shared Graphics is handed back unchanged.
            SmoothingMode sm = e.Graphics.SmoothingMode;
            CompositingQuality cq = e.Graphics.CompositingQuality;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            DrawHand(e);
            e.Graphics.SmoothingMode = sm;
            e.Graphics.CompositingQuality = cq;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Layout must be recomputed before the repaint because every drawing method reads
            // m_Radius, m_FontSize and m_TextFont.
            CalculateResize();
            Invalidate();
        }

        /// <summary>
        /// Draws the circle and, when focused, the focus ring.
        /// </summary>
        protected virtual void DrawCircle(PaintEventArgs e)
        {
            SolidBrush sb = new SolidBrush(Enabled ? m_CircleColorEnabled : m_CircleColorDisabled);
            // Offsetting by m_FontSize leaves a margin for the numerals, so the circle's centre
            // lies at m_FontSize + m_Radius on both axes, the point DrawNumerals and DrawHand
            // translate to.
            e.Graphics.FillEllipse(sb,
                                    0.0f + m_FontSize,
                                    0.0f + m_FontSize,
                                    m_Radius * 2.0f,
                                    m_Radius * 2.0f);
            if (Focused)
            {
                Pen p = new Pen(Color.DarkGray);
                p.DashStyle = DashStyle.Dash;
                // The focus ring is inset 3 pixels on every side of the filled circle.
                e.Graphics.DrawEllipse(p, m_FontSize + 3,
                                          m_FontSize + 3,
                                          m_Radius * 2.0f - 6,
                                          m_Radius * 2.0f - 6);
            }
            sb.Dispose();
        }

        protected virtual void DrawNumerals(PaintEventArgs e)
        {
            float rotateTransformTotal = m_FontSize + m_Radius;
            // Moves the origin to the circle centre so the positions from GetX and GetY are
            // relative to it.
            e.Graphics.TranslateTransform(rotateTransformTotal,
                                        rotateTransformTotal + 1); // +1.0f might be a small fix for the lower numbers (2 and 3) floating around in X

            StringFormat textSf = new StringFormat();     // StringFormat for the Numbers to draw
            textSf.Alignment = StringAlignment.Center; // Format from center
            textSf.LineAlignment = StringAlignment.Center;
            float degPerNumber = 360.0f / 16;
            for (int i = 0; i < 16; i++)
            {
                SolidBrush sb = new SolidBrush(m_NumeralsColorDisabled);
                if (Enabled && i == m_Value)
                {
                    sb.Color = m_NumeralsColorEnabled;
                }
                // Negating GetX and GetY at i*22.5+90 degrees puts 0 at the top and runs
                // clockwise: i = 4 gives 180 degrees, cos -1 and sin 0, so x is m_Radius +
                // m_FontSize/2 and y is near 0, the right side. {0:X} labels 10 to 15 as A to F.
                e.Graphics.DrawString(String.Format("{0:X}", i), m_TextFont, sb,
                                        -1.0f * GetX(i * degPerNumber + 90.0f),
                                        -1.0f * GetY(i * degPerNumber + 90.0f), textSf);
            }
            textSf.Dispose();
            // TranslateTransform accumulates, so the offset must be cleared here or DrawHand's own
            // translation would land off centre.
            e.Graphics.ResetTransform();
        }

        protected virtual void DrawHand(PaintEventArgs e)
        {
            
            Pen p = new Pen(Enabled ? m_HandColorEnabled : m_HandColorDisabled);
            p.Width = m_Radius / 3.0f;
            // For a 100 by 100 control: radius 32.5 and broadness 30, so the shaft runs from 17.5
            // pixels behind the centre to 2.5 ahead of it, toward the selected numeral.
            float broadness = Math.Min(Width, Height) * 0.3f;
            float rotateTransformTotal = m_FontSize + m_Radius;

            e.Graphics.TranslateTransform(rotateTransformTotal, rotateTransformTotal);

            // Angle in radians clockwise from the top: value 4 gives pi/2, where sin is 1 and -cos
            // is 0, so the hand points right.
            float total = 2 * (float)Math.PI * ((float)m_Value) / 16.0f;
            Point point1 = new Point((int)((m_Radius - broadness) * Math.Sin(total)), (int)(-(m_Radius - broadness) * Math.Cos(total)));
            Point point2 = new Point((int)(-(m_Radius - broadness / 2.0f) * Math.Sin(total)), (int)((m_Radius - broadness / 2.0f) * Math.Cos(total)));
            e.Graphics.DrawLine(p, point1, point2);

            // The arrowhead is built around point1: point4 and point5 lie m_Radius - broadness/2
            // to either side across the shaft, point6 the same distance further out along it. For
            // value 0 in a 100 by 100 control, point1 is (0, -2) after truncation and the head is
            // (17, 0), (0, -17), (-17, 0) from it, so the tip sits 19 pixels above the centre.
            e.Graphics.TranslateTransform(point1.X, point1.Y);
            Point point4 = new Point((int)((m_Radius - broadness / 2.0f) * Math.Cos(-total)), (int)(-(m_Radius - broadness / 2.0f) * Math.Sin(-total)));
            Point point5 = new Point((int)(-(m_Radius - broadness / 2.0f) * Math.Cos(-total)), (int)((m_Radius - broadness / 2.0f) * Math.Sin(-total)));
            Point point6 = new Point((int)((m_Radius - broadness / 2.0f) * Math.Sin(total)), (int)(-(m_Radius - broadness / 2.0f) * Math.Cos(total)));
            e.Graphics.FillPolygon(p.Brush, new Point[] { point4, point6, point5 });
            e.Graphics.ResetTransform();
            p.Dispose();
        }

        /// <summary>
        /// Calculates the Values
        /// </summary>
        private void CalculateResize()
        {
            //during resize, calculate font size
            int theSmallerOne = Math.Min(Width, Height);
            //container for text font
            m_Radius = theSmallerOne * 0.65f / 2.0f;
            // A zero-sized control keeps its previous font and glyph width; only the radius is
            // updated.
            if (theSmallerOne <= 0)
            {
                return;
            }
            FontFamily ff;

            if (m_TextFont != null)
            {
                ff = m_TextFont.FontFamily;
                // The previous font is disposed before its replacement is created.
                m_TextFont.Dispose();
                m_TextFont = new Font(ff.Name, theSmallerOne * 0.1f, FontStyle.Bold);
            }
            else
            {
                m_TextFont = new Font(Font.FontFamily.Name, theSmallerOne * 0.1f, FontStyle.Bold);
            }

            // Reading Handle creates the window handle if it does not exist yet, as when the
            // constructor runs this.
            Graphics g = Graphics.FromHwnd(Handle);
            m_FontSize = g.MeasureString("0", m_TextFont).Width;
            g.Dispose();
        }

        private float GetX(float deg)
        {
            // 0.017453292519943295 is pi/180, converting degrees to radians; the distance m_Radius
            // + m_FontSize/2 centres each numeral half a glyph width outside the circle.
            return (float)((m_Radius + m_FontSize / 2.0f) * Math.Cos(0.017453292519943295 * deg));
        }

        private float GetY(float deg)
        {
            // Subtracting 2% of the radius lowers every numeral slightly once DrawNumerals negates
            // the result.
            return (float)((m_Radius + m_FontSize / 2.0f) * Math.Sin(0.017453292519943295 * deg) - m_Radius * 0.02f);
        }
    }
}
