namespace ElveRo.PG5.DBBuilder
{
  /// <summary>
  /// To build a DB Struct with version
  /// Used in KeywordDBBuilder
  /// </summary>
  public class DBConfVersion
  {
    private ushort _usDBXStructureVersion;
    private ushort _usCfgUtilityVersion;

    /// <summary>
    /// constructor
    /// </summary>
    public DBConfVersion()
    {
      _usCfgUtilityVersion = 0;
      _usDBXStructureVersion = 0;
    }

    public ushort DBXStructureVersion
    {
      set { _usDBXStructureVersion = value; }
      get { return _usDBXStructureVersion; }
    }

    public ushort CfgUtilityVersion
    {
      set { _usCfgUtilityVersion = value; }
      get { return _usCfgUtilityVersion; }
    }
  }
}
