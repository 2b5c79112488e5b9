/*
 * Extends the iGrid control so that rows are filled from ISolve_iGridRow objects, DateTime cells
 * are edited through a hidden DateTimePicker, and arrow keys move between cells while a text
 * editor is open. A right-click menu offers print preview and export. FillRows sizes the grid and
 * calls UpdateRow for each row; UpdateRow copies values by column key and keeps the source object
 * in the row's Tag. Date editing shares editCell, accept, customEdit and the picker across
 * OnRequestEdit, dtpEdit_Leave, OnBeforeCommitEdit, OnAfterCommitEdit and OnQuitCustomEdit. Dates
 * in DateTime.MinValue's year are shown without a year and keep that year through editing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using BrireRen.SolveControls.Solve_iGrid;
using BrireRen.Utilities;
using TenTec.Windows.iGridLib;
using TenTec.Windows.iGridLib.Printing;
using BrireRen.Forms;

namespace BrireRen.SolveControls.Solve_iGrid
{
    public class Solve_iGrid : iGrid
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The DateTime cell open in the picker. OnRequestEdit sets it, and dtpEdit_Leave writes
        /// the picked date back to it.
        /// </summary>
        private iGCell editCell;

        /// <summary>
        /// OnRequestEdit sets both flags. accept lets dtpEdit_Leave write the picker value into
        /// editCell, and customEdit tells OnQuitCustomEdit to return focus to the grid.
        /// </summary>
        private bool accept = false;
        private bool customEdit = false;

        private DateTimePicker dtpEdit;

        private SaveFileDialog sfdExportGrid;

        /// <summary>
        /// Init applies whatever value this holds at construction through SetEditMode.
        /// </summary>
        private DateTimeEditMode dateTimeEditMode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            //
            // iGrid
            //
            this.Appearance = iGControlPaintAppearance.Flat3D;
            this.BorderStyle = iGBorderStyle.Flat;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Header.Height = 21;
            this.SingleClickEdit = true;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Custom accessors over private delegates let OnMouseUp test for subscribers and pass the
        /// combined delegate straight to the menu items.
        /// </summary>
        private EventHandler printClicked;
        public event EventHandler PrintClicked
        {
            add
            {
                printClicked += value;
            }
            remove
            {
                printClicked -= value;
            }
        }

        private EventHandler exportClicked;
        public event EventHandler ExportClicked
        {
            add
            {
                exportClicked += value;
            }
            remove
            {
                exportClicked -= value;
            }
        }

        /// <summary>
        /// Setting this reconfigures the picker through SetEditMode, which then stores the mode.
        /// </summary>
        public DateTimeEditMode DateTimeEditMode
        {
            get
            {
                return dateTimeEditMode;
            }
            set
            {
                SetEditMode(value);
            }
        }

        /// <summary>
        /// Passes a fixed license key to iGrid. The other constructor takes the key from the
        /// caller, and both end in Init.
        /// </summary>
        public Solve_iGrid()
            : base("YOUR_IGRID_LICENSE_KEY")
        {
            this.Init();
        }
        public Solve_iGrid(string key)
            : base(key)
        {
            this.Init();
        }

        /// <summary>
        /// dtpEdit is created here before SetEditMode is called, because SetEditMode writes to the
        /// picker.
        /// </summary>
        private void Init()
        {
            InitializeComponent();

            this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);

            // Starts empty; OnMouseUp fills it on the first right-click.
            this.ContextMenu = new ContextMenu();

            sfdExportGrid = new SaveFileDialog();
            // FilterIndex 1 is the .xls entry and 2 is the .csv entry, and the export handler
            // branches on these.
            sfdExportGrid.DefaultExt = "xls";
            sfdExportGrid.Filter = "Excel XML File (*.xls)|*.xls|Comma Delimited File (*.csv)|*.csv";

            dtpEdit = new DateTimePicker();
            // The picker is a hidden child of the grid. It is moved over a cell and shown only
            // while a DateTime cell is being edited.
            dtpEdit.Visible = false;
            SetEditMode(dateTimeEditMode);
            // Losing focus from the picker is what commits its value, through dtpEdit_Leave.
            dtpEdit.Leave += new EventHandler(dtpEdit_Leave);
            this.Controls.Add(dtpEdit);
        }

        private void SetEditMode(DateTimeEditMode dateTimeEditMode)
        {
            // Time mode shows hour, minute and AM/PM in an up-down spinner. Any other mode shows a
            // short date with a drop-down calendar.
            if (dateTimeEditMode == DateTimeEditMode.Time)
            {
                dtpEdit.Format = DateTimePickerFormat.Custom;
                dtpEdit.CustomFormat = "h:mm tt";
                dtpEdit.ShowUpDown = true;
            }
            else
            {
                dtpEdit.Format = DateTimePickerFormat.Short;
                dtpEdit.ShowUpDown = false;
            }
            this.dateTimeEditMode = dateTimeEditMode;
        }

        #region Grid Building

        /// <summary>
        /// Looks up each column's value in solveRow by the column's key, and the row text by the
        /// key "RowText". solveRow is stored in Tag so callers can get the source object back from
        /// the row.
        /// </summary>
        public void UpdateRow(int rowIndex, ISolve_iGridRow solveRow)
        {
            for (int colIndex = 0; colIndex < this.Cols.Count; colIndex++)
            {
                iGCol col = this.Cols[colIndex];
                object value = solveRow.GetValue(col.Key);
                this.Cells[rowIndex, col.Key].Value = value;
                // The check matches the exact type. A DateTime in DateTime.MinValue's year (year
                // 1) is treated as a date without a year: 5 March of year 1 shows as "05 Mar",
                // while any other year adds the year.
                if (value != null && value.GetType() == typeof(DateTime))
                {
                    DateTime dateValue = (DateTime)value;
                    if(dateValue.Year == DateTime.MinValue.Year)
                        this.Cells[rowIndex, col.Key].FormatString = "{0:dd MMM}";
                    else
                        this.Cells[rowIndex, col.Key].FormatString = "{0:dd MMM yyyy}";
                }
            }

            // if the RowText is shown update it also and autosize the row
            if (this.RowTextVisible)
            {
                // AutoHeight runs after the text is set, so the row grows to fit it.
                this.Rows[rowIndex].RowTextCell.Value = solveRow.GetValue("RowText");
                this.Rows[rowIndex].AutoHeight();
            }

            this.Rows[rowIndex].Tag = solveRow;
        }

        /// <summary>
        /// Sets the row count to the array length and fills every row between BeginUpdate and
        /// EndUpdate.
        /// </summary>
        public void FillRows(ISolve_iGridRow[] solveRows)
        {
            // Set before rows are created, so new rows start at height 20 before autosizing.
            this.DefaultRow.Height = 20;

            try
            {
                this.BeginUpdate();
                // A null array returns early and keeps the existing rows, but the finally block
                // still ends the update and autosizes.
                if (solveRows == null) return;
                this.Rows.Count = solveRows.Length;

                for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
                {
                    UpdateRow(rowIndex, solveRows[rowIndex]);
                }
            }
            finally
            {
                this.EndUpdate();
                // Autosizing runs after EndUpdate, over the final contents.
                this.Cols.AutoWidth();
                this.Rows.AutoHeight();
            }
        }

        #endregion Grid Building

        #region iGrid Events

        #region Keyboard Overrides

        /// <summary>
        /// While a cell's text box is open, an arrow key commits the edit and moves one cell. A
        /// move past an edge only commits: Up in row 0 gives changeRow -1, which fails the bounds
        /// check.
        /// </summary>
        protected override void OnTextBoxKeyUp(iGTextBoxKeyUpEventArgs e)
        {
            bool move = true;
            int changeRow = e.RowIndex,
                changeCol = e.ColIndex;
            switch (e.KeyValue)
            {
                case Keys.Up:
                    changeRow--; break;
                case Keys.Down:
                    changeRow++; break;
                case Keys.Left:
                    changeCol--; break;
                case Keys.Right:
                    changeCol++; break;
                default:
                    move = false; break;
            }

            if (move)
            {
                // Committing before the move keeps the typed value in the cell being left.
                this.CommitEditCurCell();
                if (((changeCol >= 0) && (changeCol < this.Cols.Count)) && ((changeRow >= 0) && (changeRow < this.Rows.Count)))
                    this.SetCurCell(changeRow, changeCol);
            }

            base.OnTextBoxKeyUp(e);
        }

        #endregion Keyboard Overrides

        #region Mouse Overrides
        /// <summary>
        /// On the first right-click this builds the Print and Export items, then shows the menu at
        /// the click point.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.ContextMenu.MenuItems.Count == 0)
                {
                    // When no outside handler is subscribed, the built-in print or export handler
                    // is attached. The delegate is captured when the item is added, so a handler
                    // subscribed after the menu is built does not reach these items.
                    if (printClicked == null)
                        this.PrintClicked += new System.EventHandler(Solve_iGrid_PrintClicked);
                    if (exportClicked == null)
                        this.ExportClicked += new System.EventHandler(Solve_iGrid_ExportClicked);
                    this.ContextMenu.MenuItems.Add("Print", printClicked);
                    this.ContextMenu.MenuItems.Add("Export", exportClicked);
                }

                this.ContextMenu.Show(this, e.Location);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Opens a print preview with the grid's Name as the document header, today's date on the
        /// left of the footer and the page count on the right. Cell controls print blank, and
        /// column widths are fitted to the page.
        /// </summary>
        private void Solve_iGrid_PrintClicked(object sender, System.EventArgs e)
        {
            iGPrintManager pm = new iGPrintManager();
            pm.PrintCellControls = iGPrintCellControls.Blank;
            pm.PrintingOptions = iGPrintingOptions.PrintDocumentHeader;
            pm.FitColWidths = true;
            pm.DocumentHeader.MiddleSection.Text = this.Name;
            pm.DocumentHeader.MiddleSection.Font = new Font("Arial", 18);
            pm.PageFooter.LeftSection.Text = DateTime.Now.Date.ToLongDateString();
            pm.PageFooter.RightSection.Text = "Page %[PageNumber] of %[PageCount]";
            pm.PrintPreview(this);
        }

        private void Solve_iGrid_ExportClicked(object sender, System.EventArgs e)
        {
            // The suggested file name is the grid's Name with its spaces removed, an underscore,
            // and a date-time stamp.
            sfdExportGrid.FileName = this.Name.Replace(" ", "") + "_" + Utilities.Utilities.DateTimeStamp();
            if (sfdExportGrid.ShowDialog(this) == DialogResult.OK)
            {
                bool exported = false;

                // FilterIndex is 1-based: 1 matches the xls filter and 2 the csv filter. Any other
                // value goes to ExportUnknown.
                if (sfdExportGrid.FilterIndex == 1)
                {
                    exported = Utilities.GenericExport.ExportToXML(sfdExportGrid.FileName, this.GridObjects);
                }
                else if (sfdExportGrid.FilterIndex == 2)
                {
                    exported = Utilities.GenericExport.ExportToCSV(sfdExportGrid.FileName, this.GridObjects);
                }
                else
                {
                    exported = Utilities.GenericExport.ExportUnknown(sfdExportGrid.FileName, this.GridObjects);
                }

                if (exported)
                {
                    // On success the exported file is opened with its associated program.
                    Process.Start(sfdExportGrid.FileName);
                }
                else
                {
                    ErrorMessageBox.Show("This grid was not successfully exported.");
                }
            }
        }

        /// <summary>
        /// Builds a table of values. Its first list holds the column header values, followed by one
        /// list of cell values for each grid row. Any exception during the walk returns null
        /// instead of a partial table, and that null is what the export calls receive.
        /// </summary>
        private List<List<Object>> GridObjects
        {
            get
            {
                List<List<Object>> returnList = new List<List<Object>>();
                try
                {
                    List<Object> headers = new List<Object>();
                    foreach (iGColHdr col in this.Header.Cells) headers.Add(col.Value);
                    returnList.Add(headers);
                    foreach (iGRow row in this.Rows)
                    {
                        List<Object> rowList = new List<Object>();
                        foreach (iGCell cell in row.Cells)
                            rowList.Add(cell.Value);
                        returnList.Add(rowList);
                    }
                }
                catch (Exception)
                {
                    returnList = null;
                }
                return returnList;
            }
        }
        #endregion

        #region Editing Overrides

        /// <summary>
        /// For DateTime cells the built-in editor is suppressed, and the picker is placed over the
        /// cell's bounds and focused instead. Other cells edit normally.
        /// </summary>
        protected override void OnRequestEdit(iGRequestEditEventArgs e)
        {
            iGCell cell = this.Cells[e.RowIndex, e.ColIndex];
            if (cell.ValueType == typeof(DateTime))
            {
                editCell = cell;
                e.DoDefault = false;
                dtpEdit.Bounds = cell.GetBounds(true);
                // An empty cell starts the picker at today. A date in DateTime.MinValue's year, shown
                // without a year, is edited in this year, as the picker starts at 1753. The direct
                // cast throws if a DateTime-typed cell holds another value type.
                DateTime value = cell.Value == null ? DateTime.Today : (DateTime)cell.Value;
                dtpEdit.Value = value.Year == DateTime.MinValue.Year ? value.AddYears(DateTime.Today.Year - value.Year) : value;
                dtpEdit.Visible = true;
                dtpEdit.Focus();
                // These flags let dtpEdit_Leave and OnQuitCustomEdit finish this edit.
                accept = true;
                customEdit = true;
            }
            base.OnRequestEdit(e);
        }

        /// <summary>
        /// When focus leaves a visible picker, the picked date, with its year restored by
        /// PickedDate, is written to editCell and the picker is hidden.
        /// </summary>
        private void dtpEdit_Leave(object sender, System.EventArgs e)
        {
            if (dtpEdit.Visible)
            {
                if (accept)
                {
                    editCell.Value = PickedDate(editCell);
                }
                dtpEdit.Visible = false;
            }
        }

        /// <summary>
        /// Cancels the grid's own commit for DateTime cells so text-editor input does not overwrite
        /// the date. The value comes from the picker instead.
        /// </summary>
        protected override void OnBeforeCommitEdit(iGBeforeCommitEditEventArgs e)
        {
            iGCell cell = this.Cells[e.RowIndex, e.ColIndex];
            if (cell.ValueType == typeof(DateTime))
            {
                e.Result = iGEditResult.Cancel;
            }
            base.OnBeforeCommitEdit(e);
        }

        /// <summary>
        /// Writes the picker's date into a DateTime cell and hides the picker.
        /// </summary>
        protected override void OnAfterCommitEdit(iGAfterCommitEditEventArgs e)
        {
            iGCell cell = this.Cells[e.RowIndex, e.ColIndex];
            if (cell.ValueType == typeof(DateTime))
            {
                cell.Value = PickedDate(cell);
                dtpEdit.Visible = false;
            }
            base.OnAfterCommitEdit(e);
        }

        /// <summary>
        /// The picker's date, put back in DateTime.MinValue's year when the cell's date was in it.
        /// </summary>
        private DateTime PickedDate(iGCell cell)
        {
            DateTime picked = dtpEdit.Value;
            // Picking 7 March of the current year for a cell holding 5 March of year 1 stores 7
            // March of year 1.
            if (cell.Value is DateTime && ((DateTime)cell.Value).Year == DateTime.MinValue.Year)
            {
                return picked.AddYears(DateTime.MinValue.Year - picked.Year);
            }
            return picked;
        }

        /// <summary>
        /// When a custom edit ends, focus returns from the picker to the grid. The flag is then
        /// cleared so later quits leave focus alone.
        /// </summary>
        protected override void OnQuitCustomEdit(EventArgs e)
        {
            if (customEdit)
            {
                Focus();
                customEdit = false;
            }
            base.OnQuitCustomEdit(e);
        }

        #endregion
        #endregion iGrid Events
    }
}
