using System.Collections.Generic;
using System.Drawing;

namespace ElveRo.PG5.XMLTools
{
	/// <summary>
	/// Address ranges [X, Y) taken so far, each with the object that took it.
	/// </summary>
	public class LinearMapping
	{
		private readonly List<KeyValuePair<Point, object>> areas = new List<KeyValuePair<Point, object>>();

		/// <summary>
		/// Stores the range and returns -1 when it is free; else stores nothing and returns the
		/// first address it shares with a stored range.
		/// </summary>
		public int Add(Point range, object tag)
		{
			foreach (KeyValuePair<Point, object> area in areas)
			{
				if (range.X < area.Key.Y && area.Key.X < range.Y)
					return System.Math.Max(range.X, area.Key.X);
			}
			areas.Add(new KeyValuePair<Point, object>(range, tag));
			return -1;
		}

		/// <summary>
		/// The object that took the given address, or null.
		/// </summary>
		public object GetObjectAreaRef(int coordinate)
		{
			foreach (KeyValuePair<Point, object> area in areas)
			{
				if (area.Key.X <= coordinate && coordinate < area.Key.Y)
					return area.Value;
			}
			return null;
		}
	}
}
