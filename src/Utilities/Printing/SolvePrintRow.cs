using System.Collections.Generic;

namespace BrireRen.Utilities.Printing
{
    /// <summary>
    /// Represents a row in a printable table.
    /// </summary>
    public class SolvePrintRow
    {
        /// <summary>
        /// The list is exposed directly, so callers add cell values to it; it is never null.
        /// </summary>
        public List<string> Values
        {
            get { return values; }
        }
        private List<string> values = new List<string>();

        public SolvePrintRow()
        {

        }
    }
}
