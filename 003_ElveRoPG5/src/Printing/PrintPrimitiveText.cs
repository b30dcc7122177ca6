/*
 * Prints wrapped text that can continue across pages. OnBeginDraw resets the remaining text to the
 * full text. Each CalculateHeight measures what remains against the bounds and picks the part to
 * print. Draw prints that part, so calls must run in the order OnBeginDraw, CalculateHeight, then
 * Draw.
 */
using System.Drawing;

namespace ElveRo.PG5.Printing
{
	public class PrintPrimitiveText : IPrintPrimitive
	{
		#region Member variables

		string _text;
		Font _printFont;
		string _overflowText;
		string _printText;
		StringFormat _stringFormat;

		#endregion

		#region Constructor(s)

		public PrintPrimitiveText(string text, Font printFont)
		{
			_text = text;
			_printFont = printFont;
			_stringFormat = new StringFormat();
			SetStringFormat();
		}

		#endregion

		#region Public virgin methods from IPrintPrimitive

		public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
		{
			float height = 0;
			int charactersFitted;
			int linesFitted;

			elementWithinBounds = DrawWithinBounds.FullFit;

			// When no text remains (empty text or OnBeginDraw not yet called), one font line of
			// height is returned with FullFit, and _printText is left unchanged.
			if (!string.IsNullOrEmpty(_overflowText))
			{
				SizeF size = graphics.MeasureString(_overflowText, _printFont, elementBounds.Size, _stringFormat, out charactersFitted, out linesFitted);
				// Mono's printer measures the lines that fill the area rounded up to the whole
				// unit, so the measure is compared with the area rounded up the same way.
				float areaHeight = (float)System.Math.Ceiling(elementBounds.Size.Height);
				if ((charactersFitted == _overflowText.Length) && (size.Height <= areaHeight))
				{
					_printText = _overflowText;
					height = size.Height;
				}
				else
				{
					// Example: 100 characters remain and 60 fit on 3 lines. The first 60 are
					// printed now, and the next call measures the last 40.
					if ((charactersFitted < _overflowText.Length) && (linesFitted > 0) && (size.Height <= areaHeight))
					{
						elementWithinBounds = DrawWithinBounds.PartialFit;
						// All fitted characters are printed, and the remainder starts right
						// after them.
						_printText = _overflowText.Substring(0, charactersFitted);
						_overflowText = _overflowText.Substring(charactersFitted);
						height = size.Height;
					}
					else
					{
						// Nothing fits here: height stays 0 and the remaining text is kept for the
						// next bounds.
						elementWithinBounds = DrawWithinBounds.NotFit;
					}
				}
			}
			else
			{
				height = _printFont.GetHeight(graphics);
			}

			return height;
		}

		public void OnBeginDraw()
		{
			_overflowText = _text;
		}

		public void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{
			graphics.DrawString(_printText, _printFont, document.PrintBrush, elementBounds, _stringFormat);
		}

		#endregion

		#region Private methods
		
		private void SetStringFormat()
		{
			_stringFormat.Alignment = StringAlignment.Near;
			// LineLimit lays out only whole lines, so charactersFitted ends at the last complete
			// line. Word trimming breaks at word boundaries.
			_stringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			_stringFormat.Trimming = StringTrimming.Word;
		}

		#endregion
	}
}
