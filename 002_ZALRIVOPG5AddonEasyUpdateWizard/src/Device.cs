/*
 * Represents one controller project for the update wizard. `Load` reads the project file and opens
 * the hardware, configuration and project files that sit beside it; the display strings are
 * derived from these. `Validate` checks more as the wizard step rises. `GetWebProjectList`
 * discovers web projects and `LoadWebProject` picks one of them by index. Package generation runs
 * on a `BackgroundWorker` and ends by reading a log file. `SetLanguageManager` must be called
 * before `DeviceInfo` or `WebProjectInfo` is read, and `Load` must precede `GetWebProjectList`.
 */
using ElveRo.PG5;
using ElveRo.PG5.LanguageManagement;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Helpers;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.InputFIleHandlers;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    /// <summary>
    /// A controller project loaded from its .lanverex5pc file, with its firmware, web project,
    /// connection and package choices.
    /// </summary>
    [DataContract]
    class Device : SourceFile
    {
        public enum Medias { INTFLASH, M1_FLASH, M2_FLASH, SL0FLASH, SL1FLASH, SL2FLASH, SL3FLASH};

        /// <summary>
        /// Raised with null event arguments once generation has finished and `Result` and
        /// `ResultText` have been read from the log.
        /// </summary>
        public event EventHandler GenerateFinished;

        /// <summary>
        /// These properties return an empty string until `Load` has created the handlers.
        /// </summary>
        public string Name { get { return _lanverex5pc != null ? _lanverex5pc.GetValue(Lanverex5pcHandler.Fields.Name) : string.Empty; } }
        public string Description { get { return _lanverex5pc != null ? _lanverex5pc.GetValue(Lanverex5pcHandler.Fields.Description) : string.Empty; } }
        /// <summary>
        /// Guards on _lanverex5pc but reads _scfg; both are set together in Load.
        /// </summary>
        public string PcdType { get { return _lanverex5pc != null ? _scfg.GetValue(ScfgFileHandler.Fields.PCDType) : string.Empty; } }
        public string Version { get { return _lanverex5pc != null ? _lanverex5pc.GetValue(Lanverex5pcHandler.Fields.ProgramVersion) : string.Empty; } }
        /// <summary>
        /// The IP address string from the `IPModule` section of the `.5hw` file.
        /// </summary>
        public string Host { get { return _lanverex5hw != null ? _lanverex5hw.GetValue(Lanverex5hwHandler.Fields.IPAddress) : string.Empty; } }
        /// <summary>
        /// A fresh, unselected instance. `LoadWebProject` replaces it with an entry from the
        /// discovered list.
        /// </summary>
        private WebProject _webProject = new WebProject();
        public string DeviceInfo { get { return _lanverex5pc != null && _scfg != null && _projectFile != null ? string.Format(_langman.GetMessage("@ProjectInfo"), _lanverex5pc.GetValue(Lanverex5pcHandler.Fields.Name), _projectFile.GetValue(Lanverex5pjHandler.Fields.Name)) : string.Empty; } }
        public string PcdInfo { get { return _lanverex5pc != null && _scfg != null && _projectFile != null ? _scfg.GetValue(ScfgFileHandler.Fields.PCDType) : string.Empty; } }
        public string StationInfo { get { return _lanverex5pc != null && _scfg != null && _projectFile != null ? _scfg.GetValue(ScfgFileHandler.Fields.SBusAddress) : string.Empty; } }
        public string WebProjectInfo { get { return (_webProject != null && _webProject.Selected) ? string.Format(_langman.GetMessage("@WebProjectInfo"), _webProject.SolutionName, _webProject.ProjectName, _webProject.ConfigName, _webProject.Version) : string.Empty; } }
        [DataMember]
        public DeviceFirmware Firmware { get { return _deviceFirmware; } }
        [DataMember]
        public WebProject WebFiles { get { return _webProject; } }
        [DataMember]
        public Medias TargetMedia { get; set; }
        [DataMember]
        public Connection ConnectionSettings { get; set; }
        [DataMember]
        public UpdatePackage Package { get; set; }

        private DeviceFirmware _deviceFirmware = new DeviceFirmware();

        /// <summary>
        /// `GenerateUpdatePackage` sets `Result` to true and `ResultText` to empty as defaults; the
        /// completion handler overwrites both from the log.
        /// </summary>
        public string ResultText {get; set;}
        public bool Result { get; set; }
        /// <summary>
        /// Passed to `DownloadFile` in `StartUpdate`.
        /// </summary>
        public bool Factory { get; set; }
        private ZALRIVO.PG5.Addon.EasyUpdateWizard.InputFIleHandlers.Lanverex5pcHandler _lanverex5pc;
        private Lanverex5hwHandler _lanverex5hw;
        private ScfgFileHandler _scfg;
        private Lanverex5pjHandler _projectFile;
        private ObjVersion _pg5Version;
        private List<WebProject> _webProjectList;
        private LanguageManager _langman;
        public bool keepIniFiles;

        public Device() : this(false)
        {
        }

        /// <summary>
        /// `ConnectionSettings` and `Package` are created here because `Load` reads
        /// `ConnectionSettings.Host` and calls `Package.Initialize`.
        /// </summary>
        public Device(bool keepIniFiles)
        {
            this.Package = new UpdatePackage();
            this.ConnectionSettings = new Connection();
            this.Selected = true;
            this.PackageGenerated = false;
            this.keepIniFiles = keepIniFiles;
            Factory = false;
        }

        public override bool Load(string filename)
        {
            // A missing file returns false. A present file with a bad or missing version throws
            // instead.
            if (!File.Exists(filename)) return false;

            this._lanverex5pc = new Lanverex5pcHandler(filename);
            string pg5version = this._lanverex5pc.GetValue(Lanverex5pcHandler.Fields.Pg5Version);
            if (String.IsNullOrEmpty(pg5version))
                throw new DeviceException(DeviceException.ErrorCodes.MissingVersion, null, null);
            this._pg5Version = new ObjVersion(pg5version);
            // Accepts version 2.3 and later. For example, 2.2.000 is rejected and 2.3.015 passes.
            // A string that fails to parse yields 0.0.000, which is also rejected.
            if (this._pg5Version.Major < 2 || (this._pg5Version.Major == 2 && this._pg5Version.Minor < 3))
                throw new DeviceException(DeviceException.ErrorCodes.NotSupportedVersion, new[] { pg5version }, null);

            // The hardware, configuration and project files are located from the .lanverex5pc path, so
            // they must sit beside it.
            this._lanverex5hw = new Lanverex5hwHandler(Lanverex5hwHandler.GetFileName(filename));
            this._scfg = new ScfgFileHandler(ScfgFileHandler.GetFileName(filename));
            this._projectFile = new Lanverex5pjHandler(Lanverex5pjHandler.GetFileName(filename));
            this._filename = filename;
            this._webProject.UpdateRequired = true;

            // Copies the configured PCD type so that firmware validation compares against this
            // controller.
            _deviceFirmware.DeviceType = this.PcdType;

            IPAddress ipAddress;
            // An address already set, for example through `SetHostAddress` or deserialization, is
            // kept. An unparsable address in the hardware file leaves the host at 0.0.0.0.
            if (ConnectionSettings.Host.Address == 0 && IPAddress.TryParse(this.Host, out ipAddress))
                ConnectionSettings.Host = ipAddress;

            Package.Initialize(filename);

            return true;
        }

        public void SetLanguageManager(LanguageManager langman)
        {
            this._langman = langman;
        }

        public static string GetPG5ProjectFolder()
        {
            return LanverexLib.GetLanverexPG5ProjectsDirectory();
        }

        public static string Title { get { return "@DeviceFilter"; } }
        public static string Extension { get { return ".lanverex5pc"; } }

        /// <summary>
        /// `Firmware` and `_deviceFirmware` are the same object. The device type is refreshed from
        /// the current `PcdType` before the file is stored.
        /// </summary>
        internal void SetFirmware(string fwFile)
        {
            Firmware.DeviceType = this.PcdType;
            _deviceFirmware.FileName = fwFile;
        }

        /// <summary>
        /// Each stage includes the earlier ones because the comparisons use `&gt;=`. Failure is
        /// signalled by a `DeviceException`, so a returned value is always true.
        /// </summary>
        public bool Validate(int step)
        {
            if (string.IsNullOrEmpty(this.FileName)) throw new DeviceException(DeviceException.ErrorCodes.EmptyFileName, null, null);
            if (!File.Exists(this.FileName)) throw new DeviceException(DeviceException.ErrorCodes.MissingFile, new[] { this.FileName }, null);
            // A device that has never been loaded has no version and is reported as an invalid
            // file.
            if (this._pg5Version == null) throw new DeviceException(DeviceException.ErrorCodes.InvalidFile, new[] { this.FileName }, null);
            if (this._pg5Version.Major < 2 || (this._pg5Version.Major == 2 && this._pg5Version.Minor < 3)) 
                throw new DeviceException(DeviceException.ErrorCodes.NotSupportedVersion, new[] { this._pg5Version.ToString() }, null);

            if (step >= (int)Pages.Source)
            {
                Firmware.Validate();
                WebFiles.Validate();
                // A selected device needs its compiled output beside the project. For example,
                // `C:\p\Dev.lanverex5pc` requires `C:\p\Dev.pcd`.
                if (this.Selected)
                    if (!File.Exists(Path.ChangeExtension(this.FileName, ".pcd")))
                        throw new DeviceException(DeviceException.ErrorCodes.BuidRequired, new[] { this.FileName }, null);
            }

            if(step >= (int)Pages.Target)
                ConnectionSettings.Validate();

            if (step >= (int)Pages.Generate)
                Package.Validate();

            return true;
        }

        /// <summary>
        /// Returns null when the project lists no web solutions. Each solution path is resolved
        /// against the project folder, and every project in the solution becomes a candidate. The
        /// result is stored so that `LoadWebProject` can index into it.
        /// </summary>
        public List<WebProject> GetWebProjectList()
        {
            var webprojects = _lanverex5pc.GetWebSolutionList();
            if (webprojects == null || webprojects.Count == 0) return null;

            _webProjectList = new List<WebProject>();

            string pg5projfolder = Path.GetDirectoryName(_filename);

            foreach (var webproj in webprojects)
            {
                string fullpathwebproj = LanverexLib.GetFullPath(pg5projfolder, webproj);

                try
                {
                    Solution solution = new Solution(fullpathwebproj);
                    foreach (var slnProj in solution.Projects)
                    {
                        string pathtoProj = LanverexLib.GetFullPath(Path.GetDirectoryName(fullpathwebproj), slnProj.RelativePath);

                        // Looks first under the solution folder in a subfolder named after the
                        // project. If nothing is found there, it searches the whole solution
                        // folder recursively.
                        List<string> webprojfiles = DeploymentInfoHandler.GetInfoFiles(Path.Combine(Path.GetDirectoryName(fullpathwebproj), slnProj.ProjectName));
                        if (webprojfiles.Count == 0)
                            webprojfiles = DeploymentInfoHandler.GetInfoFiles(Path.GetDirectoryName(fullpathwebproj));

                        foreach (var webprojfile in webprojfiles)
                        {
                            WebProject webPrj = new WebProject();
                            if (webPrj.Load(webprojfile))
                            {
                                _webProjectList.Add(webPrj);
                                // Only info files that load successfully are kept, each paired
                                // with the path of its project file.
                                webPrj.ProjectFile = pathtoProj; // Csproj file path
                            }
                        }
                    }
                }
                catch
                { }
            }

            return _webProjectList;
        }

        /// <summary>
        /// Returns false before `GetWebProjectList` has built a list, or when the index is at or
        /// past its end.
        /// </summary>
        public bool LoadWebProject(int index)
        {
            if (_webProjectList == null)
                return false;

            if (_webProjectList.Count <= index)
                return false;

            _webProject = _webProjectList[index];
            _webProject.Selected = true;

            // The web project's service key is adopted only when none is set, so a key set earlier
            // is kept.
            if (ConnectionSettings.ServiceKey == null)
                ConnectionSettings.ServiceKey = _webProject.ServiceKey;

            return true;
        }

        /// <summary>
        /// Prefers the folder of the chosen package file when that folder exists; otherwise uses
        /// the project's own folder.
        /// </summary>
        internal string GetUpdateFileFolder()
        {
            if (!string.IsNullOrEmpty(Package.FileName) && Directory.Exists(Path.GetDirectoryName(Package.FileName)))
                return Path.GetDirectoryName(Package.FileName);
            else
                return Path.GetDirectoryName(_filename);
        }

        /// <summary>
        /// Throws on an unparsable address. A successful call always returns true.
        /// </summary>
        public bool SetHostAddress(string sIP)
        {
            var address = new IPAddress(0);
            if (!IPAddress.TryParse(sIP, out address))
                throw new DeviceException(DeviceException.ErrorCodes.InvalidHost, null, null);
            ConnectionSettings.Host = address;
            return true;
        }
        
        /// <summary>
        /// Returns right after starting the worker, and the device itself is passed as the worker
        /// argument. Completion is reported only through `GenerateFinished`.
        /// </summary>
        public bool GenerateUpdatePackage()
        {
            WizardProcess process = new WizardProcess();
            var bwGenerate = new BackgroundWorker();
            bwGenerate.DoWork += process.DoWork;
            bwGenerate.ProgressChanged += bwGenerate_ProgressChanged;
            bwGenerate.RunWorkerCompleted += bwGenerate_Completed;
            bwGenerate.WorkerReportsProgress = true;
            bwGenerate.WorkerSupportsCancellation = true;
            bwGenerate.RunWorkerAsync(new object[] { this });
            this.ResultText = string.Empty;
            this.Result = true;

            return true;
        }

        void bwGenerate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// `Result` is true only when the `_info.log` beside the project file contains a
        /// `CreateValidFileBlock` line.
        /// </summary>
        void bwGenerate_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            LogFileHandler handler = new LogFileHandler();
            string notes;
            this.Result = handler.GetResult(LogFileHandler.GetFileName(this.FileName), out notes);
            this.ResultText = notes;

            if (this.GenerateFinished != null) this.GenerateFinished(this, null);
        }

        /// <summary>
        /// Downloads the generated package file. The third argument is true only for non-classic
        /// PCD types, and the callback receives the process results.
        /// </summary>
        internal void StartUpdate(ProcessResultDelegate callback)
        {
            WizardProcess process = new WizardProcess();
            process.ProcessResultEvent += callback;
            process.DownloadFile(Package.FileName, download_Completed, !IsClassicPcdType(), Factory);
        }

        private void download_Completed(object sender, EventArgs e)
        {
        }

        public bool PackageGenerated { get; set; }

        /// <summary>
        /// Every PCD type except that exact, case-sensitive string counts as classic. This includes
        /// the empty type of an unloaded device.
        /// </summary>
        internal bool IsClassicPcdType()
        {
            if (PcdType == "EnergyMeter??")
                return false;

            return true;
        }
    }
}
