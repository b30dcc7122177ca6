/*
 * Draws one line of header or footer text in three parts, placed at the left edge, the center and
 * the right edge of the given bounds. Tokens are replaced with ReplaceTokens each time the line is
 * drawn, so page-dependent values such as %P are current on every page.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;


namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Draws left, center, right items as used by header & footer
    /// </summary>
    public class PrintPrimitivHeaderFooterText : IPrintPrimitive
    {
        private string _textLeft;
        private string _textCenter;
        private string _textRight;
        private Font _printFont;

        public PrintPrimitivHeaderFooterText(string textLeft, string textCenter, string textRight, Font printFont)
        {
            _textLeft = textLeft;
            _textCenter = textCenter;
            _textRight = textRight;
            _printFont = printFont;
        }
        public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
        {
            elementWithinBounds = DrawWithinBounds.FullFit;
            // The height is one line of the font, and the text always reports a full fit, so a
            // header or footer is never split across pages.
            return(_printFont.GetHeight(graphics));
        }
	
		public void OnBeginDraw()
		{			
		}
		
		public void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            // The text is drawn at the y passed by the caller, not at elementBounds.Top.
            graphics.DrawString(document.ReplaceTokens(_textLeft), _printFont, document.PrintBrush, elementBounds.Left, y, format);
            format.Alignment = StringAlignment.Center;
            // Center alignment on a point centers the text around the middle of the bounds.
            graphics.DrawString(document.ReplaceTokens(_textCenter), _printFont, document.PrintBrush, elementBounds.Left + elementBounds.Width / 2f, y, format);
            format.Alignment = StringAlignment.Far;
            // Far alignment makes the text end at the right edge of the bounds instead of starting
            // there.
            graphics.DrawString(document.ReplaceTokens(_textRight), _printFont, document.PrintBrush, elementBounds.Right, y, format);
    	}
    }
}
