/*
 * Reads property definitions for a property grid from XML elements into typed, read-only objects.
 * Each typed class has a static Parse method. It creates an instance, attaches the category it was
 * given, and calls ParseCommon to read the name, read-only and visible attributes; a null result
 * means the element had no usable name. Parse then reads optional child elements such as Default,
 * Value, Range, Length, StringList or Settings, each in its own try block, so a missing or
 * malformed part only writes a trace line and leaves that field at its constructor or earlier
 * value. Default is always read before Value because a missing or unreadable Value falls back to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Globalization;

namespace ElveRo.PG5.PropertyHandling
{
    /// <summary>
    /// Category under which properties are parsed; a definition exposes only its name, through
    /// PropertyDef.Category.
    /// </summary>
    public class PropertyCategoryDef
    {
        private string sCategoryName;
        private bool bReadOnly;
        private bool bVisible;

        #region Construction

        public PropertyCategoryDef(string sCategoryName, bool bReadOnly, bool bVisible)
        {
            this.sCategoryName = sCategoryName;
            this.bReadOnly = bReadOnly;
            this.bVisible = bVisible;
        }

        /// <summary>
        /// Leaves both flags false; Parse sets them afterwards from the element's attributes.
        /// </summary>
        public PropertyCategoryDef(string sCategoryName)
        {
            this.sCategoryName = sCategoryName;
        }

        #endregion

        #region Properties

        public string CategoryName
        {
            get { return sCategoryName; }
        }

        public bool ReadOnly
        {
            get { return bReadOnly; }
        }

        public bool Visible
        {
            get { return bVisible; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the exact texts True, true or 1 make the category read-only; any other text, such
        /// as TRUE or yes, gives false.
        /// </summary>
        private void SetReadOnly(string sReadOnly)
        {
            bReadOnly = false;
            if (sReadOnly == "True" || sReadOnly == "true" || sReadOnly == "1")
                bReadOnly = true;
        }

        /// <summary>
        /// Visibility defaults the other way: only False, false or 0 hide the category, and any
        /// other text keeps it visible.
        /// </summary>
        private void SetVisible(string sVisible)
        {
            bVisible = true;
            if (sVisible == "False" || sVisible == "false" || sVisible == "0")
                bVisible = false;
        }

        #endregion

        #region Parsing

        /// <summary>
        /// A missing name attribute is only traced and gives an empty category name; it does not
        /// make parsing fail.
        /// </summary>
        public static PropertyCategoryDef Parse(XmlElement xCategory)
        {
            string sCategoryName = string.Empty;
            if (xCategory.HasAttribute("name"))
                sCategoryName = xCategory.Attributes["name"].Value;
            else
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, "Info: Category name not defined");
            PropertyCategoryDef category = new PropertyCategoryDef(sCategoryName);

            // The flags are set here because the one-argument constructor leaves bVisible false
            // and the setters run only when the attribute exists. For example, an element with
            // only name="io" yields ReadOnly false and Visible true.
            category.bReadOnly = false;
            if (xCategory.HasAttribute("ro"))
                category.SetReadOnly(xCategory.Attributes["ro"].Value);

            category.bVisible = true;
            if (xCategory.HasAttribute("visible"))
                category.SetVisible(xCategory.Attributes["visible"].Value);

            return category;
        }

        #endregion
    }

    /// <summary>
    /// Base for every typed definition: holds the name, flags and category that ParseCommon and the
    /// typed Parse methods fill in.
    /// </summary>
    public abstract class PropertyDef
    {
        /// <summary>
        /// Assigned through CategoryDefinition by each typed Parse before ParseCommon runs;
        /// Category dereferences it, so it must be non-null before Category is read.
        /// </summary>
        private PropertyCategoryDef category;
        private string sName;
        private bool bReadOnly;
        private bool bVisible;

        #region Properties

        public string Category
        {
            get { return category.CategoryName; }
        }

        /// <summary>
        /// Write-only; callers see the category only through its name in Category.
        /// </summary>
        public PropertyCategoryDef CategoryDefinition
        {
            set { category = value; }
        }

        public string Name
        {
            get { return sName; }
        }

        public bool ReadOnly
        {
            get { return bReadOnly; }
        }

        public bool Visible
        {
            get { return bVisible; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Accepts the same texts as the category setter: True, true or 1 give read-only, and
        /// anything else gives false.
        /// </summary>
        protected void SetReadOnly(string sReadOnly)
        {
            bReadOnly = false;
            if (sReadOnly == "True" || sReadOnly == "true" || sReadOnly == "1")
                bReadOnly = true;
        }

        protected void SetVisible(string sVisible)
        {
            bVisible = true;
            if (sVisible == "False" || sVisible == "false" || sVisible == "0")
                bVisible = false;
        }

        #endregion

        /// <summary>
        /// Returns false when the name attribute is missing or empty, and every typed Parse turns
        /// that into a null result. The flags are read only after the name check passes: a missing
        /// ro gives false and a missing visible gives true.
        /// </summary>
        public bool ParseCommon(XmlElement xProperty)
        {
            if (xProperty.HasAttribute("name"))
                sName = xProperty.Attributes["name"].Value;
            else
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, "Info: Property name not defined");
            // An attribute written as name="" is treated the same as a missing name.
            if (string.IsNullOrEmpty(sName))
                return false;

            if (xProperty.HasAttribute("ro"))
                SetReadOnly(xProperty.Attributes["ro"].Value);
            else
                bReadOnly = false;

            if (xProperty.HasAttribute("visible"))
                SetVisible(xProperty.Attributes["visible"].Value);
            else
                bVisible = true;

            return true;
        }
    }

    /// <summary>
    /// Signed integer property. Min and Max keep the full Int32 range when the element has no
    /// Range.
    /// </summary>
    public class PropertyDefInt : PropertyDef
    {
        private Int32 iValue;
        private Int32 iDefaultValue;
        private Int32 iMinValue;
        private Int32 iMaxValue;

        #region Construction

        public PropertyDefInt()
        {
            iMinValue = Int32.MinValue;
            iMaxValue = Int32.MaxValue;
        }

        #endregion

        #region Properties

        public Int32 Value
        {
            get { return iValue; }
        }

        public Int32 DefaultValue
        {
            get { return iDefaultValue; }
        }

        public Int32 Min
        {
            get { return iMinValue; }
        }

        public Int32 Max
        {
            get { return iMaxValue; }
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Int32.Parse is called without a culture, so the current culture's number format applies.
        /// For example, a Default text of 5 with no Value element gives Value 5 and DefaultValue 5;
        /// with neither element, both stay 0.
        /// </summary>
        public static PropertyDefInt Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefInt prop = new PropertyDefInt();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                // SelectSingleNode returns null when Default is absent, so reading InnerText
                // throws and the catch leaves the default at 0.
                prop.iDefaultValue = Int32.Parse(xProperty.SelectSingleNode("Default").InnerText);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.iValue = Int32.Parse(xProperty.SelectSingleNode("Value").InnerText);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property value not found for property '{0}' (set to default).", prop.Name));
                // A value that fails to parse, such as abc or a number beyond the Int32 range,
                // also ends up here and takes the default.
                prop.iValue = prop.iDefaultValue;
            }

            // The min and max bounds are read independently: a Range with only min="10" gives Min
            // 10 and Max Int32.MaxValue. The bounds are not compared with each other or with
            // Value.
            try { prop.iMinValue = Int32.Parse(xProperty.SelectSingleNode("Range").Attributes["min"].InnerText); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property min range not found for property '{0}' (set to default).", prop.Name)); }
            try { prop.iMaxValue = Int32.Parse(xProperty.SelectSingleNode("Range").Attributes["max"].InnerText); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property max range not found for property '{0}' (set to default).", prop.Name)); }

            return prop;
        }
        #endregion
    }

    /// <summary>
    /// Unsigned variant of the integer property; the range starts as 0 to UInt32.MaxValue.
    /// </summary>
    public class PropertyDefUint : PropertyDef
    {
        private UInt32 iValue;
        private UInt32 iDefaultValue;
        private UInt32 iMinValue;
        private UInt32 iMaxValue;

        #region Construction

        public PropertyDefUint()
        {
            iMinValue = 0;
            iMaxValue = UInt32.MaxValue;
        }

        #endregion

        #region Properties

        public UInt32 Value
        {
            get { return iValue; }
        }

        public UInt32 DefaultValue
        {
            get { return iDefaultValue; }
        }

        public UInt32 Min
        {
            get { return iMinValue; }
        }

        public UInt32 Max
        {
            get { return iMaxValue; }
        }

        #endregion

        #region Parsing

        public static PropertyDefUint Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefUint prop = new PropertyDefUint();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                // A negative text such as -1 makes UInt32.Parse throw, so the default stays 0.
                prop.iDefaultValue = UInt32.Parse(xProperty.SelectSingleNode("Default").InnerText);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.iValue = UInt32.Parse(xProperty.SelectSingleNode("Value").InnerText);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property value not found for property '{0}' (set to default).", prop.Name));
                // Same fallback as the signed form: a missing or unparsable value copies the
                // default.
                prop.iValue = prop.iDefaultValue;
            }

            try { prop.iMinValue = UInt32.Parse(xProperty.SelectSingleNode("Range").Attributes["min"].InnerText); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property min range not found for property '{0}' (set to default).", prop.Name)); }
            try { prop.iMaxValue = UInt32.Parse(xProperty.SelectSingleNode("Range").Attributes["max"].InnerText); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property max range not found for property '{0}' (set to default).", prop.Name)); }

            return prop;
        }

        #endregion
    }

    /// <summary>
    /// Single-precision property whose range starts as the full Single range.
    /// </summary>
    public class PropertyDefFloat : PropertyDef
    {
        private Single fValue;
        private Single fDefaultValue;
        private Single fMinValue;
        private Single fMaxValue;

        #region Construction

        public PropertyDefFloat()
        {
            fMinValue = Single.MinValue;
            fMaxValue = Single.MaxValue;
        }

        #endregion

        #region Properties

        public Single Value
        {
            get { return fValue; }
        }

        public Single DefaultValue
        {
            get { return fDefaultValue; }
        }

        public Single Min
        {
            get { return fMinValue; }
        }

        public Single Max
        {
            get { return fMaxValue; }
        }

        #endregion

        #region Parsing

        public static PropertyDefFloat Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefFloat prop = new PropertyDefFloat();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                // Parsing uses the invariant number format, so a dot is always the decimal
                // separator whatever the machine's culture.
                prop.fDefaultValue = Single.Parse(xProperty.SelectSingleNode("Default").InnerText, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.fValue = Single.Parse(xProperty.SelectSingleNode("Value").InnerText, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property value not found for property '{0}' (set to default).", prop.Name));
                prop.fValue = prop.fDefaultValue;
            }

            try { prop.fMinValue = Single.Parse(xProperty.SelectSingleNode("Range").Attributes["min"].InnerText, CultureInfo.InvariantCulture.NumberFormat); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property min range not found for property '{0}' (set to default).", prop.Name)); }
            try { prop.fMaxValue = Single.Parse(xProperty.SelectSingleNode("Range").Attributes["max"].InnerText, CultureInfo.InvariantCulture.NumberFormat); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property max range not found for property '{0}' (set to default).", prop.Name)); }

            return prop;
        }
        #endregion
    }

    /// <summary>
    /// Text property whose length bounds are 0 and 80 when no Length element is given.
    /// </summary>
    public class PropertyDefText : PropertyDef
    {
        private string sValue;
        private string sDefaultValue;
        private int iMinLength;
        private int iMaxLength;

        #region Construction

        public PropertyDefText()
        {
            iMinLength = 0;
            iMaxLength = 80;
        }

        #endregion

        #region Properties

        public string Value
        {
            get { return sValue; }
        }

        public string DefaultValue
        {
            get { return sDefaultValue; }
        }

        public int MinTextLength
        {
            get { return iMinLength; }
        }

        public int MaxTextLength
        {
            get { return iMaxLength; }
        }

        #endregion

        #region Parsing

        public static PropertyDefText Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefText prop = new PropertyDefText();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                // The text is taken as it is: an empty Default element gives an empty string,
                // while a missing one leaves the default null.
                prop.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.sValue = xProperty.SelectSingleNode("Value").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Property value not found for property '{0}' (set default).", prop.Name));
                // If Default was also missing, Value ends up null.
                prop.sValue = prop.sDefaultValue;
            }

            // Unlike the numeric Range reads, these use the attribute's Value; a missing element
            // or attribute throws inside the try and keeps the constructor bound.
            try { prop.iMinLength = int.Parse(xProperty.SelectSingleNode("Length").Attributes["min"].Value); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Min text length not found for property '{0}' (set default).", prop.Name)); }
            try { prop.iMaxLength = int.Parse(xProperty.SelectSingleNode("Length").Attributes["max"].Value); }
            catch { Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Max text length not found for property '{0}' (set default).", prop.Name)); }

            return prop;
        }
        #endregion
    }

    /// <summary>
    /// One selectable entry of a string-list property, with its own visibility.
    /// </summary>
    public class StringListItem
    {
        private string sItem;
        private bool bVisible;

        #region Construction

        public StringListItem(string sItem, bool bVisible)
        {
            this.sItem = sItem;
            this.bVisible = bVisible;
        }

        #endregion

        #region Properties

        public string Item
        {
            get { return sItem; }
        }

        public bool Visible
        {
            get { return bVisible; }
        }

        #endregion

        #region Parsing
        /// <summary>
        /// Only the exact text false hides an item; False or 0, which hide properties and
        /// categories, keep an item visible. The node is cast to XmlElement, so it must be an
        /// element. An item with empty text returns null, and the caller skips it.
        /// </summary>
        public static StringListItem Parse(XmlNode xItem, string sPropertyName)
        {
            bool bVisible = true;
            if(((XmlElement)xItem).HasAttribute("visible"))
                bVisible = ((XmlAttribute)xItem.Attributes["visible"]).Value == "false" ? false : true;
            string sItem = xItem.InnerText;
            if (string.IsNullOrEmpty(sItem))
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: string list item not found for property '{0}'.", sPropertyName));
                return null;
            }
            return new StringListItem(sItem, bVisible);
        }
        #endregion
    }

    /// <summary>
    /// Property whose value is chosen from string items read from StringList/StringItem children.
    /// </summary>
    public class PropertyDefStringList : PropertyDef
    {
        private string sValue;
        private string sDefaultValue;
        private List<StringListItem> stringList;

        #region Consrtruction

        public PropertyDefStringList()
        {
            stringList = new List<StringListItem>();
        }

        #endregion

        #region Properties

        public string Value
        {
            get { return sValue; }
        }

        public string DefaultValue
        {
            get { return sDefaultValue; }
        }

        public List<StringListItem> StringListItems
        {
            get { return stringList; }
        }

        #endregion

        #region Parsing

        public static PropertyDefStringList Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefStringList prop = new PropertyDefStringList();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                prop.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.sValue = xProperty.SelectSingleNode("Value").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}' (set default).", prop.Name));
                prop.sValue = prop.sDefaultValue;
            }

            // SelectNodes returns an empty list when no StringList exists, so the property is
            // still returned, just with no items.
            XmlNodeList nodeList = xProperty.SelectNodes("StringList/StringItem");
            // The list parsed here replaces the one the constructor created.
            prop.stringList = new List<StringListItem>();
            StringListItem item;
            foreach(XmlNode xItem in nodeList)
            {
                item = StringListItem.Parse(xItem, prop.Name);
                // Items with empty text come back null and are dropped, so the item count can be
                // lower than the number of StringItem nodes.
                if(item != null)
                    prop.stringList.Add(item);
            }
            
            return prop;
        }
        #endregion
    }

    /// <summary>
    /// File-path property; the mask, dialog title and existence flag come from attributes of one
    /// Settings child.
    /// </summary>
    public class PropertyDefFile : PropertyDef
    {
        private string sValue;
        private string sDefaultValue;
        private string sMask;
        private string sTitle;
        private bool bFileExist;

        #region Properties

        public string Value
        {
            get { return sValue; }
        }

        public string DefaultValue
        {
            get { return sDefaultValue; }
        }

        public string Mask
        {
            get { return sMask; }
        }

        public string DialogTitle
        {
            get { return sTitle; }
        }

        public bool FileExist
        {
            get { return bFileExist; }
        }

        #endregion

        #region Parsing

        public static PropertyDefFile Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefFile prop = new PropertyDefFile();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                prop.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.sValue = xProperty.SelectSingleNode("Value").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}' (set default).", prop.Name));
                prop.sValue = prop.sDefaultValue;
            }

            try
            {
                // Each Settings attribute is read in its own try, so a missing mask leaves sMask
                // null but title and fileexist are still read.
                prop.sMask = xProperty.SelectSingleNode("Settings").Attributes["mask"].Value;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: mask not found for property '{0}'.", prop.Name));
            }

            try
            {
                prop.sTitle = xProperty.SelectSingleNode("Settings").Attributes["title"].Value;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: title not found for property '{0}'.", prop.Name));
            }

            try
            {
                // The file-exist flag is read from the "fileexist" attribute, so it is true only when
                // that text is exactly "true".
                prop.bFileExist = xProperty.SelectSingleNode("Settings").Attributes["fileexist"].Value == "true";
            }
            catch
            {
                // Reached when Settings or its fileexist attribute is missing; bFileExist then
                // stays false.
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: file exist flag not found for property '{0}'.", prop.Name));
            }

            return prop;
        }
        #endregion
    }

    /// <summary>
    /// Folder-path property; only its addnew flag comes from the Settings child.
    /// </summary>
    public class PropertyDefFolder : PropertyDef
    {
        private string sValue;
        private string sDefaultValue;
        private bool bAddNew;

        #region Properties

        public string Value
        {
            get { return sValue; }
        }

        public string DefaultValue
        {
            get { return sDefaultValue; }
        }

        public bool AddNew
        {
            get { return bAddNew; }
        }

        #endregion

        #region Parsing

        public static PropertyDefFolder Parse(XmlElement xProperty, PropertyCategoryDef category)
        {
            PropertyDefFolder prop = new PropertyDefFolder();
            prop.CategoryDefinition = category;
            if (!prop.ParseCommon(xProperty))
                return null;
            try
            {
                prop.sDefaultValue = xProperty.SelectSingleNode("Default").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: Default value not found for property '{0}'.", prop.Name));
            }
            try
            {
                prop.sValue = xProperty.SelectSingleNode("Value").InnerText;
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: value not found for property '{0}' (set default).", prop.Name));
                prop.sValue = prop.sDefaultValue;
            }

            try
            {
                // Only the exact text true sets the flag; a missing Settings element or attribute
                // throws into the catch and leaves it false.
                prop.bAddNew = xProperty.SelectSingleNode("Settings").Attributes["addnew"].Value == "true";
            }
            catch
            {
                Trace.WriteLineIf(PropertyList.PropListSwitch.TraceInfo, string.Format("Info: add new flag not found for property '{0}' (set default).", prop.Name));
            }

            return prop;
        }
        #endregion
    }
}
