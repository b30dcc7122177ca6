using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;


using ElveRo.PG5.Printing;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Class representing a Cell in a row of the table !
    /// </summary>
    public class PrimitiveCell : IPrintPrimitive
    {
        /// <summary>
        /// Only the first non-null assignment through the Font setter is kept, so a font given to
        /// the constructor wins over the one the row pushes in.
        /// </summary>
        private Font _font;
  			private float _weight;
			private string _overflowText;
			private string _printText;
			private StringFormat _stringFormat;
			
        public float Width { get; set; }
        public float Height { get; set; }
        public PrintElementTable.Border Border { get; set; } 
		
        public string Text { get; set; }

        public Font Font {
            set {
                if (_font == null)
                    _font = value;
            }
            get {
                return (_font);
            }
        }
        /// <summary>
        /// Allows to add a padding with cell boundaries and cell text on left, right, top, bottom.
        /// </summary>
        public Padding Padding { get; set; }

        /// <summary>
        /// Is constructor without font specification, the font is determined by the row !
        /// </summary>
        public PrimitiveCell(string text, float weight)
        {
           Text = text;
			_weight = weight;
            // The format must exist before SetStringFormat runs, and the alignment constructor
            // overwrites it afterwards, so the explicit alignment wins over the Near default.
            _stringFormat = new StringFormat();
            Padding = new Padding(2, 2, 2, 2);
            //by default alignment is set to left !
            SetStringFormat();
        }

        public PrimitiveCell(string text, float weight, Font font) : this(text, weight)
        {
            _font = font;
        }

        public PrimitiveCell(string text, float weight, StringAlignment alignment) : this(text, weight)
        {
            _stringFormat.Alignment = alignment;
        }
       
        /// <summary>
        /// Allows alignment of the cell text !
        /// </summary>
        public void SetCellTextAlignement(StringAlignment alignment)
        {
            _stringFormat.Alignment = alignment;
        }

        public float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
        {
            float height = 0;
            elementWithinBounds = DrawWithinBounds.FullFit;
            //calculate available text area !
            Width = elementBounds.Width * _weight; // at least what was specified
            float authorisedWidthForText = Width - Padding.Left - Padding.Right; //apply cell specified padding, so calculate the available area for the text !
            RectangleF textBounds = new RectangleF(elementBounds.X + Padding.Left, elementBounds.Y + Padding.Top, authorisedWidthForText, elementBounds.Height - Padding.Top - Padding.Bottom);
            SizeF textArea = textBounds.Size;
            // _overflowText holds what is still to print; OnBeginDraw must have set it, otherwise
            // an empty cell falls through to the single line branch.
            if (!String.IsNullOrEmpty(_overflowText))
            {
                int charFitted, linesFitted;
                SizeF layoutSize = graphics.MeasureString(_overflowText, _font, textArea, _stringFormat, out charFitted, out linesFitted);
                // Everything fits only when all characters were laid out and the measured height
                // stays strictly below the space left.
                if (charFitted == _overflowText.Length && layoutSize.Height < textArea.Height)
                {
                    _printText = _overflowText;
                    height = layoutSize.Height;
                }
                else if (charFitted < _overflowText.Length && linesFitted > 0 && layoutSize.Height < textArea.Height)
                {
                    elementWithinBounds = DrawWithinBounds.PartialFit;
                    // The printed part ends at charFitted and the remainder starts at charFitted,
                    // so each character is on exactly one page.
                    _printText = _overflowText.Substring(0, charFitted);
					_overflowText = _overflowText.Substring(charFitted);
                    height = layoutSize.Height;
                }
                else
                {
                    // NotFit leaves height at zero and _printText unchanged from the previous
                    // call.
                    elementWithinBounds = DrawWithinBounds.NotFit;
                }
            }
            else
            {
                // An empty cell still reserves one line of font height, so a row of empty cells
                // keeps a visible height.
                height = _font.GetHeight(graphics);
                if (height > textArea.Height)
                {
                    elementWithinBounds = DrawWithinBounds.NotFit;
                }
            }
            // The stored height includes vertical padding; the row uses it to pick its tallest
            // cell.
            Height = height + Padding.Top + Padding.Bottom;
            return(Height);
        }

        public void OnBeginDraw()
		{
            //initializes the overflow text to the cell text !
			_overflowText = Text;
		}
		
		public void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{
            // Width comes from the last CalculateHeight, which must run first to set Width and
            // _printText.
            RectangleF textBounds = new RectangleF(elementBounds.X + Padding.Left, elementBounds.Y + Padding.Top, Width - Padding.Left - Padding.Right, elementBounds.Height - Padding.Top - Padding.Bottom);
            graphics.DrawString(_printText, _font, document.PrintBrush, textBounds, _stringFormat);
           
            //paint cell boundaries !
            if (Border != null)
            {
                Pen cellPen = new Pen(Border.Color, (float)Border.Width);
                // The border uses the cell width but the height of the bounds passed in, which the
                // row sets to its own height so all cells line up.
                graphics.DrawRectangle(cellPen, elementBounds.X, elementBounds.Y, Width, elementBounds.Height);
                cellPen.Dispose();
            }
		}

        private void SetStringFormat()
        {
            _stringFormat.Alignment = StringAlignment.Near; //left by default !
            // LineLimit keeps only whole lines in the layout, so MeasureString reports only
            // complete lines as fitted.
            _stringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            _stringFormat.Trimming = StringTrimming.Word;
        }
    }
}
