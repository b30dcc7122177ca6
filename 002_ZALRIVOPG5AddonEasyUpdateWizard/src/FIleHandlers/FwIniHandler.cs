/*
 * Describes the firmware .fwini file: a [FWFiles] section holding a FileCnt count and numbered
 * Filename and Slot keys, written through a typed SetValue.
 */
using System;
using System.Collections.Generic;
using ElveRo.PG5;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class FwIniHandler: IniHandler
    {
        public static string Extension
        {
            get { return ".fwini"; }
        }

        public enum Fields
        {
            FileCount = 0,
            FileNameList,
            SlotList
        };

        public FwIniHandler()
            : base()
        {
            // The {0} is replaced by the index, so index 1 gives Filename1 and Slot1; FileCnt has
            // no placeholder and ignores the index.
            _inifields = new Dictionary<int, Tuple<string, string>>() {
                {(int)Fields.FileCount , new Tuple<string, string>("FWFiles", "FileCnt")},
                {(int)Fields.FileNameList , new Tuple<string, string>("FWFiles", "Filename{0}")},
                {(int)Fields.SlotList , new Tuple<string, string>("FWFiles", "Slot{0}")},
            };
        }

        public bool SetValue(Fields field, string value, int index = 0)
        {
            return base.SetValue((int)field, value, index);
        }
    }
}
