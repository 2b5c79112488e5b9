using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using BrireRen.Objects;
using BrireRen.Forms;

namespace BrireRen.SolveControls.AppointmentBook
{
    public partial class AppointmentBook : Control
    {
        public delegate void AppointmentEventHandler(object sender, AppointmentBlock selection);
        public event EventHandler AddScheduleClicked;
        public event EventHandler AvailableClicked;
        public event EventHandler NotAvailableClicked;
        public event EventHandler AddAppointmentClicked;
        public event EventHandler EditAppointmentClicked;
        public event EventHandler NormalAppointmentClicked;
        public event EventHandler WaitingAppointmentClicked;
        public event EventHandler InServiceAppointmentClicked;
        public event EventHandler FinishAppointmentClicked;
        public event EventHandler CancelledAppointmentClicked;
        public event EventHandler ConfirmAppointmentClicked;
        public event AppointmentEventHandler AppointmentDeletePressed;
        public event AppointmentEventHandler AppointmentEnterPressed;
        /// <summary>
        /// Upper bound for BlockHeight. The lower bound is MinimumBlockHeight, which depends on the
        /// control's height.
        /// </summary>
        private static int MaximumBlockHeight = 320;
        private static int MinimumMinimumColumnWidth = 100;
        private static int MaximumMinimumColumnWidth = 400;
        private static int DefaultScrollBarSmallChange = 15;
        private static int DefaultScrollBarLargeChange = 60;
        private List<AppointmentBlock> appointmentBlockList = new List<AppointmentBlock>();
        private List<BookColumn> columnList = new List<BookColumn>();
        private List<ScheduleBlock> scheduleBlockList = new List<ScheduleBlock>();
        /// <summary>
        /// Pixels per hour row.
        /// </summary>
        private int blockHeight = 120;
        private int minimumColumnWidth = 150;
        private int zoomStep = 50;
        private double mouseWheelZoomSpeed = 0.05;
        private int hourLabelWidth = 40;
        private int headerHeight = 22;
        /// <summary>
        /// Grid lines per hour; 6 gives 10-minute lines.
        /// </summary>
        private int sectionsPerHour = 6;
        private int selectedMins = 10;
        private int startHour = 7;
        private int finishHour = 19;
        private int scrollBarSmallChange = DefaultScrollBarSmallChange;
        private int scrollBarLargeChange = DefaultScrollBarLargeChange;
        /// <summary>
        /// selectedTime is the anchor of a click or drag. startTime and endTime hold the selected
        /// range, of which only the time of day is used.
        /// </summary>
        private DateTime selectedTime = DateTime.Now;
        private DateTime startTime = DateTime.Now;
        private DateTime endTime = DateTime.Now.AddMinutes(10);
        private DateTime baseDate = DateTime.Today;
        private VScrollBar verticalScrollbar;
        private HScrollBar horizontalScrollbar;
        private bool selecting = false;
        private AppointmentBlock selectedBlock = null;
        /// <summary>
        /// Index into columnList, not a column id.
        /// </summary>
        private int selectedColumn = 0;
        private bool open;
        private ContextMenu cmuSelectionOptions;
        private ToolTip ttHover;

        public AppointmentBook()
        {
            // Double buffering, with all painting done in WM_PAINT, avoids flicker. ResizeRedraw
            // is set because the layout depends on size, and Selectable lets the control take key
            // focus.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            verticalScrollbar = new VScrollBar();
            verticalScrollbar.SmallChange = DefaultScrollBarSmallChange;
            verticalScrollbar.LargeChange = DefaultScrollBarLargeChange;
            verticalScrollbar.Dock = DockStyle.Right;
            verticalScrollbar.Visible = true;
            verticalScrollbar.Scroll += new ScrollEventHandler(verticalScrollbar_Scroll);
            verticalScrollbar.Value = 0;
            this.Controls.Add(verticalScrollbar);

            horizontalScrollbar = new HScrollBar();
            horizontalScrollbar.SmallChange = DefaultScrollBarSmallChange;
            horizontalScrollbar.LargeChange = DefaultScrollBarLargeChange;
            horizontalScrollbar.Dock = DockStyle.Bottom;
            horizontalScrollbar.Visible = true;
            horizontalScrollbar.Scroll += new ScrollEventHandler(horizontalScrollbar_Scroll);
            horizontalScrollbar.Value = 0;

            this.cmuSelectionOptions = new ContextMenu();

            this.ttHover = new ToolTip();
            
            // Stays inactive until the pointer is over a block; OnMouseMove switches it.
            ttHover.Active = false;

            this.Controls.Add(horizontalScrollbar);
        }

        [Category("Appearance"), Description("How far the scroll bar moves.")]
        public int ScrollBarSmallChange
        {
            get { return scrollBarSmallChange; }
            // Small is kept at or below Large, and invalid values are silently ignored. To raise
            // both, set ScrollBarLargeChange first.
            set
            {
                if (value >= 0 && value <= this.ScrollBarLargeChange)
                    scrollBarSmallChange = value;
            }
        }

