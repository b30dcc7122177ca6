/*
 * Holds compile-time version constants. Each "V" form is the matching plain string with a "V"
 * prefixed, so "2.3.196" becomes "V2.3.196".
 */
namespace ElveRo.PG5
{
  class VERSION_INFO
  {
    public const bool PG5_DOLLAR_VERSION                 = false;
    public const string PG5_MAJOR_MINOR                  = "23";
    public const string PG5_V_MAJOR_MINOR                = "V" + PG5_MAJOR_MINOR;
    public const string PG5_MAJOR_DOT_MINOR              = "2.3";
    public const string PG5_V_MAJOR_DOT_MINOR            = "V" + PG5_MAJOR_DOT_MINOR;
    public const string PG5_MAJOR_DOT_MINOR_DOT_BUILD    = "2.3.196";
    public const string PG5_V_MAJOR_DOT_MINOR_DOT_BUILD  = "V"+PG5_MAJOR_DOT_MINOR_DOT_BUILD;
  }
}
