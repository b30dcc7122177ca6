/*
 * Stores property values in a hashtable keyed by property name, so the bag's get and set requests
 * read and write entries by that name.
 */
using System.Collections;

namespace ElveRo.PG5.XmlPropertyGrid
{
	// A table of properties
	public class PropertyTable : PropertyBag
	{
		private Hashtable propValues;
		public PropertyTable()
		{
			propValues = new Hashtable();
		}

		public object this[string key]
		{
			get	{ return propValues[key]; }
			set	{ propValues[key] = value; }
		}

		protected override void OnGetValue(PropertySpecEventArgs e)
		{
			// A property that was never set reads as null, because Hashtable returns null for a
			// missing key.
			e.Value = propValues[e.Property.Name];
			base.OnGetValue (e);
		}

		protected override void OnSetValue(PropertySpecEventArgs e)
		{
			propValues[e.Property.Name] = e.Value;
			base.OnSetValue (e);
		}
	}
}
