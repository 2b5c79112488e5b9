namespace BrireRen.SolveControls
{
    /// <summary>
    /// The special kinds of value SolvePropertyGrid.AddProperty can show.
    /// </summary>
    public enum PropertyType
    {
        File,
        Password
    }
}
