namespace ElveRo.PG5.PropertyHandling
{
	using System.Diagnostics;
	using System.Xml;

	/// <summary>
	/// PropertyDefPassword class
	/// This class is used to handle password type properties.
	/// </summary>
	public class PropertyDefPassword : PropertyDef
	{
		/// <summary>
		/// Property Value
		/// </summary>
		private string sValue;

		/// <summary>
		/// Property Value
		/// </summary>
		public string Value
		{
			get	{ return sValue; }
		}

		/// <summary>
		/// Parse method
		/// Contains the parsing code for PropertyDefPassword from PropertyList XmlDocument.
		/// </summary>
		/// <param name="xProperty">A XmlElement parameter containing properyt definition in PropertyList.</param>
		/// <param name="category">A PropertyCategoryDef parameter.</param>
		/// <returns>A PropertyDefPassword.</returns>
		public static PropertyDefPassword Parse(XmlElement xProperty, PropertyCategoryDef category)
		{
			// Unlike the other types, no Default element is read. A missing Value is only traced
			// and leaves Value null.
			PropertyDefPassword newPropertyDefText = new PropertyDefPassword();

			newPropertyDefText.CategoryDefinition	= category;

			if (!newPropertyDefText.ParseCommon(xProperty)) return null;

			// The text is stored exactly as found in the XML, with no conversion.
			try { newPropertyDefText.sValue = xProperty.SelectSingleNode("Value").InnerText; }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}'.", newPropertyDefText.Name)); }

			return newPropertyDefText;
		}
	}
}
