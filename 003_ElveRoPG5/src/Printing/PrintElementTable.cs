using System.Drawing;

namespace ElveRo.PG5.Printing
{
	/// <summary>
	/// A print element made of table rows (PrimitiveRow, PrimitiveTreeRow), added with AddPrimitive.
	/// </summary>
	public class PrintElementTable : PrintElement
	{
		/// <summary>
		/// Line drawn around a row or a cell.
		/// </summary>
		public class Border
		{
			public Color Color;
			public float Width;

			public Border(Color color, float width)
			{
				Color = color;
				Width = width;
			}
		}
	}
}
