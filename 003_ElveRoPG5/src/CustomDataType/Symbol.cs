using System;

using ElveRo.PG5.XMLTools;

namespace ElveRo.PG5.CustomDataType
{
    /// <summary>
    /// A PG5 symbol name, checked by the same rules as DevTool's symbol check.
    /// </summary>
    public class Symbol
    {
        /// <summary>
        /// No symbol.
        /// </summary>
        public string Default
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Returns the name without surrounding blanks, or throws an Exception whose message tells
        /// the user why the name is not a valid symbol.
        /// </summary>
        public static string GetSymbolFromString(string sSymbol)
        {
            string sName = (sSymbol == null) ? string.Empty : sSymbol.Trim();
            switch ((DevTool.SYMVALID)DevTool.PcdIsSymbolValid(sName, true))
            {
                case DevTool.SYMVALID.OK:
                    return sName;
                case DevTool.SYMVALID.FIRST_CHAR_INVALID:
                    throw new Exception(string.Format("Symbol '{0}': the first character must be a letter (A-Z, a-z).", sName));
                case DevTool.SYMVALID.INVALID_CHARACTERS:
                    throw new Exception(string.Format("Symbol '{0}' holds characters other than letters, digits, '_' and '.'.", sName));
                case DevTool.SYMVALID.RESERVED_WORD:
                    throw new Exception(string.Format("Symbol '{0}' is a reserved word (register, flag or other media address).", sName));
                case DevTool.SYMVALID.SYMBOL_TOO_LONG:
                    throw new Exception(string.Format("Symbol '{0}' is too long.", sName));
                default:
                    throw new Exception(string.Format("Symbol '{0}' is too short.", sName));
            }
        }
    }
}
