/*
 * A ListView that sets its font to 12-point generic sans serif after initialization, and disposes
 * its components container along with the control.
 */
using System.Windows.Forms;

namespace BrireRen.SolveControls
{
    public class SolveListView: ListView
    {
        private System.ComponentModel.IContainer components;

        public SolveListView()
        {
            InitializeComponent();
            this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12);
        }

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
            components = new System.ComponentModel.Container();
        }
    }
}
