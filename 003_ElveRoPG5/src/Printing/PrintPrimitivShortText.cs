/*
 * Prints one line of text at the bounds' left edge and the given y. Tokens are replaced through
 * the document at draw time. It always reports FullFit and one font line of height, whatever the
 * text length or bounds.
 */
using System.Drawing;

namespace ElveRo.PG5.Printing
{
	public class PrintPrimitivShortText : IPrintPrimitive
	{
		#region Member variables

		string _text;
		Font _printFont;

		#endregion

		#region Constructor(s)

		public PrintPrimitivShortText(string buf, Font printFont)
		{
			_text = buf;
			_printFont = printFont;
		}

		#endregion

		#region Public virgin methods from IPrintPrimitive

		public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
		{
			elementWithinBounds = DrawWithinBounds.FullFit;
			return _printFont.GetHeight(graphics);
		}

		public void OnBeginDraw()
		{

		}

		public void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{
			graphics.DrawString(document.ReplaceTokens(_text), _printFont, document.PrintBrush, elementBounds.Left, y, new StringFormat());
		}

		#endregion
	}
}
