/*
 * Turns numeric backup and restore codes into readable text, where -1 marks an absent value in
 * FormatBusy and Format. Codes outside the lookup tables come back as their invariant-culture
 * number text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ElveRo.WebCommUtils.Maintenance
{
    public static class RestoreStatus
    {
        private static readonly string[] m_error = { "Unknown error", "-2 Flash device not present", "File system not present", "Invalid path/directory/filename", "File system full", "File Open Error", "File Write Error", "File System Error", "Not supported function", "No backup found", "Backup corrupted", "Delete file system fail", "Delete Flash fail" };
        private static readonly string[] m_ok = { "Nothing done", "Backup on file system successfull", "Backup on image successfull", "Restore on file system successfull", "Restore on image successfull", "Delete successfull" };
        private static readonly string[] m_progress = { "Unused", "Init", "Delete Web", "Delete Config", "Restore Config", "Restore Data", "Restore Userprogram", "Restore Onboard", "Backup Onboard" };

        public static string GetStatus(int number)
        {
            if (number >= 0)
            {
                // Non-negative codes index the success table; for example, 7 is past its six
                // entries and returns "7".
                return number < m_ok.Length ? m_ok[number] : number.ToString(CultureInfo.InvariantCulture);
            }
            // Negative codes become zero-based indices, so -1 maps to m_error[0] and -3 to
            // m_error[2]. Math.Abs throws OverflowException for int.MinValue.
            int err_number = Math.Abs(number) - 1;
            return err_number < m_error.Length ? m_error[err_number] : number.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetProgress(int number)
        {
            // Negative or too-large steps fall back to the number text, so -1 returns "-1".
            return number >= 0 && number < m_progress.Length ? m_progress[number] : number.ToString(CultureInfo.InvariantCulture);
        }

        public static string FormatBusy(int progress, int percent)
        {
            // Only the pair -1/-1 gives the bare message; progress -1 with a real percent still
            // appends "-1" through GetProgress.
            if (progress == -1 && percent == -1)
            {
                return "Waiting for restore to complete";
            }
            var sb = new StringBuilder("Waiting for restore to complete");
            sb.AppendFormat(" {0}", GetProgress(progress));
            // The percent is appended as a bare number: progress 4 and percent 50 give "Waiting
            // for restore to complete Restore Config 50".
            if (percent != -1) sb.AppendFormat(" {0}", percent);
            return sb.ToString();
        }

        public static string Format(int status, int onboard, int external, string path)
        {
            // Status values other than 1, -1, 2 and -2 fall through to an empty string.
            if (status == 1) return "Restore completed";
            if (status == -1) return "Restore failed";

            if (status == 2)
            {
                // Parts equal to -1 or an empty path are skipped, so onboard 3, external -1 and
                // path "x" give "Restore on file system successfull x".
                var lst = new List<string>();
                if (onboard != -1) lst.Add(GetStatus(onboard));
                if (external != -1) lst.Add(GetStatus(external));
                if (!string.IsNullOrEmpty(path)) lst.Add(path);
                return string.Join(" ", lst);
            }

            // The -2 branch builds its text the same way as the 2 branch.
            if (status == -2)
            {
                var lst = new List<string>();
                if (onboard != -1) lst.Add(GetStatus(onboard));
                if (external != -1) lst.Add(GetStatus(external));
                if (!string.IsNullOrEmpty(path)) lst.Add(path);
                return string.Join(" ", lst);
            }
            return string.Empty;
        }
    }
}
