namespace BrireRen.SolveControls.Solve_iGrid
{
    /// <summary>
    /// A row Solve_iGrid fills its cells from, one value per column key ("RowText" for the row
    /// text).
    /// </summary>
    public interface ISolve_iGridRow
    {
        object GetValue(string key);
    }
}
