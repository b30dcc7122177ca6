/*
 * Pairs a symbol type with an integer value as one data block entry. PG5 text is the type's text
 * from SymbolDefinition.GetSymbolTypeString, a space and the number in decimal. XX7 text and type
 * are empty. It counts as 4 bytes both in GetValueSize and in the GetDbSize override.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class MediaElement : ADBElement
  {

    public int Value
    {
      get { return _iValue; }
      set { _iValue = value; }
    }

    public PG5.SymbolDefinitionBuilder.SymbolType MediaType
    {
      get { return _mediaType; }
      set { _mediaType = value; }
    }

    public MediaElement(PG5.SymbolDefinitionBuilder.SymbolType mediaType, int iValue, string sComment)
      : base(sComment)
    {
      _iValue = iValue;
      _mediaType = mediaType;
    }

    public MediaElement(PG5.SymbolDefinitionBuilder.SymbolType mediaType, int iValue)
    {
      _iValue = iValue; 
      _mediaType = mediaType;
    }

    public override string GetValueString()
    {
      // The two parts are joined by one space, and the value is always decimal, including any
      // minus sign.
      return string.Format("{0} {1}", PG5.SymbolDefinitionBuilder.SymbolDefinition.GetSymbolTypeString(_mediaType), _iValue.ToString());
    }

    public override string GetValueStringXX7()
    {
      return "";
    }

    public override string GetTypeStringXX7()
    {
      return "";
    }

    public override int GetValueSize()
    {
      return 4;
    }

    /// <summary>
    /// The only element in this document that overrides GetDbSize, returning the same 4 as
    /// GetValueSize.
    /// </summary>
    public override int GetDbSize()
    {
      return 4;
    }

    int _iValue;                         // ganzahl value
    PG5.SymbolDefinitionBuilder.SymbolType _mediaType;    // e.g. SymbolType.RAAO
  }
}
