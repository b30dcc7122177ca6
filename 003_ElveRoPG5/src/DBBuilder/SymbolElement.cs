namespace ElveRo.PG5.DBBuilder
{
  /// <summary>
  /// Used when a symbol name is used in a DB segment
  /// </summary>
  public class SymbolElement : ADBElement
  {
    /// <summary>
    /// is symbol name, e.g. RAA0, DEV_Cpu1_PPP_PORTID
    /// </summary>
    public string SymbolName
    {
      set { _sSymbolName = value; }
      get { return _sSymbolName; }
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="sSymbolName"></param>
    /// <param name="sComment"></param>
    public SymbolElement(string sSymbolName, string sComment)
      : base(sComment)
    {
      _sSymbolName = sSymbolName;
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="sSymbolName"></param>
    public SymbolElement(string sSymbolName)
    {
      _sSymbolName = sSymbolName;
    }

    /// <summary>
    /// overloaded
    /// </summary>
    /// <returns></returns>
    public override string GetValueString()
    {
      return _sSymbolName;
    }

    /// <summary>
    /// overloaded
    /// </summary>
    /// <returns></returns>
    public override string GetValueStringXX7()
    {
      return "";
    }

    /// <summary>
    /// overloaded
    /// </summary>
    /// <returns></returns>
    public override string GetTypeStringXX7()
    {
      return "";
    }

    /// <summary>
    /// overloaded
    /// </summary>
    /// <returns></returns>
    public override int GetValueSize()
    {
      return 4;
    }

    string _sSymbolName;
  }
}
