/*
 * Describes a property whose value is two unsigned integers written as one text with a separator;
 * UintPair splits and rebuilds that text. SetDefaultValue and SetValue round-trip the input
 * through UintPair with the current separator and fall back to the UintPair default on failure.
 * RegisterProperty then publishes the value as a string with UIntPairLimitedConverter.
 * UIntPairRagneAndSeparator holds the limits and the separator for both numbers. On each edit the
 * converter repeats the split, checks both numbers against static limits and returns the rebuilt
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics;

using ElveRo.PG5.CustomDataType;

namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecUIntPair : PropertySpec
    {
        public UIntPairRagneAndSeparator rangeAndSeparator;

        /**
         * Default constructor
         **/
        public PropertySpecUIntPair()
        {
            this.rangeAndSeparator = new UIntPairRagneAndSeparator();
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(String).AssemblyQualifiedName;
            this.defaultValue = this.sDefaultValue;
            // Only a successful SetValue sets bValueDefined; otherwise the default replaces the
            // stored fallback.
            if (!bValueDefined)
                this.sValue = this.sDefaultValue;
            this.ConverterTypeName = typeof(UIntPairLimitedConverter).AssemblyQualifiedName;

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
        public override void SetDefaultValue(string sDefaultValue)
        {
            // The separator is read when this call runs, so it has to be assigned on
            // rangeAndSeparator first. Changing it later does not re-parse text that is already
            // stored.
            UintPair uintPair = new UintPair(this.rangeAndSeparator.Separator);
            try
            {
                UInt32[] values = uintPair.GetValuesFromString(sDefaultValue);
                // Stores the text rebuilt from the parsed numbers rather than the input text.
                sDefaultValue = uintPair.GetStringFromValues(values);
            }
            catch
            {
                if (!this.bReadOnly)
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                        string.Format("Warning: '{0}' default value is not valid.", Name));
                // Any exception from splitting or rebuilding falls back to the DefaultValue of
                // this UintPair instance.
                sDefaultValue = uintPair.DefaultValue;
            }
            base.SetDefaultValue(sDefaultValue);
        }
        public override void SetValue(string sValue)
        {
            UintPair uintPair = new UintPair(this.rangeAndSeparator.Separator);
            try
            {
                UInt32[] values = uintPair.GetValuesFromString(sValue);
                sValue = uintPair.GetStringFromValues(values);
                // Set only after both splitting and rebuilding succeed, so RegisterProperty keeps
                // this value.
                this.bValueDefined = true;
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning,
                    string.Format("Warning: '{0}' value is not valid.", Name));
                sValue = uintPair.DefaultValue;
            }
            base.SetValue(sValue);
        }
    }
    public class UIntPairRagneAndSeparator : Range
    {
        protected char[] cSeparator;
        public UIntPairRagneAndSeparator()
        {
            // Both numbers of the pair share one range, starting as the full UInt32 range.
            this.sMin = UInt32.MinValue.ToString();
            this.sMax = UInt32.MaxValue.ToString();
            // Starts from UintPair.cDEFAULT_SEPARATOR; the array reference is assigned, not
            // copied.
            this.cSeparator = UintPair.cDEFAULT_SEPARATOR;
        }
        public UInt32 GetMin()
        {
            // Fallback used when sMin does not parse.
            UInt32 dMin = 0;
            try
            {
                dMin = UInt32.Parse(sMin);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value is not valid.");
            }
            return dMin;
        }
        public UInt32 GetMax()
        {
            UInt32 dMax = UInt32.MaxValue;
            try
            {
                dMax = UInt32.Parse(sMax);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value is not valid.");
            }
            return dMax;
        }
        public override string Min
        {
            set
            {
                // Invalid limit text resets to the full-range bound: 0 here, and UInt32.MaxValue
                // in Max.
                UInt32 dMin = UInt32.MinValue;
                try
                {
                    dMin = UInt32.Parse(value);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value is not valid.");
                }
                base.Min = dMin.ToString();
            }
        }
        public override string Max
        {
            set
            {
                UInt32 dMax = UInt32.MaxValue;
                try
                {
                    dMax = UInt32.Parse(value);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value is not valid.");
                }
                base.Max = dMax.ToString();
            }
        }
        public char[] Separator
        {
            get { return this.cSeparator; }
            set
            {
                // An empty array is ignored with an info trace, and the previous separator is
                // kept.
                if (value.Length != 0)
                {
                    this.cSeparator = value;
                }
                else
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified separator is not valid.");
            }
        }
    }

    /**
     * Converter from string to string for limited value.
     * The value is under the following form: <value><separator><value>,
     * where <value> is an UInt32 and <separator> is a caracter.
     **/
    public class UIntPairLimitedConverter : StringConverter
    {
        /// <summary>
        /// Static and shared by every converter instance. ConvertFrom reads all three on each call,
        /// and cSeparator is passed straight to UintPair.
        /// </summary>
        public static UInt32 iMinValue;
        public static UInt32 iMaxValue;
        public static char[] cSeparator;
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object convertValue = base.ConvertFrom(context, culture, value);
            string output = (string)value;

            UintPair uintPair = new UintPair();
            uintPair.Separator = cSeparator;

            UInt32[] ValuePair = null;
            try
            {
                ValuePair = uintPair.GetValuesFromString(output);
            }
            catch (Exception ex)
            {
                // Split errors are rethrown carrying only their message.
                throw new Exception(ex.Message);
            }
            

            if (ValuePair != null)
            {
                // Checks exactly the first two parsed numbers against the inclusive range. With
                // limits 1 and 100, a pair of 5 and 200 throws and names 200.
                for (int i = 0; i < 2; i++)
                {
                    if (ValuePair[i] < iMinValue || ValuePair[i] > iMaxValue)
                        throw new Exception(
                            string.Format("Value '{0}' is not in the valid range ({1} <= value <= {2}).",
                                            ValuePair[i].ToString(),
                                            iMinValue.ToString(),
                                            iMaxValue.ToString()
                                            ));
                }

                // Returns the rebuilt text, not the typed input.
                return uintPair.GetStringFromValues(ValuePair);
            }

            // Reached only when GetValuesFromString returns null without throwing.
            return null;
        }
    }
}
