/*
 * Reads the PCD type, program directory and S-Bus address from the INI-style `PCD.scfg`. Each
 * field ID is mapped to a section and key pair.
 */
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    class ScfgFileHandler : IniHandler
    {
        public enum Fields { PCDType, ProgDir, SBusAddress };

        public static string GetFileName(string devicefile)
        {
            // The name is fixed whatever the device is called. For example, `C:\p\Dev.lanverex5pc`
            // gives `C:\p\PCD.scfg`, so every device in one folder shares this file.
            return Path.Combine(Path.GetDirectoryName(devicefile), "PCD.scfg");
        }

        public ScfgFileHandler(string filename)
            : base(filename)
        {
            _inifields = new Dictionary<int, Tuple<string, string>>()
            { 
                { (int)Fields.PCDType, new Tuple<string, string>("ConfigNT", "PCDType") }, 
                { (int)Fields.ProgDir, new Tuple<string, string>("PCDProg", "ProgDir") },
                { (int)Fields.SBusAddress, new Tuple<string, string>("SBus", "Address") }            
            };
        }

        /// <summary>
        /// `index` is passed unchanged to the `IniHandler` base.
        /// </summary>
        public string GetValue(Fields field, int index = 0)
        {
            return GetValue((int)field, index);
        }
    }
}
