/*
 * Builds zip update packages for the EasyUpdate tests. Each package holds an EasyUpdate.ini that
 * names the target address and the /M1:/PCD_BACKUP destination, and, if asked, prog.sprg with the
 * Program bytes. The zip can also take a password. Uploaded gives the file under a controller root
 * where that destination puts prog.sprg.
 */
namespace Tests.EasyUpdate
{
    using System.IO;
    using Ionic.Zip;

    /// <summary>Update packages as the wizard writes them: EasyUpdate.ini and a .sprg in a zip.</summary>
    internal static class Packages
    {
        public static readonly byte[] Program = new byte[5000];

        static Packages()
        {
            // Each byte is the low 8 bits of i * 13, e.g. i = 20 gives 260, stored as 4.
            for (int i = 0; i < Program.Length; i++) Program[i] = (byte)(i * 13);
        }

        public static string Write(string file, string ipAddress = "127.0.0.1", bool withSprg = true, string password = null)
        {
            using (var zip = new ZipFile())
            {
                zip.Password = password;
                zip.AddEntry("EasyUpdate.ini", "[EasyUpdate]\r\nPort=HTTP\r\nIpAddress=" + ipAddress +
                             "\r\nFtpUser=\r\nFtpPassword=\r\nWebServerPassword=\r\nDestination=/M1:/PCD_BACKUP\r\n");
                if (withSprg) zip.AddEntry("prog.sprg", Program);
                zip.Save(file);
            }
            return file;
        }

        public static string Uploaded(string pcdRoot)
        {
            return Path.Combine(pcdRoot, "M1", "PCD_BACKUP", "prog.sprg");
        }
    }
}
