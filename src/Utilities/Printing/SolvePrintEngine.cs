using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace BrireRen.Utilities.Printing
{
    /// <summary>
    /// The rendering engine: prints its blocks in order through a PrintDocument, calling each
    /// incomplete block with the page's margin bounds, and starts another page while a block is
    /// still incomplete.
    /// </summary>
    public class SolvePrintEngine
    {
        private List<SolvePrintBlock> blocks = new List<SolvePrintBlock>();
        private PrintDocument document = new PrintDocument();

        public SolvePrintEngine()
        {
            document.PrintPage += new PrintPageEventHandler(document_PrintPage);
        }

        public List<SolvePrintBlock> Blocks
        {
            get { return blocks; }
        }

        public PrintDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// Prints on the document's printer, the default printer unless it is changed.
        /// </summary>
        public void Print()
        {
            document.Print();
        }

        private void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = false;
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono's printer graphics put text in points but shapes in hundredths of an inch;
                // drawing in points scaled to hundredths keeps the two together. The page's
                // Graphics keeps its transform from the page before, so each page starts afresh.
                e.Graphics.ResetTransform();
                e.Graphics.PageUnit = GraphicsUnit.Point;
                e.Graphics.ScaleTransform(0.72f, 0.72f);
            }
            foreach (SolvePrintBlock block in blocks)
            {
                // A block that runs over the page holds back the blocks after it until it is done.
                if (!block.Complete && !block.Print(e.Graphics, e.MarginBounds))
                {
                    e.HasMorePages = true;
                    break;
                }
            }
        }
    }
}
