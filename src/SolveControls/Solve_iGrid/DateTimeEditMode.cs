/*
 * Two ways of editing a date-time value: as a date or as a time.
 */
namespace BrireRen.SolveControls.Solve_iGrid
{
    public enum DateTimeEditMode
    {
        Date,
        Time
    }
}
