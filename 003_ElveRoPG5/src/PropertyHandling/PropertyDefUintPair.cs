namespace ElveRo.PG5.PropertyHandling
{
	using System;
	using System.Diagnostics;
	using System.Xml;
	using ElveRo.PG5;
	using ElveRo.PG5.CustomDataType;

	/// <summary>
	/// PropertyDefUintPair class
	/// This class is used to handle uint pair type properties.
	/// </summary>
	public class PropertyDefUintPair: PropertyDef
	{
		/// <summary>
		/// Property Value
		/// </summary>
		private uint[] uiValues;

		/// <summary>
		/// Property Default Value
		/// </summary>
		private uint[] uiDefaultValues;

		/// <summary>
		/// Property Value minimum range
		/// </summary>
		private uint uiMinValue;

		/// <summary>
		/// Property Value maximum range
		/// </summary>
		private uint uiMaxValue;

		/// <summary>
		/// Property Default separator
		/// </summary>
		private char[] cSeparator;

		/// <summary>
		/// The range starts unbounded, so a missing or unparsable min or max leaves that side at 0
		/// or uint.MaxValue.
		/// </summary>
		public PropertyDefUintPair()
		{
			uiMinValue = 0;
			uiMaxValue = uint.MaxValue;
		}

		/// <summary>
		/// Property Value
		/// </summary>
		public uint[] Value
		{
			get	{ return uiValues; }
		}

		/// <summary>
		/// Property Default Value
		/// </summary>
		public uint[] DefaultValue
		{
			get { return uiDefaultValues; }
		}

		/// <summary>
		/// Value separator
		/// </summary>
		public char[] Separator
		{
			get { return cSeparator; }
		}

		/// <summary>
		/// Min value.
		/// </summary>
		public uint Min
		{
			get { return uiMinValue; }
		}

		/// <summary>
		/// Max value.
		/// </summary>
		public uint Max
		{
			get { return uiMaxValue; }
		}

		/// <summary>
		/// Parse method
		/// Contains the parsing code for PropertyDefUintPair from PropertyList XmlDocument.
		/// </summary>
		/// <param name="category">A PropertyCategoryDef parameter.</param>
		/// <param name="xProperty">A XmlElement parameter containing properyt definition in PropertyList.</param>
		/// <returns>A PropertyDefUintPair.</returns>
		public static PropertyDefUintPair Parse(XmlElement xProperty, PropertyCategoryDef category)
		{
			// Returns null only when ParseCommon rejects the element. Missing or unreadable
			// values, separator and range are traced and left at their defaults.
			PropertyDefUintPair newPropertyDefUint = new PropertyDefUintPair();

			newPropertyDefUint.CategoryDefinition	= category;

			if (!newPropertyDefUint.ParseCommon(xProperty)) return null;

			// get separator
			newPropertyDefUint.cSeparator = null;
			// Every character of the separator attribute becomes a separator character. For
			// example, ", " gives both ',' and ' '.
			try { newPropertyDefUint.cSeparator = xProperty.SelectSingleNode("Settings").Attributes["separator"].Value.ToCharArray(); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: separator not found for property '{0}'.", newPropertyDefUint.Name)); }
			// The separator must be read before any value, because the same UintPair instance
			// parses both Default and Value.
			UintPair tempUintPair = (newPropertyDefUint.cSeparator == null) ? new UintPair() : new UintPair(newPropertyDefUint.cSeparator);

			// Any exception from GetValuesFromString, including badly formed text, is treated like
			// a missing element and leaves the default null.
			try { newPropertyDefUint.uiDefaultValues = tempUintPair.GetValuesFromString(xProperty.SelectSingleNode("Default").InnerText); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default values not found for property '{0}'.", newPropertyDefUint.Name)); }

			try { newPropertyDefUint.uiValues = tempUintPair.GetValuesFromString(xProperty.SelectSingleNode("Value").InnerText); }
			catch
			{
				//## values missing => replace with default
				Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: values not found for property '{0}' (set default).", newPropertyDefUint.Name));
				// This assigns the same array instance, so changing an element of Value also
				// changes DefaultValue.
				newPropertyDefUint.uiValues = newPropertyDefUint.uiDefaultValues;
			}

			// uint.Parse throws on negative, non-numeric or too-large text, and the constructor's
			// bound is kept. The range is not applied to the values read above.
			try { newPropertyDefUint.uiMinValue = uint.Parse(xProperty.SelectSingleNode("Range").Attributes["min"].InnerText); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property min range not found for property '{0}' (set to default).", newPropertyDefUint.Name)); }

			try { newPropertyDefUint.uiMaxValue = uint.Parse(xProperty.SelectSingleNode("Range").Attributes["max"].InnerText); }
			catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property max range not found for property '{0}' (set to default).", newPropertyDefUint.Name)); }

			return newPropertyDefUint;
		}
	}
}
