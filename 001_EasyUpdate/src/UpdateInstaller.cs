/*
 * Runs the install of one package on a background thread and reports the result both into the
 * InstallerParams (ErrorCode, ErrorMessage) and through the completion callback, which is invoked
 * on that worker thread. Install walks the stages in order, each guarded by the static State, so a
 * later instance resumes after the last finished stage. Run maps any exception to a CompletionType
 * and an error code. Abort only sets a flag that the stages and device callbacks poll, and prompts
 * reach the UI through the SynchronizationContext captured at construction.
 */
using System;
using System.IO;
using System.Security.Authentication;
using System.Threading;
using System.Windows.Forms;
using ElveRo.WebCommUtils.Maintenance;
using log4net;

namespace EasyUpdate
{
  /// <summary>
  /// How far the install of the current package got. An auth retry starts a new UpdateInstaller,
  /// which skips the steps already done.
  /// </summary>
  public enum InstallState
  {
    None,
    Accessed,
    Prepared,
    Uploaded,
    Restored,
    Done
  }

  public enum CompletionType
  {
    Ok,
    Error,
    Auth
  }

  /// <summary>
  /// Installs the .sprg of a package on a worker thread: check access, stop the PCD (or enter
  /// maintenance mode with -em), make the destination folders, upload, restore (and reboot with
  /// -em). The result goes into the params and to the completion handler.
  /// </summary>
  public class UpdateInstaller
  {
    static readonly ILog log = LogManager.GetLogger("UpdateInstaller");

    private readonly InstallerParams m_param;
    private readonly MaintanableDevice m_device;
    private readonly Action<CompletionType, string> m_done;
    private readonly IProgressMonitor m_monitor;
    private readonly SynchronizationContext m_context;
    /// <summary>
    /// Written by Abort from another thread and polled by the worker; volatile so each read sees
    /// the latest write.
    /// </summary>
    private volatile bool m_aborted;

    /// <summary>
    /// Static, so it outlives an instance: each stage in Install runs only while State is below its
    /// mark and raises it afterwards, so a failure leaves State at the last finished stage.
    /// </summary>
    public static InstallState State { get; set; }

    public UpdateInstaller(InstallerParams param, MaintanableDevice device, Action<CompletionType, string> done, IProgressMonitor monitor)
    {
      m_param = param;
      m_device = device;
      m_done = done;
      m_monitor = monitor;
      // Null when constructed on a thread without a context; then no retry prompt is installed.
      m_context = SynchronizationContext.Current;
    }

    public void Start()
    {
      // Background thread, so it doesn't keep the process alive on its own.
      new Thread(Run) { IsBackground = true, Name = "UpdateInstaller" }.Start();
    }

    public void Abort()
    {
      m_aborted = true;
    }

    private void Run()
    {
      var status = CompletionType.Error;
      string message;
      try
      {
        Install();
        status = CompletionType.Ok;
        m_param.ErrorCode = Program.ErrorCodes.Ok;
        message = "The software was installed successfully.";
      }
      catch (Exception e)
      {
        log.Error("Install failed", e);
        message = e.Message;
        // Checked first, so an exception raised after Abort counts as aborted whatever its type.
        if (m_aborted || e is OperationCanceledException)
        {
          m_param.ErrorCode = Program.ErrorCodes.Aborted;
          message = "The installation was aborted.";
        }
        else if (IsAuthError(e))
        {
          status = CompletionType.Auth;
          m_param.ErrorCode = Program.ErrorCodes.AuthFailed;
          message = "Access denied: " + e.Message;
        }
        else if (e is IOException)
        {
          m_param.ErrorCode = Program.ErrorCodes.CommError;
        }
        else
        {
          m_param.ErrorCode = Program.ErrorCodes.Error;
        }
      }
      m_param.ErrorMessage = message;
      m_done(status, message);
    }

    /// <summary>
    /// True for a ResponseException with one of the listed codes, an FtpJsonException with one of
    /// the access statuses, or an AuthenticationException; any other exception is not an auth
    /// failure.
    /// </summary>
    private static bool IsAuthError(Exception e)
    {
      var response = e as ResponseException;
      if (response != null)
        return response.ResponseCode == "505" || response.ResponseCode == "401" || response.ResponseCode == "403";
      var ftp = e as FtpJsonException;
      if (ftp != null)
        return ftp.Status == FtpJsonStatus.AccessDenied || ftp.Status == FtpJsonStatus.InvalidUserOrGroupId ||
               ftp.Status == FtpJsonStatus.InvalidUserOrGroupAccess;
      return e is AuthenticationException;
    }

