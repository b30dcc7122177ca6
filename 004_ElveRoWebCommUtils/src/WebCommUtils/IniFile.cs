using System;
using System.Collections.Generic;
using System.IO;

namespace WebCommUtils
{
    /// <summary>
    /// Reads and writes the keys of one section of an ini file ("key=value" lines under "[section]").
    /// </summary>
    public class IniFile
    {
        private readonly string path;
        private readonly string section;

        public IniFile(string path, string section)
        {
            this.path = path;
            this.section = section;
        }

        /// <summary>
        /// Returns the value of key, or an empty string when the key or the file is missing.
        /// </summary>
        public string GetString(string key)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, key, out _);
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets key to value, adding the section and the key when missing, and saves the file.
        /// </summary>
        public void WriteString(string key, string value)
        {
            List<string> lines = ReadLines();
            int end;
            int index = FindKey(lines, key, out end);
            string entry = key + "=" + value;
            if (index >= 0)
            {
                lines[index] = entry;
            }
            else if (end >= 0)
            {
                lines.Insert(end, entry);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(entry);
            }
            File.WriteAllLines(path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// Returns the line index of key in the section, or -1; end is where a new key of the
        /// section goes (-1 when the section is missing).
        /// </summary>
        private int FindKey(List<string> lines, string key, out int end)
        {
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    if (inSection)
                    {
                        return -1;
                    }
                    inSection = string.Equals(line.TrimStart('[').TrimEnd(']').Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        end = i + 1;
                    }
                }
                else if (inSection && line.Length > 0)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                    end = i + 1;
                }
            }
            return -1;
        }
    }
}
