using System;
using System.Collections;
using System.Globalization;
using System.IO;

using ElveRo.PG5.IniHandler;

namespace ElveRo.PG5
{
	/// <summary>
	/// Where the PG5 programs, projects, firmware and object templates are, and the per-user
	/// settings. The directories follow the folder of this assembly; each can be changed by a
	/// setting in section "PG5\Directories" of the per-user settings file (keys Application,
	/// Projects, Firmware, Templates, TemplateIndex, PcdModemFile).
	/// </summary>
	public static class LanverexLib
	{
		/// <summary>
		/// One modem of the PCD modem file: its name, init string and reset string.
		/// </summary>
		public class PcdModemData
		{
			public string ModemName;
			public string PcdInit;
			public string PcdReset;
		}

		private const string sSETTINGS_FILE = "Settings.ini";
		private const string sAPP = "PG5";
		private const string sSECTION_DIRECTORIES = "Directories";

		/// <summary>
		/// Fixed culture for numbers and upper-casing, with '.' as decimal point.
		/// </summary>
		public static CultureInfo CultureInfoGB { get; } = CultureInfo.GetCultureInfo("en-GB");

		private static string GetDirectorySetting(string sKey, string sDefault)
		{
			string sValue = ReadSettingsString(sAPP, sSECTION_DIRECTORIES, sKey);
			return string.IsNullOrEmpty(sValue) ? sDefault : sValue;
		}

		public static string GetLanverexPG5ApplicationDirectory()
		{
			// CodeBase is where the assembly was loaded from, also when a test host runs a shadow copy.
			return GetDirectorySetting("Application", Path.GetDirectoryName(new Uri(typeof(LanverexLib).Assembly.CodeBase).LocalPath));
		}

		public static string GetLanverexPG5ProjectsDirectory()
		{
			return GetDirectorySetting("Projects", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PG5 Projects"));
		}

		public static string GetLanverexPG5FirmwareDirectory()
		{
			return GetDirectorySetting("Firmware", Path.Combine(GetLanverexPG5ApplicationDirectory(), "FW"));
		}

		public static string GetLanverexObjectTemplateDirectory()
		{
			return GetDirectorySetting("Templates", Path.Combine(GetLanverexPG5ApplicationDirectory(), "Templates"));
		}

		public static string GetLanverexObjectIndexFilePath()
		{
			return GetDirectorySetting("TemplateIndex", Path.Combine(GetUserLocalAppDataDir(), "ObjectTemplateIndex.xml"));
		}

		/// <summary>
		/// Per-user data folder, created when missing.
		/// </summary>
		public static string GetUserLocalAppDataDir()
		{
			string sDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElveRo", "PG5 " + VERSION_INFO.PG5_V_MAJOR_DOT_MINOR);
			Directory.CreateDirectory(sDir);
			return sDir;
		}

		/// <summary>
		/// Absolute path of a path relative to sBaseDir. Paths stored by Windows use '\', which is
		/// read as the directory separator here.
		/// </summary>
		public static string GetFullPath(string sBaseDir, string sRelativePath)
		{
			string sPath = sRelativePath.Replace('\\', Path.DirectorySeparatorChar);
			return Path.GetFullPath(Path.Combine(sBaseDir, sPath));
		}

		public static string GetRelativePath(string sBaseDir, string sFullPath)
		{
			string sBase = Path.GetFullPath(sBaseDir);
			if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
				sBase += Path.DirectorySeparatorChar;
			Uri relative = new Uri(sBase).MakeRelativeUri(new Uri(Path.GetFullPath(sFullPath)));
			return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// ISO 8601 text, e.g. "2026-12-13T18:44:46".
		/// </summary>
		public static string DateTimeToString(DateTime dateTime)
		{
			return dateTime.ToString("s", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Product option, set by "BUES=1" in section "PG5\Options" of the settings.
		/// </summary>
		public static bool IsBUESEnabled()
		{
			return ReadSettingsString(sAPP, "Options", "BUES") == "1";
		}

		public static string GetPcdModemFilePath()
		{
			return GetDirectorySetting("PcdModemFile", Path.Combine(GetUserLocalAppDataDir(), "PcdModem.ini"));
		}

		/// <summary>
		/// The modems of the file in file order ("[name]", "PCDInit=", "PCDReset="); null when the
		/// file can't be read.
		/// </summary>
		public static ArrayList ReadPcdModemFile(string sPath)
		{
			IniStructure ini = IniStructure.ReadIni(sPath);
			if (ini == null)
				return null;
			ArrayList modems = new ArrayList();
			foreach (string sName in ini.GetCategories())
				modems.Add(new PcdModemData { ModemName = sName, PcdInit = ini.GetValue(sName, "PCDInit") ?? "", PcdReset = ini.GetValue(sName, "PCDReset") ?? "" });
			return modems;
		}

		private static string GetSettingsFilePath()
		{
			return Path.Combine(GetUserLocalAppDataDir(), sSETTINGS_FILE);
		}

		/// <summary>
		/// A string of the per-user settings file, or null when it is not set.
		/// </summary>
		public static string ReadSettingsString(string sApplication, string sSection, string sKey)
		{
			IniStructure ini = IniStructure.ReadIni(GetSettingsFilePath());
			return ini == null ? null : ini.GetValue(sApplication + "\\" + sSection, sKey);
		}

		public static void WriteSettingsString(string sApplication, string sSection, string sKey, string sValue)
		{
			IniStructure ini = IniStructure.ReadIni(GetSettingsFilePath()) ?? new IniStructure();
			ini.ModifyValue(sApplication + "\\" + sSection, sKey, sValue, true);
			IniStructure.WriteIni(ini, GetSettingsFilePath());
		}
	}
}
