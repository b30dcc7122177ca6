/*
 * Reads a semicolon-separated alarming file and turns it into a map from text keys to alarm names.
 * ReadAlarmingFile fills _alarmLists from ListDefinition lines and adds alarms from List_ lines to
 * the list with the matching number. CreateWebTexts then flattens every list into keys built from
 * the list name and alarm index. The lists persist in the reader, so a second RetrieveAlarmTexts
 * keeps the entries already read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ElveRo.PG5.Alarming
{
    public class AlarmingReader
    {
        public const string DdcAlarmingFile = "DDC_Alarming.csv";

        private const int NbListDefParts = 2;
        private const int NbAlarmDefParts = 4;

        /// <summary>
        /// Example: list "Pumps" with alarm index 5 gives the key "A.Alarm.Pumps.MyName_5".
        /// </summary>
        private const string AlarmNameFormat = "A.Alarm.{0}.MyName_{1}";

        private readonly Dictionary<int, AlarmList> _alarmLists;
        private readonly string _alarmingFilePath;

        public AlarmingReader(string alarmingFilePath)
        {
            _alarmingFilePath = alarmingFilePath;
            _alarmLists = new Dictionary<int, AlarmList>();
        }

        public Dictionary<string, string> RetrieveAlarmTexts()
        {
            // A missing file is not an error; the result is simply empty.
            if (!File.Exists(_alarmingFilePath))
            {
                return new Dictionary<string, string>();
            }
            ReadAlarmingFile();
            return CreateWebTexts();
        }


        private void ReadAlarmingFile()
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            using (var s = new FileStream(_alarmingFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The file is written in the Windows ANSI code page. Encoding.Default is that code
                // page on Windows but UTF-8 elsewhere, so there the western code page is named.
                var ansi = Environment.OSVersion.Platform == PlatformID.Win32NT ? Encoding.Default : Encoding.GetEncoding(1252);
                using (var tr = new StreamReader(s, ansi))
                {
                    while (!tr.EndOfStream)
                    {
                        var line = tr.ReadLine();
                        if (line != null)
                        {
                            var tmp = line.Split(';');
                            var lineDef = tmp[0].Trim();
                            // Prefixes are matched case-insensitively. A list definition is
                            // ListDefinition=<number>;<name>, and an alarm line is
                            // List_<number>;<index>;...;<name> with the name in the fourth field.
                            // Lines of any other shape, or with too few fields, are skipped.
                            if (lineDef.ToUpper().StartsWith("LISTDEFINITION=") && (tmp.Length >= NbListDefParts))
                            {
                                NewAlarmingList(lineDef, tmp[1]);
                            }
                            else if (lineDef.ToUpper().StartsWith("LIST_") && (tmp.Length >= NbAlarmDefParts))
                            {
                                AddAlarmToList(lineDef, tmp[3], tmp[1]);
                            }
                        }
                    }
                }
            }
        }

        private void NewAlarmingList(string def, string listName)
        {
            int listDef;
            // test is faster => exception throw in case of alarm configurationt
            if (!Int32.TryParse(def.Substring("ListDefinition=".Length), out listDef))
            {
                return;
            }
            if (!_alarmLists.ContainsKey(listDef))
            {
                _alarmLists.Add(listDef, new AlarmList(listName.Trim()));
            }
        }

        private void AddAlarmToList(string def, string alarmName, string alarmIndex)
        {
            int listDef;
            if (!Int32.TryParse(def.Substring("List_".Length), out listDef))
            {
                return;
            }
            // Alarms for a list number not yet defined are dropped, so definitions must come
            // before their alarms in the file.
            if (!_alarmLists.ContainsKey(listDef))
            {
                return;
            }
            int alarmId;
            if (!Int32.TryParse(alarmIndex.Trim(), out alarmId))
            {
                return;
            }
            _alarmLists[listDef].AddAlarmingEntry(alarmId, alarmName);
        }

        private Dictionary<string, string> CreateWebTexts()
        {
            var result = new Dictionary<string, string>();

            foreach (var listEntry in _alarmLists)
            {
                foreach (var alarmEntry in listEntry.Value.AlarmingEntries)
                {
                    var key = string.Format(AlarmNameFormat, listEntry.Value.ListName, alarmEntry.Key);
                    // Two lists with the same name and a shared index would produce the same key,
                    // which Dictionary.Add rejects with an exception.
                    result.Add(key, alarmEntry.Value);
                }
            }
            return result;
        }
    }
}
