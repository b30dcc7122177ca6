/*
 * Describes the .webini file that lists web pages to copy and folders to delete, in the sections
 * [Header], [WebPathDel] and [WebFiles], written through a typed SetValue.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class WebIniHandler : IniHandler
    {
        public static string Extension
        {
            get { return ".webini"; }
        }

        /// <summary>
        /// These values only serve as dictionary keys, so their order need not follow the file
        /// layout.
        /// </summary>
        public enum Fields
        {
            Root = 0,
            UserDb,
            FileCount,
            Destination,
            SrcList,
            StandardDestination,
            DeleteFiles,
            DeleteFileCount,
            DeleteFileList,
            Version,
            DeleteStandardDestination
        };

        public WebIniHandler()
            : base()
        {
            // Numbered keys take the index in their {0}, so file 2 becomes Src2 and Dst2 in
            // [WebFiles], and Dir{0} and File{0} in [WebPathDel] work the same way. StdDst appears
            // in both sections for two different fields.
            _inifields = new Dictionary<int, Tuple<string, string>>() {
                {(int)Fields.Version , new Tuple<string, string>("Header", "Version")},
                {(int)Fields.DeleteStandardDestination , new Tuple<string, string>("WebPathDel", "StdDst")},
                {(int)Fields.DeleteFileCount , new Tuple<string, string>("WebPathDel", "FileCnt")},
                {(int)Fields.DeleteFiles , new Tuple<string, string>("WebPathDel", "Dir{0}")},
                {(int)Fields.DeleteFileList , new Tuple<string, string>("WebPathDel", "File{0}")},
                {(int)Fields.Root , new Tuple<string, string>("WebFiles", "Root")},
                {(int)Fields.UserDb , new Tuple<string, string>("WebFiles", "UserDb")},
                {(int)Fields.StandardDestination , new Tuple<string, string>("WebFiles", "StdDst")},
                {(int)Fields.FileCount , new Tuple<string, string>("WebFiles", "FileCnt")},
                {(int)Fields.SrcList , new Tuple<string, string>("WebFiles", "Src{0}")},
                {(int)Fields.Destination , new Tuple<string, string>("WebFiles", "Dst{0}")},
            };
        }

        public bool SetValue(Fields field, string value, int index = 0)
        {
            return base.SetValue((int)field, value, index);
        }
    }
}
