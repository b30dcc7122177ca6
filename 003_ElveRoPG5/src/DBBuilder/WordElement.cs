/*
 * Wraps an unsigned 16-bit value as a data block element. PG5 text is decimal, XX7 text is an
 * unpadded W#16# hex literal, and it counts as 2 bytes.
 */
namespace ElveRo.PG5.DBBuilder
{
    public class WordElement : ADBElement
    {
        /// <summary>
        /// Value
        /// </summary>
        public ushort Value { get { return _val; } set { _val = value; } }

        public WordElement(ushort val, string comment) : base(comment) { _val = val; }

        public WordElement(ushort val) { _val = val; }

        public override string GetValueString()
        {
            // Always decimal: there is no hex option here, unlike DWordElement and LIntElement.
            return _val.ToString();
        }

        public override string GetValueStringXX7()
        {
            // 4660 gives "W#16#1234" and 10 gives "W#16#A".
            return string.Format("W#16#{0:X}", _val);
        }

        public override string GetTypeStringXX7()
        {
            return "WORD";
        }

        /// <summary>
        /// always 2
        /// </summary>
        /// <returns></returns>
        public override int GetValueSize()
        {
            return 2;
        }

        ushort _val;
    }
}