        [Category("Appearance"), Description("How far the scroll bar moves")]
        public int ScrollBarLargeChange
        {
            get { return scrollBarLargeChange; }
            set
            {
                if (value >= scrollBarSmallChange && value <= int.MaxValue)
                    scrollBarLargeChange = value;
            }
        }

        [Category("Appearance"), Description("How fast the mouse wheel zooms.")]
        public double MouseWheelZoomSpeed
        {
            get { return mouseWheelZoomSpeed; }
            set
            {
                if (value >= 0.00 && value <= 1)
                    mouseWheelZoomSpeed = value;
            }
        }

        [Category("Appearance"), Description("Zoom step.")]
        public int ZoomStep
        {
            get { return zoomStep; }
            set { zoomStep = value; }
        }

        /// <summary>
        /// StartHour and FinishHour are checked only against 0..24, not against each other. When
        /// StartHour ≥ FinishHour, HourBlockCount is zero or negative and no hour rows are drawn.
        /// </summary>
        [Category("Appearance"), Description("The starting hour.")]
        public int StartHour
        {
            get { return startHour; }
            set
            {
                if (value >= 0 && value <= 24)
                {
                    startHour = value;
                }
            }
        }

        public TimeSpan Start
        {
            get { return new TimeSpan(this.StartHour, 0, 0); }
            // Minutes are dropped, so 8:30 opens the book at 8.
            set { this.StartHour = value.Hours; }
        }

        [Category("Appearance"), Description("The finishing hour.")]
        public int FinishHour
        {
            get { return finishHour; }
            set
            {
                if (value >= 0 && value <= 24)
                {
                    finishHour = value;
                }
            }
        }

        public TimeSpan Finish
        {
            get { return new TimeSpan(this.FinishHour, 0, 0); }
            // Partial hours round up so the closing time stays visible: 17:30 gives 18 and 23:30
            // gives 24. Hours excludes whole days, so a span of exactly 24 hours gives 0.
            set
            {
                this.FinishHour = value.Hours;
                if (value.Minutes > 0 && FinishHour < 24)
                    this.FinishHour++;
            }
        }

        public bool Open
        {
            get { return open; }
            set { open = value; }
        }

        public AppointmentBlock SelectedBlock
        {
            get { return selectedBlock; }
            set { selectedBlock = value; }
        }

        public int SelectedIndex
        {
            // This is -1 when nothing is selected or the block has left the list. The setter
            // ignores out-of-range indexes, so -1 does not clear the selection.
            get { return appointmentBlockList.IndexOf(selectedBlock); }
            set
            {
                if (value >= 0 && value < appointmentBlockList.Count)
                    selectedBlock = appointmentBlockList[value];
            }
        }

        public DateTime BaseDate
        {
            get { return baseDate.Date; }
            set { baseDate = value.Date; }
        }

        public DateTime SelectedStart
        {
            // Only the time of day of the selection is used, placed on BaseDate.
            get { return this.baseDate.Add(this.startTime.TimeOfDay); }
        }

        public DateTime SelectedFinish
        {
            get { return this.baseDate.Add(this.endTime.TimeOfDay); }
        }

        public int SelectedColumnId
        {
            // Indexing an empty column list throws.
            get { return this.columnList[this.selectedColumn].Id; }
        }

        public List<BookColumn> Columns
        {
            get { return this.columnList; }
        }

        public List<AppointmentBlock> AppointmentBlocks
        {
            get { return this.appointmentBlockList; }
        }

        public List<ScheduleBlock> ScheduleBlocks
        {
            get { return this.scheduleBlockList; }
        }

        /// <summary>
        /// This is the height at which all opening hours just fit in the view, less one pixel.
        /// BlockHeight cannot go lower, so zooming out stops here. Example: a 360 px view with 12
        /// hours gives 29.
        /// </summary>
        public int MinimumBlockHeight
        {
            get
            {
                return (int)((double)ViewableColumnRectangleHeight / (double)HourBlockCount) - 1;
            }
        }

        [Category("Appearance"), Description("The minimum column width.")]
        public int MinimumColumnWidth
        {
            get { return this.minimumColumnWidth; }
            set
            {
                if (value >= MinimumMinimumColumnWidth && value <= MaximumMinimumColumnWidth)
                {
                    minimumColumnWidth = value;
                }
            }
        }

        [Category("Appearance"), Description("The height of each visible time block.")]
        public int BlockHeight
        {
            get { return blockHeight; }
            set
            {
                if (value >= MinimumBlockHeight && value <= MaximumBlockHeight)
                {
                    blockHeight = value;
                }
            }
        }

        /// <summary>
        /// Columns share the view width equally but never drop below MinimumColumnWidth. At 600 px,
        /// 3 columns get 200 each, while 6 columns get 150 rather than 100 and the horizontal bar
        /// scrolls. With no columns the result is MinimumColumnWidth.
        /// </summary>
        public int ColumnWidth
        {
            get
            {
                int columnWidth = 0;
                if (this.Columns.Count > 0)
                    columnWidth = ViewableColumnRectangleWidth / this.Columns.Count;

                if (columnWidth < this.MinimumColumnWidth)
                    columnWidth = this.MinimumColumnWidth;

                return columnWidth;
            }
        }

        public int TotalColumnRectangleWidth
        {
            get
            {
                return this.Columns.Count * ColumnWidth;
            }
        }

