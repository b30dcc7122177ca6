/*
 * Describes the .cfgini file with the same [FWFiles] layout of FileCnt, Filename{n} and Slot{n} as
 * the firmware file, but its SetValue needs an explicit index.
 */
using System;
using System.Collections.Generic;
using ElveRo.PG5;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.OutputFiles
{
    class ConfigIniHandler : IniHandler
    {
        public static string Extension
        {
            get { return ".cfgini"; }
        }

        public enum Fields
        {
            FileCount = 0,
            FileNameList,
            SlotList
        };

        public ConfigIniHandler()
            : base()
        {
            // E.g. index 3 turns Filename{0} into Filename3; FileCnt ignores the index.
            _inifields = new Dictionary<int, Tuple<string, string>>() {
                {(int)Fields.FileCount , new Tuple<string, string>("FWFiles", "FileCnt")},
                {(int)Fields.FileNameList , new Tuple<string, string>("FWFiles", "Filename{0}")},
                {(int)Fields.SlotList , new Tuple<string, string>("FWFiles", "Slot{0}")},
            };
        }

        public bool SetValue(Fields field, string value, int index)
        {
            return base.SetValue((int)field, value, index);
        }
    }
}
