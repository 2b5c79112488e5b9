using System;
using System.Windows.Forms;
using System.Drawing;

namespace BrireRen.SolveControls
{
    public class SolveListBox : ListBox
    {
        // Needed to create the control at run time.
        private System.ComponentModel.IContainer components;

        public SolveListBox()
        {
            //Initializing the components added through the designer
            //This is required for the new control to show up in the designer
            InitializeComponent();


            //This property indicates that the drawing of the items of the ListBox is not done by Windows
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;


            //When DrawMode is owner draw fixed, we must indicate the height of an item. However, in our implementation, we
            //will ignore this property and draw each item according to the height of the rectangle so generated
            ItemHeight = 65;

            //I don't understand what these two properties do, but they make the graphics better
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            this.Font = new Font(FontFamily.GenericSansSerif, 12);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            //Draws the background of the specified item if the DrawMode property is set to one of the owner-drawn
            //value. Doesn't do anything if the item uses hte default drawing
            e.DrawBackground();

            //Draws a focus rectangle around the specified item. We must set this. So the user can identify the currently
            //selected item.
            e.DrawFocusRectangle();

            // The Items.Count check avoids indexing an empty list, and e.Index is -1 when the box
            // is empty or nothing is selected, so both guard the Items[e.Index] lookups below.
            if (Items.Count > 0 && e.Index >= 0)
            {
                Brush foreBrush = new SolidBrush(e.ForeColor);

                //Get the System.Type of all the interfaces implemented by the objects contained in Items. If 
                //the interface "ISolveListItem" is found, then draw appropriately
                bool isListItem = false;
                // The match is by interface name only, so any interface called ISolveListItem in
                // another namespace also passes and the cast below could then fail.
                foreach (Type interfaceType in Items[e.Index].GetType().GetInterfaces())
                {
                    if (interfaceType.Name == "ISolveListItem")
                    {
                        isListItem = true;
                    }
                }



                if (isListItem)
                {
                    // Clipping to the item bounds keeps the subtitle from spilling into the next
                    // item when the text is taller than the fixed row height. The clip is put back
                    // afterwards, as the items may share one Graphics.
                    Region clip = e.Graphics.Clip;
                    e.Graphics.SetClip(e.Bounds);
                    Font subFont = new Font(FontFamily.GenericSansSerif, 9);
                    // An alpha of 200 out of 255 makes the subtitle slightly lighter than the
                    // title.
                    Brush subForeBrush = new SolidBrush(Color.FromArgb(200, e.ForeColor));
                    ISolveListItem item = (ISolveListItem)Items[e.Index];


                    // The subtitle starts right under the title, measured in the current Font, so
                    // a larger Font pushes the subtitle down and leaves it less room.
                    SizeF titleSize = e.Graphics.MeasureString(item.Text, Font);
                    // The left edge is a fixed 10 pixels from the control's left, not from
                    // e.Bounds.Left.
                    RectangleF subTextRectangle = new RectangleF(10, e.Bounds.Top + titleSize.Height, e.Bounds.Width - 10, e.Bounds.Height - titleSize.Height);

                    e.Graphics.DrawString(item.Text, Font, foreBrush, e.Bounds);
                    e.Graphics.DrawString(item.SubText, subFont, subForeBrush, subTextRectangle);
                    e.Graphics.Clip = clip;
                    clip.Dispose();
                    subFont.Dispose();
                    subForeBrush.Dispose();
                }
                else
                {
                    e.Graphics.DrawString(Items[e.Index].ToString(), Font, foreBrush, e.Bounds);
                }
                // A one-pixel light grey line on the item's last row separates adjacent items.
                e.Graphics.DrawLine(System.Drawing.Pens.LightGray, 0, e.Bounds.Bottom - 1, e.Bounds.Width, e.Bounds.Bottom - 1);
                foreBrush.Dispose();
            }
            base.OnDrawItem(e);
        }


        /// <summary>
        /// Leaving this empty skips the base background fill; each item's area is still filled by
        /// DrawBackground in OnDrawItem.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //We want the background to be uniform, so we do not invoke the base implementation of this method.
            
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
