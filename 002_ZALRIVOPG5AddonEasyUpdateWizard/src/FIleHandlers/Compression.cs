/*
 * Static helpers over the DotNetZip ZipFile API that list, build and unpack zip archives. Each
 * method reports progress for each entry through an optional ProgressDelegate. Where a method
 * checks its input, an empty or missing archive path gives false instead of an exception.
 * CompressDirectory collects every file below a folder and passes the list to CompressFiles, which
 * stores each file under its path relative to that folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    public class Compression
    {
        /// <summary>
        /// Receives the name of each processed file or entry; all methods accept a null delegate.
        /// </summary>
        public delegate void ProgressDelegate(string sMessage);   //method signature for the notifying eventhandler delegate

        /// <summary>
        /// Appends entry names to the caller's list without clearing it, so files must already be
        /// non-null; false means the path was empty or absent.
        /// </summary>
        public static bool GetFileList(string sCompressedFile, ref List<string> files, ProgressDelegate progress)
        {
            if (string.IsNullOrEmpty(sCompressedFile))
                return false;

            if (!File.Exists(sCompressedFile))
                return false;

            if (string.IsNullOrEmpty(sCompressedFile))
                return false;

            if (!File.Exists(sCompressedFile))
                return false;

            using (ZipFile unzip = ZipFile.Read(sCompressedFile))
            {
                foreach (string s in unzip.Select(zf => zf.FileName))
                {
                    files.Add(s);
                    if (progress != null)
                        progress(s);
                }
            }
            return true;
        }


        /// <summary>
        /// Includes subfolders, so the archive mirrors the tree below sInDir; the bool from
        /// CompressFiles, including false for an empty folder, is discarded.
        /// </summary>
        public static void CompressDirectory(string sInDir, string sOutFile, ProgressDelegate progress)
        {
            CompressFiles(System.IO.Directory.GetFiles(sInDir, "*.*", System.IO.SearchOption.AllDirectories).ToList<string>(), sInDir, sOutFile, progress, "");
        }

        /// <summary>
        /// Extracts every entry under targetDir and silently replaces existing files; progress gets
        /// each entry name after it is extracted.
        /// </summary>
        public static bool DecompressToDirectory(string sCompressedFile, string targetDir, ProgressDelegate progress)
        {
            if (string.IsNullOrEmpty(sCompressedFile))
                return false;

            if (!File.Exists(sCompressedFile))
                return false;

            using (ZipFile zip = ZipFile.Read(sCompressedFile))
            {
                foreach (ZipEntry ent in zip)
                {
                    ent.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                    if (progress != null)
                        progress(ent.FileName);
                }
            }
            return true;
        }

        /// <summary>
        /// A null or empty list, or any empty or missing path, returns false before Save is
        /// reached, so no archive is written.
        /// </summary>
        public static bool CompressFiles(List<string> files, string sInDir, string sOutFile, ProgressDelegate progress, string password)
        {
            if (files == null || files.Count == 0)
                return false;

            using (ZipFile zip = new ZipFile())
            {
                // Set before any AddFile so it applies to every entry added below.
                zip.Password = password;
                // Index where the relative part of a path starts, allowing for a trailing
                // separator; sInDir must be non-empty. E.g. C:\P and C:\P\ both give 5.
                int iDirLen = sInDir[sInDir.Length - 1] == System.IO.Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;

                foreach (string sFilePath in files)
                {
                    if (string.IsNullOrEmpty(sFilePath))
                        return false;

                    if (!File.Exists(sFilePath))
                        return false;

                    string dir = Path.GetDirectoryName(sFilePath);
                    // Continuing the example, C:\P\sub\a.txt has dir C:\P\sub (8 + 1 > 5) and is
                    // stored under sub, while C:\P\a.txt has dir C:\P (4 + 1 <= 5) and goes to the
                    // root.
                    string relpath = string.IsNullOrEmpty(dir)  || dir.Length + 1 <= iDirLen? @"" : dir.Substring(iDirLen);
                    zip.AddFile(sFilePath, relpath);
                    if (progress != null)
                        progress(sFilePath);
                }
                zip.Save(sOutFile);
            }
            return true;
        }


        public static bool DecompressFiles(string sCompressedFile, string targetDir, ref List<string> files, ProgressDelegate progress)
        {
            if (string.IsNullOrEmpty(sCompressedFile))
                return false;

            if (!File.Exists(sCompressedFile))
                return false;

            using (ZipFile zip = ZipFile.Read(sCompressedFile))
            {
                foreach (ZipEntry ent in zip)
                {
                    ent.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                    files.Add(ent.FileName);
                    if (progress != null)
                        progress(ent.FileName);
                }
            }
            return true;
        }

        /// <summary>
        /// Extracts only the first entry whose full name, folder part included, matches extractfile
        /// ignoring case, and returns true. Progress covers only the entries skipped before that
        /// match; false means no entry matched.
        /// </summary>
        public static bool DecompressFile(string sCompressedFile, string targetDir, string extractfile, ProgressDelegate progress)
        {
            if (string.IsNullOrEmpty(sCompressedFile))
                return false;

            if (!File.Exists(sCompressedFile))
                return false;

            using (ZipFile zip = ZipFile.Read(sCompressedFile))
            {
                foreach (ZipEntry ent in zip)
                {
                    if (string.Compare(ent.FileName, extractfile, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        ent.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                        return true;
                    }
                    if (progress != null)
                        progress(ent.FileName);
                }
            }
            return false;
        }
    }
}
