/*
 * Shows a modal OK-only message box titled "Error" with an exclamation icon, optionally owned by a
 * form.
 */
using System.Windows.Forms;

namespace BrireRen.Forms
{
    public static class ErrorMessageBox
    {
        public static void Show(string message)
        {
            Show(null, message);
        }
        public static void Show(Form owner, string message)
        {
            MessageBox.Show(owner, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

    }
}
