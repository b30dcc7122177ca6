using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Net;
using System.Text;

namespace ElveRo.PG5.XmlPropertyGrid
{
    /// <summary>
    /// Specification for an IP address property, converted with IPAddressConverter
    /// </summary>
    public class PropertySpecIPAddress : PropertySpec
    {
        public PropertySpecIPAddress()
            : base()
        {
        }

        public override void RegisterProperty()
        {
            sDotNetType = typeof(string).AssemblyQualifiedName;
            defaultValue  = sDefaultValue;
            
            if (!bValueDefined) sValue = sDefaultValue;
            
            ConverterTypeName = typeof(IPAddressConverter).AssemblyQualifiedName;

            if (!bVisible) attributes = new Attribute[] { new BrowsableAttribute(false) };
            else
            {
                if (bReadOnly) attributes = new Attribute[] { new ReadOnlyAttribute(true) };
            }              
        }

        public override void SetDefaultValue(string sDefaultValue)
        {
            try
            {
                sDefaultValue = IPAddress.Parse(sDefaultValue).ToString();

            }
            catch 
            {
                if (!bReadOnly) Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, String.Format("Warning: '{0}' default value is not valid.", Name));
                sDefaultValue = "0.0.0.0";
            }
            base.SetDefaultValue(sDefaultValue);
        }

        public override void SetValue(string sValue)
        {
            try
            {
                IPAddress.Parse(sValue);
                bValueDefined = true;
            }
            catch 
            {
                Trace.WriteLineIf(XPG_Global.XPG_Switch.TraceWarning, String.Format("Warning: '{0}' value is not valid.", Name));
                sValue = "0.0.0.0";
            }
            
            base.SetValue(sValue);
        }
    }

    public class IPAddressConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // The base result is discarded; only the normalised address is returned.
            base.ConvertFrom(context, culture, value);

            string        input = ((string)value);
            IPAddress     ipAdr;
            
            if (String.IsNullOrEmpty((string)value))
            {
                ipAdr=new IPAddress(0);
                return ipAdr.ToString();
            }

            string[]      IPfield  = input.Split(new char[] { '.' });
            StringBuilder myOutput = new StringBuilder();
            bool          first    = true;

            // remove the beginning '0' (e.g 55->55, 0066->66, etc.)
            foreach (string IPField in IPfield)
            {
                if (first) first = false;
                else myOutput.Append('.');

                string s = IPField.TrimStart(new char[] { '0' });
                if (String.IsNullOrEmpty(s)) s = "0";

                myOutput.Append(s);
            }
            try
            {
                ipAdr = IPAddress.Parse(myOutput.ToString());
            }
            catch(Exception e)
            {
                // The parse error is rethrown as a plain Exception carrying the same message.
                throw new Exception (e.Message);
            }

            return ipAdr.ToString();
        }
    }    
}
