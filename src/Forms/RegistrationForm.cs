using System;
using System.Windows.Forms;
using BrireRen.Objects;

namespace BrireRen.Forms
{
    /// <summary>
    /// Asks for the name, email and key of a registration. OK stores it only when the key
    /// validates; the registration's Date is left as it is.
    /// </summary>
    public partial class RegistrationForm : Form
    {
        private Registration registration;

        public RegistrationForm(Registration registration)
        {
            InitializeComponent();
            this.registration = registration;
            txtName.Text = registration.Name;
            txtEmail.Text = registration.Email;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            registration.Name = txtName.Text;
            registration.Email = txtEmail.Text;
            registration.Key = txtKey.Text;
            if (registration.Validate())
            {
                registration.Save();
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                ErrorMessageBox.Show(this, "The registration key is not valid.");
            }
        }
    }
}
