using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ElveRo.PG5.HelpManagement
{
	/// <summary>
	/// Opens a topic of the help file of the current language. The help file lies in the PG5
	/// application directory; "_en" in its name is replaced by the language ("Help_de.chm"), and
	/// the file as named is used when that variant is missing.
	/// </summary>
	public class HelpManager
	{
		public string Language { get; set; } = "en";

		public string HelpFiles { get; set; }

		public void ShowTopic(Control owner, string topic)
		{
			string sFile = GetHelpFilePath();
			string sReason = null;
			if (sFile == null || !File.Exists(sFile))
				sReason = string.Format("The help file '{0}' was not found.", HelpFiles);
			else if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				sReason = string.Format("The help file '{0}' can only be shown on Windows.", sFile);
			if (sReason != null)
			{
				Trace.WriteLine(string.Format("Help topic '{0}': {1}", topic, sReason));
				MessageBox.Show(owner, sReason, "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			Help.ShowHelp(owner, sFile, HelpNavigator.Topic, topic);
		}

		private string GetHelpFilePath()
		{
			if (string.IsNullOrEmpty(HelpFiles))
				return null;
			string sDir = LanverexLib.GetLanverexPG5ApplicationDirectory();
			string sLocalized = Path.Combine(sDir, HelpFiles.Replace("_en", "_" + Language));
			return File.Exists(sLocalized) ? sLocalized : Path.Combine(sDir, HelpFiles);
		}
	}
}
