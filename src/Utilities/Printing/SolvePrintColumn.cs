using System.Drawing;

namespace BrireRen.Utilities.Printing
{
    /// <summary>
    /// A column of a SolvePrintTableBlock. A Width of 0 shares out the width the fixed columns
    /// leave.
    /// </summary>
    public class SolvePrintColumn
    {
        public string Text;
        public float Width;
        public StringFormat Format = new StringFormat();

        public SolvePrintColumn(string text)
        {
            this.Text = text;
        }
    }
}
