/*
 * Drives MaintanableDevice over real TCP against a PcdServer that keeps its files under a
 * temporary folder. Each test starts its own server on a port the system picks and reads that port
 * back for the device. Dispose stops the server and deletes the folder.
 */
namespace Tests.WebCommUtils
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Authentication;
    using ElveRo.WebCommUtils.Comm.HttpClient;
    using ElveRo.WebCommUtils.Maintenance;
    using PcdStandIn;
    using Xunit;

    /// <summary>MaintanableDevice over TcpRequestFactory against the controller stand-in.</summary>
    public class PcdStandInTests : IDisposable
    {
        /// <summary>
        /// A random name, so no two test instances share a folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PcdServer pcd;

        public PcdStandInTests()
        {
            pcd = new PcdServer(root) { WebPassword = "SECRET", FtpUser = "user", FtpPassword = "ftp" };
            // Port 0 lets the system pick a free port, which pcd.Port then reports.
            pcd.Start(0);
        }

        public void Dispose()
        {
            pcd.Stop();
            Directory.Delete(root, true);
        }

        private MaintanableDevice Device(string webPassword)
        {
            // The web password varies per test, while the FTP credentials always match the
            // server's.
            return new MaintanableDevice(new TcpRequestFactory(IPAddress.Loopback, pcd.Port))
            {
                WebServerPassword = webPassword, FtpUser = "user", FtpPassword = "ftp"
            };
        }

        [Fact]
        public void CreatesUploadsAndListsAFile()
        {
            var device = Device("SECRET");
            // The byte cast wraps, so the content cycles through 0 to 255; for example, 256
            // becomes 0.
            var content = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();

            Assert.False(device.DirectoryExists("/M1:/PCD_BACKUP"));
            device.MakeDirectory("/M1:/PCD_BACKUP");
            device.PutFile(new MemoryStream(content), "/M1:/PCD_BACKUP", "x.sprg", null);

            var entry = Assert.Single(device.ReadDirectory("/M1:/PCD_BACKUP"));
            Assert.Equal("x.sprg", entry.Name);
            Assert.Equal(content.Length, entry.Size);
            Assert.False(entry.IsDirectory);
            // The server keeps /M1:/PCD_BACKUP under root/M1/PCD_BACKUP, so the upload can be
            // checked straight on disk.
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(root, "M1", "PCD_BACKUP", "x.sprg")));
        }

        [Fact]
        public void WrongWebPasswordIsRefused()
        {
            var e = Assert.Throws<ResponseException>(() => Device("WRONG").ReadDirectory("/M1:"));
            // A wrong web password gets response code 505.
            Assert.Equal("505", e.ResponseCode);
        }

        [Fact]
        public void ServiceKeyCredentialsAreDerivedFromTheDevicesValues()
        {
            pcd.ServiceKey = "SK-1";
            var device = Device(null);
            device.ServiceKey = "SK-1";
            Assert.True(device.DirectoryExists("/M1:"));

            device.ServiceKey = "SK-2";
            // Without forcing re-authorization, the login from the matching key would still be
            // used.
            device.ForceReauthorization();
            Assert.Throws<ResponseException>(() => device.DirectoryExists("/M1:"));

            // a controller without service keys refuses the login, also on the first request of an install
            pcd.ServiceKey = null;
            device.ForceReauthorization();
            // With no service key on the server, the login fails as an AuthenticationException,
            // not as a ResponseException.
            Assert.Throws<AuthenticationException>(() => device.GetValues("NT-PCD,State"));
        }
    }
}
