// Stand-in for the commercial iGrid.NET control (TenTec.Windows.iGridLib), which no registry serves.
// A plain grid: it holds columns, rows and cell values, paints them, and edits a cell in a text box
// or drop-down list over it. It holds only what BrireRen calls: see README.md.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TenTec.Windows.iGridLib
{
    /// <summary>
    /// A grid control that keeps column, row and cell collections, paints a header strip, every
    /// cell and, under a row, a wrapped row-text band when it has height. Cell positions come from
    /// summing column widths and row heights on demand, so hit testing walks every cell. A left
    /// click commits any open edit, makes the clicked cell current, then toggles a check cell or
    /// starts an edit: an OnRequestEdit override can take it as a custom edit, otherwise a
    /// drop-down list or text box is put over the cell. CommitEditCurCell clears the edit state
    /// before it runs the commit hooks and stores the value, and painting is skipped while
    /// BeginUpdate calls outnumber EndUpdate calls.
    /// </summary>
    public class iGrid : Control, ISupportInitialize
    {
        private const int CellPadding = 4;
        private int updating;
        private int editRow = -1, editCol = -1;
        private bool customEdit;
        private Control editor;

        public readonly iGColCollection Cols;
        public readonly iGRowCollection Rows;
        public readonly iGCellCollection Cells;
        public readonly iGHeader Header;
        public readonly iGRowPattern DefaultRow = new iGRowPattern();
        public iGControlPaintAppearance Appearance;
        public iGBorderStyle BorderStyle;
        public bool SingleClickEdit, AutoResizeCols, FocusRect, RowMode, RowTextVisible;

        /// <summary>
        /// The key is kept as it is given; nothing checks it.
        /// </summary>
        public readonly string LicenseKey;

        public iGrid(string key)
        {
            LicenseKey = key;
            Cols = new iGColCollection(this);
            Rows = new iGRowCollection(this);
            Cells = new iGCellCollection(this);
            Header = new iGHeader(this);
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        public void BeginInit() { }
        public void EndInit() { }

        public iGCell CurCell { get; private set; }

        public void BeginUpdate() { updating++; }

        public void EndUpdate()
        {
            if (updating > 0) updating--;
            Invalidate();
        }

        public void SetCurCell(int rowIndex, int colIndex)
        {
            CurCell = Cells[rowIndex, colIndex];
            Invalidate();
        }

        #region Layout

        internal Rectangle GetCellBounds(int rowIndex, int colIndex)
        {
            int x = 0, y = Header.Height;
            for (int i = 0; i < colIndex; i++) x += Cols[i].Width;
            for (int i = 0; i < rowIndex; i++) y += Rows[i].Height;
            iGRow row = Rows[rowIndex];
            return new Rectangle(x, y, Cols[colIndex].Width, row.Height - row.TextHeight);
        }

        internal int MeasureCol(iGCol col)
        {
            int width = TextRenderer.MeasureText(col.Text ?? "", Font).Width;
            foreach (iGRow row in Rows)
                width = Math.Max(width, TextRenderer.MeasureText(row.Cells[col.Index].Text, Font).Width);
            return width + CellPadding * 2;
        }

        internal int MeasureRow(iGRow row)
        {
            int height = Font.Height;
            foreach (iGCell cell in row.Cells)
                height = Math.Max(height, TextRenderer.MeasureText(cell.Text, Font).Height);
            row.TextHeight = 0;
            if (RowTextVisible && row.RowTextCell.Text != "")
            {
                int width = Math.Max(TotalWidth, 1);
                row.TextHeight = TextRenderer.MeasureText(row.RowTextCell.Text, Font, new Size(width, 0), TextFormatFlags.WordBreak).Height + CellPadding;
            }
            return height + CellPadding + row.TextHeight;
        }

        private int TotalWidth
        {
            get
            {
                int width = 0;
                foreach (iGCol col in Cols) width += col.Width;
                return width;
            }
        }

        private bool HitTest(Point point, out int rowIndex, out int colIndex)
        {
            rowIndex = colIndex = -1;
            for (int r = 0; r < Rows.Count; r++)
                for (int c = 0; c < Cols.Count; c++)
                    if (GetCellBounds(r, c).Contains(point))
                    {
                        rowIndex = r;
                        colIndex = c;
                        return true;
                    }
            return false;
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            if (updating > 0) return;
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int x = 0;
            foreach (iGCol col in Cols)
            {
                Rectangle rect = new Rectangle(x, 0, col.Width, Header.Height);
                g.FillRectangle(SystemBrushes.Control, rect);
                g.DrawRectangle(SystemPens.ControlDark, rect);
                TextRenderer.DrawText(g, col.Text, Font, rect, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                x += col.Width;
            }
            for (int r = 0; r < Rows.Count; r++)
            {
                iGRow row = Rows[r];
                Rectangle rect = Rectangle.Empty;
                for (int c = 0; c < Cols.Count; c++)
                {
                    rect = GetCellBounds(r, c);
                    PaintCell(g, Cells[r, c], rect);
                }
                if (row.TextHeight > 0)
                {
                    Rectangle textRect = new Rectangle(0, rect.Bottom, TotalWidth, row.TextHeight);
                    TextRenderer.DrawText(g, row.RowTextCell.Text, Font, textRect, SystemColors.GrayText, TextFormatFlags.WordBreak);
                    g.DrawRectangle(SystemPens.ControlLight, textRect);
                }
            }
            base.OnPaint(e);
        }

        private void PaintCell(Graphics g, iGCell cell, Rectangle rect)
        {
            Color back = cell.EffectiveStyle.BackColor;
            if (cell == CurCell) back = SystemColors.Highlight;
            if (!back.IsEmpty) g.FillRectangle(new SolidBrush(back), rect);
            if (cell.Type == iGCellType.Check)
            {
                Rectangle box = new Rectangle(rect.X + (rect.Width - 13) / 2, rect.Y + (rect.Height - 13) / 2, 13, 13);
                ControlPaint.DrawCheckBox(g, box, true.Equals(cell.Value) ? ButtonState.Checked : ButtonState.Normal);
            }
            else
            {
                TextRenderer.DrawText(g, cell.Text, Font, rect, cell == CurCell ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            g.DrawRectangle(SystemPens.ControlLight, rect);
        }

        #endregion

        #region Editing

        /// <summary>
        /// A left click ends any edit, makes the cell under it current and, unless it is read-only,
        /// toggles a check cell or asks to edit it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            CommitEditCurCell();
            int rowIndex, colIndex;
            if (e.Button == MouseButtons.Left && HitTest(e.Location, out rowIndex, out colIndex))
            {
                SetCurCell(rowIndex, colIndex);
                iGCell cell = CurCell;
                if (!cell.ReadOnly)
                {
                    if (cell.Type == iGCellType.Check)
                        cell.Value = !true.Equals(cell.Value);
                    else
                        BeginEdit(rowIndex, colIndex);
                }
            }
            base.OnMouseDown(e);
        }

        private void BeginEdit(int rowIndex, int colIndex)
        {
            iGRequestEditEventArgs request = new iGRequestEditEventArgs(rowIndex, colIndex);
            OnRequestEdit(request);
            iGCell cell = Cells[rowIndex, colIndex];
            iGCellStyle style = cell.EffectiveStyle;
            if (!request.DoDefault)
            {
                customEdit = true;
            }
            else if (style.DropDownControl != null)
            {
                ComboBox list = new ComboBox();
                list.DropDownStyle = ComboBoxStyle.DropDownList;
                list.Items.AddRange(style.DropDownControl.Items.ToArray());
                list.SelectedItem = cell.Value;
                list.SelectionChangeCommitted += delegate { CommitEditCurCell(); };
                editor = list;
            }
            else if (((cell.TypeFlags | style.TypeFlags) & iGCellTypeFlags.NoTextEdit) == 0)
            {
                TextBox box = new TextBox();
                box.Text = cell.Value == null ? "" : cell.Value.ToString();
                box.KeyDown += new KeyEventHandler(editor_KeyDown);
                box.KeyUp += delegate(object sender, KeyEventArgs e) { OnTextBoxKeyUp(new iGTextBoxKeyUpEventArgs(editRow, editCol, e.KeyCode)); };
                editor = box;
            }
            else
            {
                return;
            }
            editRow = rowIndex;
            editCol = colIndex;
            if (editor != null)
            {
                editor.Bounds = cell.GetBounds(true);
                editor.Leave += delegate { CommitEditCurCell(); };
                Controls.Add(editor);
                editor.Focus();
            }
        }

        private void editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                CommitEditCurCell();
            }
        }

        /// <summary>
        /// Ends the edit in progress: OnBeforeCommitEdit, the editor's value stored unless the
        /// result is Cancel (text converted to the cell's ValueType), then OnAfterCommitEdit, and
        /// OnQuitCustomEdit for a custom edit.
        /// </summary>
        public void CommitEditCurCell()
        {
            if (editRow < 0) return;
            int rowIndex = editRow, colIndex = editCol;
            Control box = editor;
            bool custom = customEdit;
            editRow = editCol = -1;
            editor = null;
            customEdit = false;
            if (box != null)
            {
                Controls.Remove(box);
                box.Dispose();
            }
            iGCell cell = Cells[rowIndex, colIndex];
            iGBeforeCommitEditEventArgs before = new iGBeforeCommitEditEventArgs(rowIndex, colIndex, box is TextBox ? box.Text : null);
            OnBeforeCommitEdit(before);
            if (before.Result != iGEditResult.Cancel)
            {
                if (box is ComboBox)
                    cell.Value = ((ComboBox)box).SelectedItem;
                else if (box is TextBox)
                    cell.Value = Parse(before.NewText, cell.ValueType, cell.Value);
            }
            OnAfterCommitEdit(new iGAfterCommitEditEventArgs(rowIndex, colIndex));
            if (custom) OnQuitCustomEdit(EventArgs.Empty);
            Invalidate();
        }

        private static object Parse(string text, Type type, object oldValue)
        {
            try
            {
                if (type == null || type == typeof(string)) return text;
                if (type.IsEnum) return Enum.Parse(type, text);
                return Convert.ChangeType(text, type);
            }
            catch (FormatException)
            {
                return oldValue;
            }
        }

        protected virtual void OnRequestEdit(iGRequestEditEventArgs e) { }
        protected virtual void OnBeforeCommitEdit(iGBeforeCommitEditEventArgs e) { }
        protected virtual void OnAfterCommitEdit(iGAfterCommitEditEventArgs e) { }
        protected virtual void OnQuitCustomEdit(EventArgs e) { }
        protected virtual void OnTextBoxKeyUp(iGTextBoxKeyUpEventArgs e) { }

        #endregion
    }
}
