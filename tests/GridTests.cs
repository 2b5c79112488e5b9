/*
 * Tests Solve_iGrid and SolvePropertyGrid. It covers filling rows from ISolve_iGridRow objects,
 * editing date and text cells through the in-cell editors, the right-click Print and Export menu,
 * and each kind of value a property row can hold. Grids that need mouse input are first placed on
 * a shown form. Clicks and keys reach them through their protected handlers rather than through
 * real input.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BrireRen.Objects;
using BrireRen.SolveControls;
using BrireRen.SolveControls.Solve_iGrid;
using TenTec.Windows.iGridLib;
using Xunit;

namespace BrireRen.Tests
{
    public class GridTests
    {
        /// <summary>
        /// The keys must match the column keys Name and Date. RowText is kept apart from the
        /// columns and shown as the row text, as the fill test checks.
        /// </summary>
        private static Solve_iGridRow Row(string name, DateTime date, string rowText)
        {
            Solve_iGridRow row = new Solve_iGridRow();
            row.AddKeyValue("Name", name);
            row.AddKeyValue("Date", date);
            row.AddKeyValue("RowText", rowText);
            return row;
        }

        /// <summary>
        /// The second row's date has year 1, which the grid treats as a date without a year. Such a
        /// date is shown as day and month only, and is exported with year 1900.
        /// </summary>
        private static Solve_iGrid Grid()
        {
            Solve_iGrid grid = new Solve_iGrid();
            grid.Name = "Visit list";
            grid.Cols.AddRange(new[] { new iGColPattern { Key = "Name", Text = "Name" }, new iGColPattern { Key = "Date", Text = "Date" } });
            grid.FillRows(new[] { Row("Ann", new DateTime(2026, 3, 5), "first visit"), Row("Bob", new DateTime(1, 7, 9), "") });
            return grid;
        }

        [Fact]
        public void FillRowsShowsValuesDatesRowTextAndTag()
        {
            Solve_iGrid grid = new Solve_iGrid();
            grid.Cols.AddRange(new[] { new iGColPattern { Key = "Name", Text = "Name" }, new iGColPattern { Key = "Date", Text = "Date" } });
            // RowText must be visible for the first row, which carries row text, to be taller than
            // the default row.
            grid.RowTextVisible = true;
            Report report = new Report();
            report.Name = "Sales";
            report.Description = "All sales";
            // A Report is also an ISolve_iGridRow, so it fills a row beside plain rows. Its name
            // goes to the Name cell and its description to the row text.
            ISolve_iGridRow[] rows = { Row("Ann", new DateTime(2026, 3, 5), "first visit"), Row("Bob", new DateTime(1, 7, 9), "yearly"), report };
            grid.FillRows(rows);

            Assert.Equal(3, grid.Rows.Count);
            // Dates are shown as a two-digit day, a short month name and a four-digit year. The
            // year-1 date drops the year.
            Assert.Equal("05 Mar 2026", grid.Cells[0, "Date"].Text);
            Assert.Equal("09 Jul", grid.Cells[1, "Date"].Text);
            Assert.Equal("Sales", grid.Cells[2, "Name"].Text);
            Assert.Equal("All sales", grid.Rows[2].RowTextCell.Value);
            // Each row's Tag is the very object it was filled from.
            Assert.Same(rows[1], grid.Rows[1].Tag);
            Assert.True(grid.Rows[0].Height > grid.DefaultRow.Height);

            // Filling with null leaves the existing rows in place instead of clearing them.
            // UpdateRow then rewrites row 0 from a new row object.
            grid.FillRows(null);
            Assert.Equal(3, grid.Rows.Count);
            grid.UpdateRow(0, Row("Cy", new DateTime(2025, 1, 2), ""));
            Assert.Equal("Cy", grid.Cells[0, 0].Value);
        }

        [Fact]
        public void DateCellsEditInThePickerAndArrowsMoveTheCurrentCell()
        {
            // Clicking a date cell shows a single DateTimePicker loaded with the cell's date.
            // Clicking another cell writes the picked date back and hides the picker.
            Solve_iGrid grid = UI.Shown(Grid());
            Rectangle date = grid.Cells[0, "Date"].GetBounds(true);
            UI.Click(grid, MouseButtons.Left, date.X + 5, date.Y + 5);
            DateTimePicker picker = grid.Controls.OfType<DateTimePicker>().Single();
            Assert.True(picker.Visible);
            Assert.Equal(new DateTime(2026, 3, 5), picker.Value);

            picker.Value = new DateTime(2026, 4, 1);
            Rectangle name = grid.Cells[0, "Name"].GetBounds(true);
            UI.Click(grid, MouseButtons.Left, name.X + 5, name.Y + 5);
            Assert.Equal(new DateTime(2026, 4, 1), grid.Cells[0, "Date"].Value);
            Assert.False(picker.Visible);

            // A date without a year is picked in this year and keeps having none; an empty date
            // starts at today.
            date = grid.Cells[1, "Date"].GetBounds(true);
            UI.Click(grid, MouseButtons.Left, date.X + 5, date.Y + 5);
            Assert.Equal(new DateTime(DateTime.Today.Year, 7, 9), picker.Value);
            picker.Value = new DateTime(DateTime.Today.Year, 7, 10);
            UI.Click(grid, MouseButtons.Left, name.X + 5, name.Y + 5);
            Assert.Equal(new DateTime(1, 7, 10), grid.Cells[1, "Date"].Value);
            // Setting ValueType first lets the cell hold a null DateTime, which is the empty case
            // the earlier comment describes.
            grid.Cells[1, "Date"].ValueType = typeof(DateTime);
            grid.Cells[1, "Date"].Value = null;
            UI.Click(grid, MouseButtons.Left, date.X + 5, date.Y + 5);
            Assert.Equal(DateTime.Today, picker.Value);
            UI.Click(grid, MouseButtons.Left, name.X + 5, name.Y + 5);

            // The last Name click opened a text box. Releasing Down in it commits the text, moves
            // the current cell one row down and removes the box.
            TextBox box = grid.Controls.OfType<TextBox>().Single();
            box.Text = "Anna";
            UI.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.Down));
            Assert.Equal("Anna", grid.Cells[0, "Name"].Value);
            Assert.Same(grid.Cells[1, "Name"], grid.CurCell);
            Assert.Empty(grid.Controls.OfType<TextBox>());
        }

        [Fact]
        public void RightClickExportsAndPrints()
        {
            Solve_iGrid grid = UI.Shown(Grid());
            // RightClick closes the menu once it pops up, so the test does not block on it.
            UI.RightClick(grid, grid.ContextMenu, 5, 5);
            Assert.Equal(new[] { "Print", "Export" }, grid.ContextMenu.MenuItems.Cast<MenuItem>().Select(m => m.Text));

            // The export target is a fresh test path with an xls extension. The save-dialog answer
            // types it into the file-name combo, skipping any combo whose text holds a filter
            // pattern, and then clicks Save.
            string file = Path.ChangeExtension(TestDatabase.NewPath(), ".xls");
            UI.OnDialog("DialogForm", dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*.")).Text = file;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            // Mono's Process.Start refuses to open the written file here (Access denied); the
            // export itself is what is checked.
            Record.Exception(() => grid.ContextMenu.MenuItems[1].PerformClick());
            XmlDocument workbook = new XmlDocument();
            workbook.Load(file);
            // The file is spreadsheet XML holding the headings and then each row. Dates are
            // written in ISO form, and the year-1 date is moved to 1900.
            Assert.Equal(new[] { "Name", "Date", "Ann", "2026-03-05T00:00:00", "Bob", "1900-07-09T00:00:00" },
                workbook.GetElementsByTagName("Data", "urn:schemas-microsoft-com:office:spreadsheet").Cast<XmlNode>().Select(n => n.InnerText));

            // The preview's pages draw 80 rows between them: none is drawn twice.
            grid.FillRows(Enumerable.Range(0, 80).Select(i => Row("Visit " + i, new DateTime(2026, 3, 5), "")).ToArray());
            // The preview dialog is captured and closed at once. Its document is then printed
            // again through a PreviewPrintController to get the page images.
            PrintPreviewDialog preview = null;
            UI.OnDialog("PrintPreviewDialog", dialog => { preview = (PrintPreviewDialog)dialog; dialog.Close(); });
            grid.ContextMenu.MenuItems[0].PerformClick();
            PreviewPrintController controller = new PreviewPrintController();
            preview.Document.PrintController = controller;
            preview.Document.Print();
            Margins margins = preview.Document.DefaultPageSettings.Margins;
            int rows = 0;
            foreach (PreviewPageInfo page in controller.GetPreviewPageInfo())
            {
                // A grey line tops the heading and ends it and each row, above the footer.
                Bitmap image = new Bitmap(page.Image);
                // Each page starts with two grey lines for the heading, one on top and one ending
                // it, so two are subtracted before counting. Every other grey run between the top
                // margin and the footer band ends one row. Counting only the first pixel of each
                // run keeps a thick line from counting twice.
                rows -= 2;
                for (int y = margins.Top; y < image.Height - margins.Bottom - 15; y++)
                    if (image.GetPixel(margins.Left + 1, y).ToArgb() == Color.Gray.ToArgb() && image.GetPixel(margins.Left + 1, y - 1).ToArgb() != Color.Gray.ToArgb()) rows++;
            }
            Assert.Equal(80, rows);
        }

        [Fact]
        public void PropertyGridShowsEachKindOfValue()
        {
            // AddProperty returns the new value cell. This one is read back from a grid that is
            // never shown.
            Assert.Equal(true, new SolvePropertyGrid("key").AddProperty("Active", true).Value);
            SolvePropertyGrid grid = UI.Shown(new SolvePropertyGrid());
            iGCell check = grid.AddProperty("Active", true);
            // A null value with an enum type starts at GroupDate.Day and is edited in a combo that
            // lists every member in Enum.GetValues order.
            iGCell choice = grid.AddProperty("Group", null, typeof(GroupDate));
            iGCell date = grid.AddProperty("Start", new DateTime(2026, 5, 6));
            grid.AddProperty("Count", 3);
            iGCell file = grid.AddProperty("Logo", "logo.png", PropertyType.File);
            iGCell password = grid.AddProperty("Secret", "hunter2", PropertyType.Password);

            // A bool becomes a check cell, and one click flips it to false.
            Assert.Equal(iGCellType.Check, check.Type);
            Rectangle bounds = check.GetBounds(true);
            UI.Click(grid, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
            Assert.Equal(false, grid.GetProperty("Active"));

            Assert.Equal(GroupDate.Day, choice.Value);
            bounds = choice.GetBounds(true);
            UI.Click(grid, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
            ComboBox list = grid.Controls.OfType<ComboBox>().Single();
            Assert.Equal(Enum.GetValues(typeof(GroupDate)).Cast<object>(), list.Items.Cast<object>());
            list.SelectedItem = GroupDate.Year;
            grid.CommitEditCurCell();
            Assert.Equal(GroupDate.Year, grid.GetProperty("Group"));

            // A date property shows in the current culture's short date pattern.
            Assert.Equal(new DateTime(2026, 5, 6).ToString("d"), date.Text);
            // Row 3 holds Count. The text "12" typed in its editor is committed and read back as
            // an int, not a string.
            bounds = grid.Cells[3, "Value"].GetBounds(true);
            UI.Click(grid, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
            grid.Controls.OfType<TextBox>().Single().Text = "12";
            grid.CommitEditCurCell();
            Assert.Equal(12, grid.GetProperty("Count"));

            // A file property gets an ellipsis button, and a password property is masked with
            // eight asterisks while GetProperty still returns the stored value. SetProperty takes
            // either a name or a row index.
            Assert.Equal(iGCellTypeFlags.HasEllipsisButton, file.TypeFlags);
            Assert.Equal("********", password.Text);
            grid.SetProperty("Secret", "other");
            grid.SetProperty(0, true);
            Assert.Equal("other", grid.GetProperty("Secret"));
            Assert.Equal(true, grid.GetProperty("Active"));

            // The Name column is not editable: clicking it opens no text box.
            bounds = grid.Cells[0, "Name"].GetBounds(true);
            UI.Click(grid, MouseButtons.Left, bounds.X + 5, bounds.Y + 5);
            Assert.Empty(grid.Controls.OfType<TextBox>());

            // Clear removes every property row.
            grid.Clear();
            Assert.Equal(0, grid.Rows.Count);
        }
    }
}
