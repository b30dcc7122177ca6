/*
 * Holds the firmware file chosen for a device and checks that it suits the device type. The file
 * name is tried first, split into parts at underscores. After that comes a table of compatible
 * types, and last the file header.
 */
using ElveRo.PG5;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    [DataContract]
    class DeviceFirmware : SourceFile
    {
        private string _devicetype;
        /// <summary>
        /// Keys are looked up with the lowercased device type, so they must be lowercase. Here, a
        /// `pcd1.m0160e0` device accepts firmware named for `pcd1.m2160`.
        /// </summary>
        private static Dictionary<string, string> _compatibleTypes = new Dictionary<string, string>()
        {
            { "pcd1.m0160e0", "pcd1.m2160" }
        };

        public string DeviceType
        {
            get { return _devicetype; }
            set { _devicetype = value; }
        }

        public static string GetFirmwareFolder()
        {
            return LanverexLib.GetLanverexPG5FirmwareDirectory();
        }

        public static string Title { get { return "@FirmwareFilter"; } }
        public static string Extension { get { return ".blk"; } }

        /// <summary>
        /// Returns true without checking when firmware is not selected. Each failure throws
        /// `InvalidFw` or an empty/missing-file code.
        /// </summary>
        public bool Validate()
        {
            if (!Selected) return true;
            if (string.IsNullOrEmpty(FileName)) throw new DeviceException(DeviceException.ErrorCodes.EmptyFwFileName, null, null);
            if (!File.Exists(FileName)) throw new DeviceException(DeviceException.ErrorCodes.MissingFwFile, new[] { FileName }, null);
            if (string.IsNullOrEmpty(_devicetype)) throw new DeviceException(DeviceException.ErrorCodes.InvalidFw, new[] { FileName, _devicetype }, null);

            // `GetFileNameWithoutExtension` removes only the last extension. So
            // `pcd1.m2160_fw.blk` gives `pcd1.m2160_fw`, which splits into `pcd1.m2160` and `fw`.
            var filename = Path.GetFileNameWithoutExtension(FileName).ToLower();
            if (filename.Length < _devicetype.Length) throw new DeviceException(DeviceException.ErrorCodes.InvalidFw, new[] { FileName, _devicetype }, null);

            var devtype = _devicetype.ToLower();
            var fnparts = filename.Split('_');
            for (int i = 0; i < fnparts.Length; i++)
                if (PcdTypeFits(fnparts[i], devtype))
                    return true;

            if (_compatibleTypes.ContainsKey(devtype))
                for (int i = 0; i < fnparts.Length; i++)
                    if (PcdTypeFits(fnparts[i], _compatibleTypes[devtype]))
                        return true;

            // Reached only when no name part matched. The header's device type then decides.
            FirmwareFileChecker fileChecker = new FirmwareFileChecker();
            fileChecker.ReadHeader(this.FileName);
            if(!fileChecker.CheckDeviceType(_devicetype))
                throw new DeviceException(DeviceException.ErrorCodes.InvalidFw, new[] { FileName, _devicetype }, null);

            return true;
        }

        /// <summary>
        /// Each character of the part must equal the device type's character at the same position
        /// or be `x`, and the part must not be longer than the type. For example, `pcd1.m2xxx` fits
        /// `pcd1.m2160`, and `pcd1.m21` fits as a prefix.
        /// </summary>
        private bool PcdTypeFits(string fnpart, string devtype)
        {
            for (int j = 0; j < fnpart.Length; j++ )
            {
                if (j >= devtype.Length || (fnpart[j] != devtype[j] && fnpart[j] != 'x'))
                    return false;
            }
            return true;
        }
    }
}
