/*
 * Wraps a signed 32-bit value. PG5 text is decimal or, when requested, 32-bit hex; XX7 text is an
 * L# literal typed DINT; it counts as 4 bytes.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class LIntElement : ADBElement
  {
    public int Value { get { return _val; } set { _val = value; } }

    /// <summary>
    /// Only this constructor sets _bToHex; DBSourceBuilder.AddLInt uses the other two, so its
    /// elements render in decimal.
    /// </summary>
    public LIntElement(int val, string comment, bool toHex)
      : base(comment)
    {
      _val = val;
      _bToHex = toHex;
    }

    public LIntElement(int val, string comment)
      : base(comment)
    {
      _val = val;
    }

    public LIntElement(int val)
    {
      _val = val;
    }

    public override string GetValueString()
    {
      if (_bToHex)
        return ToHex(_val);
      else
        return _val.ToString();
    }

    public override string GetValueStringXX7()
    {
      // -5 gives "L#-5" and 100 gives "L#100".
      return string.Format("L#{0}", _val);
    }

    public override string GetTypeStringXX7()
    {
      return "DINT";
    }
    /// <summary>
    /// always 4
    /// </summary>
    /// <returns></returns>
    public override int GetValueSize()
    {
      return 4;
    }

    private static string ToHex(int val)
    {
      // Negative values show their 32-bit two's complement: -1 gives "0FFFFFFFFH" and 255 gives
      // "0FFH".
      return "0" + string.Format("{0:X}", val) + "H";
    }
    int _val;
    bool _bToHex;
  }
}
