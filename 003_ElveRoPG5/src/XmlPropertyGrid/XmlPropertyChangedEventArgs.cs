/*
 * Passes one property XML element to handlers of a property-change event, read-only after
 * construction.
 */
using System;
using System.Xml;

namespace ElveRo.PG5.XmlPropertyGrid
{
	public class XmlPropertyChangedEventArgs:EventArgs
	{
		private XmlElement xProperty;

		public XmlPropertyChangedEventArgs(XmlElement xProperty)
		{
			this.xProperty = xProperty;
		}

		public XmlElement Properties
		{
			get { return xProperty; }
		}
	}
}
