/*
 * Wraps a signed 16-bit value as a data block element. Negative values render as 16-bit hex in PG5
 * text, every value renders in decimal for XX7, and it counts as 2 bytes.
 */
namespace ElveRo.PG5.DBBuilder
{
    public class IntElement : ADBElement
    {
        public short Value { get { return _iValue; } set { _iValue = value; } }

        public IntElement(short iValue, string sComment) : base(sComment) { _iValue = iValue; }

        public IntElement(short iValue) { _iValue = iValue; }

        public override string GetValueString()
        {
            // Negative values use the 16-bit two's complement hex form: -1 gives "0FFFFH" and -256
            // gives "0FF00H". Zero and positive values stay decimal.
            if (_iValue >= 0)
                return _iValue.ToString();
            else
                return string.Format("0{0}H", _iValue.ToString("X"));
        }

        public override string GetValueStringXX7()
        {
            // XX7 keeps the sign in decimal, so -1 gives "-1".
            return _iValue.ToString();
        }

        public override string GetTypeStringXX7()
        {
            return "INT";
        }

        /// <summary>
        /// always 2
        /// </summary>
        /// <returns></returns>
        public override int GetValueSize()
        {
            return 2;
        }

        short _iValue;                         // ganzahl value
    }
}
