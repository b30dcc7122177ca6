/*
 * Wraps the deployment info file of a web project, read through a DeploymentInfoHandler, and
 * exposes its fields as display strings. Load creates the handler only when the path changes.
 * Until then, the info properties return empty strings, and PG5DevicePath, GetUserDbFile and
 * GetWebFiles return null. ConfigName and ProjectName are parent folder names taken from the file
 * path itself. Validate checks only selected projects and throws a DeviceException on failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;


namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    [DataContract]
    class WebProject : SourceFile
    {
        DeploymentInfoHandler _webProjectInfo;

        public string ProjectName { get { return (_webProjectInfo != null) ? display(getParent(FileName, 4)) : string.Empty; } }
        public string SolutionName { get { return (_webProjectInfo != null) ? display(_webProjectInfo.GetValue(DeploymentInfoHandler.Fields.Solution)) : string.Empty; } }
        public string Description { get { return (_webProjectInfo != null) ? display(_webProjectInfo.GetValue(DeploymentInfoHandler.Fields.Description)) : string.Empty; } }
        /// <summary>
        /// Falls back to the solution version when the project version is null.
        /// </summary>
        public string Version { get { return (_webProjectInfo != null) ? display(_webProjectInfo.GetValue(DeploymentInfoHandler.Fields.ProjectVersion) ?? _webProjectInfo.GetValue(DeploymentInfoHandler.Fields.SolutionVersion)) : string.Empty; } }
        public string ServiceKey { get { return (_webProjectInfo != null) ? display(_webProjectInfo.GetValue(DeploymentInfoHandler.Fields.ServiceKey)) : string.Empty; } }

        /// <summary>
        /// Scans backwards, counting backslashes, and cuts before the level-th one from the end;
        /// for example, C:\a\b\c\d\e.txt with level 4 gives C:\a. With fewer backslashes the path
        /// is returned unchanged.
        /// </summary>
        string RemoveFolderLevel(string path, int level)
        {
            int alvl = 0;
            for(int ix=path.Length, rix=1; rix<=ix; rix++)
            {
                if (path[ix - rix] == '\\') alvl++;
                if (alvl == level) return path.Substring(0, ix - rix);
            }

            return path;
        }

        string GetSolutionDir(string path)
        {
            // The last \bin\ match, ignoring case, marks the solution folder, so
            // C:\Sol\bin\Debug\x.info gives C:\Sol; without such a match, four levels are stripped
            // instead.
            int binPos = path.LastIndexOf(@"\bin\", StringComparison.InvariantCultureIgnoreCase);
            if (binPos < 0) return RemoveFolderLevel(path, 4);

            return path.Substring(0, binPos);
        }

        public string PG5DevicePath
        {
            get 
            {
                if (_webProjectInfo == null) return null;
                object dpath = _webProjectInfo.GetValue(DeploymentInfoHandler.Fields.DevicePath);
                if (dpath == null) return null;
                string devicePath = dpath.ToString();
                if (string.IsNullOrEmpty(devicePath)) return null; ;

                // Path.Combine returns devicePath unchanged when it is rooted; the Uri round trip
                // and GetFullPath then turn the result into a normalized absolute local path.
                string path = Path.Combine(GetSolutionDir(FileName), devicePath);
                return Path.GetFullPath(new Uri(path).LocalPath);
            }
        }

        public bool UpdateRequired { get; set; }

        public string ProjectFile { get; set; }

        public string ConfigName { get { return display(getParent(FileName, 1)); } }
        /// <summary>
        /// Applies GetDirectoryName level times, then takes the last segment; for
        /// C:\Proj\Web\A\B\f.x, level 1 yields B and level 4 yields Proj.
        /// </summary>
        private string getParent(string filename, int level)
        {
            string s = filename;
            for (int ix = 0; ix < level; ix++) s = Path.GetDirectoryName(s);

            return Path.GetFileName(s);
        }
        public override bool Load(string filename)
        {
            // The comparison is case-sensitive. Loading the same name again keeps the existing
            // handler, and the base Load is not needed because the FileName setter already stores
            // the name.
            if (string.Compare(filename, FileName) != 0)
            {
                _webProjectInfo = new DeploymentInfoHandler(filename);
                FileName = filename;
            }

            return true;
        }

        private string display(object obj)
        {
            if (obj == null) return string.Empty;
            if (obj is string) return (string)obj;

            return obj.ToString();
        }

        public bool Validate()
        {
            if (!Selected) return true;

            if (string.IsNullOrEmpty(FileName)) throw new DeviceException(DeviceException.ErrorCodes.EmptyWebFileName, null, null);
            if (!File.Exists(FileName)) throw new DeviceException(DeviceException.ErrorCodes.MissingWebFile, new string[] { FileName }, null);

            return true;
        }

        public string GetUserDbFile()
        {
            if (_webProjectInfo == null) return null;
            var userdb = _webProjectInfo.GetFileList(DeploymentInfoHandler.FileType.UserCSV);
            // A loaded project without any user CSV entry yields an empty string rather than null.
            if (userdb == null || userdb.Count == 0) return string.Empty;
            if (userdb.Count > 1 && !userdb[0].Item1.Contains('.')) return userdb[1].Item1;    //if the first entry has no extension, take the second one
            return userdb[0].Item1;
        }

        /// <summary>
        /// Used by GetWebFiles to leave out user CSV and Java runtime entries; every other file
        /// type is accepted.
        /// </summary>
        bool acceptedType(DeploymentInfoHandler.FileType etype)
        {
            switch (etype)
            {
                case DeploymentInfoHandler.FileType.UserCSV : return false;
                case DeploymentInfoHandler.FileType.JavaRuntime : return false;
                default : return true;
            }
        }

        public List<string> GetWebFiles()
        {
            if (_webProjectInfo == null) return null;
            var webFiles = _webProjectInfo.GetFileList(DeploymentInfoHandler.FileType.All);
            List<string> files = new List<string>();
            foreach (var item in webFiles)
            {
                if (acceptedType(item.Item2))
                    files.Add(item.Item1);
            }
            return files;
        }
    }
}
