/*
 * Installs an update package onto a device over USB or TCP/IP. The constructor reads command-line
 * options. DoLoad and GetOptionsFromZip turn the chosen package into m_options, which the controls
 * and UpdateBtnStart then reflect. DoInstall picks a connection factory and extracts the package's
 * .sprg entry into memory, and DoUpdate hands it with the m_options credentials to an
 * UpdateInstaller behind a progress dialog. OnUpdateDone runs on another thread and marshals back
 * through m_context to close that dialog, retry after an authentication failure, report the
 * result, or close the form in auto mode; OnFormClosed passes the final error code to Program.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ElveRo;
using Ionic.Zip;
using Ionic.Crc;
using ElveRo.WebCommUtils;
using ElveRo.WebCommUtils.Comm.HttpClient;
using ElveRo.WebCommUtils.Maintenance;
using ElveRo.WebCommUtils.Logging;
using System.Runtime.InteropServices;

using log4net;

using System.Net;
using System.Threading;

namespace EasyUpdate
{
  public partial class EasyUpdate : Form
  {
    static readonly ILog log = LogManager.GetLogger("EasyUpdate");

    /// <summary>
    /// Captured in the constructor on the UI thread, so Send and Post from the installer's
    /// completion callback run on that thread.
    /// </summary>
    private readonly SynchronizationContext m_context;

    private ProgressMonitorDialog progress;

    private Options m_options;
    private string m_zipFilelName;
    private string m_zipFileDirectory;
    private InstallerParams m_param;
    /// <summary>
    /// Full path of the last package whose options loaded with Ok set; tbFileName_TextChanged
    /// compares typed names with it to avoid reloading the same file.
    /// </summary>
    private string m_loadedZipFileName;
    /// <summary>
    /// Stays null until an address is resolved; DoInstall only resolves the text box itself while
    /// this is null, as in auto mode.
    /// </summary>
    private IPAddress m_ipAddress = null;
    private bool m_usb = false;
    private string m_strHostName;

    private IRequestFactory m_requestFactory;

    /// <summary>
    /// Holds the extracted .sprg content; DoUpdate rewinds it before wrapping it in
    /// InstallerParams.
    /// </summary>
    private Stream m_memstream = null;
    private bool m_autorun = false;
    private bool m_silent = false;
    private string m_pcdFilename = null;
    private bool m_factory = false;
    /// <summary>
    /// Cleared while code writes tbFileName.Text so that tbFileName_TextChanged ignores those
    /// writes and does not reload the package.
    /// </summary>
    private bool m_zipFileChanged = true;
    /// <summary>
    /// Null marks the next DoUpdate call as the first for a package, which builds fresh
    /// InstallerParams; authentication retries find it set and reuse m_param.
    /// </summary>
    private MaintanableDevice maintanableDevice = null;
    private UpdateInstaller ui = null;
    
    public EasyUpdate()
    {
      InitializeComponent();

      // Option 0 is the package path given as the first argument; an empty value makes DoLoad
      // start with no package.
      m_zipFilelName = Program.ProgramParameters.GetOption(0) ?? string.Empty;
      m_usb = Program.ProgramParameters.HasOption("usb");
      m_autorun = Program.ProgramParameters.HasOption("a");
      m_silent = Program.ProgramParameters.HasOption("s");
      m_strHostName = Program.ProgramParameters.GetOption("ip") ?? string.Empty;
      m_factory = Program.ProgramParameters.HasOption("factory");

      m_ipAddress = null;

      m_context = SynchronizationContext.Current;
    }

    private void DoLoad()
    {
      this.SetupSystemMenu();

      this.toolTip1.SetToolTip(this.tbFileName, "");
 
      // With a package argument, the connection comes from the ip option first, then the usb flag,
      // then the package's own Port and IpAddress.
      if (!string.IsNullOrEmpty(m_zipFilelName))
      {
        // Writing tbFileName.Text below would otherwise fire tbFileName_TextChanged and load the
        // package a second time.
        m_zipFileChanged = false;
        try
        {
          this.tbFileName.Text = Path.GetFileName(m_zipFilelName);
          this.m_zipFileDirectory = Path.GetDirectoryName(m_zipFilelName);
          m_options = GetOptionsFromZip();
        }
        catch (Exception)
        {
          m_options = null;
        }
        m_zipFileChanged = true;

        if (m_options != null)
        {
          this.ApplyFactoryRules();

          if (this.m_strHostName != string.Empty)
          {
            this.commType.Text = "TCP/IP";
            this.tbIpAddr.Text = m_strHostName;
          }
          else if (this.m_usb)
          {
            this.commType.Text = "USB";
          }
          else
          {
            this.commType.Text = this.m_options.Port;
            this.tbIpAddr.Text = this.m_options.IpAddress;
          }
        }
        else if (m_autorun)
        {
          // A package argument whose options cannot be read ends the process at once with
          // BadPackage, in both auto and interactive mode.
          Environment.Exit((int)Program.ErrorCodes.BadPackage);
        }
        else
        {
          Environment.Exit((int)Program.ErrorCodes.BadPackage);
        }
      }
      else
      {
        // No package yet: Browse starts in the current directory and the package-dependent
        // controls stay hidden.
        this.m_zipFileDirectory = Environment.CurrentDirectory;
        this.lblOptions.Visible = false;
        this.m_options = null;
        this.chkFactoryReset.Visible = false;
      }

      // Auto mode installs only when the package options are Ok, so a bad package never starts an
      // unattended install.
      if (this.m_options != null && this.m_options.Ok)
      {
        if (this.m_autorun)
        {
          log.Info("Start in auto mode");
          Program.ErrorCode = DoInstall();
          // Errors found before the installer starts end the run here; otherwise OnUpdateDone does.
          if (this.m_param == null)
            this.m_context.Post(x => Close(), null);
        }
      }
    }

    private void EasyUpdate_Load(object sender, EventArgs e)
    {
      log.Info("Loading application " + System.Reflection.Assembly.GetExecutingAssembly().ToString());
      DoLoad();
    }
 
    #region Event handlers

    private void commType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The IP label and box are shown only for TCP/IP; the USB choice needs no address.
      var isUsbConnection = this.UsbCommTypeSelected();

      this.lblIpAddr.Visible = this.tbIpAddr.Visible = !isUsbConnection;

      UpdateBtnStart();
    }

    private void tbIpAddr_TextChanged(object sender, EventArgs e)
    {
      this.UpdateBtnStart();
    }

    private void UpdateBtnStart()
    {
      // The Install button needs a connection (USB, or non-blank address text), an existing
      // package file and options that loaded with Ok set.
      bool okConnection = this.UsbCommTypeSelected() || !string.IsNullOrWhiteSpace(tbIpAddr.Text);

      this.btnInstall.Enabled = okConnection && 
                                !string.IsNullOrEmpty(m_zipFilelName) && 
                                File.Exists(m_zipFilelName) && 
                                m_options != null && 
                                m_options.Ok;

      // The tooltip title shows the full package path while the box shows only the file name; it
      // is blanked when the file is gone.
      toolTip1.ToolTipTitle = !string.IsNullOrEmpty(m_zipFilelName) && 
                              File.Exists(m_zipFilelName) ? m_zipFilelName : string.Empty;

      // Encrypted packages hide the Options link, so their settings cannot be edited through
      // OptionDialog.
      this.lblOptions.Visible = this.m_options != null && 
                                this.m_options.Ok && 
                                !this.m_options.Encrypted;
    }

    private bool UsbCommTypeSelected()
    {
      return this.commType.Text == "USB";
    }

    private void btnInstall_Click(object sender, EventArgs e)
    {
      var orgCursor = this.Cursor;
      this.Cursor = Cursors.WaitCursor;

      var orgInstallBtnState = this.btnInstall.Enabled;
      this.btnInstall.Enabled = false;

      IPAddress[] ipAdr = null;
      try
      {
        // The text is resolved on every click, and the first address returned is stored so
        // DoInstall skips its own lookup.
        ipAdr = Dns.GetHostAddresses(this.tbIpAddr.Text);
        m_ipAddress = ipAdr[0];
        log.InfoFormat("Manual start: Ip address = {0} for host {1}", m_ipAddress, this.tbIpAddr.Text);
      }
      catch (Exception ex)
      {
        log.ErrorFormat("Check {0}: {1}", this.tbIpAddr.Text, ex.Message);
      }
      
      if (ipAdr == null || ipAdr.Length == 0)
      {
        this.Cursor = orgCursor;
        MessageBox.Show(this, "Invalid IP Address of host name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // The button state is restored before the confirmation, so answering No leaves the form as
      // it was.
      this.Cursor = orgCursor;
      this.btnInstall.Enabled = orgInstallBtnState;

      if (MessageBox.Show(this, "Do you really want to continue installing the new software?", "WARNING: Some data may be lost.",
                          MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
        return;

      DoInstall();
    }

    /// <summary>
    /// Copies the installer's result to Program so the process can report it after the form closes.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (this.m_param != null)
      {
        Program.ErrorCode = this.m_param.ErrorCode;
        Program.ErrorMessage = this.m_param.ErrorMessage;
      }

      base.OnFormClosed(e);
    }

    #endregion

    #region Installation

    private Program.ErrorCodes CheckUsbDevice()
    {
      // Check driver
      var ret = Program.ErrorCodes.Ok;
      // A failed driver check leaves the result at NoUsbDrv; only the device count checks below
      // can replace it, and only with another error.
      if (UsbId.CheckLanverex(true) == false)
      {
        // Try to install driver?
        ret = Program.ErrorCodes.NoUsbDrv;
        // Auto mode cannot ask the user, so a missing driver ends the check here.
        if (m_autorun)
          return ret;
        // Ask the user if he wants to install the drv
        if (MessageBox.Show(this, "USB driver is not installed, press Yes to install the driver", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
        {
          ret = Program.ErrorCodes.NoUsbDrv; // Assume an error
          var drv = new InstallUsbDrv();
          if (drv.Unpack())
          {
            // Install result 1 means a reboot is needed, 2 or 3 mean failure, and any other value
            // is logged as success.
            switch (drv.Install())
            {
              case 1:
                MessageBox.Show(this, "Driver was installed correctly but you need to reboot the computer before you can use it.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                break;
              case 2:
              case 3:
                MessageBox.Show(this, "Driver was not installed correctly.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                break;
              default:
                log.Info("USB driver installed OK");
                break;
            }
          }
        }

      }

      // Check USB devices
      var df = new ElveRo.WebCommUtils.Comm.UsbDriver.DeviceFinder();
      df.SetLogHandler(Log);
      var devs = df.FindDevices(ElveRo.WebCommUtils.Comm.UsbDriver.QueryOptions.VendorId | ElveRo.WebCommUtils.Comm.UsbDriver.QueryOptions.DevicePath);
      // Exactly one device must be attached; two or more give TooManyUsbDev and none gives
      // NoUsbDev.
      if (devs.Count > 1)
      {
        ret = Program.ErrorCodes.TooManyUsbDev;
        if (!m_autorun)
          MessageBox.Show(this, "More than one Lanverex(r) USB devices connected.\nPlease disconnect all except to one you would like to update.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      if (devs.Count == 0)
      {
        ret = Program.ErrorCodes.NoUsbDev;
        if (!m_autorun)
          MessageBox.Show(this, "No USB device detected", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      // The found devices are only counted here, so each is disposed before returning.
      foreach (var d in devs)
        d.Dispose();

      return ret;
    }

    private Program.ErrorCodes DoInstall()
    {
      // First, create an object which can be used to connect to the PCD
      if (this.UsbCommTypeSelected())
      {
        // Any USB check error stops the install before a connection factory is created.
        var ret = this.CheckUsbDevice();
        if (ret != Program.ErrorCodes.Ok)
          return ret;
        // Now ask for the device
        this.m_requestFactory = new UsbSBusRequestFactory();
      }
      else
      {
        // Check the entered Ip address, either as IP address or host name
        if (this.m_ipAddress == null)
        {
          IPAddress[] ipAdr = null;
          try
          {
            // A blank host is no address (as in UpdateBtnStart), although Dns would give the local one.
            ipAdr = string.IsNullOrWhiteSpace(this.tbIpAddr.Text) ? null : Dns.GetHostAddresses(this.tbIpAddr.Text);
            m_ipAddress = ipAdr[0];
            log.InfoFormat("Ip address = {0} for host {1}", m_ipAddress, this.tbIpAddr.Text);
          }
          catch (Exception ex)
          {
            log.ErrorFormat("Check {0}: {1}", this.tbIpAddr.Text, ex.Message);
          }
          if (ipAdr == null || ipAdr.Length == 0)
          {
            if (!m_autorun)
            {
              MessageBox.Show(this, "Invalid IP Address of host name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return Program.ErrorCodes.BadIp;
          }
        }
        // The device is reached over HTTP on port 80, unless -port gives another one.
        m_requestFactory = new TcpRequestFactory(m_ipAddress, int.Parse(Program.ProgramParameters.GetOption("port") ?? "80"));
      }

      ZipFile zip = null;
      m_pcdFilename = null;
      this.m_memstream = null;
      IntPtr up = IntPtr.Zero;
      try
      {
        // Must be a valid zip file
        zip = ZipFile.Read(m_zipFilelName);
        // Only the first entry whose name ends in .sprg, ignoring case, is extracted; encrypted
        // entries are read with the package password.
        foreach (ZipEntry x in zip)
        {
          if (x.FileName.ToLower().EndsWith(".sprg"))
          {
            this.m_pcdFilename = x.FileName;
            this.m_memstream = new MemoryStream();
            if (x.UsesEncryption)
            {
              Options.ExtractWithPassword(x, this.m_memstream, Options.zipPassword);
            }
            else
            {
              x.Extract(this.m_memstream);
            }

            break;
          }
        }
      }
      catch (ZipException zipE)
      {
        log.Error(zipE.Message);
        if (!m_autorun)
        {
          MessageBox.Show(this, zipE.Message, "Error opening file", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        return Program.ErrorCodes.BadZipFile;
      }
      finally
      {
        if (up != IntPtr.Zero)
          Marshal.ZeroFreeBSTR(up);
        if (zip != null)
          zip.Dispose();
      }

      // A package without a .sprg entry never creates the stream, so it is rejected here.
      if (m_memstream == null)
      {
        log.Error("Invalid sprg file in package");
        if (!m_autorun)
        {
          MessageBox.Show(this, "Invalid sprg file in package", "Error processing file", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        return Program.ErrorCodes.BadSpgrPackage;
      }

      // Resets the installer's shared state and forces DoUpdate to build new parameters from this
      // extraction.
      UpdateInstaller.State = InstallState.None; // We're at the start
      // A new package gets new parameters in DoUpdate.
      this.maintanableDevice = null;

      return DoUpdate();
    }

    private Program.ErrorCodes DoUpdate()
    {
      bool isFirstUpdateCall = maintanableDevice == null;

      // The device object is rebuilt on each call, so a retry uses the credentials in m_options at
      // that moment; an empty service key is passed as null and the web password in upper case.
      this.maintanableDevice = new MaintanableDevice(this.m_requestFactory)
      {
        FtpUser = this.m_options.FtpUser,
        FtpPassword = this.m_options.FtpPassword,
        WebServerPassword = this.m_options.WebServerPassword.ToUpper(),
        ServiceKey = this.m_options.ServiceKey == string.Empty ? null : this.m_options.ServiceKey,
        FactoryReset = this.m_factory
      };

      // Set the logging method used by the above components
      this.maintanableDevice.SetLogHandler(Log);

      progress = new ProgressMonitorDialog(m_context);
      try
      {
        if(isFirstUpdateCall)
        {
          m_memstream.Seek(0, SeekOrigin.Begin);
          // The target name is the package's Filename option when set, else the .sprg entry's
          // name, reduced to its file name in both cases.
          this.m_param = new InstallerParams(this.m_options.Destination, Path.GetFileName((string.IsNullOrEmpty(this.m_options.Filename) ? this.m_pcdFilename : this.m_options.Filename)),
                                             this.m_memstream, Program.ProgramParameters, this.m_factory);
        }

        this.ui = new UpdateInstaller(this.m_param, this.maintanableDevice, this.OnUpdateDone, progress);

        // Aborting the progress dialog aborts the running installer.
        progress.Aborted += (object a, EventArgs b) => { this.ui.Abort(); };
        this.ui.Start();
        // The form stays disabled until OnUpdateDone enables it again on the UI thread.
        this.Enabled = false;
        progress.ShowDialog(this);
      }
      catch (Exception e)
      {
        log.Error("UpdateInstaller failed", e);
        return Program.ErrorCodes.Error;
      }
      // Reads the error code after the progress dialog's ShowDialog returns; DoLoad stores it as
      // Program.ErrorCode.
      return this.m_param.ErrorCode;
    }

    private void OnUpdateDone(CompletionType status, string message)
    {
      // This is the completion handler, called from different thread
      // Do not access the dialog in this thread
      this.m_context.Send(_ =>
        {
          if (this.progress != null)
            this.progress.Close();
        }, null);

      if (status == CompletionType.Auth)
      {
        // The retry is posted, so it runs on the UI thread after this callback returns rather than
        // inside it.
        this.m_context.Post(_ =>
          {
            // Show the auth dialog only if we have not tried to log in earlier
            DialogResult res = DialogResult.Cancel;
            // The first authentication failure retries once with the current credentials and no
            // prompt. The next two failures each show the error and an auth dialog (none with -s).
            // When RetryCont reaches 3, or with -s, res stays Cancel and the attempt ends.
            if (this.m_param.RetryCont == 0)
            {
              this.m_param.RetryCont++;
              res = DialogResult.OK;
            }
            else if (this.m_param.RetryCont < 3 && !m_silent)
            {
              this.m_param.RetryCont++;
              MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

              if (!this.m_factory)
              {
                AuthDialogSk ad = new AuthDialogSk(this.m_options);
                res = ad.ShowDialog(this);
              }
              else
              {
                AuthDialog ad = new AuthDialog(this.m_options);
                res = ad.ShowDialog(this);
              }
            }

            if (res == DialogResult.OK) // Try again
            {
              DoUpdate();
            }
            else // Nope, cancelled
            {
              if (m_autorun)
              {
                log.InfoFormat("Autocomplete: {0}", message);
                m_context.Post(y => Close(), null);
              }
            }
            this.Enabled = true;
          }, null);
      }
      else
      {
        // Any result other than an authentication failure resets the retry count, so the next
        // install starts with a silent first retry again.
        this.m_param.RetryCont = 0;
        // A successful auto-mode run closes the form without a message; other results are shown
        // unless -s was given, and auto mode then closes the form as well.
        if (status == CompletionType.Ok && m_autorun)
        {
          log.InfoFormat("Autocomplete: {0}", message);
          this.m_context.Post(x => Close(), null);
        }
        else
        {
          this.m_context.Send(_ =>
          {
            this.Enabled = true;
            MessageBoxIcon icon = MessageBoxIcon.Information;
            if (status == CompletionType.Error)
              icon = MessageBoxIcon.Error;
            if (!m_silent)
              MessageBox.Show(this, message, "Easy Update", MessageBoxButtons.OK, icon);
          }, null);

          if (m_autorun)
          {
            log.InfoFormat("Autocomplete: {0}", message);
            m_context.Post(x => Close(), null);
          }

        }
      }

    }

    /// <summary>
    /// Maps device log levels onto the log4net levels; request and response traces and unknown
    /// types go to debug.
    /// </summary>
    private static void Log(LogMessageType type, String fmtmsg, object[] objects)
    {
      switch (type)
      {
        case LogMessageType.Error:
          log.ErrorFormat(fmtmsg, objects);
          break;
        case LogMessageType.Warning:
          log.WarnFormat(fmtmsg, objects);
          break;
        case LogMessageType.Info:
          log.InfoFormat(fmtmsg, objects);
          break;
        case LogMessageType.MtReqResp:
          log.DebugFormat(fmtmsg, objects);
          break;
        default:
          log.DebugFormat(fmtmsg, objects);
          break;
      }
    }

    #endregion

    private void btnBrowse_Click(object sender, EventArgs e)
    {
      OpenFileDialog fd = new OpenFileDialog()
        {
          CheckFileExists = true,
          Filter = "Update file|*.saiaupd;*.sbcupd|All Files (*.*)|*.*",
          RestoreDirectory = true
        };

      if (fd.ShowDialog() != DialogResult.OK)
      {
        this.lblOptions.Visible = false;
        return;
      }

      m_zipFileChanged = false;
      m_zipFilelName = fd.FileName;
      m_zipFileDirectory = Path.GetDirectoryName(m_zipFilelName);
      this.tbFileName.Text = fd.SafeFileName;
      this.m_options = GetOptionsFromZip();

      if (this.m_options != null)
      {
        this.ApplyFactoryRules();
        // Only the ip option overrides the package's connection here; the usb flag is not checked
        // as it is in DoLoad.
        if (!string.IsNullOrEmpty(this.m_strHostName))
        {
          this.commType.Text = "TCP/IP";
          this.tbIpAddr.Text = m_strHostName;
        }
        else
        {
          this.commType.Text = this.m_options.Port;
          this.tbIpAddr.Text = this.m_options.IpAddress;
        }
      }

      // Encrypted packages keep the Options link hidden, as in UpdateBtnStart.
      this.lblOptions.Visible = this.m_options != null && !this.m_options.Encrypted;
      m_zipFileChanged = true;
      UpdateBtnStart();
    }

    /// <summary>
    /// Applies a newly loaded package's rules to factory mode, its credentials and the factory box.
    /// </summary>
    private void ApplyFactoryRules()
    {
      // An unencrypted package always turns factory mode off, even when -factory was given.
      if (!m_options.Encrypted)
      {
        m_factory = false;
      }
      // Outside factory mode the package's credentials are blanked; factory mode uses a fixed FTP
      // user and password and an empty web password.
      if (!m_factory)
      {
        m_options.WebServerPassword = m_options.FtpPassword = m_options.FtpUser = string.Empty;
      }
      else
      {
        m_options.FtpUser = "root";
        m_options.FtpPassword = "<factory-ftp-password>";
        m_options.WebServerPassword = string.Empty;
      }

      // Setting Checked fires chkFactoryReset_CheckedChanged, which repeats the credential
      // assignment only when the box is visible.
      this.chkFactoryReset.Visible = this.IsFactoryResetAvailable();
      this.chkFactoryReset.Checked = this.m_factory;
    }

    private bool IsFactoryResetAvailable()
    {
      // Offered when factory mode is already on, or the package is encrypted and carries no
      // service key.
      return this.m_factory || (this.m_options.Encrypted && string.IsNullOrEmpty(this.m_options.ServiceKey));
    }

    private Options GetOptionsFromZip()
    {
      try
      {
        string err;
        var o = Options.LoadFromZip(m_zipFilelName, out err);
        // A null result or options without Ok count as unusable; the loader's message is logged
        // and shown unless -s was given.
        if (o == null || !o.Ok)
        {
          log.Error(err);
          if (!m_silent)
            MessageBox.Show(this, string.Format("{0}\r\nCannot continue", err), "Easy Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return null;
        }
        // Recorded only on success, so a failed load never counts as the loaded package.
        m_loadedZipFileName = m_zipFilelName;
        return o;
      }
      catch (Exception e)
      {
        log.Error(e.Message);
        if (!m_silent)
          MessageBox.Show(this, "File is corrupt!\r\nCannot continue", "Easy Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return null;
    }

    private void lblOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (m_options == null)
        return;

      /* Clone the options in case the user cancel the values */
      var options = m_options.Clone() as Options;

      if (!string.IsNullOrWhiteSpace(this.commType.Text))
        this.m_options.Port = this.commType.Text;
      
      if(!string.IsNullOrWhiteSpace(this.tbIpAddr.Text))
        m_options.IpAddress = this.tbIpAddr.Text;

      var od = new OptionDialog(m_options);
      if (od.ShowDialog() != DialogResult.OK)
        m_options = options;            
    }

    private void tbFileName_TextChanged(object sender, EventArgs e)
    {
      var text = sender as TextBox;
      if (text == null)
        return;
      // Skips text set by code while a package is loading, so loading does not loop back into
      // itself.
      if (!m_zipFileChanged)
        return;
      // The name is tried as given, then relative to the package directory; for example, with
      // loaded path D:\p\a.sbcupd, typing a.sbcupd matches through the second try and keeps that
      // path without reloading.
      if (string.Compare(m_loadedZipFileName, text.Text, StringComparison.OrdinalIgnoreCase) == 0)
        m_zipFilelName = m_loadedZipFileName;
      else if (File.Exists(text.Text))
      {
        m_zipFilelName = text.Text;
        // A different existing file is loaded through DoLoad, which ends the process if its
        // options cannot be read.
        DoLoad();
      }
      else
      {
        var file = Path.Combine(m_zipFileDirectory, text.Text);
        if (string.Compare(m_loadedZipFileName, file, StringComparison.OrdinalIgnoreCase) == 0)
          m_zipFilelName = m_loadedZipFileName;
        else if (File.Exists(file))
        {
          m_zipFilelName = file;
          DoLoad();
        }
        else
          m_zipFilelName = string.Empty;
      }

      UpdateBtnStart();
    }

    private void chkFactoryReset_CheckedChanged(object sender, EventArgs e)
    {
      var checkBox = sender as CheckBox;
      if (checkBox == null)
        return;
      // A hidden box is ignored, so ApplyFactoryRules setting Checked while the box is hidden
      // leaves the credentials it set.
      if (this.m_options == null || !checkBox.Visible)
        return;
      
      this.m_factory = checkBox.Checked;
      
      if (!this.m_factory)
      {
        this.m_options.WebServerPassword = this.m_options.FtpPassword = this.m_options.FtpUser = string.Empty;
      }
      else
      {
        this.m_options.FtpUser = "root";
        this.m_options.FtpPassword = "<factory-ftp-password>";
        this.m_options.WebServerPassword = string.Empty;
      }
    }
    
    #region system menu options, About dialog

    [DllImport("user32.dll")]
    private static extern int GetSystemMenu(int hwnd, int bRevert);

    [DllImport("user32.dll")]
    private static extern int AppendMenu(int hMenu, int Flagsw, int IDNewItem, string lpNewItem);

    // The IDs of the system menu items that WndProc handles.
    private const int ABOUTID = 1234, LOGID = 1235;

    /// <summary>
    /// Adds a separator, an item to open the log file when one is set, and an About item to the
    /// window's system menu; WndProc handles the two IDs.
    /// </summary>
    private void SetupSystemMenu()
    {
      const int MF_STRING = 0x0000;
      const int MF_USECHECKBITMAPS = 0x0200;
      const int MF_SEPARATOR = 0x0800;

      // The system menu is a Windows API; elsewhere (Mono) the calls would throw inside Load.
      if (Environment.OSVersion.Platform != PlatformID.Win32NT)
        return;

      int hSysMenu = GetSystemMenu(this.Handle.ToInt32(), 0);
      AppendMenu(hSysMenu, MF_SEPARATOR | MF_USECHECKBITMAPS, 0, null);

      if (!string.IsNullOrEmpty(Program.LogFileName))
        AppendMenu(hSysMenu, MF_STRING, LOGID, "Show output log ...");
      AppendMenu(hSysMenu, MF_STRING, ABOUTID, "About " + Program.AppName + "...");
    }

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      // The base handler runs first, so the system's own menu commands keep working before the
      // added IDs are checked.
      base.WndProc(ref m);

      const uint WM_SYSCOMMAND = 0x0112;
      // Test if the About item was selected from the system menu
      if (m.Msg == WM_SYSCOMMAND) switch ((int)m.WParam)
        {
          case ABOUTID:
            var about = new AboutBox1();
            about.ShowDialog(this);
            break;
          case LOGID:
            if (Program.LogFileName != null)
              System.Diagnostics.Process.Start(Program.LogFileName);
            break;
        }
    }

    #endregion
  }
}
