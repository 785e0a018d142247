using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// DataGridView that paints placeholder rows and grid lines in the empty area below the real
    /// rows.
    /// </summary>
    public class EmptyRowFilledDataGridView : DataGridView
    {
		public EmptyRowFilledDataGridView()
		{
			// Use double buffering to improve rendering
			this.DoubleBuffered = true;
			// Redraw the background when the control is resized
			this.ResizeRedraw = true;
		}

        // override the PaintBackground function to paint the empty rows
        protected override void PaintBackground(Graphics graphics,
            Rectangle clipBounds, Rectangle gridBounds)
        {
            // The pen is disposed at the end of PaintBackground and is shared by every line drawn
            // here.
            Pen gridLinePen = new Pen(this.GridColor, 1);
            
            // Dummy Brush for painting of the empty area of the grid
            Brush backgroundBrush = new SolidBrush(this.DefaultCellStyle.BackColor);

            // Fill the whole grid with the empty "dummy brush"
            graphics.FillRectangle(backgroundBrush, gridBounds);

            backgroundBrush.Dispose();

            // Draw surrounding rectangle
            graphics.DrawRectangle(gridLinePen, gridBounds);

            // Painting of the last line at the bottom of the column headers
            int heightOfLastHeaderLine = (this.ColumnHeadersVisible)
                ? this.ColumnHeadersHeight : 0;

            // determine the height of all the rows (except it is less than the current height)
            foreach (DataGridViewRow row in this.Rows)
            {
                // Only displayed rows count, so after scrolling the sum gives the on-screen bottom
                // of the data rather than the total height of all rows.
                if (row.Displayed)
                {
                    heightOfLastHeaderLine += row.Height;
                }
            }
            
            // now heightOfLastHeaderLine specifies the current y pos for the bottom of the header line

            // check if the row headers are visible
            int startOfRowHeaderLine = (this.RowHeadersVisible)
                ? this.RowHeadersWidth : 1;

            // Vertical line at the right edge of the row headers. When headers are hidden it sits
            // at x = 1.
            graphics.DrawLine(gridLinePen, new Point(startOfRowHeaderLine, 0),
                new Point(startOfRowHeaderLine, gridBounds.Height));

            // determine the width of all the cols (except it is less than the current width)
            // and draw the vertical lines
            foreach (DataGridViewColumn column in this.Columns)
            {
                // Increment x im width of the column
                startOfRowHeaderLine += column.Width;

                if (column.Displayed)
                {
                    // Column x is accumulated over all columns, hidden-by-scroll ones included,
                    // then shifted by the scroll offset. For example, widths 100 and 80 with a 30
                    // px offset put the second line at headers + 150.
                    graphics.DrawLine(gridLinePen, new Point(startOfRowHeaderLine - this.HorizontalScrollingOffset, heightOfLastHeaderLine),
                        new Point(startOfRowHeaderLine - this.HorizontalScrollingOffset, gridBounds.Height));
                }
            }

            // paint the empty rows now
            int currentYPos = heightOfLastHeaderLine;

            // determine the startX first
            int startX = (this.RowHeadersVisible) ? this.RowHeadersWidth : 0;

            // calculate how many rows have to paint
            int numberOfRows = (gridBounds.Height - currentYPos)/this.RowTemplate.Height;

            // check if we are able to use the visual styles, then paint the row headers
            // as theme specified (paint the buttons and the separation lines)

            Bitmap renderedRowHeader = null;

            // We hack here a little bit as the normal rendering
            // isn't possible due to the double buffering. Normally the surface to
            // paint to is the cell itself, but because of double buffering painting is done
            // on an invisible bitmap. Do not forget to transform the result
            // horizontaly later - normally the paintSurf does this automatically.
            if (VisualStyleRenderer.IsSupported && this.EnableHeadersVisualStyles)
            {
                // Width and height are deliberately swapped: the header is rendered horizontally,
                // then rotated into row-header shape below.
                renderedRowHeader = new Bitmap(this.RowTemplate.Height, this.RowHeadersWidth - 1);

                Graphics paintSurf = Graphics.FromImage(renderedRowHeader);

                // Header item style, so the placeholder row headers match the themed real headers.
                VisualStyleRenderer vsr = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);

                // Paint the background
                vsr.DrawBackground(paintSurf, new Rectangle(0, 0, renderedRowHeader.Width,
                    renderedRowHeader.Height));

                // flip the image because we rendered it horizontal (instead of vertical)
                renderedRowHeader.RotateFlip(RotateFlipType.Rotate90FlipX);

                paintSurf.Dispose();
            }

            // Dummy Brush for painting of the empty row header area
            Brush rowHeaderBrush = new SolidBrush(this.RowHeadersDefaultCellStyle.BackColor);

            // now draw the grid for the empty area
            if (numberOfRows > -1 && this.RowHeadersVisible)
            {
                // The first placeholder row sits directly under the last displayed row. It is
                // drawn separately so its header appears even when numberOfRows is 0.
                Rectangle bounds = new Rectangle(1, currentYPos, this.RowHeadersWidth - 1,
                    this.RowTemplate.Height);

                if (renderedRowHeader != null)
                {
                    graphics.DrawImageUnscaled(renderedRowHeader, bounds);
                }
                else
                {
                    graphics.FillRectangle(rowHeaderBrush, bounds);

                    graphics.DrawLine(gridLinePen, new Point(4, currentYPos), new Point(this.RowHeadersWidth - 2, currentYPos));
                    graphics.DrawLine(Pens.White, new Point(4, currentYPos + 1), new Point(this.RowHeadersWidth - 2, currentYPos + 1));
                }
            }

            // After the first row, the loop draws numberOfRows + 1 further rows, so the last one
            // may extend past gridBounds and is clipped.
            currentYPos += this.RowTemplate.Height;

            // Example: a 200 px gap with a row height of 22 gives numberOfRows = 9, so 10 more
            // rows are drawn here.
            for (int i = 0; i <= numberOfRows; i++)
            {
                // Paint row header
                if (this.RowHeadersVisible)
                {
                    Rectangle bounds = new Rectangle(1, currentYPos, this.RowHeadersWidth - 1,
                        this.RowTemplate.Height);

                    if (renderedRowHeader != null)
                    {
                        graphics.DrawImageUnscaled(renderedRowHeader, bounds);
                    }
                    else
                    {
                        graphics.FillRectangle(rowHeaderBrush, bounds);

                        graphics.DrawLine(gridLinePen, new Point(4, currentYPos), new Point(this.RowHeadersWidth - 2, currentYPos));
                        graphics.DrawLine(Pens.White, new Point(4, currentYPos + 1), new Point(this.RowHeadersWidth - 2, currentYPos + 1));
                    }
                }

                graphics.DrawLine(gridLinePen, new Point(startX, currentYPos),
                    new Point(gridBounds.Width, currentYPos));

                currentYPos += this.RowTemplate.Height;
            }

            // Draw the last line for the row header
            graphics.DrawLine(gridLinePen, new Point(1, 0),
                new Point(1, this.ClientRectangle.Height));
            // A white line next to the dark one gives the raised left border used by the unthemed
            // headers.
            graphics.DrawLine(Pens.White, new Point(2, 0),
                new Point(2, this.ClientRectangle.Height));

            if (renderedRowHeader != null)
            {
                renderedRowHeader.Dispose();
            }
            gridLinePen.Dispose();
            rowHeaderBrush.Dispose();
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // Horizontal scrolling moves the custom vertical lines, so the whole client area
                // must be repainted and not just the scrolled strip.
                Rectangle invalidRect = this.ClientRectangle;
                // Perform a complete invalidation
                this.Invalidate(invalidRect, false);
            }

            base.OnScroll(e);
        }
    }
}
