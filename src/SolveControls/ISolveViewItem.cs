using System.Drawing;

namespace BrireRen.SolveControls
{
    /// <summary>
    /// An item SolveView fills with its own colour instead of ItemColour.
    /// </summary>
    public interface ISolveViewItem
    {
        Color Colour { get; }
    }
}
