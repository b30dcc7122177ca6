namespace ElveRo.PG5.DBBuilder
{
  /// <summary>
  /// Double word given by a constant or symbol name rather than a number; the text is copied into
  /// both output formats unchanged.
  /// </summary>
  public class DWordConstElement : ADBElement
  {
    /// <summary>
    /// Value
    /// </summary>
    public string Value { get { return _sConstantName; } set { _sConstantName = value; } }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="val"></param>
    /// <param name="comment"></param>
    /// <param name="toHex"></param>
    public DWordConstElement(string val, string comment, bool toHex)
      : base(comment)
    {
      _sConstantName = val;
      _bToHex = toHex;
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="val"></param>
    /// <param name="comment"></param>
    public DWordConstElement(string val, string comment)
      : base(comment)
    {
      _sConstantName = val;
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="val"></param>
    public DWordConstElement(string val)
    {
      _sConstantName = val;
    }

    /// <summary>
    /// get string
    /// </summary>
    /// <returns></returns>
    public override string GetValueString()
    {
      return _sConstantName;
    }

    
    public override string GetValueStringXX7()
    {
      return _sConstantName;
    }

    /// <summary>
    /// Declared as DWORD in XX7 whatever the name resolves to.
    /// </summary>
    public override string GetTypeStringXX7()
    {
      return "DWORD";
    }

    /// <summary>
    /// 4 Bytes length
    /// </summary>
    /// <returns></returns>
    public override int GetValueSize()
    {
      // Counted as 4 bytes toward the block size, so the named constant must fit in a double word.
      return 4;
    }

    string _sConstantName;
    bool _bToHex;
  }
}
