/*
 * A Label subclass with a components container that is disposed along with it. On construction it
 * sets its font to the generic sans-serif family at size 10.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrireRen.SolveControls
{
    public class SolveLabel : Label
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
        }

        public SolveLabel()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so the font replaces the Label's default.
            this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);
        }
    }
}
