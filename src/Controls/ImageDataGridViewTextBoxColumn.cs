using System.Drawing;
using System.Windows.Forms;

namespace torneTec.PlatformObjects.Controls
{
    /// <summary>
    /// Text column whose cells show an image in front of their text.
    /// </summary>
    public class ImageDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
        public ImageDataGridViewTextBoxColumn()
        {
            CellTemplate = new ImageDataGridViewTextBoxCell();
        }

        /// <summary>
        /// The image of cells that have none of their own.
        /// </summary>
        public Image Image { get; set; }
    }

    /// <summary>
    /// Text cell with an image in front of its text.
    /// </summary>
    public class ImageDataGridViewTextBoxCell : DataGridViewTextBoxCell
    {
        private Image m_Image;

        /// <summary>
        /// The cell's image; the column's image while the cell has none of its own.
        /// </summary>
        public Image Image
        {
            get { return m_Image ?? (OwningColumn as ImageDataGridViewTextBoxColumn)?.Image; }
            set { m_Image = value; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            Image image = Image;
            if (image != null)
            {
                // The text moves right by the width of the image.
                cellStyle.Padding = new Padding(image.Width + 2, cellStyle.Padding.Top, cellStyle.Padding.Right, cellStyle.Padding.Bottom);
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (image != null)
            {
                graphics.DrawImage(image, cellBounds.X + 1, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
            }
        }
    }
}
