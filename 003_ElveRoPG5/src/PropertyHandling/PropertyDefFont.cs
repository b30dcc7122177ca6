namespace ElveRo.PG5.PropertyHandling
{
	using System.Diagnostics;
	using System.Xml;

	/// <summary>
	/// PropertyDefFont class
	/// This class is used to handle Font type properties.
	/// </summary>
	public class PropertyDefFont : PropertyDef
	{
		/// <summary>
		/// Property Value
		/// </summary>
		private string sValue;

		/// <summary>
		/// Property Default Value
		/// </summary>
		private string sDefaultValue;

		/// <summary>
		/// Property Value
		/// </summary>
		public string Value
		{
			get	{ return sValue; }
		}

		/// <summary>
		/// Property Default Value
		/// </summary>
		public string DefaultValue
		{
			get	{ return sDefaultValue; }
		}

		/// <summary>
		/// Parse method
		/// Contains the parsing code for PropertyDefFont from PropertyList XmlDocument.
		/// </summary>
		/// <param name="xProperty">A XmlElement parameter containing properyt definition in PropertyList.</param>
		/// <param name="category">A PropertyCategoryDef parameter.</param>
		/// <returns>A PropertyDefFont.</returns>
		public static PropertyDefFont Parse(XmlElement xProperty, PropertyCategoryDef category)
		{
			// Returns null only when ParseCommon rejects the element. The font stays a raw string
			// and is not converted to a Font here.
			PropertyDefFont newPropertyDefText = new PropertyDefFont();

			newPropertyDefText.CategoryDefinition	= category;

			if (!newPropertyDefText.ParseCommon(xProperty)) return null;

			// Default is read first because the missing-value fallback copies it. With neither
			// element present, Value stays null.
			try { newPropertyDefText.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText; }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: default value not found for property '{0}'.", newPropertyDefText.Name)); }

			try { newPropertyDefText.sValue = xProperty.SelectSingleNode("Value").InnerText; }
			catch
			{
				//## value missing => replace with default
				Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}' (set default).", newPropertyDefText.Name));
				newPropertyDefText.sValue = newPropertyDefText.sDefaultValue;
			}

			return newPropertyDefText;
		}
	}
}
