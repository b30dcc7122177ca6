/*
 * Handles integer grid properties. The Set overrides parse text and store it back in canonical
 * form, falling back to 0, and RegisterProperty names int as the .NET type and
 * Int32LimitedConverter as the converter. IntRange keeps bounds as text, defaulting to the full
 * int range. Int32LimitedConverter rejects typed values outside limits held in static fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ElveRo.PG5.XmlPropertyGrid
{
    /// <summary>
    /// Specification for a integer property
    /// </summary>
    public class PropertySpecInt : PropertySpec
    {
        /// <summary>
        /// Bounds for this property, read back through GetMin and GetMax.
        /// </summary>
        public IntRange range;

        public PropertySpecInt()
            : base()
        {
            range = new IntRange();
        }

        public override void RegisterProperty()
        {            
            sDotNetType   = typeof(int).AssemblyQualifiedName;
            // The default object is the default's text, not a boxed int.
            defaultValue  = sDefaultValue;
            
            // Falls back to the default only when no value ever parsed. Example: SetValue("abc")
            // stores "0" but leaves bValueDefined false, so "0" is replaced here.
            if (!bValueDefined) sValue = sDefaultValue;
            
            ConverterTypeName = typeof(Int32LimitedConverter).AssemblyQualifiedName;

            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else
            {
                // A visible read-only property gets ReadOnlyAttribute plus
                // BrowsableAttribute(true); a visible editable one keeps the attributes already
                // set.
                if (bReadOnly) attributes = new Attribute[] { new ReadOnlyAttribute(true), new BrowsableAttribute(true) };
            }            
        }

        /// <summary>
        /// Stores the canonical text of the parsed int, so "+007" becomes "7". Invalid text or null
        /// becomes "0", with a warning unless the property is already read-only.
        /// </summary>
        public override void SetDefaultValue(string sDefaultValue)
        {
            int iTemp = 0;
            try
            {
                iTemp = int.Parse(sDefaultValue);
            }
            catch 
            {
                if (!bReadOnly) Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, String.Format("Warning: '{0}' default value is not valid.",Name));
            }
            
            base.SetDefaultValue(iTemp.ToString());
        }

        /// <summary>
        /// Uses the same canonical form as the default; only a successful parse marks the value as
        /// defined.
        /// </summary>
        public override void SetValue(string sValue)
        {
            int iTemp = 0;
            try
            {
                iTemp = int.Parse(sValue);
                bValueDefined = true;
            }
            catch 
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, String.Format("Warning: '{0}' value is not valid.", Name));
            }
            
            base.SetValue(iTemp.ToString());
        }
    }

    /// <summary>
    /// Generic class for all integer properties with a range
    /// </summary>
    public class IntRange : Range
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IntRange()
            : base()
        {
            sMin = int.MinValue.ToString();
            sMax = int.MaxValue.ToString();
        }

        /// <summary>
        /// Parses the stored text; a failure is traced and returns int.MinValue.
        /// </summary>
        public int GetMin()
        {
            int iTemp = int.MinValue;
            try
            {
                iTemp = int.Parse(sMin);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value (string) not valid.");
            }
            return iTemp;
        }

        public int GetMax()
        {
            int iTemp = int.MaxValue;
            try
            {
                iTemp = int.Parse(sMax);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value (string) not valid.");
            }
            return iTemp;
        }

        /// <summary>
        /// Invalid text becomes the widest bound: "x" stores "-2147483648", so a bad minimum never
        /// narrows the range.
        /// </summary>
        public override string Min
        {
            set 
            {                
                int iTemp = int.MinValue;
                try
                {
                    iTemp = int.Parse(value);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value (string) not valid.");
                }
                base.Min = iTemp.ToString();
            }
        }

        /// <summary>
        /// Invalid text stores int.MaxValue as "2147483647".
        /// </summary>
        public override string Max
        {
            set 
            {                
                int iTemp = int.MaxValue;
                try
                {
                    iTemp = int.Parse(value);
                }
                catch 
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value (string) not valid.");
                }
                base.Max = iTemp.ToString(); 
            }
        }
    }

    public class Int32LimitedConverter : Int32Converter
    {
        /// <summary>
        /// Static, so every property using this converter shares one pair of limits. As unassigned
        /// ints they start at 0, so they must be set for the current property before the grid
        /// converts its text.
        /// </summary>
        public static int iMinValue;
        public static int iMaxValue;

        /// <summary>
        /// Unparsable text and an out-of-range number throw the same range message; a parse failure
        /// keeps the original error as the inner exception. Example: with limits 1 and 10, "12"
        /// parses but 12 &gt; 10, so it throws; "5" returns 5 boxed.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object iTemp=0;
            try
            {
                iTemp = base.ConvertFrom(context, culture, value);
            }
            catch(Exception e)
            {
                throw new Exception(String.Format("Value not in the valid range ({0} <= value <= {1}).", iMinValue.ToString(), iMaxValue.ToString()), e);
            }            

            if ((int)iTemp < iMinValue || (int)iTemp > iMaxValue) 
            {
                throw new Exception(String.Format("Value not in the valid range ({0} <= value <= {1}).", iMinValue.ToString(), iMaxValue.ToString()));                
            }
            return iTemp;
        }
    }
}
