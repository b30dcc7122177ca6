using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace EasyUpdate
{
  /// <summary>
  /// Entry point. The process exit code is the ErrorCode of the last install, which the wizard
  /// reads back as an ErrorCodes value.
  /// </summary>
  public static class Program
  {
    public enum ErrorCodes
    {
      NO_ERROR = 0,
      Ok = NO_ERROR,
      Error = 100,
      NoUsbDrv = 101,
      NoUsbDev = 102,
      TooManyUsbDev = 103,
      BadIp = 104,
      // The package given on the command line could not be read (DoLoad exits with 105).
      BadPackage = 105,
      BadZipFile = 106,
      BadSpgrPackage = 107,
      AuthFailed = 108,
      CommError = 109,
      Aborted = 110
    }

    public static ProgramParameters ProgramParameters { get; private set; }

    public static ErrorCodes ErrorCode { get; set; }

    public static string ErrorMessage { get; set; }

    public static string LogFileName { get; private set; }

    public static string AppName
    {
      get { return "Easy Update"; }
    }

    private static System.Threading.Timer exitTimer;

    [STAThread]
    public static int Main(string[] args)
    {
      ProgramParameters = new ProgramParameters(args);
      SetupLog();

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      var form = new EasyUpdate();
      // Mono does not end Application.Run when the form is closed under a nested modal loop, so
      // the process is ended shortly after the form closed.
      form.FormClosed += (s, e) => exitTimer = new System.Threading.Timer(x => Environment.Exit((int)ErrorCode), null, 1500, Timeout.Infinite);
      Application.Run(form);
      return (int)ErrorCode;
    }

    private static void SetupLog()
    {
      LogFileName = Path.Combine(Path.GetTempPath(), "EasyUpdate.log");
      var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
      var appender = new FileAppender { File = LogFileName, AppendToFile = true, Layout = layout };
      layout.ActivateOptions();
      appender.ActivateOptions();
      BasicConfigurator.Configure(appender);
    }
  }
}
