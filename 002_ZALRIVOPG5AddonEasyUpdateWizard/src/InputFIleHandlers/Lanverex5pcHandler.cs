/*
 * Reads a device description ini file through the base IniHandler, which maps each Fields value to
 * a key in the Device section, and lists the solution files named by the numbered File sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;
using ElveRo.PG5;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.InputFIleHandlers
{
    class Lanverex5pcHandler : IniHandler
    {
        public enum Fields
        {
            Pg5Version = 0,
            Name,
            Description,
            ProgramVersion,
            NumberOfFiles
        }

        public Lanverex5pcHandler(string filename)
            : base(filename)
        {

            // Every field lives in the Device section; the int key is the enum value that GetValue
            // passes to the base lookup.
            _inifields =
                new Dictionary<int, Tuple<string, string>>
                    {
                        {(int) Fields.Pg5Version, new Tuple<string, string>("Device", "PG5Version")},
                        {(int) Fields.Name, new Tuple<string, string>("Device", "Name")},
                        {(int) Fields.Description, new Tuple<string, string>("Device", "Description")},
                        {(int) Fields.ProgramVersion, new Tuple<string, string>("Device", "ProgramVersion")},
                        {(int) Fields.NumberOfFiles, new Tuple<string, string>("Device", "NumberOfFiles")}
                    };
        }

        public string GetValue(Fields field, int index = 0)
        {
            return base.GetValue((int)field, index);
        }

        /// <summary>
        /// Visits sections File1 to FileN, where N is NumberOfFiles, skips absent sections, and
        /// keeps each Name that ends in .sln; for example, NumberOfFiles=2 reads File1 and File2.
        /// </summary>
        public List<string> GetWebSolutionList()
        {
            var nrFilesString = GetValue(Fields.NumberOfFiles);
            uint nrFiles = 0;

            // A missing or non-numeric count yields null rather than an empty list.
            if (!uint.TryParse(nrFilesString, out nrFiles))
                return null;

            List<string> result = new List<string>();

            for (uint i = 1; i <= nrFiles; i++)
            {
                var section = _ini[string.Format("File{0}", i)];
                if (section != null)
                {
                    var filename = section["Name"].GetValue().Text;

                    // if the file is a solution file add it to the list
                    if (filename.EndsWith(".sln"))
                        result.Add(filename);
                }
            }

            // No matching files, including a count of zero, also yields null.
            if (result.Count > 0)
                return result;

            return null;
        }
    }
}
