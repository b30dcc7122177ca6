using System.IO;

namespace EasyUpdate
{
  /// <summary>
  /// What one package install needs, and its result. Kept across auth retries, so RetryCont counts
  /// the failed logins of this install.
  /// </summary>
  public class InstallerParams
  {
    public InstallerParams(string destination, string fileName, Stream sprg, ProgramParameters parameters, bool factory)
    {
      Destination = destination;
      FileName = fileName;
      Sprg = sprg;
      Parameters = parameters;
      Factory = factory;
    }

    public string Destination { get; private set; }

    public string FileName { get; private set; }

    public Stream Sprg { get; private set; }

    public ProgramParameters Parameters { get; private set; }

    public bool Factory { get; private set; }

    public Program.ErrorCodes ErrorCode { get; set; }

    public string ErrorMessage { get; set; }

    public int RetryCont { get; set; }
  }
}
