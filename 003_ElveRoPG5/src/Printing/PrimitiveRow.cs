using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace ElveRo.PG5.Printing
{
    /// <summary>
    /// Class representing a row composed by PrimitiveCell ! a row has a list of cells
    /// </summary>
    public class PrimitiveRow : IPrintPrimitive
    {
        //Font used for all the cells in the row !
        private Font _font;
        /// <summary>
        /// Cells use their own formats; this one is set up but not used when drawing.
        /// </summary>
        private StringFormat _stringFormat;
        //height is determined by the cell which has the max height !
        private float _height;
        
        public Color BackgroundColor { get; set; }
        public PrintElementTable.Border Border { get; set; }
        public PrintElementTable.Border CellBorder { get; set; }
 
        //the row is composed of several cells !
        public List<PrimitiveCell> Cells { get; protected set; }

        public PrimitiveRow(Font font, List<PrimitiveCell> cells)
        {
            _font = font;    
            Cells = cells;
            _stringFormat = new StringFormat();
            SetStringFormat();
        }

        public virtual float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
        {
            elementWithinBounds = DrawWithinBounds.FullFit;
            // The row height is that of its tallest cell, e.g. cells of 18 and 34 give 34.
            _height = 0;
            //set the cells font by the row one !
            foreach (PrimitiveCell cell in Cells)
            {
                // A cell font set before keeps priority over the row font.
                cell.Font = _font; //if already exists the cell font is not override
                // Each measurement restarts the cell from its full text, so a row is never split
                // across pages.
                cell.OnBeginDraw();
                // A cell that does not fully fit moves the whole row to the next page.
                DrawWithinBounds cellWithinBounds;
                cell.CalculateHeight(document, graphics, elementBounds, out cellWithinBounds);
                if (cellWithinBounds != DrawWithinBounds.FullFit)
                    elementWithinBounds = DrawWithinBounds.NotFit;
                if (cell.Height > _height)
                    _height = cell.Height;
            }
            
            return (_height);
        }
       
        public void OnBeginDraw() 
		{
        }

        public virtual void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
        {
            //we have to keep the same height for all cells !
            RectangleF cellBounds = new RectangleF(elementBounds.Location, elementBounds.Size);
            // All cells get the row height so their borders have the same height.
            cellBounds.Height = _height;

            //Print row background !
            if (!BackgroundColor.IsEmpty)
            {
                SolidBrush backgroundBrush = new SolidBrush(BackgroundColor);
                graphics.FillRectangle(backgroundBrush, elementBounds.X, elementBounds.Y, elementBounds.Width, _height);
                backgroundBrush.Dispose();
            }
            foreach (PrimitiveCell cell in Cells)
            {
                if ((CellBorder != null)&&(cell.Border == null))
                {
                    // The row cell border is given only to cells without their own and stays on
                    // the cell afterwards.
                    cell.Border = CellBorder;
                }
                cell.Draw(document, y, graphics, cellBounds);
                // Cells are laid out left to right using widths set in CalculateHeight, which must
                // run first.
                cellBounds.X = cellBounds.X + cell.Width;
            }
            //Print row boundaries !
            if (Border != null)
            {
                Pen rowPen = new Pen(Border.Color, (float)Border.Width);
                graphics.DrawRectangle(rowPen, elementBounds.X, elementBounds.Y, elementBounds.Width, _height);
                rowPen.Dispose();
            }
        }

        private void SetStringFormat()
        {
            _stringFormat.Alignment = StringAlignment.Near; //left by default !
            _stringFormat.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            _stringFormat.Trimming = StringTrimming.Word;
        }
    }
}
