/*
 * Carries a marker text inside the element list. Both renderings return the text unchanged, it has
 * no XX7 type and adds 0 bytes. DBSourceBuilder.GetDbXX7 treats a tag with text "NextSlot" as a
 * slot break instead of rendering it.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class TagElement : ADBElement
  {
    /// <summary>
    /// Value
    /// </summary>
    public string Value { get { return _sValue; } set { _sValue = value; } }

    public TagElement(string sValue, string sComment)
      : base(sComment)
    {
      _sValue = sValue;
    }

    public TagElement(string sValue)
    {
      _sValue = sValue;
    }

    /// <summary>
    /// get string argument
    /// </summary>
    /// <returns></returns>
    public override string GetValueString()
    {
      return _sValue;
    }

    /// <summary>
    /// Any other tag text is written as it stands as one XX7 line.
    /// </summary>
    public override string GetValueStringXX7()
    {
      return _sValue;
    }

    public override string GetTypeStringXX7()
    {
      return "";
    }

    /// <summary>
    /// Size 0 keeps tags from shifting byte totals in DBSourceBuilder.Size.
    /// </summary>
    public override int GetValueSize()
    {
      return 0;
    }

    string _sValue;
  }
}
