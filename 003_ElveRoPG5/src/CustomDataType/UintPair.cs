using System;

namespace ElveRo.PG5.CustomDataType
{
    /// <summary>
    /// Parses and formats two unsigned integers joined by a separator, e.g. "3,7" becomes {3, 7}.
    /// </summary>
    public class UintPair
    {
        public static readonly char[] cDEFAULT_SEPARATOR = new char[] { ',' };

        private char[] cSeparator;

        /// <summary>
        /// Stays {0, 0}, so DefaultValue gives "0, 0" with the default separator.
        /// </summary>
        uint[] iDefaultValue;

        public UintPair(char[] cSeparator)
        {
            this.cSeparator = cSeparator;
            this.iDefaultValue = new uint[2];
        }
        
        public UintPair()
        {
            this.cSeparator = cDEFAULT_SEPARATOR;
            this.iDefaultValue = new uint[2];
        }
        
        /// <summary>
        /// Separator string
        /// </summary>
        public char[] Separator
        {
            get { return cSeparator; }
            set
            {
                // An empty array is ignored so splitting always has a separator.
                if(value.Length != 0)
                    cSeparator = value;
            }
        }

        public string DefaultValue
        {
            get
            {
                return GetStringFromValues(iDefaultValue);
            }
        }

        /// <summary>
        /// Give an array of uint values matching the input string that represent UINT values 
        /// separated by the chosen separator
        /// </summary>
        /// <exception cref="Exception">Contains an exception descritpion if the format is not valid</exception>
        /// <returns>length of the array is set to 2</returns>
        public uint[] GetValuesFromString(string sValues)
        {
            // The limit of 2 puts everything after the first separator in the second part, so
            // "1,2,3" fails to parse at "2,3" rather than dropping the third value.
            string[] sTemp = sValues.Split(this.cSeparator, 2);
            if (sTemp.Length == 2)
            {
                uint[] iValues = new uint[2];
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        // uint.Parse rejects negative numbers, values above 4294967295 and
                        // non-digit text; the message quotes the part that failed.
                        iValues[i] = uint.Parse(sTemp[i]);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("'{0}' is not a UInt32 valid value: ", sTemp[i]) + ex.Message);
                    }
                }

                // All OK !
                return iValues;
            }

            throw new Exception(string.Format("Format not valid ! (2 uint values separated by '{0}')", new string(cSeparator)));
        }

        /// <summary>
        /// Give the representation in a string of two uint values separated by the chosen separator
        /// </summary>
        /// <param name="iValues">2 values</param>
        public string GetStringFromValues(uint[] iValues)
        {
            // A space follows the separator, e.g. "3, 7". Parsing still accepts this because
            // uint.Parse allows surrounding whitespace.
            return iValues[0].ToString() + new string(cSeparator) + " " + iValues[1].ToString();
        }
    }
}
