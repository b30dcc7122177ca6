/*
 * Reads and edits the XML description of a device held in the static xDeviceRoot: slots grouped in
 * named categories, each holding an Object with PropertyList Items and possibly its own SlotList.
 * GetDeviceElement only returns the loaded element; callers must store it in xDeviceRoot before
 * using the other methods, which build XPath relative to it. Dotted paths like
 * onboardslots.expansion.slots.slot1 become nested XPath through GetSlotObject and GetSlotList,
 * and the recursive checks visit onboardcomms, onboardio and onboardslots, then each slot's
 * sub-slots. Failures mostly come back as trace output plus empty, zero, false or null results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using ElveRo.PG5;
using ElveRo.PG5.IOMap;
using ElveRo.PG5.Messages;
using ElveRo.PG5.SymbolDefinitionBuilder;

namespace ElveRo.PG5.XMLTools
{
	/// <summary>
	/// All members are static and share xDeviceRoot, so the class works on one device document at a
	/// time; working on another device means reassigning that field first.
	/// </summary>
	public sealed class DevTool
	{
		// ********************************************************
		// ********************************************************
		// main device object
		public static System.Xml.XmlElement xDeviceRoot;

		/// <summary>
		/// Trace output throughout is gated by this switch's level (Error, Warning, Info), which
		/// TraceSwitch reads from the application configuration under the name DevToolSwitch;
		/// without a setting the level is off and nothing is written.
		/// </summary>
		public static System.Diagnostics.TraceSwitch DevToolSwitch = new System.Diagnostics.TraceSwitch("DevToolSwitch", "XML device tools trace switch");

		/// <summary>
		/// Optional validator handed to CheckMediaMappingSymbolNameAddress; it is only consulted
		/// for media addresses that do not parse as integers, and must return true for text it
		/// accepts.
		/// </summary>
		public delegate bool CheckExpression(string s);

		// ********************************************************
		// ********************************************************

		#region Get Device Object
        public const string SASMDLL = "Sasm52.dll";

        /// <summary>
        /// Marshalled with CharSet.Ansi, so the symbol name is passed as a single-byte string, and
        /// the bool uses the default 4-byte BOOL marshalling. The int result is compared with and
        /// cast to SYMVALID values.
        /// </summary>
        [DllImport(SASMDLL, CharSet = CharSet.Ansi)]
        public static extern int PcdIsSymbolValid(string pszSymName, bool bAcceptGroups);

		/// <summary>
		/// Members take the values 0 to 5 in declaration order, and the int returned by
		/// PcdIsSymbolValid is compared with and cast to them, so the order of members must not
		/// change.
		/// </summary>
		public enum SYMVALID
		{
			OK,							//the contents contained in HSTR is OK.
			FIRST_CHAR_INVALID,			//Error: first char is invalid (must be character from A-Z, a-z).
			INVALID_CHARACTERS,			//Error: at least one char is not in the valid string.
			RESERVED_WORD,				//Error: invalid variable name (registers and flags are not allowed).
			SYMBOL_TOO_LONG,			//Error: variable name is too long.
			SYMBOL_TOO_SHORT,			//Error: variable name is too short.
		};

		// ********************************************************
		// Get device XML element
		// ********************************************************
		public static System.Xml.XmlElement GetDeviceElement(string sXMLDeviceDataFilePath)
		{
			// ********************************************************
			// Open file
			// ********************************************************

			XmlReaderSettings oSettings = new XmlReaderSettings();
			// With DTD processing prohibited, a file containing a DOCTYPE makes the reader throw
			// during Load, which ends in the catch below and yields null.
			oSettings.DtdProcessing = DtdProcessing.Prohibit;
			// Caps the number of characters entity expansion may produce; going over it also
			// throws during Load and yields null.
			oSettings.MaxCharactersFromEntities = 6000;

            XmlDocument doc = new XmlDocument();
            // A null resolver means the document fetches no external resource while it is loaded.
            doc.XmlResolver = null;

            try
            {
                // The reader is disposed right after Load; the document keeps the tree, and its
                // BaseURI is the location of the file, which GetSPMDeviceName later reads.
                using (XmlReader reader = XmlReader.Create(sXMLDeviceDataFilePath, oSettings))
                {
                    doc.Load(reader);
                }
            }
			catch (System.Exception e)
			{
				// Any load failure, such as a missing file, malformed XML or a prohibited DTD, is
				// traced and mapped to null, so callers must check the result before assigning it
				// to xDeviceRoot.
				Trace.WriteLineIf(DevToolSwitch.TraceError, string.Format("Error : unable to open XML document '{0}' file ('{1}').", sXMLDeviceDataFilePath, e.Message));
				return null;
			}

			// ********************************************************
			// Get Device Object node ("LanverexObjectData/Object")
			// ********************************************************
			try
			{
				// Null is also returned when the file loads but has no LanverexObjectData/Object
				// element.
				return (System.Xml.XmlElement)doc.SelectSingleNode("LanverexObjectData/Object");
			}
			catch (System.Exception e)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, string.Format("Error : unable to retrieve the Xml device element from '{0}' file ('{1}').", sXMLDeviceDataFilePath, e.Message));
				return null;
			}
		}
		#endregion

		// ********************************************************
		#region Device Infos

		public static string GetDeviceName()
		{
			// Needs a name attribute with at least three dot-separated parts, otherwise the index
			// throws; the third part is returned, e.g. a.b.c.d gives c.
			return xDeviceRoot.GetAttribute("name").Split(new char[] { '.' })[2];
		}

		public static string GetFullDeviceName()
		{
			return xDeviceRoot.GetAttribute("name");
		}

		public static string GetDeviceCategory()
		{
			// Unlike GetDeviceName this accepts any shape: only a name of exactly three parts
			// yields its middle part, anything else gives an empty string.
			string[] names = xDeviceRoot.GetAttribute("name").Split(new char[] { '.' });
			if (names.Length == 3)
			{
				return names[1];
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// *SPM FourDigit File name  (without extension and path)
		/// </summary>
		/// <returns>file without extension and path</returns>
		public static string GetSPMDeviceName()
		{
			// SPM Device name their is the file name

			if (xDeviceRoot == null || xDeviceRoot.OwnerDocument == null)
			{
				return string.Empty;
			}
			// BaseURI is the URI the document was loaded from and is empty for documents built in
			// memory; GetFileNameWithoutExtension drops folders and extension, so a URI ending in
			// /devices/m1.spm gives m1.
			string sFilename = xDeviceRoot.OwnerDocument.BaseURI;
			if (string.IsNullOrEmpty(sFilename))
			{
				return string.Empty;
			}
			return Path.GetFileNameWithoutExtension(sFilename);
		}

		public static bool IsSmartRIODevice()
		{
			// Relies on GetDeviceCategory, so a device whose name is not exactly three parts is
			// never reported as this category.
			if (GetDeviceCategory() == "controllersmartrio")
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		// ********************************************************
		#region generic object properties & slots
		// Generic function

		// ********************************************************
		// Check if a Slot is defined
		public static bool IsSlotDefined(string sSlotFullName)
		{
			// Accepts any dotted path GetSlotObject accepts; invalid paths are traced there and
			// count as not defined.
			XmlNode xSlotNode = GetSlotObject(sSlotFullName);
			if (xSlotNode == null)
			{
				return false;	// not defined
			}
			else
			{
				return true;	// defined
			}
		}

		// ********************************************************
		// Get the contenent of a slot
		// ********************************************************
		public static string GetSlotContents(string sSlotFullName)
		{
			// Each failing stage below returns an empty string with its own trace level, so a
			// missing slot, an empty slot and an unnamed object all look the same to the caller.
			XmlNode xSlotNode = GetSlotObject(sSlotFullName);
			// ****************************************************
			// check if the Slot category is defined
			if (xSlotNode == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning : Slot '{0}' not found.", sSlotFullName));
				return string.Empty;
			}

			// ****************************************************
			// get the inner object node
			XmlNode xObjectNode = xSlotNode.SelectSingleNode("Object");
			if (xObjectNode == null)
			{
				// no object in slot
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: Object not found in slot '{0}'.", sSlotFullName));
				return string.Empty;
			}
			// ****************************************************
			// check if the object has a name
			XmlAttribute xAttrName = xObjectNode.Attributes["name"];
			if (xAttrName == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Name of object not found.");
				return string.Empty;
			}
			// ****************************************************
			// return the Object name
			return xAttrName.Value;
		}

		/// <summary>
		/// The container is found by dropping the last category.slot pair:
		/// onboardslots.expansion.slots.slot1 gives onboardslots.expansion, whose object name
		/// GetSlotContents returns. A two-part path lies directly on the device, so the full device
		/// name is returned instead.
		/// </summary>
		public static string GetObjectThatContainsSlotFromSlotFullPath(string sSlotFullPath)
		{
			string[] sSlotPath = sSlotFullPath.Split(new char[] { '.' });
			int slotPathLength = sSlotPath.Length;
			if (slotPathLength == 2)
			{
				return GetFullDeviceName();
			}
			else if (slotPathLength == 0 || ((slotPathLength % 2) != 0))
			{
				// An odd number of parts cannot be split into category.slot pairs.
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: the specified slot full path is not valid.");
				return string.Empty;
			}
			
			StringBuilder sbFullName = new StringBuilder();
			// Copies every part except the last two, joining them again with dots.
			for (int i = 0; i < slotPathLength - 2; i++)
			{
				if (i != 0)
					sbFullName.Append('.');

				sbFullName.Append(sSlotPath[i]);
			}
			return GetSlotContents(sbFullName.ToString());
		}
		#endregion

		// ********************************************************
		#region device properties & slots

		/// <summary>
		/// Check if an object is all ready in a Slot Category
		/// </summary>
		public static bool IsObjectDefinedInSlotCategory(string sSlotCategory, string sObject)
		{
			// Get all the Slot defined with the object type in the Slot category
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot/Object", sSlotCategory);

			// Only first-level slots of the named category are examined; names are compared
			// exactly and case-sensitively, and the walk stops at the first match.
			foreach (XmlNode xSlotObjectNode in xDeviceRoot.SelectNodes(sXPath))
			{
				XmlAttribute xSlotName = xSlotObjectNode.Attributes["name"];
				if (xSlotName == null)
				{
					Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Slot name not found.");
					continue;
				}

				if (xSlotName.Value == sObject)
				{
					// This object exist
					return true;
				}
			}
			// That's OK, the object does not exist
			return false;
		}

		public static int ObjectNumberInSlotCategory(string sSlotCategory, string sObject)
		{
			int iNum= 0;
			// Get all the Slot defined with the object type in the Slot category
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot/Object", sSlotCategory);

			// Same walk as IsObjectDefinedInSlotCategory but counts every match, so 0 means absent
			// and 2 or more means the object sits in several slots of the category.
			foreach (XmlNode xSlotObjectNode in xDeviceRoot.SelectNodes(sXPath))
			{
				XmlAttribute xSlotName = xSlotObjectNode.Attributes["name"];
				if (xSlotName == null)
				{
					Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Slot name not found.");
					continue;
				}

				if (xSlotName.Value == sObject)
				{
					// This object exist
					iNum++;
				}
			}
			return iNum;
		}

		// ********************************************************
		// ********************************************************
		public static bool IsPropertyCategoryDefined(string sSlotCat, string sSlot, string sPropCat)
		{
			// Retrieve the property 
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/PropertyList/Category[@name='{2}']", sSlotCat, sSlot, sPropCat);
			// Existence check only; the Items of the category are not inspected.
			XmlNode xTheProperty = xDeviceRoot.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				return false;
			}
			return true;
		}

		public static bool IsPropertyDefined(string sSlotCat, string sSlot, string sPropCat, string sProp)
		{
			// Retrieve the property 
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sSlot, sPropCat, sProp);
			XmlNode xTheProperty = xDeviceRoot.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				return false;
			}
			return true;
		}

		// ********************************************************
		public static string GetStringProperty(string sSlotCat, string sSlot, string sPropCat, string sProp)
		{
			// Retrieve the property 
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sSlot, sPropCat, sProp);
			// All four names are placed between single quotes in the XPath, so none of them may
			// contain an apostrophe, which would make the expression invalid and SelectSingleNode
			// throw.
			return GetStringProperty(sXPath);
		}

		static private string GetStringProperty(string sXPath)
		{
			// Retrieve the property 
			XmlNode xTheProperty = xDeviceRoot.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: Property '{0}' not found.", sXPath));
				return string.Empty;
			}
			// InnerText joins all text under the Item; an Item that is present but empty gives an
			// empty string just like a missing one, the only difference being the Info trace.
			return xTheProperty.InnerText;
		}

		// ********************************************************
		public static bool GetBoolProperty(string sSlotCat, string sSlot, string sPropCat, string sProp)
		{
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sSlot, sPropCat, sProp);
			return GetBoolProperty(sXPath);
		}

		static private bool GetBoolProperty(string sXPath)
		{
			// Retrieve the property 
			XmlNode xTheProperty = xDeviceRoot.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: Property '{0}' not found.", sXPath));
				return false;
			}
			// Any text except exactly 0 counts as true, including an empty Item and texts like 00;
			// only a missing Item gives false.
			return (xTheProperty.InnerText != "0");
		}

		public static bool GetBoolPropertiesEx(string sSlotCat, string sExcludedSlot, string sPropCat, string sProp)
		{
			// Retrieve the property  all slots except the excluded slot
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name!='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sExcludedSlot, sPropCat, sProp);

			// In XPath, @name!='x' holds for every slot whose name attribute differs, so passing
			// string.Empty selects all named slots of the category; slots without a name attribute
			// are never selected.
			foreach (XmlNode xTheProperty in xDeviceRoot.SelectNodes(sXPath))
			{
				// Stops at the first Item whose text is not exactly 0, the same rule as
				// GetBoolProperty.
				if (xTheProperty.InnerText != "0")
				{
					return true;
				}
			}
			return false;
		}

		public static int CountPropetiesEx(string sSlotCat, string sExcludedSlot, string sPropCat, string sProp)
		{
			// Retrieve the property  all slots except the excluded slot
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name!='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sExcludedSlot, sPropCat, sProp);
			// Counts Items with text other than 0 over the selected slots; an empty Item counts as
			// active here.
			int iNbActiveProperty = 0;
			foreach (XmlNode xTheProperty in xDeviceRoot.SelectNodes(sXPath))
			{
				if (xTheProperty.InnerText != "0")
					++iNbActiveProperty;
			}
			return iNbActiveProperty;
		}

		/// <summary>
		/// Retrieves the slot and the object of object defined more than once.
		/// </summary>
		public static bool BoolPropertiesActiveMoreThanOnce(string sSlotCat, string sPropCat, string sProp, out string sSlot, out string sObject)
		{
			// Slots are walked in document order; the first active property only sets this flag,
			// and the slot holding the second active one is what gets reported.
			bool bFirstOccurenceFound = false;
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot", sSlotCat);

			// Get the first two properties available
			foreach (XmlNode xCurrentSlot in xDeviceRoot.SelectNodes(sXPath))
			{
				sXPath = string.Format("Object/PropertyList/Category[@name='{0}']/Item[@name='{1}']", sPropCat, sProp);
				// Looked up relative to each slot, so the same property category and Item names
				// are compared across all slots of the category.
				XmlNode xTheProperty = xCurrentSlot.SelectSingleNode(sXPath);
				if (xTheProperty != null && xTheProperty.InnerText != "0")
				{
					if (bFirstOccurenceFound)
					{
						// we found a second occurence  so we return it !!
						sSlot = string.Empty;
						// Either output may stay empty when the name attributes are absent, yet
						// true is still returned since a second occurrence was found.
						if (((XmlElement)xCurrentSlot).HasAttribute("name"))
						{
							sSlot = xCurrentSlot.Attributes["name"].Value;
						}

						sObject= string.Empty;
						if (xCurrentSlot.ChildNodes.Count > 0)
						{
							// The object is taken as the slot's first child node and cast to
							// XmlElement, so that node has to be the Object element.
							if (((XmlElement)xCurrentSlot.ChildNodes[0]).HasAttribute("name"))
							{
								sObject = xCurrentSlot.ChildNodes[0].Attributes["name"].Value;
								return true;
							}
						}
						return true;
					}
					else
					{
						bFirstOccurenceFound = true;
					}
				}
			}
			// Fewer than two active occurrences: both outputs are empty and the result is false.
			sSlot = string.Empty;
			sObject = string.Empty;
			return false;
		}

		// ********************************************************
		public static int GetIntProperty(string sSlotCat, string sSlot, string sPropCat, string sProp)
		{
			// Retrieve the property 
			try
			{
				// A missing Item yields an empty string, which int.Parse rejects, so absent,
				// empty, non-numeric and overflowing values all become 0 with a warning, and
				// cannot be told apart from a stored 0.
				return int.Parse(GetStringProperty(sSlotCat, sSlot, sPropCat, sProp));
			}
			catch
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Unable to get int value '{0}'", sProp));
				return 0;
			}
		}

		public static uint GetUIntProperty(string sSlotCat, string sSlot, string sPropCat, string sProp)
		{
			// Retrieve the property 
			try
			{
				// Same scheme with uint.Parse, so negative text also falls back to 0.
				return uint.Parse(GetStringProperty(sSlotCat, sSlot, sPropCat, sProp));
			}
			catch
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Unable to get int value '{0}'", sProp));
				return 0;
			}
		}

		// ********************************************************
		public static int GetSymbolsProperty(string sSlotCat, string sSlot, string sPropCat, string sPropertyName, out string[] sSymbolName, out string[] sSymbolComment, out string[] sSymbolTags)
		{
			sSymbolName = null;
			sSymbolComment = null;
			sSymbolTags = null;
			// The outputs stay null when the slot is missing; otherwise the tab-separated value is
			// split by GetPropertyValueSymbolsFromSlot.
			XmlNode xSlot = GetSlotObject(sSlotCat, sSlot);
			if (xSlot == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: Slot {0}.{1} not found.", sSlotCat, sSlot));
				return 0;
			}

			return GetPropertyValueSymbolsFromSlot(xSlot, sPropertyName, out sSymbolName, out sSymbolComment, out sSymbolTags);
		}

		// ********************************************************
		public static bool SetStringProperty(string sSlotCat, string sSlot, string sPropCat, string sProp, string sValue)
		{
			// Retrieve the property 
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/PropertyList/Category[@name='{2}']/Item[@name='{3}']", sSlotCat, sSlot, sPropCat, sProp);
			// Only an existing Item is updated; a missing category or Item is not created, and
			// false is returned.
			XmlNode xTheProperty = xDeviceRoot.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: Property '{0}' not found.", sXPath));
				return false;
			}

			// Setting InnerText replaces all children of the Item with one text node.
			xTheProperty.InnerText = sValue;
			return true;
		}

		public static bool SetBoolProperty(string sSlotCat, string sSlot, string sPropCat, string sProp, bool bValue)
		{
			// Booleans are stored as 1 and 0, which both getter rules read back correctly.
			return SetStringProperty(sSlotCat, sSlot, sPropCat, sProp, bValue ? "1" : "0");
		}

		public static bool SetIntProperty(string sSlotCat, string sSlot, string sPropCat, string sProp, int iValue)
		{
			// Numbers are stored as their ToString text and read back by GetIntProperty and
			// GetUIntProperty.
			return SetStringProperty(sSlotCat, sSlot, sPropCat, sProp, iValue.ToString());
		}

		public static bool SetUIntProperty(string sSlotCat, string sSlot, string sPropCat, string sProp, uint iValue)
		{
			return SetStringProperty(sSlotCat, sSlot, sPropCat, sProp, iValue.ToString());
		}
		#endregion

		// ********************************************************
		#region Slot Properties
		public static XmlNode GetSlotObject(string sSlotCat, string sSlot)
		{
			// Reaches only direct slots of a top-level device category; nested slots need the
			// dotted overload.
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']", sSlotCat, sSlot);
			return xDeviceRoot.SelectSingleNode(sXPath);
		}

		public static XmlNode GetSlotObject(string sCompleteSlotPath)
		{
			// Each category.slot pair adds a level: onboardslots.expansion.slots.slot1 becomes
			// SlotList/Category[@name='onboardslots']/Slot[@name='expansion']/Object/SlotList/Category[@name='slots']/Slot[@name='slot1'].
			string[] sSlotPathInfo= sCompleteSlotPath.Split(new char[] { '.' });
			int iNbOfStringInSlotPath = sSlotPathInfo.Length;
			if (iNbOfStringInSlotPath < 2)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, "Info : complete slot path not valid : the minimum path is 'onboardslots.slotx.");
				return null;
			}
			else if (iNbOfStringInSlotPath == 2)
			{
				return GetSlotObject(sSlotPathInfo[0], sSlotPathInfo[1]);
			}
			else if ((iNbOfStringInSlotPath % 2) != 0)
			{
				// The SlotPath has always 'slotcategory.slot.slotcategory.slot' combinations
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, "Info : complete slot path not valid : the path has always 'slotcategory.slot' combinations.");
				return null;
			}

			// Complete Slot path
			string sXPath = string.Empty;
			// Steps two parts at a time; the first pair starts the path and every later pair
			// descends through the Object of the slot before it.
			for (int i = 0; i < iNbOfStringInSlotPath; i = i + 2)
			{
				if (i == 0)
				{
					// first part of path
					sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']", sSlotPathInfo[i], sSlotPathInfo[i + 1]);
				}
				else
				{
					sXPath = sXPath + "/Object";
					sXPath = sXPath + string.Format("/SlotList/Category[@name='{0}']/Slot[@name='{1}']", sSlotPathInfo[i], sSlotPathInfo[i + 1]);
				}
			}
			// Null when any step of the chain is missing; the result does not show which step
			// failed.
			return xDeviceRoot.SelectSingleNode(sXPath);
		}

		public static XmlNodeList GetSlotList(string sFullSlotCategoryPath)
		{
			// Unlike GetSlotObject this takes an odd number of parts ending with a category and
			// returns all slots in it: onboardslots.expansion.slots yields the slots of category
			// slots inside the object in onboardslots.expansion.
			string[] sSlotPathInfo = sFullSlotCategoryPath.Split(new char[] { '.' });
			int iNbOfStringInSlotPath = sSlotPathInfo.Length;
			// The SlotPath has the followings combinations:
			//		slotcategory
			//		slotcategory.slot
			//		slotcategory.slot.slotcategory
			//		slotcategory.slot.slotcategory.slot
			//		slotcategory.slot.slotcategory.slot.slotcategory
			//		etc ....
			// The number of strings should be modulo 2 plus 1
			if ( (iNbOfStringInSlotPath % 2) != 1)
			{
				// An even count returns null rather than an empty list, so callers that iterate
				// the result must pass a path ending in a category.
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning : complete slot category path '{0}' not valid.", sFullSlotCategoryPath));
				return null;
			}

			// Complete Slot path
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot", sSlotPathInfo[0]);
			if (iNbOfStringInSlotPath > 1)
			{
				for (int i = 1; i < sSlotPathInfo.Length; i = i + 2)
				{
					// Each later pair adds the name filter to the current Slot step and descends
					// through its Object into the next category, so the final step stays an
					// unfiltered Slot list.
					sXPath = sXPath + string.Format("[@name='{0}']/Object/SlotList/Category[@name='{1}']/Slot", sSlotPathInfo[i], sSlotPathInfo[i + 1]);
				}
			}
			// A valid path with no matching slots yields an empty node list.
			return xDeviceRoot.SelectNodes(sXPath);
		}

		public static XmlNode GetSlotCategory(string sSlotCat)
		{
			string sXPath = string.Format("SlotList/Category[@name='{0}']", sSlotCat);
			return xDeviceRoot.SelectSingleNode(sXPath);
		}

		public static XmlNodeList GetSlotCategoryList()
		{
			string sXPath = "SlotList/Category";
			return xDeviceRoot.SelectNodes(sXPath);
		}

		// ********************************************************
		/// <summary>
		/// Retrieve the slot node of device ('onboardslots.slot' or 'onboardslots.expansion.slot')
		/// </summary>
		public static XmlNode GetSlotFromBaseAddress(int iBaseAddress)
		{
			// Attribute values are compared as text, so a base address must be stored exactly as
			// int.ToString writes it, without leading zeros or spaces.
			string sBaseAddress = iBaseAddress.ToString();
			string sSlotsPath = "SlotList/Category[@name='onboardslots']/Slot";
			return GetSlotFromBaseAddress(sBaseAddress, sSlotsPath);
		}

		static private XmlNode GetSlotFromBaseAddress(string sBaseAddress, string sSlotsPath)
		{
			// sSlotsPath is always absolute from xDeviceRoot; stepping into an expansion extends
			// this path rather than searching from the expansion node.
			foreach (XmlNode xSlot in xDeviceRoot.SelectNodes(sSlotsPath))
			{
				// A slot with a baseaddress attribute is a candidate; a slot without one is
				// searched further only when it is named expansion, and any other slot is skipped.
				if (((XmlElement)xSlot).HasAttribute("baseaddress"))
				{
					// find the good slot
					if (xSlot.Attributes["baseaddress"].Value == sBaseAddress)
					{
						return xSlot;
					}
				}
				else if (GetSlotNameFromSlot(xSlot) == "expansion")
				{
					// Expansion : we have to loop in the slots list of the expansion
					string sRecursiveSearchSlotsPath = sSlotsPath + "/Object/SlotList/Category[@name='slots']/Slot";
					return GetSlotFromBaseAddress(sBaseAddress, sRecursiveSearchSlotsPath);
				}
				else
				{
					continue;
				}
			}
			return null;
		}
		#endregion

		// ********************************************************
		#region Slot & property manipulation for Smart Generator

		// Slot category
		static public string GetSlotCategoryNameFromSlotCategory(XmlNode xSlotCategoryNode)
		{
			// Works on any node that may carry a name attribute; a missing name is traced and
			// returned as empty text.
			XmlAttribute xCategoryNameAttribute = xSlotCategoryNode.Attributes["name"];
			if (xCategoryNameAttribute == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: Unable to get name of slot category.");
				return string.Empty;
			}
			return xCategoryNameAttribute.Value;
		}

		// ********************************************************
		// Slot name
		// ********************************************************
		static public string GetSlotNameFromSlot(XmlNode xSlotNode)
		{
			XmlAttribute xSlotNameAttribute = xSlotNode.Attributes["name"];
			if (xSlotNameAttribute == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: Unable to get name of slot.");
				return string.Empty;
			}
			return xSlotNameAttribute.Value;
		}

		// ********************************************************
		// Slot Path
		// ********************************************************
		static public string GetSlotFullPathFromSlotNode(XmlNode xSlotNode)
		{
			// Walks up Slot, Category, SlotList and Object per level, prefixing "category.slot"
			// each time, and stops at LanverexObjectData or at a node without a name. Example: slot1
			// in socketA gives "onboardcomms.socketA.slots.slot1".
			string sFullPath = string.Empty;
			do
			{
				/* xslot node is something like this :
				<Slot name="socketA">
					<Object idobject="50">
						<SlotList>
							<Category name="slots">
								<Slot name="slot1" /> <= This one !
				*/
				if (!((XmlElement)xSlotNode).HasAttribute("name"))
				{
					break;
				}
				string sSlot = xSlotNode.Attributes["name"].Value; // Get 'slot1'

				// Go to the parent node
				XmlNode xSlotCategoryNode = xSlotNode.ParentNode;
				if (xSlotCategoryNode == null || !((XmlElement)xSlotCategoryNode).HasAttribute("name"))
				{
					break;
				}
				string sSlotCategory = xSlotCategoryNode.Attributes["name"].Value; // Get 'slots'

				// Each level's category.slot pair is put in front, so the outermost category ends
				// up first; the leading dot left by the first pair is removed at the end.
				sFullPath = "." + sSlotCategory + "." + sSlot + sFullPath;

				// Next step
				// Go to the parent node
				XmlNode xSlotListNode = xSlotCategoryNode.ParentNode;
				if (xSlotListNode == null)
				{
					break;
				}

				// Go to the parent node
				XmlNode xObjectNode = xSlotListNode.ParentNode;
				if (xObjectNode == null)
				{
					break;
				}
				// Go to the parent node ==> newt Slot
				xSlotNode = xObjectNode.ParentNode;
			}
			while (xSlotNode != null && xSlotNode.Name != "LanverexObjectData");

			if (sFullPath.Length < 1)
			{
				// ok worst case
				return string.Empty;
			}
			else
			{
				return sFullPath.Substring(1);
			}
		}

		/// <summary>
		/// returns 'category.slotname' from a full slot path
		/// </summary>
		static public string GetSlotPathFromSlotFullPath(string sSlotFullPath)
		{
			// Returns the last category.slot pair: onboardslots.expansion.slots.slot3 gives
			// slots.slot3; a one-part path gives empty and a two-part path is returned unchanged.
			string[] slotNames = sSlotFullPath.Split(new char[] { '.' });
			int slotNameSize = slotNames.Length;
			if (slotNameSize < 2)
			{
				return string.Empty;
			}
			else if (slotNameSize == 2)
			{
				return sSlotFullPath;
			}
			else
			{
				return slotNames[slotNameSize - 2] + "." + slotNames[slotNameSize - 1];
			}
		}

		/// <summary>
		/// returns 'slotname' from a full slot path
		/// </summary>
		static public string GetSlotFromSlotFullPath(string sSlotFullPath)
		{
			// Built on GetSlotPathFromSlotFullPath, so onboardslots.expansion.slots.slot3 yields
			// slot3.
			string sSlotPath = GetSlotPathFromSlotFullPath(sSlotFullPath);
			if (string.IsNullOrEmpty(sSlotPath))
			{
				return string.Empty;
			}
			else
			{
				string[] SlotPath = sSlotPath.Split(new char[] { '.' });
				if (SlotPath.Length != 2)
				{
					return string.Empty;
				}
				else
				{
					return SlotPath[1];
				}
			}
		}

		/// <summary>
		/// returns 'slotcategory' from a full slot path (could be 'direct' or 'expansion')
		/// </summary>
		static public string GetSlotCategoryFromSlotFullPath(string sSlotFullPath)
		{
			// For the same path this yields slots, the category of the innermost pair.
			string sSlotPath = GetSlotPathFromSlotFullPath(sSlotFullPath);
			if (string.IsNullOrEmpty(sSlotPath))
			{
				return string.Empty;
			}
			else
			{
				string[] SlotPath = sSlotPath.Split(new char[] { '.' });
				if (SlotPath.Length != 2)
				{
					return string.Empty;
				}
				else
				{
					return SlotPath[0];
				}
			}
		}

		// ********************************************************
		// Object name
		// ********************************************************
		static public string GetObjectNameFromSlot(XmlNode xSlotNode)
		{
			/* xslot node is something like this :
			<Slot name="socketA">
				<Object idobject="50"> <= This one !
			*/
			if (xSlotNode.ChildNodes.Count > 0)
			{
				// Only the slot's first child node is checked, and it is cast to XmlElement, so
				// the Object must be the first child with nothing such as a comment before it.
				if (((XmlElement)xSlotNode.ChildNodes[0]).HasAttribute("name"))
				{
					return xSlotNode.ChildNodes[0].Attributes["name"].Value;
				}
			}
			Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: Unable to get name of the object in the slot.");
			return string.Empty;
		}

		// ********************************************************
		// Object ID
		// ********************************************************
		static public string GetObjectIdFromSlot(XmlNode rootObjectNode, XmlNode xSlotNode, bool autoSetID)
		{
			/* xslot node is something like this :
			<Slot name="socketA">
				<Object idobject="50"> <= This one !
			*/
			if (xSlotNode.ChildNodes.Count > 0)
			{
				// With autoSetID true, GetObjectId creates a missing idobject attribute, which
				// changes the document.
				return GetObjectId(rootObjectNode, (XmlElement)xSlotNode.ChildNodes[0], autoSetID);
			}
			Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: Unable to get name of the object in the slot.");
			// Null here, unlike the empty string GetObjectNameFromSlot returns for an empty slot.
			return null;
		}

		// ********************************************************
		// Object node
		// ********************************************************
		static public XmlNode GetObjectFromSlot(XmlNode xSlotNode)
		{
			// Selects the first child element named Object, so unlike GetObjectNameFromSlot it
			// does not depend on the Object being the first child node.
			return xSlotNode.SelectSingleNode("Object");
		}

		// ********************************************************
		#region Slot property manipulation
		static public bool IsPropertyCategoryDefinedInSlot(XmlNode xSlotNode, string sPropertyCategoryName)
		{
			// Retrieve the property 
			string sXPath = string.Format("Object/PropertyList/Category[@name='{0}']", sPropertyCategoryName);
			// Property categories are looked for under the slot's own Object only; nested slots
			// are not searched.
			XmlNode xTheProperty = xSlotNode.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				return false;
			}
			return true;
		}

		static public bool IsPropertyDefinedInSlot(XmlNode xSlotNode, string sPropertyName)
		{
			// Retrieve the property 
			string sXPath = string.Format("Object/PropertyList/Category/Item[@name='{0}']", sPropertyName);
			// Searches every property category of the slot and is true as soon as one Item has
			// that name.
			XmlNode xTheProperty = xSlotNode.SelectSingleNode(sXPath);
			if (xTheProperty == null)
			{
				return false;
			}
			return true;
		}

		// ********************************************************
		// Return true if the slot name is 'slotX'
		// ********************************************************
		static public bool IsIOSlot(XmlNode xSlotNode, out int iSlotNumber)
		{
			// The number is 0 whenever false is returned: slot12 gives true and 12, while slotA,
			// slot and socketA give false.
			iSlotNumber = 0;
			string sSlotName = GetSlotNameFromSlot(xSlotNode);
			if (string.IsNullOrEmpty(sSlotName))
			{
				return false;
			}
			if (sSlotName.StartsWith("slot"))
			{
				if (int.TryParse(sSlotName.Substring(4), out iSlotNumber))
				{
					return true;
				}
			}
			return false;
		}

		static public string GetObjectThatContainsSlotFromSlot(XmlNode xSlotNode)
		{
			/* xslot node is something like this :
			<Object name="test">
				<SlotList>
					<Category name="slots">
						<Slot name="slot1"> <= this one
				...
				<PropertyList> <= The Property List that contains this Slot
			
			- the test above	is the object we look for
			- there is a object, so we are sure to have at least a PropertyList under the test object
			*/
			// - go to parent slots category element
			// - go to parent SlotList element
			// - go to parent Object
			if (xSlotNode.ParentNode != null) //SlotList
			if (xSlotNode.ParentNode.ParentNode != null) // Category
			if (xSlotNode.ParentNode.ParentNode.ParentNode != null) // Object
			if (((XmlElement)xSlotNode.ParentNode.ParentNode.ParentNode).HasAttribute("name"))
			{
				// retrieve name
				return xSlotNode.ParentNode.ParentNode.ParentNode.Attributes["name"].Value;
			}
			return string.Empty;
		}
		#endregion

		// ********************************************************
		// CheckIfMediaMappingIndexIsAvailable
		// ********************************************************
		public static bool IsMediaMappingExportable(XmlNode slotNode, int mediamappingNumber)
		{
			// Matches only a category that exists and carries export='false', so a missing
			// category or any other export value counts as exportable; mediamapping2 with
			// export='true' gives true.
			string sXPath = string.Format("Object/PropertyList/Category[@name='mediamapping{0}' and @export='false']", mediamappingNumber);
			return slotNode.SelectSingleNode(sXPath) == null;
		}

		// ********************************************************
		#region Property manipulation from Slot
		static public string GetPropertyValueStringFromSlot(XmlNode xSlotNode, string sPropertyName)
		{
			// When several property categories hold an Item of that name, the first in document
			// order is used; a missing Item gives an empty string.
			string sXPath = string.Format("Object/PropertyList/Category/Item[@name='{0}']", sPropertyName);
			XmlNode xProp = xSlotNode.SelectSingleNode(sXPath);
			if (xProp == null)
			{
				return string.Empty;
			}
			return xProp.InnerText;
		}

		static public uint GetPropertyValueUintFromSlot(XmlNode xSlotNode, string sPropertyName)
		{
			try
			{
				// A missing property gives an empty string, which uint.Parse rejects; the catch
				// turns absent, empty, negative or non-numeric values into 0 with an error trace.
				return uint.Parse(GetPropertyValueStringFromSlot(xSlotNode, sPropertyName));
			}
			catch
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Unable to convert Property value to Uint.");
				return 0;
			}
		}

		static public int GetPropertyValueIntFromSlot(XmlNode xSlotNode, string sPropertyName)
		{
			try
			{
				// Same fallback to 0 as the uint variant, with int.Parse.
				return int.Parse(GetPropertyValueStringFromSlot(xSlotNode, sPropertyName));
			}
			catch
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Unable to convert Property value to int.");
				return 0;
			}
		}

		static public bool GetPropertyValueBoolFromSlot(XmlNode xSlotNode, string sPropertyName)
		{
			string sValue = GetPropertyValueStringFromSlot(xSlotNode, sPropertyName);
			// Unlike GetBoolProperty, an empty or missing value is false here; any other text
			// except 0 is true.
			return (sValue.Length > 0) && (sValue != "0");
		}

		// ********************************************************
		static public int GetPropertyValueSymbolsFromSlot(XmlNode xSlotNode, string sPropertyName, out string[] sSymbolName, out string[] sSymbolComment, out string[] sSymbolTags)
		{
			sSymbolName = null;
			sSymbolComment = null;
			sSymbolTags = null;
			// Retrieve the property 
			string sValue = GetPropertyValueStringFromSlot(xSlotNode, sPropertyName);
			if (string.IsNullOrEmpty(sValue))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: No symbol found.");
				return 0;
			}

			// The value holds symbols as tab-separated triples of name, comment and tags.
			string[] sCompleteSymbols = sValue.Split('\t');

			// A field count that is not a multiple of three rejects the whole value and leaves the
			// outputs null; six fields give two symbols, seven give 0.
			if ((sCompleteSymbols.Length % 3) != 0)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Symbols definition not valid.");
				return 0;
			}

			int iSymbolNumber = sCompleteSymbols.Length / 3;
			List<string> symName = new List<string>(iSymbolNumber);
			List<string> symComment = new List<string>(iSymbolNumber);
			List<string> symTags = new List<string>(iSymbolNumber);

			// Symbol iInd takes the fields at 3*iInd, 3*iInd+1 and 3*iInd+2.
			for (int iInd = 0; iInd < iSymbolNumber; iInd++)
			{
				symName.Add(sCompleteSymbols[iInd * 3]);
				symComment.Add(sCompleteSymbols[(iInd * 3) + 1]);
				symTags.Add(sCompleteSymbols[(iInd * 3) + 2]);
			}
			sSymbolName = symName.ToArray();
			sSymbolComment = symComment.ToArray();
			sSymbolTags = symTags.ToArray();
			return iSymbolNumber;
		}

		// ********************************************************
		static public int GetPropertyValueSymbolsAddrFromSlot(XmlNode xSlotNode, string sPropertyName, out string[] sSymbolAddr, out string[] sSymbolFreeValue, out string[] sSymbolScope)
		{
			sSymbolAddr = null;
			sSymbolFreeValue = null;
			sSymbolScope = null;
			// Retrieve the property 
			string sValue = GetPropertyValueStringFromSlot(xSlotNode, sPropertyName);
			if (string.IsNullOrEmpty(sValue))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: No symbol found.");
				return 0;
			}

			// Same triple layout as the name list, read here as address, free value and scope.
			string[] sCompleteSymbols = sValue.Split('\t');

			if ((sCompleteSymbols.Length % 3) != 0)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: Symbols definition not valid.");
				return 0;
			}

			int iSymbolNumber = sCompleteSymbols.Length / 3;
			List<string> symAddr = new List<string>(iSymbolNumber);
			List<string> symFreeValue = new List<string>(iSymbolNumber);
			List<string> symScope = new List<string>(iSymbolNumber);

			for (int iInd = 0; iInd < iSymbolNumber; iInd++)
			{
				symAddr.Add(sCompleteSymbols[iInd * 3]);
				symFreeValue.Add(sCompleteSymbols[(iInd * 3) + 1]);
				symScope.Add(sCompleteSymbols[(iInd * 3) + 2]);
			}
			sSymbolAddr = symAddr.ToArray();
			sSymbolFreeValue = symFreeValue.ToArray();
			sSymbolScope = symScope.ToArray();
			return iSymbolNumber;
		}

		// ********************************************************
		public static XmlNode GetPropertyListFromSlot(XmlNode xSlotNode)
		{
			/* xslot node is something like this :
			<Slot name="socketA">
				<Object idobject="50">
					<PropertyList> <= This node
			*/
			string sPropertyXPath = string.Format("Object/PropertyList");
			return xSlotNode.SelectSingleNode(sPropertyXPath);
		}

		// ********************************************************
		public static XmlNodeList GetPropertyItemListFromSlot(XmlNode xSlotNode)
		{
			/* xslot node is something like this :
			<Slot name="socketA">
				<Object idobject="50">
					<PropertyList>
						<Category>	// a priror one only category
							<Item>  <= These nodes
							...
			*/
			string sPropertyXPath = string.Format("Object/PropertyList/Category/Item");
			return xSlotNode.SelectNodes(sPropertyXPath);
		}

		// ********************************************************
		public static string GetPropertyNameFromItem(XmlNode xSlotNode)
		{
			/* xSlotNode is one of these nodes :
			<Slot name="socketA">
				<Object idobject="50">
					<PropertyList>
						<Category>	// a priror one only category
							<Item>  <= These nodes
							...
			*/
			return xSlotNode.Attributes["name"].Value;
		}

		// ********************************************************
		static public bool SetPropertyValueStringOfSlot(XmlNode xSlotNode, string sPropertyName, string sValue)
		{
			// Retrieve the property 
			string sXPath = string.Format("Object/PropertyList/Category/Item[@name='{0}']", sPropertyName);
			XmlNode xProp = xSlotNode.SelectSingleNode(sXPath);
			if (xProp == null)
			{
				return false;
			}

			// ****************************************************
			// add the 'xml:space' attribute if needed
			// see https://www.w3.org/TR/REC-xml/#sec-white-space
			if (sValue.Length > 0)
			{
				// A leading space, tab or newline, or a trailing one on values longer than one
				// character, sets xml:space to preserve on the Item, which by the XML standard
				// asks processors to keep that white space; a single-character value is covered by
				// the first test.
				if (sValue[0] == ' ' || sValue[0] == '\t' || sValue[0] == '\n'
					|| ( sValue.Length > 1 &&
						(sValue[sValue.Length - 1] == ' ' || sValue[sValue.Length - 1] == '\t' || sValue[sValue.Length - 1] == '\n')
						)
					)
				{
					// add the attribute if needed
					XmlAttribute xAttr = xProp.Attributes["xml:space"];
					if (xAttr == null)
					{
						// The xml prefix is predefined by the XML standard, so this creates the
						// reserved xml:space attribute in the XML namespace.
						xAttr = xProp.OwnerDocument.CreateAttribute("xml:space");
						xProp.Attributes.Append(xAttr);
					}
					// set the value
					xAttr.Value = "preserve";
				}
			}

			xProp.InnerText = sValue;
			return true;
		}

		// ********************************************************
		static public bool SetPropertyValueIntOfSlot(XmlNode xSlotNode, string sPropertyName, int iValue)
		{
			return SetPropertyValueStringOfSlot(xSlotNode, sPropertyName, iValue.ToString());
		}

		static public bool SetPropertyValueUIntOfSlot(XmlNode xSlotNode, string sPropertyName, uint iValue)
		{
			return SetPropertyValueStringOfSlot(xSlotNode, sPropertyName, iValue.ToString());
		}

		static public bool SetPropertyValueBoolOfSlot(XmlNode xSlotNode, string sPropertyName, bool bValue)
		{
			return SetPropertyValueStringOfSlot(xSlotNode, sPropertyName, bValue ? "1" : "0");
		}

		// ********************************************************
		static public bool SetPropertyValueSymbolsFromSlot(XmlNode xSlotNode, string sPropertyName, string[] sSymbolName, string[] sSymbolComment, string[] sSymbolTags)
		{
			// input parameters check

			// Property Name check
			if (!sPropertyName.StartsWith("flagsymbols") && !sPropertyName.StartsWith("registersymbols"))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: the property name for setting the symbol is not correct (must start with 'flagsymbols' or 'registersymbols').");
				return false;
			}
			// The three arrays must have the same length; unlike the address variant, a mismatch
			// returns false without any trace.
			int iSymbolNumber = sSymbolName.Length;
			if (iSymbolNumber != sSymbolComment.Length || iSymbolNumber != sSymbolTags.Length)
			{
				return false;
			}

			// Create new property value
			StringBuilder sbSymbolsPropertyValue= new StringBuilder();
			// A tab separates fields and is not written before the first triple, so names A and B
			// with comments c1, c2 and tags t1, t2 give A, c1, t1, B, c2, t2 joined by tabs, which
			// GetPropertyValueSymbolsFromSlot splits back into two symbols.
			bool bFistAppendDone = false;
			// loop to append the name comment tag of every symbols with Tab char
			for (int iInd = 0; iInd < iSymbolNumber; iInd++)
			{
				if (!bFistAppendDone)
				{
					bFistAppendDone = true;
				}
				else
				{
					sbSymbolsPropertyValue.Append('\t');
				}
				sbSymbolsPropertyValue.Append(sSymbolName[iInd]);
				sbSymbolsPropertyValue.Append('\t');
				sbSymbolsPropertyValue.Append(sSymbolComment[iInd]);
				sbSymbolsPropertyValue.Append('\t');
				sbSymbolsPropertyValue.Append(sSymbolTags[iInd]);
			}
			// Empty arrays write an empty value, which the reader reports as no symbols.
			return SetPropertyValueStringOfSlot(xSlotNode, sPropertyName, sbSymbolsPropertyValue.ToString());
		}

		// ********************************************************
		static public bool SetPropertyValueSymbolsAddrFromSlot(XmlNode xSlotNode, string sPropertyName, string[] sSymbolAddr, string[] sSymbolFreeValue, string[] sSymbolScope)
		{
			// input parameters check

			// Property Name check
			if (!sPropertyName.StartsWith("registeraddress") && !sPropertyName.StartsWith("flagaddress"))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: the property name for setting the symbol addresses is not correct (must start with 'registeraddress' or 'flagaddress').");
				return false;
			}

			// Stored as address, free value and scope triples, the layout
			// GetPropertyValueSymbolsAddrFromSlot reads back.
			int iSymbolNumber = sSymbolAddr.Length;
			if (iSymbolNumber != sSymbolFreeValue.Length || iSymbolNumber != sSymbolScope.Length)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: the number of symbol address info is not correct.");
				return false;
			}

			// Create new property value
			StringBuilder sbSymbolsPropertyValue = new StringBuilder();
			bool bFistAppendDone = false;
			// loop to append the address, freevalue and scope of every symbols with Tab char
			for (int iInd = 0; iInd < iSymbolNumber; iInd++)
			{
				if (!bFistAppendDone)
				{
					bFistAppendDone = true;
				}
				else
				{
					sbSymbolsPropertyValue.Append('\t');
				}
				sbSymbolsPropertyValue.Append(sSymbolAddr[iInd]);
				sbSymbolsPropertyValue.Append('\t');
				sbSymbolsPropertyValue.Append(sSymbolFreeValue[iInd]);
				sbSymbolsPropertyValue.Append('\t');
				sbSymbolsPropertyValue.Append(sSymbolScope[iInd]);
			}
			return SetPropertyValueStringOfSlot(xSlotNode, sPropertyName, sbSymbolsPropertyValue.ToString());
		}
		#endregion
		#endregion

		// ****************************************************
		// ID handling
		#region ID handling

		static string GetObjectName(XmlNode objectNode)
		{
			// Never null: a node without a name attribute gives an empty string.
			if (!((XmlElement)objectNode).HasAttribute("name"))
			{
				return string.Empty;
			}
			return objectNode.Attributes["name"].Value;
		}

		/// <summary>
		/// An existing idobject is returned unchanged. Otherwise, with autoSetId, the next ID comes
		/// from the counter on rootObjectNode, or without one from the document element
		/// LanverexObjectTemplate when present, else LanverexObjectData, and is written to the
		/// node.
		/// </summary>
		static public string GetObjectId(XmlNode rootObjectNode, XmlNode objectNode, bool autoSetId)
		{
			// check if the ID is already set
			if (objectNode.Attributes["idobject"] != null)
			{
				return objectNode.Attributes["idobject"].Value;
			}

			// should we aut set the ID ???
			if (!autoSetId)
			{
				return null;
			}

			// Compute the next ID which should be and set it
			// see if this object is a part of 'object' 
			if (rootObjectNode != null)
			{
				// root defined : correct
				return SetObjectId(rootObjectNode, objectNode, GetNextObjectID(rootObjectNode));
			}

			// try to guess the 'LanverexObjectData'
			if (objectNode.OwnerDocument["LanverexObjectTemplate"] != null)
			{
				// Template file test.spmt
				return SetObjectId(null, objectNode, GetNextObjectID(objectNode.OwnerDocument["LanverexObjectTemplate"]));
			}
			else
			{
				// file test.spm maybe
				return SetObjectId(null, objectNode, GetNextObjectID(objectNode.OwnerDocument["LanverexObjectData"]));
			}
		}

		/// <summary>
		/// The attribute is created before the comparison, so a node without idobject always gains
		/// one.
		/// </summary>
		static public string SetObjectId(XmlNode rootObjectNode, XmlNode objectNode, string id)
		{
			// find or create the attribute
			XmlAttribute attr = objectNode.Attributes["idobject"];
			if (attr == null)
			{
				attr= objectNode.OwnerDocument.CreateAttribute("idobject");
				objectNode.Attributes.Append(attr);
			}
			// set the ID out of the loop !
			if (attr.Value == id)
			{
				// nothing to do
				return attr.Value;
			}

			// check if the ID has already been set
			XmlNode existingNode = null;
			// Without a root, clashes are looked for under the same document element GetObjectId
			// would use for the counter.
			if (rootObjectNode == null)
			{
				if (objectNode.OwnerDocument["LanverexObjectTemplate"] != null)
				{
					// Template file test.spmt
					existingNode =  GetObjectFromObjectId(objectNode.OwnerDocument["LanverexObjectTemplate"], id);
				}
				else
				{
					// file test.spm maybe
					existingNode= GetObjectFromObjectId(objectNode.OwnerDocument["LanverexObjectData"], id);
				}
			}
			else
			{
				existingNode = GetObjectFromObjectId(rootObjectNode, id);
			}

			// check if the id was set on another node
			if (existingNode != null && existingNode != objectNode)
			{
				// A clash with another Object is only traced; the assignment below still happens.
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: You are setting an ID already used");
			}

			attr.Value= id;
			return attr.Value;
		}

		static public XmlNode GetObjectFromObjectId(XmlNode rootObjectNode, string id)
		{
			// Searches all descendants of the root at any depth and returns the first Object
			// carrying that idobject in document order.
			return rootObjectNode.SelectSingleNode(String.Format(".//Object[@idobject='{0}']", id));
		}

		static public XmlNodeList GetObjectsFromObjectId(XmlNode rootObjectNode, string id)
		{
			// Returns every match, so a count above one shows an ID used more than once.
			return rootObjectNode.SelectNodes(String.Format(".//Object[@idobject='{0}']", id));
		}

		static public string GetNextObjectID(XmlNode rootObjectNode)
		{
			// idnextobject holds the last ID handed out: it is incremented, moved forward past IDs
			// already present on descendant Objects, then stored. An attribute of 5 with Objects 6
			// and 7 present gives 8 and stores 8.
			XmlAttribute nextObjectIdAttribute = rootObjectNode.Attributes["idnextobject"];
			long nextObjectId = 0;
			if (nextObjectIdAttribute == null)
			{
				// as no id attribute
				nextObjectIdAttribute = rootObjectNode.OwnerDocument.CreateAttribute("idnextobject");
				rootObjectNode.Attributes.Append(nextObjectIdAttribute);
				// A missing counter starts at 1, so the first ID issued is 2 unless that is taken;
				// an unreadable counter is treated the same way after an error trace.
				nextObjectId = 1;
			}
			else if (!Int64.TryParse(nextObjectIdAttribute.Value, out nextObjectId))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: ID value is not an Int64.");
				nextObjectId = 1;
			}

			// Look if the ID is already used ! : of yes set one free(returned by GetObjectFromObjectId)
			nextObjectId++;
			// Each probe is a full descendant search, so the cost grows with the number of
			// consecutive IDs already in use.
			while (GetObjectFromObjectId(rootObjectNode, nextObjectId.ToString()) != null)
			{
				// check a new ID
				nextObjectId++;
			}

			// set the new id
			nextObjectIdAttribute.Value = nextObjectId.ToString();

			return nextObjectIdAttribute.Value;
		}

		static public string GetCurrentObjectID(XmlNode rootObjectNode)
		{
			// Reads the counter without advancing it, creating it as 0 when absent, so that the
			// next GetNextObjectID call issues 1 if that is free.
			XmlAttribute nextObjectIdAttribute = rootObjectNode.Attributes["idnextobject"];
			if (nextObjectIdAttribute == null)
			{
				// as no id attribute
				nextObjectIdAttribute = rootObjectNode.OwnerDocument.CreateAttribute("idnextobject");
				nextObjectIdAttribute.Value = "0";
				rootObjectNode.Attributes.Append(nextObjectIdAttribute);
			}
			return nextObjectIdAttribute.Value;
		}

		static public string SetCurrentObjectID(XmlNode rootObjectNode, string ID)
		{
			// Creates idnextobject holding ID when it is absent, and returns the attribute's
			// value.
			XmlAttribute nextObjectIdAttribute = rootObjectNode.Attributes["idnextobject"];
			if (nextObjectIdAttribute == null)
			{
				// as no id attribute
				nextObjectIdAttribute = rootObjectNode.OwnerDocument.CreateAttribute("idnextobject");
				nextObjectIdAttribute.Value = ID;
				rootObjectNode.Attributes.Append(nextObjectIdAttribute);
			}
			return nextObjectIdAttribute.Value;
		}
		#endregion

		// ****************************************************
		// Power Supply
		// ****************************************************
		#region current handling

		static private bool HasSlot(XmlNode objectNode)
		{
			// True when the object has at least one Slot in any category of its own SlotList; the
			// recursive walks use it to decide whether to descend.
			string xPath = "SlotList/Category/Slot";

			XmlNodeList slots = objectNode.SelectNodes(xPath);
			return slots.Count > 0;
		}

		static private bool HasPowerSupply(XmlNode objectNode)
		{
			// A powersupply property category marks an object that supplies current itself and is
			// budgeted on its own.
			string xPath = "PropertyList/Category[@name='powersupply']";

			return objectNode.SelectSingleNode(xPath) != null;
		}
		
		static private CurrentLoad GetAvailableCurrent(XmlNode objectNode)
		{
			// Both values start at 0, so a null object or a missing Item contributes nothing.
			CurrentLoad currentLoad = new CurrentLoad(0, 0);
			if (objectNode == null)
			{
				return currentLoad;
			}

			string xPath;
			XmlNode xProp;

			xPath = "PropertyList/Category[@name='powersupply']/Item[@name='currentavailable5v']";
			xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				// int.Parse is not guarded here, so a non-numeric current value throws out of the
				// power check.
				currentLoad.iLoad5V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: power supply 5V not available for '{0}'.", GetObjectName(objectNode)));
			}

			xPath = "PropertyList/Category[@name='powersupply']/Item[@name='currentavailable24v']";
			xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				currentLoad.iLoad24V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: power supply 24V not available for '{0}'.", GetObjectName(objectNode)));
			}
			return currentLoad;
		}

		static private CurrentLoad GetCurrentUsed(XmlNode objectNode, bool bDevice)
		{
			CurrentLoad currentLoad = new CurrentLoad(0, 0);
			if (objectNode == null)
			{
				return currentLoad;
			}

			string xPath = string.Empty;
			// With bDevice the Items are read from the object in slot this.this under the given
			// node instead of from the node itself.
			string xPrefix = "SlotList/Category[@name='this']/Slot[@name='this']/Object/";
			if (bDevice)
			{
				xPath = xPrefix;
			}
			// The 5V and 24V reads are identical apart from the Item name; xPath is reset between
			// them so the prefix is applied once each.
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='currentused5v']";
			XmlNode xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				currentLoad.iLoad5V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current used 5V not available for '{0}'.", GetObjectName(objectNode)));
			}

			xPath = string.Empty;
			if (bDevice)
			{
				xPath = xPrefix;
			}
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='currentused24v']";
			xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				currentLoad.iLoad24V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current used 24V not available for '{0}'.", GetObjectName(objectNode)));
			}
			return currentLoad;
		}

		static private CurrentLoad GetConsumption(XmlNode objectNode, bool bDevice)
		{
			CurrentLoad currentLoad = new CurrentLoad(0, 0);
			if (objectNode == null)
			{
				return currentLoad;
			}

			string xPath = string.Empty;
			string xPrefix = "SlotList/Category[@name='this']/Slot[@name='this']/Object/";
			if (bDevice)
			{
				xPath = xPrefix;
			}
			// Consumption comes from the powerconsumption category Items load5v and load24v,
			// separate from the powersupply figures the other two helpers read.
			xPath = xPath + "PropertyList/Category[@name='powerconsumption']/Item[@name='load5v']";
			XmlNode xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				currentLoad.iLoad5V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current consumption 5V not available for '{0}'.", GetObjectName(objectNode)));
			}

			xPath = string.Empty;
			if (bDevice)
			{
				xPath = xPrefix;
			}
			xPath = xPath + "PropertyList/Category[@name='powerconsumption']/Item[@name='load24v']";
			xProp = objectNode.SelectSingleNode(xPath);
			if (xProp != null)
			{
				currentLoad.iLoad24V = int.Parse(xProp.InnerText);
			}
			else
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current consumption 24V not available for '{0}'.", GetObjectName(objectNode)));
			}
			return currentLoad;
		}
		#endregion

		#region communication

		/// <summary>
		/// True when any named first-level slot of onboardcomms or onboardslots has
		/// enabledserialsbus or enabledserialsbus2 with text other than 0; expansion slots are not
		/// included.
		/// </summary>
		public static bool IsSBusDefined()
		{
			// slots and comms
			if (GetBoolPropertiesEx("onboardcomms", string.Empty, "serialsbus", "enabledserialsbus")
			 || GetBoolPropertiesEx("onboardcomms", string.Empty, "serialsbus2", "enabledserialsbus2")
			 || GetBoolPropertiesEx("onboardslots", string.Empty, "serialsbus", "enabledserialsbus")
			 || GetBoolPropertiesEx("onboardslots", string.Empty, "serialsbus2", "enabledserialsbus2")
				)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Scans onboardcomms before onboardslots and, within a slot, the first port before the
		/// second; the first enabled one wins. Enabled here means exactly 1, stricter than the
		/// not-0 rule of IsSBusDefined.
		/// </summary>
		public static bool GetSBusInfo(out int iPort, out uint iBaudRate, out string sMode)
		{
			// get 'serialsbus' and 'serialsbus2' properties
			XmlNodeList sbusSlots = GetSlotList("onboardcomms");
			foreach (XmlNode xSBusSlotNode in sbusSlots)
			{
				if (GetPropertyValueStringFromSlot(xSBusSlotNode, "enabledserialsbus") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xSBusSlotNode, "port");
					// Unreadable values come back as 0 from GetPropertyValueUintFromSlot, so a
					// port or baud rate of 0 may stand for a missing Item.
					iBaudRate = GetPropertyValueUintFromSlot(xSBusSlotNode, "baudrateserialsbus");
					sMode = GetPropertyValueStringFromSlot(xSBusSlotNode, "mode");
					return true;
				}
				else if (GetPropertyValueStringFromSlot(xSBusSlotNode, "enabledserialsbus2") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xSBusSlotNode, "port2");
					iBaudRate = GetPropertyValueUintFromSlot(xSBusSlotNode, "baudrateserialsbus2");
					sMode = GetPropertyValueStringFromSlot(xSBusSlotNode, "mode2");
					return true;
				}
			}

			sbusSlots = GetSlotList( "onboardslots");
			foreach (XmlNode xSBusSlotNode in sbusSlots)
			{
				if (GetPropertyValueStringFromSlot(xSBusSlotNode, "enabledserialsbus") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xSBusSlotNode, "port");
					iBaudRate = GetPropertyValueUintFromSlot(xSBusSlotNode, "baudrateserialsbus");
					sMode = GetPropertyValueStringFromSlot(xSBusSlotNode, "mode");
					return true;
				}
				else if (GetPropertyValueStringFromSlot(xSBusSlotNode, "enabledserialsbus2") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xSBusSlotNode, "port2");
					iBaudRate = GetPropertyValueUintFromSlot(xSBusSlotNode, "baudrateserialsbus2");
					sMode = GetPropertyValueStringFromSlot(xSBusSlotNode, "mode2");
					return true;
				}
			}
			// Defaults when nothing is enabled: port -1, baud rate 9600 and mode data, with false.
			iPort = -1;
			iBaudRate = 9600;
			sMode = "data";
			return false;
		}

		/// <summary>
		/// In onboardcomms only enabledmodem is checked, while onboardslots is checked for
		/// enabledmodem2 as well.
		/// </summary>
		public static bool IsModemDefined()
		{
			// slots and comms
			if (GetBoolPropertiesEx("onboardcomms", string.Empty, "modem", "enabledmodem")
			 || GetBoolPropertiesEx("onboardslots", string.Empty, "modem", "enabledmodem")
			 || GetBoolPropertiesEx("onboardslots", string.Empty, "modem2", "enabledmodem2")
				)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same search order as GetSBusInfo; the port comes from portmodem and the baud rate from
		/// the baudrateserialsbus Items, and in onboardcomms only the first modem is looked at.
		/// </summary>
		public static bool GetModemInfo(out int iPort, out uint iBaudRate, out string sMode)
		{
			// get 'modem' and 'modem2' properties
			XmlNodeList modemSlots = GetSlotList("onboardcomms");
			foreach (XmlNode xModemSlotNode in modemSlots)
			{
				if (GetPropertyValueStringFromSlot(xModemSlotNode, "enabledmodem") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xModemSlotNode, "portmodem");
					iBaudRate = GetPropertyValueUintFromSlot(xModemSlotNode, "baudrateserialsbus");
					sMode = GetPropertyValueStringFromSlot(xModemSlotNode, "mode");
					return true;
				}
			}

			modemSlots = GetSlotList("onboardslots");
			foreach (XmlNode xModemSlotNode in modemSlots)
			{
				if (GetPropertyValueStringFromSlot(xModemSlotNode, "enabledmodem") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xModemSlotNode, "portmodem");
					iBaudRate = GetPropertyValueUintFromSlot(xModemSlotNode, "baudrateserialsbus");
					sMode = GetPropertyValueStringFromSlot(xModemSlotNode, "mode");
					return true;
				}
				else if (GetPropertyValueStringFromSlot(xModemSlotNode, "enabledmodem2") == "1")
				{
					// first port with sbus, so suppose that there is no double definition
					iPort = (int)GetPropertyValueUintFromSlot(xModemSlotNode, "portmodem2");
					iBaudRate = GetPropertyValueUintFromSlot(xModemSlotNode, "baudrateserialsbus2");
					sMode = GetPropertyValueStringFromSlot(xModemSlotNode, "mode2");
					return true;
				}
			}
			iPort = -1;
			iBaudRate = 9600;
			sMode = "data";
			return false;
		}
		#endregion

		#region IP info 
		public static bool GetIPInfo(out uint iIPNode1, out uint iIPChannel1, out string sIPAddress1, out string sSubnetMask1, out string sDefaultRouter1,
			out bool bIP2, out uint iIPNode2, out uint iIPChannel2, out string sIPAddress2, out string sSubnetMask2, out string sDefaultRouter2)
		{
			// All outputs start empty or zero, so a false result leaves every one of them at that
			// value.
			iIPNode1 = 0;
			iIPNode2 = 0;
			bIP2 = false;
			iIPChannel1 = 0;
			iIPChannel2 = 0;
			sIPAddress1 = string.Empty;
			sIPAddress2 = string.Empty;
			sSubnetMask1 = string.Empty;
			sSubnetMask2 = string.Empty;
			sDefaultRouter1 = string.Empty;
			sDefaultRouter2 = string.Empty;

			bool bFindFirstIP = true;

			XmlNodeList commSlots = GetSlotList("onboardcomms");
			foreach (XmlNode xSlotNode in commSlots)
			{
				// Only slots carrying an ipaddress Item take part; others are skipped whatever
				// else they hold.
				if (!IsPropertyDefinedInSlot(xSlotNode, "ipaddress"))
				{
					// the onboardcomms.socketA does could'nt have these excelente properties !
					// not an other available slot defined !
					continue;
				}
				// A slot with an ethersbusenabled Item is handled on its own: it fills the first
				// set, fills the second from the Items ending in 2 when ipaddress2 exists, and
				// ends the search, replacing what earlier slots had filled in.
				if (IsPropertyDefinedInSlot(xSlotNode, "ethersbusenabled"))
				{
					// socketA with an ethernet card defined
					if (IsPropertyDefinedInSlot(xSlotNode, "ipnode"))
					{
						try
						{
							iIPNode1 = GetPropertyValueUintFromSlot(xSlotNode, "ipnode");
						}
						catch
						{
							Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: IP node not defined.");
							iIPNode1 = 0;
						}
					}

					if (IsPropertyDefinedInSlot(xSlotNode, "channel"))
					{
						iIPChannel1 = GetPropertyValueUintFromSlot(xSlotNode, "channel");
					}

					sIPAddress1 = GetPropertyValueStringFromSlot(xSlotNode, "ipaddress");

					if (IsPropertyDefinedInSlot(xSlotNode, "subnetmask"))
					{
						sSubnetMask1 = GetPropertyValueStringFromSlot(xSlotNode, "subnetmask");
					}
					if (IsPropertyDefinedInSlot(xSlotNode, "defaultrouter"))
					{
						sDefaultRouter1 = GetPropertyValueStringFromSlot(xSlotNode, "defaultrouter");
					}

					// bIP2 follows the presence of ipaddress2, not its value.
					if (IsPropertyDefinedInSlot(xSlotNode, "ipaddress2"))
					{
						bIP2 = true;
						if (IsPropertyDefinedInSlot(xSlotNode, "ipnode2"))
						{
							iIPNode2 = GetPropertyValueUintFromSlot(xSlotNode, "ipnode2");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "channel2"))
						{
							iIPChannel2 = GetPropertyValueUintFromSlot(xSlotNode, "channel2");
						}
						sIPAddress2 = GetPropertyValueStringFromSlot(xSlotNode, "ipaddress2");
						if (IsPropertyDefinedInSlot(xSlotNode, "subnetmask2"))
						{
							sSubnetMask2 = GetPropertyValueStringFromSlot(xSlotNode, "subnetmask2");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "defaultrouter2"))
						{
							sDefaultRouter2 = GetPropertyValueStringFromSlot(xSlotNode, "defaultrouter2");
						}
					}
					return true;	// 2 ports max!
				}
				else if (GetPropertyValueStringFromSlot(xSlotNode, "enabledtcpip") == "1")
				{
					// socketQ, socketE
					// ip can only be on port 0
					if (bFindFirstIP)
					{
						// first port with tcpip defined
						if (IsPropertyDefinedInSlot(xSlotNode, "ipnode"))
						{
							iIPNode1 = GetPropertyValueUintFromSlot(xSlotNode, "ipnode");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "channel"))
						{
							iIPChannel1 = GetPropertyValueUintFromSlot(xSlotNode, "channel");
						}
						sIPAddress1 = GetPropertyValueStringFromSlot(xSlotNode, "ipaddress");
						if (IsPropertyDefinedInSlot(xSlotNode, "subnetmask"))
						{
							sSubnetMask1 = GetPropertyValueStringFromSlot(xSlotNode, "subnetmask");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "defaultrouter"))
						{
							sDefaultRouter1 = GetPropertyValueStringFromSlot(xSlotNode, "defaultrouter");
						}

						// The next slot with enabledtcpip set to 1 fills the second set and ends
						// the search, so at most two TCP/IP slots are read.
						bFindFirstIP = false;
					}
					else
					{
						bIP2 = true;
						if (IsPropertyDefinedInSlot(xSlotNode, "ipnode"))
						{
							iIPNode2 = GetPropertyValueUintFromSlot(xSlotNode, "ipnode");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "channel"))
						{
							iIPChannel2 = GetPropertyValueUintFromSlot(xSlotNode, "channel");
						}
						sIPAddress2 = GetPropertyValueStringFromSlot(xSlotNode, "ipaddress");
						if (IsPropertyDefinedInSlot(xSlotNode, "subnetmask"))
						{
							sSubnetMask2 = GetPropertyValueStringFromSlot(xSlotNode, "subnetmask");
						}
						if (IsPropertyDefinedInSlot(xSlotNode, "defaultrouter"))
						{
							sDefaultRouter2 = GetPropertyValueStringFromSlot(xSlotNode, "defaultrouter");
						}
						return true;	// 2 ports max!
					}
				}

			}

			// Only the TCP/IP branch reaches here with data, so the result tells whether a first
			// address set was found.
			if (bFindFirstIP)
			{
				return false;	// no IP defined !
			}
			return true;
		}
		#endregion

		#region OpenDataMode
		public static bool GetOpenDataModeInfo(out bool bFirstSlotEnable, out uint iFirstSlotTimeout, out bool bSecondSlotEnabled, out uint iSecondSlotTimeout)
		{
			// The first two sources set only one of the two enable flags; the slot scan may set
			// both when several slots match.
			bFirstSlotEnable = false;
			iFirstSlotTimeout = 0;
			bSecondSlotEnabled = false;
			iSecondSlotTimeout = 0;

			// Three sources in order: the onboardcomms ethernet slot for this device category; the
			// inifileconfig.http settings when the system Item ntsystem is 1 and typeconstant
			// differs from one listed value; otherwise the onboardcomms slots.
			if (IsSmartRIODevice())
			{
				XmlNode xSlot = GetSlotObject("onboardcomms", "ethernet");
				if (GetPropertyValueStringFromSlot(xSlot, "initopendatamode") == "1")
				{
					// channletoinit equal to 0 selects the first channel; any other value,
					// including a missing Item, selects the second.
					if (GetPropertyValueStringFromSlot(xSlot, "channletoinit") == "0")
					{
						bFirstSlotEnable = true;
						iFirstSlotTimeout = GetPropertyValueUintFromSlot(xSlot, "telegramreadingtimeout");
					}
					else
					{
						bSecondSlotEnabled = true;
						iSecondSlotTimeout = GetPropertyValueUintFromSlot(xSlot, "telegramreadingtimeout");
					}
					return true;
				}
				return false;
			}


			if (GetStringProperty("this", "this", "system", "ntsystem") == "1"
			 && GetStringProperty("this", "this", "system", "typeconstant") != "PCD2_M480")
			{
				// "inifileconfig.http.opendatamode"
				if (GetStringProperty("inifileconfig", "http", "opendatamode", "initopendatamode") == "1")
				{
					// get the params
					if (GetStringProperty("inifileconfig", "http", "opendatamode", "channletoinit") == "0")
					{
						// first slot
						bFirstSlotEnable = true;

						// Read as int and cast to uint, so a missing or invalid timeout becomes 0.
						iFirstSlotTimeout = (uint)GetIntProperty("inifileconfig", "http", "opendatamode", "telegramreadingtimeout");
					}
					else
					{
						// second slot
						bSecondSlotEnabled = true;

						iSecondSlotTimeout = (uint)GetIntProperty("inifileconfig", "http", "opendatamode", "telegramreadingtimeout");
					}
					return true;
				}
				return false;
			}

			// classical pcd wit http server
			XmlNodeList commSlots = GetSlotList("onboardcomms");

			bool bFindTCPInMode = false;

			foreach (XmlNode xSlotNode in commSlots)
			{
				// Both Items must be exactly 1; a later matching slot for the same channel
				// overwrites the timeout of an earlier one.
				if (GetPropertyValueStringFromSlot(xSlotNode, "enabledtcpip") == "1" && GetPropertyValueStringFromSlot(xSlotNode, "initopendatamode") == "1")
				{
					// get the params
					if (GetPropertyValueStringFromSlot(xSlotNode, "channletoinit") == "0")
					{
						// first slot
						bFirstSlotEnable = true;
						iFirstSlotTimeout = GetPropertyValueUintFromSlot(xSlotNode, "telegramreadingtimeout");
					}
					else
					{
						// second slot
						bSecondSlotEnabled = true;
						iSecondSlotTimeout = GetPropertyValueUintFromSlot(xSlotNode, "telegramreadingtimeout");
					}
					bFindTCPInMode = true;
					// do not break to find a second slot
				}
			}

			return bFindTCPInMode;
		}
		#endregion

		#region PPP
		/// <summary>
		/// Checks pppenable in the first-level slots of onboardcomms and onboardslots with the
		/// not-0 rule.
		/// </summary>
		public static bool IsPPPEnabled()
		{
			// slots and comms
			if (GetBoolPropertiesEx("onboardcomms", string.Empty, "ppp", "pppenable")
			 || GetBoolPropertiesEx("onboardslots", string.Empty, "ppp", "pppenable")
				)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Writes only into an existing Item; a missing node is traced as a warning and not
		/// created.
		/// </summary>
		private static void UpdateObjectIntProperty(XmlNode objectNode, string sXPath, int iValue)
		{
			XmlNode xProperty = objectNode.SelectSingleNode(sXPath);
			if (xProperty == null)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Property node not found ('{0}')", sXPath));
				return;
			}
			xProperty.InnerText = iValue.ToString();
		}

		// ********************************************************
		// Gateway : Check if a station range of a slot overlap
		// ********************************************************
		/// <param name="iSlotType">0 = PCD all;  1 = Serial Sbus;  2 = Profibus;  3 = TCP/IP</param>
		public static bool GatewayStationRangeOverlap(uint iSlotType, uint iFromStation, uint iToStation)
		{
			// Checks one candidate range of a given kind against the gateway ranges found in the
			// device; the slot and object names of a clash are discarded.
			String sFirstSlotFullName;
			String sFirstObjectFullName;
			String sSecondSlotFullName;
			String sSecondObjectFullName;
			return GatewayStationRangeOverlap(iSlotType, iFromStation, iToStation, out sFirstSlotFullName,
											out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		public static bool GatewayStationRangeOverlap(out string sFirstSlotFullName, out string sFirstObjectFullName, out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			// Type 0 seeds no range, so only the slots' own gateway ranges are compared with each
			// other.
			return GatewayStationRangeOverlap(0, 0, 0, out sFirstSlotFullName, out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		private static bool GatewayStationRangeOverlap(uint iSlotType, uint iFromStation, uint iToStation, out string sFirstSlotFullName, out string sFirstObjectFullName, out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			sFirstSlotFullName = string.Empty;
			sSecondSlotFullName = string.Empty;

			// Ranges are modelled as rectangles on row 0 with height 1, so IntersectsWith reduces
			// to a half-open overlap of X to X plus Width; Rectangle.Empty marks a kind not found
			// yet.
			Rectangle sbusStationRange = Rectangle.Empty;
			Rectangle profibusStationRange = Rectangle.Empty;
			Rectangle ipStationRange = Rectangle.Empty;

			String sFirstSbusSlotFullName = string.Empty;
			String sFirstSbusObjectFullName = string.Empty;
			String sFirstProfibusSlotFullName = string.Empty;
			String sFirstProfibusObjectFullName = string.Empty;
			String sFirstIpSlotFullName = string.Empty;
			String sFirstIpObjectFullName = string.Empty;

			sFirstSlotFullName = string.Empty;
			sFirstObjectFullName = string.Empty;
			sSecondSlotFullName = string.Empty;
			sSecondObjectFullName = string.Empty;

			// Init (Check) 
			switch (iSlotType)
			{
				case 0:
					break;
				// A seeded range covers stations from first to last inclusive: 10 to 20 becomes X
				// 10, width 11. The loop below only reads a kind whose range is still empty, so
				// the seeded kind is not read from slots and its names stay empty.
				case 1:
					sbusStationRange = new Rectangle((int)iFromStation, 0, (int)iToStation - (int)iFromStation + 1, 1);
					break;
				case 2:
					profibusStationRange = new Rectangle((int)iFromStation, 0, (int)iToStation - (int)iFromStation + 1, 1);
					break;
				case 3:
					ipStationRange = new Rectangle((int)iFromStation, 0, (int)iToStation - (int)iFromStation + 1, 1);
					break;
				default:
					Trace.WriteLineIf(DevToolSwitch.TraceError, "Error: The slot type is not defined.");
					return false;
			}

            // Top-level onboardcomms slots come first, then top-level onboardslots; expansion
            // slots are not included.
            ArrayList allSlots = new ArrayList();

            // add the communication slots to the list
            foreach (XmlNode xSlot in GetSlotList("onboardcomms"))
            {
                allSlots.Add(xSlot);
            }

            // add the slot 
            foreach (XmlNode xSlot in GetSlotList("onboardslots"))
            {
                allSlots.Add(xSlot);
            }

            // check the gateway station ranges of communication slots and slots
            foreach (object oSlot in allSlots)
            {
                XmlNode xSlot = oSlot as XmlNode;
                if (xSlot == null)
                    continue;

                // Only the first slot found for each kind is kept; serialsbus2 settings are read
                // only when no serialsbus range was found, and both feed the same serial range.
                if (sbusStationRange == Rectangle.Empty && GetPropertyValueStringFromSlot(xSlot, "enabledgatewayserialsbus") == "1")
                {
                    int iFirstStation = (int)GetPropertyValueUintFromSlot(xSlot, "firststnserialsbus");
                    int iLastStation = (int)GetPropertyValueUintFromSlot(xSlot, "laststnserialsbus");
                    sbusStationRange = new Rectangle(iFirstStation, 0, iLastStation - iFirstStation + 1, 1);

                    string slotName = GetSlotNameFromSlot(xSlot);
                    // The category in the reported name is inferred from the slot name: names
                    // starting with slot go under onboardslots, all others under onboardcomms.
                    if (slotName.StartsWith("slot"))
                        sFirstSbusSlotFullName = "onboardslots." + slotName;
                    else
                        sFirstSbusSlotFullName = "onboardcomms." + slotName;

                    sFirstSbusObjectFullName = GetObjectNameFromSlot(xSlot);
                }

                if (sbusStationRange == Rectangle.Empty && GetPropertyValueStringFromSlot(xSlot, "enabledgatewayserialsbus2") == "1")
                {
                    int iFirstStation = (int)GetPropertyValueUintFromSlot(xSlot, "firststnserialsbus2");
                    int iLastStation = (int)GetPropertyValueUintFromSlot(xSlot, "laststnserialsbus2");
                    sbusStationRange = new Rectangle(iFirstStation, 0, iLastStation - iFirstStation + 1, 1);

                    string slotName = GetSlotNameFromSlot(xSlot);
                    if (slotName.StartsWith("slot"))
                        sFirstSbusSlotFullName = "onboardslots." + slotName;
                    else
                        sFirstSbusSlotFullName = "onboardcomms." + slotName;

                    sFirstSbusObjectFullName = GetObjectNameFromSlot(xSlot);
                }

                if (profibusStationRange == Rectangle.Empty && GetPropertyValueStringFromSlot(xSlot, "enabledgatewayprofisbus") == "1")
                {
                    int iFirstStation = (int)GetPropertyValueUintFromSlot(xSlot, "firststnprofisbus");
                    int iLastStation = (int)GetPropertyValueUintFromSlot(xSlot, "laststnprofisbus");
                    profibusStationRange = new Rectangle(iFirstStation, 0, iLastStation - iFirstStation + 1, 1);

                    string slotName = GetSlotNameFromSlot(xSlot);
                    if (slotName.StartsWith("slot"))
                        sFirstProfibusSlotFullName = "onboardslots." + slotName;
                    else
                        sFirstProfibusSlotFullName = "onboardcomms." + slotName;

                    sFirstProfibusObjectFullName = GetObjectNameFromSlot(xSlot);
                }

                if (ipStationRange == Rectangle.Empty && GetPropertyValueStringFromSlot(xSlot, "enabledgatewaytcpip") == "1")
                {
                    int iFirstStation = (int)GetPropertyValueUintFromSlot(xSlot, "firststntcpip");
                    int iLastStation = (int)GetPropertyValueUintFromSlot(xSlot, "laststntcpip");
                    ipStationRange = new Rectangle(iFirstStation, 0, iLastStation - iFirstStation + 1, 1);

                    string slotName = GetSlotNameFromSlot(xSlot);
                    if (slotName.StartsWith("slot"))
                        sFirstIpSlotFullName = "onboardslots." + slotName;
                    else
                        sFirstIpSlotFullName = "onboardcomms." + slotName;

                    sFirstIpObjectFullName = GetObjectNameFromSlot(xSlot);
                }

            }



            // Check Station overlap
            if (sbusStationRange != Rectangle.Empty && ipStationRange != Rectangle.Empty)
            {
                // Pairs are tested serial against IP, serial against profibus, then IP against
                // profibus, and the first overlapping pair is reported. Serial seeded with 10 to
                // 20 and an IP slot with 15 to 30 intersect, giving true with only the second
                // names filled.
                if (sbusStationRange.IntersectsWith(ipStationRange))
                {
                    // GatewayStationRange oberlap between 'sFirstSbusSlotFullName' and 'sFirstIpSlotFullName'
                    sFirstSlotFullName = sFirstSbusSlotFullName;
                    sFirstObjectFullName = sFirstSbusObjectFullName;
                    sSecondSlotFullName = sFirstIpSlotFullName;
                    sSecondObjectFullName = sFirstIpObjectFullName;
                    return true;
                }
            }
            if (sbusStationRange != Rectangle.Empty && profibusStationRange != Rectangle.Empty)
            {
                if (sbusStationRange.IntersectsWith(profibusStationRange))
                {
                    // GatewayStationRange oberlap between 'sFirstSbusSlotFullName' and 'profibusStationRange'
                    sFirstSlotFullName = sFirstSbusSlotFullName;
                    sFirstObjectFullName = sFirstSbusObjectFullName;
                    sSecondSlotFullName = sFirstProfibusSlotFullName;
                    sSecondObjectFullName = sFirstProfibusObjectFullName;
                    return true;
                }
            }
            if (ipStationRange != Rectangle.Empty && profibusStationRange != Rectangle.Empty)
            {
                if (ipStationRange.IntersectsWith(profibusStationRange))
                {
                    // GatewayStationRange oberlap between 'sFirstIpSlotFullName' and 'profibusStationRange'
                    sFirstSlotFullName = sFirstIpSlotFullName;
                    sFirstObjectFullName = sFirstIpObjectFullName;
                    sSecondSlotFullName = sFirstProfibusSlotFullName;
                    sSecondObjectFullName = sFirstProfibusObjectFullName;
                    return true;
                }
            }
            sFirstSlotFullName = string.Empty;
            sFirstObjectFullName = string.Empty;
            sSecondSlotFullName = string.Empty;
            sSecondObjectFullName = string.Empty;

            return false;
        }

        // ********************************************************
        // Gateway : Check only 1 Ni1000 sensor defined
        // ********************************************************
        public static bool Ni1000LSSensorDefined(out string sSlotFullName, out string sObjectFullName)
        {
            string sPropertyName;
            // Starts at onboardslots; this overload drops the name of the matching property.
            return Ni1000LSSensorDefinedRecursive("onboardslots", out sSlotFullName, out sObjectFullName, out sPropertyName);
        }

        public static bool Ni1000LSSensorDefined(out string sSlotFullName, out string sObjectFullName, out string sPropertyName)
        {
            return Ni1000LSSensorDefinedRecursive("onboardslots", out sSlotFullName, out sObjectFullName, out sPropertyName);
        }

        private static bool Ni1000LSSensorDefinedRecursive(string sSlotsPath, out string sSlotFullName, out string sObjectFullName, out string sPropertyName)
        {
            sSlotFullName = string.Empty;
            sObjectFullName = string.Empty;
            sPropertyName = string.Empty;

            XmlNodeList slots = GetSlotList(sSlotsPath);
            foreach (XmlNode xSlot in slots)
            {
                sObjectFullName = GetObjectNameFromSlot(xSlot);
                if (string.IsNullOrEmpty(sObjectFullName))
                {
                    continue;
                }
                // Objects whose names end in w220 or w340 have eight rangeinput Items checked,
                // those ending in w525 four, and w745 objects four sensortype Items; the first
                // whose value is exactly ni1000ls is reported.
                if (sObjectFullName.EndsWith("w220") || sObjectFullName.EndsWith("w340") || sObjectFullName.EndsWith("w525"))
                {
                    int count = 8;
                    if (sObjectFullName.EndsWith("w525"))
                    {
                        count = 4;
                    }
                    for (int i = 0; i < count; ++i)
                    {
                        if (GetPropertyValueStringFromSlot(xSlot, string.Format("rangeinput{0}", i.ToString())) == "ni1000ls")
                        {
                            // The reported path comes from walking up the XML, so it matches the
                            // slot's real nesting.
                            sSlotFullName = GetSlotFullPathFromSlotNode(xSlot);
                            sPropertyName = string.Format("rangeinput{0}", i.ToString());
                            return true;
                        }
                    }
                }
                else if (sObjectFullName.EndsWith("w745"))
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        if (GetPropertyValueStringFromSlot(xSlot, string.Format("sensortype{0}", i.ToString())) == "ni1000ls")
                        {
                            sSlotFullName = GetSlotFullPathFromSlotNode(xSlot);
                            sPropertyName = string.Format("sensortype{0}", i.ToString());
                            return true;
                        }
                    }
                }

                // go in expansion
                XmlNode xObject = GetObjectFromSlot(xSlot);
                if (xObject != null)
                {
                    if (HasSlot(xObject))
                    {
                        // Path of the nested slot list, e.g. onboardslots.expansion.slots, in the
                        // odd-part form GetSlotList expects.
                        string sNextSlotsPath = sSlotsPath + "." + GetSlotNameFromSlot(xSlot) + ".slots";
                        return Ni1000LSSensorDefinedRecursive(sNextSlotsPath, out sSlotFullName, out sObjectFullName, out sPropertyName);
                    }
                }
            }
            return false;
        }
        #region IO Handling

		public static bool IsIoHandlingSupported()
		{
			// A missing iohandlingsupported Item means unsupported; a present one follows the
			// not-0 rule of GetBoolProperty.
			if (!IsPropertyDefined("this", "this", "iohandling","iohandlingsupported"))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, "Info: 'iohandlingsupported' property not fount in device slot.");
				return false;
			}
			return GetBoolProperty("this", "this", "iohandling", "iohandlingsupported");
		}

		public static bool IsIoHandlingEnabled(out bool notDefined)
		{
			// notDefined lets callers tell a missing iohandlingenabled Item from one set to 0;
			// both return false.
			notDefined = false;
			if (!IsPropertyDefined("this", "this", "iohandling", "iohandlingenabled"))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, "Info: 'iohandlingenabled' property not fount in device slot.");
				notDefined = true;
				return false;
			}
			return GetBoolProperty("this", "this", "iohandling", "iohandlingenabled");
		}

		public static bool SetIoHandlingState(bool enable)
		{
			// Only an existing Item is changed; nothing is created when the device lacks it.
			if (!IsPropertyDefined("this", "this", "iohandling", "iohandlingenabled"))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, "Info: 'iohandlingenabled' property not fount in device slot.");
				return false;
			}
			return SetBoolProperty("this", "this", "iohandling", "iohandlingenabled", enable);
		}

		// ********************************************************
		// Set the Symbol names of the IO (base, register and flag)
		// ********************************************************
		public static bool UpdateIOSymbolNames(XmlNode xSlotNode, int iSlotNumber)
		{
			// With gateway the IO modules names can change !

			string xSlotName;
			try
			{
				// On a slot without a name attribute the indexer gives null and reading Value
				// throws, which the catch turns into false.
				xSlotName = xSlotNode.Attributes["name"].Value;
			}
			catch
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, "Warning: slot name not defined.");
				return false;
			}

			// Names starting with socket use the socket letter as the new group; other slots use
			// iSlotNumber.
			if (xSlotName.StartsWith("socket"))
			{
				return UpdateIOSymbolNamesInSockets(xSlotNode, xSlotName);
			}
			return UpdateIOSymbolNamesInSlots(xSlotNode, iSlotNumber);
		}

		private static bool UpdateIOSymbolNamesInSlots(XmlNode xSlotNode, int iSlotNumber)
		{
			// The new group is the decimal slot number, so 3 turns IO.Slot12 names into IO.Slot3.
			string sNewSlotName = iSlotNumber.ToString();
			bool bChanged = false;
			// Index i covers registersymbols, registeraddress, flagsymbols, flagaddress and
			// basesymbols with suffix i, for i from 0 to 3; symbol lists take the IO.Slot prefix,
			// address lists and base symbols S.IO.Slot.
			for (int i = 0; i < 4; i++)
			{
				bool bB_R_F_Exists = false;
				string sPropName = string.Format("registersymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged = UpdateIOSymbolGroupName(xSlotNode, sPropName, "IO.Slot", sNewSlotName);
					bChanged = UpdateIOSymbolGroupName(xSlotNode, string.Format("registeraddress{0}", i.ToString()), "S.IO.Slot", sNewSlotName);
					bB_R_F_Exists = true;
				}
				sPropName = string.Format("flagsymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, sPropName, "IO.Slot", sNewSlotName);
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, string.Format("flagaddress{0}", i.ToString()), "S.IO.Slot", sNewSlotName);
					bB_R_F_Exists = true;
				}
				sPropName = string.Format("basesymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, sPropName, "S.IO.Slot", sNewSlotName);
					bB_R_F_Exists = true;
				}
				// The first index without any of the three symbol properties ends the loop, so
				// higher indexes after a gap are not touched.
				if (!bB_R_F_Exists)
				{
					// no symbols for this IO, so maybe next IO is not configurable !
					break;
				}
			}
			return bChanged;
		}

		private static bool UpdateIOSymbolNamesInSockets(XmlNode xSlotNode, string sSocketName)
		{
			// socketA gives A; a bare socket gives an empty group and nothing is changed.
			string sNewSlotName = sSocketName.Substring(6);		// after the 'socket' we have the socket name with A, B, Q or E
			if (sNewSlotName.Length < 1)
			{
				return false;
			}

			bool bChanged = false;
			for (int i = 0; i < 4; i++)
			{
				bool bB_R_F_Exists = false;
				string sPropName = string.Format("registersymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged = UpdateIOSymbolGroupName(xSlotNode, sPropName, "IO.Socket", sNewSlotName);
					bChanged = UpdateIOSymbolGroupName(xSlotNode, string.Format("registeraddress{0}", i.ToString()), "S.IO.Socket", sNewSlotName);
					bB_R_F_Exists = true;
				}
				sPropName = string.Format("flagsymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, sPropName, "IO.Socket", sNewSlotName);
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, string.Format("flagaddress{0}", i.ToString()), "S.IO.Socket", sNewSlotName);
					bB_R_F_Exists = true;
				}
				sPropName = string.Format("basesymbols{0}", i.ToString());
				if (IsPropertyDefinedInSlot(xSlotNode, sPropName))
				{
					bChanged |= UpdateIOSymbolGroupName(xSlotNode, sPropName, "S.IO.Socket", sNewSlotName);
					bB_R_F_Exists = true;
				}
				if (!bB_R_F_Exists)
				{
					// no symbols for this IO, so maybe next IO is not configurable !
					break;
				}
			}
			return bChanged;
		}

		private static bool UpdateIOSymbolGroupName(XmlNode xSlotNode, string sSymbolPropertyName, string prefix, string sNewSlotGroup)
		{
			bool bModified = false;
			string sSymbols = GetPropertyValueStringFromSlot(xSlotNode, sSymbolPropertyName);
			// Renames the group right after prefix, e.g. prefix IO.Slot with new group 5 turns
			// IO.Slot12.x into IO.Slot5.x.
			string sNewSlotPath = prefix + sNewSlotGroup;

			// support of the first symbol
			// the input is validated
			if (sSymbols.StartsWith(prefix))
			{
				// IndexOf with a start and a count searches the four characters after the prefix,
				// so the old group must be one to three characters followed by a dot. For
				// IO.Slot12.in the prefix length is 7 and the dot sits at 9, inside 8 to 10, so
				// the text becomes IO.Slot5.in.
				int iPos = sSymbols.IndexOf('.', prefix.Length, 4);  // "IO.Slot" or "S.IO.Slot" a '.' is following
				if (iPos > prefix.Length && iPos <= (prefix.Length + 3))
				{
					// Nothing is marked modified when the first symbol already carries the new
					// group.
					if (!sSymbols.StartsWith(sNewSlotPath + "."))
					{
						// the new value
						sSymbols = sNewSlotPath + sSymbols.Substring(iPos);
						bModified = true;
					}
				}
			}

			// support of multiple symbols
			// the input is validated
			int iPos1 = sSymbols.IndexOf("\t" + prefix);  // the ? position before the 'i' of "S.IO.slotxy" or "IO.Slotxy"
			// Later fields are found as a tab followed by the prefix; the first such field fixes
			// the old group, and Replace then rewrites every occurrence of tab, prefix and that
			// group in the whole value, e.g. every tab IO.Slot12 becomes tab IO.Slot5.
			if (iPos1 > 0)
			{
				// The dot must come after one to three group characters following the prefix.
				int iPos1End = sSymbols.IndexOf('.', iPos1 + prefix.Length + 1, 4);
				if (iPos1End >= (iPos1 + prefix.Length + 2) && iPos1End <= (iPos1 + prefix.Length + 4))
				{
					string sToReplace = sSymbols.Substring(iPos1, iPos1End - iPos1);
					if (!string.IsNullOrEmpty(sToReplace))
					{
						// the new value
						sSymbols = sSymbols.Replace(sToReplace, "\t" + sNewSlotPath);
						bModified = true;
					}
				}
			}
			// The property is rewritten only when a change was made, and the result tells the
			// caller whether that happened.
			if (bModified)
			{
				SetPropertyValueStringOfSlot(xSlotNode, sSymbolPropertyName, sSymbols);
			}
			return bModified;
		}

		// ********************************************************
		// Return the slot name where a register or flag or baseaddress
		// is defined.
		// ********************************************************
		public static string GetSlotWhereIOSymbolIsDefined(string sSymbolName, string[] sPropertyName)
		{
			// Search first the slots 'onboardio' 
			string sFound = GetSlotWhereIOSymbolDefinedRec(sSymbolName, "onboardio", sPropertyName);
			// Categories are searched in the order onboardio, onboardslots, onboardcomms, and the
			// first hit wins; sPropertyName holds base names such as registersymbols, to which the
			// index 0 to 3 is appended.
			if (!string.IsNullOrEmpty(sFound))
			{
				return sFound;
			}

			// Search in slots 
			sFound = GetSlotWhereIOSymbolDefinedRec(sSymbolName, "onboardslots", sPropertyName);
			if (!string.IsNullOrEmpty(sFound))
			{
				return sFound;
			}

			// Search in comms
			return GetSlotWhereIOSymbolDefinedRec(sSymbolName, "onboardcomms", sPropertyName);
		}

		private static string GetSlotWhereIOSymbolDefinedRec(string sSymbolName, string sSlotListFullPath, string[] sPropertyName)
		{
			XmlNodeList slots = GetSlotList(sSlotListFullPath);

			foreach (XmlNode xSlot in slots)
			{
				string sObjectName = GetObjectNameFromSlot(xSlot);
				if (string.IsNullOrEmpty(sObjectName))
				{
					continue;
				}

				// Every listed base name is tried for index i; the loop stops at the first index
				// where none of them exists, the same gap rule as the rename code.
				for (int i = 0; i < 4; i++)
				{
					bool bOk = true;
					foreach (string s in sPropertyName)
					{
						string sProp = s + i.ToString();
						if (IsPropertyDefinedInSlot(xSlot, sProp))
						{
							string[] sSymPropList = GetPropertyValueStringFromSlot(xSlot, sProp).Split('\t');
							// Only the first field of each name, comment, tags triple is compared,
							// exactly and case-sensitively; a hit returns the category path plus
							// slot name, e.g. onboardslots.slot2.
							for (int j = 0; j < sSymPropList.Length; j += 3)
							{
								if (sSymPropList[j] == sSymbolName)
								{
									return string.Format("{0}.{1}", sSlotListFullPath, GetSlotNameFromSlot(xSlot));
								}
							}
							bOk = false;
						}
					}
					if (bOk) // we have to be sure to test all properties
					{
						break;
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot) + ".slots";
						return GetSlotWhereIOSymbolDefinedRec(sSymbolName, sNextSlotsPath, sPropertyName);
					}
				}
			}
			return string.Empty;
		}
		#endregion
		#region mediamappping check 

		public static bool CheckAndResetPeripheralMemoryAddressRange(int iAddressThreshold)
		{
			string sSlotFullName;
			String sObjectFullName;
			bool bWarning;
			bool bResult = false;

			// When the layout does not fit the media-mapping state, or only a warning came up,
			// both input and output images are reassigned from scratch and true is returned.
			if (!MemoryImageRangeFittsWithMediaMappingState(iAddressThreshold, out sSlotFullName,
					out sObjectFullName, out bWarning) || bWarning)
			{
				ResetInputPeripheralMemoryAddressRange(iAddressThreshold);
				ResetOutputPeripheralMemoryAddressRange(iAddressThreshold);
				return true;
			}

			// Otherwise each direction is reassigned only when its ranges overlap; the out values
			// are not used, so the same variables take both slot names.
			if (InputMemoryRangeOverlap(out sSlotFullName, out sObjectFullName, out sSlotFullName, out sObjectFullName))
			{
				ResetInputPeripheralMemoryAddressRange(iAddressThreshold);
				bResult = true;
			}

			if (OutputMemoryRangeOverlap(out sSlotFullName, out sObjectFullName, out sSlotFullName, out sObjectFullName))
			{
				ResetOutputPeripheralMemoryAddressRange(iAddressThreshold);
				bResult = true;
			}

			return bResult;
		}

		public static void ResetInputPeripheralMemoryAddressRange(int iAddressThreshold)
		{
			int iNextFreeAddressMediaMapping = 0;
			// Media-mapped ranges are packed from 0 upward and the others from just above the
			// threshold.
			int iNextFreeAddressNoMediaMapping = iAddressThreshold + 1;

			// The counters are passed by ref so one continuous allocation runs through all
			// categories and nested slots.
			ResetMemoryImage(true, ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
		}

		public static void ResetOutputPeripheralMemoryAddressRange(int iAddressThreshold)
		{
			int iNextFreeAddressMediaMapping = 0;
			int iNextFreeAddressNoMediaMapping = iAddressThreshold + 1;

			ResetMemoryImage(false, ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
		}

		private static void ResetMemoryImage(bool bInputMemory, ref int iNextFreeAddressMediaMapping, ref int iNextFreeAddressNoMediaMapping)
		{
			// Order matters: addresses are handed out to onboardcomms first, then onboardio, then
			// onboardslots, with each slot's nested slots right after it. With threshold 100, an
			// enabled input range of 8 gets 0, a disabled one of 4 gets 101, and a next enabled
			// one of 2 gets 8.
			ResetMemoryImageRec(bInputMemory, "onboardcomms", ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
			ResetMemoryImageRec(bInputMemory, "onboardio", ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
			ResetMemoryImageRec(bInputMemory, "onboardslots", ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
		}

		private static void ResetMemoryImageRec(bool bInputMemory, string sSlotListFullPath, 
							ref int iNextFreeAddressMediaMapping, ref int iNextFreeAddressNoMediaMapping)
		{
			XmlNodeList slots = GetSlotList(sSlotListFullPath);

			foreach (XmlNode xSlot in slots)
			{
				string sSlotFullName = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot);

				for (int i= 0; i < 4; i++)
				{
					// Only mappings whose mediamappingN category exists are reassigned, and only
					// in the requested direction: peripheraltomedia for input, mediatoperipheral
					// for output.
					if (IsPropertyCategoryDefinedInSlot(xSlot, string.Format("mediamapping{0}", i.ToString())))
					{
						if (bInputMemory && GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", i.ToString())) == "peripheraltomedia")
						{
							// A missing range reads as 0, so the address is still written but the
							// counter does not move.
							int iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeinputperipheral{0}", i.ToString()));
							if (GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString())))
							{
								SetPropertyValueIntOfSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()), iNextFreeAddressMediaMapping);
								iNextFreeAddressMediaMapping += iRange;
							}
							else
							{
								SetPropertyValueIntOfSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()), iNextFreeAddressNoMediaMapping);
								iNextFreeAddressNoMediaMapping += iRange;
							}
						}
						else if (!bInputMemory && GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", i.ToString())) == "mediatoperipheral")
						{
							int iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeoutputperipheral{0}", i.ToString()));
							if (GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString())))
							{
								SetPropertyValueIntOfSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString()), iNextFreeAddressMediaMapping);
								iNextFreeAddressMediaMapping += iRange;
							}
							else
							{
								SetPropertyValueIntOfSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString()), iNextFreeAddressNoMediaMapping);
								iNextFreeAddressNoMediaMapping += iRange;
							}
						}
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						// The nested list path is this slot's full name plus slots, e.g.
						// onboardslots.expansion.slots.
						string sNextSlotsPath = sSlotFullName + ".slots";
						ResetMemoryImageRec(bInputMemory, sNextSlotsPath, ref iNextFreeAddressMediaMapping, ref iNextFreeAddressNoMediaMapping);
					}
				}
			}
		}

		/// <summary>
		/// Returns the ideal address (if not used) or an address where the range is avalaible to set symbol address.
		/// If mediamapping params are not enable (bMediaMappingEnabled), the search is done in the range over iAddressThreshold
		/// (except if none address avalaible because all are used and other not), else the address will be searched first
		/// under iAddressThreshold.
		/// </summary>
		public static int GetMemoryImageAddress(string sCurrentSlot, int iAddress, int iRange, bool bInputMemory,
											bool bMediaMappingEnabled, int iAddressThreshold, int iAddressMax)
		{
			// Alignment 1 keeps any address as a candidate.
			return GetMemoryImageAddress(sCurrentSlot, iAddress, iRange, bInputMemory,
										bMediaMappingEnabled, iAddressThreshold, iAddressMax, 1);
		}

		/// <summary>
		/// Returns the ideal address (if not used) or an address where the range is avalaible to set symbol address.
		/// If mediamapping params are not enable (bMediaMappingEnabled), the search is done in the range over iAddressThreshold
		/// (except if none address avalaible because all are used and other not), else the address will be searched first
		/// under iAddressThreshold.
		/// </summary>
		public static int GetMemoryImageAddress(string sCurrentSlot, int iAddress, int iRange, bool bInputMemory,
											bool bMediaMappingEnabled, int iAddressThreshold, int iAddressMax, int align)
		{
			// Occupancy is built from every other slot's mappings of the same direction and the
			// same enabled state; the current slot's own ranges are left out so its old address
			// can be kept.
			BitArray addressUsed = GetMemoryImageAddressUsed(sCurrentSlot, bInputMemory, bMediaMappingEnabled, iAddressMax);

			// The requested address is only kept when it lies in the zone for its state: from 0 up
			// to the threshold with media mapping on, from the threshold up to iAddressMax with it
			// off.
			if (  (bMediaMappingEnabled && iAddress >= 0 && iAddress + iRange <= iAddressThreshold)
			   || (!bMediaMappingEnabled && iAddress >= iAddressThreshold && iAddress + iRange <= iAddressMax))
			{
                // special case : align !!
                // iAddress = 39, align = 4, => address to test = 36
                int iStart = iAddress - (iAddress % align); // iStart = 39 - 39 % 4 = 36

				// Walks the range from the aligned start; the first used address ends the loop and
				// falls through to a fresh search.
				int i = iStart;
				while (!addressUsed.Get(i++))
				{
					if (i >= iStart + iRange)
					{
						// available
						return iStart ;	// 36
					}
				}
			} // else find a new address

			// The fresh search returns the lowest free aligned run, with the fallback order
			// described in GetValidAddress.
			return GetValidAddress(iRange, addressUsed, iAddressThreshold, iAddressMax, 
									bMediaMappingEnabled, align);
		}

		/// <summary>
		/// Returns the ideal address (if not used) or an address where both ranges are avalaible to set symbol address.
		/// If one of mediamapping params are not enable (bMediaMappingEnabled), the search is done in the range over iAddressThreshold
		/// (except if none address avalaible because all are used and other not), else the address will be searched first
		/// under iAddressThreshold.
		/// First address have a priority.
		/// </summary>
		public static void GetMemoryImageAddresses(string sCurrentSlot, ref int iFirstAddress, int iFirstRange,
													ref int iSecondAddress, int iSecondRange,
													bool bInputMemory, bool bMediaMappingEnabled,
													int iAddressThreshold, int iAddressMax)
		{
			GetMemoryImageAddresses(sCurrentSlot, ref iFirstAddress, iFirstRange, ref iSecondAddress, iSecondRange,
									bInputMemory, bMediaMappingEnabled, iAddressThreshold, iAddressMax, 1);
		}

		/// <summary>
		/// Returns the ideal address (if not used) or an address where both ranges are avalaible to set symbol address.
		/// If one of mediamapping params are not enable (bMediaMappingEnabled), the search is done in the range over iAddressThreshold
		/// (except if none address avalaible because all are used and other not), else the address will be searched first
		/// under iAddressThreshold.
		/// First address have a priority.
		/// </summary>
		public static void GetMemoryImageAddresses(string sCurrentSlot, ref int iFirstAddress, int iFirstRange,
													ref int iSecondAddress, int iSecondRange,
													bool bInputMemory, bool bMediaMappingEnabled,
													int iAddressThreshold, int iAddressMax, int align)
		{
			// Both ranges share one occupancy map; whichever address stays is marked used before
			// the other is searched, so the two new ranges do not collide.
			BitArray addressUsed = GetMemoryImageAddressUsed(sCurrentSlot, bInputMemory, bMediaMappingEnabled, iAddressMax);

			bool[] bAddressesValid = new bool[2] {false, false};
            int[] iOldAddress = new int[2] { iFirstAddress, iSecondAddress };
            int[] iRanges = new int[2] { iFirstRange, iSecondRange };
            int[] iAddress = new int[2] { iFirstAddress + (iFirstAddress % align), iSecondAddress + (iSecondAddress % align) };

			for (int i = 0; i < 2; i++)
			{
				if (iAddress[i] == iOldAddress[i])
				{
					// An old address is kept only if it lies in the zone for the mapping state and
					// its whole range is free.
					if ((bMediaMappingEnabled && iOldAddress[i] >= 0 && iOldAddress[i] + iRanges[i] <= iAddressThreshold)
						|| (!bMediaMappingEnabled && iOldAddress[i] >= iAddressThreshold && iOldAddress[i] + iRanges[i] <= iAddressMax))
					{
                        // no change required,
                        // However, maybe the new aligned address next to a used address, so ...
                        int j = iOldAddress[i];
						while (!addressUsed.Get(j++))
						{
                            // available for the 1st test
                            if (j >= iOldAddress[i] + iRanges[i])
                            {
                                bAddressesValid[i] = true;
                                break;
                            }
						}
					}
				}
			}
			// When both can stay but overlap each other, the first keeps its place and the second
			// is moved.
			if (bAddressesValid[0] && bAddressesValid[1])
			{
				// is the new addresses next to each other, most important to set them in a row !
				if (MemoryRangeOverlap(iAddress[0], iRanges[0], iAddress[1], iRanges[1]))
				{
					// no ---> prioritize the first symbol, the second must be different
					bAddressesValid[1] = false;
				}
				else
				{
					return;
				}
			}

			// Marking the kept range used before calling GetValidAddress keeps the new address
			// clear of it.
			if (bAddressesValid[0])
			{
				// set the first used 
				for (int i = iAddress[0]; i < iAddress[0] + iRanges[0]; i++)
				{
					addressUsed.Set(i, true);
				}
				// second
				iSecondAddress = GetValidAddress(iSecondRange, addressUsed, iAddressThreshold, iAddressMax,
									bMediaMappingEnabled, align);
			}
			else if (bAddressesValid[1])
			{
				// set the second used 
				for (int i = iAddress[1]; i < iAddress[1] +iRanges[1]; i++)
				{
					addressUsed.Set(i, true);
				}
				// first
				iFirstAddress = GetValidAddress(iFirstRange, addressUsed, iAddressThreshold, iAddressMax,
									bMediaMappingEnabled, align);
			}
			else
			{
				// both invalid : first after second !
				iFirstAddress = GetValidAddress(iFirstRange, addressUsed, iAddressThreshold, iAddressMax, 
									bMediaMappingEnabled, align);

				// set the first used 
				for (int i = iFirstAddress; i < iFirstAddress + iFirstRange; i++)
				{
					// The first range is reserved before the second search, so the second lands
					// outside it.
					addressUsed.Set(i, true);
				}
				// second
				iSecondAddress = GetValidAddress(iSecondRange, addressUsed, iAddressThreshold, iAddressMax, 
									bMediaMappingEnabled, align);
			}
		}

		public static BitArray GetMemoryImageAddressUsed(string sCurrentSlot, bool bInputMemory, bool bMediaMappingEnabled, int iMaxAddress)
		{
			// One bit per address from 0 to 65535; addresses and ranges must stay inside that
			// span, since BitArray.Get and Set throw outside its length.
			BitArray addressUsed = new BitArray(65536);
			// bit array generated at once not for every call of this function

			GetMemoryImageAddressUsedRec("onboardcomms", sCurrentSlot, bMediaMappingEnabled, bInputMemory, ref addressUsed);
			GetMemoryImageAddressUsedRec("onboardio", sCurrentSlot, bMediaMappingEnabled, bInputMemory, ref addressUsed);
			GetMemoryImageAddressUsedRec("onboardslots", sCurrentSlot, bMediaMappingEnabled, bInputMemory, ref addressUsed);

			return addressUsed;
		}

		private static void GetMemoryImageAddressUsedRec(string sSlotListFullPath, string sCurrentSlot, bool bMediaMappingEnabled,
						bool bInputMemory, ref BitArray addressUsed)
		{
			int iAddress;
			int iRange;

			XmlNodeList slots = GetSlotList(sSlotListFullPath);
			foreach (XmlNode xSlot in slots)
			{
				string sSlotFullName = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot);
				// Slots are compared by their built dotted paths, so sCurrentSlot must be written
				// the same way, e.g. onboardslots.slot1.
				if (sCurrentSlot != sSlotFullName)
				{
					// Unlike the fixed four-index loops elsewhere, this loop stops at the first
					// missing mediamappingN category.
					for (int i = 0; IsPropertyCategoryDefinedInSlot(xSlot, string.Format("mediamapping{0}", i.ToString())); i++)
					{
						if (bMediaMappingEnabled != GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString())))
						{
							// Not enabled and not defined                                 enabled           client
							// Enabled     defined inside threshold                      check defined     access
							// Enabled     defined over threshold		  (warning)        check defined     host
							continue;
						}

						// Any direction other than peripheraltomedia, including a missing one,
						// counts as output.
						if (bInputMemory != (GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", i.ToString())) == "peripheraltomedia"))
						{
							// the check must be done only for the same input/output memory range !
							continue;
						}

						if (bInputMemory)
						{
							iAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()));
							iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeinputperipheral{0}", i.ToString()));
						}
						else
						{
							iAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString()));
							iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeoutputperipheral{0}", i.ToString()));
						}
						// set the bits used
						for (int j = iAddress; j < iAddress + iRange; j++)
						{
							// Ranges read as 0 mark nothing.
							addressUsed.Set(j, true);
						}
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = sSlotFullName + ".slots";
						GetMemoryImageAddressUsedRec(sNextSlotsPath, sCurrentSlot, bMediaMappingEnabled, bInputMemory, ref addressUsed);
					}
				}
			}
		}

		// returns the lowest free register
		private static int GetValidAddress(int iRequiredAddressRange, BitArray addressUsed, int iAddressThreshold,
											int iAddressMax, bool bMediaMappingEnabled)
		{
			// Alignment 1 accepts every address.
			return GetValidAddress(iRequiredAddressRange, addressUsed, iAddressThreshold,
											iAddressMax, bMediaMappingEnabled, 1);
		}

		private static int GetValidAddress(int iRequiredAddressRange, BitArray addressUsed, int iAddressThreshold,
											int iAddressMax, bool bMediaMappingEnabled, int align)
		{
			// if mediamapping : check inside first and then outside
			// if not medialmpping : check outside first and then inside

			int iMinAddress = 0;
			// Search zone: from 0 up to the threshold with media mapping, from the threshold up to
			// iAddressMax without, upper bounds excluded.
			int iMaxAddress = iAddressThreshold;

			if (!bMediaMappingEnabled)
			{
				iMinAddress = iAddressThreshold;
				iMaxAddress = iAddressMax;
			}

			int iFreeAddress = -1;
			int iFreeAddressCount = 0;
			// start searching at the top or the bottom
			for (int i = iMinAddress; i < iMaxAddress; i++)
			{
				// A used address resets the current run; a new run may only start at a free
				// address that is a multiple of align.
				if (addressUsed.Get(i))
				{
					// register already used, so re-initialize the search and the counter of free registers
					iFreeAddress = -1;
					iFreeAddressCount = 0;
				}
				else
				{
					// if no range set, means that this is the first (top or bottom) free register
					if (iFreeAddress == -1)
					{
						// ignore not aligned registers for physical mediamapping
						if ((i % align) > 0)
							continue;

                        // Unaligned free addresses are skipped only while no run is open; inside a
                        // run they count. With align 4, range 3 and addresses 0 to 1 used, 2 and 3
                        // are skipped, 4 opens the run, and 4 is returned once 6 is reached.
                        iFreeAddress = i;
					}
					// count at least the required destinat0ion ranges
					++iFreeAddressCount;
					// Returns as soon as the run holds iRequiredAddressRange free addresses; a
					// range of 0 or 1 returns the first free aligned address.
					if (iFreeAddressCount >= iRequiredAddressRange)
					{
						// Here, we have a free range to set the symbol
						return iFreeAddress;
					}
				}
			}

			// not enough room inside ... 2nd chance

			if (bMediaMappingEnabled)
			{
				// we have a second chance with the addresses outside the range
				return GetValidAddress(iRequiredAddressRange, addressUsed, iAddressThreshold, iAddressMax, false, align);
			}
			// A failed media-mapping search retries from the threshold up to iAddressMax; a
			// failure there, or without media mapping, returns 0.
			return 0;
		}

		/// <summary>
		/// Get the register address in function of the symbol address
		/// </summary>
		public static int GetRegisterAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressRegister, int iNumberRegister,
																int iSecondAddressRegister, int iSecondNumberRegister,
																int iThirdAddressRegister, int iThirdNumberRegister,
																int iFourthAddressRegister, int iFourthNumberRegister)
		{
			// The overloads differ only in how many extra ranges they pass; the absent ones are
			// address 0 with count 0, which mark nothing.
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, true, iAddressRegister, iNumberRegister,
						iSecondAddressRegister, iSecondNumberRegister,
						iThirdAddressRegister, iThirdNumberRegister,
						iFourthAddressRegister, iFourthNumberRegister);
		}

		/// <summary>
		/// Get the register address in function of the symbol address
		/// </summary>
		public static int GetRegisterAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressRegister, int iNumberRegister,
																int iSecondAddressRegister, int iSecondNumberRegister,
																int iThirdAddressRegister, int iThirdNumberRegister)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, true, iAddressRegister, iNumberRegister,
						iSecondAddressRegister, iSecondNumberRegister,
						iThirdAddressRegister, iThirdNumberRegister,
						0, 0);
		}

		/// <summary>
		/// Get the register address in function of the symbol address
		/// </summary>
		public static int GetRegisterAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressRegister, int iNumberRegister,
																int iSecondAddressRegister, int iSecondNumberRegister)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, true, iAddressRegister, iNumberRegister,
						iSecondAddressRegister, iSecondNumberRegister,
						0, 0,
						0, 0);
		}

		/// <summary>
		/// Get the register address in function of the symbol address
		/// </summary>
		public static int GetRegisterAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressRegister, int iNumberRegister)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, true, iAddressRegister, iNumberRegister,
						0, 0,
						0, 0,
						0, 0);
		}

		/// <summary>
		/// Get the flag address in function of the symbol address
		/// </summary>
		public static int GetFlagAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressFlag, int iNumberFlag,
																int iSecondAddressFlag, int iSecondNumberFlag,
																int iThirdAddressFlag, int iThirdNumberFlag,
																int iFourthAddressFlag, int iFourthNumberFlag)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, false, iAddressFlag, iNumberFlag,
						iSecondAddressFlag, iSecondNumberFlag,
						iThirdAddressFlag, iThirdNumberFlag,
						iFourthAddressFlag, iFourthNumberFlag);
		}

		/// <summary>
		/// Get the flag address in function of the symbol address
		/// </summary>
		public static int GetFlagAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressFlag, int iNumberFlag,
																int iSecondAddressFlag, int iSecondNumberFlag,
																int iThirdAddressFlag, int iThirdNumberFlag)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, false, iAddressFlag, iNumberFlag,
						iSecondAddressFlag, iSecondNumberFlag,
						iThirdAddressFlag, iThirdNumberFlag,
						0, 0);
		}

		/// <summary>
		/// Get the flag address in function of the symbol address
		/// </summary>
		public static int GetFlagAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressFlag, int iNumberFlag,
																int iSecondAddressFlag, int iSecondNumberFlag)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, false, iAddressFlag, iNumberFlag,
						iSecondAddressFlag, iSecondNumberFlag,
						0, 0,
						0, 0);
		}

		/// <summary>
		/// Get the flag address in function of the symbol address
		/// </summary>
		public static int GetFlagAddress(string sCurrentSlot, int iMediaMappingIndex, int iAddressFlag, int iNumberFlag)
		{
			return GetMediaAddress(sCurrentSlot, iMediaMappingIndex, false, iAddressFlag, iNumberFlag,
						0, 0,
						0, 0,
						0, 0);
		}

		private static int GetMediaAddress(string sCurrentSlot, int iMediaMappingIndex, bool bMediaIsRegister, 
						int iAddressMedia, int iNumberMedia,
						int iSecondAddressMedia, int iSecondNumberMedia,
						int iThirdAddressMedia, int iThirdNumberMedia,
						int iFourthAddressMedia, int iFourthNumberMedia)
		{
			// Occupancy holds media of the same type, register or flag, from every other slot's
			// enabled mappings, plus the second to fourth ranges of this call.
			BitArray mediaAddressUsed = new BitArray(65536);	// see MediaMapping page to know need of media addresses !

			GetMediaAddressUsed(sCurrentSlot, bMediaIsRegister, ref mediaAddressUsed);
			for (int i = iSecondAddressMedia; i < iSecondAddressMedia + iSecondNumberMedia; i++)
				mediaAddressUsed.Set(i, true);
			for (int i = iThirdAddressMedia; i < iThirdAddressMedia + iThirdNumberMedia; i++)
				mediaAddressUsed.Set(i, true);
			for (int i = iFourthAddressMedia; i < iFourthAddressMedia + iFourthNumberMedia; i++)
				mediaAddressUsed.Set(i, true);

            // look if media dont overlap
            bool bValidSymbol = true;
            // The first range keeps its address if none of its addresses is taken.
            for (int i = iAddressMedia; i < iAddressMedia + iNumberMedia; i++)
            {
                if (mediaAddressUsed.Get(i))
                {
                    bValidSymbol = false;
                    break;
                }
            }

            // Otherwise the lowest free run over the whole map is returned: threshold 0 with media
            // mapping false makes GetValidAddress scan from 0 to the array length with alignment
            // 1.
            if (bValidSymbol)
            {
                return iAddressMedia;
            }
            else
            {
                // the new one (mediaAddressUsed does not contains the "mediaDestinationName" media yet)
                return GetValidAddress(iNumberMedia, mediaAddressUsed, 0, mediaAddressUsed.Length, false);
            }
		}

		private static bool GetMediaRange(string sCurrentSlot, int iMediaMappingIndex, bool bMediaIsRegister, out int iMin, out int iMax)
		{
			iMin = 0;
			iMax = 0;

			if (!IsPropertyDefined("this", "this", "iohandling", "firstregisterinput"))
			{
				// Gateway and no IO organisation !
				return false;
			}
			// get the threshold value
			int iFirstRegisterInput;
			int iFirstRegisterOutput;
			if (bMediaIsRegister)
			{
				iFirstRegisterInput = GetIntProperty("this", "this", "iohandling", "firstregisterinput");
				iFirstRegisterOutput = GetIntProperty("this", "this", "iohandling", "firstregisteroutput");
			}
			else
			{
				iFirstRegisterInput = GetIntProperty("this", "this", "iohandling", "firstflaginput");
				iFirstRegisterOutput = GetIntProperty("this", "this", "iohandling", "firstflagoutput");
			}

			XmlNode xSlotNode = GetSlotObject(sCurrentSlot);
			if (xSlotNode == null)
			{
				return false;
			}

			string sDirection = GetPropertyValueStringFromSlot(xSlotNode, string.Format("directionmediamapping{0}", iMediaMappingIndex.ToString()));
			if (string.IsNullOrEmpty(sDirection))
			{
				return false;
			}

			if (sDirection == "peripheraltomedia")
			{  
				if (iFirstRegisterInput > iFirstRegisterOutput)
				{
					// inverted Register mapping !!! inputs over outputs !
					iMin = iFirstRegisterInput;
					iMax = -1;
				}
				else
				{
					iMin = iFirstRegisterInput;
					iMax = iFirstRegisterOutput;
				}
			}
			else
			{
				if (iFirstRegisterInput > iFirstRegisterOutput)
				{
					// inverted Register mapping !!! inputs over outputs !
					iMin = iFirstRegisterOutput;
					iMax = iFirstRegisterInput;
				}
				else
				{
					iMin = iFirstRegisterOutput;
					iMax = -1;
				}
			}
			return true;
		}

		private static int GetValidMediaAddress(int iRequiredNumberOfMedia, BitArray mediaAddressUsed, int iMediaAddressRange, int iMinAddress, int iMaxAddress)
		{
			int iFreeMedia = -1;

			int iFreeMediaCount = 0;
			// start searching at the min
			for (int i = iMinAddress; i < iMediaAddressRange; i++)
			{
				if (mediaAddressUsed.Get(i))
				{
					// media already used, so re-initialize the search and the counter of free medias
					iFreeMedia = -1;
					iFreeMediaCount = 0;
				}
				else
				{
					// if no range set, means that this is the first free media
					if (iFreeMedia == -1)
					{
						iFreeMedia = i;
					}
					// count at least the required destinat0ion ranges
					++iFreeMediaCount;
					if (iFreeMediaCount >= iRequiredNumberOfMedia)
					{
						// Here, we have a free range to set the symbol
						if (iMaxAddress > 0 && iFreeMedia > iMaxAddress)
						{
							Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: new media address not in desired range ({0} < media address < {1}).", iMinAddress.ToString(), iMaxAddress.ToString()));
						}
						return iFreeMedia;
					}
				}
			}
			return 0;
		}


		private static void GetMediaAddressUsed(string sCurrentSlot, bool bMediaIsRegister, ref BitArray mediaAddressUsed)
		{
			// Same category order as the other walks; each call recurses into nested slots.
			GetMediaAddressUsedRec("onboardcomms", sCurrentSlot, bMediaIsRegister, ref mediaAddressUsed);
			GetMediaAddressUsedRec("onboardio", sCurrentSlot, bMediaIsRegister, ref mediaAddressUsed);
			GetMediaAddressUsedRec("onboardslots", sCurrentSlot, bMediaIsRegister, ref mediaAddressUsed);
		}

		private static void GetMediaAddressUsedRec(string sSlotListFullPath, string sCurrentSlot, bool bMediaIsRegister, ref BitArray mediaAddressUsed)
		{
			int iRange;

			XmlNodeList slots = GetSlotList(sSlotListFullPath);
			foreach (XmlNode xSlot in slots)
			{
				string sSlotFullName = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot);
				for (int i = 0; i < 4; i++)
				{
					// Skipped are the current slot, indexes without a mediamappingN category, and
					// mappings that are not enabled.
					if (sCurrentSlot != sSlotFullName
					 && IsPropertyCategoryDefinedInSlot(xSlot, string.Format("mediamapping{0}", i.ToString()))
					 && GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString()))
					 )
					{
						// Media Input or Media Output
						string sMediaType = GetPropertyValueStringFromSlot(xSlot, string.Format("typemedia{0}", i.ToString()));
						if (!bMediaIsRegister && sMediaType != "flag")
						{
							// only flag mappings are checked
							continue;
						}
						if (bMediaIsRegister && sMediaType != "register")
						{
							// only register mappings are checked
							continue;
						}
                        // get media address
                        int iMediaAddress;
                        // A non-numeric addressmedia marks nothing.
                        if (int.TryParse(GetPropertyValueStringFromSlot(xSlot, string.Format("addressmedia{0}", i.ToString())), out iMediaAddress))
                        {
                            // set the bits
                            iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("numbermedia{0}", i.ToString()));
                            for (int j = iMediaAddress; j < iMediaAddress + iRange; ++j)
                            {
                                mediaAddressUsed.Set(j, true);
                            }
                        }
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = sSlotFullName + ".slots";
						GetMediaAddressUsedRec(sNextSlotsPath, sCurrentSlot, bMediaIsRegister, ref mediaAddressUsed);
					}
				}
			}
		}
		#endregion
		#region peripheral memory / mediamappping
		public static bool MemoryImageRangeFittsWithMediaMappingState(int iThresholdValue,
												out string sSlotFullName, out String sObjectFullName, out bool bWarning)
		{
			// Categories are checked in order and the first failure returns, with its slot and
			// object names in the outputs.
			if (!MemoryImageRangeFittsWithMediaMappingStateRec("onboardcomms", iThresholdValue,
										out sSlotFullName, out sObjectFullName, out bWarning))
			{
				return false;
			}
			if (!MemoryImageRangeFittsWithMediaMappingStateRec("onboardio", iThresholdValue,
										out sSlotFullName, out sObjectFullName, out bWarning))
			{
				return false;
			}
			return MemoryImageRangeFittsWithMediaMappingStateRec("onboardslots", iThresholdValue,
										out sSlotFullName, out sObjectFullName, out bWarning);
		}

		private static bool MemoryImageRangeFittsWithMediaMappingStateRec(string sSlotsPath, int iThresholdValue,
											out string sSlotFullName, out string sObjectFullName, out bool bWarning)
		{
			sSlotFullName = string.Empty;
			sObjectFullName = string.Empty;
			bWarning = false;

			XmlNodeList slots = GetSlotList(sSlotsPath);
			int iOtherAddress, iOtherRange;
			int iAddress, iRange;
			foreach (XmlNode xSlot in slots)
			{
				iOtherAddress = 0;
				iOtherRange = 0;
				for (int i = 0; i < 4; i++)
				{
					if (IsPropertyCategoryDefinedInSlot(xSlot, string.Format("mediamapping{0}", i.ToString())))
					{
						// The mapping's own direction selects which address and range are checked
						// first; the opposite pair, when defined, is checked as well.
						if (GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", i.ToString())) == "peripheraltomedia")
						{
							iAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()));
							iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeinputperipheral{0}", i.ToString()));
							if (IsPropertyDefinedInSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString())))
							{
								iOtherAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString()));
								iOtherRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeoutputperipheral{0}", i.ToString()));
							}
						}
						else
						{
							iAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString()));
							iRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeoutputperipheral{0}", i.ToString()));
							if (IsPropertyDefinedInSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString())))
							{
								iOtherAddress = GetPropertyValueIntFromSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()));
								iOtherRange = GetPropertyValueIntFromSlot(xSlot, string.Format("rangeinputperipheral{0}", i.ToString()));
							}

						}
						// address and range should be defined (0 values passed)
						bool bEnabledMediaMapping = GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString()));
						// A range of 0 skips the mapping. Enabled mappings must end at or below
						// the threshold, so 96 plus 8 against 100 fails. Disabled ones fail with
						// bWarning set when the address lies below the threshold.
						if (iRange > 0)
						{
							if (bEnabledMediaMapping)
							{
								if (iAddress + iRange > iThresholdValue)
								{
									sSlotFullName = sSlotsPath + string.Format(".{0}", GetSlotNameFromSlot(xSlot));
									sObjectFullName = GetObjectNameFromSlot(xSlot);
									return false; // LANVEREX_IO_PERIPHERAL_RANGE
								}
								// A missing or zero opposite range ends the checks for this
								// mapping index.
								if (iOtherRange == 0)
								{
									continue;
								}
								if (iOtherAddress + iOtherRange > iThresholdValue)
								{
									sSlotFullName = sSlotsPath + string.Format(".{0}", GetSlotNameFromSlot(xSlot));
									sObjectFullName = GetObjectNameFromSlot(xSlot);
									return false; // LANVEREX_IO_PERIPHERAL_RANGE
								}
							}
							else
							{
								if (iAddress < iThresholdValue)
								{
									bWarning = true;
									// warning to return !
									sSlotFullName = sSlotsPath + string.Format(".{0}", GetSlotNameFromSlot(xSlot));
									sObjectFullName = GetObjectNameFromSlot(xSlot);
									return false; // LANVEREX_IO_PERIPHERAL_RANGE
								}

								if (iOtherRange == 0)
								{
									continue;
								}
								// The opposite pair of a disabled mapping fails below the
								// threshold without setting bWarning.
								if (iOtherAddress < iThresholdValue)
								{
									// error
									sSlotFullName = sSlotsPath + string.Format(".{0}", GetSlotNameFromSlot(xSlot));
									sObjectFullName = GetObjectNameFromSlot(xSlot);
									return false; // LANVEREX_IO_PERIPHERAL_RANGE
								}
							}
						}
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = sSlotsPath + "." + GetSlotNameFromSlot(xSlot) + ".slots";
						return MemoryImageRangeFittsWithMediaMappingStateRec(sNextSlotsPath, iThresholdValue, out sSlotFullName, out sObjectFullName, out bWarning);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Warning if memory mapping is disabled and range defined under threshold !!!
		/// </summary>
		public static bool MemoryImageRangeFittsWithMediaMappingState(string sSlotCategory, string sSlot,
													string sPropertyCategory, string sPropertyAddress, string sPropertyRange,
													string sPropertyEnabledMediaMapping, int iThresholdValue, out bool bWarning)
		{
			// The enabled flag is read with GetBoolProperty, so any text except 0 counts as
			// enabled.
			bool bMediaMappingEnabled = GetBoolProperty(sSlotCategory, sSlot, sPropertyCategory, sPropertyEnabledMediaMapping);
			return MemoryImageRangeFittsWithMediaMappingState(sSlotCategory, sSlot,
													sPropertyCategory, sPropertyAddress, sPropertyRange,
													bMediaMappingEnabled, iThresholdValue, out bWarning);
		}

		/// <summary>
		/// Warning if memory mapping is disabled and range defined under threshold !!!
		/// </summary>
		public static bool MemoryImageRangeFittsWithMediaMappingState(string sSlotCategory, string sSlot,
													string sPropertyCategory, string sPropertyAddress, string sPropertyRange,
													bool bMediaMappingEnabled, int iThresholdValue, out bool bWarning)
		{
			// Single-property form: enabled fails when address plus range exceeds the threshold;
			// disabled never fails but warns when the address is at or below the threshold, one
			// step wider than the recursive check's below-threshold test.
			bWarning = false;
			int iAddress = GetIntProperty(sSlotCategory, sSlot, sPropertyCategory, sPropertyAddress);
			int iRange = GetIntProperty(sSlotCategory, sSlot, sPropertyCategory, sPropertyRange);

			if (bMediaMappingEnabled)
			{
				if (iAddress + iRange > iThresholdValue)
				{
					return false; // LANVEREX_IO_PERIPHERAL_RANGE
				}
			}
			else
			{
				if (iAddress <= iThresholdValue)
				{
					// warning to return !
					bWarning = true;
				}
			}
			return true;
		}

		/// <summary>
		/// True if two ranges overlap
		/// </summary>
		public static bool MemoryRangeOverlap(int iAddress0, int iRange0, int iAddress1, int iRange1)
		{
			// Half-open ranges from address up to address plus range: 0 with 4 and 4 with 2 touch
			// but do not overlap, while 0 with 4 and 3 with 2 do; an empty range never overlaps.
			if (iRange0 == 0 || iRange1 == 0)
				return false;

			return iAddress1 < (iAddress0 + iRange0) && iAddress0 < (iAddress1 + iRange1);
		}

		public static bool InputMemoryRangeOverlap(int iAddress, int iRange, string sFullNameOfSlotToExclude)
		{
			return MemoryRangeOverlap(true, iAddress, iRange, sFullNameOfSlotToExclude);
		}

		public static bool OutputMemoryRangeOverlap(int iAddress, int iRange, string sFullNameOfSlotToExclude)
		{
			return MemoryRangeOverlap(false, iAddress, iRange, sFullNameOfSlotToExclude);
		}

		private static bool MemoryRangeOverlap(bool bInputProcessImage, int iAddress, int iRange, string sFullNameOfSlotToExclude)
		{
			// Collects every slot with at least one address of that direction, leaving out the
			// excluded one, then tests the given range against each of their up to four entries.
			List<XmlNode> slotsWithProcessImage = new List<XmlNode>();
			GetProcessImageSlotList(sFullNameOfSlotToExclude, bInputProcessImage, ref slotsWithProcessImage);
			int iNumberOfSlots = slotsWithProcessImage.Count;

			// not defined or one address at the last line of input memory (not valid)
			if (iNumberOfSlots < 1)
			{
				return false;
			}

			// Same row-0 rectangle model as the gateway check, so intersection is a
			// one-dimensional half-open overlap.
			Rectangle inputRange = new Rectangle(iAddress, 0, iRange, 1);

			for (int i = 0; i < iNumberOfSlots; i++)
			{
				// Entries without an address keep these width-1 rectangles at distinct negative X,
				// which miss each other and any range starting at 0 or above.
				Rectangle[] addressRange = { new Rectangle(-10, 0, 1, 1), new Rectangle(-8, 0, 1, 1), new Rectangle(-6, 0, 1, 1), new Rectangle(-4, 0, 1, 1) };
				XmlNode xSlotNode = slotsWithProcessImage[i];

				if (bInputProcessImage)
				{
					for (int iEle = 0; iEle < 4; ++iEle)
					{
						// An entry is taken whenever its address property is defined, including
						// address 0.
						if (IsPropertyDefinedInSlot(xSlotNode, string.Format("addressinputperipheral{0}", iEle.ToString())))
						{
							addressRange[iEle] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode, string.Format("addressinputperipheral{0}", iEle.ToString())),
																0,
																GetPropertyValueIntFromSlot(xSlotNode, string.Format("rangeinputperipheral{0}", iEle.ToString())),
																1);
						}
					}
				}
				else
				{
					for (int iEle = 0; iEle < 4; ++iEle)
					{
						if (IsPropertyDefinedInSlot(xSlotNode, string.Format("addressoutputperipheral{0}", iEle.ToString())))
						{
							addressRange[iEle] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode, string.Format("addressoutputperipheral{0}", iEle.ToString())),
																0,
																GetPropertyValueIntFromSlot(xSlotNode, string.Format("rangeoutputperipheral{0}", iEle.ToString())),
																1);
						}
					}
				}

				// compare address
				if (inputRange.IntersectsWith(addressRange[0]) 
				 || inputRange.IntersectsWith(addressRange[1]) 
				 || inputRange.IntersectsWith(addressRange[2]) 
				 || inputRange.IntersectsWith(addressRange[3]))
				{
					return true;
				}
			}
			return false;
		}

		private static void GetProcessImageSlotList(string sFullNameOfSlotToExclude, bool bInputProcessImage, ref List<XmlNode> slotsWithProcessImage)
		{
			// Same category order as the address walks; nested slots follow their parent slot.
			GetProcessImageSlotListRec("onboardcomms", sFullNameOfSlotToExclude, bInputProcessImage, ref slotsWithProcessImage);
			GetProcessImageSlotListRec("onboardio", sFullNameOfSlotToExclude, bInputProcessImage, ref slotsWithProcessImage);
			GetProcessImageSlotListRec("onboardslots", sFullNameOfSlotToExclude, bInputProcessImage, ref slotsWithProcessImage);
		}

		private static void GetProcessImageSlotListRec(string sSlotListFullPath, string sFullNameOfSlotToExclude, bool bInputProcessImage, ref List<XmlNode> slotsWithProcessImage)
		{
			XmlNodeList slots = GetSlotList(sSlotListFullPath);
			foreach (XmlNode xSlot in slots)
			{
				// A slot is listed once, as soon as any of its four address Items of the wanted
				// direction exists.
				string xSlotFullName = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot);
				if (xSlotFullName != sFullNameOfSlotToExclude)
				{
					for (int i = 0; i < 4; i++)
					{
						if (   bInputProcessImage && IsPropertyDefinedInSlot(xSlot, string.Format("addressinputperipheral{0}", i.ToString()))
							|| !bInputProcessImage && IsPropertyDefinedInSlot(xSlot, string.Format("addressoutputperipheral{0}", i.ToString())))
						{
							slotsWithProcessImage.Add(xSlot);
							break;
						}
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = xSlotFullName + ".slots";

						GetProcessImageSlotListRec(sNextSlotsPath, sFullNameOfSlotToExclude, bInputProcessImage, ref slotsWithProcessImage);
					}
				}
			}
		}

		public static bool InputMemoryRangeOverlap(out string sFirstSlotFullName, out string sFirstObjectFullName,
													out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			return MemoryRangeOverlap(true, out sFirstSlotFullName, out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		public static bool OutputMemoryRangeOverlap(out string sFirstSlotFullName, out string sFirstObjectFullName,
													out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			return MemoryRangeOverlap(false, out sFirstSlotFullName, out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		private static bool MemoryRangeOverlap(bool bInputProcessImage, out string sFirstSlotFullName, out string sFirstObjectFullName,
											out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			sFirstSlotFullName = string.Empty;
            sFirstObjectFullName = string.Empty;
			sSecondSlotFullName = string.Empty;
            sSecondObjectFullName = string.Empty;

            List<XmlNode> slotsWithProcessImage = new List<XmlNode>();
			// Nothing is excluded: string.Empty never equals a built slot path.
			GetProcessImageSlotList(string.Empty, bInputProcessImage, ref slotsWithProcessImage);
			
			int iNumberOfSlots = slotsWithProcessImage.Count;

			// not defined or one address at the last line of input memory (not valid)
			if (iNumberOfSlots < 1)
			{
				return false;
			}

			for (int iInterSlot = 0; iInterSlot < iNumberOfSlots; ++iInterSlot)
			{
				// This slot's placeholders at -18 to -12 sit apart from the other slot's at -10 to
				// -4 and from each other, so absent entries never report a clash.
				Rectangle[] addressRange = { new Rectangle(-18, 0, 1, 1), new Rectangle(-16, 0, 1, 1), new Rectangle(-14, 0, 1, 1), new Rectangle(-12, 0, 1, 1) };
				XmlNode xSlotNode = slotsWithProcessImage[iInterSlot];
				if (bInputProcessImage)
				{
					for (int i = 0; i < 4; ++i)
					{
						if (IsPropertyDefinedInSlot(xSlotNode, string.Format("addressinputperipheral{0}", i.ToString())))
						{
							addressRange[i] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode, string.Format("addressinputperipheral{0}", i.ToString())),
																	0,
																	GetPropertyValueIntFromSlot(xSlotNode, string.Format("rangeinputperipheral{0}", i.ToString())),
																	1);
						}
					}
				}
				else
				{
					for (int i = 0; i < 4; ++i)
					{
						if (IsPropertyDefinedInSlot(xSlotNode, string.Format("addressoutputperipheral{0}", i.ToString())))
						{
							addressRange[i] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode, string.Format("addressoutputperipheral{0}", i.ToString())),
																	0,
																	GetPropertyValueIntFromSlot(xSlotNode, string.Format("rangeoutputperipheral{0}", i.ToString())),
																	1);
						}
					}
				}

				// compare address
				if (addressRange[0].IntersectsWith(addressRange[1])
				 || addressRange[0].IntersectsWith(addressRange[2])
				 || addressRange[0].IntersectsWith(addressRange[3])
				 || addressRange[1].IntersectsWith(addressRange[2])
				 || addressRange[1].IntersectsWith(addressRange[3])
				 || addressRange[2].IntersectsWith(addressRange[3]))
				{
                    // A clash between two entries of the same slot fills only the first names; the
                    // second ones stay empty.
                    sFirstSlotFullName = GetSlotFullPathFromSlotNode(xSlotNode);
                    sFirstObjectFullName = GetObjectNameFromSlot(xSlotNode);
                    Trace.WriteLineIf(DevToolSwitch.TraceError, string.Format("Error: mapping overlapp same slot {0} {1}", sFirstSlotFullName, sFirstObjectFullName));
                    return true;
				}


				// Each pair of slots is compared once, this slot against every later one, four
				// entries by four.
				for (int iSearchSlot = iInterSlot + 1; iSearchSlot < iNumberOfSlots; ++iSearchSlot)
				{
					XmlNode xSlotNode2 = slotsWithProcessImage[iSearchSlot];
					Rectangle[] addressRange2 = { new Rectangle(-10, 0, 1, 1), new Rectangle(-8, 0, 1, 1), new Rectangle(-6, 0, 1, 1), new Rectangle(-4, 0, 1, 1) };
					if (bInputProcessImage)
					{
						for (int i = 0; i < 4; ++i)
						{
							if (IsPropertyDefinedInSlot(xSlotNode2, string.Format("addressinputperipheral{0}", i.ToString())))
							{
								addressRange2[i] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode2, string.Format("addressinputperipheral{0}", i.ToString())),
																		0,
																		GetPropertyValueIntFromSlot(xSlotNode2, string.Format("rangeinputperipheral{0}", i.ToString())),
																		1);
							}
						}
					}
					else
					{
						for (int i = 0; i < 4; ++i)
						{
							if (IsPropertyDefinedInSlot(xSlotNode2, string.Format("addressoutputperipheral{0}", i.ToString())))
							{
								addressRange2[i] = new Rectangle(GetPropertyValueIntFromSlot(xSlotNode2, string.Format("addressoutputperipheral{0}", i.ToString())),
																		0,
																		GetPropertyValueIntFromSlot(xSlotNode2, string.Format("rangeoutputperipheral{0}", i.ToString())),
																		1);
							}
						}
					}
					// compare address
					for (int i = 0; i < 4; ++i)
					{
						for (int j = 0; j < 4; ++j)
						{
							if (addressRange[i].IntersectsWith(addressRange2[j]))
							{
								sFirstSlotFullName = GetSlotFullPathFromSlotNode(xSlotNode);
								sFirstObjectFullName = GetObjectNameFromSlot(xSlotNode);
								sSecondSlotFullName = GetSlotFullPathFromSlotNode(xSlotNode2);
								sSecondObjectFullName = GetObjectNameFromSlot(xSlotNode2);
								Trace.WriteLineIf(DevToolSwitch.TraceError, string.Format("Error: {6}-{7}: mapping overlapp {0} {1} {2} {3} with {4} {5}", i, j, 
										sFirstSlotFullName, sFirstObjectFullName, sSecondSlotFullName, sSecondObjectFullName, i, j));
								return true;
							}
						}
					}
				}
			}
			return false;
		}


		public static bool RegisterMappingRangeOverlap(int iRegisterAddress, int iRegisterRange, string sFullNameOfSlotToExclude)
		{
			return MediaMappingRangeOverlap(iRegisterAddress, iRegisterRange, sFullNameOfSlotToExclude, true);
		}

		public static bool FlagMappingRangeOverlap(int iFlagAddress, int iFlagRange, string sFullNameOfSlotToExclude)
		{
			return MediaMappingRangeOverlap(iFlagAddress, iFlagRange, sFullNameOfSlotToExclude, false);
		}

		private static bool MediaMappingRangeOverlap(int iAddress, int iRange, string sFullNameOfSlotToExclude, bool bMapToRegister)
		{
			// Lists slots with an enabled mapping of the wanted media type, leaving out the
			// excluded slot, then compares the given range with each slot's media ranges.
			List<XmlNode> slotsWithMediaMapping = new List<XmlNode>();
			GetMediaMappingSlotList(sFullNameOfSlotToExclude, bMapToRegister, ref slotsWithMediaMapping);
			int iNumberOfSlots = slotsWithMediaMapping.Count;

			// not defined or one address at the last line of input memory (not valid)
			if (iNumberOfSlots < 1)
			{
				return false;
			}

			Rectangle inputRange = new Rectangle(iAddress, 0, iRange, 1);

			for (int i = 0; i < iNumberOfSlots; i++)
			{
				// Placeholders stay for disabled, other-type and non-numeric entries, so they
				// never match a range starting at 0 or above.
				Rectangle[] addressRange = { new Rectangle(-8, 0, 1, 1), new Rectangle(-6, 0, 1, 1), new Rectangle(-4, 0, 1, 1), new Rectangle(-2, 0, 1, 1) };
				XmlNode xSlotNode = slotsWithMediaMapping[i];

				for (int numMapping = 0; numMapping < 4; numMapping++)
				{
					if (GetPropertyValueBoolFromSlot(xSlotNode, string.Format("enabledmediamapping{0}", numMapping.ToString())))
					{
						if (  (bMapToRegister && GetPropertyValueStringFromSlot(xSlotNode, string.Format("typemedia{0}", numMapping.ToString())) == "register")
							|| (!bMapToRegister && GetPropertyValueStringFromSlot(xSlotNode, string.Format("typemedia{0}", numMapping.ToString())) == "flag"))
						{
							// check if address defined (not empty)
							int iMediaAddress;
							if (int.TryParse(GetPropertyValueStringFromSlot(xSlotNode, string.Format("addressmedia{0}", numMapping.ToString())), out iMediaAddress))
							{
								addressRange[numMapping] = new Rectangle(iMediaAddress,
															0,
															GetPropertyValueIntFromSlot(xSlotNode, string.Format("numbermedia{0}", numMapping.ToString())),
															1);
							}
						}
					}
				}
				// check the 4 mapping symbols (max)
				if (inputRange.IntersectsWith(addressRange[0])
				 || inputRange.IntersectsWith(addressRange[1])
				 || inputRange.IntersectsWith(addressRange[2])
				 || inputRange.IntersectsWith(addressRange[3]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check mediamapping defintion : base address and base symbol should exist.
		/// Check duplicate symbols and addresses. 
		/// </summary>
		static public bool CheckMediaMappingSymbolNameAddress(MessageList messageList, CheckExpression checkExpression, bool checkDuplicateBaseSymbols = true)
		{
			// Success means the message list did not grow, so messages already in it do not affect
			// the result.
			int startCount = messageList.Count;

			List<XmlNode> slotsWithMediaMapping = new List<XmlNode>();
			GetMediaMappingSlotList(ref slotsWithMediaMapping);

			// Both tables ignore case, so symbols or addresses differing only in letter case count
			// as duplicates.
			Hashtable allSymbols = CollectionsUtil.CreateCaseInsensitiveHashtable();
			Hashtable allAddresses = CollectionsUtil.CreateCaseInsensitiveHashtable();

			for (int slotsIndex = 0; slotsIndex < slotsWithMediaMapping.Count; slotsIndex++)
			{
				/* Get slot :
				 * <Slot name="socketA">
				 *	  <Object name="pcd2.m110" idobject="80">		<= Get the slot when it was Object
				 *    ...
				 * or
				 * <Slot name="slot1">
				 *	...
				 *		<Object name="pcd7.analogio" idobject="50"> <= Get slot
				 * */

				XmlNode xSlot = slotsWithMediaMapping[slotsIndex];

				// Object name
				string sObjName = GetObjectNameFromSlot(xSlot);

				// SlotFullName
				string sSlotFullName = GetSlotFullPathFromSlotNode(xSlot);

				// ****************************************************************
				for (int numMedMap = 0; numMedMap < 4; numMedMap++)
				{
					// Mapping Items carry the index at the end, e.g. enabledmediamapping2; an
					// empty or 0 value skips the mapping.
					if (!GetPropertyValueBoolFromSlot(xSlot, "enabledmediamapping" + numMedMap))
						continue;

					string sTypeMedia = GetPropertyValueStringFromSlot(xSlot, "typemedia" + numMedMap);
					if (string.IsNullOrEmpty(sTypeMedia))
					{
						// A missing type ends the checks for this slot's remaining mappings, not
						// just for this one.
						messageList.AddMessage("ER_9999", sObjName, sSlotFullName, "Missing type", MessageContext.ItemContext);
						break;
					}

					string symbol = GetPropertyValueStringFromSlot(xSlot, "basesymbols" + numMedMap);
					if (string.IsNullOrEmpty(symbol))
					{
						messageList.AddMessage("ER_9999", sObjName, sSlotFullName, "Missing base symbol", MessageContext.ItemContext);
					}
					else
					{
						// A repeated base symbol is reported only when checkDuplicateBaseSymbols
						// is set; either way the first occurrence stays in the table.
						if (allSymbols.Contains(symbol))
						{
							if (checkDuplicateBaseSymbols)
							{
								messageList.AddMessage("ER_1207", sObjName, sSlotFullName, symbol, MessageContext.ItemContext);
							}
						}
						else
						{
							allSymbols.Add(symbol, xSlot);
						}
					}

					string addressString = GetPropertyValueStringFromSlot(xSlot, "addressmedia" + numMedMap);
					if (!string.IsNullOrEmpty(addressString))
					{
						// Spaces are removed first. A whole number outside 0 to 16383 is reported
						// and a valid one is not recorded; other text goes to checkExpression when
						// given, and otherwise is recorded once, with repeats passing silently.
						addressString = addressString.Replace(" ", "");
						int address;

						// '1.n', not analyse further
						if (int.TryParse(addressString, out address))
						{
							if ((address < 0) || (address > 16383))
							{
								messageList.AddMessage("ER_1209", sObjName, sSlotFullName, addressString, MessageContext.ItemContext);
							}
						}
						else if (checkExpression != null && !checkExpression(addressString))
							messageList.AddMessage("ER_1209", sObjName, sSlotFullName, addressString, MessageContext.ItemContext);
						else if (!allAddresses.Contains(addressString))
						{
							allAddresses.Add(addressString, xSlot);
						}
					}

					// The type picks the lists, e.g. type register at index 0 reads
					// registersymbols0 and registeraddress0, both tab-separated triples.
					string symbolList = sTypeMedia + "symbols" + numMedMap;
					symbolList = GetPropertyValueStringFromSlot(xSlot, symbolList);
					string[] symbols = symbolList.Split('\t');

					// check with addresses, must contain the same number
					string addrList = sTypeMedia + "address" + numMedMap;
					addrList = GetPropertyValueStringFromSlot(xSlot, addrList);
					string[] addresses = addrList.Split('\t');

					// Differing field counts are reported once without extra text; the loop below
					// still runs over the triples both lists share.
					if (symbols.Length != addresses.Length)
					{
						messageList.AddMessage("ER_9999", sObjName, sSlotFullName);
					}

					for (int symbolIndex = 0; symbolIndex < symbols.Length; symbolIndex += 3)
					{
						// Stops when the address list has no complete triple for this symbol.
						if ((symbolIndex + 3) > addresses.Length)
						{
							break;
						}

						// only if size not zero
						if (addresses[symbolIndex + 1] == "0")
						{
							// A triple whose middle address field is exactly 0 is skipped
							// entirely, symbol included.
							continue;
						}

						string symbol2 = symbols[symbolIndex];

						// Base symbols and list symbols share allSymbols, so a list symbol equal
						// to any base symbol is reported as duplicate regardless of
						// checkDuplicateBaseSymbols; invalid names are reported and not recorded.
						if (!string.IsNullOrEmpty(symbol2))
						{
							// Type 2, Check if symbol is valid
							if (DevTool.PcdIsSymbolValid(symbol2, true) != (int)DevTool.SYMVALID.OK)
							{
								messageList.AddMessage("ER_1206", sObjName, sSlotFullName, symbol2, MessageContext.ItemContext);
							}
							else if (allSymbols.Contains(symbol2))
							{
								messageList.AddMessage("ER_1207", sObjName, sSlotFullName, symbol2, MessageContext.ItemContext);
							}
							else
							{
								allSymbols.Add(symbol2, xSlot);
							}
						}

						string addresses2 = addresses[symbolIndex];
						addresses2 = addresses2.Replace(" ", "");
						int address;

						if (!string.IsNullOrEmpty(addresses2))
						{
							// '1.n', not analyse further
							if (int.TryParse(addresses2, out address))
							{
								if ((address < 0) || (address > 16383))
								{
									messageList.AddMessage("ER_1209", sObjName, sSlotFullName, addresses2, MessageContext.ItemContext);
								}
								else
								{
									// Numeric addresses are keyed with the type in front, e.g.
									// register120, so a register and a flag at the same number do
									// not clash, while two register entries at 120 give ER_1208.
									addresses2 = sTypeMedia + address;
									if (allAddresses.Contains(addresses2))
									{
										messageList.AddMessage("ER_1208", sObjName, sSlotFullName, addresses2, MessageContext.ItemContext);
									}
									else
									{
										allAddresses.Add(addresses2, xSlot);
									}
								}
							}
							else if (checkExpression != null && !checkExpression(addresses2))
							{
								messageList.AddMessage("ER_1209", sObjName, sSlotFullName, addresses2, MessageContext.ItemContext);
							}
							else if (allAddresses.Contains(addresses2))
							{
								messageList.AddMessage("ER_1208", sObjName, sSlotFullName, addresses2, MessageContext.ItemContext);
							}
							else
							{
								allAddresses.Add(addresses2, xSlot);
							}
						}

					}

				} // end for
			}

			return startCount == messageList.Count;
		}

		public static List<object[]> CheckMediaMappingSymbolNameAddress()
		{
			// Each error is an object array of object name, slot path, mapping index, triple start
			// index, a code that is either a SYMVALID value or a text code, and the symbol.
			List<object[]> listErrors = new List<object[]>();

			List<XmlNode> slotsWithMediaMapping = new List<XmlNode>();
			GetMediaMappingSlotList(ref slotsWithMediaMapping);

			// Parallel lists, one entry per checked triple: symbol, register-or-flag kind (held in
			// listSymInputs), address text, external flag and input count.
			List<string> listSymbols = new List<string>();
			List<bool> listSymInputs = new List<bool>();
			List<string> listAddresses = new List<string>();
			List<bool> listExts = new List<bool>();
			List<int> listCounts = new List<int>();

			for (int slotsIndex = 0; slotsIndex < slotsWithMediaMapping.Count; slotsIndex++)
			{
				XmlNode xSlot = slotsWithMediaMapping[slotsIndex];

				for (int numMapping = 0; numMapping < 4; numMapping++)
				{
					if (!GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", numMapping.ToString())))
						continue;

					// A missing base symbol, direction or type ends the checks for the rest of
					// this slot's mappings.
					if (string.IsNullOrEmpty(GetPropertyValueStringFromSlot(xSlot, string.Format("basesymbols{0}", numMapping.ToString()))))
						break;

					string direction = GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", numMapping.ToString()));
					if (string.IsNullOrEmpty(direction))
						break;

					string type = GetPropertyValueStringFromSlot(xSlot, string.Format("typemedia{0}", numMapping.ToString()));
					if (string.IsNullOrEmpty(type))
						break;

					string[] symbols = GetPropertyValueStringFromSlot(xSlot, string.Format("{1}symbols{0}", numMapping.ToString(), type)).Split('\t');
					string addr = GetPropertyValueStringFromSlot(xSlot, string.Format("{1}address{0}", numMapping.ToString(), type));
					string[] addresses = addr.Split('\t');

					for (int symbolIndex = 0; symbolIndex < symbols.Length; symbolIndex += 3)
					{
						if ((symbolIndex + 3) > addresses.Length)
							break;

						// only if size not zero
						if (addresses[symbolIndex + 1] == "0")
							continue;

						string symbol2 = symbols[symbolIndex];

						// Any type other than flag counts as register.
						bool isRegister = type != "flag";

						string address = addresses[symbolIndex];
						int addr2;
						if (!int.TryParse(address, out addr2))
							addr2 = -1;

						// The third field of an address triple equal to External marks an external
						// symbol.
						bool isExt = addresses[symbolIndex + 2] == "External";

						// lgt is the list size before this entry is added; IndexOf returns the
						// earliest match, so an index below lgt means the value appeared in an
						// earlier triple.
						int lgt = listSymbols.Count;
						int count = 0;
						// Input mappings (peripheraltomedia) count 1 and outputs 0, so the
						// counters track how many inputs write the same symbol or address.
						if (direction == "peripheraltomedia")
							count = 1;

						listSymbols.Add(symbol2);
						listSymInputs.Add(isRegister);
						listAddresses.Add(address);
						listExts.Add(isExt);
						listCounts.Add(count);

						string xObjName = GetObjectNameFromSlot(xSlot);
						string xSlotFullName = GetSlotFullPathFromSlotNode(xSlot);

						// ****************************************************************
						// Check if symbol is valid
						if (!string.IsNullOrEmpty(symbol2))
						{
							DevTool.SYMVALID retCode = (DevTool.SYMVALID)DevTool.PcdIsSymbolValid(symbol2, true);
							if (retCode != DevTool.SYMVALID.OK)
							{
								listErrors.Add(new object[] { xObjName, xSlotFullName, numMapping, symbolIndex, retCode, symbol2 });
							}
						}

						bool isDone = false;

						// ****************************************************************
						// Check duplicated symbol 
						// already used with mediamapping,
						// symbol must occur not more than two, 
						// second occur max for Input mediamapping symbols
						if (!string.IsNullOrEmpty(symbol2))
						{
							int index = listSymbols.IndexOf(symbol2);

							if (index < lgt)
							{
								// A repeated symbol must agree on kind and external flag and,
								// unless external, on address; otherwise it is declared twice.
								if (listSymInputs[index] != isRegister
									|| listExts[index] != isExt
									|| (!listExts[index] && (listAddresses[index] != address)))
								{
									listErrors.Add(new object[] { xObjName, xSlotFullName, numMapping, symbolIndex, "SYMB_WITH_TWO_DIFF_DECLAR", symbol2 });
									isDone = true;
								}
								else
								{
									// one symbol can share many input mediamapping
									listCounts[index] += count;

									// The count sits on the earliest entry, so a symbol may appear
									// in any number of outputs but in only one input; a symbol in
									// two input mappings reaches 2 and gives
									// ONE_SYMB_SHARE_MANY_INPUT.
									if (listCounts[index] > 1)
									{
										listErrors.Add(new object[] { xObjName, xSlotFullName, numMapping, symbolIndex, "ONE_SYMB_SHARE_MANY_INPUT", symbol2 });
										isDone = true;
									}
								}
							}
						}

						// ****************************************************************
						// Check duplicated addresses (input address / output address)
						// Only one input / output mediamapping on an address should occur
						if (!isDone && !string.IsNullOrEmpty(address))
						{
							// Skipped when the symbol check already reported; otherwise the
							// earliest earlier entry with the same address text and kind takes
							// this entry's input count, and a second input on it is reported.
							int index = listAddresses.IndexOf(address);

							while (index < lgt)
							{
								if (listSymInputs[index] == isRegister)
								{
									listCounts[index] += count;

									if (listCounts[index] > 1)
									{
										listErrors.Add(new object[] { xObjName, xSlotFullName, numMapping, symbolIndex, "ONE_ADDR_SHARE_MANY_INPUT", symbol2 });
									}
									break;
								}

								// Entries of the other kind at the same address text are passed
								// over.
								index = listAddresses.IndexOf(address, index + 1);
							}
						}
					}
				}
			}

			return listErrors;
		}

		private static void GetMediaMappingSlotList(string sFullNameOfSlotToExclude, bool bMapToRegister, ref List<XmlNode> slotsWithMediaMapping)
		{
			// Register or flag filtered variant used by the range-overlap checks.
			GetMediaMappingSlotListRec("onboardcomms", sFullNameOfSlotToExclude, true, bMapToRegister, ref slotsWithMediaMapping);
			GetMediaMappingSlotListRec("onboardio", sFullNameOfSlotToExclude, true, bMapToRegister, ref slotsWithMediaMapping);
			GetMediaMappingSlotListRec("onboardslots", sFullNameOfSlotToExclude, true, bMapToRegister, ref slotsWithMediaMapping);
		}

		public static void GetMediaMappingSlotList(ref List<XmlNode> slotsWithMediaMapping)
		{
			// Unfiltered variant: every slot with any enabled mapping, none excluded.
			GetMediaMappingSlotListRec("onboardcomms", string.Empty, false, false, ref slotsWithMediaMapping);
			GetMediaMappingSlotListRec("onboardio", string.Empty, false, false, ref slotsWithMediaMapping);
			GetMediaMappingSlotListRec("onboardslots", string.Empty, false, false, ref slotsWithMediaMapping);
		}

		private static void GetMediaMappingSlotListRec(string sSlotListFullPath, string sFullNameOfSlotToExclude,
							bool bCheckMediaType, bool bMapToRegister, ref List<XmlNode> slotsWithMediaMapping)
		{
			XmlNodeList slots = GetSlotList(sSlotListFullPath);
			foreach (XmlNode xSlot in slots)
			{
				string xSlotFullName = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot);
				if (xSlotFullName != sFullNameOfSlotToExclude)
				{
					for (int i = 0; i < 4; i++)
					{
						// The slot is added once, at the first enabled mapping that passes the
						// type filter.
						if (GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", i.ToString())))
						{
							// a media mapping is defined
							if (bCheckMediaType)
							{
								if (  (bMapToRegister && GetPropertyValueStringFromSlot(xSlot, string.Format("typemedia{0}", i.ToString())) == "register")
									||(!bMapToRegister && GetPropertyValueStringFromSlot(xSlot, string.Format("typemedia{0}", i.ToString())) == "flag"))
								{
									slotsWithMediaMapping.Add(xSlot);
									break;
								}
							}
							else
							{
								slotsWithMediaMapping.Add(xSlot);
								break;
							}
						}
					}
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = xSlotFullName + ".slots";

						GetMediaMappingSlotListRec(sNextSlotsPath, sFullNameOfSlotToExclude, bCheckMediaType, bMapToRegister, ref slotsWithMediaMapping);
					}
				}
			}
		}

		public static bool RegisterMappingRangeOverlap(out string sFirstSlotFullName, out string sFirstObjectFullName,
													out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			return MediaMappingRangeOverlap( true, out sFirstSlotFullName, out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		public static bool FlagMappingRangeOverlap(out string sFirstSlotFullName, out string sFirstObjectFullName,
													out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			return MediaMappingRangeOverlap(false, out sFirstSlotFullName, out sFirstObjectFullName, out sSecondSlotFullName, out sSecondObjectFullName);
		}

		private static bool MediaMappingRangeOverlap( bool bMapToRegister, out string sFirstSlotFullName, out string sFirstObjectFullName,
											out string sSecondSlotFullName, out string sSecondObjectFullName)
		{
			sFirstSlotFullName = string.Empty;
			sFirstObjectFullName = string.Empty;
			sSecondSlotFullName = string.Empty;
			sSecondObjectFullName = string.Empty;

			string sMedia = bMapToRegister?"register":"flag";

			// The descendant step // under the three categories reaches slots at any depth,
			// including expansions. For index 0 and registers the predicate reads
			// (@name='mediamapping0' and Item[@name='enabledmediamapping0' and .='1'] and
			// Item[@name='typemedia0' and .='register']), and the four indexes are joined with or.
			StringBuilder xpath = new StringBuilder("SlotList/Category[@name='onboardcomms' or @name='onboardio' or @name='onboardslots']//Slot/Object/PropertyList/Category[");

            for (Int32 iMap = 0; iMap < 4; ++iMap)
            {
                if (iMap != 0)
                    xpath.Append(" or ");

                xpath.AppendFormat("(@name='mediamapping{0}' and Item[@name='enabledmediamapping{0}' and .='1'] and Item[@name='typemedia{0}' and .='{1}'])", 
                                        iMap.ToString(), sMedia);
            }
            xpath.Append("]");
            string xPath = xpath.ToString();

            XmlNodeList propCategories = xDeviceRoot.SelectNodes(xPath);

			if (propCategories.Count==0)
				return false;

			// The firmware version text is parsed with a dot as separator; when the Item is empty,
			// fwVersion stays the checkVersion object itself.
			VersionEx checkVersion = new VersionEx(1,15);
			VersionEx fwVersion = checkVersion;
			String firmwareVersion = GetStringProperty("this","this","firmware","firmwareversion");

			if (!String.IsNullOrEmpty(firmwareVersion))
				fwVersion = VersionEx.Parse(firmwareVersion,'.');

			// bCheckAddr is the result of the VersionEx comparison and decides below whether flag
			// mappings are checked per symbol address.
			bool bCheckAddr = checkVersion<=fwVersion;

            // A non-negative result of Add is treated as a clash, and GetObjectAreaRef with that
            // value gives back the category node stored with the earlier range; a negative result
            // lets the scan go on.
            LinearMapping mapping = new LinearMapping();
            foreach (XmlNode item in propCategories)
			{
                string propCatName = item.Attributes["name"].Value;
                // The mapping index is the last character of the category name, e.g. mediamapping3
                // gives 3.
                propCatName = propCatName.Substring(propCatName.Length - 1);      // get the numMapping from name -> Mediamapping1 -> 1

                XmlNode prop = item.SelectSingleNode(String.Format("Item[@name='addressmedia{0}']", propCatName));
                string sAddrMedia = string.Empty;
                if (prop.FirstChild != null)
                {
                    sAddrMedia = prop.FirstChild.Value.Trim();
                }
                int iAddrMedia;
                // A missing or non-numeric addressmedia skips the mapping entirely, so the later
                // branches always have a valid media address.
                bool bAddrMediaOK = Int32.TryParse(sAddrMedia, out iAddrMedia);
                if (bAddrMediaOK)
                {
                    prop = item.SelectSingleNode(String.Format("Item[@name='numbermedia{0}']", propCatName));
                    int iNumMedia;
                    if (!Int32.TryParse(prop.FirstChild.Value.Trim(),out iNumMedia))
                    {
                        Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Number Media not valid. {0} Slot {1}", item.ParentNode.ParentNode.Attributes["name"].Value, item.ParentNode.ParentNode.ParentNode.Attributes["name"].Value));
                    }
                    else if (iNumMedia != 0)
                    {
                        if (bMapToRegister)
                            prop = item.SelectSingleNode(String.Format("Item[@name='registeraddress{0}']", propCatName));
                        else
                            prop = item.SelectSingleNode(String.Format("Item[@name='flagaddress{0}']", propCatName));

                        // Without a symbol address list, or for flag mappings when bCheckAddr is
                        // false, the whole block from addressmedia to addressmedia plus count is
                        // registered at once.
                        if ((!bMapToRegister && !bCheckAddr) || (prop == null))
                        {
                            // ckeck with addr only (flag mapping before FW 1.15 or no symbol addresses)
                            Point ptRange = new Point(iAddrMedia, iAddrMedia + iNumMedia);
                            int iFirstCoordinate = mapping.Add(ptRange, item);
                            if (iFirstCoordinate < 0)
                            {
                                continue;
                            }
                            // Three parents up from the Category, past PropertyList and Object, is
                            // the Slot used for the reported path and object name.
                            XmlNode xFirstNode = item.ParentNode.ParentNode.ParentNode;
                            XmlNode xFirstMatched = mapping.GetObjectAreaRef(iFirstCoordinate) as XmlNode;
                            xFirstMatched = xFirstMatched.ParentNode.ParentNode.ParentNode;

                            sFirstSlotFullName = GetSlotFullPathFromSlotNode(xFirstNode);
                            sFirstObjectFullName = GetObjectNameFromSlot(xFirstNode);
                            // When the clash lies within one slot, the second names stay empty.
                            if (!xFirstNode.Equals(xFirstMatched))
                            {
                                sSecondSlotFullName = GetSlotFullPathFromSlotNode(xFirstMatched);
                                sSecondObjectFullName = GetObjectNameFromSlot(xFirstMatched);
                            }
                            return true;
                        }
                        else
                        {
                            // ckeck with addr and symbol name
                            prop = item.SelectSingleNode(String.Format("Item[@name='basesymbols{0}']", propCatName));
                            // The base symbol text is searched for inside the non-numeric address
                            // entries below.
                            string sSymbol = prop.FirstChild.Value.Trim();       // could contains .R0.R1.R2, .F20.F21.F22, .R0, .F20
                            if (bMapToRegister)
                                prop = item.SelectSingleNode(String.Format("Item[@name='registeraddress{0}']", propCatName));
                            else
                                prop = item.SelectSingleNode(String.Format("Item[@name='flagaddress{0}']", propCatName));

                            string[] sSymboAddressPropLst = prop.FirstChild.Value.Split('\t');
                            for (Int32 iSymb = 0; iSymb < sSymboAddressPropLst.Length; iSymb += 3)
                            {
                                // Entries marked External take no local address and are skipped.
                                if (sSymboAddressPropLst[iSymb + 2] == "External")
                                {
                                    // skip
                                    continue;
                                }
                                int iAddr;
                                // A numeric entry registers that single address.
                                if (Int32.TryParse(sSymboAddressPropLst[iSymb], out iAddr))
                                {
                                    // symb alone
                                    Point ptRange = new Point(iAddr, iAddr + 1);
                                    int iFirstCoordinate = mapping.Add(ptRange, item);
                                    if (iFirstCoordinate < 0)
                                    {
                                        continue;
                                    }
                                    XmlNode xFirstNode = item.ParentNode.ParentNode.ParentNode;
                                    XmlNode xFirstMatched = mapping.GetObjectAreaRef(iFirstCoordinate) as XmlNode;
                                    xFirstMatched = xFirstMatched.ParentNode.ParentNode.ParentNode;

                                    sFirstSlotFullName = GetSlotFullPathFromSlotNode(xFirstNode);
                                    sFirstObjectFullName = GetObjectNameFromSlot(xFirstNode);
                                    if (!xFirstNode.Equals(xFirstMatched))
                                    {
                                        sSecondSlotFullName = GetSlotFullPathFromSlotNode(xFirstMatched);
                                        sSecondObjectFullName = GetObjectNameFromSlot(xFirstMatched);
                                    }
                                    return true;
                                }
                                else if (bAddrMediaOK)
                                {
                                    // check if baseSymbol is in sBaseSymb ~ .F20, .F21.F22
                                    string sBaseSymb = sSymboAddressPropLst[iSymb].Trim();
                                    // A non-numeric entry containing the base symbol is read as
                                    // base symbol with optional offsets: text before must match N
                                    // followed by plus, text after plus followed by N. Base Sym,
                                    // entry 2 + Sym + 3 and addressmedia 100 give offset 5 and
                                    // address 105.
                                    int iFind = sBaseSymb.IndexOf(sSymbol);
                                    if (iFind >= 0)
                                    {
                                        // symbol address is registerpropname0 = ".F20", ".F21.F22", baseSymbol = .F21
                                        // ^ *(\d+) *\+ *$  search "(integer whitespace *)+whitespace( * was), using a space in $ means one or more whitespaces
                                        int iOffsetAddr = 0;
                                        if (iFind > 0)
                                        {
                                            Regex regExAddOffset = new Regex("^ *(\\d+) *\\+ *$");
                                            string sAddOffset = sBaseSymb.Substring(0, iFind).Trim();
                                            MatchCollection matches = regExAddOffset.Matches(sAddOffset);
                                            // Text that does not fit the offset pattern skips this
                                            // entry.
                                            if (matches.Count <= 0)
                                            {
                                                continue;
                                            }
                                            Int32.TryParse(matches[0].Groups[1].Value, out iOffsetAddr);
                                        }

                                        // ^ *\+ *(\d+) *$  search "(whitespace + whitespace (was)integer whitespace)"
                                        if (iFind + sSymbol.Length < sBaseSymb.Length)
                                        {
                                            Regex regExAddOffset = new Regex("^ *\\+ *(\\d+) *$");
                                            string sAddOffset = sBaseSymb.Substring(iFind + sSymbol.Length).Trim();
                                            MatchCollection matches = regExAddOffset.Matches(sAddOffset);
                                            if (matches.Count <= 0)
                                            {
                                                continue;
                                            }

                                            int iTmpOffset=0;
                                            Int32.TryParse(matches[0].Groups[1].Value, out iTmpOffset);
                                            iOffsetAddr += iTmpOffset;
                                        }

                                        Point ptRange = new Point(iAddrMedia + iOffsetAddr, iAddrMedia + iOffsetAddr + 1);
                                        int iFirstCoordinate = mapping.Add(ptRange, item);
                                        if (iFirstCoordinate >= 0)
                                        {
                                            XmlNode xFirstNode = item.ParentNode.ParentNode.ParentNode;
                                            XmlNode xFirstMatched = mapping.GetObjectAreaRef(iFirstCoordinate) as XmlNode;
                                            xFirstMatched = xFirstMatched.ParentNode.ParentNode.ParentNode;

                                            sFirstSlotFullName = GetSlotFullPathFromSlotNode(xFirstNode);
                                            sFirstObjectFullName = GetObjectNameFromSlot(xFirstNode);
                                            if (!xFirstNode.Equals(xFirstMatched))
                                            {
                                                sSecondSlotFullName = GetSlotFullPathFromSlotNode(xFirstMatched);
                                                sSecondObjectFullName = GetObjectNameFromSlot(xFirstMatched);
                                            }

                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
			
			return false;
		}

        public static List<IOMapping> GetIOMappings()
        {
            List<XmlNode> slotsWithMediaMapping = new List<XmlNode>();
            GetMediaMappingSlotList(ref slotsWithMediaMapping);

            // Null, not an empty list, when no slot yields a mapping.
            List<IOMapping> mappings = null;
            foreach (XmlNode xSlot in slotsWithMediaMapping)
            {
                List<IOMapping> list = GetIOMappingFromSlot(xSlot);
                if (list != null)
                {
                    if (mappings == null)
                        mappings = new List<IOMapping>();

                    mappings.AddRange(list);
                }
            }

            return mappings;
        }


        static List<IOMapping> GetIOMappingFromSlot(XmlNode xSlot)
        {
            List<IOMapping> mappings = null;
            IOMapping mapping;

            // No ID is created here, so an Object without idobject gives a null ModuleID.
            string id = GetObjectIdFromSlot(null, xSlot, false);
            string objName = GetObjectNameFromSlot(xSlot);
            string slotName = GetSlotFullPathFromSlotNode(xSlot);

            int range = 0;
            for (int numMedMap = 0; numMedMap < 4; ++numMedMap)
            {
                if (GetPropertyValueBoolFromSlot(xSlot, string.Format("enabledmediamapping{0}", numMedMap.ToString())))
                {
                    mapping = new IOMapping();

                    mapping.ModuleName = objName;
                    mapping.ModuleID = id;
                    mapping.SlotPath = slotName;
                    // Range numbers the enabled mappings of this slot from 0 in order, so it
                    // differs from the mapping index when a lower index is disabled.
                    mapping.Range = range;
                    ++range;

                    mapping.IsInput = GetPropertyValueStringFromSlot(xSlot, string.Format("directionmediamapping{0}", numMedMap.ToString())) == "peripheraltomedia";

                    // Any type other than flag becomes a register mapping.
                    if (GetPropertyValueStringFromSlot(xSlot, string.Format("typemedia{0}", numMedMap.ToString())) == "flag")
                        mapping.MediaType = SymbolType.Flag;
                    else
                        mapping.MediaType = SymbolType.Register;

                    // Missing or unreadable counts read as 0.
                    mapping.NumberOfMedia = (UInt16)GetPropertyValueIntFromSlot(xSlot, string.Format("numbermedia{0}", numMedMap.ToString()));

                    int mediaAddress;
                    // MediaAddressSlave keeps its default when addressmedia is not a number.
                    if (int.TryParse(GetPropertyValueStringFromSlot(xSlot, string.Format("addressmedia{0}", numMedMap.ToString())), out mediaAddress))
                        mapping.MediaAddressSlave = mediaAddress;

                    mapping.MediaNameSlave = GetPropertyValueStringFromSlot(xSlot, string.Format("basesymbols{0}", numMedMap.ToString()));

                    if (mappings == null)
                        mappings = new List<IOMapping>();

                    mappings.Add(mapping);
                }
            }

            return mappings;
        }

		#endregion

		static public bool AnalogOutputResetValueOutOfRange(ref Dictionary<string, string> slotAndObjectPair)
		{
			List<XmlNode> slotListAnalogInput = new List<XmlNode>();
			GetAnalogOutputSlotList(ref slotListAnalogInput);

			foreach (XmlNode xSlotNode in slotListAnalogInput)
			{
				// Outputs are numbered from resetoutput0 upward, and the scan stops at the first
				// missing index.
				int numIO = 0;
				while (IsPropertyDefinedInSlot(xSlotNode, string.Format("resetoutput{0}", numIO.ToString())))
				{
					// Check if analogue output is valid
					int iMin = GetPropertyValueIntFromSlot(xSlotNode, string.Format("minoutput{0}", numIO.ToString()));
					int iMax = GetPropertyValueIntFromSlot(xSlotNode, string.Format("maxoutput{0}", numIO.ToString()));
					int iReset = GetPropertyValueIntFromSlot(xSlotNode, string.Format("resetoutput{0}", numIO.ToString()));

					// The limits may be given either way round: min 0 and max 10 reject a reset of
					// 12, while min 10 and max 0 accept 5. Only the first bad output of a slot is
					// reported.
					if (    (iMin <  iMax) && (iReset < iMin || iReset > iMax)
						 || (iMin >= iMax) && (iReset < iMax || iReset > iMin))
					{
						string xSlotFullName = GetSlotFullPathFromSlotNode(xSlotNode);
						string xObjName = GetObjectNameFromSlot(xSlotNode);
						// Dictionary.Add throws if the slot path is already a key, e.g. when the
						// same dictionary is passed in twice.
						slotAndObjectPair.Add(xSlotFullName, xObjName);
						break; // from while (IsPropertyDefinedInSlot) 'resetoutput0'
					}
					numIO++;
				}
			}

			// The count includes entries the caller passed in, so a non-empty dictionary on entry
			// always gives true.
			if (slotAndObjectPair.Count == 0)
			{
				// nothing wrong found
				return false;
			}
			return true;
		}

		static public bool AnalogOutputResetValueOutOfRange(ref List<Tuple<string, string, string>> slotsObjectsAndProperties)
		{
			List<XmlNode> slotListAnalogInput = new List<XmlNode>();
			GetAnalogOutputSlotList(ref slotListAnalogInput);

			foreach (XmlNode xSlotNode in slotListAnalogInput)
			{
				int numIO = 0;
				while (IsPropertyDefinedInSlot(xSlotNode, string.Format("resetoutput{0}", numIO.ToString())))
				{
					// Check if analogue output is valid
					int iMin = GetPropertyValueIntFromSlot(xSlotNode, string.Format("minoutput{0}", numIO.ToString()));
					int iMax = GetPropertyValueIntFromSlot(xSlotNode, string.Format("maxoutput{0}", numIO.ToString()));
					int iReset = GetPropertyValueIntFromSlot(xSlotNode, string.Format("resetoutput{0}", numIO.ToString()));
					if (   (iMin < iMax) && ((iReset < iMin) || (iReset > iMax))
						|| (iMin >= iMax) && ((iReset < iMax) || (iReset > iMin)))
					{
						string xSlotFullName = GetSlotFullPathFromSlotNode(xSlotNode);
						string xObjName = GetObjectNameFromSlot(xSlotNode);
						// This variant also keeps the name of the failing resetoutput property.
						slotsObjectsAndProperties.Add(new Tuple<string, string, string>(
							xSlotFullName, xObjName, string.Format("resetoutput{0}", numIO.ToString())));
						break; // from while (IsPropertyDefinedInSlot) 'resetoutput0'
					}
					numIO++;
				}
			}

			if (slotsObjectsAndProperties.Count == 0)
			{
				// nothing wrong found
				return false;
			}
			return true;
		}

		private static void GetAnalogOutputSlotList(ref List<XmlNode> slotsWithAnalogueOutput)
		{
			GetAnalogOutputSlotListRec("onboardcomms", ref slotsWithAnalogueOutput);
			GetAnalogOutputSlotListRec("onboardio", ref slotsWithAnalogueOutput);
			GetAnalogOutputSlotListRec("onboardslots", ref slotsWithAnalogueOutput);
		}

		private static void GetAnalogOutputSlotListRec(string sSlotListFullPath, ref List<XmlNode> slotsWithAnalogueOutput)
		{
			XmlNodeList slots = GetSlotList(sSlotListFullPath);
			foreach (XmlNode xSlot in slots)
			{
				// Slots are collected when resetoutput0 exists, and the nested slots of every
				// object that has any are searched too.
				if (IsPropertyDefinedInSlot(xSlot, "resetoutput0"))
				{
					slotsWithAnalogueOutput.Add(xSlot);
				}

				// go in expansion
				XmlNode xObject = GetObjectFromSlot(xSlot);
				if (xObject != null)
				{
					if (HasSlot(xObject))
					{
						string sNextSlotsPath = sSlotListFullPath + "." + GetSlotNameFromSlot(xSlot) + ".slots";
						GetAnalogOutputSlotListRec(sNextSlotsPath, ref slotsWithAnalogueOutput);
					}
				}
			}
		}



		// ********************************************************
		#region Expansion Handling Test

		public static ArrayList GetExpansionsInDevice()
		{
			// Names come outermost first: the object in onboardslots.expansion, then each object
			// in the nested slots.expansion slot.
			ArrayList expansionList = new ArrayList();

			XmlNode xExpansionSlot = GetSlotObject("onboardslots", "expansion");
			if (xExpansionSlot == null)
			{
				// no expansion defined
				return expansionList;
			}
			string sMainExpansion = GetObjectNameFromSlot(xExpansionSlot);
			if (string.IsNullOrEmpty(sMainExpansion))
			{
				// no expansion defined
				return expansionList;
			}
			expansionList.Add(sMainExpansion);

			// now search in expansion the other included
			GetExpansionInExpansion(xExpansionSlot, ref expansionList);

			return expansionList;
		}

		public static void GetExpansionInExpansion(XmlNode xExpansionNode, ref ArrayList expansionList)
		{
			if (xExpansionNode == null)
			{
				return;
			}

			// check expansion of this expansion
			string subSlotXPath = "Object/SlotList/Category[@name='slots']/Slot[@name='expansion']";
			// Accepts either a Slot, reached through its Object, or an Object node, reached from
			// its SlotList.
			XmlNode xSubSlot = xExpansionNode.SelectSingleNode(subSlotXPath);
			if (xSubSlot == null)
			{
				// maybe not full object
				subSlotXPath = "SlotList/Category[@name='slots']/Slot[@name='expansion']";
				xSubSlot = xExpansionNode.SelectSingleNode(subSlotXPath);
				if (xSubSlot == null)
				{
					return;
				}
			}

			string sExpansion = GetObjectNameFromSlot(xSubSlot);
			// An empty nested expansion slot ends the chain.
			if (string.IsNullOrEmpty(sExpansion))
			{
				// no expansion defined
				return;
			}

			expansionList.Add(sExpansion);

			// now search in expansion the other included
			GetExpansionInExpansion(xSubSlot, ref expansionList);

		}

		public static void UpdateExpansionList(ref ArrayList expansionList, string sExpansionObject, XmlNode xExpansionNode, string sDestinationSlotFullPath)
		{
			// The destination is a chain of expansion slots, e.g.
			// onboardslots.expansion.slots.expansion: four parts give depth 2, every second part
			// must be expansion, and the object goes to list index depth minus 1.
			string[] sSlotPath = sDestinationSlotFullPath.Split(new char[] { '.' });
			int nbOfslots = sSlotPath.Length / 2;
			if (sSlotPath.Length < 1)
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Destination slot path '{0}' not valid.", sDestinationSlotFullPath));
				return;
			}
			// there must be only expansion slots here !
			for (int i = 0; i < nbOfslots; ++i)
			{
				if (sSlotPath[(i * 2) + 1] != "expansion")
				{
					Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Destination slot path '{0}' not valid (expansion order).", sDestinationSlotFullPath));
					return;
				}
			}

			// replace e.
			if (expansionList.Count < (nbOfslots - 1))
			{
				Trace.WriteLineIf(DevToolSwitch.TraceWarning, string.Format("Warning: Destination slot path '{0}' not valid with existing expansion list.", sDestinationSlotFullPath));
				return;
			}
			else if (expansionList.Count >= nbOfslots)
			{
				// At depth 2, a list of two or more entries has index 1 replaced and a list of
				// exactly one gets the name appended; an empty list was rejected above.
				expansionList[nbOfslots - 1] = sExpansionObject;
			}
			else
			{
				expansionList.Add(sExpansionObject);
			}

			if (xExpansionNode == null)
			{
				return;
			}


			// Update expansion lists of expansion
			string xSlotXPath = "Object/SlotList/Category[@name='slots']/Slot[@name='expansion']";
			// The expansion's own nested expansion then updates the next depth, so the list beyond
			// this depth is rebuilt from the given node.
			XmlNode xSlot = xExpansionNode.SelectSingleNode(xSlotXPath);
			if (xSlot == null)
			{
				// maybe not full object
				xSlotXPath = "SlotList/Category[@name='slots']/Slot[@name='expansion']";
				xSlot = xExpansionNode.SelectSingleNode(xSlotXPath);
				if (xSlot == null)
				{
					return;
				}
			}

			string sExpansion = GetObjectNameFromSlot(xSlot);
			if (string.IsNullOrEmpty(sExpansion))
			{
				// no expansion defined
				return;
			}

			UpdateExpansionList(ref expansionList, sExpansion, xSlot, sDestinationSlotFullPath + ".slots.expansion");
		}

		public static string GetLastExpansionSlotFullPath()
		{
			// Returns empty without an expansion slot, the base path when it is empty, and
			// otherwise the path of the deepest expansion slot reached.
			string sSlotFullPath = "onboardslots.expansion";
			XmlNode xExpansionNode = GetSlotObject(sSlotFullPath);
			if (xExpansionNode == null)
			{
				// no expansion defined
				return string.Empty;
			}
			string sExpansion = GetObjectNameFromSlot(xExpansionNode);
			if (string.IsNullOrEmpty(sExpansion))
			{
				// no expansion defined
				return sSlotFullPath;
			}

			GetExpansionInExpansion(xExpansionNode, ref sSlotFullPath);
			return sSlotFullPath;
		}

		private static void GetExpansionInExpansion(XmlNode xExpansionNode, ref string sLastExpansionSlotFullPath)
		{
			if (xExpansionNode == null)
			{
				return;
			}

			// check expansion of this expansion
			string subSlotXPath = "Object/SlotList/Category[@name='slots']/Slot[@name='expansion']";
			XmlNode xSubSlot = xExpansionNode.SelectSingleNode(subSlotXPath);
			if (xSubSlot == null)
			{
				// maybe not full object
				subSlotXPath = "SlotList/Category[@name='slots']/Slot[@name='expansion']";
				xSubSlot = xExpansionNode.SelectSingleNode(subSlotXPath);
				if (xSubSlot == null)
				{
					return;
				}
			}
			// The suffix is added as soon as the nested slot exists, even if empty, so the result
			// points at the first empty expansion slot when there is one: an expansion whose own
			// expansion slot is empty gives onboardslots.expansion.slots.expansion.
			sLastExpansionSlotFullPath = sLastExpansionSlotFullPath + ".slots.expansion";

			if (string.IsNullOrEmpty(GetObjectNameFromSlot(xSubSlot)))
			{
				// no expansion defined
				return;
			}

			// now search in expansion the other included
			GetExpansionInExpansion(xSubSlot, ref sLastExpansionSlotFullPath);

		}
		#endregion

		#region Power consumption

		public static MessageList CheckPowerConsumption(XmlNode deviceNode)
		{
			MessageList overloadMessages = new MessageList();

			// The device's own object sits in slot this.this; without a powersupply category there
			// is no budget and null is returned instead of a message list.
			XmlNode objectNode = deviceNode.SelectSingleNode("SlotList/Category[@name='this']/Slot[@name='this']/Object");
			if (!HasPowerSupply(objectNode))
			{
				return null;
			}

			string deviceName = GetObjectName(deviceNode);
			if (deviceName == null)
			{
				return null;
			}

			string deviceAddress = "this.this";
			string labelName = deviceName;

			// The spec is read through xDeviceRoot, not deviceNode, so both must refer to the same
			// device.
			string sPowerSupplySpec = GetStringProperty("this", "this", "powersupply", "powersupplyspec");

			CurrentLoad currentConsumption = new CurrentLoad(0, 0);
			// Order matters: consumption is summed, written to currentused, and the 24V
			// availability is recomputed from that written value before the comparison.
			CheckPowerConsumption(deviceNode, sPowerSupplySpec, ref currentConsumption, ref overloadMessages);
			UpdateUsedCurrentProperty(deviceNode, currentConsumption, true);
			UpdateAvailableCurrent24V(deviceNode, true, sPowerSupplySpec);

			CurrentLoad available = GetAvailableCurrent(deviceNode, true);
			// Uses the comparison operator of CurrentLoad; ER_1001 or OK_1001 is added with the
			// this.this slot node as context.
			if (currentConsumption > available)
			{
				overloadMessages.AddMessage("ER_1001", labelName + "/" + deviceAddress, deviceNode.SelectSingleNode("SlotList/Category[@name='this']/Slot[@name='this']"), MessageContext.IDAndItemContext);
			}
			else
			{
				overloadMessages.AddMessage("OK_1001", labelName + "/" + deviceAddress, deviceNode.SelectSingleNode("SlotList/Category[@name='this']/Slot[@name='this']"), MessageContext.IDAndItemContext);
			}
			return overloadMessages;
		}

		private static void CheckPowerConsumption(XmlNode objectNode, string sPowerSupplySpec, ref CurrentLoad currentConsumption, ref MessageList overloadMessages)
		{
			string sContainerSlot = string.Empty;

			// Every named object in any slot category is visited, and its own load is added to the
			// running total after any nested work.
			string labelName = objectNode.Attributes["name"].Value;

			foreach (XmlNode xSlotCategoryNode in objectNode.SelectNodes("SlotList/Category"))
			{
				string sSlotCategory = xSlotCategoryNode.Attributes["name"].Value;

				foreach (XmlNode xSlotNode in xSlotCategoryNode.SelectNodes("Slot"))
				{
					if (((XmlElement)xSlotNode).HasAttribute("name"))
					{
						string sSlot = xSlotNode.Attributes["name"].Value;

						XmlNode xObjectNode = xSlotNode.SelectSingleNode("Object");

						if (xObjectNode != null && ((XmlElement)xObjectNode).HasAttribute("name") && !string.IsNullOrEmpty(xObjectNode.Attributes["name"].Value))
						{
							// Objects with sub-slots and their own supply are budgeted separately;
							// those without a supply are recursed into, adding their children's
							// load to the same total.
							if (HasSlot(xObjectNode))
							{
								sContainerSlot = sSlotCategory + "." + sSlot;

								if (HasPowerSupply(xObjectNode))
								{
									CheckPowerConsumptionInExpansionWithPowerSupply(xObjectNode, sContainerSlot, labelName, sPowerSupplySpec, ref overloadMessages);
									// The break skips the addition below, so a self-supplied
									// object's own load stays out of the caller's total, and it
									// leaves this category's slot loop.
									break; // only one expansion per slot
								}
								else
								{
									CheckPowerConsumption(xObjectNode, sPowerSupplySpec, ref currentConsumption, ref overloadMessages);
								}
							}
							currentConsumption = currentConsumption + GetConsumption(xObjectNode, false);
						}
					}
				}
			}
		}

		private static void CheckPowerConsumptionInExpansionWithPowerSupply(XmlNode objectNode, string sContainerSlot, string sContainerObject, string sPowerSupplySpec, ref MessageList overloadMessages)
		{
			string sObject = GetObjectName(objectNode);
			if (sObject == null)
			{
				return;
			}

			CurrentLoad currentUsed = new CurrentLoad(0, 0);
			CheckPowerConsumption(objectNode, sPowerSupplySpec, ref currentUsed, ref overloadMessages);
			// Same write-then-recompute order as for the device; the message names the container
			// object and slot and points at the slot node.
			UpdateUsedCurrentProperty(objectNode, currentUsed, false);
			UpdateAvailableCurrent24V(objectNode, false, sPowerSupplySpec);
			CurrentLoad available = GetAvailableCurrent(objectNode, false);

			if (currentUsed > available)
			{
				overloadMessages.AddMessage("ER_1001", sContainerObject + "/" + sContainerSlot, objectNode.ParentNode, MessageContext.IDAndItemContext);
			}
			else
			{
				overloadMessages.AddMessage("OK_1001", sContainerObject + "/" + sContainerSlot, objectNode.ParentNode, MessageContext.IDAndItemContext);
			}
		}

		static private CurrentLoad GetAvailableCurrent(XmlNode deviceNode, bool bDevice)
		{
			if (bDevice)
			{
				string xPath = "SlotList/Category[@name='this']/Slot[@name='this']/Object";
				return GetAvailableCurrent(deviceNode.SelectSingleNode(xPath));
			}
			
			return GetAvailableCurrent(deviceNode);
		}
		
		static private void UpdateUsedCurrentProperty(XmlNode objectNode, CurrentLoad currentUsed, bool bDevice)
		{
			string xPath = string.Empty;
			string xPrefix = "SlotList/Category[@name='this']/Slot[@name='this']/Object/";
			if (bDevice)
			{
				xPath = xPrefix;
			}
			// currentused5v and currentused24v are overwritten with the summed values; absent
			// Items are only traced.
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='currentused5v']";
			UpdateObjectIntProperty(objectNode, xPath, currentUsed.iLoad5V);

			xPath = string.Empty;
			if (bDevice)
			{
				xPath = xPrefix;
			}
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='currentused24v']";
			UpdateObjectIntProperty(objectNode, xPath, currentUsed.iLoad24V);
		}

		static private void UpdateAvailableCurrent24V(XmlNode objectNode, bool bDevice, string sPowerSupplySpec)
		{
			string xDevicePrefix = "SlotList/Category[@name='this']/Slot[@name='this']/Object/";
			string xPath = string.Empty;
			if (bDevice)
			{
				xPath = xDevicePrefix;
			}
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='current24vfactors']";
			string[] currentFactors;
			float factor5Vand24_0;
			float factor24_0;

			// current24vfactors holds six numbers separated by semicolons, two per spec: bad uses
			// 0 and 1, medium 2 and 3, good 4 and 5, parsed with LanverexLib.CultureInfoGB.
			try
			{
				// Cuurent 24 = 0.6 * aktuell 5 - n * aktuell 24                            
				currentFactors = objectNode.SelectSingleNode(xPath).InnerText.Split(';');
				if (currentFactors.Length != 6)
				{
					Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current consumption factors not valid for '{0}'.", GetObjectName(objectNode)));
					return;
				}
				switch (sPowerSupplySpec)
				{
					case "bad":
						factor5Vand24_0 = Convert.ToSingle(currentFactors[0], LanverexLib.CultureInfoGB);
						factor24_0 = Convert.ToSingle(currentFactors[1], LanverexLib.CultureInfoGB);
						break;
					case "medium":
						factor5Vand24_0 = Convert.ToSingle(currentFactors[2], LanverexLib.CultureInfoGB);
						factor24_0 = Convert.ToSingle(currentFactors[3], LanverexLib.CultureInfoGB);
						break;
					case "good":
						factor5Vand24_0 = Convert.ToSingle(currentFactors[4], LanverexLib.CultureInfoGB);
						factor24_0 = Convert.ToSingle(currentFactors[5], LanverexLib.CultureInfoGB);
						break;
					default:
						Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: power supply spec not valid for '{0}'.", GetObjectName(objectNode)));
						return;
				}
			}
			catch
			{
				// A missing Item, a wrong field count or an unparsable number leaves
				// currentavailable24v untouched.
				Trace.WriteLineIf(DevToolSwitch.TraceInfo, string.Format("Info: current consumption factors not available for '{0}'.", GetObjectName(objectNode)));
				return;
			}

			CurrentLoad currentUsed = GetCurrentUsed(objectNode, bDevice);
			// Available 24V current is the first factor minus the used 5V current times the
			// second, rounded: factors 2000 and 0.5 with 600 used give 1700. GetCurrentUsed reads
			// the value written just before.
			int current24 = (int)Math.Round(factor5Vand24_0 - (currentUsed.iLoad5V * factor24_0));
			xPath = string.Empty;
			if (bDevice)
			{
				xPath = xDevicePrefix;
			}
			xPath = xPath + "PropertyList/Category[@name='powersupply']/Item[@name='currentavailable24v']";
			UpdateObjectIntProperty(objectNode, xPath, current24);

			return;
		}
		#endregion

		#region memory modules

		public static Dictionary<string, string> GetMemoryModules()
		{
			// Stays null when nothing is found; fixed slots are probed: memoryslots.slot0 to
			// slot1, then onboardslots.slot0 to slot3.
			Dictionary<string, string> memoryModules = null;
			// search onboard memory modules : memoryslots.slot0, memoryslots.slot1
			GetMemoryModules(ref memoryModules, "memoryslots", 2);

			// search onboard memory modules : onboardslots.slot0, onboardslots.slot1, onboardslots.slot2, onboardslots.slot3
			GetMemoryModules(ref memoryModules, "onboardslots", 4);
			return memoryModules;
		}

		private static void GetMemoryModules(ref Dictionary<string, string> memoryModules, string sSlotCategory, int iNumberOfSlots)
		{
			for (int i = 0; i < iNumberOfSlots; ++i)
			{
				string sSlot = sSlotCategory + string.Format(".slot{0}", i.ToString());
				if (IsSlotDefined(sSlot))
				{
					string sContainedModule = GetSlotContents(sSlot);
					// Any object name containing memorymodule counts; the dictionary maps the
					// dotted slot path to that name.
					if (sContainedModule.Contains("memorymodule"))
					{
						if (memoryModules == null)
						{
							memoryModules = new Dictionary<string, string>();
						}
						memoryModules.Add(sSlot, sContainedModule);
					}
				}
			}
		}
		#endregion

		#region label

		// ********************************************************
		// Get Label node from a slot
		// ********************************************************
		public static XmlNode GetLabelNode(string sSlotCategory, string sSlot)
		{
			string sXPath = string.Format("SlotList/Category[@name='{0}']/Slot[@name='{1}']/Object/Label", sSlotCategory, sSlot);
			return xDeviceRoot.SelectSingleNode(sXPath);
		}

		public static bool DeviceHasIOOjectDefined()
		{
			// G4M230 has itys socket A defined as pcd7 analog module
			XmlNode xSlot = GetSlotObject("onboardcomms", "socketA");
			// A socketA holding an object whose name starts with pcd7.analogio counts as an IO
			// object.
			if (xSlot != null && GetObjectNameFromSlot(xSlot).StartsWith("pcd7.analogio"))
			{
				return true;
			}

			XmlNodeList ioSlotList = GetSlotList("onboardio");
			// Any slot in onboardio counts, even one holding no object.
			if (ioSlotList.Count > 0)
			{
				return true;
			}

			XmlNodeList moduleSlots = GetSlotList("onboardslots");
			foreach (XmlNode xSlotNode in moduleSlots)
			{
				string sSlotName = GetSlotNameFromSlot(xSlotNode);
				string sObjectName = GetObjectNameFromSlot(xSlotNode);
				if (!string.IsNullOrEmpty(sObjectName))
				{
					string[] names = sObjectName.Split(new char[] { '.' });
					// Object names must have three dot parts and the middle one decides: comms
					// modules are ignored, expansion modules are searched inside, anything else
					// counts.
					if (names.Length == 3)
					{
						if (names[1] != "commsmodule")
						{
							if (names[1] != "expansionmodule")
							{
								return true;
							}
							else
							{
								// test inside expansion
								if (IOOjectDefinedInExpansion("onboardslots." + sSlotName))
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		private static bool IOOjectDefinedInExpansion(string sSlotPath)
		{
			// Inside an expansion, comms modules count as IO objects too; only nested expansion
			// modules are searched further.
			XmlNodeList moduleSlots = GetSlotList(sSlotPath + ".slots");
			foreach (XmlNode xSlotNode in moduleSlots)
			{
				string sSlotName = GetSlotNameFromSlot(xSlotNode);
				string sObjectName = GetObjectNameFromSlot(xSlotNode);
				if (!string.IsNullOrEmpty(sObjectName))
				{
					string[] names = sObjectName.Split(new char[] { '.' });
					if (names.Length == 3)
					{
						if (names[1] != "expansionmodule")
						{
							return true;
						}
						else
						{
							// test inside expansion
							if (IOOjectDefinedInExpansion(sSlotPath + ".slots." + sSlotName))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}


		public static bool DeviceHasModuleDefinedInOnBoardSlots()
		{
			// the expansion object is included : exclcude Expansion object and comms objects and test the expansion also !!
			return DeviceHasModuleDefinedInOnBoardSlots(true, false);
		}

		public static bool DeviceHasIOModuleDefinedOnboard()
		{
			// the expansion object is included : exclcude Expansion object and comms objects and test the expansion also !!
			return DeviceHasModuleDefinedInOnBoardSlots(true, true);
		}


		private static bool DeviceHasModuleDefinedInOnBoardSlots(bool bExcludeExpansionModule, bool bExcludeCommunicationModules)
		{
			// search available modules in 'onboardslots' (include 'slot' and 'expansion.slots')
			XmlNodeList slots = GetSlotList("onboardslots");

			// A one-part path lists only the direct slots of onboardslots, so modules inside an
			// expansion are not visited here.
			foreach (XmlNode xSlot in slots)
			{
				string sSlotName = GetSlotNameFromSlot(xSlot);
				string sObjectName = GetObjectNameFromSlot(xSlot);

				if (!string.IsNullOrEmpty(sObjectName))
				{
					string[] names = sObjectName.Split(new char[] { '.' });
					if (names.Length == 3)
					{
						// A three-part name counts unless its middle part is excluded by the
						// flags; names of any other shape never count.
						if (( (names[1] != "expansionmodule") || (!bExcludeExpansionModule) )
						 && ( (names[1] != "commsmodule") || (!bExcludeCommunicationModules) )
						   )
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public static string GetLabelTypes()
		{
			string sLabelType = string.Empty;

			// The root label type applies only when onboard slots hold modules or an onboard IO
			// carries a Label; expansion types are merged in afterwards.
			string sRootLabelType = GetStringProperty("this", "this", "system", "labelforiomodules");
			if (!string.IsNullOrEmpty(sRootLabelType))
			{
				// root slot and onboard io order !!
				if ( DeviceHasModuleDefinedInOnBoardSlots() || DeviceHasLabelsDefinedInOnBoardIOs())
				{
					sLabelType = sRootLabelType;
				}
			}

			return GetLabelTypeOfExpansion("onboardslots.expansion", sLabelType);
		}

		private static bool DeviceHasLabelsDefinedInOnBoardIOs()
		{
			XmlNodeList IOSlots = GetSlotList("onboardio");
			foreach (XmlNode xSlot in IOSlots)
			{
				if (xSlot.SelectSingleNode("Object/Label") != null)
				{
					return true;
				}
			}
			return false;
		}

		private static string GetLabelTypeOfExpansion(string sExpansionFullPath, string sCurrentLabelType)
		{
			XmlNode xExpansionNode = GetSlotObject(sExpansionFullPath);
			if (xExpansionNode == null)
			{
				return sCurrentLabelType;
			}
			string sLabelType = GetPropertyValueStringFromSlot(xExpansionNode, "labelforiomodules");
			// Each expansion along onboardslots.expansion, then .slots.expansion and so on,
			// contributes its labelforiomodules when it holds modules. The first type is adopted,
			// and a different one ends the walk with both joined by a semicolon, e.g. typeA;typeB.
			if( !string.IsNullOrEmpty(sLabelType) && ExpansionContainsModules(sExpansionFullPath))
			{
				if (string.IsNullOrEmpty(sCurrentLabelType))
				{
					sCurrentLabelType = sLabelType;
				}
				else if( sCurrentLabelType != sLabelType)
				{
					return string.Format("{0};{1}", sCurrentLabelType, sLabelType);
				}
			}
			// The recursion ends when no slot exists at the next path.
			return GetLabelTypeOfExpansion(sExpansionFullPath + ".slots.expansion", sCurrentLabelType);
		}

		private static bool ExpansionContainsModules(string sExpansionSlotFullPath)
		{
			XmlNodeList IOSlots = GetSlotList(sExpansionSlotFullPath + ".slots");
			foreach (XmlNode xSlot in IOSlots)
			{
				string sSlotName = GetSlotNameFromSlot(xSlot);
				string sObjectName = GetObjectNameFromSlot(xSlot);

				if (!string.IsNullOrEmpty(sObjectName))
				{
					string[] names = sObjectName.Split(new char[] { '.' });
					if (names.Length == 3)
					{
						// Expansion and comms modules do not count as modules needing labels.
						if ((names[1] != "expansionmodule")		// no one expansion module in an expansion
							&& (names[1] != "commsmodule")
							)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		#endregion
	}
}
