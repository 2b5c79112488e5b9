/*
 * A CheckBox subclass that adds only a components container. The container is created in the
 * constructor and disposed with the control when disposing is true.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BrireRen.SolveControls
{
    public class SolveCheckBox : CheckBox
    {
        private System.ComponentModel.IContainer components;

        public SolveCheckBox()
        {
            this.InitializeComponent();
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
            this.components = new System.ComponentModel.Container();
        }
    }
}
