namespace ElveRo.PG5.DBBuilder
{
  /// <summary>
  /// One entry of a data block: its IL line and its XX7 declaration line.
  /// </summary>
  public abstract class ADBElement
  {
    protected ADBElement()
    {
    }

    protected ADBElement(string comment)
    {
      Comment = comment;
    }

    public string Comment { get; set; }

    public abstract string GetValueString();
    public abstract string GetValueStringXX7();
    public abstract string GetTypeStringXX7();
    public abstract int GetValueSize();

    public virtual int GetDbSize()
    {
      return GetValueSize();
    }

    /// <summary>
    /// IL line: the value, then the comment after a semicolon; a comment entry is the comment alone.
    /// </summary>
    public override string ToString()
    {
      if (this is CommentElement)
        return "; " + Comment;
      if (string.IsNullOrEmpty(Comment))
        return GetValueString();
      return string.Format("{0}\t; {1}", GetValueString(), Comment);
    }

    /// <summary>
    /// XX7 line: format gets {0} slot number, {1} type, {2} value, {3} comment. Entries without an
    /// XX7 type give their value as a comment line, or an empty line.
    /// </summary>
    public virtual string ToStringXX7(string format, ref int slotNumber)
    {
      string sValue = GetValueStringXX7();
      if (GetTypeStringXX7().Length == 0)
        return string.IsNullOrEmpty(sValue) ? "" : "// " + sValue;
      return string.Format(format, slotNumber, GetTypeStringXX7(), sValue, Comment);
    }
  }
}
