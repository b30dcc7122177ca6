/*
 * Right-pads the first argument to a given length for $pad. Unlike lpad, a null text gives null,
 * as does a non-integer length. Text already at least that long comes back unshortened, and a
 * missing or empty third argument pads with spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// This function pad string to a certain length with another string
    /// if the 2nd param is zero-length string any white space will be used as pad.
    /// </summary>
    public class Pad : Func
    {
        public Pad()
            : base()
        {
        }

        public override Func CreateNewObject()
        {
            return new Pad();
        }

        public override string GetReplacedValue(List<Object> _params)
        {
            if (_params.Count < 2)
                return null;

            string s = (string)_params[0];
            if (s == null)
            {
                return null;
            }

            int length;
            if (!int.TryParse((string)_params[1], System.Globalization.NumberStyles.Integer, null, out length))
            {
                return null;
            }
            if (s.Length >= length)
            {
                return s;
            }
            //pad right with whitepace
            string padChar = " ";
            if (_params.Count > 2)
            {
                padChar = (string)_params[2];
                if (string.IsNullOrEmpty(padChar))
                {
                    padChar = " ";
                }
            }
            StringBuilder result = new StringBuilder(s);
            // The starting pad index is the needed count modulo the pad length; it then walks
            // backwards and wraps to the last character. Example: text "x", length 4 and pad "ab"
            // need 3, start at 3 % 2 = 1 and append b, a, b, giving "xbab".
            int idxpad = (length - s.Length) % padChar.Length;
            while (result.Length < length)
            {
                result.Append(padChar[idxpad--]);
                if (idxpad < 0)
                {
                    idxpad = padChar.Length - 1;
                }
            }
            return result.ToString();
        }

        public override string GetName()
        {
            return "pad";
        }

        public override string GetTemplate()
        {
            return "$pad(string,length,rightpad)";
        }

        public override string GetHelp()
        {
            return "";
        }
    }
}
