/*
 * Turns the full property-list XML into a flat list of PropertyDef objects and finds them by name.
 * Parse takes each direct Category child, parses its category once, then sends every Item element
 * under it to the parser chosen by the item's "type" attribute. Items with an unknown type, or
 * whose parser returns null, are left out of the list. The name lookup scans the list in order and
 * returns the first match, or null when there is none.
 */
namespace ElveRo.PG5.PropertyHandling
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Xml;

	/// <summary>
	/// PropertyList class
	/// This class is used to handle the global property list.
	/// </summary>
	public class PropertyList: List<PropertyDef>
	{
		/// <summary>
		/// This is a single static switch shared by every per-type parser, which checks it before
		/// writing its info traces.
		/// </summary>
		public static TraceSwitch PropListSwitch = new TraceSwitch("PropListSwitch", "Property list trace switch");


		public PropertyDef this[string sName]
		{
			// If two definitions share a name, the first one added wins; an unknown name gives
			// null instead of throwing.
			get { return GetPropDefByPropName(sName); }
		}

		private PropertyDef GetPropDefByPropName(string sName)
		{
			for (int i = 0 ; i < this.Count ; i++)
			{
				if (this[i].Name == sName) return this[i];
			}
			return null;
		}

		/// <summary>
		/// Parse method
		/// </summary>
		/// <param name="xFullPropertyList">A XmlNode parameter containing the categories of the PropertyList.</param>
		/// <returns>A PropertyList.</returns>
		public static PropertyList Parse(XmlNode xFullPropertyList)
		{

			PropertyList newPropertyList = new PropertyList();

			PropertyCategoryDef newCategoryDef;
			PropertyDef newPropertyDef = null;
			string sPropertyType;

			// build the list of categories
			foreach(XmlNode xCategory in xFullPropertyList.SelectNodes("Category"))
			{
				newCategoryDef = PropertyCategoryDef.Parse((XmlElement)xCategory);
				// GetElementsByTagName matches Item elements at any depth inside the category, not
				// only its direct children.
				foreach(XmlNode xProperty in ((XmlElement)xCategory).GetElementsByTagName("Item"))
				{
					if (xProperty.Attributes["type"] != null)
					{
						// get the property type
						sPropertyType = xProperty.Attributes["type"].InnerText;
					}
					else
					{
						Trace.WriteLineIf(ElveRo.PG5.XmlPropertyGrid.XPG_Global.XPG_Switch.TraceWarning, $"Warning: { xProperty.InnerText }: No property type defined => the default is 'string'.");
						// An item without a type attribute is parsed as a "text" property.
						sPropertyType = "text";
					}

					// The type names must match exactly, including case; "Int", for example, falls
					// through to the default branch.
					switch (sPropertyType)
					{
						case "int":
							newPropertyDef = PropertyDefInt.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "uint":
							newPropertyDef = PropertyDefUint.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "float":
							newPropertyDef = PropertyDefFloat.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "text":
							newPropertyDef = PropertyDefText.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "stringlist":
							newPropertyDef = PropertyDefStringList.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "filename":
							newPropertyDef = PropertyDefFile.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "directory":
							newPropertyDef = PropertyDefFolder.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "callback":
							newPropertyDef = PropertyDefCallback.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "uintpair":
							newPropertyDef = PropertyDefUintPair.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "ipaddress":
							newPropertyDef = PropertyDefIPAddress.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "saiapassword":
							newPropertyDef = PropertyDefPassword.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "color":
							newPropertyDef = PropertyDefColor.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						case "font":
							newPropertyDef = PropertyDefFont.Parse((XmlElement)xProperty, newCategoryDef);
							break;
						default:
							Trace.WriteLineIf(PropListSwitch.TraceWarning, $"Warning : '{sPropertyType}' is not a valid property type.");
							// The variable is declared outside the loops, so resetting it here
							// keeps the previous item's definition from being added a second time.
							newPropertyDef = null;
							break;
					}

					// A null result comes either from an unknown type or from a parser whose
					// ParseCommon call failed.
					if (newPropertyDef != null)
					{
						newPropertyList.Add(newPropertyDef);
					}
				}
			}

			return newPropertyList;
		}
	}
}
