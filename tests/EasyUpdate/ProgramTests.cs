/*
 * Runs EasyUpdate.exe under mono as a child process, with a package path and switches, and checks
 * its exit code as a Program.ErrorCodes value. It runs against a PcdServer on a free port, rooted
 * in a random temp folder. xUnit builds a new instance for each test, so each test gets its own
 * server and folder, which Dispose stops and deletes. One test checks ProgramParameters parsing
 * directly.
 */
namespace Tests.EasyUpdate
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using global::EasyUpdate;
    using PcdStandIn;
    using Xunit;

    /// <summary>EasyUpdate.exe run as the program (autorun) against the controller stand-in on a free port.</summary>
    public class ProgramTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PcdServer pcd;

        public ProgramTests()
        {
            pcd = new PcdServer(Path.Combine(dir, "pcd"));
            // Port 0 lets the server take a free port, which the tests read back from pcd.Port.
            pcd.Start(0);
        }

        public void Dispose()
        {
            pcd.Stop();
            Directory.Delete(dir, true);
        }

        internal static Program.ErrorCodes Run(string arguments, string usbDevices = null)
        {
            // The exe path is quoted so that a base folder with spaces stays one argument; the
            // arguments follow as given.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyUpdate.exe") + "\" " + arguments)
            {
                UseShellExecute = false
            };
            if (usbDevices != null)
                start.EnvironmentVariables[ElveRo.WebCommUtils.Comm.UsbDriver.LanverexUsbWrapper.EnvironmentVariable] = usbDevices;
            using (var process = Process.Start(start))
            {
                // A run that lasts more than two minutes fails the test instead of hanging it.
                Assert.True(process.WaitForExit(120000), "EasyUpdate did not end");
                return (Program.ErrorCodes)process.ExitCode;
            }
        }

        [Fact]
        public void AutorunInstallsThePackageAndExitsWithOk()
        {
            var package = Packages.Write(Path.Combine(dir, "p.saiaupd"));

            Assert.Equal(Program.ErrorCodes.NO_ERROR, Run("\"" + package + "\" -a -ip 127.0.0.1 -port " + pcd.Port));
            Assert.Equal(Packages.Program, File.ReadAllBytes(Packages.Uploaded(Path.Combine(dir, "pcd"))));
        }

        /// <summary>
        /// Rows: an empty IpAddress in the ini with no -ip gives BadIp; a package without prog.sprg
        /// gives BadSpgrPackage; -port 1 sends the run to a port where it is expected to fail to
        /// communicate.
        /// </summary>
        [Theory]
        [InlineData("", true, "", Program.ErrorCodes.BadIp)]
        [InlineData("127.0.0.1", false, "", Program.ErrorCodes.BadSpgrPackage)]
        [InlineData("127.0.0.1", true, "-s -port 1", Program.ErrorCodes.CommError)]
        public void AutorunEndsWithTheErrorCode(string ipAddress, bool withSprg, string options, Program.ErrorCodes expected)
        {
            var package = Packages.Write(Path.Combine(dir, "p.saiaupd"), ipAddress, withSprg);

            Assert.Equal(expected, Run("\"" + package + "\" -a " + options));
        }

        [Fact]
        public void ACorruptPackageOnTheCommandLineExitsWith105()
        {
            var package = Path.Combine(dir, "p.saiaupd");
            File.WriteAllText(package, "not a zip");

            Assert.Equal(Program.ErrorCodes.BadPackage, Run("\"" + package + "\" -a -s"));
        }

        [Fact]
        public void ParsesTheWizardCommandLine()
        {
            // The asserts set the parsing rules: quotes around a positional argument are stripped,
            // and an empty last token is not a positional. Switch names match without regard to
            // case, -IP takes the next token as its value, and -a does not take the quoted path
            // after it.
            var parameters = new ProgramParameters(new[] { "-a", "\"C:\\p.saiaupd\"", "-em", "-IP", "pcd.local", "" });

            Assert.Equal("C:\\p.saiaupd", parameters.GetOption(0));
            Assert.Null(parameters.GetOption(1));
            Assert.True(parameters.HasOption("a"));
            Assert.True(parameters.HasOption("em"));
            Assert.False(parameters.HasOption("factory"));
            Assert.Equal("pcd.local", parameters.GetOption("ip"));
            Assert.Null(parameters.GetOption("a"));
        }
    }
}
