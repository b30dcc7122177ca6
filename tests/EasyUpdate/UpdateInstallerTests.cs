/*
 * Drives UpdateInstaller in-process over TCP against a PcdServer that demands web and FTP
 * credentials. It covers a full install with and without -em, an auth failure followed by a good
 * retry, a refused connection, and an abort before start. Install starts the installer and blocks
 * on a ManualResetEvent until the completion callback reports a CompletionType; the exit code is
 * read back from InstallerParams.ErrorCode. UpdateInstaller.State is static, so Params resets it
 * before each install.
 */
namespace Tests.EasyUpdate
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using ElveRo.WebCommUtils.Comm.HttpClient;
    using ElveRo.WebCommUtils.Maintenance;
    using global::EasyUpdate;
    using PcdStandIn;
    using Xunit;

    /// <summary>UpdateInstaller driving MaintanableDevice over TCP against the controller stand-in.</summary>
    // Shares EasyUpdate's static zip password and install state with FormTests.
    [Collection("WinForms")]
    public class UpdateInstallerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PcdServer pcd;

        public UpdateInstallerTests()
        {
            // The default passwords in Device match these credentials; tests pass other values to
            // cause an auth failure.
            pcd = new PcdServer(dir) { WebPassword = "SECRET", FtpUser = "u", FtpPassword = "p" };
            pcd.Start(0);
        }

        public void Dispose()
        {
            pcd.Stop();
            Directory.Delete(dir, true);
        }

        private MaintanableDevice Device(int port, string webPassword = "SECRET", string ftpPassword = "p")
        {
            return new MaintanableDevice(new TcpRequestFactory(IPAddress.Loopback, port))
            {
                FtpUser = "u", FtpPassword = ftpPassword, WebServerPassword = webPassword
            };
        }

        private static InstallerParams Params(params string[] args)
        {
            UpdateInstaller.State = InstallState.None;
            // The destination folder and file name match the path that Packages.Uploaded checks.
            return new InstallerParams("/M1:/PCD_BACKUP", "prog.sprg", new MemoryStream(Packages.Program),
                                       new ProgramParameters(args), false);
        }

        private static CompletionType Install(InstallerParams param, MaintanableDevice device, bool abort = false)
        {
            var status = CompletionType.Error;
            using (var done = new ManualResetEvent(false))
            {
                // The callback runs when the installer ends; status is read only after the event
                // has been set.
                var installer = new UpdateInstaller(param, device, (s, m) => { status = s; done.Set(); }, new NullProgressMonitor());
                // Abort is called before Start, so the install is expected to end with
                // ErrorCodes.Aborted and upload nothing.
                if (abort) installer.Abort();
                installer.Start();
                // A 60-second cap keeps a stuck installer from hanging the run.
                Assert.True(done.WaitOne(60000), "the installer did not finish");
            }
            return status;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InstallsClassicOrInMaintenanceMode(bool em)
        {
            var param = Params(em ? new[] { "-a", "-em" } : new[] { "-a" });
            var device = Device(pcd.Port);

            Assert.Equal(CompletionType.Ok, Install(param, device));
            Assert.Equal(Program.ErrorCodes.Ok, param.ErrorCode);
            // The stand-in fails the restore unless the uploaded file is there.
            Assert.Equal(Packages.Program, File.ReadAllBytes(Packages.Uploaded(dir)));
            // Classic stops the controller; -em leaves it running, and the reboot ends maintenance mode.
            Assert.Equal(em ? new[] { "RUN", "0" } : new[] { "STOP", "0" }, device.GetValues("NT-PCD,State", "NT-Update,SaveMode"));
        }

        [Theory]
        [InlineData("WRONG", "p")]
        [InlineData("SECRET", "wrong")]
        public void AuthFailureIsReportedAndARetryWithTheRightCredentialsCompletes(string webPassword, string ftpPassword)
        {
            var param = Params("-a");

            // A wrong web or FTP password ends with Auth and AuthFailed before prog.sprg is
            // written.
            Assert.Equal(CompletionType.Auth, Install(param, Device(pcd.Port, webPassword, ftpPassword)));
            Assert.Equal(Program.ErrorCodes.AuthFailed, param.ErrorCode);
            Assert.False(File.Exists(Packages.Uploaded(dir)));

            // The same InstallerParams is reused, and the retry overwrites its ErrorCode.
            Assert.Equal(CompletionType.Ok, Install(param, Device(pcd.Port)));
            Assert.Equal(Program.ErrorCodes.Ok, param.ErrorCode);
            Assert.Equal(InstallState.Done, UpdateInstaller.State);
            Assert.True(File.Exists(Packages.Uploaded(dir)));
        }

        [Fact]
        public void CommunicationErrorsAndAbortEndTheInstallWithTheirCodes()
        {
            // Binding port 0 and stopping at once gives a port with no listener, so the connection
            // is expected to be refused and end in CommError.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var param = Params("-a");
            Assert.Equal(CompletionType.Error, Install(param, Device(closedPort)));
            Assert.Equal(Program.ErrorCodes.CommError, param.ErrorCode);

            param = Params("-a");
            Assert.Equal(CompletionType.Error, Install(param, Device(pcd.Port), abort: true));
            Assert.Equal(Program.ErrorCodes.Aborted, param.ErrorCode);
            Assert.False(File.Exists(Packages.Uploaded(dir)));
        }
    }
}