        public int TotalColumnRectangleHeight
        {
            get { return this.BlockHeight * HourBlockCount; }
        }

        public int ViewableColumnRectangleWidth
        {
            get { return this.Width - this.verticalScrollbar.Width - this.hourLabelWidth; }
        }

        public int ViewableColumnRectangleHeight
        {
            get { return this.Height - this.horizontalScrollbar.Height - this.headerHeight; }
        }

        private bool AllHoursVisible()
        {
            if (this.HourBlockCount * this.BlockHeight <= ViewableColumnRectangleHeight)
                return true;
            return false;
        }

        private int HourBlockCount
        {
            get { return this.FinishHour - this.StartHour; }
        }

        private int VerticalScrollBarMaximumValueAdjustment
        {
            get { return ScrollBarLargeChange - 1; }
        }

        private int VerticalScrollBarMaximumValue
        {
            get
            {
                // Zero when all hours fit, leaving nothing to scroll.
                int value = this.TotalColumnRectangleHeight - this.ViewableColumnRectangleHeight;
                if (value < 0)
                    value = 0;
                return value;
            }
        }

        private int VerticalScrollBarAdjustedMaximumValue
        {
            get { return this.VerticalScrollBarMaximumValue + this.VerticalScrollBarMaximumValueAdjustment; }
        }

        private int HorizontalScrollBarMaximumValue
        {
            get { return this.TotalColumnRectangleWidth - this.ViewableColumnRectangleWidth; }
        }

        /// <summary>
        /// One hour of scroll equals BlockHeight pixels, or 0 when there are no hours.
        /// </summary>
        private int VerticalScrollBarValuePerHour
        {
            get
            {
                int barValuePerHour = 0;

                if (HourBlockCount > 0)
                    barValuePerHour = this.BlockHeight;

                return barValuePerHour;
            }
        }

        public void AdjustScrollbar()
        {
            this.verticalScrollbar.Minimum = 0;
            // A ScrollBar can only be moved to Maximum − LargeChange + 1, so LargeChange − 1 is
            // added to let Value reach VerticalScrollBarMaximumValue. Example: 12 hours at 120 px
            // in a 400 px view gives 1040, so Maximum is 1099 with LargeChange 60.
            this.verticalScrollbar.Maximum = this.VerticalScrollBarAdjustedMaximumValue;
            // After zooming out or removing hours, Value is pulled back so the view doesn't sit
            // past the last hour.
            if (this.verticalScrollbar.Value > this.VerticalScrollBarMaximumValue)
                this.verticalScrollbar.Value = this.VerticalScrollBarMaximumValue;
            this.verticalScrollbar.SmallChange = this.ScrollBarSmallChange;
            this.verticalScrollbar.LargeChange = scrollBarLargeChange;

            this.horizontalScrollbar.Minimum = 0;
            // As for the vertical bar, the thumb's LargeChange is added so the last column can be
            // scrolled fully into view.
            this.horizontalScrollbar.Maximum = this.HorizontalScrollBarMaximumValue + this.ScrollBarLargeChange - 1;
            this.horizontalScrollbar.SmallChange = this.ScrollBarSmallChange;
            this.horizontalScrollbar.LargeChange = scrollBarLargeChange;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

            e.Graphics.FillRectangle(Brushes.LightGray, ClientRectangle);

            Rectangle borderRectangle = new Rectangle(0, 0, Width - verticalScrollbar.Width - 1, Height - horizontalScrollbar.Height - 1);
            Rectangle headerRectangle = new Rectangle(0, 0, this.ViewableColumnRectangleWidth + hourLabelWidth, this.headerHeight);
            Rectangle hourLabelRectangle = new Rectangle(0, this.headerHeight, this.hourLabelWidth, this.ViewableColumnRectangleHeight);
            Rectangle viewableColumnRectangle = new Rectangle(this.hourLabelWidth, this.headerHeight, this.ViewableColumnRectangleWidth, this.ViewableColumnRectangleHeight);

            // Columns are drawn first and are not clipped to the grid area, so blocks scrolled
            // upward can reach into the header. Drawing the headers, hour labels and border
            // afterwards covers them.
            if (e.ClipRectangle.IntersectsWith(viewableColumnRectangle))
                this.DrawColumns(e, viewableColumnRectangle);

            this.DrawHeaders(e, headerRectangle);
            this.DrawHourLabels(e, hourLabelRectangle);
            this.DrawBorder(e, borderRectangle);

            // Recomputed on every paint so the scroll ranges follow changes to columns, hours or
            // zoom made without calling AdjustScrollbar.
            this.AdjustScrollbar();

            //Calls all controls paint method 
            base.OnPaint(e);
        }

        private void DrawBorder(PaintEventArgs e, Rectangle rect)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Pen borderPen = new Pen(Color.Black, 2);
            e.Graphics.DrawRectangle(borderPen, rect);
            borderPen.Dispose();
        }

