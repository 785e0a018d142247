// Stands in for the host tool's tree-grid control: the tree column, whose cells draw the tree
// lines, the expand glyph, the check box and the image of their node before the text.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace torneTec.Common.Types.DataGridTreeView
{
    public class DataGridTreeViewColumn : DataGridViewTextBoxColumn
    {
        public DataGridTreeViewColumn()
        {
            CellTemplate = new DataGridTreeViewCell();
        }
    }

    internal class DataGridTreeViewCell : DataGridViewTextBoxCell
    {
        /// <summary>Width of one indent level and of the glyph and check box parts.</summary>
        internal const int Indent = 16;

        /// <summary>Left edges, relative to the cell, of the glyph, check box, image and text parts.</summary>
        internal static int[] Layout(DataGridTreeViewNode node)
        {
            DataGridTreeView tree = node.Tree;
            int glyph = node.Level * Indent;
            int check = glyph + Indent;
            int image = check + (tree.ShowsCheckBox(node) ? Indent : 0);
            bool hasImage = tree.ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < tree.ImageList.Images.Count;
            return new int[] { glyph, check, image, image + (hasImage ? tree.ImageList.ImageSize.Width + 2 : 0) };
        }

        /// <summary>The left padding keeps the text, its content bounds and the editor clear of the tree parts.</summary>
        public override DataGridViewCellStyle GetInheritedStyle(DataGridViewCellStyle inheritedCellStyle, int rowIndex, bool includeColors)
        {
            DataGridViewCellStyle style = base.GetInheritedStyle(inheritedCellStyle, rowIndex, includeColors);
            DataGridTreeViewNode node = OwningRow as DataGridTreeViewNode;
            if (node != null && node.Tree != null)
            {
                Padding padding = style.Padding;
                style.Padding = new Padding(padding.Left + Layout(node)[3], padding.Top, padding.Right, padding.Bottom);
            }
            return style;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            DataGridTreeViewNode node = OwningRow as DataGridTreeViewNode;
            DataGridTreeView tree = DataGridView as DataGridTreeView;
            if (node == null || tree == null)
            {
                return;
            }
            int[] x = Layout(node);
            int left = cellBounds.Left;
            int top = cellBounds.Top;
            int bottom = cellBounds.Bottom - 1;
            int middle = top + cellBounds.Height / 2;
            GraphicsState state = graphics.Save();
            graphics.IntersectClip(cellBounds);

            // Lines: the node's own column joins it to its siblings above and below, each ancestor
            // column carries on down while that ancestor has a later sibling.
            using (Pen pen = new Pen(tree.LineColor) { DashStyle = DashStyle.Dot })
            {
                DataGridTreeViewNode pathNode = node;
                for (int level = node.Level; level >= 0; level--, pathNode = pathNode.Parent)
                {
                    int center = left + level * Indent + Indent / 2;
                    int position = pathNode.Siblings.IndexOf(pathNode);
                    bool hasNext = position < pathNode.Siblings.Count - 1;
                    if (pathNode != node)
                    {
                        if (hasNext)
                        {
                            graphics.DrawLine(pen, center, top, center, bottom);
                        }
                        continue;
                    }
                    if (level > 0 || position > 0)
                    {
                        graphics.DrawLine(pen, center, top, center, middle);
                    }
                    if (hasNext)
                    {
                        graphics.DrawLine(pen, center, middle, center, bottom);
                    }
                    graphics.DrawLine(pen, center, middle, left + x[1], middle);
                }
            }

            if (node.HasChildren)
            {
                int center = left + x[0] + Indent / 2;
                Rectangle box = new Rectangle(center - 4, middle - 4, 8, 8);
                graphics.FillRectangle(SystemBrushes.Window, box);
                graphics.DrawRectangle(SystemPens.ControlDark, box);
                graphics.DrawLine(SystemPens.ControlText, center - 2, middle, center + 2, middle);
                if (!node.m_Expanded)
                {
                    graphics.DrawLine(SystemPens.ControlText, center, middle - 2, center, middle + 2);
                }
            }

            if (x[2] > x[1])
            {
                Rectangle box = new Rectangle(left + x[1] + 1, middle - 6, 13, 13);
                if (tree.ShowsMixed(node))
                {
                    ControlPaint.DrawMixedCheckBox(graphics, box, ButtonState.Checked | ButtonState.Flat);
                }
                else
                {
                    ButtonState buttonState = (node.m_Checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat;
                    ControlPaint.DrawCheckBox(graphics, box, tree.Enabled && tree.IsCheckEnabled(node) ? buttonState : buttonState | ButtonState.Inactive);
                }
            }

            if (x[3] > x[2])
            {
                tree.ImageList.Draw(graphics, left + x[2] + 1, middle - tree.ImageList.ImageSize.Height / 2, node.ImageIndex);
            }
            graphics.Restore(state);
        }
    }
}
