/*
 * Draws a scrollable grid of square tiles, one for each object in Items, each shown as a
 * gradient-filled circle with the object's text centred. OnPaint lays the tiles out left to right
 * and wraps to a new row when the next tile would pass the control width. It also stores each
 * tile's rectangle for hit testing and sets the column count and the scroll area. OnMouseDown and
 * OnKeyUp read those rectangles and that column count from the latest paint to change the
 * selection, then repaint. Objects implementing an interface named ISolveViewItem supply their own
 * fill colour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BrireRen.SolveControls
{
    /// <summary>
    /// Represents an icon and list view, similar to explorer.exe's view
    /// </summary>
    public class SolveView : UserControl
    {
        // Needed to create the control at run time.
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Compared by reference against the items; null until a click or key press selects
        /// something.
        /// </summary>
        private object selectedItem;
        /// <summary>
        /// Tile rectangles in scrolled content coordinates, indexed like items and rebuilt on every
        /// paint.
        /// </summary>
        private Rectangle[] itemRectangle;
        /// <summary>
        /// Set only when a row wraps, so it stays 0 while all items fit in one row.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Width and height of every tile in pixels.
        /// </summary>
        private int size = 64;
        private List<object> items = new List<object>();
        private Color defaultItemColour = Color.SkyBlue;


        public SolveView()
        {
            //Initializing the components added through the designer
            //This is required for the new control to show up in the designer
            InitializeComponent();

            this.Font = new Font(FontFamily.GenericSansSerif, 12);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            this.AutoScroll = true;
        }

        public List<object> Items
        {
            get { return items; }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
        }

        public int ColumnCount
        {
            get { return columnCount; }
        }

        /// <summary>
        /// Searches by reference, so with no selection, or a selected object no longer in Items, it
        /// returns Items.Count rather than -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                int index = 0;
                foreach (object item in Items)
                {
                    if (selectedItem == item) { break; }
                    index++;
                }
                return index;
            }
        }
        [Category("Appearance")]
        public Color ItemColour
        {
            get { return defaultItemColour; }
            set { defaultItemColour = value; }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Background doesn't need to be drawn
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Brush backgroundBrush = new SolidBrush(SystemColors.Window);

            int rectindex = 0;
            int x = 0;
            int y = 0;



            e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);


            //Make sure we translate the canvas by the scrolled amount!
            e.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, AutoScrollPosition.X, AutoScrollPosition.Y);

            //Initialize the hit array
            itemRectangle = new Rectangle[items.Count];

            // Counts the tiles placed so far in the current row.
            int rowCount = 0;
            columnCount = 0;

            //Draw every item
            foreach (object item in items)
            {

                Rectangle rect = new Rectangle(x, y, size, size);


                // AutoScrollPosition is negative when scrolled, so negating it gives the top-left
                // of the visible area in content coordinates; only tiles touching that area are
                // drawn.
                Rectangle visibleRect = new Rectangle(new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y), this.ClientRectangle.Size);

                if (rect.IntersectsWith(visibleRect))
                {
                    DrawItem(rect, item, e);
                }


                x += size;
                rowCount++;
                // With Width 200 and size 64, x is 192 after the third tile and 256 > 200, so the
                // row wraps and columnCount becomes 3.
                if (x + size > this.Width)
                {
                    if (columnCount < rowCount)
                    {
                        columnCount = rowCount;
                    }
                    rowCount = 0;
                    x = 0;
                    y += size;


                }


                //Set the hit rect for this item
                itemRectangle[rectindex] = rect;
                rectindex++;
            }
            //Draw the rectangles as big as they need to be
            this.AutoScrollMinSize = new Size(x, y + size);
            backgroundBrush.Dispose();
        }

        private void DrawItem(Rectangle rect, object item, PaintEventArgs e)
        {
            Color fillColour;
            Brush textBrush;

            // The interface is matched by its name rather than by a type test.
            bool isViewItem = false;
            foreach (Type interfaceType in item.GetType().GetInterfaces())
            {
                if (interfaceType.Name == "ISolveViewItem")
                {
                    isViewItem = true;
                }
            }

            if (isViewItem)
            {
                fillColour = ((ISolveViewItem)item).Colour;
            }
            else
            {
                fillColour = defaultItemColour;
            }



            // A selected tile gets a highlight fill and border, and its text switches to the
            // highlight text colour.
            if (item == selectedItem)
            {
                using (Brush highlightBrush = new SolidBrush(SystemColors.Highlight))
                    e.Graphics.FillRectangle(highlightBrush, rect);
                e.Graphics.DrawRectangle(SystemPens.ActiveBorder, rect);

                textBrush = new SolidBrush(SystemColors.HighlightText);
            }
            else
            {
                textBrush = new SolidBrush(SystemColors.ControlText);
            }




            StringFormat drawFormat = new StringFormat();
            drawFormat.LineAlignment = StringAlignment.Center;
            drawFormat.Alignment = StringAlignment.Center;

            Pen p = new Pen(fillColour);
            Rectangle r = new Rectangle(rect.Location, rect.Size);
            // A fully transparent window colour, so the gradient fades in from nothing at the
            // top-left to the fill colour at the bottom-right.
            Color transColour = Color.FromArgb(0, SystemColors.Window);
            LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, transColour, fillColour, LinearGradientMode.ForwardDiagonal);

            // The outline is inset 3 pixels and the fill 3 more, so for a 64-pixel tile the ring
            // is 58 pixels wide and the disc is 52.
            r.Inflate(-3, -3);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.DrawEllipse(p, r);

            r.Inflate(-3, -3);
            e.Graphics.FillEllipse(gradientBrush, r);
            e.Graphics.DrawString(item.ToString(), Font, textBrush, rect, drawFormat);
            textBrush.Dispose();
            drawFormat.Dispose();
            p.Dispose();
            gradientBrush.Dispose();


        }

        /// <summary>
        /// Painting depends on the scroll offset and skips hidden tiles, so the whole view is
        /// redrawn on every scroll.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = 0;
            foreach (Rectangle rect in itemRectangle)
            {
                // Subtracting AutoScrollPosition moves the click into content coordinates to match
                // itemRectangle; a click that hits no tile leaves the selection as it was.
                if (rect.Contains(e.Location.X - this.AutoScrollPosition.X, e.Location.Y - this.AutoScrollPosition.Y))
                {
                    selectedItem = items[index];
                }
                index++;
            }
            this.Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            int index = SelectedIndex;

            switch (e.KeyCode)
            {
                case Keys.Up:
                    // Up and Down move a whole row, so with 3 columns, index 4 goes up to 1.
                    index -= columnCount;
                    break;
                case Keys.Left:
                    index -= 1;
                    break;
                case Keys.Down:
                    index += columnCount;
                    break;
                case Keys.Right:
                    index += 1;
                    break;
                case Keys.Return:
                    // Raises the double-click path with null event args.
                    this.OnDoubleClick(null);break;
            }

            // A move past either end is undone. With no selection the start index is Items.Count,
            // so Left gives Count-1 and selects the last item, while Right is reverted and nothing
            // is selected.
            if (index < 0 || index > Items.Count - 1)
            {
                index = SelectedIndex;
            }
            
            if (index >= 0 && index < Items.Count)
            {
                selectedItem = Items[index];
            }
            


            // Repaints so the highlight follows the new selection.
            this.Invalidate();
        }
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

        #region Code generated by the windows form designer
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SolveView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "SolveView";
            this.Size = new System.Drawing.Size(154, 204);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
