/*
 * Describes a property that holds a symbol, checked through Symbol.GetSymbolFromString.
 * SetDefaultValue and SetValue store what that call returns, or Symbol.Default when it throws.
 * RegisterProperty then publishes the string type, SymbolConverter and visibility attributes.
 * SymbolConverter applies the same check to each edit made in the grid.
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
    public class PropertySpecSymbol : PropertySpec
    {
        /**
         * Default constructor
         **/
        public PropertySpecSymbol()
        {
        }

        public override void RegisterProperty()
        {
            this.sDotNetType = typeof(String).AssemblyQualifiedName;
            this.defaultValue = this.sDefaultValue;
            // A value that failed to parse left bValueDefined unset, so it is replaced by the
            // default here.
            if (!bValueDefined)
                this.sValue = this.sDefaultValue;
            this.ConverterTypeName = typeof(SymbolConverter).AssemblyQualifiedName;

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
            // Created only to supply its Default text when parsing fails.
            Symbol symbol = new Symbol();
            try
            {
                sDefaultValue = Symbol.GetSymbolFromString(sDefaultValue);
            }
            catch (Exception ex)
            {
                if (!this.bReadOnly)
                    Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, 
                        string.Format("Warning: '{0}' default value is not valid ({1}).", 
                        Name, ex.Message));
                sDefaultValue = symbol.Default;
            }
            base.SetDefaultValue(sDefaultValue);
        }
        public override void SetValue(string sValue)
        {
            Symbol symbol = new Symbol();
            try
            {
                sValue = Symbol.GetSymbolFromString(sValue);
                // Set only when parsing succeeds. The Default fallback is still stored on failure,
                // but RegisterProperty then overwrites it with the default value.
                this.bValueDefined = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, 
                    string.Format("Warning: '{0}' default value is not valid ({1}).",
                    Name, ex.Message));
                sValue = symbol.Default;
            }
            base.SetValue(sValue);
        }
    }
    /**
    * Converter from string to string
    **/
    public class SymbolConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            Symbol symbol = new Symbol();

            try
            {
                // Any parse error is rethrown as a new exception carrying only the message,
                // without the original as the inner exception.
                return Symbol.GetSymbolFromString((string)value);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
    }
}
