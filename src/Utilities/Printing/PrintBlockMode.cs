namespace BrireRen.Utilities.Printing
{
    /// <summary>
    /// How a block renders its data (only tables use it).
    /// </summary>
    public enum PrintBlockMode
    {
        Table,
        Form
    }
}
