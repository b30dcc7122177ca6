/*
 * Wraps one unsigned byte as a data block element. PG5 source shows it in decimal, XX7 source
 * shows it as an unpadded hex literal, and it adds 1 byte to the block size.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class ByteElement : ADBElement
  {
    public ByteElement(byte val, string comment)
      : base(comment)
    {
      _byVal = val;
    }

    /// <summary>
    /// Without a comment argument, the base class's parameterless constructor runs.
    /// </summary>
    public ByteElement(byte val)
    {
      _byVal = val;
    }

    /// <summary>
    /// property value
    /// </summary>
    public byte Value { get { return _byVal; } set { _byVal = value; } }

    public override string GetValueString()
    {
      return _byVal.ToString();
    }

    public override string GetValueStringXX7()
    {
      // Hex digits are not padded, so 10 gives "B#16#A" and 255 gives "B#16#FF".
      return string.Format("B#16#{0:X}", _byVal);
    }

    public override string GetTypeStringXX7()
    {
      return "BYTE";
    }

    /// <summary>
    /// always 1
    /// </summary>
    /// <returns></returns>
    public override int GetValueSize()
    {
      return 1;
    }

    byte _byVal;
  }
}
