/*
 * Works as a property editor laid out as Name, Value and Category columns. Each AddProperty call
 * adds one row keyed by the property name, stamps it with the current category, and chooses the
 * Value cell's editor from the value's type. GetProperty and SetProperty find a row by that key or
 * by index, and they touch only its Value cell. SetCategory affects only rows added after it, and
 * the category starts as "General".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using BrireRen.SolveControls.Solve_iGrid;
using TenTec.Windows.iGridLib;

namespace BrireRen.SolveControls {
    public class SolvePropertyGrid : Solve_iGrid.Solve_iGrid {
        private IContainer components;
        private iGCellStyle SolvePropertyGridCol0CellStyle;
        private iGColHdrStyle SolvePropertyGridCol0ColHdrStyle;
        private iGCellStyle SolvePropertyGridCol1CellStyle;
        private iGColHdrStyle SolvePropertyGridCol1ColHdrStyle;
        private iGCellStyle SolvePropertyGridCol2CellStyle;
        private iGColHdrStyle SolvePropertyGridCol2ColHdrStyle;

        string category = "General";

        public SolvePropertyGrid() {
            this.InitializeComponent();
        }
        
        public SolvePropertyGrid(string key) : base(key) {
            this.InitializeComponent();
        }
        
        public void SetCategory(string category) {
            this.category = category;
        }
        /// <summary>
        /// value must not be null here, because its runtime type picks the editor.
        /// </summary>
        public iGCell AddProperty(string name, object value) {
            return AddProperty(name, value, value.GetType());
        }
        public object GetProperty(string name) {
            return Rows[name].Cells["Value"].Value;
        }
        /// <summary>
        /// Booleans become centred check boxes, and enums get a drop-down of every member with text
        /// editing turned off. DateTime cells use the short date format "{0:d}", and other types
        /// just get a typed cell. An enum with a null value starts on its first member, so the
        /// drop-down begins on a valid choice.
        /// </summary>
        public iGCell AddProperty(string name, object value, Type type) {
            iGRow row = Rows.Add();
            iGCell cell = row.Cells["Value"];
            row.Cells["Name"].Value = name;
            row.Cells["Category"].Value = this.category;
            row.Key = name;
            if (type == typeof(bool)) {
                cell.Type = iGCellType.Check; 
                cell.ImageAlign = iGContentAlignment.MiddleCenter;
            }
            else if (type.IsEnum) {
                iGDropDownList dropDownList = new iGDropDownList();
                Array choices = Enum.GetValues(type);

                foreach (object choice in choices)
                    dropDownList.Items.Add(choice);

                // Each enum cell gets its own style object that carries its own drop-down list.
                cell.Style = new iGCellStyle();
                cell.Style.DropDownControl = dropDownList;
                cell.Style.TypeFlags = iGCellTypeFlags.NoTextEdit;

                if (value == null)
                    value = choices.GetValue(0);
            }
            else if (type == typeof(DateTime)) {
                cell.FormatString = "{0:d}";
            }
            cell.ValueType = type;
            cell.Value = value;
            return cell;
        }
        public void SetProperty(int rowIndex, object value) {
            Rows[rowIndex].Cells["Value"].Value = value;
        }
        public void SetProperty(string name, object value) {
            Rows[name].Cells["Value"].Value = value;
        }
        /// <summary>
        /// Builds the cell from the value's runtime type as above, so value must not be null. File
        /// then adds an ellipsis button, and Password swaps the shown text for a fixed run of
        /// asterisks. Any other specialType adds nothing.
        /// </summary>
        public iGCell AddProperty(string name, object value, PropertyType specialType) {
            iGCell cell = AddProperty(name, value);
            switch (specialType) {
                case PropertyType.File:
                    cell.TypeFlags = iGCellTypeFlags.HasEllipsisButton;
                    break;
                case PropertyType.Password:
                    cell.FormatString = "********";
                    break;
            }
            return cell;
        }
        public void Clear() {
            Rows.Clear();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up three columns. Name is read-only on a control-coloured background, RowMode
        /// selects whole rows, and the columns resize automatically.
        /// </summary>
        private void InitializeComponent() {
            iGColPattern nameCol = new iGColPattern();
            iGColPattern valueCol = new iGColPattern();
            iGColPattern categoryCol = new iGColPattern();
            this.SolvePropertyGridCol0CellStyle = new iGCellStyle(true);
            this.SolvePropertyGridCol0ColHdrStyle = new iGColHdrStyle(true);
            this.SolvePropertyGridCol1CellStyle = new iGCellStyle(true);
            this.SolvePropertyGridCol1ColHdrStyle = new iGColHdrStyle(true);
            this.SolvePropertyGridCol2CellStyle = new iGCellStyle(true);
            this.SolvePropertyGridCol2ColHdrStyle = new iGColHdrStyle(true);
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // SolvePropertyGridCol0CellStyle
            // 
            this.SolvePropertyGridCol0CellStyle.BackColor = SystemColors.Control;
            this.SolvePropertyGridCol0CellStyle.ReadOnly = iGBool.True;
            // 
            // SolvePropertyGrid
            // 
            this.AutoResizeCols = true;
            nameCol.CellStyle = this.SolvePropertyGridCol0CellStyle;
            nameCol.ColHdrStyle = this.SolvePropertyGridCol0ColHdrStyle;
            nameCol.Key = "Name";
            nameCol.Text = "Name";
            nameCol.Width = 58;
            valueCol.CellStyle = this.SolvePropertyGridCol1CellStyle;
            valueCol.ColHdrStyle = this.SolvePropertyGridCol1ColHdrStyle;
            valueCol.Key = "Value";
            valueCol.Text = "Value";
            valueCol.Width = 76;
            categoryCol.CellStyle = this.SolvePropertyGridCol2CellStyle;
            categoryCol.ColHdrStyle = this.SolvePropertyGridCol2ColHdrStyle;
            categoryCol.Key = "Category";
            categoryCol.Text = "Category";
            this.Cols.AddRange(new iGColPattern[] {
                nameCol,
                valueCol,
                categoryCol});
            this.FocusRect = false;
            this.Header.Height = 22;
            this.RowMode = true;
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }

}
