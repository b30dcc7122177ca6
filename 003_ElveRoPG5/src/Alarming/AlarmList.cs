/*
 * Holds one named alarm list read from the alarming file, mapping alarm indexes to trimmed names
 * in index order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElveRo.PG5.Alarming
{
    class AlarmList
    {
        internal SortedDictionary<int, String> AlarmingEntries { get; private set; }
        internal int AlarmingCount
        {
            get
            {
                return AlarmingEntries.Count;
            }
        }
        internal int AlarmingMax
        {
            get
            {
                // Largest registered index, or 0 when the list is empty.
                if (AlarmingCount <= 0)
                {
                    return 0;
                }
                return AlarmingEntries.Keys.Max();
            }
        }
        internal String ListName { get; private set; }

        internal AlarmList(String listName)
        {
            ListName = listName;
            AlarmingEntries = new SortedDictionary<int, String>();
        }

        internal void AddAlarmingEntry(int alarmIndex, String alarmName)
        {
            // The first name given for an index is kept and later ones for the same index are
            // ignored. Trim needs a non-null name.
            alarmName = alarmName.Trim();
            if (!HasAlarmingEntry(alarmIndex))
            {
                AlarmingEntries.Add(alarmIndex, alarmName);
            }
        }

        internal String GetAlarmName(int alarmIndex)
        {
            if (!HasAlarmingEntry(alarmIndex))
            {
                // Unknown indexes read as "-" rather than throwing.
                return "-";
            }
            return AlarmingEntries[alarmIndex];
        }

        internal bool HasAlarmingEntry(int alarmIndex)
        {
            return AlarmingEntries.ContainsKey(alarmIndex);
        }
    }
}