    private void Install()
    {
      var parameters = m_param.Parameters;
      var em = parameters.HasOption("em");
      // TrimEnd keeps a single slash: "/app/" and "x.sprg" give "/app/x.sprg".
      var fullName = m_param.Destination.TrimEnd('/') + "/" + m_param.FileName;
      Func<bool> cancel = () => m_aborted;
      // Shows a non-null message and returns the abort flag as the callback's result.
      Func<string, bool> progress = msg =>
        {
          if (msg != null)
            m_monitor.UpdateStatus(msg);
          return m_aborted;
        };

      // One step per Pulse below: four stages, plus the restart with em.
      m_monitor.Initialize(em ? 5 : 4);
      m_device.Monitor = m_monitor;
      // Unattended runs fail on a communication error instead of asking.
      if (m_context != null && !parameters.HasOption("a") && !parameters.HasOption("s"))
        m_device.UserInterventionHandler = AskRetry;

      if (State < InstallState.Accessed)
      {
        // Checked first: entering maintenance mode reports a rejected login as unsupported firmware.
        m_monitor.Pulse("Connecting to the device ...");
        m_device.GetValues("NT-PCD,State");
        State = InstallState.Accessed;
      }
      if (State < InstallState.Prepared)
      {
        m_monitor.Pulse(em ? "Entering maintenance mode ..." : "Stopping the device ...");
        if (em)
          m_device.EnterMaintenanceMode(cancel);
        else
          m_device.Stop(cancel);
        // Turns an abort seen during the device call into OperationCanceledException before State
        // advances, so the stage is not marked done.
        CheckAborted();
        MakeDirectories(m_param.Destination);
        State = InstallState.Prepared;
      }
      if (State < InstallState.Uploaded)
      {
        m_monitor.Pulse("Uploading " + m_param.FileName + " ...");
        // A p of 0.42 shows as "Uploading x.sprg ... 42%".
        m_device.PutFile(m_param.Sprg, m_param.Destination, m_param.FileName,
                         p => progress(string.Format("Uploading {0} ... {1:0}%", m_param.FileName, p * 100)));
        CheckAborted();
        State = InstallState.Uploaded;
      }
      if (State < InstallState.Restored)
      {
        m_monitor.Pulse("Restoring " + fullName + " ...");
        if (em)
        {
          m_device.RestoreEm(fullName, progress);
          m_device.PostRestoreEm(progress);
        }
        else
        {
          m_device.RestorePcd(fullName, progress);
          m_device.PostRestorePcd(progress);
        }
        CheckAborted();
        State = InstallState.Restored;
      }
      // A factory reset leaves the web and FTP access switched off.
      if (m_param.Factory)
        m_device.EnableWebInterface();
      // Unlike the stages, this and the factory step are not guarded by State and run on every
      // attempt that gets this far.
      if (em)
      {
        m_monitor.Pulse("Restarting the device ...");
        m_device.Reboot();
      }
      State = InstallState.Done;
    }

    /// <summary>
    /// Creates each missing prefix of the path in turn: "/a//b/" checks "/a" then "/a/b"; empty
    /// parts are dropped, so an empty destination creates nothing.
    /// </summary>
    private void MakeDirectories(string destination)
    {
      var path = string.Empty;
      foreach (var part in destination.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
      {
        path += "/" + part;
        if (!m_device.DirectoryExists(path))
          m_device.MakeDirectory(path);
      }
    }

    private void CheckAborted()
    {
      if (m_aborted)
        throw new OperationCanceledException();
    }

    /// <summary>
    /// Send blocks the worker until the user closes the box on the context's thread; the result is
    /// true only for Retry, and Cancel stays the default.
    /// </summary>
    private bool AskRetry(string message, MessageType type)
    {
      var answer = DialogResult.Cancel;
      m_context.Send(x => answer = MessageBox.Show(message, Program.AppName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning), null);
      return answer == DialogResult.Retry;
    }
  }
}
