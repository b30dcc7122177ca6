namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;
    using System.Collections.Specialized;
    using System.Text;

    /// <summary>
    /// This class allows incremental parsing of a name/value string which should
    /// has the following format:
    /// 
    /// name1=value1
    /// name2=value2
    /// 
    /// The parsing of incomplete data can be done by calling parse() with new
    /// bytes received. The end of the data is signalled by an empty line.
    /// 
    /// Overview of the interactions
    /// Client    -   Device
    /// ;Module.Properties
    /// serial=XYZ ...  
    /// version=2.0.0   
    /// (empty line)        
    /// ;OK                 
    /// </summary>
    public class NameValueParser
    {

        /// <summary>
        /// Code page 28591 maps each byte to one char of the same value, so single-byte decoding
        /// never splits a character.
        /// </summary>
        private readonly Encoding encoding;
        private readonly NameValueCollection nvc;
        private bool done;

        private string name;
        private string value;
        private char lastChar;

        /// <summary>
        /// Constructor
        /// </summary>
        public NameValueParser()
        {
            this.encoding = System.Text.Encoding.GetEncoding(28591); //Use the same char encoding as Lanverex.
            // Keys are case-insensitive, so "Serial" and "serial" land in the same entry and the
            // later one wins.
            this.nvc = new NameValueCollection(StringComparer.InvariantCultureIgnoreCase);
            this.done = false;
        }

        /// <summary>
        /// True if the parser finished its work
        /// </summary>
        public bool IsParsingComplete
        {
            get
            {
                return done;
            }
        }

        /// <summary>
        /// Parse one byte.
        /// 
        /// Format: name=value followed by an EOL.
        /// Two EOLs (empty line without name or value) in a row cause the parser
        /// to end.
        /// 
        /// Only alphanumeric characters plus dashes ('-') and underscores ('_') are allowed in the name.
        /// Furthermore, the name cannot be empty or start with a '='.
        /// </summary>
        /// <param name="b">Byte to parse</param>
        /// <exception cref="ParserException">if b cannot be parsed.</exception>
        public void Parse(byte b)
        {
            if (this.done)
            {
                throw new InvalidOperationException("Cannot add new characters once parsing is done.");
            }

            // One byte always yields exactly one char with this encoding, so indexing [0] is safe.
            char ch = this.encoding.GetChars(new byte[] { b })[0];

            if (ch == '\n')
            {
                // A lone '\n' after a pair ends that pair; a second '\n' directly after it ends
                // the message. A '\r' is not treated as an EOL and becomes part of the name or
                // value.
                if (lastChar == '\n')
                {
                    // We have found two EOLs in a row, i.e. the message is done
                    this.done = true;
                }
                else if (this.name != null)
                {
                    // We finished reading one name=value pair
                    if (value == null)
                    {
                        throw new ParserException("Incomplete line. Missing '='.");
                    }
                    if (!IsNameValid(this.name))
                    {
                        throw new ParserException("Name '" + this.name + "'consists invalid characters");
                    }
                    this.nvc[this.name] = this.value;
                    this.name = this.value = null;
                }
            }
            else if (ch == '=' && this.value == null)
            {
                if (this.name == null)
                {
                    // A line starting with '=' is rejected before any name is read.
                    throw new ParserException("Name cannot be empty");
                }
                // An empty value is distinct from null: "a=" followed by EOL stores "a" -> "".
                this.value = string.Empty;
            }
            else if (this.value == null)
            {
                // We haven't read the = yet, that means we are reading the key.
                if (this.name == null)
                {
                    this.name = ch.ToString();
                }
                else
                {
                    this.name += ch.ToString();
                }
            }
            else
            {

                this.value += ch.ToString();
            }

            lastChar = ch;

        }

        /// <summary>
        /// char.IsLetterOrDigit accepts non-ASCII letters too, e.g. the Latin-1 'é' decoded from
        /// byte 0xE9.
        /// </summary>
        private static bool IsNameValid(string name)
        {
            foreach (char ch in name)
            {
                if (!char.IsLetterOrDigit(ch) && ch != '-' && ch != '_')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns parsed name/value pairs.
        /// </summary>
        /// <returns></returns>
        public NameValueCollection GetResult()
        {
            // Partial results are withheld until the terminating empty line has been seen.
            if (!done)
            {
                throw new InvalidOperationException("Result is only available once parsing is done.");
            }
            return nvc;
        }

    }
}
