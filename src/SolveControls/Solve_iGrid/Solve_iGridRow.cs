/*
 * Holds one grid row's values by column key; adding a duplicate key throws ArgumentException, and
 * reading a missing key throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace BrireRen.SolveControls.Solve_iGrid
{
    public class Solve_iGridRow : ISolve_iGridRow
    {
        private Dictionary<string, object> values;
        public Solve_iGridRow()
        {
            values = new Dictionary<string, object>();
        }


        #region ISolve_iGridRow Members

        public object GetValue(string key)
        {
            return values[key];
        }

        public void AddKeyValue(string key, object value)
        {
            values.Add(key, value);
        }

        #endregion
    }
}
