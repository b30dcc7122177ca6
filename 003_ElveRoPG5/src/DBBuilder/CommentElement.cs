/*
 * A data block element that carries only comment text. Both renderings return Comment, it has no
 * XX7 type and it adds nothing to the block size.
 */
namespace ElveRo.PG5.DBBuilder
{
  public class CommentElement : ADBElement
  {

    public CommentElement(string comment)
      : base(comment)
    {

    }

    public override string GetValueString()
    {
      return Comment;
    }

    public override string GetValueStringXX7()
    {
      return Comment;
    }

    public override string GetTypeStringXX7()
    {
      return "";
    }

    /// <summary>
    /// always 0
    /// </summary>
    /// <returns></returns>
    public override int GetValueSize()
    {
      return 0;
    }

  }
}
