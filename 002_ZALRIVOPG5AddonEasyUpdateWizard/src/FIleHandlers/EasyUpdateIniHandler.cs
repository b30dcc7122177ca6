/*
 * Describes EasyUpdate.ini, whose seven fields all sit in one [EasyUpdate] section, and adds
 * enum-typed GetValue and SetValue wrappers over the numeric IniHandler methods.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers
{
    class EasyUpdateIniHandler : IniHandler
    {

        public static string Extension
        {
            get { return ".ini"; }
        }

        public enum Fields
        {
            Destination = 0,
            ServiceKey,
            Port,
            IpAddress,
            FtpUser,
            FtpPassword,
            WebServerPassword
        };

        /// <summary>
        /// Uses a fixed name beside the device file, so Extension plays no part here; e.g.
        /// C:\P\dev\a.5pc gives C:\P\dev\EasyUpdate.ini.
        /// </summary>
        public static string GetFileName(string devicefile)
        {
            return Path.Combine(Path.GetDirectoryName(devicefile), "EasyUpdate.ini");
        }

        /// <summary>
        /// Uses the parameterless base constructor, so nothing is read from disk and GetValue
        /// returns null until SetValue has created content.
        /// </summary>
        public EasyUpdateIniHandler()
            : base()
        {
            _inifields = new Dictionary<int, Tuple<string, string>>() {
                {(int)Fields.Destination , new Tuple<string, string>("EasyUpdate", "Destination")},
                {(int)Fields.ServiceKey , new Tuple<string, string>("EasyUpdate", "ServiceKey")},
                {(int)Fields.Port , new Tuple<string, string>("EasyUpdate", "Port")},
                {(int)Fields.IpAddress , new Tuple<string, string>("EasyUpdate", "IpAddress")},
                {(int)Fields.FtpUser , new Tuple<string, string>("EasyUpdate", "FtpUser")},
                {(int)Fields.FtpPassword , new Tuple<string, string>("EasyUpdate", "FtpPassword")},
                {(int)Fields.WebServerPassword , new Tuple<string, string>("EasyUpdate", "WebServerPassword")},
            };
        }

        public string GetValue(Fields field, int index = 0)
        {
            return base.GetValue((int)field, index);
        }

        public bool SetValue(Fields field, string value, int index = 0)
        {
            return base.SetValue((int)field, value, index);
        }
    }
}
