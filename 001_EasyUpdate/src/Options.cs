/*
 * Holds the connection and credential settings edited in a property grid, and stores them as an
 * INI entry inside a zip package. LoadFromZip finds the first entry whose name ends in ".ini" and
 * extracts it to a temporary file. For an encrypted entry it tries the stored password and then
 * prompts the user. Load then parses that file into a new Options object. SaveToZip goes the other
 * way: Save writes the current values to a temporary file, which then replaces that same entry.
 * The static zipPassword is shared by both paths and by all instances. It is seeded from a
 * resource the first time it is needed and is replaced by any password typed into the dialog, so a
 * later save reuses the password that opened the package.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using WebCommUtils;

using Ionic.Zip;
using System.IO;
using System.Runtime.InteropServices;
using WebCommUtils.Properties;
using log4net;
using log4net.Repository.Hierarchy;
using System.Windows.Forms;
using System.Security;


namespace EasyUpdate
{
    /// <summary>
    /// The PropertySorter converter lets the grid order properties by their PropertyOrder values:
    /// Authorisations at 10 to 40, then Info at 100 to 120.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class Options : ICloneable
    {
        private static readonly ILog log = LogManager.GetLogger("Options");
        /// <summary>
        /// Load always sets this to true, and LoadFromZip forces it back to false after a password
        /// failure.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public bool Ok;

        /// <summary>
        /// LoadFromZip sets this from the INI entry's UsesEncryption flag after parsing the file.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public bool Encrypted { get; set; }

        [Category("Authorisations"), DisplayName("Ftp User"), PropertyOrder(10)]
        [Browsable(true), ReadOnly(false)]
        [Description("User name for FTP access")]
        public string FtpUser { get; set; }

        [Category("Authorisations"), DisplayName("Ftp Password"), PropertyOrder(20)]
        [Browsable(true), ReadOnly(false)]
        [Description("User password for FTP access")]
        public string FtpPassword { get; set; }

        [Category("Authorisations"), DisplayName("Web Password"), PropertyOrder(30)]
        [Browsable(true), ReadOnly(false)]
        [Description("User password for WEB access")]
        public string WebServerPassword { get; set; }

        /// <summary>
        /// Hidden from the grid, so this value only changes through the INI round trip.
        /// </summary>
        [Category("Authorisations"), DisplayName("Service Key"), PropertyOrder(40)]
        [Browsable(false), ReadOnly(false)]
        [Description("User password for PCD access")]
        public string ServiceKey { get; set; }




        [Category("Info"), DisplayName("Destination"), PropertyOrder(100)]
        [Browsable(true), ReadOnly(false)]
        [Description("Destination directory on PCD file system")]
        public string Destination { get; set; }

        [Category("Info"), DisplayName("FilenameDestination"), PropertyOrder(105)]
        [Browsable(true), ReadOnly(false)]
        [Description("Destination file on PCD file system")]
        public string Filename { get; set; }

        /// <summary>
        /// Port and IpAddress are shown read-only, so the grid displays them but does not let the
        /// user edit them.
        /// </summary>
        [Category("Info"), DisplayName("Mode"), PropertyOrder(110)]
        [Browsable(true), ReadOnly(true)]
        [Description("Mode of downloading (USB or TCP/IP)")]
        public string Port { get; set; }

        [Category("Info"), DisplayName("IP Address"), PropertyOrder(120)]
        [Browsable(true), ReadOnly(true)]
        [Description("IP address or host name when mode is TCP/IP")]
        public string IpAddress { get; set; }




        /// <summary>
        /// Writes each setting as a string under the "EasyUpdate" section; the keys match those
        /// Load reads, so values survive a round trip except Port "HTTP", which comes back as
        /// "TCP/IP".
        /// </summary>
        private void Save(string iniName)
        {
            IniFile MyIni = new IniFile(iniName, "EasyUpdate");

            MyIni.WriteString("FtpUser", FtpUser);
            MyIni.WriteString("FtpPassword", FtpPassword);
            MyIni.WriteString("ServiceKey", ServiceKey);
            MyIni.WriteString("WebServerPassword", WebServerPassword);
            MyIni.WriteString("Destination", Destination);
            MyIni.WriteString("Filename", Filename);
            MyIni.WriteString("Port", Port);
            MyIni.WriteString("IpAddress", IpAddress);
        }

        // PASSWORD MANAGEMENT
        [Browsable(false), ReadOnly(true)]
        public static SecureString zipPassword = null;

        /// <summary>
        /// Replaces the first ".ini" entry of an existing zip with the current settings and saves
        /// the zip under the same name; errors are logged and returned in errorMessage, which stays
        /// empty on success.
        /// </summary>
        public void SaveToZip(string zipName, out string errorMessage)
        {
            ZipFile zip = null;
            errorMessage = string.Empty;

            // Keeps the unmanaged BSTR copy of the password so the finally block can zero and free
            // it even if saving throws.
            IntPtr v = IntPtr.Zero;

            try
            {
                zip = ZipFile.Read(zipName);
                foreach (ZipEntry ze in zip)
                {
                    // The match ignores case, so "SETUP.INI" also qualifies; only the first match
                    // is updated because of the break below.
                    if (ze.FileName.ToLower().EndsWith(".ini"))
                    {
                        // Update files
                        string tempFile = Path.GetTempFileName();

                        Save(tempFile);

                        // Special case : encrypted
                        if (ze.UsesEncryption)
                        {
                            // Setting zip.Password before UpdateEntry makes the replacement entry
                            // encrypted with the shared password, which is the one that opened the
                            // package or else the resource default.
                            if (zipPassword == null)
                            {
                                zipPassword = mkPswd();
                            }
                            v = Marshal.SecureStringToBSTR(zipPassword);
                            zip.Password = Marshal.PtrToStringBSTR(v);
                        }

                        // The stream stays open until zip.Save has run, because the library reads
                        // the update source while saving.
                        using (Stream iniStream = File.OpenRead(tempFile))
                        {
                            zip.UpdateEntry(ze.FileName, iniStream);
                            zip.Save(zipName);
                        }

                        // Clean up
                        File.Delete(tempFile);
                        break;
                    }
                }
            }
            catch (System.Exception ex1)
            {
                errorMessage = ex1.Message;
                log.Error(ex1.Message);
            }
            finally
            {
                if (v != IntPtr.Zero) 
                    Marshal.ZeroFreeBSTR(v);

                if (zip != null) 
                    zip.Dispose();

            }
        }

        /// <summary>
        /// Copies each character of a resource string into a new SecureString; this is the first
        /// password tried for encrypted entries.
        /// </summary>
        internal static SecureString mkPswd()
        {
            SecureString retval = new SecureString() ;
            string tmp = global::EasyUpdate.Resources.Resource1.string1;
            for (int i = 0; i < tmp.Length; i++)
            {
                char q = tmp[i];
                retval.AppendChar(q);
            }

            return retval;
        }


        /// <summary>
        /// Builds a fresh object from the INI file and sets Ok to true no matter which keys were
        /// present.
        /// </summary>
        private static Options Load(string iniName)
        {
            Options Opt = new Options();
            IniFile MyIni = new IniFile(iniName, "EasyUpdate");

            Opt.FtpUser = MyIni.GetString("FtpUser");
            Opt.FtpPassword = MyIni.GetString("FtpPassword");
            Opt.WebServerPassword = MyIni.GetString("WebServerPassword");
            Opt.ServiceKey = MyIni.GetString("ServiceKey");
            Opt.Destination = MyIni.GetString("Destination");
            Opt.Filename = MyIni.GetString("Filename");
            Opt.Port = MyIni.GetString("Port");
            // The wizard writes "HTTP" for what the connection box calls "TCP/IP".
            if (Opt.Port == "HTTP") Opt.Port = "TCP/IP";
            Opt.IpAddress = MyIni.GetString("IpAddress");


            Opt.Ok = true;

            return Opt;
        }

        /// <summary>
        /// Returns null if an exception occurs. If the zip has no ".ini" entry, it returns a
        /// default object with Ok false and errorMessage empty.
        /// </summary>
        public static Options LoadFromZip(string zipName, out string errorMessage)
        {
            Options Opt = new Options();

            errorMessage = string.Empty;
            ZipFile zip = null;

            string tempFile = null;

            Stream iniFile = null;

            try
            {
                // Set when password extraction fails. Load still runs on the temporary file, so
                // the flag is used afterwards to override the Ok value that Load sets.
                bool ok = false;

                zip = ZipFile.Read(zipName);
                foreach (ZipEntry ze in zip)
                {
                    if (ze.FileName.ToLower().EndsWith(".ini"))
                    {
                        // Extract to temporary file
                        tempFile = Path.GetTempFileName();

                        // This stream is closed and nulled before Load so the INI reader can open
                        // the file; the finally block closes it only if an exception came first.
                        iniFile = File.Create( tempFile  );

                        if (ze.UsesEncryption)
                        {
                            Opt.Encrypted = true;
                            if (zipPassword == null)
                            {
                                zipPassword = mkPswd();
                            }

                            if (!ExtractWithPassword(ze, iniFile, zipPassword))
                            {
                                Opt.Ok = false;
                                ok = true;
                                errorMessage = "Zip password failure";
                            }
                        }
                        else
                        {
                            ze.Extract(iniFile);
                        }

                        // Be sure to deallocate
                        iniFile.Close();
                        iniFile = null;

                        Opt = Load(tempFile);
                        // Load returns a new object, so the Encrypted value set earlier is lost
                        // and has to be set again here.
                        Opt.Encrypted = ze.UsesEncryption;

                        if (ok) 
                        { 
                            Opt.Ok = false;
                            break;
                        }

                        break;
                    }
                }

            }
            catch (System.Exception ex1)
            {
                errorMessage = ex1.Message;
                log.Error(ex1.Message);
                // When the program parameters include option "s", the error is only logged and
                // returned, with no message box.
                if (!Program.ProgramParameters.HasOption("s"))
                    MessageBox.Show(ex1.Message , "Zip error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return null;       
            }
            finally
            {
                // These clean-up steps also run on the return null path, so the temporary file is
                // deleted in every case.
                if (zip != null)
                    zip.Dispose();

                if (iniFile != null) 
                    iniFile.Close();

                // Clean up
                if (tempFile != null)
                    File.Delete(tempFile);

            }

            return Opt;
        }

        /// <summary>
        /// Returns false only on BadPasswordException; any other exception reaches the caller. The
        /// BSTR is freed in every case.
        /// </summary>
        private static bool checkPassword(ZipEntry ze, Stream writer, SecureString psw)
        {
            IntPtr v = Marshal.SecureStringToBSTR(psw);
            try
            {
                ze.ExtractWithPassword(writer, Marshal.PtrToStringBSTR(v));
            }
            catch (BadPasswordException )
            {
                return false;
            }
            finally
            {
                Marshal.FreeBSTR(v);
            }
            return true;
        }

        /// <summary>
        /// Copies value character by character into a new SecureString, the same way mkPswd does.
        /// </summary>
        private static SecureString createSecureString(string value)
        {
            SecureString retval = new SecureString() ;
            string tmp = value;
            for (int i = 0; i < tmp.Length; i++)
            {
                char q = tmp[i];
                retval.AppendChar(q);
            }

            return retval;
        }


        /// <summary>
        /// Tries psw first, then shows the dialog up to three times. Cancel returns false at once.
        /// Each entered password replaces the shared zipPassword even when it is wrong. For
        /// example, if the default fails and the user types A (wrong), B (wrong) and then C
        /// (right), the method returns true on the third dialog.
        /// </summary>
        public static bool ExtractWithPassword(ZipEntry ze, Stream writer, SecureString psw)
        {
            if (checkPassword(ze, writer, psw))
            {
                return true;
            }

            string tmpPwd = null;

            bool secondTime = false;

            for (int i = 0; i < 3; i++)
            {

                // After the first entry, secondTime is true and the previous text is passed back,
                // so the dialog can show that a retry is happening.
                PasswordDlg dlg = new PasswordDlg(secondTime, tmpPwd);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    tmpPwd = dlg.psw;

                    zipPassword = createSecureString(tmpPwd);

                    secondTime = true;

                    if (checkPassword(ze, writer, zipPassword))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }

            // Reached only after three entered passwords have all been rejected.
            MessageBox.Show("Password checking failed, exit from application", "Error", 
                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }



    
        /// <summary>
        /// MemberwiseClone gives a shallow copy; the string fields are immutable, so editing the
        /// clone does not change the original, and the static zipPassword stays shared.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
