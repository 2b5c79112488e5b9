namespace BrireRen.SolveControls
{
    /// <summary>
    /// An item SolveListBox draws as a title with a smaller subtitle under it.
    /// </summary>
    public interface ISolveListItem
    {
        string Text { get; }
        string SubText { get; }
    }
}
