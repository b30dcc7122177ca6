using System;
using System.Collections.Generic;
using System.IO;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.InputFIleHandlers
{
    class Lanverex5pjHandler : IniHandler
    {
       public enum Fields
        {
            Name = 0,
            NumberOfCpus,
        };

        /// <summary>
        /// Searches one folder above the device file's folder and needs exactly one .lanverex5pj file
        /// there; none or several give null. e.g. C:\P\dev\a.5pc searches C:\P.
        /// </summary>
        public static string GetFileName(string devicefile)
        {
            string[] saiaprojectfiles = Directory.GetFiles(Path.GetDirectoryName(Path.GetDirectoryName(devicefile)), "*.lanverex5pj");
            if (saiaprojectfiles == null || saiaprojectfiles.Length != 1)
                return null;

            return saiaprojectfiles[0];
        }

        public Lanverex5pjHandler(string filename)
            : base(filename)
        {
            _inifields = new Dictionary<int, Tuple<string, string>>() {
                {(int)Fields.Name , new Tuple<string, string>("Project", "Name")},
                {(int)Fields.NumberOfCpus , new Tuple<string, string>("Project", "NumberOfCpus")},
            };
        }

        public string GetValue(Fields field, int index = 0)
        {
            return base.GetValue((int)field, index);
        }
    }
}
