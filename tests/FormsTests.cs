/*
 * Drives the trial and registration dialogs and the appointment book's mouse handling without a
 * user. The UI helpers answer each modal form from a timer while ShowDialog blocks. Each OnDialog
 * is queued before the action that opens its form, because the timer only acts on forms that are
 * already visible. The registration test nests these answers so that one dialog's answer queues
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BrireRen.Database;
using BrireRen.Forms;
using BrireRen.Objects;
using BrireRen.SolveControls.AppointmentBook;
using Xunit;

namespace BrireRen.Tests
{
    public class FormsTests
    {
        /// <summary>
        /// Only Email and Date are set. Id stays null until Save, and the registration test relies
        /// on that to prove nothing was saved.
        /// </summary>
        private static Registration Trial(int daysAgo)
        {
            Registration registration = new Registration();
            registration.Email = "ann@example.org";
            registration.Date = DateTime.Now.AddDays(-daysAgo);
            return registration;
        }

        private static DialogResult Continue(TrialForm form, List<string> shown)
        {
            // The answer is queued before ShowDialog, because ShowDialog blocks until the form
            // closes. The handler records the label and button text, then clicks Continue to end
            // the dialog.
            UI.OnDialog("TrialForm", f =>
            {
                shown.Add(UI.Find<Label>(f, "lblMessage").Text);
                shown.Add(UI.Find<Button>(f, "btnContinue").Text);
                UI.Find<Button>(f, "btnContinue").PerformClick();
            });
            return form.ShowDialog();
        }

        [Fact]
        public void TrialFormCountsDaysLeftThenEnds()
        {
            List<string> shown = new List<string>();
            // Ten days into the trial the form shows 20 days left, so the form counts a 30-day
            // trial. At 30 days the same button reads Close and the dialog returns Cancel.
            Assert.Equal(DialogResult.OK, Continue(new TrialForm(Trial(10)), shown));
            Assert.Equal(new[] { "You have 20 days left in your trial period.", "Continue" }, shown);

            shown.Clear();
            Assert.Equal(DialogResult.Cancel, Continue(new TrialForm(Trial(30)), shown));
            Assert.Equal(new[] { "Your trial period is over. Please register.", "Close" }, shown);
        }

        [Fact]
        public void RegisterRefusesAWrongKeyAndTheTrialStays()
        {
            FbDatabase database = TestDatabase.Create();
            Registration registration = Trial(3);
            List<string> messages = new List<string>();
            // Order matters inside this handler. The registration answer is queued first; then
            // clicking Register blocks in that dialog until it is cancelled; only after that are
            // "back" recorded and Continue clicked.
            UI.OnDialog("TrialForm", trial =>
            {
                UI.OnDialog("RegistrationForm", form =>
                {
                    Assert.Equal("ann@example.org", UI.Find<TextBox>(form, "txtEmail").Text);
                    UI.Find<TextBox>(form, "txtName").Text = "Ann";
                    UI.Find<TextBox>(form, "txtKey").Text = "0123456789ABCDEF";
                    // The error box is answered by closing it and queuing a Cancel click for the
                    // next RegistrationForm that becomes visible.
                    UI.OnDialog("MessageBoxForm", box =>
                    {
                        // Records the box's caption, which is expected to be Error, or an empty
                        // string when the box has no controls.
                        messages.Add(box.Controls.Count > 0 ? box.Text : "");
                        box.Close();
                        UI.OnDialog("RegistrationForm", again => UI.Find<Button>(again, "btnCancel").PerformClick());
                    });
                    UI.Find<Button>(form, "btnOK").PerformClick();
                });
                UI.Find<Button>(trial, "btnRegister").PerformClick();
                messages.Add("back");
                UI.Find<Button>(trial, "btnContinue").PerformClick();
            });

            // Continue ends the trial form with OK. The rejected key leaves the registration
            // unsaved: it has no Id and the fresh database has no row.
            Assert.Equal(DialogResult.OK, new TrialForm(registration).ShowDialog());
            Assert.Equal(new[] { "Error", "back" }, messages);
            Assert.Null(registration.Id);
            Assert.Empty(database.RowList<Registration>());
        }

        [Fact]
        public void ClickOnOverlappingAppointmentsAsksWhichOne()
        {
            // Both blocks sit in column 1 and overlap for half an hour, so a mouse-down inside
            // that span hits two blocks.
            AppointmentBook book = UI.Shown(new AppointmentBook());
            book.Columns.Add(new BookColumn("Room 1", 1));
            AppointmentBlock first = new AppointmentBlock(DateTime.Today.AddHours(9), DateTime.Today.AddHours(10), "Ann", 1);
            AppointmentBlock second = new AppointmentBlock(DateTime.Today.AddHours(9.5), DateTime.Today.AddHours(10.5), "Bob", 1);
            book.AppointmentBlocks.Add(first);
            book.AppointmentBlocks.Add(second);
            // 9:45 is 2.75 hours below the 7 o'clock start, under the 22 pixel header.
            int y = 22 + (int)(2.75 * book.BlockHeight);

            // The selection form's caption is kept so it can be checked after the form closes.
            // Choosing the second block in its list must make that block the selected one.
            string title = null;
            UI.OnDialog("SelectForm", form =>
            {
                title = form.Text;
                ((ListBox)form.Controls[0]).SelectedItem = second;
                UI.Find<Button>(form, "btnOK").PerformClick();
            });
            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, y, 0));
            Assert.Equal("Select Block Of Time", title);
            Assert.Same(second, book.SelectedBlock);

            // When the selection form is cancelled, the book is expected to select the first of
            // the overlapping blocks.
            UI.OnDialog("SelectForm", form => UI.Find<Button>(form, "btnCancel").PerformClick());
            UI.Raise(book, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, y, 0));
            Assert.Same(first, book.SelectedBlock);
        }
    }
}