        private void DrawColumns(PaintEventArgs e, Rectangle viewableColumnRectangle)
        {
            // Schedule blocks show only while Open is set. In each column, available blocks are
            // painted before unavailable ones, so where they overlap the grey block is on top.
            if (open)
            {
                for (int j = 0; j < this.columnList.Count; j++)
                {
                    foreach (ScheduleBlock a in this.ScheduleBlocks)
                    {
                        if (a.Id == this.Columns[j].Id && a.Id != null && a.Available)
                        {
                            Rectangle rect = GetTimeRectangle(a.Start.AddHours(-this.StartHour), a.Finish.AddHours(-this.StartHour), j, ColumnWidth);
                            rect.Inflate(-1, 0);
                            e.Graphics.FillRectangle(Brushes.White, rect);
                            e.Graphics.DrawRectangle(Pens.DarkGray, rect);

                            Font font = new Font(FontFamily.GenericSansSerif, 14);
                            StringFormat format = new StringFormat();
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;

                            e.Graphics.DrawString(a.Comments, font, Brushes.Gray, rect, format);
                            font.Dispose();
                            format.Dispose();
                        }
                    }
                    foreach (ScheduleBlock a in this.ScheduleBlocks)
                    {
                        if (a.Id == this.Columns[j].Id && a.Id != null && !a.Available)
                        {
                            Rectangle rect = GetTimeRectangle(a.Start.AddHours(-this.StartHour), a.Finish.AddHours(-this.StartHour), j, ColumnWidth);
                            rect.Inflate(-1, 0);
                            e.Graphics.FillRectangle(Brushes.Gray, rect);
                            e.Graphics.DrawRectangle(Pens.DarkGray, rect);

                            Font font = new Font(FontFamily.GenericSansSerif, 14);
                            StringFormat format = new StringFormat();
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;

                            e.Graphics.DrawString(a.Comments, font, Brushes.LightGray, rect, format);
                            font.Dispose();
                            format.Dispose();
                        }
                    }
                }
            }
            
            // Grid lines come after the schedule blocks, so they stay visible across them.
            Rectangle columnRectangle = viewableColumnRectangle;
            columnRectangle.X -= this.horizontalScrollbar.Value;
            columnRectangle.Width = this.ColumnWidth;

            foreach (BookColumn column in this.columnList)
            {
                DrawColumn(e, columnRectangle);

                columnRectangle.X += ColumnWidth;

                // Drawn at the next column's left edge, this line separates the two columns.
                e.Graphics.DrawLine(Pens.DarkGray, columnRectangle.X, columnRectangle.Top, columnRectangle.X, columnRectangle.Bottom);
            }
        }

        private void DrawColumn(PaintEventArgs e, Rectangle columnRectangle)
        {
            e.Graphics.SetClip(columnRectangle);

            int totalHeight = this.FinishHour - this.StartHour;
            for (int i = 0; i < totalHeight * sectionsPerHour; i++)
            {
                // With BlockHeight 120 and 6 sections a line falls every 20 px, which is every 10
                // minutes. The clip removes lines above the column, and the loop stops once it
                // passes the bottom.
                int y = columnRectangle.Top + ((i * BlockHeight) / sectionsPerHour) - this.verticalScrollbar.Value;
                e.Graphics.DrawLine(Pens.DarkGray, columnRectangle.Left, y, columnRectangle.Right, y);
                if (y > columnRectangle.Bottom)
                    break;
            }

            e.Graphics.ResetClip();

            // The clip is reset before this call, and every call redraws all blocks after this
            // column's grid. The last pass therefore leaves every block above every column's grid
            // lines.
            this.DrawAppointmentBlocks(e, columnRectangle);
        }

        /// <summary>
        /// Maps a time range to pixels. Callers pass times already shifted back by StartHour, so
        /// midnight in the shifted time is the top of the first hour row. With BlockHeight 120 (2
        /// px a minute), StartHour 7 and no scroll, 9:30–10:00 becomes 2:30–3:00: top 150 × 2 + 22
        /// = 322, height 60.
        /// </summary>
        private Rectangle GetTimeRectangle(DateTime start, DateTime finish, int column, int width)
        {
            double minuteSize = (double)this.BlockHeight / 60;
            TimeSpan blockTime = finish - start;
            int top = 0;
            int height = 0;
            // A range that begins before StartHour lands on the previous day after the shift. It
            // is then drawn from the top of the grid down to its finish, so only the part inside
            // the opening hours shows.
            if (start.Date < finish.Date)
            {
                top = this.headerHeight - this.verticalScrollbar.Value;
                TimeSpan doneTime = finish.TimeOfDay;
                height = (int)(doneTime.TotalMinutes * minuteSize);
            }
            else
            {
                top = (int)(start.TimeOfDay.TotalMinutes * minuteSize + this.headerHeight - this.verticalScrollbar.Value);
                height = (int)(blockTime.TotalMinutes * minuteSize);
            }
            
            return new Rectangle(
                    this.hourLabelWidth + (column * width) - this.horizontalScrollbar.Value,
                    top,
                    width,
                    height
                );
        }

