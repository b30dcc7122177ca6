/*
 * Left-pads the first argument to a given length for $lpad. A null text counts as empty and a
 * non-integer length gives null. Text that is already at least that long is returned unshortened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElveRo.PG5.AdvancedTextFormatting
{
    /// <summary>
    /// This function left-pad string to a certain length with another string
    /// if the 2nd param is zero-length string any white space will be used as pad.
    /// </summary>
    public class LPad : Func
    {
        public LPad()
            : base()
        {
        }

        public override Func CreateNewObject()
        {
            return new LPad();
        }

        public override string GetReplacedValue(List<Object> _params)
        {
            if (_params.Count < 2)
                return null;

            string s = (string)_params[0];
            if (s == null)
                s = string.Empty;

            int length;
            if (!int.TryParse((string)_params[1], System.Globalization.NumberStyles.Integer, null, out length))
            {
                return null;
            }
            if (s.Length >= length)
            {
                return s;
            }
            //pad left with whitepace
            string padChar = " ";
            // A third argument that is missing, null or empty falls back to a single space.
            if (_params.Count > 2)
            {
                padChar = (string)_params[2];
                if (string.IsNullOrEmpty(padChar))
                {
                    padChar = " ";
                }
            }
            StringBuilder padString = new StringBuilder();
            // Pad characters are taken from the end of the pad string backwards and cycle.
            // Example: text "7", length 4 and pad "ab" need 3 characters, b, a, b, giving "bab7";
            // with pad "0" and length 3 the result is "007".
            int idxpad = padChar.Length - 1;
            while (padString.Length < length - s.Length)
            {
                padString.Append(padChar[idxpad--]);
                if (idxpad < 0)
                {
                    idxpad = padChar.Length - 1;
                }
            }
            padString.Append(s);
            return padString.ToString();
        }

        public override string GetName()
        {
            return "lpad";
        }

        public override string GetTemplate()
        {
            return "$lpad(string,length,leftpad)";
        }

        public override string GetHelp()
        {
            return "";
        }
    }
}
