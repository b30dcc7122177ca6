/*
 * Validates password text entered into the property grid. The sentinel
 * XPG_Global.sPASSWORD_DEFINED passes through unchecked. Any other value must contain only
 * uppercase letters and digits, be no longer than XPG_Global.iPASSWORD_MAXLENGTH and not be empty;
 * otherwise an exception with the reason is thrown.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;

namespace ElveRo.PG5.XmlPropertyGrid
{
    public class PasswordConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object konv = base.ConvertFrom(context, culture, value);
            string output = konv as string;

            if (output == XPG_Global.sPASSWORD_DEFINED)
                return konv;

            // The character check runs before the length checks, so an over-long value that also
            // contains a lowercase letter reports the character error.
            if (Regex.IsMatch(output, "[^A-Z\\d]"))
            {
                throw new Exception("Password not valid. Only characters 'A' to 'Z' and '0' to '9' are valid.");
            }
            else if (output.Length > XPG_Global.iPASSWORD_MAXLENGTH)
            {
                throw new Exception("Password too long.");
            }
            else if (output.Length == 0)
            {
                throw new Exception("Missing password.");
            }
            return konv;
        }
    }
}
