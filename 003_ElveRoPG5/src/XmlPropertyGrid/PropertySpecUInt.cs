/*
 * Describes an unsigned 32-bit property with an inclusive range. SetDefaultValue and SetValue
 * parse the text and fall back to 0. RegisterProperty then publishes UInt32 as the .NET type with
 * UInt32LimitedConverter and visibility attributes, and replaces the value with the default when
 * no SetValue call succeeded. UIntRange keeps its limits as text and maps invalid limit text to 0
 * or UInt32.MaxValue. The converter checks each edit against static limits.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics;


namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecUInt : PropertySpec
    {
        public UIntRange range;

        public PropertySpecUInt()
        {
            range = new UIntRange();
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(UInt32).AssemblyQualifiedName;
            this.defaultValue = this.sDefaultValue;
            // For example, SetValue with abc stores 0 without setting bValueDefined, so this line
            // swaps in the default; after SetValue with 7, the 7 is kept.
            if (!bValueDefined)
                this.sValue = this.sDefaultValue;
            this.ConverterTypeName = typeof(UInt32LimitedConverter).AssemblyQualifiedName;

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
            UInt32 defaultValue = 0;
            try
            {
                // Rejects negative numbers and values above UInt32.MaxValue; both end up stored as
                // 0.
                defaultValue = UInt32.Parse(sDefaultValue);
            }
            catch
            {
                if(!this.bReadOnly)
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, 
                        string.Format("Warning: '{0}' default value not valid => set to 0.", Name));
            }
            // The stored default is the re-formatted number, so 007 becomes 7.
            base.SetDefaultValue(defaultValue.ToString());
        }
        public override void SetValue(string sValue)
        {
            UInt32 value = 0;
            try
            {
                // On success the flag below makes RegisterProperty keep this value.
                value = UInt32.Parse(sValue);
                this.bValueDefined = true;
            }
            catch
            {
               Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, 
                   string.Format("Warning: '{0}' value not valid => set to default value.", Name));
            }
            base.SetValue(value.ToString());
        }
    }
    /**
    * UIntRange
    **/
    public class UIntRange : Range
    {
        public UIntRange()
        {
            this.sMin = UInt32.MinValue.ToString();
            this.sMax = UInt32.MaxValue.ToString();
        }
        public UInt32 GetMin()
        {
            // The fallback 0 equals UInt32.MinValue, so unparsable minimum text leaves the range
            // open at the bottom.
            UInt32 dMin = 0;
            try
            {
                dMin = UInt32.Parse(sMin);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value not valid.");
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
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value not valid.");
            }
            return dMax;
        }
        public override string Min
        {
            set
            {
                // Invalid text resets the limit to 0 instead of keeping the previous one.
                UInt32 dMin = UInt32.MinValue;
                try
                {
                    dMin = UInt32.Parse(value);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified min value not valid.");
                }
                base.Min = dMin.ToString();
            }
        }
        public override string Max
        {
            set
            {
                // Invalid text resets the limit to UInt32.MaxValue instead of keeping the previous
                // one.
                UInt32 dMax = UInt32.MaxValue;
                try
                {
                    dMax = UInt32.Parse(value);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: specified max value not valid.");
                }
                base.Max = dMax.ToString();
            }
        }
    }

    /**
    * Converter from string to UInt32 for limited value (min <= value <= max).
    **/
    public class UInt32LimitedConverter : UInt32Converter
    {
        /// <summary>
        /// Static and shared across all instances. Both start at 0, so until they are assigned only
        /// 0 is accepted.
        /// </summary>
        public static uint iMinValue;
        public static uint iMaxValue;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object margKind = 0;
            try
            {
                margKind = base.ConvertFrom(context, culture, value);
            }
            catch (Exception ex)
            {
                // Text that is not a number, or lies outside the UInt32 range, gets the range
                // message; the parse exception stays attached as the inner exception.
                throw new Exception(
                    string.Format("Value not in the valid range ({0} <= value <= {1}).", iMinValue.ToString(), iMaxValue.ToString())
                    , ex);
            }

            // Inclusive bounds: with limits 1 and 100, both 1 and 100 pass, while 0 and 101 throw.
            if (((UInt32)margKind) < iMinValue || ((UInt32)margKind) > iMaxValue)
                throw new Exception(string.Format("Value not in the valid range ({0} <= value <= {1}).", iMinValue.ToString(), iMaxValue.ToString()));
            
            return margKind;
        }
    }
}
