/*
 * Prints a table that can run over several pages. Each Print call draws the header and then as
 * many rows as fit above MaxY, records where it stopped in resumeIndex, and returns false until
 * the last row is drawn. The inherited complete flag carries that state between calls. Once
 * complete is true, later calls draw nothing and return an empty rectangle at the start point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace BrireRen.Utilities.Printing {
    public class SolvePrintTableBlock : SolvePrintBlock {
        private List<SolvePrintColumn> columns = new List<SolvePrintColumn>();
        private List<SolvePrintRow> rows = new List<SolvePrintRow>();

        private float fixedColumnWidth = 0;
        private int fixedColumnCount = 0;
        /// <summary>
        /// The page-break limit, in the units Print draws in, compared against each row's top.
        /// </summary>
        private float maxY = 180;

        /// <summary>
        /// The first row the next Print call draws. It only moves forward.
        /// </summary>
        private int resumeIndex = 0;

        public float MaxY {
            get {
                return maxY;
            }
            set {
                maxY = value;
            }
        }

        public List<SolvePrintColumn> Columns {
            get {
                return columns;
            }
        }

        public List<SolvePrintRow> Rows {
            get {
                return rows;
            }
        }

        /// <summary>
        /// Sums the widths of columns that already have one, and columns with zero width share the
        /// rest in Print.
        /// </summary>
        private void CalculateColumnWidths(float tableWidth) {
            fixedColumnCount = 0;
            fixedColumnWidth = 0;
            foreach (SolvePrintColumn column in columns) {
                if (column.Width != 0) {
                    fixedColumnWidth += column.Width;
                    fixedColumnCount++;
                }
            }
        }

        internal override bool Print(Graphics g, System.Drawing.Rectangle rectangle) {
            CalculateColumnWidths(rectangle.Width);
            Font font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            float x = rectangle.Left + Indent.X;
            float y = rectangle.Top + Indent.Y;
            // For example, width 600 and four columns with one fixed at 120 give (600 − 120) / 3 =
            // 160 each. Auto columns keep that width afterwards, so later pages treat them as
            // fixed and reuse the first page's widths. On those pages this float division by zero
            // gives Infinity without throwing, and the result goes unused.
            float columnWidth = (rectangle.Width - fixedColumnWidth) / (columns.Count - fixedColumnCount);
            if (complete) {
                rect = new Rectangle((int)x, (int)y, 0, 0);
                font.Dispose();
                return true;
            }
            // Starts below the block it flows after instead of at the top of the rectangle.
            if (FlowAfter != null) {
                y = FlowAfter.Rectangle.Bottom + Indent.Y;
            }
            // Draw Header
            float x1 = x;
            float y1 = y;
            // The header band and column titles are drawn again on every page.
            g.FillRectangle(Brushes.LightGray, x1, y1, rectangle.Width, font.Height);
            RectangleF r;
            foreach (SolvePrintColumn column in columns) {
                if (column.Width == 0) column.Width = columnWidth;
                r = new RectangleF(x1, y1, column.Width, font.Height);
                g.DrawString(column.Text, font, Brushes.Black, r, column.Format);
                x1 += column.Width;
            }
            font.Dispose();
            font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            // Assumed finished, until a page break below clears it.
            complete = true;
            for (int rowIndex = resumeIndex; rowIndex < rows.Count; rowIndex++) {
                SolvePrintRow row = rows[rowIndex];
                x1 = x;
                // Moves down one line before each row, so the first row sits directly under the
                // header.
                y1 += font.Height;
                // The first row of a page is printed even past MaxY, so every page moves on.
                if (y1 >= maxY && rowIndex > resumeIndex) {
                    g.DrawString("Continued on next page...", font, Brushes.Black, rectangle.Left, y1 + 20);
                    resumeIndex = rowIndex;
                    complete = false;
                    break;
                }
                int cellIndex = 0;
                // Values map to columns by position, so a row must not hold more values than there
                // are columns.
                foreach (string cell in row.Values) {
                    r = new RectangleF(x1, y1, columns[cellIndex].Width, font.Height);
                    g.DrawString(cell, font, Brushes.Black, r, columns[cellIndex].Format);
                    x1 += columns[cellIndex].Width;
                    cellIndex++;
                }
            }
            // The height runs from the table's top to the last row's top plus 40, which covers the
            // continuation note drawn 20 below that row.
            rect = new Rectangle((int)x, (int)y, rectangle.Width, (int)(y1 + 40 - y));
            font.Dispose();
            return complete;
        }
    }
}
