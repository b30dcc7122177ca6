using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections;
using System.Diagnostics;


namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecStringList : PropertySpec
    {
        public StringList stringList;

        /**
         * Default constructor
         **/
        public PropertySpecStringList()
        {
            this.stringList = new StringList();
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(String).AssemblyQualifiedName;
            this.sTypeConverter = typeof(StringListConverter).AssemblyQualifiedName;

            // as the list content is now known, item strings have to be converted to values
            this.defaultValue = this.stringList.GetItemFromValue(this.sDefaultValue);
            this.sValue = this.stringList.GetItemFromValue(this.sValue);

            // check default item value is valid
            if (string.IsNullOrEmpty(this.sValue))
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                    string.Format("Info: '{0}' value of string list not valid => get the first item of the list.", Name));
                // An unmatched value falls back to the first entry's value field, not its item
                // text. This is empty when the list is empty.
                this.sValue = this.stringList.GetFirstValue();
            }
            if (string.IsNullOrEmpty(this.defaultValue.ToString()))
            {
                if(!this.bReadOnly)
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo,
                        string.Format("Info: '{0}' default value of string list not valid => get the actual value as default value.", Name));
                // An unmatched default takes the current value, so the default is only empty if
                // the list is empty.
                this.defaultValue = this.sValue;
            }

            this.DefaultValue = (string)this.defaultValue;
            // Has to run after all items are added, because TextList is a snapshot taken here.
            this.stringList.SetTextsList();

            // read only property if the list holds a single item
            if (this.stringList.Count == 1)
            {
                // Set before the attribute step below so that a single-choice list is shown
                // read-only.
                this.bReadOnly = true;
            }

            // property not visible
            if (!this.bVisible)
            {
                this.attributes = new Attribute[] { BrowsableAttribute.No };
            }
            // read only property
            else if (this.bReadOnly)
            {
                this.attributes = new Attribute[] { ReadOnlyAttribute.Yes };
            }
        }
    }
    /**
     * Wrapper to handle string list
     **/
    public class StringList
    {
        // structure to save association from value and item
        public struct StringValuePair
        {
            public string sItem;
            public string sValue;
        }

        /**
         * Constructor
         **/
        public StringList()
        {
            this.stringList = new ArrayList();
        }
        private ArrayList stringList;   // array of item
        private string[] itemList;      // array of item only for propertygrid list

        /**
         * Add item to the list
         **/
        public void AddStringListItem(string sValue, string sItem)
        {
            StringValuePair newItem = new StringValuePair();
            newItem.sItem = sItem;
            newItem.sValue = sValue;
            this.stringList.Add(newItem);
        }
        /**
         * Get item string for a specified value
         **/
        public string GetItemFromValue(string sValue)
        {
            for (int i = 0; i < this.stringList.Count; i++)
            {
                // The first match wins when values are duplicated.
                if ((((StringValuePair)(stringList[i])).sValue == sValue))
                    return ((StringValuePair)this.stringList[i]).sItem;
            }
            // Returns an empty string on no match, which callers treat as invalid.
            return String.Empty;
        }
        /**
         * Get value string for a specified item
         **/
        public string GetValueFromItem(string sItem)
        {
            for (int i = 0; i < this.stringList.Count; i++)
            {
                if ((((StringValuePair)(stringList[i])).sItem == sItem))
                    return ((StringValuePair)this.stringList[i]).sValue;
            }
            return String.Empty;
        }
        /**
         * Set texts list
         **/
        public void SetTextsList()
        {
            this.itemList = new string[this.stringList.Count];
            for (int i = 0; i< this.stringList.Count; i++)
            {
                this.itemList[i] = ((StringValuePair)this.stringList[i]).sItem;
            }
        }
        /**
         * Get the value of fist item
         **/
        public string GetFirstValue()
        {
            // test list isn't empty
            if (this.stringList.Count > 0)
                return ((StringValuePair)this.stringList[0]).sValue;
            else
                return String.Empty;
        }
        // to get TextList part of the list item (in string format)
        public string[] TextList
        {
            get
            {
                // Null until SetTextsList has been called.
                return this.itemList;
            }
        }
        // to get the number of item in the list
        public int Count
        {
            get
            {
                return this.stringList.Count;
            }
        }
    }
    /**
     * Converter from string to string list.
     **/
    public class StringListConverter : StringConverter
    {
        /// <summary>
        /// Shared by every list property, so it must hold the current property's items when the
        /// grid asks for standard values.
        /// </summary>
        public static string[] sStringList;

        /**
         * Constructor
         **/
        public StringListConverter()
        {
        }

        /**
         * Specifies whether this object supports a standard set of values that can be
         * picked from a list.
         * @return Always true.
         **/
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /**
         * Gets a collection of standard values for the data type. This class overrides
         * StringConverter.GetStandardValuesSupported and always returns a collection of
         * standard values obtained from the specified parameter in the constructor.
         * @param context An ITypeDescriptorContext that provides a formatting context.
         * @return A TypeConverter.StandardValuesCollection that holds a standard set of
         * valid values, which can be a predefined set of values, such as an enumeration,
         * or null if the data type does not support a standard set of values.
         **/
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(sStringList);
        }

        /**
         * Specifies whether the specified collection of standard values is an exclusive
         * list of possible values, using the specified context. This class overrides
         * StringConverter.GetStandardValuesExclusive and always returns true.
         * @param context An ITypeDescriptorContext that provides a formatting context.
         **/
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True makes the grid offer a drop-down only, with no free text.
            return true;
        }
    }
}
