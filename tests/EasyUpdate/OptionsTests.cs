namespace Tests.EasyUpdate
{
    using System.IO;
    using System.Security;
    using global::EasyUpdate;
    using Xunit;

    /// <summary>Options.LoadFromZip on packages with and without a zip password.</summary>
    // Shares EasyUpdate's static zip password and install state with FormTests.
    [Collection("WinForms")]
    public class OptionsTests
    {
        [Theory]
        [InlineData(null)]
        [InlineData("Pkg-Pw1")]
        public void LoadsThePackageOptions(string password)
        {
            var file = Packages.Write(Path.GetTempFileName(), password: password);
            // The password a user would type into PasswordDlg.
            Options.zipPassword = new SecureString();
            foreach (var c in password ?? string.Empty) Options.zipPassword.AppendChar(c);
            try
            {
                string error;
                var options = Options.LoadFromZip(file, out error);

                Assert.True(options.Ok, error);
                Assert.Equal(password != null, options.Encrypted);
                Assert.Equal("/M1:/PCD_BACKUP", options.Destination);
                Assert.Equal("127.0.0.1", options.IpAddress);
                // The wizard writes Port=HTTP; the connection box calls it TCP/IP.
                Assert.Equal("TCP/IP", options.Port);
                Assert.Equal(string.Empty, options.Filename);
            }
            finally
            {
                Options.zipPassword = null;
                File.Delete(file);
            }
        }
    }
}
