/*
 * Draws a property-grid LED through the base cell on a shifted, slightly enlarged rectangle, and
 * adds a glyph for two colors. Red gets a deeper red body with a white cross, and green gets a
 * brighter green body with a black check mark.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace torneTec.PlatformObjects.UITypeEditors
{
	/// <summary>A custom property grid cell which represents a led with user defined glyph and color.</summary>
	/// <seealso cref="OwnerDrawCheckedListBoxCell" />
	/// <seealso cref="torneTec.Visualization.PropertyGrid.OwnerDrawLedCell" />
	public class OwnerDrawGlyphLedCell : torneTec.Visualization.PropertyGrid.OwnerDrawLedCell
	{
		/// <summary>
		/// Draws a led.
		/// </summary>
		/// <param name="e">Provides the data for the <see cref="Control.Paint"/> event.</param>
		/// <param name="ledColor">The led color</param>
		public override void DrawLed (PaintEventArgs e, Color ledColor)
		{
			// The rectangle starts 2 pixels left of and 1 pixel above the clip area and is 1 pixel
			// larger each way. xOffset and yOffset repeat that origin, so glyph points such as
			// (5,5) are relative to it.
			Rectangle clipRectangle
				= new Rectangle ( e.ClipRectangle.X - 2
								, e.ClipRectangle.Y - 1
								, e.ClipRectangle.Width + 1
								, e.ClipRectangle.Height + 1
								);

            int xOffset = e.ClipRectangle.X - 2;
            int yOffset = e.ClipRectangle.Y - 1;
            
            // The caller's smoothing mode is saved here and restored at the end, so the shared
            // Graphics object is left as it was found.
            SmoothingMode mode = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Color equality also compares the named-color state, so only Color.Red matches here.
            // An equal red built with FromArgb takes the plain branch.
            if (ledColor == Color.Red)
			{
                base.DrawLed(new PaintEventArgs(e.Graphics, clipRectangle), Color.FromArgb(208,0,0));

				// The shared system pens cannot be modified, so a clone is made to set the width
				// and is disposed after drawing.
				Pen pen = (Pen)Pens.White.Clone ();
				pen.Width = 2.0f;
				
                e.Graphics.DrawLine(pen, 5 + xOffset, 5 + yOffset, 10 + xOffset, 10 + yOffset);
                e.Graphics.DrawLine(pen, 10 + xOffset, 5 + yOffset, 5 + xOffset, 10 + yOffset);

                pen.Dispose();
			}
			else if (ledColor == Color.Green)
			{
                base.DrawLed(new PaintEventArgs(e.Graphics, clipRectangle), Color.FromArgb(0, 240, 0));

				Pen pen = (Pen)Pens.Black.Clone ();
				pen.Width = 2.0f;

                e.Graphics.DrawLine(pen, 4 + xOffset, 7 + yOffset, 7 + xOffset, 10 + yOffset);
                e.Graphics.DrawLine(pen, 7 + xOffset, 10 + yOffset, 10 + xOffset, 4 + yOffset);

                pen.Dispose();
			}
			else
			{
                base.DrawLed(new PaintEventArgs(e.Graphics, clipRectangle), ledColor);
			}

            e.Graphics.SmoothingMode = mode;
		}
	}
}
