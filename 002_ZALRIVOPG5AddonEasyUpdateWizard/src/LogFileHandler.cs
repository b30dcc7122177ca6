/*
 * Reads the `_info.log` written during package generation and reduces it to a success flag and
 * readable notes. Each line is classified into a `States` value by matching its leading word
 * against the enum names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ZALRIVO.PG5.Addon.EasyUpdateWizard
{
    class LogFileHandler
    {
        /// <summary>
        /// E.g. C:\p\Dev.lanverex5pc gives C:\p\Dev_info.log.
        /// </summary>
        public static string GetFileName(string devicefile)
        {
            return Path.Combine(Path.GetDirectoryName(devicefile), string.Format("{0}_info.log", Path.GetFileNameWithoutExtension(devicefile)));
        }

        public enum States { Empty, Unknown, CreatePcdInfo, CreateSBusHeader, CreateExtendedHeader, CreateOtherConfig, CreateMemoryHeader, CreateValidFileBlock, PCDType, Command };
        /// <summary>
        /// Maps each enum name to its value, so log keys must match the names exactly, including
        /// case.
        /// </summary>
        private Dictionary<string, States> _states;

        public LogFileHandler()
        {
            _states = new Dictionary<string, States>();

            foreach (States state in Enum.GetValues(typeof(States)))
            {
                _states.Add(state.ToString(), state);
            }
        }

        /// <summary>
        /// The result is true when any line classifies as `CreateValidFileBlock`. A missing file
        /// yields false and the note "File is missing".
        /// </summary>
        public bool GetResult(string filename, out string notes)
        {
            bool result = false;
            StringBuilder description = new StringBuilder();

            if (File.Exists(filename))
            {
                string line;
                using (System.IO.StreamReader file = System.IO.File.OpenText(filename))
                {
                    while((line = file.ReadLine()) != null)
                    {
                        string desc;
                        States state = getState(line, out desc);
                        if (!string.IsNullOrEmpty(desc))
                            description.AppendLine(desc);

                        if (state == States.CreateValidFileBlock)
                            result = true;
                    }
                }
            }
            else
            {
                description.Append("File is missing");
            }

            notes = description.ToString();
            return result;
        }

        /// <summary>
        /// A line equal to a state name returns that state with no description. A line without a
        /// space returns `Unknown` with no description. Otherwise the key ends at the first space,
        /// `=` or `:`.
        /// </summary>
        private States getState(string line, out string description)
        {
            description = null;
            if (string.IsNullOrEmpty(line))
                return States.Empty;

            if (_states.ContainsKey(line))
                return _states[line];

            if (!line.Contains(' '))
                return States.Unknown;

            // The line contains a space, so `idx` is never -1.
            var idx = line.IndexOfAny(new char[] { ' ', '=', ':' });
            string key = line.Substring(0, idx);
            if (_states.ContainsKey(key))
            {
                States state = _states[key];
                if (state == States.Command)
                    return state;
                else if (state == States.PCDType)
                {
                    // For `PCDType PCD3` the description is the text before the first space,
                    // `PCDType`.
                    description = line.Substring(0, line.IndexOf(" "));
                    return state;
                }
                else if (state != States.CreateOtherConfig)
                    description = line.Substring(line.IndexOf(" ") + 1);
                return state;
            }
            // An unrecognized key keeps the whole line as its note.
            description = line;
            return States.Unknown;
        }        
    }
}
