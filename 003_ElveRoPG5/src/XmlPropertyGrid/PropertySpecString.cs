/*
 * Describes a text property whose length is limited. RegisterProperty publishes the string type,
 * StringLimitedConverter and visibility attributes; unlike the numeric specs, it does not copy the
 * default into the value. StringLength keeps its limits as text, starting from the XPG_Global
 * defaults. Its setters accept only non-negative whole numbers, and its getters turn the stored
 * text back into ints. StringLimitedConverter checks each edit against static limits shared by all
 * instances.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;
using System.Diagnostics;


namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecString : PropertySpec
    {
        public StringLength stringLength;

        /**
         * Default constructor
         **/
        public PropertySpecString()
        {
            this.stringLength = new StringLength();
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(String).AssemblyQualifiedName;
            this.defaultValue = this.sDefaultValue;
            this.ConverterTypeName = typeof(StringLimitedConverter).AssemblyQualifiedName;

            // property not visible
            if (!this.bVisible)
            {
                this.attributes = new Attribute[] { BrowsableAttribute.No };
            }
            // read only property
            else if (this.bReadOnly)
            {
                // Reached only for visible properties; a hidden one gets only
                // BrowsableAttribute.No.
                this.attributes = new Attribute[] { ReadOnlyAttribute.Yes };
            }
        }
    }

    /**
     * StringLength
     * Min and max length allowed for a string property.
     **/
    public class StringLength
    {
        /**
         * Constructor
         **/
        public StringLength()
        {
            // Stored as text and parsed again on every GetMinLength or GetMaxLength call.
            this.sMinLength = XPG_Global.iSTRINGMINLENGTH.ToString();
            this.sMaxLength = XPG_Global.iSTRINGMAXLENGTH.ToString();
        }
        private string sMinLength;
        private string sMaxLength;
        public string MinLength
        {
            set
            {
                try
                {
                    // Parsing as UInt32 rejects negative or non-numeric text. A rejected value
                    // keeps the earlier limit rather than resetting it.
                    UInt32 length = UInt32.Parse(value);
                    this.sMinLength = length.ToString();
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: string min length not valid.");
                }
            }
        }
        public string MaxLength
        {
            set
            {
                try
                {
                    UInt32 length = UInt32.Parse(value);
                    this.sMaxLength = length.ToString();
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: string max length not valid.");
                }
            }
        }
        public int GetMinLength()
        {
            int iMin = XPG_Global.iSTRINGMINLENGTH;
            try
            {
                // Stored text above Int32.MaxValue, such as 3000000000, passes the UInt32 setter
                // but fails this parse, so the XPG_Global minimum is returned.
                iMin = Int32.Parse(this.sMinLength);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: string min length not valid.");
            }
            return iMin;
        }
        public int GetMaxLength()
        {
            int iMax = XPG_Global.iSTRINGMAXLENGTH;
            try
            {
                // Same fallback as GetMinLength, returning the XPG_Global maximum.
                iMax = Int32.Parse(this.sMaxLength);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: string max length not valid.");
            }
            return iMax;
        }
    }

    /**
     * Converter from string to string for limited length
     **/
    public class StringLimitedConverter : StringConverter
    {
        /// <summary>
        /// Static, so every instance of the converter shares the same limits.
        /// </summary>
        public static int iMinLength;
        public static int iMaxLength;
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object strList = base.ConvertFrom(context, culture, value);
            int iStrLenght = ((string)strList).Length;

            // The maximum is checked first. With limits 2 and 5, abcdef is too long, a is too
            // short and the empty string reports missing text; with a minimum of 0, the empty
            // string passes.
            if (iStrLenght > iMaxLength)
            {
                throw new Exception(string.Format("Text is too long (max {0} characters)", iMaxLength.ToString()));
            }
            else if (iStrLenght < iMinLength)
            {
                if (iStrLenght == 0)
                    throw new Exception("Missing text");

                throw new Exception(string.Format("Text is too short (min {0} characters).", iMinLength.ToString()));
            }
            return strList;
        }
    }
}
