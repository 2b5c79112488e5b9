// Stand-in for the commercial iGrid.NET control's print manager (TenTec.Windows.iGridLib.Printing).
// It previews a grid's header and rows page by page, with a document header and a page footer.
// It holds only what BrireRen calls: see README.md.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib.Printing
{
    /// <summary>
    /// Previews a grid in a print preview dialog through a PrintDocument whose first PrintPage call
    /// runs the page layout with no Graphics to split the rows into pages, then draws each page
    /// from its recorded first row. Each page gets the document header (first page only, when its
    /// option flag is set), the column header again, as many rows as fit above the footer (at least
    /// one) and the footer sections, with %[PageNumber] and %[PageCount] replaced.
    /// </summary>
    public enum iGPrintCellControls { Blank }

    [Flags]
    public enum iGPrintingOptions { None = 0, PrintDocumentHeader = 1 }

    public class iGPrintSection
    {
        public string Text = "";
        public Font Font = new Font(FontFamily.GenericSansSerif, 9);
    }

    public class iGPrintSections
    {
        public readonly iGPrintSection LeftSection = new iGPrintSection();
        public readonly iGPrintSection MiddleSection = new iGPrintSection();
        public readonly iGPrintSection RightSection = new iGPrintSection();
    }

    public class iGPrintManager
    {
        public iGPrintCellControls PrintCellControls;
        public iGPrintingOptions PrintingOptions;
        public bool FitColWidths;
        public readonly iGPrintSections DocumentHeader = new iGPrintSections();
        public readonly iGPrintSections PageFooter = new iGPrintSections();

        private iGrid grid;
        private List<int> pageStarts;
        private int page;

        /// <summary>
        /// Shows the grid in a print preview dialog.
        /// </summary>
        public void PrintPreview(iGrid grid)
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = CreateDocument(grid);
                dialog.ShowDialog();
            }
        }

        private PrintDocument CreateDocument(iGrid grid)
        {
            this.grid = grid;
            PrintDocument document = new PrintDocument();
            document.BeginPrint += delegate { page = 0; };
            document.PrintPage += delegate(object sender, PrintPageEventArgs e)
            {
                if (page == 0)
                {
                    // Rows are split into pages on the rectangle the pages are drawn on, before the
                    // first is drawn, so that %[PageCount] is known.
                    pageStarts = new List<int>();
                    int row = 0;
                    do
                    {
                        pageStarts.Add(row);
                        row = PrintPage(null, e.MarginBounds, pageStarts.Count, row);
                    }
                    while (row < grid.Rows.Count);
                }
                PrintPage(e.Graphics, e.MarginBounds, page + 1, pageStarts[page]);
                page++;
                e.HasMorePages = page < pageStarts.Count;
            };
            return document;
        }

        /// <summary>
        /// Lays out one page from row firstRow, drawing it when g is not null, and returns the
        /// first row left for the next page.
        /// </summary>
        private int PrintPage(Graphics g, Rectangle bounds, int pageNumber, int firstRow)
        {
            Font font = grid.Font;
            int y = bounds.Top;
            if (pageNumber == 1 && (PrintingOptions & iGPrintingOptions.PrintDocumentHeader) != 0)
            {
                y += PrintSections(g, DocumentHeader, new Rectangle(bounds.Left, y, bounds.Width, 0), pageNumber);
            }
            int footerTop = bounds.Bottom - PageFooter.RightSection.Font.Height;
            float scale = 1;
            int width = 0;
            foreach (iGCol col in grid.Cols) width += col.Width;
            if (FitColWidths && width > 0) scale = (float)bounds.Width / width;

            y += PrintRow(g, bounds.Left, y, scale, grid.Header.Cells, font, true);
            int row = firstRow;
            for (; row < grid.Rows.Count; row++)
            {
                if (y + font.Height + 4 > footerTop && row > firstRow) break;
                List<object> values = new List<object>();
                foreach (iGCell cell in grid.Rows[row].Cells) values.Add(cell);
                y += PrintRow(g, bounds.Left, y, scale, values, font, false);
            }
            PrintSections(g, PageFooter, new Rectangle(bounds.Left, footerTop, bounds.Width, 0), pageNumber);
            return row;
        }

        private int PrintRow(Graphics g, int x, int y, float scale, IEnumerable<object> cells, Font font, bool header)
        {
            int height = font.Height + 4;
            int index = 0;
            foreach (object cell in cells)
            {
                int width = (int)(grid.Cols[index++].Width * scale);
                if (g != null)
                {
                    Rectangle rect = new Rectangle(x, y, width, height);
                    if (header) g.FillRectangle(Brushes.LightGray, rect);
                    g.DrawRectangle(Pens.Gray, rect);
                    string text = header ? Convert.ToString(((iGColHdr)cell).Value) : ((iGCell)cell).Text;
                    g.DrawString(text, font, Brushes.Black, new RectangleF(x + 2, y + 2, width - 4, height - 4));
                }
                x += width;
            }
            return height;
        }

        private int PrintSections(Graphics g, iGPrintSections sections, Rectangle rect, int pageNumber)
        {
            int height = 0;
            iGPrintSection[] parts = { sections.LeftSection, sections.MiddleSection, sections.RightSection };
            StringAlignment[] alignments = { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Text == "") continue;
                height = Math.Max(height, parts[i].Font.Height);
                if (g != null)
                {
                    string text = parts[i].Text.Replace("%[PageNumber]", pageNumber.ToString()).Replace("%[PageCount]", pageStarts.Count.ToString());
                    StringFormat format = new StringFormat { Alignment = alignments[i] };
                    g.DrawString(text, parts[i].Font, Brushes.Black, new RectangleF(rect.X, rect.Y, rect.Width, parts[i].Font.Height), format);
                }
            }
            return height;
        }
    }
}
