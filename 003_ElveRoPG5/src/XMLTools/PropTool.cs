/*
 * Reads and edits a property list stored as an XML tree under the shared static element
 * xPropertiesRoot, whose Category children hold Item elements with a name attribute and child
 * nodes such as Desc, Value, Default, Info, Range, Settings and StringList. Lookups build XPath
 * queries against that root, and the typed getters parse the Value text; when a node or attribute
 * is absent or unparsable they fall back to 0, false, an empty string or null and write a trace
 * line through PropToolSwitch. Setters write the ro and visible attributes and the Value, Default,
 * Desc and Range text in place, and the value setters report whether the stored text actually
 * changed. Higher-level routines build on these getters and setters: they derive dependent values
 * such as EPROM size, bus timing from baudrate tables and media-mapping addresses, check mapping
 * overlaps into a MessageList, strip label nodes written in other languages, and raise static
 * events that carry a PropToolEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using ElveRo.PG5.Messages;
using ElveRo.PG5.CustomDataType;

namespace ElveRo.PG5.XMLTools
{
    /// <summary>
    /// All its methods, fields and events are static, so every caller shares the single root in
    /// xPropertiesRoot and the same event subscriptions.
    /// </summary>
    public sealed class PropTool
    {
        #region General
        /// <summary>
        /// Trace switch to enable trace information when run.
        /// </summary>
	    public static TraceSwitch PropToolSwitch = new TraceSwitch("PropToolSwitch", "XML Property tools trace switch");
		/// <summary>
		/// Root element that every query in this class runs against; the queries begin with
		/// Category, so it must be the parent of the Category elements. It has to be assigned
		/// before any lookup or setter runs, because each of them dereferences it directly.
		/// </summary>
		public static System.Xml.XmlElement xPropertiesRoot;
        #endregion

        #region Property getter functions

        #region categories

        /// <summary>
        /// Finds the category whose Desc child text equals the given description and returns its
        /// name attribute. It returns an empty string when no category matches or the match has no
        /// name. When several categories share the description, the first in document order is
        /// used.
        /// </summary>
        public static string GetCategoryNameFromDescription(string sCategoryDesc)
        {
            // The value is inserted into the XPath query as a quoted literal.
            string query = string.Format("Category[child::Desc={0}]", XPathLiteral(sCategoryDesc));
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            // in the XML cannot be more categories with the same Desc
            if (nodes.Count == 0)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceError, string.Format("Error: no category found with '{0}' as description.", sCategoryDesc));
                return string.Empty;
            }
            // The cast holds because the query's last step selects Category elements, so every
            // match is an XmlElement.
            if (!((XmlElement)nodes[0]).HasAttribute("name"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceError, string.Format("Error: category name not found with '{0}' as description.", sCategoryDesc));
                return string.Empty;
            }
            return nodes[0].Attributes["name"].Value;
        }

        /// <summary>
        /// Wraps a string as an XPath 1.0 string literal. XPath 1.0 has no escape character, so the
        /// value is quoted with whichever quote kind it lacks; a value containing both kinds is
        /// split at each apostrophe and rebuilt with concat. Example: it's becomes "it's", and
        /// a'b"c becomes concat('a',"'",'b"c').
        /// </summary>
        private static string XPathLiteral(string s)
        {
            // A null input is treated as the empty string, which gives the literal ''.
            string v = s ?? string.Empty;
            if (v.IndexOf('\'') < 0)
                return "'" + v + "'";
            if (v.IndexOf('"') < 0)
                return "\"" + v + "\"";
            // Each apostrophe closes the current single-quoted piece, inserts a double-quoted
            // apostrophe as its own argument, and opens a new single-quoted piece.
            return "concat('" + v.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Returns the name attribute of the element that contains the property's Item, which is
        /// its Category. Each failing step returns an empty string and traces at info level;
        /// callers such as GetReadOnlyPropertyFromDescription check the result with IsNullOrEmpty.
        /// </summary>
        public static string GetCategoryNameFromPropertyName(string sPropertyName)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info: '{0}' property not found.", sPropertyName));
                return string.Empty;
            }
            // For an Item found by GetPropertyNode the parent is the Category element, because the
            // query selects Category/Item.
            XmlNode xPropertyCat = xProperty.ParentNode;
            if (xPropertyCat == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info: category item for '{0}' property not found.", sPropertyName));
                return string.Empty;
            }
            if (!((XmlElement)xPropertyCat).HasAttribute("name"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info: category name for '{0}' property not found.", sPropertyName));
                return string.Empty;
            }
            return xPropertyCat.Attributes["name"].Value;
        }
        #endregion //categories

        #region properties

        /// <summary>
        /// Returns the first Item with the given name attribute among the Category children of the
        /// root, or null after a warning trace. Most getters and setters below start from this
        /// node, so a property that is not found here is not found by any of them.
        /// </summary>
        public static XmlNode GetPropertyNode(string sPropertyName)
        {
            string query = string.Format("Category/Item[@name='{0}']", sPropertyName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            // in the XML cannot be more categories with the same property name
            if (nodes.Count == 0)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property node with the name '{0}' not found.", sPropertyName));
                return null;
            }
            // If two categories contain an Item with the same name, the one earlier in document
            // order is used.
            return nodes[0];
        }

        /// <summary>
        /// Returns the inner text of the first node that sNodeName matches, with sNodeName
        /// evaluated as an XPath relative to the property's Item. The description, info, default
        /// and value getters are thin wrappers over this method. A missing property or child gives
        /// an empty string and never null, so callers can use Length or Split on the result.
        /// </summary>
        public static string GetPropertyString(string sPropertyName, string sNodeName)
        {
            XmlNode xPropertyValueInfo = GetPropertyNode(sPropertyName);
            if (xPropertyValueInfo == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property string not found (property node with the name '{0}' not found).", sPropertyName));
                return string.Empty;
            }
            XmlNode xNode = xPropertyValueInfo.SelectSingleNode(sNodeName);
            if (xNode == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property string not found (node with the name '{0}' not found).", sNodeName));
                return string.Empty;
            }
            // InnerText joins all descendant text, so an empty Value element gives an empty
            // string.
            return xNode.InnerText;
        }

        /// <summary>
        /// Reads the name attribute of an Item node. The node must be an XmlElement, because the
        /// cast throws for any other node kind.
        /// </summary>
        public static string GetPropertyName(XmlNode xProperty)
        {
            if (!((XmlElement)xProperty).HasAttribute("name"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: property name not found (attribute not defined).");
                return string.Empty;
            }
            return xProperty.Attributes["name"].Value;
        }

        public static string GetPropertyDescription(string sPropertyName)
        {
            return GetPropertyString(sPropertyName, "Desc");
        }

        /// <summary>
        /// Scans every Item in document order and returns the name of the first one whose Desc text
        /// equals the description under ordinal, case-sensitive string equality. Items without a
        /// Desc child are skipped, and no match gives an empty string.
        /// </summary>
        public static string GetPropertyNameFromDescription(string sPropertyDesc)
        {
            XmlNodeList propertiesList = PropTool.xPropertiesRoot.SelectNodes("Category/Item");
            foreach (XmlNode xProperty in propertiesList)
            {
                XmlNode xDesc = xProperty.SelectSingleNode("Desc");
                if ((xDesc != null) && (xDesc.InnerText == sPropertyDesc))
                {
                    return GetPropertyName(xProperty);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the Value child of the property's Item, or null when either the property or its
        /// Value child is absent. The caller can then edit the returned node directly.
        /// </summary>
        public static XmlNode GetPropertyValueNode(string sPropertyName)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property node with the name '{0}' not found.", sPropertyName));
                return null;
            }
            return xProperty.SelectSingleNode("Value");
        }

        public static string GetPropertyInfo(string sPropertyName)
        {
            return GetPropertyString(sPropertyName, "Info");
        }

        /// <summary>
        /// Does the same lookup as GetPropertyNode but writes no trace, which suits existence
        /// probes such as the media-mapping loops that test successive indexed names.
        /// </summary>
        public static bool IsPropertyDefined(string sPropertyName)
        {
            string query = string.Format("Category/Item[@name='{0}']", sPropertyName);
            XmlNode xProperty = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xProperty == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests for a Category with the given name attribute; the media-mapping check uses it to
        /// find how many indexed mediamapping categories exist.
        /// </summary>
        public static bool IsPropertyCategoryDefined(string sPropertyCategoryName)
        {
            string query = string.Format("Category[@name='{0}']", sPropertyCategoryName);
            XmlNode xPropCategory = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xPropCategory == null)
            {
                return false;
            }
            return true;
        }

        #region value

        public static string GetPropertyDefaultString(string sPropertyName)
        {
            return GetPropertyString(sPropertyName, "Default");
        }

        /// <summary>
        /// Reads the text of the Value child; every typed getter below parses this string.
        /// </summary>
        public static string GetPropertyValueString(string sPropertyName)
        {
            return GetPropertyString(sPropertyName, "Value");
        }

        /// <summary>
        /// Parses the Value text as a 32-bit integer. An absent property, empty text, non-numeric
        /// text or an out-of-range number makes Convert throw; the exception is caught and the
        /// method returns 0, so a stored 0 and a failed parse give the same result.
        /// </summary>
        public static int GetPropertyValueInt(string sPropertyName)
        {
            int iVal = 0;

            try
            {
                // Convert.ToInt32(string) parses with the current culture.
                iVal = Convert.ToInt32(GetPropertyValueString(sPropertyName));
            }
            catch
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: int value of property '{0}' not found.", sPropertyName));
            }
            return iVal;
        }

        /// <summary>
        /// Works like GetPropertyValueInt but for an unsigned value; negative text such as -1
        /// throws an overflow, which is caught, so the method returns 0.
        /// </summary>
        public static uint GetPropertyValueUint(string sPropertyName)
        {
            uint uVal = 0;

            try
            {
                uVal = Convert.ToUInt32(GetPropertyValueString(sPropertyName));
            }
            catch
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: uint value of property '{0}' not found.", sPropertyName));
            }
            return uVal;
        }

        /// <summary>
        /// Treats any non-empty text other than 0 as true, so 1 and yes read as true and so does
        /// the text false. An empty or missing Value gives false.
        /// </summary>
        public static bool GetPropertyValueBool(string sPropertyName)
        {
            string strVal = GetPropertyValueString(sPropertyName);
            if ((strVal.Length > 0) && (strVal != "0"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns 0 when the property is missing or its text does not parse as a number.
        /// </summary>
        public static float GetPropertyValueFloat(string sPropertyName)
        {
            float fVal = 0;

            try
            {
                // Parsed with the fixed culture from LanverexLib.CultureInfoGB, so the stored text
                // does not depend on the machine's locale.
                fVal = Convert.ToSingle(GetPropertyValueString(sPropertyName), LanverexLib.CultureInfoGB);
            }
            catch
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: float value of property '{0}' not found.", sPropertyName));
            }
            return fVal;
        }

        /// <summary>
        /// Splits the Value text into unsigned numbers through UintPair, using the characters of
        /// the separator attribute on the Item's Settings child. It returns null when the Settings
        /// node, the separator attribute or the value is missing, or when UintPair throws.
        /// </summary>
        public static uint[] GetPropertyValueUintPair(string sPropertyName)
        {
            char[] caSeparator = null;
            string sValue = GetPropertyValueString(sPropertyName);
            // Settings is found with its own full query from the root rather than through
            // GetPropertyNode.
            string query = string.Format("Category/Item[@name='{0}']/Settings", sPropertyName);
            XmlNode xSettings = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xSettings == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: uint pair value of property '{0}' not found (settings not found).", sPropertyName));
                return null;
            }
            if (!((XmlElement)xSettings).HasAttribute("separator"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: uint pair value of property '{0}' not found (separator not found).", sPropertyName));
                return null;
            }
            caSeparator = xSettings.Attributes["separator"].Value.ToCharArray();

            uint[] uValues;
            if ((!string.IsNullOrEmpty(sValue)) && (caSeparator != null))
            {
                UintPair usVal = new UintPair(caSeparator);
                try
                {
                    uValues = usVal.GetValuesFromString(sValue);
                }
                catch
                {
                    Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: uint pair value of property '{0}' not found (get value from string).", sPropertyName));
                    return null;
                }
            }
            else
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: uint pair value of property '{0}' not found (value or separator not found).", sPropertyName));
                return null;
            }
            return uValues;
        }

        /// <summary>
        /// Splits the Value text on semicolons and parses each part with the fixed culture; if any
        /// single part fails, the method returns null. For example, 1;2;3 gives three floats. An
        /// empty Value splits into one empty part, which fails to parse and so gives null rather
        /// than an empty array, and a trailing semicolon as in 1;2; also gives null.
        /// </summary>
        public static float[] GetPropertyValuesFloatArray(string sPropertyName)
        {
            // Get hex-value
            string[] apValues;
            try
            {
                apValues = GetPropertyValueString(sPropertyName).Split(';');
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: Unable to get the float array '{0}' ({1}).", sPropertyName, e.ToString()));
                return null;
            }

            // Create array
            List<float> fValuesList = new List<float>();

            for (int p = 0; p < apValues.Length; p++)
            {
                try
                {
                    float f = Convert.ToSingle(apValues[p], LanverexLib.CultureInfoGB);
                    // add value
                    fValuesList.Add(f);
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: Unable to get the float array '{0}' ({1}).", sPropertyName, e.ToString()));
                    return null;
                }
            }
            return fValuesList.ToArray();
        }

        #endregion //value

        #region string list

        /// <summary>
        /// Collects the value attribute of every StringItem under the property's StringList, in
        /// document order; items without the attribute are traced and skipped. An unknown property
        /// or an empty list gives an empty array rather than null.
        /// </summary>
        public static string[] GetStringListValues(string sPropertyName)
        {
            List<string> stringList = new List<string>();
            string query = string.Format("Category/Item[@name='{0}']/StringList/StringItem", sPropertyName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            foreach (XmlNode xStringItem in nodes)
            {
                if (!((XmlElement)xStringItem).HasAttribute("value"))
                {
                    Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: string list item value not found for '{0}'.", sPropertyName));
                }
                else
                {
                    stringList.Add(xStringItem.Attributes["value"].Value);
                }
                
            }
            return stringList.ToArray();
        }

        /// <summary>
        /// Finds the StringItem whose value attribute equals sValue and returns the inner text of
        /// its first child node, or null after a warning when no item matches. A matching item must
        /// have at least one child, because FirstChild is dereferenced.
        /// </summary>
        public static string GetStringListedValue(string sPropertyName, string sValue)
        {
            string query = string.Format("Category/Item[@name='{0}']/StringList/StringItem[@value='{1}']", sPropertyName, sValue);
            XmlNode xItem = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xItem == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: string list item not found for '{0}' -> '{1}'.", sPropertyName, sValue));
            }
            else
            {
                return xItem.FirstChild.InnerText;
            }
            return null;
        }

        /// <summary>
        /// Performs a linear, case-sensitive membership test over GetStringListValues; an unknown
        /// property gives false.
        /// </summary>
        public static bool IsInStringListValues(string sPropertyName, string sValue)
        {
            string[] stringListValues = PropTool.GetStringListValues(sPropertyName);
            foreach (string s in stringListValues)
            {
                if (s == sValue)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion //string list

        #region range

        /// <summary>
        /// Checks iValue against the optional min and max attributes of the property's Range child,
        /// and a missing Range counts as in range. A missing or non-numeric bound is ignored: the
        /// null attribute or the parse failure throws inside the try and leaves that bound's flag
        /// false. Example: min 0 and max 10 accept 10 and reject 11; with only max 10 set, -5
        /// passes.
        /// </summary>
        public static bool IsIntValueInRange(string sPropertyName, int iValue)
        {
            string query = string.Format("Category/Item[@name='{0}']/Range", sPropertyName);
            XmlNode xRangeProperty = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xRangeProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info : range not found for property '{0}'.", sPropertyName));
                // if no range is found, then it is assumed that the value is in range 
                return true;
            }

            int iMinimum = 0;
            bool bMinAvailable = false;
            try
            {
                iMinimum = int.Parse(xRangeProperty.Attributes["min"].Value);
                bMinAvailable = true;
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info : minimum value not available for property '{0}' ({1}).", sPropertyName, e.Message));
                // do not know the minimum and therefore asume that it is not limited
            }
            int iMaximum = 0;
            bool bMaxAvailable = false;
            try
            {
                iMaximum = int.Parse(xRangeProperty.Attributes["max"].Value);
                bMaxAvailable = true;
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info : maximum value not available for property '{0}' ({1}).", sPropertyName, e.Message));
                // do not know the maximum and therefore asume that it is not limited
            }

            // Starts as true so a range with neither bound accepts any value; both bounds are
            // inclusive.
            bool bValueIsInRange = true;
            if (bMinAvailable)
            {
                bValueIsInRange = iValue >= iMinimum;
            }
            if (bMaxAvailable)
            {
                // The &= keeps a failed minimum check false: with min 0 and max 10, the value -1
                // stays out of range.
                bValueIsInRange &= iValue <= iMaximum;
            }
            return bValueIsInRange;
        }

        /// <summary>
        /// Delegates to the int check with the value cast to int, so the Range bounds are parsed as
        /// int for both overloads.
        /// </summary>
        public static bool IsUintValueInRange(string sPropertyName, uint iValue)
        {
            return IsIntValueInRange(sPropertyName, (int)iValue);
        }

        #endregion //range

        #region compare

        /// <summary>
        /// Orders the stored Value text against sValue with string.CompareTo, which is
        /// culture-sensitive; a missing property compares as an empty string.
        /// </summary>
        public static int CompareProperty(string sPropertyName, string sValue)
        {
            string sPropertyValue = GetPropertyValueString(sPropertyName);
            return sPropertyValue.CompareTo(sValue);
        }

        /// <summary>
        /// Returns the given value minus the stored one, so the result is positive when iValue is
        /// larger: a stored 5 and an iValue of 3 give -2. The uint and float overloads below return
        /// 1 for those same numbers, because they compare stored against given.
        /// </summary>
        public static int CompareProperty(string sPropertyName, int iValue)
        {
            int iPropertyValue = GetPropertyValueInt(sPropertyName);
            return iValue - iPropertyValue;
        }

        /// <summary>
        /// Returns -1, 0 or 1 depending on how the stored value compares to uValue; a stored value
        /// that does not parse counts as 0.
        /// </summary>
        public static int CompareProperty(string sPropertyName, uint uValue)
        {
            uint uPropertyValue = GetPropertyValueUint(sPropertyName);
            if (uPropertyValue < uValue)
                return -1;
            if (uPropertyValue > uValue)
                return 1;

            return 0;
        }

        /// <summary>
        /// If either side is NaN, both comparisons are false and the result is 0.
        /// </summary>
        public static int CompareProperty(string sPropertyName, float fValue)
        {
            float fPropertyValue = GetPropertyValueFloat(sPropertyName);
            if (fPropertyValue < fValue)
                return -1;
            if (fPropertyValue > fValue)
                return 1;

            return 0;
        }
        #endregion //compare

        #endregion //properties

        #endregion

        #region properties

        /// <summary>
        /// Reads the ro attribute of the named Item. Only the exact text true counts, so True or 1
        /// read as not read-only, and a missing property or attribute also gives false.
        /// </summary>
        public static bool GetReadOnlyProperty(string sPropertyName)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: readonly attribute for the property '{0}' not found (property node not found).", sPropertyName));
                return false;
            }
            if (!((XmlElement)xProperty).HasAttribute("ro"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: readonly attribute for the property '{0}' not found (attribute not defined).", sPropertyName));
                return false;
            }
            // cd = Category/Item[@name='{0}']/@ro
            string sReadOnlyAttrValue = xProperty.Attributes["ro"].Value;
            return (sReadOnlyAttrValue == "true");
        }

        /// <summary>
        /// Node-based variant used when iterating Items; a null node gives false without a trace.
        /// </summary>
        public static bool GetReadOnlyProperty(XmlNode propNode)
        {
            if (propNode != null)
            {
                if (!((System.Xml.XmlElement)propNode).HasAttribute("ro"))
                {
                    Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: readonly attribute for specified property node not found (attribute not defined).");
                    return false;
                }
                else
                {
                    // cd = Category/Item[@name='{0}']/@ro
                    return (propNode.Attributes["ro"].Value == "true");
                }
            }
            return false;
        }

        /// <summary>
        /// Reads ro on the Category element itself; a missing category or attribute gives false.
        /// The category and item flags are independent here, and GetReadOnlyPropertyFromDescription
        /// combines them.
        /// </summary>
        public static bool GetReadOnlyPopertyCategory(string sCategoryName)
        {
            string query = string.Format("Category[@name='{0}']", sCategoryName);
            XmlNode xCategory = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xCategory == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: readonly attribute for the category '{0}' not found (category not found).", sCategoryName));
                return false;
            }
            if (!((XmlElement)xCategory).HasAttribute("ro"))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info: readonly attribute for the category '{0}' not found (attribute not defined).", sCategoryName));
                return false;
            }
            // Category[@name='{0}']/@ro
            return (xCategory.Attributes["ro"].Value == "true");
        }

        /// <summary>
        /// Maps a description to a property name and then to a category, and treats any failed step
        /// as read-only, the opposite default from GetReadOnlyProperty. A read-only category makes
        /// every property in it read-only; otherwise the item's own ro attribute decides.
        /// </summary>
        public static bool GetReadOnlyPropertyFromDescription(string sPropertyDesc)
        {
            string sPropertyName = GetPropertyNameFromDescription(sPropertyDesc);
            if (string.IsNullOrEmpty(sPropertyName))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: Readonly attribute for the property description '{0}' not found (property node not found).", sPropertyDesc));
                return true;
            }
            string sCategoryName = GetCategoryNameFromPropertyName(sPropertyName);
            if (string.IsNullOrEmpty(sCategoryName))
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: Readonly attribute for the property description '{0}' not found (category not found).", sPropertyDesc));
                return true;
            }
            // A read-only category overrides the item's own flag.
            if (PropTool.GetReadOnlyPopertyCategory(sCategoryName))
            {
                return true;
            }
            return PropTool.GetReadOnlyProperty(sPropertyName);
        }

        /// <summary>
        /// Reports a category as read-only when its description is unknown, when its own ro is
        /// true, or when all of its Items are read-only. It is editable only if the category is
        /// found, is not flagged, and has at least one Item that is not flagged.
        /// </summary>
        public static bool GetReadOnlyCategoryFromDescription(string sCategoryDesc)
        {
            // Starts as true so an unknown description reports read-only.
            bool bRO = true;
            string sCategoryName = GetCategoryNameFromDescription(sCategoryDesc);
            if (!string.IsNullOrEmpty(sCategoryName))
            {
                bRO = PropTool.GetReadOnlyPopertyCategory(sCategoryName);
                if (!bRO)
                {
                    bRO = PropTool.GetReadOnlyAllPropertiesOfCategory(sCategoryName);
                }
            }
            return bRO;
        }

        /// <summary>
        /// Returns false at the first Item that lacks ro=true. An unknown or empty category
        /// produces no Items, so the loop never runs and the result is true.
        /// </summary>
        public static bool GetReadOnlyAllPropertiesOfCategory(string sCategoryName)
        {
            string query = string.Format("Category[@name='{0}']/Item", sCategoryName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            if (nodes == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: Readonly of all property of the '{0}' category not possible (node list is empty).", sCategoryName));
                return false;
            }
            foreach (XmlNode xProperty in nodes)
            {
                if (!GetReadOnlyProperty(xProperty))
                {
                    return false;
                }
            }
            return true;
        }

    #region set

        /// <summary>
        /// Writes ro on the named Item; SetReadOnly stores the literal text true or false, which
        /// matches what the getters compare against.
        /// </summary>
        public static void SetReadOnlyProperty(string sPropertyName, bool bReadOnly)
        {
            XmlNode xPropertyNode = GetPropertyNode(sPropertyName);
            if (xPropertyNode != null)
            {
                SetReadOnly(xPropertyNode, bReadOnly);
            }
            else
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: readonly attribute for the '{0}' property not set (property node not found).", sPropertyName));
            }
        }

		/// <summary>
		/// SetAttribute adds the attribute or overwrites an existing one, so repeated calls leave a
		/// single ro attribute.
		/// </summary>
		private static void SetReadOnly(XmlNode propNode, bool bReadOnly)
		{
			((XmlElement) propNode).SetAttribute("ro", bReadOnly ? "true" : "false");
		}

        public static void SetReadOnlyPropertyCategory(string sCategoryName, bool bReadOnly)
        {
            string query = string.Format("Category[@name='{0}']", sCategoryName);
            XmlNode xCategory = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xCategory == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: set readonly of the '{0}' category not possible (category not found).", sCategoryName));
                return;
            }
			SetReadOnly(xCategory, bReadOnly);
        }

        /// <summary>
        /// Flags the category element first and then each of its Items with the same value, so both
        /// levels agree afterwards. If the category is missing, the first call traces and the item
        /// query matches nothing.
        /// </summary>
        public static void SetReadOnlyAllPropertiesOfCategory(string sCategoryName, bool bReadOnly)
        {
            SetReadOnlyPropertyCategory(sCategoryName, bReadOnly);
            string query = string.Format("Category[@name='{0}']/Item", sCategoryName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            if (nodes == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: set readonly of all the properties of the '{0}' category not possible (node list is empty).", sCategoryName));
                return;
            }
            foreach (XmlNode xProperty in nodes)
            {
                SetReadOnly(xProperty, bReadOnly);
            }
        }

        /// <summary>
        /// Sets ro on every Item in every category but leaves the Category elements unchanged;
        /// SetReadOnlyCategoryList sets those.
        /// </summary>
        public static void SetReadOnlyPropertyList(bool bReadOnly)
        {
            XmlNodeList propertiesList = PropTool.xPropertiesRoot.SelectNodes("Category/Item");
            if (propertiesList == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: set readonly of all the properties not possible (node list is empty).");
                return;
            }
            foreach (XmlNode xProperty in propertiesList)
            {
                SetReadOnly(xProperty, bReadOnly);
            }
        }

        /// <summary>
        /// Sets ro on each Category element only; the Items keep their own flags.
        /// </summary>
        public static void SetReadOnlyCategoryList(bool bReadOnly)
        {
            XmlNodeList categoryList = PropTool.xPropertiesRoot.SelectNodes("Category");
            if (categoryList == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: set readonly of all the categories not possible (node list is empty).");
                return;
            }
            foreach (XmlNode xCategory in categoryList)
            {
                SetReadOnly(xCategory, bReadOnly);
            }
        }

    #endregion

        /// <summary>
        /// Defaults to visible when the property or its visible attribute is missing. Unlike the
        /// read-only getters, both true and True count as visible, and any other text, such as 1,
        /// hides the property.
        /// </summary>
        public static bool GetVisibleProperty(string sPropertyName)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                // cannot assume it's not visible
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the '{0}' property not found (property node not found).", sPropertyName));
                return true;
            }
            if (!((XmlElement)xProperty).HasAttribute("visible"))
            {
                // set default value (if not defined it always shows)
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the '{0}' property not found (attribute not defined).", sPropertyName));
                return true;
            }
            // The local is named for read-only but holds the visible attribute text.
            string sReadOnlyAttrValue = xProperty.Attributes["visible"].Value;
            // cd = Category/Item[@name='{0}']/@visible
            return ((sReadOnlyAttrValue == "true") || (sReadOnlyAttrValue == "True"));
        }

        /// <summary>
        /// Applies the same rules as GetVisibleProperty to the Category element.
        /// </summary>
        public static bool GetVisiblePopertyCategory(string sCategoryName)
        {
            string query = string.Format("Category[@name='{0}']", sCategoryName);
            XmlNode xCategory = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xCategory == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the category '{0}' not found (node not found).", sCategoryName));
                // cannot assume it's not visible
                return true;
            }
            if (!((XmlElement)xCategory).HasAttribute("visible"))
            {
                // set default value (if not defined it always shows)
                Trace.WriteLineIf(PropToolSwitch.TraceInfo, string.Format("Info: visible attribute for the category '{0}' not found (attribute not defined).", sCategoryName));
                return true;
            }
            string sReadOnlyAttrValue = xCategory.Attributes["visible"].Value;
            // cd = Category[@name='{0}']/@visible
            return ((sReadOnlyAttrValue == "true") || (sReadOnlyAttrValue == "True"));
        }

    #region set

        /// <summary>
        /// Writes visible on the named Item; if the property is missing, it is traced and nothing
        /// changes.
        /// </summary>
        public static void SetVisibleProperty(string sPropertyName, bool bVisible)
        {
            XmlNode xPropertyNode = GetPropertyNode(sPropertyName);
            if (xPropertyNode != null)
            {
                SetVisible(xPropertyNode, bVisible);
            }
            else
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the property '{0}' not set (property node not found).", sPropertyName));
            }
        }

        /// <summary>
        /// Stores lowercase true or false, both of which the visibility getters accept.
        /// </summary>
        private static void SetVisible(XmlNode xPropNode, bool bVisible)
        {
            ((XmlElement)xPropNode).SetAttribute("visible", bVisible ? "true" : "false");
        }

        public static void SetVisiblePropertyCategory(string sCategoryName, bool bVisible)
        {
            string query = string.Format("Category[@name='{0}']", sCategoryName);
            XmlNode xCategory = PropTool.xPropertiesRoot.SelectSingleNode(query);
            if (xCategory == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the category '{0}' not set (category node not found).", sCategoryName));
                return;
            }
            SetVisible(xCategory, bVisible);
        }

        /// <summary>
        /// Sets visible on the category and then on each Item inside it, in the same way as
        /// SetReadOnlyAllPropertiesOfCategory.
        /// </summary>
        public static void SetVisibleAllPropertiesOfCategory(string sCategoryName, bool bVisible)
        {
            SetVisiblePropertyCategory(sCategoryName, bVisible);
            string query = string.Format("Category[@name='{0}']/Item", sCategoryName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            if (nodes == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: visible attribute for the category '{0}' not set (node list is empty).", sCategoryName));
                return;
            }
            foreach (XmlNode xProperty in nodes)
            {
                SetVisible(xProperty, bVisible);
            }
        }

        public static void SetVisibleCategoryList(bool bVisible)
        {
            XmlNodeList categoryList = PropTool.xPropertiesRoot.SelectNodes("Category");
            if (categoryList == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: visible attribute for all categories not set (category list is empty).");
                return;
            }
            foreach (XmlNode xCategory in categoryList)
            {
                SetVisible(xCategory, bVisible);
            }
        }

        /// <summary>
        /// Sets visible on one StringItem of the property's StringList, chosen by its value
        /// attribute. An unknown property returns without a trace, while a missing item is traced.
        /// </summary>
        public static void SetVisibleListItem(string sPropertyName, string sItemValue, bool bVisible)
        {
            XmlNode xPropertyNode = GetPropertyNode(sPropertyName);
            if (xPropertyNode == null)
            {
                return;
            }
            string query = string.Format("StringList/StringItem[@value='{0}']", sItemValue);
            XmlNode xItem = xPropertyNode.SelectSingleNode(query);
            if (xItem == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: visible attribute for string list item not set (property \"" + sPropertyName + "\"item \"" + sItemValue + "\" not found).");
                return;
            }
            ((XmlElement)xItem).SetAttribute("visible", bVisible ? "true" : "false");
        }

        /// <summary>
        /// Applies the flag to every Category first and then to every Item, so the whole tree ends
        /// up shown or hidden in the same way.
        /// </summary>
        public static void SetVisiblePropertyList(bool bVisible)
        {
            SetVisibleCategoryList(bVisible);
            XmlNodeList propertiesList = PropTool.xPropertiesRoot.SelectNodes("Category/Item");
            if (propertiesList == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: visible attribute for all properties not set (property list is empty).");
                return;
            }
            foreach (XmlNode xProperty in propertiesList)
            {
                SetVisible(xProperty, bVisible);
            }
        }
        #endregion

    #region Property modifier functions

        /// <summary>
        /// Writes the Value text of the named property and returns true only when the stored text
        /// changed. The property named justinserted always returns false, even when its value did
        /// change.
        /// </summary>
        public static bool SetPropertyValueString(string sPropertyName, string sValue)
        {
            bool boldShowTemplate = false;
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: '{0}' property value value not set (property node not found).", sPropertyName));
                return false;
            }
            
            
            boldShowTemplate = SetPropertyValueString(xProperty, sValue);
            
            if (boldShowTemplate)
            {
                if (sPropertyName == "justinserted")
                    boldShowTemplate = false;
            }
            return boldShowTemplate;
        }

        /// <summary>
        /// Compares the current Value text with sValue and writes only when they differ, so the
        /// result tells callers whether anything changed; writing equal text returns false. Setting
        /// InnerText replaces all child nodes of Value with a single text node.
        /// </summary>
        public static bool SetPropertyValueString(XmlNode xProperty, string sValue)
        {
            bool boldShowTemplate=false;
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: property value value not set (property node is null).");
                return false;
            }
            XmlNode xValue = xProperty.SelectSingleNode("Value");
            if (xValue == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: property value value not set (value node not found).");
                return false;
            }
            if (xValue.InnerText != sValue)
            {
                xValue.InnerText = sValue;
                boldShowTemplate = true;
            }
            return boldShowTemplate;
        }

        /// <summary>
        /// Resets the named property's Value to its Default text through the node overload; an
        /// unknown name passes null and gives false.
        /// </summary>
        public static bool SetDefaultPropertyValue(string sPropertyName, bool bNoChangeIfReadonly)
        {
            return SetDefaultPropertyValue(GetPropertyNode(sPropertyName), bNoChangeIfReadonly);
        }

        /// <summary>
        /// When bNoChangeIfReadonly is set, an Item whose ro is exactly true is left unchanged. A
        /// missing Default child resets Value to an empty string. The result is true only if Value
        /// actually changed.
        /// </summary>
        public static bool SetDefaultPropertyValue(XmlNode xProperty, bool bNoChangeIfReadonly)
        {
            if (xProperty == null)
            {
                return false;
            }
            if ((bNoChangeIfReadonly) && (GetReadOnlyProperty(xProperty)))
            {
                return false;
            }
            XmlNode xDefault = xProperty.SelectSingleNode("Default");
            return SetPropertyValueString(xProperty, (xDefault == null) ? "" : xDefault.InnerText);
        }

        public static bool SetDefaultPropertyValueToCategory(string sCategoryName, bool bNoChangeIfReadonly)
        {
            string strDummy;
            return SetDefaultPropertyValueToCategory(sCategoryName, bNoChangeIfReadonly, out strDummy);
        }

        /// <summary>
        /// Resets each Item of the category to its default and returns true if at least one Value
        /// changed. firstVisibleChangedProperty receives the name of the first changed Item, in
        /// document order, that is also visible, or stays null when no Item qualifies; the overload
        /// without this parameter discards the name.
        /// </summary>
        public static bool SetDefaultPropertyValueToCategory(string sCategoryName, bool bNoChangeIfReadonly, out string firstVisibleChangedProperty)
        {
            firstVisibleChangedProperty = null;
            string query = string.Format("Category[@name='{0}']/Item", sCategoryName);
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            if (nodes == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: default value can not be set for the '{0}' category (node list is empty).", sCategoryName));
                return false;
            }

            bool bChanged = false;
            bool bVisibleFound = false;
            
            foreach (XmlNode xProperty in nodes)
            {
                if (SetDefaultPropertyValue(xProperty, bNoChangeIfReadonly))
                {
                    string sPropertyName = PropTool.GetPropertyName(xProperty);
                    bool bVisible = PropTool.GetVisibleProperty(sPropertyName);
                    bChanged = true;
                    // Only the first visible change is kept; later changes do not overwrite it.
                    if (!bVisibleFound && bVisible)
                    {
                        bVisibleFound = true;
                        firstVisibleChangedProperty = sPropertyName;
                    }
                }
            }
            return bChanged;
        }

        /// <summary>
        /// Writes sDesc into the property's Desc unless two or more Items already carry that
        /// description, or this Item already has it. Example: if no Item or exactly one other Item
        /// has the text, it is written; if two Items have it, the change is refused with a trace.
        /// </summary>
        public static void SetPropertyDescription(string sPropertyName, string sDesc)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property description of '{0}' not set (property node not found).", sPropertyName));
                return;
            }
            XmlNode xDesc = xProperty.SelectSingleNode("Desc");
            if (xDesc == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property description of '{0}' not set (description node not found).", sPropertyName));
                return;
            }

            // The description goes through XPathLiteral, so text containing quotes still forms a
            // valid query.
            string query = string.Format("Category/Item[child::Desc={0}]", XPathLiteral(sDesc));
            XmlNodeList nodes = PropTool.xPropertiesRoot.SelectNodes(query);
            // in the XML cannot be more categories with the same Desc
            if ((nodes != null) && (nodes.Count > 0))
            {
                // More than one match means the description is already used by several Items, so
                // nothing is written.
                if (nodes.Count > 1)
                {
                    Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: property description of '{0}' not set (multi-defined description '{1}').", sPropertyName, sDesc));
                    return;
                }
                // Comparing node references shows whether the single match is this Item's own
                // Desc; if so, the text is already in place.
                if (nodes[0].SelectSingleNode("Desc") == xDesc)
                {
                    // equal to original
                    return; 
                }
            }
            xDesc.InnerText = sDesc;
        }

        /// <summary>
        /// Overwrites the Default text of the named property without touching Value, so the current
        /// value stays until SetDefaultPropertyValue is called.
        /// </summary>
        public static void SetPropertyDefaultValue(string sPropertyName, string sDefaultValue)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: default value can not be modified for the '{0}' property (property not found).", sPropertyName));
                return;
            }
            XmlNode xDefault = xProperty.SelectSingleNode("Default");
            if (xDefault == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: default value can not be modified for the '{0}' property (default node not found).", sPropertyName));
                return;
            }
            xDefault.InnerText = sDefaultValue;
        }

        /// <summary>
        /// Writes min on the property's Range through SetPropertyRange; the int and uint overloads
        /// differ only in the type of number turned into text.
        /// </summary>
        public static void SetMinRange(string sPropertyName, int iMinRange)
        {
            SetPropertyRange(sPropertyName, true, iMinRange.ToString());
        }

        public static void SetMaxRange(string sPropertyName, int iMaxRange)
        {
            SetPropertyRange(sPropertyName, false, iMaxRange.ToString());
        }

        public static void SetMinRange(string sPropertyName, uint iMinRange)
        {
            SetPropertyRange(sPropertyName, true, iMinRange.ToString());
        }

        public static void SetMaxRange(string sPropertyName, uint iMaxRange)
        {
            SetPropertyRange(sPropertyName, false, iMaxRange.ToString());
        }

        /// <summary>
        /// Rewrites a min or max attribute only if it already exists. If the attribute is absent,
        /// the indexer returns null, the assignment throws, and the catch writes a trace without
        /// creating the attribute.
        /// </summary>
        private static void SetPropertyRange(string sPropertyName, bool bSetMinRange, string sRangeValue)
        {
            XmlNode xProperty = GetPropertyNode(sPropertyName);
            if (xProperty == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: range can not be modified for the '{0}' property (property not found).", sPropertyName));
                return;
            }
            XmlNode xRange = xProperty.SelectSingleNode("Range");
            if (xRange == null)
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: range can not be modified for the '{0}' property (range node not found).", sPropertyName));
                return;
            }
            string sMinOrMaxAttribute = "max";
            if (bSetMinRange)
            {
                sMinOrMaxAttribute = "min";
            }
            try
            {
                xRange.Attributes[sMinOrMaxAttribute].Value = sRangeValue;
            }
            catch
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, string.Format("Warning: range can not be modified for the '{0}' property (min or max range attribute not found).", sPropertyName));
            }
        }

        /// <summary>
        /// Derives epromsize from codetextmemory: 17 or 32 give 0, 64 gives 64, 112 or 128 give
        /// 128, and 448 or 512 give 512. The result is true only when epromsize actually changed.
        /// Any other size, including a missing property read as 0, sets epromsize to 0 and returns
        /// false even if that write changed the value.
        /// </summary>
        public static bool UpdateEPROMSize()
        {
            int CodeTextMemoryDefaultValue = GetPropertyValueInt("codetextmemory");
            if (CodeTextMemoryDefaultValue == 17 || CodeTextMemoryDefaultValue == 32)
            {
                return SetPropertyValueString("epromsize", "0");
            }
            else if (CodeTextMemoryDefaultValue == 64)
            {
                return SetPropertyValueString("epromsize", "64");
            }
            else if (CodeTextMemoryDefaultValue == 112 || CodeTextMemoryDefaultValue == 128)
            {
                return SetPropertyValueString("epromsize", "128");
            }
            else if (CodeTextMemoryDefaultValue == 448 || CodeTextMemoryDefaultValue == 512)
            {
                return SetPropertyValueString("epromsize", "512");
            }
            else
            {
                Trace.WriteLineIf(PropToolSwitch.TraceWarning, "Warning: Code text memory size not found.");
                SetPropertyValueString("epromsize", "0");
                return false;
            }
        }

        /// <summary>
        /// Looks up baudrateprofisbus in iBAUDRATES to get a row index and picks a timing table
        /// from busprofile. It then writes columns 0 to 6 of that row as the Default of slottime,
        /// maxtsdr, mintsdr, setuptime, quiettime, gap and retries. For s-net or DP it also writes
        /// them as the current Values and returns true; any other profile updates only the defaults
        /// and returns false.
        /// </summary>
        public static bool UpdateProfiParameters()
        {
            int iBaudrate = GetPropertyValueInt("baudrateprofisbus");
            // Baudrate index
            int k = 0;
            bool bBaudrateKnown = false;
            // k ends as the index of the matching baudrate, which is also the row index in both
            // timing tables, since each table has one row per entry of iBAUDRATES.
            for (; k < iBAUDRATES.Length; k++)
            {
                if (iBaudrate == iBAUDRATES[k])
                {
                    bBaudrateKnown = true;
                    break;
                }
            }
            // An unknown baudrate falls back to row 0, the 9600 row.
            if (!(bBaudrateKnown))
            {
                // baud rate not found, index = 0 (first set of timing parameters)
                k = 0;
                Trace.WriteLineIf(PropTool.PropToolSwitch.TraceWarning, "Warning: Baudrate index not found.");
            }

            // Profile index (none, s-net or DP)
            string sProfileType = GetPropertyValueString("busprofile");
            int iProfileIndex = 0;
            // Profiles other than s-net and DP still take their defaults from the s-net table.
            // Example: baudrate 500000 is index 4, so with DP the defaults become slottime 200,
            // maxtsdr 100, mintsdr 11, setuptime 1, quiettime 0, gap 10 and retries 1.
            int[][] iTiming = iTIMING_SNET;
            if (sProfileType == "s-net")
            {
                iProfileIndex = 1;
                iTiming = iTIMING_SNET;
            }
            else if (sProfileType == "DP")
            {
                iProfileIndex = 2;
                iTiming = iTIMING_DP;
            }

            // - Default values
            SetPropertyDefaultValue("slottime", iTiming[k][0].ToString());
            SetPropertyDefaultValue("maxtsdr", iTiming[k][1].ToString());
            SetPropertyDefaultValue("mintsdr", iTiming[k][2].ToString());
            SetPropertyDefaultValue("setuptime", iTiming[k][3].ToString());
            SetPropertyDefaultValue("quiettime", iTiming[k][4].ToString());
            SetPropertyDefaultValue("gap", iTiming[k][5].ToString());
            SetPropertyDefaultValue("retries", iTiming[k][6].ToString());

            // - Selected Values
            if (iProfileIndex != 0)
            {
                // Current values are overwritten only for a known profile. The change flags from
                // these writes are not combined, so the method returns true even when nothing
                // changed.
                SetPropertyValueString("slottime", iTiming[k][0].ToString());
                SetPropertyValueString("maxtsdr", iTiming[k][1].ToString());
                SetPropertyValueString("mintsdr", iTiming[k][2].ToString());
                SetPropertyValueString("setuptime", iTiming[k][3].ToString());
                SetPropertyValueString("quiettime", iTiming[k][4].ToString());
                SetPropertyValueString("gap", iTiming[k][5].ToString());
                SetPropertyValueString("retries", iTiming[k][6].ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the indexed mediamapping categories from 0 up to 3, stopping at the first missing
        /// one, and checks each mapping's primary and secondary ranges against iThresholdValue. It
        /// returns false as soon as an enabled mapping's primary range reaches the threshold or any
        /// secondary range starts below it. It sets bWarning when a disabled mapping has a
        /// non-empty primary range that starts below the threshold.
        /// </summary>
        public static bool MemoryImageRangeFittsWithMediaMappingState(int iThresholdValue, out bool bWarning)
        {
            int iInputAddress;
            int iInputSize;
            int iOutputAddress = 0;
            int iOutputSize = 0;
            bWarning = false;
            // Need to have at least the 0 index
            for (int m = 0; m < 4; m++)
            {
                // Indices must run without gaps from 0; the first missing index ends the walk, and
                // the result is true if nothing failed before it.
                if (!IsPropertyCategoryDefined("mediamapping" + m.ToString()))
                {
                    break;
                }
                // When the direction is peripheraltomedia, the input peripheral fields form the
                // primary range and the output fields the secondary; otherwise the roles swap.
                bool bPeripheralIsInput = (GetPropertyValueString("directionmediamapping" + m.ToString()) == "peripheraltomedia");
                if (bPeripheralIsInput)
                {
                    iInputAddress = GetPropertyValueInt("addressinputperipheral" + m.ToString());
                    iInputSize = GetPropertyValueInt("rangeinputperipheral" + m.ToString());
                    // The secondary range is read only when its address property exists; otherwise
                    // iOutputAddress and iOutputSize keep the values they held before this
                    // iteration.
                    if (IsPropertyDefined("addressoutputperipheral" + m.ToString()))
                    {
                        iOutputAddress = GetPropertyValueInt("addressoutputperipheral" + m.ToString());
                        iOutputSize = GetPropertyValueInt("rangeoutputperipheral" + m.ToString());
                    }
                }
                else
                {
                    iInputAddress = GetPropertyValueInt("addressoutputperipheral" + m.ToString());
                    iInputSize = GetPropertyValueInt("rangeoutputperipheral" + m.ToString());
                    if (IsPropertyDefined("addressinputperipheral" + m.ToString()))
                    {
                        iOutputAddress = GetPropertyValueInt("addressinputperipheral" + m.ToString());
                        iOutputSize = GetPropertyValueInt("rangeinputperipheral" + m.ToString());
                    }
                }
                // Enabled only when the text is exactly 1; CheckMediaMapping instead treats
                // anything other than 0 as enabled.
                bool bMediaMappingEnabled = (GetPropertyValueString("enabledmediamapping" + m.ToString()) == "1");
                // It should be analyzed if the memory image is exeeding the max. image size, in order to remove the '~'-character in the device tree
                if (bMediaMappingEnabled)
                {
                    // The end address is exclusive. With threshold 4096, address 4000 and size 96
                    // give 4096, which reaches the threshold and returns false, while size 95
                    // passes. A zero size never fails this check.
                    if ((iInputSize) != 0 && ((iInputAddress + iInputSize >= iThresholdValue)))
                    {
                        // Memory Image is signed or explicitly enabled with sufficient address range (higher than threshold)
                        return false;
                    }
                }
                // addresses already started in I/O Mapping
                if (iOutputSize != 0)
                {
                    // With threshold 4096, a secondary range starting at 4095 returns false, and
                    // one starting at 4096 passes.
                    if ((iOutputAddress) < iThresholdValue)
                    {
                        // Memory Image is signed and starts below the threshold (in map16)
                        return false;
                    }
                }
                // A disabled mapping cannot fail the check, but a non-empty primary range starting
                // below the threshold sets bWarning and the loop continues.
                if (!bMediaMappingEnabled)
                {
                    if (iInputSize != 0 && iInputAddress < iThresholdValue)
                    {
                        bWarning = true;
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Tests two half-open ranges for overlap, where each range runs from its address up to,
        /// but not including, address plus range. Example: 10 with range 5 covers 10 to 14, so 14
        /// with range 3 overlaps it and 15 with range 3 does not. A zero range never overlaps
        /// anything.
        /// </summary>
        public static bool MemoryImageRangeOverlap(int iFirstAddress, int iFirstRange, int iSecondAddress, int iSecondRange)
        {
            return ((iFirstRange != 0) && (iSecondRange != 0) && (iSecondAddress < (iFirstAddress + iFirstRange)) && (iFirstAddress < (iSecondAddress + iSecondRange)));
        }

        /// <summary>
        /// Handles each indexed mapping 0 to 3 that has register or flag symbol lists. For each, it
        /// takes a start address from DevTool, writes it to addressmedia, and numbers the writable
        /// entries of the tab-separated symbol and address lists consecutively from that start. The
        /// loop stops at the first index with neither list, and the method returns true if any
        /// property text changed.
        /// </summary>
        public static bool PrepareMediaMappingToEthernetRIO(string sCurrentSlotFullPath)
        {
            bool bSucceeded = false;
            // Each array holds, per mapping index, the address returned for that mapping and its
            // entry count. Entries 0 to 2 are passed to DevTool at every index, so mapping m sees
            // the results of the mappings processed before it and zeros for the rest.
            int[] iWritableRegistersEndPosition = new int[4];
            int[] iStartWritableRegisters = new int[4];
            int[] iWritableFlagsEndPosition = new int[4];
            int[] iStartWritableFlags = new int[4];

            for (int m = 0; m < 4; m++)
            {
                string sIndexMediaMapping = m.ToString();
                string[] sMediaMappingRegisters = null;
                string[] sMediaMappingFlags = null;
                string[] sPlcAddressRegisters = null;
                string[] sPlcAddressFlags =null;
                int iSumWrittenRegisters = 0;
                int iSumWrittenFlags = 0;
                int iPlcRegisterAddress = 0;
                int iPlcFlagAddress = 0;

                // The symbol and address lists are tab-separated and read in groups of three
                // fields; the address list is read whenever the symbol list exists.
                if (IsPropertyDefined("registersymbols" + sIndexMediaMapping))
                {
                    sMediaMappingRegisters = GetPropertyValueString("registersymbols" + sIndexMediaMapping).Split('\t');
                    sPlcAddressRegisters = GetPropertyValueString("registeraddress" + sIndexMediaMapping).Split('\t');
                }

                if (IsPropertyDefined("flagsymbols" + sIndexMediaMapping))
                {
                    sMediaMappingFlags = GetPropertyValueString("flagsymbols" + sIndexMediaMapping).Split('\t');
                    sPlcAddressFlags = GetPropertyValueString("flagaddress" + sIndexMediaMapping).Split('\t');
                }

                if ((sMediaMappingRegisters == null) && (sMediaMappingFlags == null))
                {
                    break;
                }

                // typemedia decides which list supplies the mapping's start address: the text
                // register selects the register list, and any other value the flag list.
                bool bRegistersAreWanted = (GetPropertyValueString("typemedia" + sIndexMediaMapping) == "register");
                // Get the cumulated number of writable registers for all mapping registers
                if (sMediaMappingRegisters != null)
                {
                    // no need to modify the address, but the end address need to be known (used later if flags are used as well)
                    iSumWrittenRegisters = sMediaMappingRegisters.Length / 3;

                    // Only the wanted kind asks DevTool for an address; the other kind keeps a
                    // start of 0 until the copy below.
                    if (bRegistersAreWanted)
                    {
                        // control must be clipped when first or one of the following mappings overlap
                        iPlcRegisterAddress = DevTool.GetRegisterAddress(sCurrentSlotFullPath, m, iPlcRegisterAddress, iSumWrittenRegisters, iWritableRegistersEndPosition[0], iStartWritableRegisters[0], iWritableRegistersEndPosition[1], iStartWritableRegisters[1], iWritableRegistersEndPosition[2], iStartWritableRegisters[2]);
                        iWritableRegistersEndPosition[m] = iPlcRegisterAddress;
                    }
                    // Records the number of three-field groups: 9 tab-separated fields give 3, and
                    // a trailing partial group of one or two fields is not counted.
                    iStartWritableRegisters[m] = iSumWrittenRegisters;
                }

                // Get the cumulated number of writable flags
                if (sMediaMappingFlags != null)
                {
                    //no need to modify the address, but the end address need to be known (used later if registers are used as well)
                    iSumWrittenFlags = sMediaMappingFlags.Length / 3;

                    // The flag address comes from DevTool only when typemedia is not register.
                    if (!(bRegistersAreWanted))
                    {
                        // control must be clipped when first or one of the following mappings overlap
                        iPlcFlagAddress = DevTool.GetFlagAddress(sCurrentSlotFullPath, m, iPlcFlagAddress, iSumWrittenFlags, iWritableFlagsEndPosition[0], iStartWritableFlags[0], iWritableFlagsEndPosition[1], iStartWritableFlags[1], iWritableFlagsEndPosition[2], iStartWritableFlags[2]);
                        iWritableFlagsEndPosition[m] = iPlcFlagAddress;
                    }
                    iStartWritableFlags[m] = iSumWrittenFlags;
                }

                // Copies the start address so the register and flag lists are both numbered from
                // the same value, whichever kind supplied it.
                if (bRegistersAreWanted)
                {
                    iPlcFlagAddress = iPlcRegisterAddress;
                }
                else
                {
                    iPlcRegisterAddress = iPlcFlagAddress;
                }

                if (bRegistersAreWanted)
                {
                    bSucceeded |= SetPropertyValueString("addressmedia" + sIndexMediaMapping, iPlcRegisterAddress.ToString());
                }
                else //  !bRegistersAreWanted
                {
                    bSucceeded |= SetPropertyValueString("addressmedia" + sIndexMediaMapping, iPlcFlagAddress.ToString());
                }


                // Read start address for writable medias in PLC - skips registers or flags which are not writable
                if (sMediaMappingRegisters != null)
                {
                    // Walks the lists three fields at a time, and the second field of each address
                    // group marks writability, where 0 means read-only. A writable entry loses its
                    // symbol name and gets the running PLC address, but the counter advances for
                    // every group. Example: start 50 with markers 1, 0, 1 gives 50, unchanged, 52.
                    // The loop also stops when the address list is too short to hold the marker
                    // field.
                    for (int iMediaStructureEntry = 0; iMediaStructureEntry < sMediaMappingRegisters.Length && iMediaStructureEntry + 1 < sPlcAddressRegisters.Length; iMediaStructureEntry += 3)
                    {
                        if (sPlcAddressRegisters[iMediaStructureEntry + 1] != "0")// if the register is not read only
                        {
                            sMediaMappingRegisters[iMediaStructureEntry] = string.Empty; // no name for the register
                            sPlcAddressRegisters[iMediaStructureEntry] = iPlcRegisterAddress.ToString();
                        }
                        iPlcRegisterAddress++;
                    }
                    // The modified arrays are joined back with tabs, which keeps field positions;
                    // the |= keeps the result true once any write has changed a value.
                    bSucceeded |= SetPropertyValueString("registersymbols" + sIndexMediaMapping, string.Join("\t", sMediaMappingRegisters));
                    bSucceeded |= SetPropertyValueString("registeraddress" + sIndexMediaMapping, string.Join("\t", sPlcAddressRegisters));
                }

                // Read start address for writable flags in PLC - skips registers or flags which are not writable
                if (sMediaMappingFlags != null)
                {
                    // The flag lists are numbered in the same way, starting from iPlcFlagAddress.
                    for (int iMediaStructureEntry = 0; iMediaStructureEntry < sMediaMappingFlags.Length && iMediaStructureEntry + 1 < sPlcAddressFlags.Length; iMediaStructureEntry += 3)
                    {
                        if (sPlcAddressFlags[iMediaStructureEntry + 1] != "0") // if the flag is not read only
                        {
                            sMediaMappingFlags[iMediaStructureEntry] = string.Empty; // no name for the register
                            sPlcAddressFlags[iMediaStructureEntry] = iPlcFlagAddress.ToString();
                        }
                        iPlcFlagAddress++;
                    }
                    bSucceeded |= SetPropertyValueString("flagsymbols" + sIndexMediaMapping, string.Join("\t", sMediaMappingFlags));
                    bSucceeded |= SetPropertyValueString("flagaddress" + sIndexMediaMapping, string.Join("\t", sPlcAddressFlags));
                }
            }
            return bSucceeded;
        }

        /// <summary>
        /// Validates up to four indexed media mappings. Each enabled mapping with a parseable,
        /// non-negative address is checked by DevTool against the slot's register or flag space,
        /// and each earlier mapping of the same kind is tested for overlap with it. A DevTool
        /// conflict adds errorReg or errorFlag to messageList and returns false at once. An overlap
        /// between two mappings adds the message and continues, so the method can still return
        /// true. The first index without typemedia ends the check with true.
        /// </summary>
        public static bool CheckMediaMapping(MessageList messageList, string sItem, string sItemLocation, string sCurrentSlotFullPath, string errorReg, string errorFlag)
        {
            bool[] bRegistersAreWanted = new bool[4];
            bool[] bMediaMappingEnabled = new bool[4];
            string[] sAddressMedia = new string[4];
            int[] iAddressMedia = new int[4];
            int[] iMappingRange = new int[4];

            for (int i = 0; i < 4; i++)
            {
                string sMediaMappingIndex = i.ToString();
                if (!IsPropertyDefined("typemedia" + sMediaMappingIndex))
                {
                    // end of list reached
                    return true;
                }
                bRegistersAreWanted[i] = (GetPropertyValueString("typemedia" + sMediaMappingIndex) == "register");
                // Any text other than exactly 0 counts as enabled, including an empty or missing
                // value.
                bMediaMappingEnabled[i] = GetPropertyValueString("enabledmediamapping" + sMediaMappingIndex) != "0";
                sAddressMedia[i] = GetPropertyValueString("addressmedia" + sMediaMappingIndex);
                iAddressMedia[i] = 0;
                // An address that is not an integer becomes -1, which excludes this mapping from
                // both range checks.
                if (!int.TryParse(sAddressMedia[i], out iAddressMedia[i]))
                {
                    iAddressMedia[i] = -1;
                }
                iMappingRange[i] = GetPropertyValueInt("numbermedia" + sMediaMappingIndex);
                // DevTool is consulted only for enabled mappings with a valid address.
                if ((bMediaMappingEnabled[i]) && (iAddressMedia[i] >= 0))
                {
                    if (bRegistersAreWanted[i])
                    {
                        if (DevTool.RegisterMappingRangeOverlap(iAddressMedia[i], iMappingRange[i], sCurrentSlotFullPath))
                        {
                            messageList.AddMessage(errorReg, sItem, sItemLocation);
                            return false;
                        }
                    }
                    else
                    {
                        if (DevTool.FlagMappingRangeOverlap(iAddressMedia[i], iMappingRange[i], sCurrentSlotFullPath))
                        {
                            messageList.AddMessage(errorFlag, sItem, sItemLocation);
                            return false;
                        }
                    }
                }
                // Example: enabled register mappings at 100 with range 10 and at 105 with range 5
                // overlap, since 105 < 110 and 100 < 110, and add errorReg. A register mapping and
                // a flag mapping are never compared with each other.
                for (int j = 0; j < i; j++)
                {
                    // Check whether there are any conflicts between previously added mappings
                    if (bMediaMappingEnabled[j] && (iAddressMedia[j] >= 0) && (bMediaMappingEnabled[i]) && (iAddressMedia[i] >= 0) && (bRegistersAreWanted[j] == bRegistersAreWanted[i]) && (MemoryImageRangeOverlap(iAddressMedia[j], iMappingRange[j], iAddressMedia[i], iMappingRange[i])))
                    {
                        if (bRegistersAreWanted[j])
                        {
                            messageList.AddMessage(errorReg, sItem, sItemLocation);
                        }
                        else
                        {
                            messageList.AddMessage(errorFlag, sItem, sItemLocation);
                        }
                    }
                }
            }
            return true;
        }

        #region label handling

        /// <summary>
        /// Walks node and its following siblings, recursing into children, and removes elements
        /// whose two-letter lang attribute differs from lang. A node in another language survives
        /// only if no same-named sibling is in lang and the node is itself the en sibling, so
        /// English acts as the fallback. Example with lang de: among Desc en and Desc fr, fr is
        /// removed and en kept; if a Desc de also exists, both en and fr are removed.
        /// </summary>
        public static void RemoveForeignNodes(XmlNode node, string lang)
        {
          for (; node != null; node = node.NextSibling)
          {
            // foreign node, check if in different language
            string lang1 = GetLang(node);
            // Nodes without a valid lang attribute are never removed, only descended into.
            if (lang1 != null && lang1 != lang)
            {
              // belongs to node with same name, but in different language
              XmlNode parent = node.ParentNode;
              XmlNode sameNode = null;
              XmlNode defaultNode = null;
              // Scans every sibling with the same element name, remembering the one in the wanted
              // language and the en one.
              for (XmlNode p = parent.FirstChild; p != null; p = p.NextSibling)
              {
                if (p.Name == node.Name)
                {
                  string lang2 = GetLang(p);
                  if (lang2 != null)
                  {
                    if (lang2 == lang) sameNode = p;
                    if (lang2 == "en") defaultNode = p;
                  }
                }
              }
              // exhange node with node in correct language
              if (sameNode != null || (sameNode == null && node != defaultNode))
              {
                // After the removal, the walk continues from the parent. The recursion below walks
                // again through all children still under the parent, and the loop then moves on to
                // the parent's next sibling, because the removed node has no siblings left to
                // follow.
                parent.RemoveChild(node);
                node = parent;
              }
            }
            // if there are children, also handle these
            XmlNode child = node.FirstChild;
            if (child != null) RemoveForeignNodes(child, lang);
          }
        }

        /// <summary>
        /// Returns the lang attribute only when its value is exactly two characters long. A node
        /// without attributes, without lang, or with a value of another length gives null, which
        /// RemoveForeignNodes treats as language-neutral.
        /// </summary>
        public static string GetLang(XmlNode node) 
        {
          // if node does not have attributes of less attributes, return null
          if (node.Attributes == null || node.Attributes.Count == 0) return null;

          // get attribute lang
          XmlAttribute xa = node.Attributes["lang"];
          if (xa == null) return null;

          // check if format of attribute lang is OK
          if (xa.Value == null || xa.Value.Length != 2) return null;

          return xa.Value;
        }

        #endregion

    #region EventHandling

    /// <summary>
    /// Carries the context of a property change to event subscribers: the property list root, the
    /// changed property name, the device root and the current slot, plus the free fields
    /// eventSpecific and value. Each raise method below passes eventSpecific as the sender.
    /// </summary>
    public class PropToolEventArgs: EventArgs
    {
      public PropToolEventArgs( System.Xml.XmlElement xPropertyListRoot, string sModifiedPropertyName,
        System.Xml.XmlElement xDeviceRoot, string sCurrentSlotCat, string sCurrentSlot, string sCurrentSlotFullPath)
      {
          this.xPropertyListRoot = xPropertyListRoot;
          this.sModifiedPropertyName = sModifiedPropertyName;
          if (sModifiedPropertyName != null)
          {
              // Reads the last character of the property name as a digit index, so
              // enabledmediamapping2 gives 2. When that character is not a digit, TryParse sets
              // the field to 0, and a null name leaves the field at its default of 0.
              int.TryParse(sModifiedPropertyName.Substring(sModifiedPropertyName.Length - 1), out this.iIndexIOHandling);
          }
          this.xDeviceRoot = xDeviceRoot;
          this.sCurrentSlotCat = sCurrentSlotCat;
          this.sCurrentSlot = sCurrentSlot;
          this.sCurrentSlotFullPath = sCurrentSlotFullPath;
      }

      public System.Xml.XmlElement xPropertyListRoot;
      public string sModifiedPropertyName;
	  /// <summary>
	  /// Index taken in the constructor from the last character of sModifiedPropertyName.
	  /// </summary>
	  public int iIndexIOHandling;
	  public System.Xml.XmlElement xDeviceRoot;
      public string sCurrentSlotCat;
      public string sCurrentSlot;
      public string sCurrentSlotFullPath;
      /// <summary>
      /// Passed as the sender argument when any of the events is raised.
      /// </summary>
      public object eventSpecific;
      public object value;
    } //PropToolEventArgs

    public delegate void PropToolEventHandler(object sender, PropToolEventArgs e);

    #region OnTypeMediaChange
    /// <summary>
    /// Because the event is static, a handler stays attached until it is removed explicitly.
    /// </summary>
    public static event PropToolEventHandler OnMediaTypeChanged;

    /// <summary>
    /// Raises OnMediaTypeChanged with eventSpecific as the sender; with no subscribers nothing
    /// happens. The other raise methods below follow the same pattern for their own events.
    /// </summary>
    public static void OnTypeMediaChange(PropToolEventArgs propToolEventArgs)
    {
      if (OnMediaTypeChanged != null)
      {
        OnMediaTypeChanged(propToolEventArgs.eventSpecific,
          propToolEventArgs);
      }
    }
    #endregion //OnTypeMediaChange

    #region OnMediaMapping
    public static event PropToolEventHandler OnMediaMappingEnableChanged;

    public static void OnMediaMappingEnableChange(PropToolEventArgs propToolEventArgs)
    {
        if (OnMediaMappingEnableChanged != null)
        {
            OnMediaMappingEnableChanged(propToolEventArgs.eventSpecific,
              propToolEventArgs);
        }
    }
    #endregion //OnMediaMapping

    #region OnIOHandlingEnableChange
    public static event PropToolEventHandler OnIOHandlingEnableChanged;

    public static void OnIOHandlingEnableChange(PropToolEventArgs propToolEventArgs)
    {
      if (OnIOHandlingEnableChanged != null)
      {
        OnIOHandlingEnableChanged(propToolEventArgs.eventSpecific,
          propToolEventArgs);
      }
    }
    #endregion //IOHandlingEnableChange

    #region OnFirmwareVersionChanged
    public static event PropToolEventHandler OnFirmwareVersionChanged;

    public static void OnFirmwareVersionChange(PropToolEventArgs propToolEventArgs)
    {
      if (OnFirmwareVersionChanged != null)
      {
        OnFirmwareVersionChanged(propToolEventArgs.eventSpecific,
          propToolEventArgs);
      }
    }
    #endregion //OnFirmwareVersionChanged

    #region OnBaseAddressChanged
    public static event PropToolEventHandler OnBaseAddressChanged;

    public static void OnBaseAddressChange(PropToolEventArgs propToolEventArgs)
    {
      if (OnBaseAddressChanged != null)
      {
          OnBaseAddressChanged(propToolEventArgs.eventSpecific,
          propToolEventArgs);
      }
    }
    #endregion
    #endregion
    #region Debug
    /// <summary>
    /// Because of the Conditional DEBUG attribute, calls to this method are kept only in builds
    /// that define DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    public static void CheckLang(string lang)
    {
    }
    #endregion

    // Timings for each baudrate. First dimension: array of all baudrates, Second dimension: array of the different timing categories for PAUSE and GAP
    private static readonly int[][] iTIMING_DP = new int[][] { new int[]{100,60,11,1,0,10,1,35}, // 9.6K
                                                                new int[]{100,60,11,1,0,10,1,20}, //19.2K
                                                                new int[]{100,60,11,1,0,10,1,15}, // 93.75K
                                                                new int[]{100,60,11,1,0,10,1,10}, // 187.5K
                                                                new int[]{200,100,11,1,0,10,1,5}, // 500K
                                                                new int[]{300,150,11,1,0,10,1,2}, //1.5M
                                                                new int[]{400,250,11,4,3,10,2,1}, // 3M
                                                                new int[]{600,450,11,8,6,10,3,1}, //6M
                                                                new int[]{1000,800,11,16,9,10,4,1}}; // 12M

    /// <summary>
    /// Bus timing tables read by UpdateProfiParameters. Each row matches the iBAUDRATES entry at
    /// the same index, and columns 0 to 6 become slottime, maxtsdr, mintsdr, setuptime, quiettime,
    /// gap and retries, in that order. This table serves s-net and any profile other than DP, and
    /// the table above serves DP.
    /// </summary>
    private static readonly int[][] iTIMING_SNET = new int[][] { new int[]{100,55,11,10,0,2,1,200},// 9.6K
                                                                   new int[]{120,65,15,15,0,4,1,143}, //19.2K
                                                                   new int[]{240,200,45,45,0,20,1,123}, // 93.75K
                                                                   new int[]{400,360,80,80,0,20,1,75}, // 187.5K
                                                                   new int[]{1000,360,80,80,0,30,1,46}, // 500K
                                                                   new int[]{3000,980,150,240,0,50,1,37}, // 1.5M
                                                                   new int[]{5000,1600,200,240,3,100,2,30}, // 3M
                                                                   new int[]{8000,3000,300,240,6,100,3,20}, // 6M
                                                                   new int[]{12000,5000,500,240,9,100,4,15}}; // 12M

    // Different baudrates
    private static readonly int[] iBAUDRATES = { 9600,    // 0
                                                   19200,  // 1
                                                   93750,  // 2
                                                   187500, // 3
                                                   500000, // 4
                                                   1500000,// 5
                                                   3000000,// 6
                                                   6000000,// 7
                                                   12000000
                                               };
    #endregion
  }
} // namespace ElveRo.PG5.XMLTools
