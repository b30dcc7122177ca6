/*
 * Describes a Single property for the property grid and validates edits against an inclusive
 * range. SetDefaultValue and SetValue parse text with the invariant culture and fall back to 0 on
 * failure. RegisterProperty then publishes the .NET type, SingleLimitedConverter and visibility
 * attributes, and copies the default into the value when no valid value was set. SingleRange
 * stores its limits as text and turns unparsable limit text into the type's extreme values.
 * SingleLimitedConverter checks edits against static limits shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics;


namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PropertySpecSingle : PropertySpec
    {
        public SingleRange range;

        /**
         * Default constructor
         **/
        public PropertySpecSingle()
        {
            range = new SingleRange();
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(Single).AssemblyQualifiedName;
            this.defaultValue = this.sDefaultValue;
            // bValueDefined is set only by a successful SetValue. A missing or unparsable value is
            // therefore replaced by the default here, so SetValue has to run before this method
            // for its value to survive.
            if (!bValueDefined)
                this.sValue = this.sDefaultValue;
            this.ConverterTypeName = typeof(SingleLimitedConverter).AssemblyQualifiedName;

            // property not visible
            if (!this.bVisible)
            {
                // Visibility wins over read-only: a hidden read-only property gets only
                // BrowsableAttribute.No. When the property is visible and editable, attributes is
                // left unchanged.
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
            Single defaultValue = 0.0f;
            try
            {
                defaultValue = Single.Parse(sDefaultValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                // Invalid text keeps 0. Only editable properties log the warning.
                if(!this.bReadOnly)
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: '{0}' default value is not valid.", Name));
            }
            // The parsed number is stored rather than the input text, re-formatted with the
            // current culture; invalid text is stored as 0.
            base.SetDefaultValue(defaultValue.ToString());
        }
        public override void SetValue(string sValue)
        {
            Single value = 0.0f;
            try
            {
                value = Single.Parse(sValue, CultureInfo.InvariantCulture.NumberFormat);
                // Set only after a successful parse. On failure 0 is still passed on, and
                // RegisterProperty later replaces it with the default unless an earlier call
                // succeeded.
                this.bValueDefined = true;
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, string.Format("Warning: '{0}' value is not valid.", Name));
            }
            base.SetValue(value.ToString());
        }
    }
    /**
     * SingleRange
     **/
    public class SingleRange : Range
    {
        public SingleRange()
        {
            // Starts from the full Single range, so a range whose limits are never assigned
            // accepts any finite value.
            this.sMin = Single.MinValue.ToString();
            this.sMax = Single.MaxValue.ToString();
        }
        public Single GetMin()
        {
            // Fallback used when sMin does not parse with the invariant culture.
            Single dMin = Single.MinValue;
            try
            {
                dMin = Single.Parse(sMin, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, "Warning: SingleRange: Min value is not valid.");
            }
            return dMin;
        }
        public Single GetMax()
        {
            Single dMax = Single.MaxValue;
            try
            {
                dMax = Single.Parse(sMax, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, "Warning: SingleRange: Max value is not valid.");
            }
            return dMax;
        }
        public override string Min
        {
            set
            {
                // Unparsable text stores Single.MinValue, which drops any earlier limit.
                Single dMin = Single.MinValue;
                try
                {
                    dMin = Single.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: min value (string) is not valid.");
                }
                // Formatted with the invariant culture, the same culture that GetMin and GetMax
                // parse with.
                base.Min = dMin.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
        }
        public override string Max
        {
            set
            {
                Single dMax = Single.MaxValue;
                try
                {
                    dMax = Single.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                }
                catch
                {
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceInfo, "Info: max value (string) is not valid.");
                }
                base.Max = dMax.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
    /**
     * Converter from string to Single for limited value (min <= value <= max).
     **/
    public class SingleLimitedConverter : SingleConverter
    {
        /// <summary>
        /// Static, so one pair of limits is shared by every use of this converter. With both left
        /// at 0, only 0 passes.
        /// </summary>
        public static float fMinValue;
        public static float fMaxValue;
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object margKind = 0.0f;
            try
            {
                margKind = base.ConvertFrom(context, culture, value);
            }
            catch (Exception ex)
            {
                // A parse failure is reported with the range message, and the original exception
                // is kept as the inner exception.
                throw new Exception(
                    string.Format("Value not in the valid range ({0} <= value <= {1}).", fMinValue.ToString(), fMaxValue.ToString()), ex);
            }

            // Bounds are inclusive: with limits 0 and 10, 10 passes and 10.5 throws.
            if (((Single)margKind) < fMinValue || ((Single)margKind) > fMaxValue)
                throw new Exception(string.Format("Value not in the valid range ({0} <= value <= {1}).", fMinValue.ToString(), fMaxValue.ToString()));

            return margKind;
        }
    }
}
