/*
 * A print row that indents its first cell by ten units per tree level before measuring. Drawing is
 * left entirely to PrimitiveRow.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ElveRo.PG5.Printing
{
	public class PrimitiveTreeRow : PrimitiveRow
	{
		#region Member variables

		int _level;

		#endregion

		#region Constructor(s)

        public PrimitiveTreeRow(Font font, List<PrimitiveCell> myCells, int level)
            : base(font, myCells)
		{
			_level = level;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Padding is a struct, so a copy is changed and assigned back. Left is overwritten, not
		/// added to: level 3 gives 30. Needs at least one cell.
		/// </summary>
		public override float CalculateHeight(PrintDocument document, Graphics graphics, RectangleF elementBounds, out DrawWithinBounds elementWithinBounds)
		{
			PrimitiveCell pc = Cells[0];

			System.Windows.Forms.Padding padding = pc.Padding;

			padding.Left = _level * 10;

			pc.Padding = padding;

			return base.CalculateHeight(document, graphics, elementBounds, out elementWithinBounds);
		}

		public override void Draw(PrintDocument document, float y, Graphics graphics, RectangleF elementBounds)
		{
			base.Draw(document, y, graphics, elementBounds);
		}

		#endregion
	}
}
