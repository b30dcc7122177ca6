/*
 * Wraps a text value, quoted with double quotes for PG5 and single quotes for XX7. Its XX7 type is
 * a STRING sized to the current text length, and its byte size is the length plus one.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class StringElement : ADBElement
  {
    /// <summary>
    /// value
    /// </summary>
    public string Value { get { return _sValue; } set { _sValue = value; } }
    /// <summary>
    /// Starts at -1, and nothing in this class changes it, so GetValueSize always uses the length
    /// formula.
    /// </summary>
    int iSize = -1;

    public StringElement(string sValue, string sComment)
      : base(sComment)
    {
      _sValue = sValue;
    }

    public StringElement(string sValue)
    {
      _sValue = sValue;
    }

    public override string GetValueString()
    {
      // The text is placed between the quotes unchanged; quote characters inside it are not
      // escaped.
      return string.Format("\"{0}\"", _sValue);
    }

    public override string GetValueStringXX7()
    {
      return string.Format("'{0}'", _sValue);
    }

    public override string GetTypeStringXX7()
    {
      // Uses the current length, so "ABC" gives "STRING [3]". A null value throws here and in
      // GetValueSize.
      return string.Format("STRING [{0}]", _sValue.Length);
    }

    public override int GetValueSize()
    {
      // "ABC" gives 3 + 1 = 4 bytes.
      if (iSize == -1)
      return _sValue.Length + 1;
      else
      return iSize;
    }

    string _sValue;
  }
}
