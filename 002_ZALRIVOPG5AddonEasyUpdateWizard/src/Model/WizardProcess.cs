/*
 * Turns a configured Device into an EasyUpdate package and launches the external EasyUpdate tool.
 * DoWork, run by a background worker, writes EasyUpdate.ini plus firmware, web and config INI
 * files beside the device file. It then has the PG5 library build a backup block file, zips
 * EasyUpdate.ini with that backup into the package and, unless asked to keep them, deletes the
 * generated files. DownloadFile starts EasyUpdate.exe on a package and passes its exit code on
 * through ProcessResultEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.OutputFiles;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Helpers;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.Model
{
    class WizardProcess
    {
        /// <summary>
        /// Raised from the process's Exited event, which runs off the UI thread, so handlers that
        /// touch controls must marshal.
        /// </summary>
        public event ProcessResultDelegate ProcessResultEvent;

        /// <summary>
        /// e.Argument must be an object[] whose first element is the Device. Only EasyUpdate.ini
        /// and the .sprg go into the archive; the three files in inifiles are written but not
        /// added.
        /// </summary>
        public void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            Device device = (e.Argument as object[])[0] as Device;
            List <string> inifiles  = new List<string>();
            List<string> files = new List<string>();

            string devicefile = createEasyUpdateFile(device);
            files.Add(devicefile);


            inifiles.Add(createFirmwareIniFile(device));
            inifiles.Add(createWebIniFile(device));
            inifiles.Add(createConfigIniFile(device));

            // Null means the backup failed; no package is written then, but the cleanup below
            // still runs.
            string backupfile = GenerateProgram(device);
            if (backupfile != null)
            {
                // Both files lie in the device file's folder, which is passed as the base folder,
                // so they are stored at the archive root.
                files.Add(backupfile);
                // create archive
                Compression.CompressFiles(files, Path.GetDirectoryName(device.FileName), device.Package.FileName, null, device.Package.Password);
            }

            if (!device.keepIniFiles)
            {
                foreach (string fn in inifiles)
                    File.Delete(fn);
                foreach (string fn in files)
                    File.Delete(fn);
            }
        }

        private string createEasyUpdateFile(Device device)
        {
            // create initfile
            EasyUpdateIniHandler edi = new EasyUpdateIniHandler();
            edi.SetValue(EasyUpdateIniHandler.Fields.ServiceKey, device.ConnectionSettings.ServiceKey);
            // Port is USB or HTTP, and IpAddress is written only for HTTP connections.
            edi.SetValue(EasyUpdateIniHandler.Fields.Port, device.ConnectionSettings.ConnectionType == Connection.ConnType.USB ? "USB" : "HTTP");
            if (device.ConnectionSettings.ConnectionType == Connection.ConnType.HTTP)
                edi.SetValue(EasyUpdateIniHandler.Fields.IpAddress, device.ConnectionSettings.Host.ToString());
            edi.SetValue(EasyUpdateIniHandler.Fields.FtpUser, "", 0);
            edi.SetValue(EasyUpdateIniHandler.Fields.FtpPassword, "", 0);
            edi.SetValue(EasyUpdateIniHandler.Fields.WebServerPassword, "", 0);
            // E.g. a TargetMedia that prints as M gives /M:/PCD_BACKUP.
            edi.SetValue(EasyUpdateIniHandler.Fields.Destination, string.Format("/{0}:/PCD_BACKUP", device.TargetMedia), 0);

            string path = EasyUpdateIniHandler.GetFileName(device.FileName);
            edi.Save(path);
            return path;
        }

        /// <summary>
        /// Nothing is set, so Save writes an empty document.
        /// </summary>
        private string createConfigIniFile(Device device)
        {
            ConfigIniHandler cgi = new ConfigIniHandler();

            string path = Path.ChangeExtension(device.FileName, ConfigIniHandler.Extension);
            cgi.Save(path);
            return path;
        }

        private string createFirmwareIniFile(Device device)
        {
            // create initfile
            FwIniHandler fwi = new FwIniHandler();
            // A selected firmware becomes entry 1 in slot 0 with FileCnt 1; otherwise only FileCnt
            // 0 is written.
            if (device.Firmware.Selected )
            {
                fwi.SetValue(FwIniHandler.Fields.FileCount, "1");
                fwi.SetValue(FwIniHandler.Fields.FileNameList, device.Firmware.FileName, 1);
                fwi.SetValue(FwIniHandler.Fields.SlotList, "0", 1);
            }
            else
            {
                fwi.SetValue(FwIniHandler.Fields.FileCount, "0");
            }
            string path = Path.ChangeExtension(device.FileName, FwIniHandler.Extension);
            fwi.Save(path);
            return path;
        }

        private string createWebIniFile(Device device)
        {
            WebIniHandler fwi = new WebIniHandler();
            if (device.WebFiles.Selected)
            {
                fwi.SetValue(WebIniHandler.Fields.Version, "1");
                string dest = string.Format("/{0}:/WEBPAGES/", device.ConnectionSettings.TargetMedia);
                fwi.SetValue(WebIniHandler.Fields.DeleteStandardDestination, device.ConnectionSettings.DeleteWebPageFolder ? "1" : "0");
                if (device.ConnectionSettings.DeleteFiles)
                {
                    fwi.SetValue(WebIniHandler.Fields.DeleteFileCount, "1");
                    fwi.SetValue(WebIniHandler.Fields.DeleteFiles, dest, 1);
                }

                fwi.SetValue(WebIniHandler.Fields.Root, Path.GetDirectoryName(device.WebFiles.FileName));
                string userdb = device.WebFiles.GetUserDbFile();
                // Written only when the user database download is enabled and a name exists, as a
                // path under the %Root% placeholder.
                if(device.ConnectionSettings.DownloadUserDb && !string.IsNullOrEmpty(userdb))
                    fwi.SetValue(WebIniHandler.Fields.UserDb, @"%Root%/" + userdb);
                List<string> files = device.WebFiles.GetWebFiles();
                fwi.SetValue(WebIniHandler.Fields.FileCount, files.Count().ToString());
                fwi.SetValue(WebIniHandler.Fields.StandardDestination, device.IsClassicPcdType() ? "1" : "0");

                int index = 0;
                foreach (string file in files)
                {
                    // ++index numbers entries from 1, so two files give Src1, Dst1, Src2 and Dst2,
                    // with FileCnt 2.
                    fwi.SetValue(WebIniHandler.Fields.SrcList, @"%Root%/" + file, ++index);
                    fwi.SetValue(WebIniHandler.Fields.Destination, dest, index);
                }
            }
            string path = Path.ChangeExtension(device.FileName, WebIniHandler.Extension);
            fwi.Save(path);
            return path;
        }

        #region GenerateProgram
        private string GenerateProgram(Device device)
        {
            // Determine new filename
            string backupfile = Path.ChangeExtension(device.FileName, ".sprg");

            try
            {
                // Flags are 0 when device.Selected is true and 32 otherwise; any non-zero return
                // code counts as failure.
                uint flags = (uint)((device.Selected) ? 0 : 32);
                int ret = SBlkDnld52wr.PcdCreateBackupBlockFile(device.FileName, backupfile, flags);
                if (ret == 0)
                    return backupfile;
            }
            catch (Exception ex)
            {
                // Exceptions from the backup call end up as a message box and a null result; under
                // DoWork the dialog opens from the worker thread.
                MessageBox.Show(ex.Message, "Create Backup Block File Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// False means EasyUpdate is already running, the executable is missing from the PG5
        /// application folder, or starting failed. True means it started, and the exit code arrives
        /// later.
        /// </summary>
        public bool DownloadFile(string filename, EventHandler pocessfinished, bool energyMeter, bool factory)
        {
            // Any running process named EasyUpdate blocks a new start; under Mono it runs as "mono
            // EasyUpdate.exe", so its command line names it.
            Process[] processes = System.Diagnostics.Process.GetProcessesByName("EasyUpdate");
            if (processes.Length > 0 || System.Diagnostics.Process.GetProcesses().Any(RunsEasyUpdate))
            {
                MessageBox.Show("Update process already running", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            
            // Unused options leave empty slots, e.g. "pkg" -a  -factory when only factory is set.
            string args1 = string.Format("\"{0}\" -a {1} {2}", filename, energyMeter ? "-em" : "", factory ? "-factory":"");
            
            string args = Path.Combine(ElveRo.PG5.LanverexLib.GetLanverexPG5ApplicationDirectory(), "EasyUpdate.exe");

            if (!File.Exists(args))
                return false;

            return CreateProcess(args, args1, null, EasyUpdate_Exited);
        }

        private static bool RunsEasyUpdate(Process process)
        {
            try
            {
                // cmdline separates arguments with NUL bytes, so the trailing \0 matches an
                // argument ending in EasyUpdate.exe. Without /proc, as on Windows, the read throws
                // an IOException subtype and the process does not count.
                return File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains("EasyUpdate.exe\0");
            }
            catch (IOException)
            {
                return false;
            }
        }

        void EasyUpdate_Exited(object sender, EventArgs e)
        {
            if (ProcessResultEvent != null)
                ProcessResultEvent.Invoke((sender as System.Diagnostics.Process).ExitCode);
        }


        private bool CreateProcess(string file, string arguments, DataReceivedEventHandler outputhandler, EventHandler completedhandler)
        {
            ProcessStartInfo startinfo = new ProcessStartInfo(file, arguments);

            try
            {
                Process process = new Process();
                process.StartInfo = startinfo;
                // Redirecting output requires UseShellExecute to be false, so the shell is used
                // only when no output handler is given.
                process.StartInfo.UseShellExecute = (outputhandler == null);
                if (outputhandler != null)
                {
                    process.StartInfo.RedirectStandardOutput = true;
                    process.OutputDataReceived += outputhandler;
                }

                if (completedhandler != null)
                {
                    process.EnableRaisingEvents = true;
                    process.Exited += completedhandler;
                }

                process.Start();

                // Asynchronous reading can only begin after Start.
                if (outputhandler != null)
                    process.BeginOutputReadLine();

                // Without a completion handler the call waits up to three seconds and returns true
                // whether or not the process has ended.
                if (completedhandler == null)
                    process.WaitForExit(3000);

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
