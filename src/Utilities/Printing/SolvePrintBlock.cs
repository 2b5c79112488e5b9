using System.Windows.Forms;
using System.Drawing;
using BrireRen.Utilities.Printing;

namespace BrireRen.Utilities.Printing
{
   /// <summary>
   /// Base for anything the print engine places on a page; subclasses implement Print and set
   /// complete and rect.
   /// </summary>
   public abstract class SolvePrintBlock
    {
       private Point position = new Point(0, 0);

       /// <summary>
       /// Specifies the width and height for this block.
       /// </summary>
       private Size? size = null;
       
       /// <summary>
       /// Specifies the anchoring behaviour for this block. Behaviour is ignored if Size is null.
       /// </summary>
       private AnchorStyles anchorStyle = AnchorStyles.Top | AnchorStyles.Left;
       
       /// <summary>
       /// Specifies how the block should render data (Only valid for tables).
       /// </summary>
       private Point indent;
       private PrintBlockMode mode;
       /// <summary>
       /// Another block this one is positioned after.
       /// </summary>
       private SolvePrintBlock flowAfter;

       /// <summary>
       /// Subclasses set this true once all their content has printed; while false the engine calls
       /// Print again on a later page.
       /// </summary>
       protected bool complete;
       protected Rectangle rect;


       public SolvePrintBlock()
       {
       }
       
       public SolvePrintBlock FlowAfter
       {
           get { return flowAfter; }
           set { flowAfter = value; }
       }

       /// <summary>
       /// Represents thre rectangle occupied by this block.
       /// </summary>
       public Rectangle Rectangle
       {
           get { return rect; }
           set { rect = value; }
       }

       /// <summary>
       /// Represents the completion status of the print block. A table may take zero to many pages
       /// to print, so we must tell the rendering engine to call us again.
       /// </summary>
       public bool Complete
       {
           get { return complete; }
       }

       /// <summary>
       /// Specifies the printout mode for the block.
       /// </summary>
       public PrintBlockMode Mode
       {
           get { return mode; }
           set { mode = value; }
       }

       /// <summary>
       /// Null means the block has no fixed size, in which case AnchorStyle has no effect.
       /// </summary>
       public Size? Size
       {
           get { return size; }
           set { size = value; }
       }

       /// <summary>
       /// Specifies the anchoring behaviour for this block. Behaviour is ignored if Size is null.
       /// </summary>
       public AnchorStyles AnchorStyle
       {
           get { return anchorStyle; }
           set { anchorStyle = value; }
       }

       /// <summary>
       /// (Tables Only)Specifies a coordinate indent. This is needed when using a table as a form, because
        /// we need controls to not spill over onto the boundaries of boxes.
       /// </summary>
       public Point Indent
       {
           get { return indent; }
           set { indent = value; }
       }


       /// <summary>
       /// Internal methods used by the rendering engine to print a block.
       /// </summary>
       /// <returns></returns>
       internal abstract bool Print(Graphics g, Rectangle rectangle);
    }
}
