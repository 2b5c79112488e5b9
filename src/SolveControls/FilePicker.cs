/*
 * A text box beside a square browse button, holding one file path. The path is read and written
 * through Value, and any change to the text, whether typed or picked in the dialog, raises
 * ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrireRen.SolveControls
{
    public partial class FilePicker : UserControl
    {
        /// <summary>
        /// Gap in pixels between text box and button; it is static, so a change affects every
        /// FilePicker on its next resize.
        /// </summary>
        public static int TextBoxButtonWidthPadding = 5;
        /// <summary>
        /// Used in both halves of the dialog filter: "txt" gives "txt|*.txt", and the default gives
        /// "*|*.*".
        /// </summary>
        public string Extension = "*";

        public FilePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the button square at the right edge: at 419 by 26 it sits at x 393, sized 26 by
        /// 26, and the text box is 419 − 26 − 5 = 388 wide.
        /// </summary>
        private void FilePicker_SizeChanged(object sender, EventArgs e)
        {
            txtPath.Location = new Point(0, 0);
            btnOpenFileDialog.Location = new Point(this.Width - this.Height, 0);
            btnOpenFileDialog.Size = new Size(this.Height, this.Height);
            txtPath.Size = new Size(this.Width - this.Height - TextBoxButtonWidthPadding, this.Height);
        }

        public string Value
        {
            get
            {
                return txtPath.Text;
            }
            // Selects the whole path after setting it. Setting Text also fires txtPath_TextChanged
            // when the text differs, so one assignment can raise ValueChanged twice.
            set
            {
                txtPath.Text = value;
                txtPath.SelectionStart = 0;
                txtPath.SelectionLength = txtPath.Text.Length;
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ValueChanged;

        private void btnOpenFileDialog_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = Extension + "|*." + Extension;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Value = dialog.FileName;

            }
            dialog.Dispose();
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        private void FilePicker_Enter(object sender, EventArgs e)
        {
            txtPath.Focus();
        }


    }
}
