/*
 * xUnit tests that drive the application's WinForms controls directly: they show a control, set
 * its child editors or raise its protected mouse, key and draw handlers through the UI helper,
 * then check the values, selection, menus or pixels that result. The settings tests cover password
 * hashing and the editor for each kind of setting. The appointment book tests build two columns,
 * one appointment and one morning schedule block, and click at times turned into coordinates. The
 * rest check the solve view grid, list box drawing, file picker layout and form background
 * tinting.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrireRen.Objects.Settings;
using BrireRen.SolveControls;
using BrireRen.SolveControls.AppointmentBook;
using BrireRen.Utilities;
using Xunit;

namespace BrireRen.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void PasswordSettingHashesEachValueAfterItsFirst()
        {
            // The third argument marks a password: the value given to the constructor is expected
            // to stay plain, a later assignment to be stored encrypted, InitialValue to keep the
            // first value, and ToString to join key and stored value with " : ".
            Setting setting = new Setting("Password", "first", true);
            Assert.Equal("first", setting.Value);
            setting.Value = "second";
            Assert.Equal(Cryptography.Encrypt("second"), setting.Value);
            Assert.Equal("first", setting.InitialValue);
            Assert.Equal("Password : " + Cryptography.Encrypt("second"), setting.ToString());
        }

        [Fact]
        public void SettingsControlEditsEachKindOfSetting()
        {
            SettingsControl control = UI.Shown(new SettingsControl());
            SettingList choices = new SettingList { "Small", "Large" };
            choices.SelectedIndex = 0;
            control.AddSetting(new Setting("Name", "Ann"));
            control.AddSetting(new Setting("Secret", "x", true));
            control.AddSetting(new Setting("Show", false));
            control.AddSetting(new Setting("Count", 3));
            control.AddSetting(new Setting("Size", choices));
            control.AddSetting(new Setting("Logo", new SettingFile("png")));

            // The control is expected to add one child editor per setting in the order added: text
            // boxes at 0, 1 and 3, combo boxes for the boolean at 2 and the list at 4, and a
            // FilePicker at 5.
            control.Controls[0].Text = "Bob";
            control.Controls[1].Text = "y";
            ((ComboBox)control.Controls[2]).SelectedItem = true;
            control.Controls[3].Text = "12";
            ((ComboBox)control.Controls[4]).SelectedIndex = 1;
            ((FilePicker)control.Controls[5]).Value = "/tmp/logo.png";

            Assert.Equal("Bob", control.GetSetting("Name").Value);
            Assert.Equal(Cryptography.Encrypt("y"), control.GetSetting("Secret").Value);
            Assert.Equal(true, control.GetSetting("Show").Value);
            // Typed text "12" is expected to come back as the integer 12, not a string.
            Assert.Equal(12, control.GetSetting("Count").Value);
            Assert.Equal("Large", control.GetSetting("Size").ValueString());
            Assert.Equal("/tmp/logo.png", control.GetSetting("Logo").ValueString());
            Assert.Equal("png", ((FilePicker)control.Controls[5]).Extension);
            // After these edits the selection is expected on index 5, the last setting.
            Assert.Equal(5, control.SelectedIndex);

            // Text that is not a number is expected to give back 3, the value the setting was
            // created with, not the 12 set above.
            control.Controls[3].Text = "many";
            Assert.Equal(3, control.GetSetting("Count").Value);

            // The control is painted and pending messages are processed before the click is
            // raised.
            control.Refresh();
            Application.DoEvents();
            // y is five pixels into the third row of DefaultRowHeight rows, so the click lands on
            // index 2, the "Show" setting.
            UI.Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, SettingsControl.DefaultRowHeight * 2 + 5, 0));
            Assert.Equal("Show", control.SelectedItem.Key);

            // Once the list is cleared, looking up a key is expected to give a setting with an
            // empty key rather than null.
            control.ClearSettings();
            Assert.Null(control.SelectedItem);
            Assert.Equal("", control.GetSetting("Name").Key);
        }

        /// <summary>
        /// Builds a shown book with columns of ids 1 and 2, Ann's appointment from 9:00 to 10:00
        /// today in column 2, and an available schedule block from 8:00 to 12:00 with id 1.
        /// </summary>
        private static AppointmentBook Book()
        {
            AppointmentBook book = UI.Shown(new AppointmentBook());
            book.Columns.Add(new BookColumn("Room 1", 1));
            book.Columns.Add(new BookColumn("Room 2", 2));
            book.AppointmentBlocks.Add(new AppointmentBlock(DateTime.Today, new TimeSpan(9, 0, 0), new TimeSpan(10, 0, 0), "Ann", 2));
            book.Open = true;
            ScheduleBlock schedule = new ScheduleBlock(DateTime.Today.AddHours(8), DateTime.Today.AddHours(12));
            schedule.Id = 1;
            schedule.Available = true;
            schedule.Comments = "Morning";
            book.ScheduleBlocks.Add(schedule);
            return book;
        }

        /// <summary>
        /// Turns an hour into a client y: 22 pixels plus the hours past StartHour times
        /// BlockHeight; with StartHour 8 and BlockHeight 100, hour 8.5 gives 22 + 50 = 72.
        /// </summary>
        private static int Y(AppointmentBook book, double hour)
        {
            return 22 + (int)((hour - book.StartHour) * book.BlockHeight);
        }

        [Fact]
        public void AppointmentBookSelectsTimeAndBlocks()
        {
            AppointmentBook book = Book();
            book.Refresh();
            // 40 + 10 is expected to fall in the first column, id 1; adding ColumnWidth moves the
            // point into the second column.
            int x = 40 + 10;
            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, Y(book, 8), 0));
            UI.Raise(book, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, x, Y(book, 8.5), 0));
            UI.Raise(book, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, Y(book, 8.5), 0));
            Assert.Equal(DateTime.Today.AddHours(8), book.SelectedStart);
            // The drag released at 8:30 is expected to end the selection five minutes later, at
            // 8:35, with no appointment selected over the free time.
            Assert.Equal(DateTime.Today.AddHours(8.5).AddMinutes(5), book.SelectedFinish);
            Assert.Equal(1, book.SelectedColumnId);
            Assert.Null(book.SelectedBlock);

            // 9:15 in the second column lies inside Ann's 9:00 to 10:00 appointment, which sits in
            // column 2.
            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x + book.ColumnWidth, Y(book, 9.25), 0));
            Assert.Equal("Ann", book.SelectedBlock.Name);
            Assert.Equal(2, book.SelectedColumnId);
            Assert.Equal(0, book.SelectedIndex);
        }

        [Fact]
        public void AppointmentBookMenusFollowTheSelectionAndKeysRaiseEvents()
        {
            AppointmentBook book = Book();
            // The context menu is a private field, read by reflection so its items can be checked
            // after each right click.
            ContextMenu menu = (ContextMenu)typeof(AppointmentBook).GetField("cmuSelectionOptions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(book);
            book.AddAppointmentClicked += delegate { };
            book.AvailableClicked += delegate { };
            book.EditAppointmentClicked += delegate { };
            book.CancelledAppointmentClicked += delegate { };
            int x = 40 + 10;

            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, Y(book, 8), 0));
            UI.Raise(book, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, Y(book, 8), 0));
            // A right click on free time is expected to offer adding an appointment or marking the
            // time available.
            UI.RightClick(book, menu, x, Y(book, 8));
            Assert.Equal(new[] { "Add Appointment", "-", "Available" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));

            book.SelectedIndex = 0;
            // With the appointment selected, a right click on it is expected to offer editing or
            // cancelling it instead.
            UI.RightClick(book, menu, x + book.ColumnWidth, Y(book, 9.25));
            Assert.Equal(new[] { "Edit Appointment", "-", "Cancel" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));

            AppointmentBlock deleted = null, entered = null;
            book.AppointmentDeletePressed += (sender, block) => deleted = block;
            book.AppointmentEnterPressed += (sender, block) => entered = block;
            // Delete and Return are each expected to raise their event with the selected
            // appointment.
            UI.Raise(book, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            UI.Raise(book, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Assert.Same(book.SelectedBlock, deleted);
            Assert.Same(book.SelectedBlock, entered);
        }

        [Fact]
        public void AppointmentBookZoomsAndKeepsOpeningHours()
        {
            AppointmentBook book = Book();
            // One step of zoom is expected to give a block height of 170; Zoom(1000) is expected
            // to leave it at 170.
            book.ZoomIn();
            Assert.Equal(170, book.BlockHeight);
            Assert.Equal(200, book.MinimumColumnWidth);
            book.Zoom(1000);
            Assert.Equal(170, book.BlockHeight);

            // A closing time of 17:30 is expected to give FinishHour 18; moving closing up one
            // hour and opening back one hour then gives 7:00 and 19:00, and a StartHour of 25 is
            // expected to leave 7.
            book.SetOpeningHours(new TimeSpan(8, 0, 0), new TimeSpan(17, 30, 0));
            Assert.Equal(8, book.StartHour);
            Assert.Equal(18, book.FinishHour);
            book.IncrementClosingHour(1);
            book.IncrementOpeningHour(-1);
            Assert.Equal(new TimeSpan(7, 0, 0), book.Start);
            Assert.Equal(new TimeSpan(19, 0, 0), book.Finish);
            book.StartHour = 25;
            Assert.Equal(7, book.StartHour);

            // ScrollToHour puts the hour at the top of the view.
            book.ScrollToHour(9);
            // y 23 is one pixel past the 22 used by Y, so after scrolling to 9 the click lands on
            // 9:00.
            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 23, 0));
            Assert.Equal(DateTime.Today.AddHours(9), book.SelectedStart);

            // Scrolled to its end, the horizontal bar shows the last column to its right edge.
            for (int id = 3; id <= 6; id++) book.Columns.Add(new BookColumn("Room " + id, id));
            book.Refresh();
            HScrollBar bar = book.Controls.OfType<HScrollBar>().Single();
            // End on the bar is expected to scroll to the total column width less the viewable
            // width.
            UI.Raise(bar, "OnKeyDown", new KeyEventArgs(Keys.End));
            Assert.Equal(book.TotalColumnRectangleWidth - book.ViewableColumnRectangleWidth, bar.Value);
        }

        /// <summary>
        /// A view and list item with fixed red colour, title and subtitle, next to plain strings
        /// that have neither.
        /// </summary>
        private class Tile : ISolveViewItem, ISolveListItem
        {
            public Color Colour { get { return Color.Red; } }
            public string Text { get { return "Title"; } }
            public string SubText { get { return "Subtitle under it"; } }
            public override string ToString() { return "T"; }
        }

        [Fact]
        public void SolveViewSelectsByMouseAndArrows()
        {
            SolveView view = new SolveView();
            // In a 154 by 204 view the four items are expected in two columns, and with nothing
            // selected SelectedIndex is expected to equal the item count.
            view.Size = new Size(154, 204);
            Form form = new Form();
            form.Controls.Add(view);
            form.Show();
            view.Items.AddRange(new object[] { "a", "b", "c", new Tile() });
            Bitmap bitmap = new Bitmap(154, 204);
            view.DrawToBitmap(bitmap, new Rectangle(0, 0, 154, 204));
            Assert.Equal(2, view.ColumnCount);
            Assert.Equal(view.Items.Count, view.SelectedIndex);
            // The sampled pixel is expected to lie on the fourth item, the Tile, and to be more
            // red than blue from its colour.
            Color tile = bitmap.GetPixel(64 + 48, 64 + 48);
            Assert.True(tile.R > tile.B, tile.ToString());

            // The click at x 70 picks "b" in the second column; Down moves two items, one row, to
            // the Tile at index 3.
            UI.Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 70, 10, 0));
            Assert.Equal("b", view.SelectedItem);
            UI.Raise(view, "OnKeyUp", new KeyEventArgs(Keys.Down));
            Assert.Same(view.Items[3], view.SelectedItem);
            // A second Down would pass the last item and is expected to leave the Tile selected,
            // so Left then moves to "c".
            UI.Raise(view, "OnKeyUp", new KeyEventArgs(Keys.Down));
            UI.Raise(view, "OnKeyUp", new KeyEventArgs(Keys.Left));
            Assert.Equal("c", view.SelectedItem);
        }

        [Fact]
        public void SolveListBoxDrawsTheSubtitleOfListItems()
        {
            SolveListBox list = new SolveListBox();
            list.Items.Add(new Tile());
            list.Items.Add("plain");
            Bitmap bitmap = new Bitmap(200, 130);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // Each item is drawn into its own 65 pixel band, the Tile from y 0 and the plain
                // string from y 65.
                UI.Raise(list, "OnDrawItem", new DrawItemEventArgs(g, list.Font, new Rectangle(0, 0, 200, 65), 0, DrawItemState.None, Color.Black, Color.White));
                UI.Raise(list, "OnDrawItem", new DrawItemEventArgs(g, list.Font, new Rectangle(0, 65, 200, 65), 1, DrawItemState.None, Color.Black, Color.White));
            }
            // Ink between y 25 and 45 can only come from a second line under the Tile's title; 90
            // to 110 stays blank because a plain item gets only one line.
            Assert.True(Inked(bitmap, 25, 45), "subtitle of the list item");
            Assert.True(Inked(bitmap, 66, 88), "text of the plain item after it");
            Assert.False(Inked(bitmap, 90, 110), "nothing under a plain item");
        }

        /// <summary>
        /// True when any pixel in rows top to bottom - 1 and columns 10 to 189 has a brightness
        /// below 0.5.
        /// </summary>
        private static bool Inked(Bitmap bitmap, int top, int bottom)
        {
            for (int y = top; y < bottom; y++)
                for (int x = 10; x < 190; x++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) return true;
            return false;
        }

        [Fact]
        public void FilePickerLaysOutAndReportsItsValue()
        {
            FilePicker picker = new FilePicker();
            int changes = 0;
            picker.ValueChanged += delegate { changes++; };
            // At 419 by 26 the button is expected square at the right edge, x 419 - 26 = 393, and
            // the text box 388 wide, 5 pixels short of the button.
            picker.Size = new Size(419, 26);
            picker.Value = "/tmp/a.png";
            Assert.Equal("/tmp/a.png", picker.Value);
            Assert.True(changes >= 1);
            Button button = UI.Find<Button>(picker, "btnOpenFileDialog");
            Assert.Equal(new Rectangle(393, 0, 26, 26), button.Bounds);
            Assert.Equal(388, UI.Find<TextBox>(picker, "txtPath").Width);
        }

        [Fact]
        public void SolveFormTintsItsBackgroundImage()
        {
            SolveForm form = new SolveForm();
            Assert.Equal(AutoValidate.Disable, form.AutoValidate);
            Bitmap red = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
            // A red image on a form with a white BackColor.
            form.BackgroundImage = red;
            form.BackColor = Color.White;
            form.ClientSize = new Size(100, 80);
            Bitmap shot = new Bitmap(form.Width, form.Height);
            form.DrawToBitmap(shot, new Rectangle(0, 0, form.Width, form.Height));
            // The centre pixel is expected to keep full red with green near 200, a blend of the
            // red image and the white back colour rather than either one.
            Color pixel = shot.GetPixel(form.Width / 2, form.Height / 2);
            Assert.InRange(pixel.G, 190, 210);
            Assert.Equal(255, pixel.R);
        }
    }
}