        private void DrawAppointmentBlocks(PaintEventArgs e, Rectangle rect)
        {
            int columnWidth = rect.Width;

            foreach (AppointmentBlock block in this.AppointmentBlocks)
            {
                // The selected block is skipped here and drawn last, so it stays on top of blocks
                // it overlaps.
                if (block != this.selectedBlock)
                {
                    DateTime start = block.Start.AddHours(-this.StartHour);
                    DateTime finish = block.Finish.AddHours(-this.StartHour);
                    int columnIndex = this.GetColumnIndex(block.ColumnId);

                    Rectangle timeRectangle = GetTimeRectangle(start, finish, columnIndex, columnWidth);
                    timeRectangle.Inflate(-1, 0);

                    // The 90° gradient runs from the block colour at the top to white at the
                    // bottom.
                    Brush fillBrush = new LinearGradientBrush(timeRectangle, block.Colour, Color.FromArgb(255, Color.White), 90);
                    Pen outLinePen = new Pen(Color.Black);
                    Brush appTextBrush = new SolidBrush(SystemColors.ControlText);

                    // The clip is one pixel larger than the block because DrawRectangle reaches
                    // one pixel past the right and bottom edges.
                    e.Graphics.SetClip(Rectangle.Inflate(timeRectangle, 1, 1));
                    e.Graphics.FillRectangle(fillBrush, timeRectangle);
                    e.Graphics.DrawRectangle(outLinePen, timeRectangle);
                    this.DrawAppText(e.Graphics, timeRectangle, block, appTextBrush);
                    e.Graphics.ResetClip();
                    fillBrush.Dispose();
                    outLinePen.Dispose();
                    appTextBrush.Dispose();
                }
            }

            // With no block selected, the pending selection is drawn half-transparent from
            // startTime for selectedMins minutes. Its time range text shows only while a drag is
            // in progress.
            if (this.selectedBlock == null)
            {
                DateTime start = this.startTime.AddHours(-this.StartHour);
                DateTime finish = start.AddMinutes(this.selectedMins);
                int columnIndex = this.selectedColumn;

                Rectangle timeRectangle = GetTimeRectangle(start, finish, columnIndex, columnWidth);

                Brush fillBrush = new SolidBrush(Color.FromArgb(128, SystemColors.HotTrack));

                e.Graphics.FillRectangle(fillBrush, timeRectangle);
                fillBrush.Dispose();

                if (this.selecting)
                {
                    using (Font font = new Font(FontFamily.GenericSansSerif, 10))
                    using (Brush textBrush = new SolidBrush(SystemColors.HighlightText))
                        e.Graphics.DrawString(Formats.TimeRangeString(this.startTime, this.endTime), font, textBrush, timeRectangle);
                }
            }
            else
            {
                DateTime start = selectedBlock.Start.AddHours(-this.StartHour);
                DateTime finish = selectedBlock.Finish.AddHours(-this.StartHour);
                int columnIndex = this.GetColumnIndex(selectedBlock.ColumnId);

                Rectangle timeRectangle = GetTimeRectangle(start, finish, columnIndex, columnWidth);
                timeRectangle.Inflate(-1, 0);

                Brush fillBrush = new LinearGradientBrush(timeRectangle, Color.FromArgb(255, SystemColors.HotTrack), selectedBlock.Colour, 90);
                Pen outLinePen = new Pen(SystemColors.HotTrack, 2);
                Brush appTextBrush = new SolidBrush(SystemColors.HighlightText);
                
                e.Graphics.SetClip(Rectangle.Inflate(timeRectangle, 1, 1));
                e.Graphics.FillRectangle(fillBrush, timeRectangle);
                e.Graphics.DrawRectangle(outLinePen, timeRectangle);
                this.DrawAppText(e.Graphics, timeRectangle, selectedBlock, appTextBrush);
                e.Graphics.ResetClip();
                fillBrush.Dispose();
                outLinePen.Dispose();
                appTextBrush.Dispose();
            }
        }

        private float DrawAppText(Graphics g, Rectangle rect, AppointmentBlock block, Brush textBrush)
        {
            Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular);
            g.DrawString(block.Name, font, textBrush, rect);

            SizeF nameSize = g.MeasureString(block.Name, font, rect.Width);
            // The details text starts below the measured height of the name.
            rect.Offset(0, (int)nameSize.ToPointF().Y);

            font.Dispose();
            font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            g.DrawString(block.ToString(), font, textBrush, rect);

            SizeF appSize = g.MeasureString(block.ToString(), font, rect.Width);
            font.Dispose();

