/*
 * Holds one raw line of IL text. GetDb writes it in PG5 output ahead of the data block lines. It
 * renders as empty text in XX7 and adds nothing to the block size.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class ILElement : ADBElement
  {
    string sILText;

    public string ILText
    {
      get { return sILText; }
      set { sILText = value; }
    }

    public ILElement(string sILText, string sComment)
      : base(sComment)
    {
      this.sILText = sILText;
    }

    public ILElement(string sILText)
    {
      this.sILText = sILText;
    }

    public override string GetValueString()
    {
      return sILText;
    }

    /// <summary>
    /// An empty result means the element adds only a blank line when GetDbXX7 renders it.
    /// </summary>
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
      return 0;
    }
  }
}
