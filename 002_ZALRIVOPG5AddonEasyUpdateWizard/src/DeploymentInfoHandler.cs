/*
 * Reads a web project's `$$DeploymentInfo.dat` JSON file and returns build information and the
 * deployed file list. Numeric field IDs are mapped to dotted JSON paths, which the `JsonHandler`
 * base resolves. File type names from the JSON are mapped to the `FileType` enum. The static
 * `GetInfoFiles` finds these files on disk before any handler is constructed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    class DeploymentInfoHandler : JsonHandler
    {
        public enum FileType { Unknown, All, View, Html, Image, UserCSV, Variable, JavaRuntime, Language, Content };
        public enum Fields { Solution, Name, ProjectVersion, Description, ServiceKey, UseServiceKey, Files, SolutionVersion, DevicePath };
        private Dictionary<string, FileType> _filetypes;

        public DeploymentInfoHandler(string filename)
            : base(filename)
        {
            // Paths use dotted member names with array indexes. Every deployment option is read
            // from the first entry of `deploymentConfigs`.
            _fields = new Dictionary<int, string>()
            { 
                { (int)Fields.Solution, "buildInfo.solutionName" }, 
                { (int)Fields.Name, "buildInfo.projectName" },
                { (int)Fields.ProjectVersion, "buildInfo.projectVersion" },
                { (int)Fields.Description, "buildInfo.projectDescription" },
                { (int)Fields.Files, "deploymentConfigs[0].files" },
                { (int)Fields.UseServiceKey, "deploymentConfigs[0].options.useServiceKey" },
                { (int)Fields.ServiceKey, "deploymentConfigs[0].options.serviceKey" },
                { (int)Fields.SolutionVersion, "buildInfo.solutionVersion" },
                { (int)Fields.DevicePath, "buildInfo.pg5DevicePath" }
            };

            // Two JSON type names map to `Variable`, so filtering by `Variable` returns both
            // remote definitions and local initializations.
            _filetypes = new Dictionary<string, FileType>()
            {
                { "View", FileType.View },
                { "Html", FileType.Html },
                { "ImageAndMedia", FileType.Image },
                { "RemoteVariableDefinition", FileType.Variable },
                { "LocalVariableInitialization", FileType.Variable },
                { "JavaRuntime", FileType.JavaRuntime },
                { "Language", FileType.Language },
                { "Content", FileType.Content},
                { "UsersCSV", FileType.UserCSV }
            };
        }

        /// <summary>
        /// Searches the directory and all subdirectories for the exact file name. If the search
        /// throws, for example on a missing folder, the message goes to the console and an empty
        /// list is returned.
        /// </summary>
        public static List<string> GetInfoFiles(string directory)
        {
            List<string> infofiles = new List<string>();

            try
            {
                infofiles.AddRange(Directory.GetFiles(directory, "$$DeploymentInfo.dat", SearchOption.AllDirectories));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return infofiles;
        }

        /// <summary>
        /// Walks `allFiles[0]`, `allFiles[1]`, and so on, until an entry lacks a path or a type. A
        /// type name not in the table becomes `Unknown`. `All` returns every entry; any other value
        /// returns only entries of that type.
        /// </summary>
        public List<Tuple<string, FileType>> GetFileList(FileType ftype)
        {
            List<Tuple<string, FileType>> filelist = new List<Tuple<string, FileType>>();

            int i = 0;
            string p, k;

            do
            {
                string path = $"allFiles[{i++}].";
                p = (string)GetValueFromPath(path + "path");
                if (string.IsNullOrEmpty(p)) break;
                k = (string)GetValueFromPath(path + "type");
                if (string.IsNullOrEmpty(k)) break;

                FileType fileType = FileType.Unknown; 
                if (_filetypes.ContainsKey(k))
                    fileType = _filetypes[k];
                if (ftype != FileType.All)
                    if (ftype != fileType)
                        continue;

                filelist.Add(new Tuple<string, FileType>(p, fileType));
            } 
            while (!string.IsNullOrEmpty(p));

            return filelist; 
        }

        public object GetValue(Fields field)
        {
            return GetValue((int)field);
        }
    }
}
