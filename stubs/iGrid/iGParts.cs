// Stand-in for the commercial iGrid.NET control (TenTec.Windows.iGridLib): columns, rows, cells and
// styles, holding only what BrireRen calls. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TenTec.Windows.iGridLib
{
    public class iGCellStyle
    {
        public Color BackColor = Color.Empty;
        public iGBool ReadOnly = iGBool.NotSet;
        public iGDropDownList DropDownControl;
        public iGCellTypeFlags TypeFlags;
        public iGCellStyle() { }
        public iGCellStyle(bool global) { }
    }

    public class iGColHdrStyle
    {
        public iGColHdrStyle(bool global) { }
    }

    public class iGDropDownList
    {
        public readonly List<object> Items = new List<object>();
    }

    public class iGColPattern
    {
        public string Key, Text;
        public int Width = 60;
        public iGCellStyle CellStyle;
        public iGColHdrStyle ColHdrStyle;
    }

    public class iGCol : iGColPattern
    {
        public int Index;
    }

    public class iGColHdr
    {
        public object Value;
    }

    public class iGHeader
    {
        private iGrid grid;
        public int Height = 20;
        internal iGHeader(iGrid grid) { this.grid = grid; }

        /// <summary>
        /// One header cell per column, holding the column's text.
        /// </summary>
        public IEnumerable<iGColHdr> Cells
        {
            get
            {
                foreach (iGCol col in grid.Cols)
                    yield return new iGColHdr { Value = col.Text };
            }
        }
    }

    public class iGCell
    {
        private iGrid grid;
        private object value;
        private Type valueType;
        internal iGRow Row;
        internal iGCol Col;
        public string FormatString = "{0}";
        public iGCellType Type;
        public iGContentAlignment ImageAlign;
        public iGCellStyle Style;
        public iGCellTypeFlags TypeFlags;

        internal iGCell(iGrid grid, iGRow row, iGCol col) { this.grid = grid; Row = row; Col = col; }

        public object Value
        {
            get { return value; }
            set { this.value = value; grid.Invalidate(); }
        }

        /// <summary>
        /// The type edits are converted to: the one set, else the type of the value.
        /// </summary>
        public Type ValueType
        {
            get { return valueType ?? (value == null ? null : value.GetType()); }
            set { valueType = value; }
        }

        public string Text
        {
            get { return value == null ? "" : string.Format(FormatString, value); }
        }

        internal iGCellStyle EffectiveStyle
        {
            get { return Style ?? Col.CellStyle ?? new iGCellStyle(); }
        }

        internal bool ReadOnly
        {
            get { return EffectiveStyle.ReadOnly == iGBool.True; }
        }

        public Rectangle GetBounds(bool visibleOnly)
        {
            // visibleOnly is ignored in this stub, which always gives the whole cell's bounds; in
            // iGrid, true gives only the visible part of the cell.
            return grid.GetCellBounds(Row.Index, Col.Index);
        }
    }

    public class iGRowPattern
    {
        public int Height = 20;
    }

    public class iGRow : iGRowPattern
    {
        private iGrid grid;
        internal List<iGCell> CellList = new List<iGCell>();
        internal int TextHeight;
        public int Index;
        public string Key;
        public object Tag;
        public readonly iGCell RowTextCell;

        internal iGRow(iGrid grid)
        {
            this.grid = grid;
            RowTextCell = new iGCell(grid, this, null);
        }

        public iGRowCellCollection Cells
        {
            get { return new iGRowCellCollection(grid, this); }
        }

        /// <summary>
        /// Fits the row to its tallest cell text, and to its row text when that is shown.
        /// </summary>
        public void AutoHeight()
        {
            Height = grid.MeasureRow(this);
        }
    }

    public class iGRowCellCollection : IEnumerable
    {
        private iGrid grid;
        private iGRow row;
        internal iGRowCellCollection(iGrid grid, iGRow row) { this.grid = grid; this.row = row; }

        public iGCell this[int colIndex]
        {
            get
            {
                while (row.CellList.Count < grid.Cols.Count)
                    row.CellList.Add(new iGCell(grid, row, grid.Cols[row.CellList.Count]));
                return row.CellList[colIndex];
            }
        }

        public iGCell this[string colKey]
        {
            get { return this[grid.Cols[colKey].Index]; }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < grid.Cols.Count; i++)
                yield return this[i];
        }
    }

    public class iGColCollection : IEnumerable
    {
        private iGrid grid;
        private List<iGCol> cols = new List<iGCol>();
        internal iGColCollection(iGrid grid) { this.grid = grid; }

        public int Count { get { return cols.Count; } }
        public iGCol this[int index] { get { return cols[index]; } }

        public iGCol this[string key]
        {
            get
            {
                foreach (iGCol col in cols)
                    if (col.Key == key) return col;
                throw new ArgumentException("No column with the key " + key);
            }
        }

        public void AddRange(iGColPattern[] patterns)
        {
            foreach (iGColPattern pattern in patterns)
                cols.Add(new iGCol { Key = pattern.Key, Text = pattern.Text, Width = pattern.Width, CellStyle = pattern.CellStyle, ColHdrStyle = pattern.ColHdrStyle, Index = cols.Count });
            grid.Invalidate();
        }

        /// <summary>
        /// Fits each column to the widest of its header text and cell texts.
        /// </summary>
        public void AutoWidth()
        {
            foreach (iGCol col in cols)
                col.Width = grid.MeasureCol(col);
            grid.Invalidate();
        }

        public IEnumerator GetEnumerator() { return cols.GetEnumerator(); }
    }

    public class iGRowCollection : IEnumerable
    {
        private iGrid grid;
        private List<iGRow> rows = new List<iGRow>();
        internal iGRowCollection(iGrid grid) { this.grid = grid; }

        public int Count
        {
            get { return rows.Count; }
            set
            {
                while (rows.Count > value) rows.RemoveAt(rows.Count - 1);
                while (rows.Count < value) Add();
            }
        }

        public iGRow this[int index] { get { return rows[index]; } }

        public iGRow this[string key]
        {
            get
            {
                foreach (iGRow row in rows)
                    if (row.Key == key) return row;
                throw new ArgumentException("No row with the key " + key);
            }
        }

        public iGRow Add()
        {
            iGRow row = new iGRow(grid) { Index = rows.Count, Height = grid.DefaultRow.Height };
            rows.Add(row);
            grid.Invalidate();
            return row;
        }

        public void Clear()
        {
            rows.Clear();
            grid.Invalidate();
        }

        public void AutoHeight()
        {
            foreach (iGRow row in rows) row.AutoHeight();
        }

        public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
    }

    /// <summary>
    /// grid.Cells[rowIndex, column index or key].
    /// </summary>
    public class iGCellCollection
    {
        private iGrid grid;
        internal iGCellCollection(iGrid grid) { this.grid = grid; }
        public iGCell this[int rowIndex, int colIndex] { get { return grid.Rows[rowIndex].Cells[colIndex]; } }
        public iGCell this[int rowIndex, string colKey] { get { return grid.Rows[rowIndex].Cells[colKey]; } }
    }
}
