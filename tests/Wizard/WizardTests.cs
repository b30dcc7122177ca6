/*
 * Exercises the update wizard's model against a sample project written to a temporary folder for
 * each test. A test starts the manager with command-line arguments, takes the device it loaded,
 * makes the selections the wizard pages would, and checks each page's validation through the error
 * code of the thrown DeviceException. Further tests run package generation directly and open the
 * resulting zip archive with the package password. Others save settings to a .euw file next to the
 * device file, then start again to see which settings come back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using ElveRo.PG5.LanguageManagement;
using Ionic.Zip;
using Xunit;
using ZALRIVO.PG5.Addon.EasyUpdateWizard;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Model;
using Codes = ZALRIVO.PG5.Addon.EasyUpdateWizard.DeviceException.ErrorCodes;

namespace Tests.Wizard
{
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// Set as the package password and used again to decrypt the ini from the generated
        /// archive.
        /// </summary>
        private const string Password = "Xy7#kLm2$pQ9w";
        private static readonly LanguageManager Langman = new LanguageManager("ZALRIVOPG5AddonEasyUpdateWizard.saiatext");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test works on a fresh project that
        /// Dispose deletes.
        /// </summary>
        private readonly SampleProject _project = new SampleProject();

        public void Dispose()
        {
            _project.Dispose();
        }

        private static WizardManager Start(params string[] args)
        {
            // ParseCommandLine loads the device the arguments name, so a bad device file fails
            // inside Start itself, as the version tests expect.
            var manager = new WizardManager(Langman);
            manager.ParseCommandLine(args);
            return manager;
        }

        private static Codes ErrorOf(Action action)
        {
            // Assert.Throws needs exactly DeviceException, so any other outcome fails the test
            // before a code is read.
            return Assert.Throws<DeviceException>(action).GetErrorCode();
        }

        /// <summary>Selects the web project, the firmware and an HTTP connection, as the Source and Target pages do.</summary>
        private Device SelectAllSources(Device device)
        {
            // Building the list first gives LoadWebProject an index to choose; index 0 is the only
            // web project in the sample.
            device.GetWebProjectList();
            device.LoadWebProject(0);
            device.SetFirmware(_project.Firmware);
            device.Firmware.Selected = true;
            device.ConnectionSettings.ConnectionType = Connection.ConnType.HTTP;
            device.ConnectionSettings.DownloadUserDb = true;
            device.Package.Password = Password;
            return device;
        }

        [Fact]
        public void CommandLineDeviceIsLoadedWithItsProjectFiles()
        {
            // Quotes around the path and the upper-case --KEEP switch are both accepted here; a
            // later test uses the lower-case form.
            WizardManager manager = Start("\"" + _project.DeviceFile + "\"", "--KEEP");
            Device device = manager.Pg5Device;

            Assert.Equal("Dev1", device.Name);
            // Type and station come from the side files: PcdType in the .5hw file and the SBus
            // Address in PCD.scfg.
            Assert.Equal("PCD3.M5540", device.PcdInfo);
            Assert.Equal("10", device.StationInfo);
            Assert.Equal("1.0.3", device.Version);
            // The backslash and n from the file stay as two characters and are not turned into a
            // line break.
            Assert.Equal(@"Boiler\nsecond line", device.Description);
            Assert.True(device.keepIniFiles);
            // The host is the IPAddress of the IP module section in the .5hw file.
            Assert.Equal(IPAddress.Loopback, device.ConnectionSettings.Host);
            Assert.Equal(Path.ChangeExtension(_project.DeviceFile, UpdatePackage.Extension), device.Package.FileName);
            // Validate takes a page number; the tests below show build and web-file checks failing
            // on page 1.
            Assert.True(device.Validate(1));
        }

        [Fact]
        public void DeviceFilesWithoutVersionOrOlderThanPg5V23AreRefused()
        {
            // 2.2.999 is below 2.3 even though its last part is larger, so the parts are compared
            // as numbers.
            _project.Write("Dev1/Dev1.lanverex5pc", "[Device]\nPG5Version=2.2.999\nName=Dev1\n");
            Assert.Equal(Codes.NotSupportedVersion, ErrorOf(() => Start(_project.DeviceFile)));

            _project.Write("Dev1/Dev1.lanverex5pc", "[Device]\nName=Dev1\n");
            Assert.Equal(Codes.MissingVersion, ErrorOf(() => Start(_project.DeviceFile)));

            // A version given as only V2 gets the same code as an old version.
            _project.Write("Dev1/Dev1.lanverex5pc", "[Device]\nPG5Version=V2\nName=Dev1\n");
            Assert.Equal(Codes.NotSupportedVersion, ErrorOf(() => Start(_project.DeviceFile)));
        }

        [Fact]
        public void UnbuiltDeviceIsRefusedOnTheSourcePage()
        {
            Device device = Start(_project.DeviceFile).Pg5Device;
            // With the built program gone, page 0 still passes and page 1 asks for a build.
            File.Delete(Path.ChangeExtension(_project.DeviceFile, ".pcd"));

            Assert.True(device.Validate(0));
            Assert.Equal(Codes.BuidRequired, ErrorOf(() => device.Validate(1)));
        }

        [Fact]
        public void WebProjectOfTheSolutionIsListedAndGivesItsServiceKeyAndFiles()
        {
            Device device = Start(_project.DeviceFile).Pg5Device;

            // The solution lists two entries, and only HMI is expected back as a web project.
            WebProject web = Assert.Single(device.GetWebProjectList());
            // The configuration name is the Config1 folder of the deployment info path; the
            // version comes from projectVersion in its JSON.
            Assert.Equal(new[] { "Web", "HMI", "Config1", "1.2.0" }, new[] { web.SolutionName, web.ProjectName, web.ConfigName, web.Version });
            Assert.True(device.LoadWebProject(0));
            Assert.Equal("SK-12345", device.ConnectionSettings.ServiceKey);
            // users.csv has the type UsersCSV, so it is reported as the user database, not as a
            // web file.
            Assert.Equal(new[] { "index.html" }, device.WebFiles.GetWebFiles());
            Assert.Equal("users.csv", device.WebFiles.GetUserDbFile());

            // Deleting the file after loading makes page 1 fail, so validation checks the file on
            // disk again.
            File.Delete(_project.DeploymentInfo);
            Assert.Equal(Codes.MissingWebFile, ErrorOf(() => device.Validate(1)));
        }

        private string WriteFirmware(string name, string deviceType)
        {
            // A zero-filled header of 128 characters gets "PCD" at offset 16 and the device type
            // at offset 52.
            char[] header = new string('\0', 128).ToCharArray();
            "PCD".CopyTo(0, header, 16, 3);
            deviceType.CopyTo(0, header, 52, deviceType.Length);
            return _project.Write(name, new string(header));
        }

        [Fact]
        public void FirmwareMustFitThePcdTypeByItsNameOrItsHeader()
        {
            var firmware = new DeviceFirmware { Selected = true, DeviceType = "PCD3.M5540", FileName = _project.Firmware };
            Assert.True(firmware.Validate());

            // No name part fits: the device type in the header (at byte 52) decides.
            firmware.FileName = WriteFirmware("pcd1.m2160_fw.blk", "PCD1M2160*");
            Assert.Equal(Codes.InvalidFw, ErrorOf(() => firmware.Validate()));
            // This name has no type part, and the header type PCD3M55xx* is accepted for
            // PCD3.M5540.
            firmware.FileName = WriteFirmware("release_firmware.blk", "PCD3M55xx*");
            Assert.True(firmware.Validate());
            // A name part longer than the type, and a header type without a star.
            firmware.FileName = WriteFirmware("pcd3.m5540c0_fw.blk", "PCD3M5540");
            Assert.True(firmware.Validate());

            firmware.FileName = Path.Combine(_project.Root, "missing.blk");
            // A file that does not exist gets its own code, distinct from a firmware that does not
            // fit.
            Assert.Equal(Codes.MissingFwFile, ErrorOf(() => firmware.Validate()));
        }

        [Fact]
        public void HttpConnectionNeedsAValidHost()
        {
            Device device = Start(_project.DeviceFile).Pg5Device;

            // 300 is out of range for an IPv4 part, so setting the address is refused.
            Assert.Equal(Codes.InvalidHost, ErrorOf(() => device.SetHostAddress("300.1.2.3")));
            // A new Connection has no host; HTTP then fails on page 2, while USB passes without
            // one.
            device.ConnectionSettings = new Connection { ConnectionType = Connection.ConnType.HTTP };
            Assert.Equal(Codes.InvalidHost, ErrorOf(() => device.Validate(2)));
            device.ConnectionSettings.ConnectionType = Connection.ConnType.USB;
            Assert.True(device.Validate(2));
        }

        [Fact]
        public void PackageNeedsANameInAnExistingFolderAndAStrongPassword()
        {
            var package = new UpdatePackage { FileName = Path.Combine(_project.Root, "Dev1.saiaupd") };

            // The folder of this file name exists, so in the first three outcomes only the
            // password decides.
            Assert.Equal(PasswordStrength.Required, package.CheckPassword());
            Assert.Equal(Codes.EmptyPassword, ErrorOf(() => package.Validate()));
            package.Password = "abc";
            Assert.Equal(PasswordStrength.VeryWeak, package.CheckPassword());
            Assert.Equal(Codes.WeakPassword, ErrorOf(() => package.Validate()));
            package.Password = UpdatePackage.CreatePassword();
            Assert.True(package.CheckPassword() >= PasswordStrength.Good);
            Assert.True(package.Validate());

            package.FileName = Path.Combine(_project.Root, "missing", "Dev1.saiaupd");
            // With a strong password, a folder that does not exist and an empty name give
            // different codes.
            Assert.Equal(Codes.InvalidPackageFileName, ErrorOf(() => package.Validate()));
            package.FileName = "";
            Assert.Equal(Codes.EmptyPackageFileName, ErrorOf(() => package.Validate()));
        }

        [Fact]
        public void GenerateWritesAPasswordPackageWithTheIniAndTheProgramAndRemovesTheSideFiles()
        {
            Device device = SelectAllSources(Start(_project.DeviceFile).Pg5Device);
            // Page 3 passes only because the helper made every selection.
            Assert.True(device.Validate(3));

            // DoWork runs on the test thread with a null sender; the device is the first element
            // of the argument array.
            new WizardProcess().DoWork(null, new DoWorkEventArgs(new object[] { device }));

            using (ZipFile zip = ZipFile.Read(device.Package.FileName))
            {
                // Sorted so the comparison does not depend on the order of entries in the archive.
                Assert.Equal(new[] { "Dev1.sprg", "EasyUpdate.ini" }, zip.EntryFileNames.OrderBy(name => name));
                Assert.True(zip.Entries.All(entry => entry.UsesEncryption));
                var ini = new MemoryStream();
                zip["EasyUpdate.ini"].ExtractWithPassword(ini, Password);
                string text = System.Text.Encoding.ASCII.GetString(ini.ToArray());
                // Spaces are stripped so the check holds whether or not the ini writer puts them
                // around the equals sign.
                Assert.Contains("Port=HTTP", text.Replace(" ", ""));
                Assert.Contains("IpAddress=127.0.0.1", text.Replace(" ", ""));
                Assert.Contains("ServiceKey=SK-12345", text.Replace(" ", ""));
            }
            string notes;
            // The log file name is derived from the device file; its result must be success and
            // its notes name the type.
            Assert.True(new LogFileHandler().GetResult(LogFileHandler.GetFileName(device.FileName), out notes));
            Assert.Contains("PCD type PCD3.M5540", notes);
            // Without the keep switch, each side file written next to the device file is removed
            // once packaging ends.
            foreach (string extension in new[] { ".fwini", ".webini", ".cfgini", ".sprg" })
                Assert.False(File.Exists(Path.ChangeExtension(device.FileName, extension)), extension);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(device.FileName), "EasyUpdate.ini")));
        }

        [Fact]
        public void GenerateWithKeepLeavesTheSideFilesForUsbWithoutWebPages()
        {
            // With --keep and nothing selected, the side files remain: the ini shows USB, the
            // firmware ini lists no files and the web ini is empty.
            Device device = Start(_project.DeviceFile, "--keep").Pg5Device;
            device.Package.Password = Password;

            new WizardProcess().DoWork(null, new DoWorkEventArgs(new object[] { device }));

            Assert.True(File.Exists(device.Package.FileName));
            string dir = Path.GetDirectoryName(device.FileName);
            Assert.Contains("Port=USB", File.ReadAllText(Path.Combine(dir, "EasyUpdate.ini")).Replace(" ", ""));
            Assert.Contains("FileCnt=0", File.ReadAllText(Path.ChangeExtension(device.FileName, ".fwini")).Replace(" ", ""));
            Assert.Equal("", File.ReadAllText(Path.ChangeExtension(device.FileName, ".webini")).Trim());
            Assert.True(File.Exists(Path.ChangeExtension(device.FileName, ".sprg")));
        }

        [Fact]
        public void SettingsSavedToEuwAreRestoredOnTheNextStart()
        {
            WizardManager manager = Start(_project.DeviceFile);
            Device device = SelectAllSources(manager.Pg5Device);
            // A host and target media that differ from the defaults make a real restore visible.
            device.SetHostAddress("10.0.0.7");
            device.ConnectionSettings.TargetMedia = Device.Medias.M1_FLASH;
            Assert.True(manager.SaveSettings());

            WizardManager next = Start(_project.DeviceFile);
            Device restored = next.Pg5Device;

            Assert.True(next.Restored);
            Assert.True(restored.Firmware.Selected);
            Assert.Equal(_project.Firmware, restored.Firmware.FileName);
            Assert.True(restored.WebFiles.Selected);
            Assert.Equal(_project.DeploymentInfo, restored.WebFiles.FileName);
            Assert.Equal(Connection.ConnType.HTTP, restored.ConnectionSettings.ConnectionType);
            Assert.Equal(IPAddress.Parse("10.0.0.7"), restored.ConnectionSettings.Host);
            Assert.Equal(Device.Medias.M1_FLASH, restored.ConnectionSettings.TargetMedia);
            Assert.True(restored.ConnectionSettings.DownloadUserDb);
        }

        [Fact]
        public void EuwWithANullHostOrNoDeviceIsRestoredOrLeftAside()
        {
            WizardManager manager = Start(_project.DeviceFile);
            SelectAllSources(manager.Pg5Device).SetHostAddress("10.0.0.7");
            Assert.True(manager.SaveSettings());
            string euw = Path.ChangeExtension(_project.DeviceFile, ".euw");
            // Replacing the quoted host with null gives a file that is still restored, with the
            // host falling back to the device's 127.0.0.1.
            File.WriteAllText(euw, File.ReadAllText(euw).Replace("\"10.0.0.7\"", "null"));

            WizardManager next = Start(_project.DeviceFile);
            Assert.True(next.Restored);
            Assert.Equal(IPAddress.Loopback, next.Pg5Device.ConnectionSettings.Host);

            // A file that holds only null has no device, so nothing is restored and the device
            // loads from its own file.
            File.WriteAllText(euw, "null");
            next = Start(_project.DeviceFile);
            Assert.False(next.Restored);
            Assert.Equal("Dev1", next.Pg5Device.Name);
        }
    }
}
