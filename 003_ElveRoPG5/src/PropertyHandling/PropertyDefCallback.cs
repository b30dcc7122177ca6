/*
 * Reads one "callback" property definition from its XML element into an object whose values can
 * only be read afterwards. Parse creates the instance, attaches the category, runs the shared
 * ParseCommon, then reads the Default, Value and Settings parts. Each read has its own try/catch,
 * so a missing node or attribute only writes an info trace and leaves that field at its earlier
 * value, which is null or false. Default is read before Value because a missing Value takes the
 * Default text instead.
 */
namespace ElveRo.PG5.PropertyHandling
{
	using System.Diagnostics;
	using System.Xml;

	/// <summary>
	/// PropertyDefCallback class
	/// This class is used to handle callback type properties.
	/// </summary>
	public class PropertyDefCallback: PropertyDef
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
		/// Taken from the "method" attribute of Settings; it stays null when Settings or the
		/// attribute is missing.
		/// </summary>
		private string sMethod;

		/// <summary>
		/// True only when the "directedit" attribute is exactly "true". The comparison is
		/// case-sensitive, so "True", any other text, or a missing attribute all give false.
		/// </summary>
		private bool bDirectEdit;

		private bool bFixedText;

		/// <summary>
		/// Read only when FixedText is true; otherwise it stays null, like CustomFixedText.
		/// </summary>
		private string sDefaultFixedText;

		private string sCustomFixedText;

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

		public string Method
		{
			get { return sMethod; }
		}

		public bool DirectEdit
		{
			get { return bDirectEdit; }
		}

		public bool FixedText
		{
			get { return bFixedText; }
		}

		public string DefaultFixedText
		{
			get { return sDefaultFixedText; }
		}

		public string CustomFixedText
		{
			get { return sCustomFixedText; }
		}



		/// <summary>
		/// Parse method
		/// Contains the parsing code for PropertyDefCallback from PropertyList XmlDocument.
		/// </summary>
		/// <param name="category">A PropertyCategoryDef parameter.</param>
		/// <param name="xProperty">A XmlElement parameter containing properyt definition in PropertyList.</param>
		/// <returns>A PropertyDefCallback.</returns>
		public static PropertyDefCallback Parse(XmlElement xProperty, PropertyCategoryDef category)
		{
			PropertyDefCallback newPropertyDefCallback = new PropertyDefCallback();

			newPropertyDefCallback.CategoryDefinition	= category;

			// If the common part fails, null is returned, and PropertyList.Parse then leaves this
			// item out of the list.
			if (!newPropertyDefCallback.ParseCommon(xProperty)) return null;

			// SelectSingleNode returns null when there is no Default child, so reading InnerText
			// throws. The catch turns that into a trace and leaves sDefaultValue null.
			try { newPropertyDefCallback.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText; }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default value not found for property '{0}'.", newPropertyDefCallback.Name)); }

			try { newPropertyDefCallback.sValue = xProperty.SelectSingleNode("Value").InnerText; }
			catch
			{
				//## value missing => replace with default
				Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}' (set default).", newPropertyDefCallback.Name));
				// If both Value and Default are missing, sValue ends up null.
				newPropertyDefCallback.sValue = newPropertyDefCallback.sDefaultValue;
			}

			try { newPropertyDefCallback.sMethod = xProperty.SelectSingleNode("Settings").Attributes["method"].Value; }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: callback method not found for property '{0}'.", newPropertyDefCallback.Name)); }

			try	{ newPropertyDefCallback.bDirectEdit = (xProperty.SelectSingleNode("Settings").Attributes["directedit"].Value == "true"); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: direct edit flag not found for property '{0}'.", newPropertyDefCallback.Name)); }

			// A missing Settings node makes every Settings read throw and be traced separately, so
			// Method stays null and both flags stay false.
			try { newPropertyDefCallback.bFixedText = (xProperty.SelectSingleNode("Settings").Attributes["fixedtext"].Value == "true"); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: fixed text flag not found for property '{0}'.", newPropertyDefCallback.Name)); }

			// The DefaultText and CustomText children are searched only inside Settings, and only
			// after the fixedtext flag has been read as "true".
			if (newPropertyDefCallback.bFixedText)
			{
				try { newPropertyDefCallback.sDefaultFixedText = xProperty.SelectSingleNode("Settings").SelectSingleNode("DefaultText").InnerText; }
				catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: default fixed text not found for property '{0}'.", newPropertyDefCallback.Name)); }

				try { newPropertyDefCallback.sCustomFixedText = xProperty.SelectSingleNode("Settings").SelectSingleNode("CustomText").InnerText; }
				catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: custom fixed text not found for property '{0}'.", newPropertyDefCallback.Name)); }
			}

			return newPropertyDefCallback;
		}
	}
}
