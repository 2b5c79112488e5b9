namespace BrireRen.Objects
{
    /// <summary>
    /// How a report field's values are aligned in its column.
    /// </summary>
    public enum FieldAlignment
    {
        Left,
        Right,
        Centre
    }
}
