/*
 * Wraps an unsigned 32-bit value as a data block element. It renders in decimal or, on request, in
 * hex for PG5 source, always as a DW#16# hex literal for XX7, and counts as 4 bytes.
 */
namespace ElveRo.PG5.DBBuilder
{
    public class DWordElement : ADBElement
    {
        /// <summary>
        /// Value
        /// </summary>
        public uint Value { get { return _val; } set { _val = value; } }

        /// <summary>
        /// Only this constructor sets _bToHex. The other two leave it false, so the PG5 text is
        /// decimal.
        /// </summary>
        public DWordElement(uint val, string comment, bool toHex) : base(comment) { _val = val; _bToHex = toHex; }

        public DWordElement(uint val, string comment) : base(comment) { _val = val; }

        public DWordElement(uint val) { _val = val; }

        public override string GetValueString()
        {
            if (_bToHex) 
                return ToHex(_val); 
            else 
                return _val.ToString();
        }

        public override string GetValueStringXX7()
        {
            // Not padded: 255 gives "DW#16#FF".
            return string.Format("DW#16#{0:X}", _val);
        }

        public override string GetTypeStringXX7()
        {
            return "DWORD";
        }

        /// <summary>
        /// always 4
        /// </summary>
        /// <returns></returns>
        public override int GetValueSize()
        {
            return 4;
        }

        private static string ToHex(uint val)
        {
            // 255 gives "0FFH" and 0xABCD gives "0ABCDH": a leading 0, upper-case digits and an H
            // suffix.
            return string.Format("0{0:X}H", val);
        }

        uint _val;
        bool _bToHex;
    }
}
