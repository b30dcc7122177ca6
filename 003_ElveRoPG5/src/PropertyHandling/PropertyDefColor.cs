namespace ElveRo.PG5.PropertyHandling
{
	using System.Diagnostics;
	using System.Xml;

	/// <summary>
	/// PropertyDefColor class
	/// This class is used to handle Color type properties.
	/// </summary>
	public class PropertyDefColor: PropertyDef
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
		/// Contains the parsing code for PropertyDefColor from PropertyList XmlDocument.
		/// </summary>
		/// <param name="category">A PropertyCategoryDef parameter.</param>
		/// <param name="xProperty">A XmlElement parameter containing properyt definition in PropertyList.</param>
		/// <returns>A PropertyDefColor.</returns>
		public static PropertyDefColor Parse(XmlElement xProperty, PropertyCategoryDef category)
		{
			// Returns null only when ParseCommon rejects the element. The colour stays a raw
			// string and is not converted to a Color here.
			PropertyDefColor newPropertyDefText	= new PropertyDefColor();

			newPropertyDefText.CategoryDefinition	= category;

			if (!newPropertyDefText.ParseCommon(xProperty)) return null;

			// Default is read first because the missing-value fallback copies it. With neither
			// element present, Value stays null.
			try { newPropertyDefText.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText; }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default value not found for property '{0}'.", newPropertyDefText.Name)); }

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
