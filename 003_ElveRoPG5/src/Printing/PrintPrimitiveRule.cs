using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Is a single line, is typically used as separator between header and body of the document.
    /// </summary>
    public class PrintPrimitiveRule: IPrintPrimitive
    {
        public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
        {
            elementWithinBounds = DrawWithinBounds.FullFit;
            // A fixed 5 units high, with the line drawn 2 units below y.
            return(5.0f);
        }
		
		public void OnBeginDraw()
		{
		}
		
		public void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{            
            Pen pen = new Pen(document.PrintBrush, 1.0f);
            graphics.DrawLine(pen, elementBounds.Left, y + 2, elementBounds.Right, y + 2);
		}
    }
}
