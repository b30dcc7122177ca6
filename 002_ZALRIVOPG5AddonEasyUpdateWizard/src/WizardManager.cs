/*
 * Holds the wizard's current Device and persists its settings in a .euw JSON file beside the
 * device file. ParseCommandLine reads the device path and the --keep switch, then loads the device
 * and overlays any saved settings. SaveSettings writes that file back.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using ElveRo.PG5;
using ElveRo.PG5.LanguageManagement;
using ZALRIVO.PG5.Addon.EasyUpdateWizard.FIleHandlers;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    class WizardManager
    {
        private Device _pg5Device;
        private LanguageManager _langman;
        private string _devicePath;
        /// <summary>
        /// Set only by ParseCommandLine and handed to each Device, so it must be parsed before
        /// LoadDevice for the choice to reach the device.
        /// </summary>
        public bool _keepIniFiles { get; private set; }
        public Device Pg5Device
        {
            get { return _pg5Device; }
        }
        public bool Restored { get; set; }

        public WizardManager(LanguageManager langman)
        {
            _langman = langman;
            Restored = false;
            
        }

        /// <summary>
        /// Returns true for any non-empty name; the result says nothing about whether Load worked.
        /// </summary>
        public bool LoadDevice(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;

            _pg5Device = new Device(_keepIniFiles);
            _pg5Device.SetLanguageManager(_langman);
            _pg5Device.Load(filename);
            return true;
        }

        public bool SaveSettings()
        {
            if (Pg5Device == null || string.IsNullOrEmpty(Pg5Device.FileName))
                return false;

            // E.g. C:\P\dev\a.5pc saves to C:\P\dev\a.euw; null properties are left out.
            string jsonfile = Path.ChangeExtension(Pg5Device.FileName, ".euw");
            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new IPAddressConverter());
            serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
            serializer.NullValueHandling = NullValueHandling.Ignore;

            using (StreamWriter sw = new StreamWriter(jsonfile))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, Pg5Device);
            }
            return true;
        }

        /// <summary>
        /// Returns true whenever the .euw file exists, even if reading it fails. On failure the
        /// previous device is put back, and Restored, set only on success, tells the two cases
        /// apart.
        /// </summary>
        public bool RestoreSettings()
        {
            if (Pg5Device == null || string.IsNullOrEmpty(Pg5Device.FileName))
                return false;

            string jsonfile = Path.ChangeExtension(Pg5Device.FileName, ".euw");
            if (!File.Exists(jsonfile))
                return false;

            Device previousDevice = _pg5Device;
            try
            {
                // Load device settings
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new IPAddressConverter());
                serializer.Formatting = Newtonsoft.Json.Formatting.Indented;

                using (StreamReader sr = new StreamReader(jsonfile))
                using (JsonReader reader = new JsonTextReader(sr))
                {
                    Device device = serializer.Deserialize<Device>(reader);
                    _pg5Device = device;
                    _pg5Device.WebFiles.UpdateRequired = true;
                    _pg5Device.SetLanguageManager(_langman);
                    // Pg5Device already refers to the deserialized object here, so Load gets the
                    // file name that object carries.
                    _pg5Device.Load(Pg5Device.FileName);
                    _pg5Device.keepIniFiles = _keepIniFiles;
                }
                Restored = true;
            }
            catch
            {
                _pg5Device = previousDevice;
            }
            return true;
        }

        public bool ParseCommandLine(string[] args)
        {
            _keepIniFiles = false;

            foreach (string value in args)
            {
                string param = value;
                // Stripping surrounding quotes lets a quoted path still pass the suffix test
                // below.
                if (param.StartsWith("\"") && param.EndsWith("\""))
                {
                    param = param.Remove(0, 1);
                    param = param.Remove(param.Length - 1);
                }

                // Only these four spellings match, so .Lanverex5pc is ignored; the last matching
                // argument wins.
                if (param.EndsWith(".5PC") || param.EndsWith(".5pc") || param.EndsWith(".LANVEREX5PC") || param.EndsWith(".lanverex5pc"))
                    _devicePath = param;

                // Matches --keep in any letter case; otherwise the switch stays false because it
                // was reset above.
                if (param.ToLower().StartsWith("--keep"))
                    _keepIniFiles = true;
            }

            // With no matching path nothing is loaded; true is returned in every case.
            if (!string.IsNullOrEmpty(_devicePath))
            {
                LoadDevice(_devicePath);
                RestoreSettings();
            }

            return true;
        }
    }
}
