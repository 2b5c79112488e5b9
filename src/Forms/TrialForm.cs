/*
 * Trial reminder dialog: on load it counts the days left from the registration date and sets the
 * message, and its buttons continue with OK, open registration, or cancel once the trial has
 * ended.
 */
using System;
using System.Windows.Forms;
using BrireRen.Objects;

namespace BrireRen.Forms
{
    public partial class TrialForm : Form
    {
        private Registration registration;
        private int trialDays = 30;
        private int daysLeft;

        public TrialForm(Registration registration)
        {
            InitializeComponent();
            this.registration = registration;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            RegistrationForm form = new RegistrationForm(registration);
            if (form.ShowDialog() == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnOrder_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor-site.example");
        }

        private void TrialForm_Load(object sender, EventArgs e)
        {
            DateTime trialStart = registration.Date;
            TimeSpan timeElapsed = DateTime.Now.Subtract(trialStart);
            // TimeSpan.Days drops partial days, so 10.9 days elapsed still leaves 20 of 30.
            daysLeft = trialDays - timeElapsed.Days;
            if (daysLeft <= 0)
            {
                lblMessage.Text = "Your trial period is over. Please register.";
                btnContinue.Text = "Close";
                return;
            }
            else
            {
                lblMessage.Text = "You have " + daysLeft + " days left in your trial period.";
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult OK; after expiry the click changes it to
        /// Cancel, so the caller can tell an ended trial from a continued one.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            if (daysLeft <= 0)
            {
                DialogResult = DialogResult.Cancel;
            }
        }
    }
}