            return nameSize.Height + appSize.Height;
        }

        /// <summary>
        /// An unknown id gives 0, so a block whose column id is not in Columns is drawn and
        /// hit-tested in the first column.
        /// </summary>
        private int GetColumnIndex(int id)
        {
            for (int i = 0; i < this.columnList.Count; i++)
            {
                if (columnList[i].Id == id)
                    return i;
            }
            return 0;
        }

        private void DrawHeaders(PaintEventArgs e, Rectangle headerRectangle)
        {
            LinearGradientBrush backgroundBrush = new LinearGradientBrush(headerRectangle, this.BackColor, Color.Wheat, 90f);
            e.Graphics.FillRectangle(backgroundBrush, headerRectangle);

            Pen borderPen = new Pen(Color.Black, 1);
            e.Graphics.DrawLine(borderPen, 0, this.headerHeight, this.Size.Width, this.headerHeight);
            backgroundBrush.Dispose();
            borderPen.Dispose();
                                   
            // Headers follow the horizontal scroll. One pixel less than the column width leaves a
            // gap between them.
            Rectangle headerLabelRectangle = new Rectangle(headerRectangle.Left - this.horizontalScrollbar.Value, headerRectangle.Top, this.ColumnWidth - 1, headerRectangle.Height);

            foreach (BookColumn column in this.columnList)
            {
                this.DrawHeader(e.Graphics, headerLabelRectangle, column.Name);
                headerLabelRectangle.X += ColumnWidth;
            }
        }

        public void DrawHeader(Graphics g, Rectangle rect, string name)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            format.LineAlignment = StringAlignment.Center;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            rect.Offset(2, 1);

            using (Font font = new Font("Segoe UI", 12f, FontStyle.Bold))
                g.DrawString(name, font, SystemBrushes.WindowText, rect, format);

            rect.Offset(-2, -1);
            format.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void SetBoundsCore(int x, int y, int width, int height,
                BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            // Scroll ranges depend on the control's size, so they are refreshed whenever the
            // bounds change.
            AdjustScrollbar();
        }

        private void DrawHourLabels(PaintEventArgs e, Rectangle rect)
        {
            e.Graphics.SetClip(rect);
            Brush background = new LinearGradientBrush(rect, this.BackColor, Color.SteelBlue, 0f);
            e.Graphics.FillRectangle(background, rect);
            background.Dispose();

            int totalHeight = this.FinishHour - this.StartHour;
            for (int i = 0; i < totalHeight; i++)
            {
                Rectangle hourRectangle = rect;
                hourRectangle.Y = rect.Y + (i * BlockHeight) - this.verticalScrollbar.Value;
                hourRectangle.Width = this.hourLabelWidth;
                // A label whose top has scrolled above half the header height is skipped.
                if(hourRectangle.Y > this.headerHeight / 2)
                    this.DrawHourLabel(e.Graphics, hourRectangle, i + this.StartHour);
            }
            e.Graphics.DrawLine(Pens.Black, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);

            e.Graphics.ResetClip();
        }

        private void DrawHourLabel(Graphics g, Rectangle rect, int hour)
        {
            Font bigFont = new Font(FontFamily.GenericSansSerif, 12);
            Font smallFont = new Font(FontFamily.GenericSansSerif, 8);
            Color textColor = SystemColors.ControlText;

            using (Pen pen = new Pen(textColor))
            {
                g.DrawRectangle(pen, rect);
            }
            using (SolidBrush brush = new SolidBrush(textColor))
            {
                string sPM = "am";
                // 12 stays "12 pm", 13–23 become 1–11 pm and 0–11 stay am, so 0 shows as "0 am".
                if (hour >= 12)
                {
                    if (hour != 12)
                        hour -= 12;
                    sPM = "pm";
                }

                string sH = hour.ToString();

                SizeF sizeH = g.MeasureString(sH, bigFont);
                SizeF sizePM = g.MeasureString(sPM, smallFont);

                g.DrawString(sH, bigFont, brush, rect);
                // Places am/pm just right of the number, with the bottoms of the two texts level.
                rect.Y += (int)(sizeH.Height - sizePM.Height) - 1;
                rect.X += (int)(sizeH.Width) - 2;
                g.DrawString(sPM, smallFont, brush, rect);
            }
            bigFont.Dispose();
            smallFont.Dispose();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken so Delete and Enter reach OnKeyDown.
            this.Focus();

            Rectangle borderRectangle =
                new Rectangle(
                    0,
                    0,
                    this.Width - this.verticalScrollbar.Width,
                    this.Height - this.horizontalScrollbar.Height
                );

            Rectangle mouseArea = borderRectangle;
            mouseArea.X += this.hourLabelWidth;
            mouseArea.Y += this.headerHeight;
            mouseArea.Width -= this.hourLabelWidth;

            // Clicks in the header or the hour labels leave the column, time and selected block as
            // they were.
            if (mouseArea.Contains(e.X, e.Y))
            {
                this.selectedColumn = this.GetColumnAt(e.X);
                this.selectedTime = this.GetTimeAt(e.Y);
                this.selectedBlock = this.GetSelectedAppointment();
            }

            // A left press off any block starts a new selection at the pressed time. It is 10
            // minutes long until dragged.
            if (e.Button == MouseButtons.Left && this.selectedBlock == null)
            {
                this.selecting = true;
                this.selectedMins = 10;
                this.startTime = this.selectedTime;
                this.endTime = this.selectedTime.AddMinutes(this.selectedMins);
            }

            Invalidate();

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Converts y to a time of day. With StartHour 7, header 22, BlockHeight 120 and no scroll,
        /// y 262 is two hours down, which is 9:00. The result is then floored to 5 minutes.
        /// </summary>
        private DateTime GetTimeAt(int y)
        {
            DateTime time = DateTime.Today;
            time = time.AddHours(this.StartHour);
            time = time.AddHours((double)(y + this.verticalScrollbar.Value - this.headerHeight)/ (double)this.BlockHeight);
            return this.RoundTime(time, 5);            
        }

        /// <summary>
        /// This uses integer division. With an empty column list the result is -1.
        /// </summary>
        private int GetColumnAt(int x)
        {
            // The pixels left over right of the last column belong to it.
            return Math.Min((x - this.hourLabelWidth + this.horizontalScrollbar.Value) / this.ColumnWidth, this.columnList.Count - 1);
        }

        private AppointmentBlock GetAppointmentAt(int x, int y)
        {
            AppointmentBlock appointmentBlock = null;

            DateTime time = this.GetTimeAt(y);
            int columnIndex = this.GetColumnAt(x);

            // Keeps the last block of the first run of consecutive matches in list order, then
            // stops at the first miss. A later match, after a non-matching block, is not found.
            foreach (AppointmentBlock block in this.AppointmentBlocks)
            {
                if (time.TimeOfDay >= block.Start.TimeOfDay && time.TimeOfDay < block.Finish.TimeOfDay
                    && this.GetColumnIndex(block.ColumnId) == columnIndex)
                {
                    appointmentBlock = block;
                }
                else if (appointmentBlock != null)
                    break;
            }
            return appointmentBlock;
        }

        private AppointmentBlock GetSelectedAppointment()
        {
            List<AppointmentBlock> selectedBlocks = new List<AppointmentBlock>();
            foreach (AppointmentBlock block in this.AppointmentBlocks)
            {
                if (selectedTime.TimeOfDay >= block.Start.TimeOfDay && selectedTime.TimeOfDay < block.Finish.TimeOfDay
                    && this.GetColumnIndex(block.ColumnId) == selectedColumn)
                {
                    selectedBlocks.Add(block);
                }
            }

            // Overlapping blocks open a modal chooser during the mouse press. Cancelling it
            // selects the first match in list order.
            if (selectedBlocks.Count == 1)
                return selectedBlocks[0];
            else if (selectedBlocks.Count > 1)
            {
                using (SelectForm selectForm = new SelectForm(selectedBlocks.ToArray(), "Select Block Of Time"))
                {
                    if (selectForm.ShowDialog(this) == DialogResult.OK)
                        return (AppointmentBlock)selectForm.SelectedObject;
                    else
                        return selectedBlocks[0];
                }
            }
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.selecting)
            {
                // selectedTime is the anchor. Dragging above it moves the start, and dragging
                // below it moves the end. The end is the pointer time plus 5 so the slot under the
                // pointer is included: anchor 9:00 with the pointer at 9:20 gives 9:00–9:25, 25
                // minutes.
                DateTime time = this.GetTimeAt(e.Y);
                if (time <= this.selectedTime)
                    this.startTime = time;
                if(time >= this.selectedTime)
                    this.endTime = time.AddMinutes(5);
                TimeSpan ts = this.endTime - this.startTime;
                this.selectedMins = (int)ts.TotalMinutes;
                Invalidate();
            }
            else//Do this when hovering over
            {
                Rectangle borderRectangle =
                new Rectangle(
                    0,
                    0,
                    this.Width - this.verticalScrollbar.Width,
                    this.Height - this.horizontalScrollbar.Height
                );

                Rectangle mouseArea = borderRectangle;
                mouseArea.X += this.hourLabelWidth;
                mouseArea.Y += this.headerHeight;
                mouseArea.Width -= this.hourLabelWidth;
                if (mouseArea.Contains(e.X, e.Y))
                {
                    AppointmentBlock hover = this.GetAppointmentAt(e.X, e.Y);
                    // Each hovered block gets one tooltip. It stays active over the same block and
                    // is switched off on leaving or reaching a different block, so the next move
                    // shows the new text.
                    if (hover != null && !this.ttHover.Active)
                    {
                        ttHover.Active = true;
                        this.ttHover.SetToolTip(this, hover.ToString());
                        this.ttHover.Show(hover.ToString(), this, 10000);
                    }
                    else if ((hover == null && this.ttHover.Active) || hover != null && ttHover.GetToolTip(this) != hover.ToString())
                        this.ttHover.Active = false;
                }
            }

            base.OnMouseMove(e);
        }

        private void verticalScrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        private void horizontalScrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only Ctrl on its own zooms; Ctrl with another modifier scrolls. A standard 120 notch
            // zooms by 120 × 0.05 = 6 px.
            if (Control.ModifierKeys == Keys.Control)
            {
                if (e.Delta != 0)
                {
                    Zoom((int)(e.Delta * this.MouseWheelZoomSpeed));
                }
            }
            else
            {
                if (e.Delta != 0)
                {
                    // A 120 notch scrolls 12 px. The value is limited by
                    // VerticalScrollBarMaximumValue, not Maximum, because Maximum includes the
                    // LargeChange padding.
                    int newVal = this.verticalScrollbar.Value - (e.Delta / 10);

                    if (newVal >= this.VerticalScrollBarMaximumValue)
                        this.verticalScrollbar.Value = this.VerticalScrollBarMaximumValue;
                    else if (newVal <= this.verticalScrollbar.Minimum)
                        this.verticalScrollbar.Value = this.verticalScrollbar.Minimum;
                    else this.verticalScrollbar.Value = newVal;
                }
            }
            Invalidate();
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// The setters ignore out-of-range values rather than clamping them, so a step past a limit
        /// leaves that size unchanged: BlockHeight 300 plus 50 stays 300. Height and width are
        /// checked separately, so one may change while the other does not.
        /// </summary>
        public void Zoom(int zoom)
        {
            this.BlockHeight += zoom;
            this.MinimumColumnWidth += zoom;

            AdjustScrollbar();
            Invalidate();
        }

        /// <summary>
        /// Floors to a multiple of mins rather than rounding, and drops seconds: 9:07 with 5 gives
        /// 9:05. The date part is a fixed constant, so only TimeOfDay of the result carries
        /// meaning.
        /// </summary>
        private DateTime RoundTime(DateTime selectedTime, int mins)
        {
            TimeSpan t = new TimeSpan(selectedTime.Hour, selectedTime.Minute, 0);

            double mod = t.TotalMinutes / mins;

            int minZero = (int)(Math.Truncate(mod) * mins);

            TimeSpan newT = new TimeSpan(0, minZero, 0);

            return new DateTime(2007, 01, 01, newT.Hours, newT.Minutes, 0);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.selecting = false;
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right && !this.selecting)
            {
                // The menu is rebuilt on each right click with only the items whose events have
                // handlers. If none qualify, nothing is shown. A right click during a drag is
                // ignored.
                this.cmuSelectionOptions.MenuItems.Clear();
                if (this.SelectedBlock != null)
                {
                    if (this.EditAppointmentClicked != null)
                    {
                        // MenuItem raises Click with itself as sender, so handlers get the menu
                        // item, not this control.
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Edit Appointment", this.EditAppointmentClicked));
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("-"));
                    }
                    if (this.NormalAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Normal", this.NormalAppointmentClicked));
                    }
                    if (this.ConfirmAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Confirm", this.ConfirmAppointmentClicked));
                    }
                    if (this.WaitingAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Waiting", this.WaitingAppointmentClicked));
                    }
                    if (this.InServiceAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("In Service", this.InServiceAppointmentClicked));
                    }
                    if (this.FinishAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Finished", this.FinishAppointmentClicked));
                    }
                    if (this.CancelledAppointmentClicked != null)
                    {
                        this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Cancel", this.CancelledAppointmentClicked));
                    }
                }
                else
                {
                    // Compares times of day on BaseDate, so an empty or reversed range gives no
                    // menu.
                    if(this.SelectedStart < this.SelectedFinish)
                    {
                        if (this.AddAppointmentClicked != null)
                        {
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Add Appointment", this.AddAppointmentClicked));
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("-"));
                        }
                        if (this.AddScheduleClicked != null)
                        {
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Add Schedule", this.AddScheduleClicked));
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("-"));
                        }
                        if (this.NotAvailableClicked != null)
                        {
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Not Available", this.NotAvailableClicked));
                        }
                        if (this.AvailableClicked != null)
                        {
                            this.cmuSelectionOptions.MenuItems.Add(new MenuItem("Available", this.AvailableClicked));
                        }
                    }
                    
                }
                if (this.Visible && this.cmuSelectionOptions.MenuItems.Count > 0)
                {
                    this.cmuSelectionOptions.Show(this, e.Location);
                }
            }
            base.OnMouseUp(e);
        }

        public void SetOpeningHours(TimeSpan open, TimeSpan close)
        {
            this.Start = open;
            this.Finish = close;
        }

        public void ZoomOut()
        {
            this.Zoom(-ZoomStep);
        }

        public void ZoomIn()
        {
            this.Zoom(ZoomStep);
        }

        /// <summary>
        /// Hours outside StartHour..FinishHour−1 only repaint. Example: StartHour 7, BlockHeight
        /// 120 and hour 9 scrolls to 240, limited to the last usable value.
        /// </summary>
        public void ScrollToHour(int hour)
        {
            if (hour >= this.StartHour && hour < this.FinishHour)
            {
                // Refreshed first so Maximum matches the current hours and zoom, because setting
                // Value above Maximum throws.
                this.AdjustScrollbar();
                verticalScrollbar.Value = Math.Min(this.VerticalScrollBarValuePerHour * (hour - this.StartHour), verticalScrollbar.Maximum);
                if (verticalScrollbar.Value > this.VerticalScrollBarMaximumValue)
                    verticalScrollbar.Value = this.VerticalScrollBarMaximumValue;
            }
            Invalidate();
        }

        public void IncrementClosingHour(int amount)
        {
            // If the setter rejected the new hour, this scrolls to the current last hour instead.
            this.FinishHour += amount;
            this.ScrollToHour(this.FinishHour - 1);
        }

        public void IncrementOpeningHour(int amount)
        {
            this.StartHour += amount;
            this.ScrollToHour(this.StartHour);
        }

        //Passes delete press key to parent form
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // SelectedBlock may be null here and is passed on as is.
            if (e.KeyCode == Keys.Delete && this.AppointmentDeletePressed != null)
                AppointmentDeletePressed(this, this.SelectedBlock);
            if (e.KeyCode == Keys.Return && this.AppointmentEnterPressed != null)
                AppointmentEnterPressed(this, this.SelectedBlock);
            base.OnKeyDown(e);
        }
    }
}
