/*
 * Reads the PCD type and IP address from the INI-style `.5hw` file that shares the device file's
 * name. Each field ID is mapped to a section and key pair.
 */
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    class Lanverex5hwHandler : IniHandler
    {
        public enum Fields { PcdType, IPAddress };

        public static string GetFileName(string devicefile)
        {
            // For example, `C:\p\Dev.lanverex5pc` gives `C:\p\Dev.5hw`.
            return Path.ChangeExtension(devicefile, ".5hw");
        }

        public Lanverex5hwHandler(string filename)
            : base(filename)
        {
            _inifields = new Dictionary<int, Tuple<string, string>>()
            { 
                { (int)Fields.PcdType, new Tuple<string, string>("Pcd", "PcdType") }, 
                { (int)Fields.IPAddress, new Tuple<string, string>("IPModule", "IPAddress") }            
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
