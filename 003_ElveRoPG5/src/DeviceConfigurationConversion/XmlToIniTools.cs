/*
 * Translates device configuration properties, read through DevTool from an XML model, into entries
 * of the shared IniStructure held in iniConfig, one settings group per method: PCD identity and
 * option flags, firmware check, memory sizes, S-Bus PGU, modem and gateway ports, Profi-S-Bus and
 * TCP/IP gateways, IP interfaces and Profi-S-Bus channels. Model-specific entry methods read
 * single properties or walk slot lists, turn XML values into ini codes with small lookup switches,
 * and hand the final strings to shared writers such as SetSerialSbus, SetModem, SetIPParameters
 * and SetProfiSbusParameters. Most methods return the AND of every ModifyValue result they
 * collect, joined with the non-short-circuit & so a failed write never skips the writes after it.
 * iniConfig must be assigned before any method that touches it is called.
 */
#region Using directives
#define TRACE

using System;
using System.Diagnostics;
using System.Xml;

using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;
#endregion

namespace ElveRo.PG5.DeviceConfigurationConversion
{
	/// <summary>
	/// Static with no instance state besides iniConfig, so the caller decides which model-specific
	/// Set methods run and in what order. Several methods write the same sections and keys (for
	/// example the SbusPgu section is filled by SetSBus, SetSerialSbus and SetModem), so when two
	/// of them run for one conversion, the one called last decides the stored value.
	/// </summary>
	public static class XmlToIniTools
	{
		/// <summary>
		/// Shared target of every GetValue, ModifyValue, DeleteValue and DeleteCategory call in
		/// this class. As a static reference field it starts out null, so any method that reaches
		/// an iniConfig access before the caller assigns it throws NullReferenceException; methods
		/// that return early without touching the ini do not.
		/// </summary>
		public static IniStructure iniConfig;

		public static void DebugObjects(params object[] list)
		{
		}

		#region PCD configuration
		/// <summary>
		/// Sets the Pcd Password and PasswordTimeout keys. Only the exact string "1" in
		/// passwordenabled counts as enabled; any other value, including an empty one, falls back
		/// to the empty-password constant and a timeout of "1", so both keys are written in every
		/// case and a disabled password still leaves defined entries behind.
		/// </summary>
		public static bool SetPCDPassword()
		{
			// Default value assigned manually - when no password set in XML
			string sPcdPassword = DCC_Global.sPASSWORD_EMPTY;
			// Timeout used only on the disabled path; when the password is enabled it is replaced
			// by the passwordtimeout property, whatever that holds, without any check that it is
			// numeric.
			string sPcdPasswordTimeout = "1";

			// Check if password is set
			if (DevTool.GetStringProperty("this", "this", "password", "passwordenabled") == "1")
			{
				// Password is set :- extract from XML
				sPcdPassword = DevTool.GetStringProperty("this", "this", "password", "password");
				// Both values are read only on the enabled path. The return below joins the two
				// writes with &, so the timeout is written even when the password write reports
				// failure, and the method returns true only if both succeed.
				sPcdPasswordTimeout = DevTool.GetStringProperty("this", "this", "password", "passwordtimeout");
			}

			// Set ini file password ... default or from above
            return (iniConfig.ModifyValue("Pcd", "Password", sPcdPassword, true) & 
                iniConfig.ModifyValue("Pcd", "PasswordTimeout", sPcdPasswordTimeout, true)
            );
		}
		
		/// <summary>
		/// Writes the PCD identity, communication module names and a packed option string into the
		/// Pcd section. The five flag arguments are expected as "0" or "1"; anything else,
		/// including null or empty, is coerced to "0" with a trace warning, so the Options value
		/// always consists of digits only.
		/// </summary>
		public static bool SetPCDParameters(string sPCDType, string sPCDSystemID, string sFirmwareVersion, string sSerialNumber, 
            string sCommsModule1, string sCommsModule2, string sCommsModule3, string sEnabledBusTermination, 
            string sFullRS232, string sRunHaltEnable, string sXOB1Enable, string sResetOutputEnable)
		{
			// Starts true and is narrowed with &= after each write, so one failed write makes the
			// whole method return false while every later write still runs.
			bool result = true;

			// If the PCD Type has changed - set the REBUILD_ALL flag
			if (sPCDType != iniConfig.GetValue("Pcd", "PcdType"))
			{
				// The comparison reads the stored PcdType before it is overwritten a few lines
				// below, so this check has to stay ahead of that write. Example: stored
				// "pcd2m150", new "pcd2m170" sets BuildAllRequired to "1". The method never writes
				// "0" here, so a flag that is already set stays set when the type is unchanged.
				result &= iniConfig.ModifyValue("MediaAssignment", "BuildAllRequired", "1", true);
			}

			// Set required parameters
			result &= iniConfig.ModifyValue("Pcd", "PcdType", sPCDType, true);
			// SystemID and SerialNumber are written whatever their content, unlike the firmware
			// version, which is written only when non-empty.
			result &= iniConfig.ModifyValue("Pcd", "SystemID", sPCDSystemID, true);
			// An empty serial number is stored as given; no default is substituted.
			result &= iniConfig.ModifyValue("Pcd", "SerialNumber", sSerialNumber, true);

			// Firmware Version - if set
			if (!String.IsNullOrEmpty(sFirmwareVersion))
			{
                // When the firmware version is null or empty this key is not touched, so whatever
                // value the ini already held is kept.
                result &= iniConfig.ModifyValue("Pcd", "FirmwareVersion", sFirmwareVersion, true);
            }

			// Set number of CPUs - always one at this stage
			result &= iniConfig.ModifyValue("Pcd", "NumberOfCpus", "1", true);
			// All other modules in the order that they occur
			result &= iniConfig.ModifyValue("Pcd", "CommsModule1", sCommsModule1, true);
			// The three module names are passed through unchanged, including empty strings; slot
			// contents for them are computed separately by GetSlotContent.
			result &= iniConfig.ModifyValue("Pcd", "CommsModule2", sCommsModule2, true);
			// The third module slot is written the same way as the first two; callers supply an
			// empty value when it is unused.
			result &= iniConfig.ModifyValue("Pcd", "CommsModule3", sCommsModule3, true);

			// Flags - user might not select any, in which case make sure the value is numeric
			if ((sEnabledBusTermination != "1") && (sEnabledBusTermination != "0"))
			{
				// Any value that is not exactly "1" or "0" becomes "0": for example null, "",
				// "true" or "01" all end up as "0", and a warning line is traced for each coerced
				// flag.
				sEnabledBusTermination = "0";
                // TRACE is defined at the top of the file, so this call is compiled in; the
                // message is emitted only when the TraceWarning level of the conversion switch is
                // enabled.
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceWarning, "Warning : option flag 'Enable S-Bus termination' not set.");
            }
			if ((sFullRS232 != "1") && (sFullRS232 != "0"))
			{
				// Same coercion as for bus termination: the flag ends up as a single "0" or "1"
				// digit.
				sFullRS232 = "0";
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceWarning, "Warning : option flag 'Full RS-232' not set.");
            }
			if ((sRunHaltEnable != "1") && (sRunHaltEnable != "0"))
			{
				// Same coercion; the flag occupies the third of the five trailing digits in the
				// Options string.
				sRunHaltEnable = "0";
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceWarning, "Warning : option flag 'Run/Halt enable' not set.");
            }
			if ((sXOB1Enable != "1") && (sXOB1Enable != "0"))
			{
				// Same coercion; the flag occupies the fourth of the five trailing digits.
				sXOB1Enable = "0";
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceWarning, "Warning : option flag 'XOB 1 enable' not set.");
            }
			if ((sResetOutputEnable != "1") && (sResetOutputEnable != "0"))
			{
				// Same coercion; this flag is the last character of the Options string.
				sResetOutputEnable = "0";
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceWarning, "Warning : option flag 'Reset output enable' not set.");
            }

			// Create options string:-
			// These are the extra flags set via 'Cpu/Settings' from PG5 'Device Configuration' module.
			// This has to be placed in a 28 character wide string.
			// So left padding will be created with '0' char.
			// WARNING - the numeric bits are in the reverse order to the option tabs in the PG5 'Device Configuration' module.
			result &= iniConfig.ModifyValue("Pcd", "Options", 
				string.Format("000000000000000000000000000{0}{1}{2}{3}{4}", sEnabledBusTermination,
				sFullRS232, sRunHaltEnable, sXOB1Enable, sResetOutputEnable), true);

			// At this point Options ends in the five flags in argument order. Example: termination
			// "1", full RS-232 "0", run/halt "1", XOB 1 "0", reset output "0" gives a string
			// ending in "10100", preceded by the fixed run of zeros.
			return result;
		}

		/// <summary>
		/// Maps a communication module identifier to a slot content code. Matching is exact and
		/// case-sensitive; two module names share "4", and every other string, including null or
		/// empty, falls through to "1".
		/// </summary>
		public static string GetSlotContent(string sCommModule)
		{
			// Return static values
			switch (sCommModule)
			{
				// Both identifiers in this pair return the same code, so they are treated as one
				// kind of slot content.
				case "pcd2.commsmodule.pcd2f520":
				case "pcd2.commsmodule.pcd2f522":
					return "4";
				case "pcd7.commsmodule.pcd7f650":
					return "7";
				case "pcd7.commsmodule.pcd7f750":
					return "5";
				default:
					// Default for unknown or empty module names, so a slot with no recognised
					// module still gets a numeric content code.
					return "1";
			}
		}
		#endregion

		#region Firmware
		public static bool SetFirmwareInfo()
		{
			string sFirmware = DevTool.GetStringProperty("this", "this", "firmware", "firmwareversion");
			if (sFirmware == "0.0.0.1") sFirmware = String.Empty;

			string sMaxFirmware = DevTool.GetStringProperty("this", "this", "firmware", "maxfirmwareversion");
			// The comma is prepended here rather than at the join below, so a missing maximum adds
			// no trailing comma.
			if (sMaxFirmware != String.Empty) sMaxFirmware = "," + sMaxFirmware;

			// Just set firmware info. as none if both strings are empty/undefined
			if (String.IsNullOrEmpty(sFirmware) && String.IsNullOrEmpty(sMaxFirmware))
				return SetFirmwareVersionInfo(String.Empty);
					
			// Reached when at least one part is non-empty; the pieces are simply concatenated.
			return SetFirmwareVersionInfo(sFirmware + sMaxFirmware);
		}

		/// <summary>
		/// Stores an empty ChkFwVer, the same result SetFirmwareInfo produces when neither firmware
		/// property holds a value.
		/// </summary>
		public static bool SetFirmwareNoInfo()
		{
			return SetFirmwareVersionInfo(String.Empty);
		}


		/// <summary>
		/// Single writer for the ChkFwVer key, shared by both firmware methods so the key name
		/// lives in one place.
		/// </summary>
		public static bool SetFirmwareVersionInfo(string sFirmwareInfo)
		{
			// The value is stored as passed, so an empty string is written rather than the key
			// being removed.
			return iniConfig.ModifyValue("Pcd", "ChkFwVer", sFirmwareInfo, true);
		}
		#endregion

		#region Memory configuration
		/// <summary>
		/// Converts the code/text memory size selected in the XML into the code and text segment
		/// sizes of SetPCDMemoryParameters. The size string picks a pair from a fixed table;
		/// extension memory, its initialisation flag and the EPROM size are copied straight from
		/// their properties.
		/// </summary>
		public static bool SetMemory_PCD1_PCD2()
		{
			// Get data from XML file
			string sCodeTextMemSize = DevTool.GetStringProperty("this", "this", "memory", "codetextmemory");
			// sExtenMemSize is passed twice below, as ExtenMemSize and as the first ExtenSizes
			// entry, while the two table values become CodeSizes and TextSizes. EpromType and
			// DataMemBackupSize are fixed at "0", and EpromSize comes from the epromsize property.
			string sExtenMemSize = DevTool.GetStringProperty("this", "this", "memory", "extensionmemory");

			// .. and convert it
			string sCodeSizes, sExtenSizes;

			// Except for "17", every case follows one rule: the code size is 3/16 and the text
			// size 1/4 of the selected value. Example: "64" gives 64*3/16 = 12 and 64/4 = 16, so
			// CodeSizes becomes "12,0,0,0,0,0,0" and TextSizes "16,0,0,0,0,0,0"; "448" gives 84
			// and 112.
			switch (sCodeTextMemSize)
			{
				// The one entry that does not follow the 3/16 and 1/4 rule; its pair 3 and 5 is
				// also what the default case uses.
				case "17":	// for PCD2.M150 only
					sCodeSizes = "3";
					sExtenSizes = "5";
					break;
				case "32":
					sCodeSizes = "6";
					sExtenSizes = "8";
					break;
				case "64":
					sCodeSizes = "12";
					sExtenSizes = "16";
					break;
				case "128":
					sCodeSizes = "24";
					sExtenSizes = "32";
					break;
				// 112*3/16 = 21 and 112/4 = 28, the same rule as the other sizes.
				case "112":  // for PCD1.M110 only
					sCodeSizes = "21";
					sExtenSizes = "28";
					break;
				case "448":  // for PCD1.M110 only
					sCodeSizes = "84";
					sExtenSizes = "112";
					break;
				case "512":  // for PCD1.M110 only
					sCodeSizes = "96";
					sExtenSizes = "128";
					break;
				// An unlisted value, including an empty string, gets the same pair as "17", but
				// the raw unlisted string is still written as CodeTextMemSize.
				default:  // just in case the XML file changes to a non-documented value
					sCodeSizes = "3";
					sExtenSizes = "5";
					break;
			}

			// Then update ini file
			return SetPCDMemoryParameters(sCodeTextMemSize, sExtenMemSize, sCodeSizes, sExtenSizes, sExtenMemSize,
				DevTool.GetStringProperty("this", "this", "memory", "extensioninit"),
				"0", DevTool.GetStringProperty("this", "this", "memory", "epromsize"), "0");
		}

		/// <summary>
		/// Picks one of five fixed memory layouts, checked in this order: program backup on the
		/// file system, a code/text extension of "256", then the extensionmemorybackup value. Only
		/// the first matching rule applies and each branch returns straight away, so later
		/// properties are not read once an earlier rule matches.
		/// </summary>
		public static bool SetMemory_PCD3M3230_PCD3M3330_PCD3M2xx0()
		{
			// When UserProgramMemoryBackup is set then the user program is backed
			// up on the file system - memory allocation is automatically calculated
			if (DevTool.GetStringProperty("this", "this", "memory", "userprogrammemorybackup") == "onfilesystem")
			{
				// Positional values: CodeTextMemSize 512, ExtenMemSize 0, CodeSizes 80, TextSizes
				// 64, ExtenSizes 128, ExtensionInit 0, EpromType 0, EpromSize 0, DataMemBackupSize
				// 256.
				return SetPCDMemoryParameters("512", "0", "80", "64", "128", "0", "0", "0", "256");
			}

			// If Code/Text extension is set as 256 - memory is automatically allocated
			if (DevTool.GetStringProperty("this", "this", "memory", "codetextextensionmemory") == "256")
			{
				// The same fixed layout is used by the "256" branch of
				// SetMemory_PCD3M5xx0_PCD3M6xx0_PCD2M5xx0, with CodeTextMemSize written as 256
				// instead of a value read from the XML.
				return SetPCDMemoryParameters("256", "0", "24", "32", "128", "0", "0", "0", "256");
			}
			else
			{
				// Get XML data
				// Miss out sCodeTextMemSize = "512" - PCD3.M3230 and PCD3.M3330 have a fixed Code/Text memory of 512KB
				string sExtensionMemoryBackup = DevTool.GetStringProperty("this", "this", "memory", "extensionmemorybackup");

				// Example: "64" writes CodeTextMemSize 512, CodeSizes "72,0,0,0,0,0,0", TextSizes
				// "32,0,0,0,0,0,0", ExtenSizes "64,0,0,0,0,0,0" and DataMemBackupSize 128. Values
				// other than "0" and "64", including an empty one, take the default layout.
				switch( sExtensionMemoryBackup )
				{
					case "0":
						// Same sizes as the file-system backup layout except that
						// DataMemBackupSize is 0.
						return SetPCDMemoryParameters("512", "0", "80", "64", "128", "0", "0", "0", "0");
					case "64":
						return SetPCDMemoryParameters("512", "0", "72", "32", "64", "0", "0", "0", "128");
					default:
						// Default layout: smaller code and text segments (28 and 16) and a
						// DataMemBackupSize of 256.
						return SetPCDMemoryParameters("512", "0", "28", "16", "128", "0", "0", "0", "256");
				}
			}
		}

		/// <summary>
		/// Like the PCD3M3230 variant but with a 1024 code/text base. The order of checks is
		/// file-system backup, then a code/text extension of "256", then "512", and otherwise the
		/// extensionmemorybackup table; each branch returns directly.
		/// </summary>
		public static bool SetMemory_PCD3M5xx0_PCD3M6xx0_PCD2M5xx0()
		{
			// When UserProgramMemoryBackup is set then the user program is backed
			// up on the file system - memory allocation is automatically calculated
			if (DevTool.GetStringProperty("this", "this", "memory", "userprogrammemorybackup") == "onfilesystem")
			{
				// File-system backup layout: CodeTextMemSize 1024, CodeSizes 160, TextSizes 128,
				// ExtenSizes 256, DataMemBackupSize 256.
				return SetPCDMemoryParameters("1024", "0", "160", "128", "256", "0", "0", "0", "256");
			}

			// Read once and compared against both "256" and "512"; any other value, including
			// empty, leads to the 1024 table further down.
			string sCodeTextExtensionMemory = DevTool.GetStringProperty("this", "this", "memory", "codetextextensionmemory");

			// If Code/Text extension is set as 256 - memory is automatically allocated
			if (sCodeTextExtensionMemory == "256")
			{
				// Identical to the "256" layout of the PCD3M3230 variant, so both model families
				// store the same values for this choice.
				return SetPCDMemoryParameters("256", "0", "24", "32", "128", "0", "0", "0", "256");
			}
			else if (sCodeTextExtensionMemory == "512")
			{
				// Get XML data
				string sExtensionMemoryBackup = DevTool.GetStringProperty("this", "this", "memory", "extensionmemorybackup");

				// Only the exact string "0" selects the no-backup layout; any other value,
				// including empty, selects the layout with DataMemBackupSize 512.
				if (sExtensionMemoryBackup == "0")
				{
					return SetPCDMemoryParameters("512", "0", "80", "64", "128", "0", "0", "0", "0");
				}
				else
				{
					return SetPCDMemoryParameters("512", "0", "56", "32", "256", "0", "0", "0", "512");
				}
			}
			else
			{
				// Get XML data
				// Miss out sCodeTextMemSize = "1024" - these models have a fixed Code/Text memory of 1024KB
				string sExtensionMemoryBackup = DevTool.GetStringProperty("this", "this", "memory", "extensionmemorybackup");

				// In each listed case DataMemBackupSize is twice the backup value and ExtenSizes
				// equals it, except for "0", which uses 256 and no backup. Example: "192" writes
				// CodeSizes "104,0,0,0,0,0,0", TextSizes "32,0,0,0,0,0,0", ExtenSizes
				// "192,0,0,0,0,0,0" and DataMemBackupSize 384.
				switch (sExtensionMemoryBackup )
				{
					case "0":
						return SetPCDMemoryParameters("1024", "0", "160", "128", "256", "0", "0", "0", "0");

					case "64":
						return SetPCDMemoryParameters("1024", "0", "176", "128", "64", "0", "0", "0", "128");

					case "128":
						return SetPCDMemoryParameters("1024", "0", "144", "64", "128", "0", "0", "0", "256");

					case "192":
						return SetPCDMemoryParameters("1024", "0", "104", "32", "192", "0", "0", "0", "384");

					case "256":
						return SetPCDMemoryParameters("1024", "0", "58", "24", "256", "0", "0", "0", "512");

					default:
						// An unlisted value writes nothing and reports success, so every memory
						// key keeps whatever value the ini held before.
						return true;
				}
			}
		}

		/// <summary>
		/// Picks code and text sizes from the code/text memory size, then copies that size, the
		/// extension size and the extension init flag from the XML; EpromType, EpromSize and
		/// DataMemBackupSize are fixed at "0".
		/// </summary>
		public static bool SetMemory_PCS()
		{
			// Get data extracted from the XML file 
			string sCodeTextMemSize = DevTool.GetStringProperty("this", "this", "memory", "codetextmemory");
			string sExtenMemSize = DevTool.GetStringProperty("this", "this", "memory", "extensionmemory");

			// Parse and set data
			string sCodeSizes, sExtenSizes;

			// "240" follows the same 3/16 and 1/4 rule as SetMemory_PCD1_PCD2 (240*3/16 = 45,
			// 240/4 = 60); any other value, including empty, gets the fixed pair 189 and 252.
			if (sCodeTextMemSize == "240")
			{
				sCodeSizes = "45";
				sExtenSizes = "60";
			}
			else
			{
				sCodeSizes = "189";
				sExtenSizes = "252";
			}

			// As in SetMemory_PCD1_PCD2, the extension memory size is written both as ExtenMemSize
			// and as the first ExtenSizes entry.
			return SetPCDMemoryParameters(sCodeTextMemSize, sExtenMemSize, sCodeSizes, sExtenSizes, 
				sExtenMemSize, DevTool.GetStringProperty("this", "this", "memory", "extensioninit"),
				"0", "0", "0");
		}

		// Generic routine for all PCDs
		public static bool SetPCDMemoryParameters(string sCodeTextMemSize, string sExtenMemSize, string sCodeSizes, 
			string sTextSizes, string sExtenSizes, string sExtensionInit, string sEpromType, string sEpromSize, 
			string sDataMemBackupSize)
		{
			// Writes the ten memory keys that RemovePCDMemoryParameters deletes, starting with
			// ManualMemAlloc forced to "0". Each size argument becomes the first of seven
			// comma-separated entries with the other six fixed at zero: CodeSizes "24" is stored
			// as "24,0,0,0,0,0,0". Values are not checked, so empty arguments give entries such as
			// ",0,0,0,0,0,0".
			return ( iniConfig.ModifyValue("Pcd", "ManualMemAlloc", "0", true) &	// Turn off 'Override Memory Allocation'
				iniConfig.ModifyValue("Pcd", "CodeTextMemSize", sCodeTextMemSize, true) &
				iniConfig.ModifyValue("Pcd", "ExtenMemSize", sExtenMemSize, true) &

				iniConfig.ModifyValue("Pcd", "CodeSizes", String.Format("{0},0,0,0,0,0,0", sCodeSizes), true) &
				iniConfig.ModifyValue("Pcd", "TextSizes", String.Format("{0},0,0,0,0,0,0", sTextSizes), true) &
				iniConfig.ModifyValue("Pcd", "ExtenSizes", String.Format("{0},0,0,0,0,0,0", sExtenSizes), true) &

				iniConfig.ModifyValue("Pcd", "ExtensionInit", sExtensionInit, true) &
				iniConfig.ModifyValue("Pcd", "EpromType", sEpromType, true) &
				iniConfig.ModifyValue("Pcd", "EpromSize", sEpromSize, true) &
				iniConfig.ModifyValue("Pcd", "DataMemBackupSize", sDataMemBackupSize, true)
			);
		}

        /// <summary>
        /// Removes the same ten Pcd keys SetPCDMemoryParameters writes. DeleteValue results are not
        /// checked and the method returns true in every case, so callers cannot tell from the
        /// result whether any key existed.
        /// </summary>
        public static bool RemovePCDMemoryParameters()
        {
            // Remove memory parameters from ini file (source of 'build all' issue)
            iniConfig.DeleteValue("Pcd", "ManualMemAlloc");
            iniConfig.DeleteValue("Pcd", "CodeTextMemSize");
            iniConfig.DeleteValue("Pcd", "ExtenMemSize");
            iniConfig.DeleteValue("Pcd", "CodeSizes");
            iniConfig.DeleteValue("Pcd", "TextSizes");
            iniConfig.DeleteValue("Pcd", "ExtenSizes");
            iniConfig.DeleteValue("Pcd", "ExtensionInit");
            iniConfig.DeleteValue("Pcd", "EpromType");
            iniConfig.DeleteValue("Pcd", "EpromSize");
            iniConfig.DeleteValue("Pcd", "DataMemBackupSize");

            return true;
        }

        /// <summary>
        /// Writes BacnetSRamSize and BacnetObjCount, using "-1" for either one whose property is
        /// not defined in the XML, so both keys are present after every call.
        /// </summary>
        public static bool SetBACnetSRAMSize()
        {
            // Sentinel for "not defined"; it is replaced only when IsPropertyDefined reports the
            // property exists, even if the defined value is empty.
            string sBacnetSRamSize = "-1";

            if (DevTool.IsPropertyDefined("this", "this", "memory", "bacnetsramsize"))
            {
                sBacnetSRamSize = DevTool.GetStringProperty("this", "this", "memory", "bacnetsramsize");
            }

            // Both writes are stored in separate locals before they are combined, so the second
            // write runs even when this one fails.
            bool b1 = iniConfig.ModifyValue("Pcd", "BacnetSRamSize", sBacnetSRamSize, true);

            string sBacnetObjCount = "-1";

            if (DevTool.IsPropertyDefined("this", "this", "memory", "bacnetobjcount"))
            {
                sBacnetObjCount = DevTool.GetStringProperty("this", "this", "memory", "bacnetobjcount");
            }

            bool b2 = iniConfig.ModifyValue("Pcd", "BacnetObjCount", sBacnetObjCount, true);
            // && short-circuits only the evaluation of two values that are already computed, so no
            // write is skipped here.
            return b1 && b2;
        }
		#endregion

		#region S-Bus
		// Currently only need the case where the Comms Port is First Slot of INTERNAL EXTENSION rack.
		public static bool SetSBus()
		{
            // sbusenabled is copied into SbusUsed as read, with no "0"/"1" normalisation.
            bool result = iniConfig.ModifyValue("SbusPgu", "SbusUsed", DevTool.GetStringProperty("this", "this", "sbus", "sbusenabled"), true);
            string sSBusStation = DevTool.GetStringProperty("this", "this", "sbus", "sbusstation");
            // The same station string goes into SbusPgu Station and DevConfSettings
            // devConf_Sbus_Station, so the two entries always match after this call.
            result = result &
                iniConfig.ModifyValue("SbusPgu", "Station", sSBusStation, true) &
                iniConfig.ModifyValue("DevConfSettings", "devConf_Sbus_Station", sSBusStation, true);
            // Deletes the whole SerialSbus section that SetSBus_Eline fills, so after this call
            // only the SbusPgu entries describe S-Bus. The delete result does not affect the
            // return value.
            iniConfig.DeleteCategory("SerialSbus");

            return result;
		}

		// This is the DEPRECATED method of turning S-Bus ON and OFF : see SetSBus() for current method
		public static bool SetSBus_Eline()
		{
			// Fills the SerialSbus section (Enabled, Address) instead of SbusPgu, then sets
			// SbusPgu SbusUsed and Station to "0". Those last two calls pass false as the final
			// ModifyValue argument, unlike every other write in this class.
			bool result = iniConfig.ModifyValue("SerialSbus", "Enabled", DevTool.GetStringProperty("this", "this", "sbus", "sbusenabled"), true);
			string sSBusStation = DevTool.GetStringProperty("this", "this", "sbus", "sbusstation");
			// The station is still mirrored into devConf_Sbus_Station, as SetSBus does.
			return result &
				iniConfig.ModifyValue("SerialSbus", "Address", sSBusStation, true) &
				iniConfig.ModifyValue("DevConfSettings", "devConf_Sbus_Station", sSBusStation, true) &
                iniConfig.ModifyValue("SbusPgu", "SbusUsed", "0", false) &
                iniConfig.ModifyValue("SbusPgu", "Station", "0", false);
		}

		/// <summary>
		/// Scans the onboard communication slots for the first one with primary S-Bus, secondary
		/// S-Bus or modem enabled, in that priority per slot, writes the serial and modem settings
		/// for it and stops. When none of the three flags is set anywhere, both serial and modem
		/// are disabled instead.
		/// </summary>
		public static bool SetSBusPGUAndModem_PCD1_PCD2()
		{
            // Initialise result to true - so all Ini writes are accumulated
            bool result = true;
            // || short-circuits, so the serialsbus2 query runs only when no primary S-Bus is
            // enabled; the boolean only decides whether the slot scan happens at all.
            bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus") || 
                DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus2", "enabledserialsbus2");
            bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");

            // Only refine result if we have some data to process
            if (bAnySbusPgu || bModem)
            {
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

                // Declared outside the loop and reassigned per slot; only the current slot's node
                // is used in each pass.
                XmlNode onboardSlotXmlNode;
                // Slots are visited in list order, and each matching branch ends with break, so
                // only the first matching slot is written. The per-slot checks do not consult
                // bAnySbusPgu or bModem.
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Primary S-Bus wins over secondary S-Bus and modem on the same slot, because
                    // the else-if chain stops at the first exact "1".
                    if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        // Defaults to not RS-485 and becomes "1" only when the slot uses port "0"
                        // and its porttype is exactly "rs485"; on any other port the porttype is
                        // ignored.
                        string sPGUIsRS485 = "0";
                        //we get this info only on first onboard CR_COMPOSITE
                        if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port") == "0")
                        {
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype") == "rs485")
                            {
                                sPGUIsRS485 = "1";
                            }
                        }
                        // SerialUsed "1" with the slot's port, baud code, mode code and the raw
                        // delay and timeout strings. Example: baudrateserialsbus "19200" and mode
                        // "parity" are stored as BaudRate "8" and Mode "0".
                        result = result &
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                sPGUIsRS485,
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );
                        // When S-Bus wins, the modem is explicitly disabled with the same default
                        // settings DisableSerialAndModem uses, so a modem configured earlier does
                        // not remain active.
                        result = result &
                            SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                        break;
                    }
                    else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus2") == "1")
                    {
                        // Secondary S-Bus takes its port, baud rate, mode, delays and timeout from
                        // the "2"-suffixed properties and never sets the RS-485 flag.
                        result = result &
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port2"),
                                "0",
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2")
                            );
                        result = result &
                            SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                        break;
                    }
                    else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
                    {
                        // The modem branch still writes the serial section, but with SerialUsed
                        // "0" and the modem's port; the line parameters come from the primary
                        // S-Bus properties of the same slot.
                        result = result &
                            SetSerialSbus("0",
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                "0",
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );
                        // Modem name, init and reset strings are taken from the same slot and
                        // passed through without checks.
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        // The modem's serial parameters repeat those written to the serial section
                        // just above, so both sections describe the same line.
                        result = result &
                            SetModem("1", sModemName, sModemInit, sModemReset,
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );
                        break;
                    }
                }
            }
            else
            {
                // Nothing is enabled anywhere, so both the PGU serial port and the modem are
                // written with their disabled defaults.
                result = result & DisableSerialAndModem();
            }

            // When a flag is set but no slot matches exactly "1", neither section is written and
            // the method still returns true.
            return result;
        }

        /// <summary>
        /// Like the PCD1/PCD2 variant, but each branch is also gated by the summary flags and the
        /// scan continues past an S-Bus slot when a modem is enabled somewhere, so a later slot can
        /// supply the modem settings. A slot with S-Bus enabled never reaches its own modem branch
        /// because of the else-if chain.
        /// </summary>
        public static bool SetSBusPGUAndModem_PCD2M480()
        {
            bool result = true;
            bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus") || 
                DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus2", "enabledserialsbus2");
            bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");

            // Only refine result if we have some data to process
            if (bAnySbusPgu || bModem)
            {
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

                XmlNode onboardSlotXmlNode;
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Requiring bAnySbusPgu here means a slot flag that disagrees with the summary
                    // query does not enable S-Bus.
                    if (bAnySbusPgu && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        string sPGUIsRS485 = "0";
                        //we get this info only on first onboard CR_COMPOSITE
                        if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port") == "0")
                        {
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype") == "rs485")
                            {
                                sPGUIsRS485 = "1";
                            }
                        }
                        result = result &
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                sPGUIsRS485,
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // Only when no modem exists is the modem disabled and the scan stopped;
                        // otherwise the loop goes on to find the modem slot.
                        if (!bModem)
                        {
                            result = result &
                                SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                    GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                            break;
                        }
                    }
                    else if (bAnySbusPgu && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus2") == "1")
                    {
                        result = result &
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port2"),
                                "0",
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2")
                            );

                        // Same rule as for primary S-Bus: disable the modem and stop only when no
                        // modem is configured anywhere.
                        if (!bModem)
                        {
                            result = result &
                                SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                    GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                            break;
                        }
                    }
                    else if (bModem && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
                    {
                        // Modem identity strings come from the modem slot itself.
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        // Modem settings are written from this slot's primary S-Bus line
                        // properties, with the port taken from portmodem.
                        result = result &
                            SetModem("1", sModemName, sModemInit, sModemReset,
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // The serial section is written here, with SerialUsed "0", only when no
                        // S-Bus is configured; otherwise it keeps the values written by an earlier
                        // S-Bus slot. Unlike the other variants, the port written here is the
                        // slot's port property, not portmodem.
                        if (!bAnySbusPgu)
                        {
                            result = result &
                                SetSerialSbus("0",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                    "0",
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );
                            // The break sits inside the no-S-Bus branch, so when both features
                            // exist the scan continues after the modem slot until the loop ends.
                            break;
                        }
                    }
                }
            }
            else
            {
                // With neither flag set, both sections receive their disabled defaults.
                result = result & DisableSerialAndModem();
            }

            return result;
        }

		/// <summary>
		/// Same scan rules as SetSBusPGUAndModem_PCD2M480, but only the primary S-Bus flag is
		/// queried, so secondary S-Bus settings are never read for this model.
		/// </summary>
		public static bool SetSBusPGUAndModem_PCD3M2xx0()
		{
            bool result = true;
            bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus");
            // Together with bAnySbusPgu this decides between scanning slots and disabling
            // everything.
            bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");

            // Only refine result if we have some data to process
            if (bAnySbusPgu || bModem)
            {
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

                XmlNode onboardSlotXmlNode;
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Branch gated on the summary flag, so only slots agreeing with it are
                    // written.
                    if (bAnySbusPgu && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        string sPGUIsRS485 = "0";
                        //we get this info only on first onboard CR_COMPOSITE
                        if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port") == "0")
                        {
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype") == "rs485")
                            {
                                sPGUIsRS485 = "1";
                            }
                        }
                        result = result &
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                sPGUIsRS485,
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // The scan ends here only when no modem has to be found as well.
                        if (!bModem)
                        {
                            result = result &
                                SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                    GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                            break;
                        }
                    }
                    else if (bModem && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
                    {
                        // Modem name, init and reset strings come from the slot where the modem
                        // flag is "1".
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        result = result &
                            SetModem("1", sModemName, sModemInit, sModemReset,
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // Serial section written with SerialUsed "0" and the slot's port only when
                        // S-Bus is off; when S-Bus is on, the values from the S-Bus slot stay.
                        if (!bAnySbusPgu)
                        {
                            result = result &
                                SetSerialSbus("0",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                    "0",
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );
                            break;
                        }
                    }
                }
            }
            else
            {
                // No S-Bus and no modem: both are disabled with the shared defaults.
                result = result & DisableSerialAndModem();
            }

            return result;
        }
        
		/// <summary>
		/// Same first-match scan as the PCD1/PCD2 variant without a secondary S-Bus channel: the
		/// first slot with S-Bus or modem enabled is written and the loop stops. The branch checks
		/// use only the slot's own flag.
		/// </summary>
		public static bool SetSBusPGUAndModem_PCS()
		{
			// Initialise result to true - so all Ini writes are accumulated
			bool result = true;
			bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus");
			bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");

			// Only refine result if we have some data to process
			if (bAnySbusPgu || bModem)
			{
				//get onboard slot list
				System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

				XmlNode onboardSlotXmlNode;

				for (int i = 0; i < onboardSlotList.Count; i++)
				{
					onboardSlotXmlNode = onboardSlotList[i];
					// S-Bus takes priority over the modem on the same slot because of the else-if
					// order.
					if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        result = result &
							SetSerialSbus("1", DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"), "0",	// In PCSs that use s-bus/pgu 'port' we force it to be non-RS-485
								GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
								GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);
                        // When S-Bus wins, the modem is reset to its disabled defaults.
                        result = result &
                            SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                        break;

					}
					else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
					{
						// Modem case: the serial section gets SerialUsed "0" and the modem port,
						// while the line parameters come from the slot's S-Bus properties.
						result = result &
							SetSerialSbus("0", DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"), "0",
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);

                        // Modem name, init and reset strings are read from the same slot.
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        // The modem uses the same port and line parameters as the serial section
                        // written just above.
                        result = result &
							SetModem("1", sModemName, sModemInit, sModemReset,
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);
                        break;
                    }
				}
			}
			else
			{
				result = result & DisableSerialAndModem();
			}

			return result;
		}

		/// <summary>
		/// Stores the raw contents of the socketA slot in DevConfSettings, then applies the same
		/// first-match S-Bus or modem scan as the PCS variant, with RS-485 always "0".
		/// </summary>
		public static bool SetSBusPGUAndModem_PCD3M9x()
		{
			bool result = true;
			// Returns the slot's XML contents as text; the value is stored as-is under
			// DevConfSettings SocketA.
			string xmlText = DevTool.GetSlotContents("onboardcomms.socketA");
			// The outcome of this write is not combined into result, so it does not affect what
			// the method returns.
			iniConfig.ModifyValue("DevConfSettings", "SocketA", xmlText, true);
			bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus");
			bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");

			// Only refine result if we have some data to process
			if (bAnySbusPgu || bModem)
			{
				//get onboard slot list
				System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

				XmlNode onboardSlotXmlNode;

				for (int i = 0; i < onboardSlotList.Count; i++)
				{
					onboardSlotXmlNode = onboardSlotList[i];
					// First slot with S-Bus "1" wins; the summary flags are not checked per slot.
					if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        result = result &
							SetSerialSbus("1",
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
							"0",
								GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
								GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);
                        // S-Bus found: the modem gets its disabled defaults and the scan stops.
                        result = result &
                            SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                        break;
					}
					else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
					{
						// Modem found: SerialUsed "0" with the modem port, then the modem itself
						// is enabled below with matching parameters.
						result = result &
							SetSerialSbus("0", DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"), "0",
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);

                        // Modem identity strings come from the matched slot.
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        result = result &
							SetModem("1", sModemName, sModemInit, sModemReset,
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
								DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
							);
                        break;
					}
				}
			}
			else
			{
				// Neither flag set: serial and modem disabled.
				result = result & DisableSerialAndModem();
			}

			return result;
		}

		/// <summary>
		/// Handles two slot groups, onboard communications and onboard slots, each with its own
		/// S-Bus and modem flags; the slot group also supports second channels. If none of the six
		/// flags is set, both features are disabled at once. Otherwise the onboardcomms group is
		/// scanned first and the onboardslots group second, and both write the same SbusPgu and
		/// SbusModem keys, so when both groups match, the onboardslots values are written last.
		/// </summary>
		public static bool SetSBusPGUAndModem_PCD3Mxxx0_PCD2M5xx0()
		{
            bool bAnySbusPgu = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "serialsbus", "enabledserialsbus");
            // The onboard-slot flags are queried separately so a feature in either group keeps the
            // other group's scan from disabling it.
            bool bAnySbusPguSlot = DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "serialsbus", "enabledserialsbus");
            bool bAnySbusPguSlot2 = DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "serialsbus2", "enabledserialsbus2");
            bool bModem = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "modem", "enabledmodem");
            // The two modem flags for the slot group mirror the S-Bus ones; bModemSlot2 reads the
            // "2"-suffixed modem properties.
            bool bModemSlot = DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "modem", "enabledmodem");
            bool bModemSlot2 = DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "modem2", "enabledmodem2");

            // If nothing to process - just turn off S-Bus/PGU/Modem
            if (!(bAnySbusPgu || bAnySbusPguSlot || bAnySbusPguSlot2 || bModem || bModemSlot || bModemSlot2))
                return DisableSerialAndModem();

            // Set only after the early return, so the disable path returns DisableSerialAndModem's
            // own result.
            bool result = true;  // Default result - to be accumulated

			// The onboardcomms scan is skipped when only slot-group features are enabled.
			if (bAnySbusPgu || bModem)
			{
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

                XmlNode onboardSlotXmlNode;
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Same RS-485 rule as the other variants: "1" only for port "0" with porttype
                    // "rs485".
                    if (bAnySbusPgu && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                    {
                        string sPGUIsRS485 = "0";
                        //we get this info only on first onboard CR_COMPOSITE
                        if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port") == "0")
                        {
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype") == "rs485")
                            {
                                sPGUIsRS485 = "1";
                            }
                        }
                        result &=
                            SetSerialSbus("1",
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                sPGUIsRS485,
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // The modem is disabled and the scan stops only when no modem exists in
                        // either group; otherwise another slot may still supply it.
                        if (!(bModem || bModemSlot || bModemSlot2))
                        {
                            result &=
                                SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                    GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                            break;
                        }
                    }
                    else if (bModem && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
                    {
                        string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                        string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                        string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                        result &=
                            SetModem("1", sModemName, sModemInit, sModemReset,
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                            );

                        // The serial section is written disabled only when no S-Bus exists in
                        // either group, so an S-Bus found in the slot group later is not blocked
                        // by this write.
                        if (!(bAnySbusPgu || bAnySbusPguSlot || bAnySbusPguSlot2))
                        {
                            result &=
                                SetSerialSbus("0",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                    "0",
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );
                            break;
                        }
                    }
                }
			}

            // Second scan over the onboard slots. It runs even after the first scan has written
            // values, so its writes come after those of the first scan.
            if (bAnySbusPguSlot || bAnySbusPguSlot2 || bModemSlot || bModemSlot2)
            {
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardslots");

                XmlNode onboardSlotXmlNode;
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Primary and secondary S-Bus are exclusive per slot, but the modem check
                    // below is a separate if, so one slot can supply both S-Bus and modem
                    // settings.
                    if (bAnySbusPguSlot || bAnySbusPguSlot2)
                    {
                        // Primary channel of the slot, with the same RS-485 rule on port and
                        // porttype.
                        if (bAnySbusPguSlot && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus") == "1")
                        {
                            string sPGUIsRS485 = "0";
                            //we get this info only on first onboard slot
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port") == "0")
                            {
                                if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype") == "rs485")
                                {
                                    sPGUIsRS485 = "1";
                                }
                            }
                            result &=
                                SetSerialSbus("1",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                    sPGUIsRS485,
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );

                            if (!(bModem || bModemSlot || bModemSlot2))
                            {
                                result &=
                                    SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                        GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                                break;
                            }
                        }
                        else if (bAnySbusPguSlot2 && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledserialsbus2") == "1")
                        {
                            // The second channel has its own RS-485 rule, based on port2 and
                            // porttype2, unlike the onboardcomms secondary channel, which always
                            // writes "0".
                            string sPGUIsRS485 = "0";
                            // Example: port2 "0" with porttype2 "rs485" writes PguIsRS485 "1";
                            // port2 "1" writes "0" whatever the port type.
                            if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port2") == "0")
                            {
                                if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "porttype2") == "rs485")
                                {
                                    sPGUIsRS485 = "1";
                                }
                            }
                            // All line parameters come from the "2"-suffixed properties of the
                            // same slot.
                            result &= 
                                SetSerialSbus("1",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port2"),
                                    sPGUIsRS485,
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2")
                                );

                            // Same stop rule as above: stop only when no modem exists anywhere.
                            if (!(bModem || bModemSlot || bModemSlot2))
                            {
                                result &=
                                    SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                                        GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
                                break;
                            }
                        }
                    }

                    // Not an else branch, so this check also runs for a slot whose S-Bus branch
                    // matched without breaking.
                    if (bModemSlot || bModemSlot2)
                    {
                        // The primary modem channel wins over the second one on the same slot.
                        if (bModemSlot && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem") == "1")
                        {
                            string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname");
                            string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit");
                            string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset");
                            // Modem settings from the slot's primary properties, with the port
                            // from portmodem.
                            result &=
                                SetModem("1", sModemName, sModemInit, sModemReset,
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem"),
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );

                            // Serial written disabled with the slot's port only when no S-Bus
                            // exists in either group.
                            if (!(bAnySbusPgu || bAnySbusPguSlot || bAnySbusPguSlot2))
                            {
                                result &=
                                SetSerialSbus("0",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port"),
                                    "0",
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus")
                                );
                                break;
                            }
                        }
                        else if (bModemSlot2 && DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledmodem2") == "1")
                        {
                            // Second modem channel: name, init and reset come from the
                            // "2"-suffixed properties.
                            string sModemName = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemname2");
                            string sModemInit = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modeminit2");
                            string sModemReset = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "modemreset2");
                            // Port from portmodem2 and line parameters from the "2"-suffixed S-Bus
                            // properties.
                            result &=
                                SetModem("1", sModemName, sModemInit, sModemReset,
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portmodem2"),
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2")
                                );

                            // Same no-S-Bus rule, using port2 and the second channel's line
                            // parameters.
                            if (!(bAnySbusPgu || bAnySbusPguSlot || bAnySbusPguSlot2))
                            {
                                result &=
                                SetSerialSbus("0",
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "port2"),
                                    "0",
                                    GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                                    GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2")
                                );
                                break;
                            }
                        }
                    }
                }
            }

            // True when every write made in both scans succeeded, or when flags were set but no
            // slot matched and nothing was written.
            return result;
        }

        // WARNING: this routine also controls the MODEM configuration
        public static bool DisableSerialAndModem()
        {
            // Port "-1" is stored as "-1,-1,-1,-1,-1,-1,-1"; the baud lookup of "9600" gives "7"
            // and mode "2" matches GetSBusMode's "data". Both calls always run because of the
            // single &.
            return SetSerialSbus("0", "-1", "0",
                GetBaudRateCodeSBus("9600"), "2", "0", "0", "0")
                & SetModem("0", String.Empty, String.Empty, String.Empty, "-1",
                    GetBaudRateCodeSBus("9600"), "2", "0", "0", "0");
        }

		/// <summary>
		/// Writes the eight SbusPgu serial keys. The port becomes the first of seven
		/// comma-separated entries with the rest fixed at -1, so port "2" is stored as
		/// "2,-1,-1,-1,-1,-1,-1". Arguments are stored unchecked, so callers must pass codes
		/// already translated by GetBaudRateCodeSBus and GetSBusMode.
		/// </summary>
		public static bool SetSerialSbus(string sSerialUsed, string sPGUPort, string sPGUIsRS485,
			string sBaudRate, string sMode, string sTsDelay, string sTnDelay, string sTimeout)
		{
            return iniConfig.ModifyValue("SbusPgu", "SerialUsed", sSerialUsed, true) &
                iniConfig.ModifyValue("SbusPgu", "PguPorts", String.Format("{0},-1,-1,-1,-1,-1,-1", sPGUPort), true) &
                iniConfig.ModifyValue("SbusPgu", "PguIsRS485", sPGUIsRS485, true) &
                iniConfig.ModifyValue("SbusPgu", "BaudRate", sBaudRate, true) &
                iniConfig.ModifyValue("SbusPgu", "Mode", sMode, true) &
                iniConfig.ModifyValue("SbusPgu", "TsDelay", sTsDelay, true) &
                iniConfig.ModifyValue("SbusPgu", "TnDelay", sTnDelay, true) &
                iniConfig.ModifyValue("SbusPgu", "Timeout", sTimeout, true);
		}

		/// <summary>
		/// Splits modem data across two sections: usage, name, init and reset go to SbusPgu, while
		/// port and line parameters go to SbusModem. The port list uses the same seven-entry form
		/// as SetSerialSbus, so port "-1" gives "-1,-1,-1,-1,-1,-1,-1".
		/// </summary>
		public static bool SetModem(string sModemUsed, string sModemName, string sModemInit, string sModemReset,
			string sModemPort, string sBaudRate, string sMode, string sTsDelay, string sTnDelay, string sTimeout)
		{
            return iniConfig.ModifyValue("SbusPgu", "ModemUsed", sModemUsed, true) &
                iniConfig.ModifyValue("SbusPgu", "ModemName", sModemName, true) &
                iniConfig.ModifyValue("SbusPgu", "ModemInit", sModemInit, true) &
                iniConfig.ModifyValue("SbusPgu", "ModemReset", sModemReset, true) &
                iniConfig.ModifyValue("SbusModem", "ModemPorts", String.Format("{0},-1,-1,-1,-1,-1,-1", sModemPort), true) &
                    iniConfig.ModifyValue("SbusModem", "BaudRate", sBaudRate, true) &
                    iniConfig.ModifyValue("SbusModem", "Mode", sMode, true) &
                    iniConfig.ModifyValue("SbusModem", "TsDelay", sTsDelay, true) &
                    iniConfig.ModifyValue("SbusModem", "TnDelay", sTnDelay, true) &
                    iniConfig.ModifyValue("SbusModem", "Timeout", sTimeout, true);
		}

		/// <summary>
		/// Writes the S-Bus gateway settings from the first slot with a gateway enabled, preferring
		/// the onboard communication slots over the onboard slots. When neither group has a gateway
		/// flag, the gateway is disabled. The PCD type only matters for the onboardcomms break
		/// length.
		/// </summary>
		public static bool SetSBusGateway(string sPCDType)
		{
            // The single | evaluates both property queries every time, and the same holds for the
            // slot-group line below.
            bool bAnySbusGw = DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewayserialsbus", "enabledgatewayserialsbus") |
                DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewayserialsbus2", "enabledgatewayserialsbus2");
            bool bAnySbusGwSlot = DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "gatewayserialsbus", "enabledgatewayserialsbus") | 
                DevTool.GetBoolPropertiesEx("onboardslots", String.Empty, "gatewayserialsbus2", "enabledgatewayserialsbus2");

			// The onboard-slot group is examined only when no onboardcomms gateway flag is set,
			// even if both groups have one.
			if (bAnySbusGw)
			{
				//get onboard slot list
				System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

				XmlNode onboardSlotXmlNode;
				for (int i = 0; i < onboardSlotList.Count; i++)
				{
					onboardSlotXmlNode = onboardSlotList[i];
					// Within one slot the first gateway channel wins over the second.
					if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayserialsbus") == "1")
                    {
                        // Returns immediately, so later slots are not examined. Break length comes
                        // from GetBreakLength, which reads it from the slot only for the listed
                        // older PCD types.
                        return SetSBUSGatewayParameters("1",
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portgateway"),
                            GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                            GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus"),
							GetBreakLength(sPCDType, onboardSlotXmlNode, false),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnserialsbus"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnserialsbus")
						);
                    }
					else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayserialsbus2") == "1")
					{
						// Second channel: "2"-suffixed properties throughout, including
						// breaklength2 when GetBreakLength reads from the slot.
						return SetSBUSGatewayParameters("1",
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portgateway2"),
							GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
							GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2"),
							GetBreakLength(sPCDType, onboardSlotXmlNode, true),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnserialsbus2"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnserialsbus2")
						);

					}
				}
			}
            else if (bAnySbusGwSlot)
            {
                //get onboard slot list
                System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardslots");

                XmlNode onboardSlotXmlNode;
                for (int i = 0; i < onboardSlotList.Count; i++)
                {
                    onboardSlotXmlNode = onboardSlotList[i];
                    // Same first-match rule for the onboard-slot group.
                    if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayserialsbus") == "1")
                    {
                        // The onboard-slot group always uses a fixed break length of "4" and never
                        // calls GetBreakLength.
                        return SetSBUSGatewayParameters("1",
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portgateway"),
                            GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus")),
                            GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode")),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus"),
                            "4",
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnserialsbus"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnserialsbus")
                        );
                    }
                    else if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayserialsbus2") == "1")
                    {
                        return SetSBUSGatewayParameters("1",
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "portgateway2"),
                            GetBaudRateCodeSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateserialsbus2")),
                            GetSBusMode(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mode2")),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tsdelay2"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "tndelay2"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutserialsbus2"),
                            "4",
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnserialsbus2"),
                            DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnserialsbus2")
                        );
                    }
                }
            }
            else
            {
                // Neither group reports a gateway, so the disabled defaults are written.
                return DisableSBusGateway();
            }

            // Reached only when a gateway flag is set but no slot has exactly "1": nothing is
            // written and true is returned.
            return true;
		}

		public static bool DisableSBusGateway()
		{
			// Positional values: GatewayUsed "0", MasterPort "0", BaudRate "7" (the 9600 code),
			// Mode "2", TsDelay, TnDelay and Timeout "0", BreakLength "4", station range "0" to
			// "253".
			return SetSBUSGatewayParameters("0", "0", GetBaudRateCodeSBus("9600"), "2", "0", "0", "0", "4", "0", "253");
		}

		public static bool SetSBUSGatewayParameters(string sGatewayUsed, string sMasterPort, string sBaudRate,
			string sMode, string sTsDelay, string sTnDelay, string sTimeout, string sBreakLength,
			string sFromStation, string sToStation)
		{
            // Writes the eleven SbusGateway keys; PortOnCpu is always "0", and every other value
            // is stored exactly as passed.
            return iniConfig.ModifyValue("SbusGateway", "GatewayUsed", sGatewayUsed, true) &
                iniConfig.ModifyValue("SbusGateway", "MasterPort", sMasterPort, true) &
                iniConfig.ModifyValue("SbusGateway", "PortOnCpu", "0", true) &
                iniConfig.ModifyValue("SbusGateway", "BaudRate", sBaudRate, true) &
                iniConfig.ModifyValue("SbusGateway", "Mode", sMode, true) &
                iniConfig.ModifyValue("SbusGateway", "TsDelay", sTsDelay, true) &
                iniConfig.ModifyValue("SbusGateway", "TnDelay", sTnDelay, true) &
                iniConfig.ModifyValue("SbusGateway", "Timeout", sTimeout, true) &
                iniConfig.ModifyValue("SbusGateway", "BreakLength", sBreakLength, true) &
                iniConfig.ModifyValue("SbusGateway", "FromStn", sFromStation, true) &
                iniConfig.ModifyValue("SbusGateway", "ToStn", sToStation, true);
		}

		/// <summary>
		/// Returns the slot's breaklength property, or breaklength2 when bGateway2 is true, only
		/// for nine exact PCD type strings; every other type gets "4". Example: "pcd2m150" reads
		/// the slot value, "PCD2M150" or "pcd3m5540" returns "4" because the comparison is
		/// case-sensitive.
		/// </summary>
		private static string GetBreakLength(string sPCDType, XmlNode xSlotNode, bool bGateway2)
		{
			if (sPCDType == "pcd1m110" || sPCDType == "pcd1m120" || sPCDType == "pcd1m125" || sPCDType == "pcd1m130" || 
				sPCDType == "pcd1m135" || sPCDType == "pcd2m110" || sPCDType == "pcd2m120" || sPCDType == "pcd2m150" || sPCDType == "pcd2m170")
			{
				if (bGateway2)
				{
					return DevTool.GetPropertyValueStringFromSlot(xSlotNode, "breaklength2");
				}
				else
				{
					return DevTool.GetPropertyValueStringFromSlot(xSlotNode, "breaklength");
				}
			}

			return ("4");
		}
		#endregion

		#region Profi-SBus gateway
		/// <summary>
		/// Uses the fixed snet slot and writes slot number "128" when its Profi-S-Bus gateway flag
		/// is exactly "1"; any other value disables the gateway.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD1M2xxx()
		{
            // The slot is fetched before the flag test, so both branches depend on GetSlotObject
            // finding snet.
            XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
			if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayprofisbus") == "1")
			{
				return SetProfiSBusGatewayParameters("1", "128",
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
            else
				return DisableProfiSBusGateway();
		}

        /// <summary>
        /// Enables the gateway when any onboardcomms slot reports it, then picks the slot in the
        /// order snet ("2"), socketB1 ("0"), and otherwise socketB2 ("1").
        /// </summary>
        public static bool SetProfiSBusGateway_PCD2M480()
        {
            if (DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewayprofisbus", "enabledgatewayprofisbus"))
            {
                XmlNode onboardSlotXmlNode;
                string sSlotNumber;
                // snet is checked first, so when several slots have the gateway enabled, snet's
                // stations and timeout are used.
                if (DevTool.GetBoolProperty("onboardcomms", "snet", "gatewayprofisbus", "enabledgatewayprofisbus"))
                {
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                    sSlotNumber = "2";
                }
                else if (DevTool.GetBoolProperty("onboardcomms", "socketB1", "gatewayprofisbus", "enabledgatewayprofisbus"))
                {
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketB1");
                    sSlotNumber = "0";
                }
                else
                {
                    // Taken whenever neither snet nor socketB1 reports the gateway, with no
                    // separate check of socketB2's own flag.
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketB2");
                    sSlotNumber = "1";
                }
                return SetProfiSBusGatewayParameters("1", sSlotNumber,
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
            }
            else
                return DisableProfiSBusGateway();
        }

		/// <summary>
		/// Uses the fixed rs485 slot with slot number "130"; the gateway is enabled only when its
		/// flag is exactly "1".
		/// </summary>
		public static bool SetProfiSBusGateway_PCD3M3xx0_PCD3M6340_PCD3M2xx0()
		{
            XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485");
			if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayprofisbus") == "1")
			{
				return SetProfiSBusGatewayParameters("1", "130",
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
            else
				return DisableProfiSBusGateway();
		}

		/// <summary>
		/// The slot name "rs485/snet" is passed to GetSlotObject as one string; the slot number
		/// written is "130", as for the rs485 variant.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD3M5340()
		{
     		XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485/snet");
			if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayprofisbus") == "1")
			{
				return SetProfiSBusGatewayParameters("1", "130",
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
            else
				return DisableProfiSBusGateway();
		}

		/// <summary>
		/// Fixed snet slot with slot number "2"; same exact-"1" test as the other single-slot
		/// variants.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD3M5440_PCD3M5540()
		{
            XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
			if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewayprofisbus") == "1")
			{
				return SetProfiSBusGatewayParameters("1", "2",
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
            else
				return DisableProfiSBusGateway();
		}

		/// <summary>
		/// When any onboardcomms slot reports the gateway, snet ("2") is preferred over socketC
		/// ("1").
		/// </summary>
		public static bool SetProfiSBusGateway_PCD2M5440_PCD2M5540()
		{
            if (DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewayprofisbus", "enabledgatewayprofisbus"))
		    {
                string sSlotNumber = String.Empty;
                XmlNode onboardSlotXmlNode = null;
                // snet wins when both slots have the gateway enabled.
                if (DevTool.GetBoolProperty("onboardcomms", "snet", "gatewayprofisbus", "enabledgatewayprofisbus"))
                {
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                    sSlotNumber = "2";
                }
                else if (DevTool.GetBoolProperty("onboardcomms", "socketC", "gatewayprofisbus", "enabledgatewayprofisbus"))
                {
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketC");
                    sSlotNumber = "1";
                }
                return SetProfiSBusGatewayParameters("1", sSlotNumber,
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
			else
                return DisableProfiSBusGateway();
		}

		/// <summary>
		/// When any onboardcomms slot reports the gateway, rs485 ("130") is preferred over
		/// profibusdp ("2").
		/// </summary>
		public static bool SetProfiSBusGateway_PCD3M6440_PCD3M6540()
		{
            if (DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewayprofisbus", "enabledgatewayprofisbus"))
			{
				string sSlotNumber = String.Empty;
				XmlNode onboardSlotXmlNode = null;
				// rs485 is checked first, so its stations and timeout win when both slots are
				// enabled.
				if (DevTool.GetBoolProperty("onboardcomms", "rs485", "gatewayprofisbus", "enabledgatewayprofisbus"))
				{
					onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485");
					sSlotNumber = "130";
				}
                else if (DevTool.GetBoolProperty("onboardcomms", "profibusdp", "gatewayprofisbus", "enabledgatewayprofisbus"))
                {
                    onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "profibusdp");
                    sSlotNumber = "2";
                }
				return SetProfiSBusGatewayParameters("1", sSlotNumber,
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststnprofisbus"),
					DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeoutprofisbus"));
			}
			else
				return DisableProfiSBusGateway();
		}

		public static bool DisableProfiSBusGateway()
		{
			// Positional values: ProfiSbusGwayUsed "0", SlotNumber "0", station range "0" to
			// "253", Timeout "0", the same range the S-Bus and TCP/IP disable methods use.
			return SetProfiSBusGatewayParameters("0", "0", "0", "253", "0");
		}

		public static bool SetProfiSBusGatewayParameters(string sGatewayUsed, string sSlotNumber,
			string sFromStation, string sToStation, string sTimeOut)
		{
            // Writes the five ProfiSbusGway keys exactly as passed; slot numbers and station
            // strings are not validated.
            return iniConfig.ModifyValue("ProfiSbusGway", "ProfiSbusGwayUsed", sGatewayUsed, true) &
                iniConfig.ModifyValue("ProfiSbusGway", "SlotNumber", sSlotNumber, true) &
                iniConfig.ModifyValue("ProfiSbusGway", "FromStn", sFromStation, true) &
                iniConfig.ModifyValue("ProfiSbusGway", "ToStn", sToStation, true) &
                iniConfig.ModifyValue("ProfiSbusGway", "Timeout", sTimeOut, true);
		}
		#endregion

		#region TCP/IP gateway
		/// <summary>
		/// Enables the TCP/IP gateway from the first onboardcomms slot with enabledgatewaytcpip
		/// "1", deriving the slot number from its channel. When the summary query finds no gateway,
		/// the disabled defaults are written instead.
		/// </summary>
		public static bool SetTCPIPGateway()
		{
            if (DevTool.GetBoolPropertiesEx("onboardcomms", String.Empty, "gatewaytcpip", "enabledgatewaytcpip"))
			{
				//get onboard slot list
				System.Xml.XmlNodeList onboardSlotList = DevTool.GetSlotList("onboardcomms");

				XmlNode onboardSlotXmlNode;
				for (int i = 0; i < onboardSlotList.Count; i++)
				{
					onboardSlotXmlNode = onboardSlotList[i];
					// Returns from inside the loop, so only the first matching slot is used.
					if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "enabledgatewaytcpip") == "1")
					{
                        string sSlotNumber = "0";
                        // Channel "8" maps to slot number "1"; every other channel value,
                        // including empty, maps to "0". SetIPData derives its slot value the same
                        // way.
                        if (DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "channel") == "8")
                        {
                            sSlotNumber = "1";
                        }

                        return SetTCPIPGatewayParameters("1", sSlotNumber,
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "firststntcpip"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "laststntcpip"),
							DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "timeouttcpip"));
					}
				}
			}
			else
				return DisableTCPIPGateway();

			// Gateway flagged but no slot matched exactly "1": nothing is written and true is
			// returned.
			return true;
		}

		public static bool DisableTCPIPGateway()
		{
			// Positional values: TcpipGwayUsed "0", SlotNumber "0", station range "0" to "253",
			// Timeout "0".
			return SetTCPIPGatewayParameters("0", "0", "0", "253", "0");
		}

		public static bool SetTCPIPGatewayParameters(string sTCPIPGatewayUsed, string sSlotNumber,
			string sFromStation, string sToStation, string sTimeout)
		{
            // Writes the six TcpipGway keys; Cpu is always "0".
            return iniConfig.ModifyValue("TcpipGway", "TcpipGwayUsed", sTCPIPGatewayUsed, true) &
                iniConfig.ModifyValue("TcpipGway", "Cpu", "0", true) &
                iniConfig.ModifyValue("TcpipGway", "SlotNumber", sSlotNumber, true) &
                iniConfig.ModifyValue("TcpipGway", "FromStn", sFromStation, true) &
                iniConfig.ModifyValue("TcpipGway", "ToStn", sToStation, true) &
                iniConfig.ModifyValue("TcpipGway", "Timeout", sTimeout, true);
		}
		#endregion

		#region IP data - IP Used flag, DHCP, devicename, IP Address, Subnet, Gateway
		/// <summary>
		/// Writes one IP interface section, named by sIPModuleCategory, from an IP slot node; when
		/// the section is "IPModule" it also sets DevConfSettings devConf_DeviceName. Enabled and
		/// disabled paths pass the same slot values except the used flag and the network group
		/// flags, which get a "1;1" default when the slot does not define them.
		/// </summary>
		public static bool SetIPData(XmlNode xIPSlotNode, string sIPModuleCategory)
		{
			// Channel "8" gives "1", anything else "0". The value is passed in SetIPParameters'
			// slot position, so it ends up as IPSlot, while the porttype property is the value
			// stored as IPPguPort.
			string sPGUPort = "0";
            if (DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "channel") == "8")
            {
                sPGUPort = "1";
            }
			// Read once and used both for the section and as the device name fallback.
			string sIPAddress = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipaddress");
			bool result;

			// Only the exact string "1" counts as enabled.
			if (DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "enabledtcpip") == "1")
			{
                // DHCP comes from enableddhcp here, while the device name logic below tests a
                // differently named property, dhcpenable.
                result = SetIPParameters(sIPModuleCategory, "1",
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "porttype"),
					sPGUPort,
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipnode"),
                    DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "enableddhcp"),
					sIPAddress,
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "subnetmask"),
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "defaultrouter"),
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "networkgroups"),
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ethernetrionetwork"));

				// Added to update IP Wrapper - IP/Ethernet dialog - PCD/HostName
                if (sIPModuleCategory == "IPModule")
                {
                    // Device name rules: with DHCP on, the dhcphostname if non-empty, else empty;
                    // with DHCP off, the IP address string.
                    string sDeviceName = String.Empty;
                    // This boolean read of dhcpenable is independent of the enableddhcp string
                    // written to IPDHCP above.
                    if (DevTool.GetPropertyValueBoolFromSlot(xIPSlotNode, "dhcpenable"))
                    {
                        // Use DHCPHostName if its defined - otherwise leave it empty
                        string DHCPHostName = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcphostname");
                        if (!String.IsNullOrEmpty(DHCPHostName))
                            sDeviceName = DHCPHostName;
                    }
                    else
                    {
                        // If no DHCP Hostname - simply use IP Address
                        sDeviceName = sIPAddress;
                    }
                    // Folded into result, so a failed device name write makes the method return
                    // false.
                    result &= iniConfig.ModifyValue("DevConfSettings", "devConf_DeviceName", sDeviceName, true);
                }
			}
			else
			{
                // Used when the slot does not define networkgroups at all; a defined but empty
                // value is passed on and then replaced by the same "1;1" inside SetIPParameters.
                string sNetworkGroups = "1;1";
                if (DevTool.IsPropertyDefinedInSlot(xIPSlotNode, "networkgroups"))
                {
                    sNetworkGroups = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "networkgroups");
				}
				// Disabled path: the remaining slot values are still written, so address and mask
				// reflect the XML even with IP off.
				result = SetIPParameters(sIPModuleCategory, "0",
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "porttype"), sPGUPort,
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipnode"),
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "enableddhcp"), 
					sIPAddress,
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "subnetmask"),
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "defaultrouter"),
					sNetworkGroups,
					DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ethernetrionetwork"));

				// Added to update IP Wrapper - IP/Ethernet dialog - PCD/HostName
				// Also added for PCD1.M2 (PCD1 IP module) - XMLTool 2.0.34
                if (sIPModuleCategory == "IPModule")
                {
                    // With IP disabled, the device name is cleared for the IPModule section only.
                    result &= iniConfig.ModifyValue("DevConfSettings", "devConf_DeviceName", string.Empty, true);
                }
			}

			// True only if every IP write, plus the device name write where it ran, succeeded.
			return result;
		}

        // each socket will appear as an 'ipmodule' and 'ipmodule2' section
        public static bool SetTwoIPData(XmlNode xIPSlotNode)
        {
            // Falls back to ipaddress1 when ipaddress is null or empty, so either property name
            // can supply the first interface's address.
            string sIPAddress = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipaddress");
            if (String.IsNullOrEmpty(sIPAddress))
                sIPAddress = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipaddress1");

            string sIPAddress2 = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipaddress2");

            // Any value other than "0", including empty or null, counts as enabled, the reverse of
            // SetIPData, which needs an exact "1".
            bool bIPEnabled = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "enabledtcpip") != "0";
            bool bIP2Enabled = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "enabledtcpip2") != "0";
            bool result = true;

            string sUsedNo = bIPEnabled ? "1" : "0";
            string sUsedNo2 = bIP2Enabled ? "1" : "0";

            // Set data for both 'ipmodule' and 'ipmodule2' - the socket number for these are definately '0' and '1'

            result &= SetIPParameters("IPModule", sUsedNo,
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "porttype"),
                "0",                                                                  // Socket
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipnode"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcpenable"),
                sIPAddress,
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "subnetmask"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "defaultrouter"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "networkgroups"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ethernetrionetwork"));

            // NB in this second case the Gateway is always the same
            result &= SetIPParameters("IPModule2", sUsedNo2,
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "porttype"),
                "1",                                                               // Socket
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ipnode2"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcp2enable"),
                sIPAddress2,
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "subnetmask2"),
                "0.0.0.0", 
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "networkgroups"),
                DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "ethernetrionetwork"));

            // The device name is written only when at least one interface is enabled; otherwise
            // devConf_DeviceName keeps its previous value.
            if (bIPEnabled || bIP2Enabled)
            {
                // Use DHCPHostName if its defined - otherwise leave it empty
                bool bDHCP = DevTool.GetPropertyValueBoolFromSlot(xIPSlotNode, "dhcpenable");
                bool bDHCP2 = DevTool.GetPropertyValueBoolFromSlot(xIPSlotNode, "dhcp2enable");

                string sDeviceName = String.Empty;
                // Name per DHCP combination, with addresses A and B and hostnames H1 and H2: both
                // DHCP gives "H1,H2", or the non-empty one alone, or empty; first DHCP only gives
                // "H1,B" or "B"; second only gives "A,H2" or "A"; no DHCP gives "A,B".
                if (bDHCP && bDHCP2)
                {
                    string DHCPHostName = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcphostname");
                    string DHCPHostName2 = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcp2hostname");
                    // Both hostnames present: joined with a comma in interface order.
                    if (!String.IsNullOrEmpty(DHCPHostName) && !String.IsNullOrEmpty(DHCPHostName2))
                    {
                        sDeviceName = String.Format("{0},{1}", DHCPHostName, DHCPHostName2);
                    }
                    else if (!String.IsNullOrEmpty(DHCPHostName))
                    {
                        sDeviceName = DHCPHostName;
                    }
                    else if (!String.IsNullOrEmpty(DHCPHostName2))
                    {
                        sDeviceName = DHCPHostName2;
                    }
                }
                else if (bDHCP)
                {
                    string DHCPHostName = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcphostname");
                    // With DHCP on the first interface only and no hostname, only the second
                    // address is used, so the first interface contributes nothing to the name.
                    if (!String.IsNullOrEmpty(DHCPHostName))
                    {
                        sDeviceName = String.Format("{0},{1}", DHCPHostName, sIPAddress2);
                    }
                    else
                    {
                        sDeviceName = sIPAddress2;
                    }
                }
                else if (bDHCP2)
                {
                    string DHCP2HostName = DevTool.GetPropertyValueStringFromSlot(xIPSlotNode, "dhcp2hostname");
                    // Mirror of the case above: a missing second hostname leaves only the first
                    // address.
                    if (!String.IsNullOrEmpty(DHCP2HostName))
                    {
                        sDeviceName = String.Format("{0},{1}", sIPAddress, DHCP2HostName);
                    }
                    else
                    {
                        sDeviceName = sIPAddress;
                    }
                }
                else
                {
                    // If no DHCP Hostname - simply use IP Address
                    sDeviceName = String.Format("{0},{1}", sIPAddress, sIPAddress2);
                }
                // Written for DevConfSettings whatever the section names, since both interfaces
                // feed one device name.
                result &= iniConfig.ModifyValue("DevConfSettings", "devConf_DeviceName", sDeviceName, true);
            }

            return result;
        }

        /* V2.0.82 - This routine is required for PCD1.M2 when PPP is enabled
             - CPU Ethernet settings are modified like as enabled; PCD1.M2 onboard communications are not
             - Therfore do not read the ethernet settings - simply set the required settings
         */
        public static bool SetIPWhenPPPEnabled()
        {
            // If PPP is NOT enabled - return without doing anything
            if (!DevTool.IsPPPEnabled())
                return true;

            // If PPP is enabled - turn on IP - put in any value for address/subnet etc - as things are disabled on the dialog
            return SetIPParameters("IPModule", "1", "1", "0", "0", "0", "0.0.0.0", "255.255.255.0", "0.0.0.0", "1;1", "0");
        }

		public static bool SetIPNotUsed(string sIPModuleCategory)
		{
            // No XML File used for SetIPNotUsed - so no need to check variables
            return SetIPParameters(sIPModuleCategory, "0", "0", "0", "0", "0", "0.0.0.0", "255.255.255.0", "0.0.0.0", "1;1", "0");
		}

		/// <summary>
		/// Writes one IP section after filling empty address, subnet, gateway and DHCP values with
		/// defaults, and tracks whether any compared value differs from what the ini already held.
		/// Comparison stops once a change is found, since each later check runs only while
		/// bSomethingChanged is false. A change sets IPModified "1" in the IPModule section.
		/// </summary>
		public static bool SetIPParameters(string sIPModuleCategory, string sIPUsed, string sPGUPort,
			string sSlot, string sNode, string sDHCP, string sAddress, string sSubnet, string sGateway,
			string sNetworkGroupFlags, string sEthernetRIONetwork)
		{
			// Some of these values don't always appear in the XML - and are serial to the ini
			// We need to filter and sort them to enable us to write to the ini file
			if (string.IsNullOrEmpty(sAddress)) sAddress = "0.0.0.0";
			if (string.IsNullOrEmpty(sSubnet)) sSubnet = "255.255.255.0";
			if (string.IsNullOrEmpty(sGateway)) sGateway = "0.0.0.0";
			// Empty DHCP defaults to "0"; IPDHCP is written but never compared below.
			if (string.IsNullOrEmpty(sDHCP)) sDHCP = "0";

			// Variable to decide if we need to rebuild pcb...see CT9440
			bool bSomethingChanged;

			// Add comparison against original parameters - to decide if we need to rebuild pcb/do a 'build all' - if no change, don't do it!
			bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPModuleUsed") == sIPUsed) ? false : true;

			// Ini writing
			bool result = iniConfig.ModifyValue(sIPModuleCategory, "IPModuleUsed", sIPUsed, true);
			// IPPguPort, IPDHCP and IPSlot are written without a comparison, so a change to only
			// these three does not set IPModified.
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPPguPort", sPGUPort, true);
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPDHCP", sDHCP, true);
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPSlot", sSlot, true);
			// Each comparison reads the stored value before the write that follows it; reversing
			// the order would compare against the new value and never detect a change.
			if (!bSomethingChanged)
				bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPNode") == sNode) ? false : true;
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPNode", sNode, true);
			if (!bSomethingChanged)
				bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPAddress") == sAddress) ? false : true;
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPAddress", sAddress, true);
			if (!bSomethingChanged)
				bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPSubnetMask") == sSubnet) ? false : true;
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPSubnetMask", sSubnet, true);
			if (!bSomethingChanged)
				bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPGateway") == sGateway) ? false : true;
			result &= iniConfig.ModifyValue(sIPModuleCategory, "IPGateway", sGateway, true);

			// Empty flags become "1;1" before splitting, matching SetIPData's default for
			// undefined network groups.
			if (string.IsNullOrEmpty(sNetworkGroupFlags)) sNetworkGroupFlags = "1;1";
			// Split with a limit of 2, so "1;0;x" gives "1" and "0;x", and a string with no ';',
			// such as "1", gives a single element.
			string[] sSplitFlags = sNetworkGroupFlags.Split(new char[] { ';' }, 2);
			// With only one element neither IPClientFlags nor IPServerFlags is written or
			// compared, so the stored flags stay as they were.
			if (sSplitFlags.Length >= 2 && sSplitFlags[0] != null && sSplitFlags[1] != null)
			{
				if (!bSomethingChanged)
					bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPClientFlags") == sSplitFlags[0]) ? false : true;
				result &= iniConfig.ModifyValue(sIPModuleCategory, "IPClientFlags", sSplitFlags[0], true);
				if (!bSomethingChanged)
					bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "IPServerFlags") == sSplitFlags[1]) ? false : true;
				result &= iniConfig.ModifyValue(sIPModuleCategory, "IPServerFlags", sSplitFlags[1], true);
			}

			// EthernetRIO is stored without an empty-value default, so an empty argument is both
			// compared and written as empty.
			if (!bSomethingChanged)
				bSomethingChanged = (iniConfig.GetValue(sIPModuleCategory, "EthernetRIO") == sEthernetRIONetwork) ? false : true;
			result &= iniConfig.ModifyValue(sIPModuleCategory, "EthernetRIO", sEthernetRIONetwork, true);

			// The flag is always written to the IPModule section, even when sIPModuleCategory is
			// IPModule2, and it is only ever set to "1", never cleared here.
			if (bSomethingChanged)
				result &= iniConfig.ModifyValue("IPModule", "IPModified", "1", true);

			return result;
		}
		#endregion

		#region Profi-SBus
		/// <summary>
		/// Only the snet slot can enable a channel: ProfiSbus1 gets its values (slot number "128",
		/// program file 4) when snet's enabledprofisbus is "1", otherwise defaults. ProfiSbus2 and
		/// ProfiSbus3 always get disabled defaults, and devConf_Profi_Station is set to snet's
		/// address, or empty when snet is disabled.
		/// </summary>
		public static bool SetProfibus_PCD1M2xx0()
		{
			bool result = true;
			string sStationAddress = string.Empty;

            // PCD1.M2 - we only process one S-Net

            if (DevTool.GetStringProperty("onboardcomms", "snet", "profisbus", "enabledprofisbus") == "1")
            {
                // Slot node used for every property read in this branch.
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                // usesnetconfig is stored as UseSnet and also decides below whether the
                // snetfilename goes into ProgramNames Cpu4.
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                // Kept in a local so the same address is stored as FDLAdds and as
                // devConf_Profi_Station at the end.
                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                // Baud rate and bus profile go through GetBaudRateCodeProfiSBus and
                // GetProfileCodeProfiSBus; the timing values are copied unchanged. Without
                // usesnetconfig "1", an empty file name is written to Cpu4.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "128",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
            {
                // Disabled ProfiSbus1: these defaults use slot number "2", whereas the
                // always-disabled ProfiSbus2 and ProfiSbus3 entries in this method use "0".
                result &= SetProfiSbusParameters("ProfiSbus1",  "0", 
                        "0",        // disabled - not shown
                        "0",        // disabled - not shown
                        "1",        // default - not shown
                        "2",        // default - not shown
                        "0",        // default - not shown - FDLAdds
                        "5",        // default - not shown
                        "1",        // default - not shown
                        "3000",     // default - not shown
                        "980",      // default - not shown
                        "150",      // default - not shown
                        "0",        // default - not shown
                        "240",      // default - not shown
                        "50",       // default - not shown
                        "126",      // default - not shown
                        "1",        // default - not shown
                        4,
                        String.Empty
                    );
            }


            // ProfiSbus2 is written with disabled defaults on every call for this model, paired
            // with program file 5.
            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
                "0",        // disabled - not shown
                "0",        // disabled - not shown
                "1",        // default - not shown
                "0",        // default - not shown
                "0",        // default - not shown - FDLAdds
                "5",        // default - not shown
                "1",        // default - not shown
                "3000",     // default - not shown
                "980",      // default - not shown
                "150",      // default - not shown
                "0",        // default - not shown
                "240",      // default - not shown
                "50",       // default - not shown
                "126",      // default - not shown
                "1",        // default - not shown
                5,
                String.Empty
            );

            // ProfiSbus3 likewise, with program file 6, so all three channel sections exist after
            // each call.
            result &= SetProfiSbusParameters("ProfiSbus3", "0", 
                "0",        // disabled - not shown
                "0",        // disabled - not shown
                "1",        // default - not shown
                "0",        // default - not shown
                "0",        // default - not shown - FDLAdds
                "5",        // default - not shown
                "1",        // default - not shown
                "3000",     // default - not shown
                "980",      // default - not shown
                "150",      // default - not shown
                "0",        // default - not shown
                "240",      // default - not shown
                "50",       // default - not shown
                "126",      // default - not shown
                "1",        // default - not shown
                6,
                String.Empty
            );

            // Empty when snet is disabled, so the station entry is cleared rather than left stale.
            result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// Three independent channels: snet to ProfiSbus1 (slot "2", file 4), socketB1 to
		/// ProfiSbus2 (slot "0", file 5) and socketB2 to ProfiSbus3 (slot "1", file 6). Each is
		/// enabled or set to defaults on its own; devConf_Profi_Station takes the first address
		/// found in that order.
		/// </summary>
		public static bool SetProfibus_PCD2M480()
		{
            bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "snet", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                // Slot number "2" for snet on this model, unlike "128" for the PCD1M2 snet.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "2",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
	            }
			else
			{
                result &= SetProfiSbusParameters("ProfiSbus1",  "0", 
					"0",        // disabled - not shown
                    "0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
            }


            // Checked whether or not snet was enabled, so both channels can be active together.
            if (DevTool.GetStringProperty("onboardcomms", "socketB1", "profisbus", "enabledprofisbus") == "1")
            {
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketB1");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");
 
                // Use the same Station Address as Profibus 0 if we have it - otherwise one of our own here
                if (String.IsNullOrEmpty(sStationAddress))
                    sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                // FDLAdds uses socketB1's own address, not sStationAddress; the shared station
                // only affects devConf_Profi_Station.
                result &= SetProfiSbusParameters("ProfiSbus2", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "0",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address"),
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        5, 
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
            {
                // Disabled ProfiSbus2 defaults here use slot number "2", unlike the "0" other
                // methods write for ProfiSbus2.
                result &= SetProfiSbusParameters("ProfiSbus2", "0", 
                        "0",        // disabled - not shown
                        "0",        // disabled - not shown
                        "1",        // default - not shown
                        "2",        // default - not shown
                        "0",        // default - not shown - FDLAdds
                        "5",        // default - not shown
                        "1",        // default - not shown
                        "3000",     // default - not shown
                        "980",      // default - not shown
                        "150",      // default - not shown
                        "0",        // default - not shown
                        "240",      // default - not shown
                        "50",       // default - not shown
                        "126",      // default - not shown
                        "1",        // default - not shown
                        5,
                        String.Empty
                    );
            }

            // Third channel, handled independently of the first two.
            if (DevTool.GetStringProperty("onboardcomms", "socketB2", "profisbus", "enabledprofisbus") == "1")
            {
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketB2");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                // Use the same Station Address as Profibus 0 if we have it - otherwise one of our own here
                if (String.IsNullOrEmpty(sStationAddress))
                    sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

				// Slot number "1" and program file 6; FDLAdds again comes from the slot's own
				// address.
				result &= SetProfiSbusParameters("ProfiSbus3", usesnetconfig,
						"1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
						"1",
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address"),
						GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
						GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
						6, 
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
            {
                result &= SetProfiSbusParameters("ProfiSbus3", "0", 
                        "0",        // disabled - not shown
                        "0",        // disabled - not shown
                        "1",        // default - not shown
                        "0",        // default - not shown
                        "0",        // default - not shown - FDLAdds
                        "5",        // default - not shown
                        "1",        // default - not shown
                        "3000",     // default - not shown
                        "980",      // default - not shown
                        "150",      // default - not shown
                        "0",        // default - not shown
                        "240",      // default - not shown
                        "50",       // default - not shown
                        "126",      // default - not shown
                        "1",        // default - not shown
                        6,
                        String.Empty
                    );
            }

            // Example: snet disabled, socketB1 address "5", socketB2 address "7" gives a station
            // of "5", because socketB2's address is used only while the station is still empty.
            result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

        /// <summary>
        /// Channels from snet (ProfiSbus1, slot "2", file 4) and socketC (ProfiSbus3, slot "1",
        /// file 6); ProfiSbus2 is always written with disabled defaults for this model.
        /// devConf_Profi_Station gets snet's address, falling back to socketC's.
        /// </summary>
        public static bool SetProfibus_PCD2M5440_PCD2M5540()
        {
            bool result = true;
            string sStationAddress = string.Empty;

            if (DevTool.GetStringProperty("onboardcomms", "snet", "profisbus", "enabledprofisbus") == "1")
            {
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "2",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else
            {
                result &= SetProfiSbusParameters("ProfiSbus1", "0", 
                    "0",        // disabled - not shown
                    "0",        // disabled - not shown
                    "1",        // default - not shown
                    "2",        // default - not shown
                    "0",        // default - not shown - FDLAdds
                    "5",        // default - not shown
                    "1",        // default - not shown
                    "3000",     // default - not shown
                    "980",      // default - not shown
                    "150",      // default - not shown
                    "0",        // default - not shown
                    "240",      // default - not shown
                    "50",       // default - not shown
                    "126",      // default - not shown
                    "1",        // default - not shown
                    4,
                    String.Empty
                );
            }

            // The middle channel has no source slot on this model, so it is always disabled.
            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
                    "0",         // disabled - not shown
                    "0",         // disabled - not shown
                    "1",         // default - not shown
                    "0",         // default - not shown
                    "0",         // default - not shown - FDLAdds
                    "5",         // default - not shown
                    "1",         // default - not shown
                    "3000",      // default - not shown
                    "980",       // default - not shown
                    "150",       // default - not shown
                    "0",         // default - not shown
                    "240",       // default - not shown
                    "50",        // default - not shown
                    "126",       // default - not shown
                    "1",         // default - not shown
                    5,
                    String.Empty
                );

            // socketC fills the third channel, not the second.
            if (DevTool.GetStringProperty("onboardcomms", "socketC", "profisbus", "enabledprofisbus") == "1")
            {
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "socketC");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                // Use the same Station Address as Profibus 0 if we have it - otherwise one of our own here
                if (String.IsNullOrEmpty(sStationAddress))
                    sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                // FDLAdds uses socketC's own address even when the station entry keeps snet's
                // address.
                result &= SetProfiSbusParameters("ProfiSbus3", usesnetconfig,
						"1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
						"1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address"),
						GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
						GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
						DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
						6,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
			{
                result &= SetProfiSbusParameters("ProfiSbus3", "0", 
                        "0",        // disabled - not shown
                        "0",        // disabled - not shown
                        "1",        // default - not shown
                        "0",        // default - not shown
                        "0",        // default - not shown - FDLAdds
                        "5",        // default - not shown
                        "1",        // default - not shown
                        "3000",     // default - not shown
                        "980",      // default - not shown
                        "150",      // default - not shown
                        "0",        // default - not shown
                        "240",      // default - not shown
                        "50",       // default - not shown
                        "126",      // default - not shown
                        "1",        // default - not shown
                        6,
                        String.Empty
                    );
            }

            // Empty only when both snet and socketC are disabled.
            result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// Only the rs485 slot can enable a channel: ProfiSbus1 with slot number "130" and file 4;
		/// ProfiSbus2 and ProfiSbus3 always get disabled defaults.
		/// </summary>
		public static bool SetProfibus_PCD3M2xx0_PCD3M3xx0()
		{
			bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "rs485", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");
                
                // Slot number "130" is the same value the rs485 Profi-S-Bus gateway methods write.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "130",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4, 
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
			}
			else
			{
                result &= SetProfiSbusParameters("ProfiSbus1", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
            }

            // Always disabled for this model, program file 5.
            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
					"0",         // disabled - not shown
					"0",         // disabled - not shown
					"1",         // default - not shown
					"0",         // default - not shown
					"0",         // default - not shown - FDLAdds
					"5",         // default - not shown
					"1",         // default - not shown
					"3000",      // default - not shown
					"980",       // default - not shown
					"150",       // default - not shown
					"0",         // default - not shown
					"240",       // default - not shown
					"50",        // default - not shown
					"126",       // default - not shown
					"1",         // default - not shown
					5,
                    String.Empty
                );

            result &= SetProfiSbusParameters("ProfiSbus3", "0", 
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"0",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					6,
                    String.Empty
                );

			// rs485 address, or empty when rs485 Profi-S-Bus is off.
			result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// Reads the same slot and writes the same keys and values as
		/// SetProfibus_PCD3M2xx0_PCD3M3xx0: rs485 drives ProfiSbus1 with slot "130", the other two
		/// channels are disabled.
		/// </summary>
		public static bool SetProfibus_PCD3M2xx0_PCD3M3xx0_PCDM6340()
		{
			bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "rs485", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");
                
                // Same argument list as the sibling method, including program file 4 and the S-Net
                // file name rule.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                    "1",
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                    "130",
                    sStationAddress,
                    GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                    GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                    DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                    4,
                    usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                );
            }
			else
			{
                // Disabled ProfiSbus1 defaults, slot number "2".
                result &= SetProfiSbusParameters("ProfiSbus1", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
            }

            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
				"0",         // disabled - not shown
				"0",         // disabled - not shown
				"1",         // default - not shown
				"0",         // default - not shown
				"0",         // default - not shown - FDLAdds
				"5",         // default - not shown
				"1",         // default - not shown
				"3000",      // default - not shown
				"980",       // default - not shown
				"150",       // default - not shown
				"0",         // default - not shown
				"240",       // default - not shown
				"50",        // default - not shown
				"126",       // default - not shown
				"1",         // default - not shown
				5,
                String.Empty
            );

            result &= SetProfiSbusParameters("ProfiSbus3", "0", 
				"0",         // disabled - not shown
				"0",         // disabled - not shown
				"1",         // default - not shown
				"0",         // default - not shown
				"0",         // default - not shown - FDLAdds
				"5",         // default - not shown
				"1",         // default - not shown
				"3000",      // default - not shown
				"980",       // default - not shown
				"150",       // default - not shown
				"0",         // default - not shown
				"240",       // default - not shown
				"50",        // default - not shown
				"126",       // default - not shown
				"1",         // default - not shown
				6,
                String.Empty
            );

			// Station from rs485 only.
			result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// rs485 drives ProfiSbus1 (slot "130", file 4) and profibusdp drives ProfiSbus2 (slot "2",
		/// file 5); ProfiSbus3 is always disabled. The station entry takes rs485's address first,
		/// then profibusdp's.
		/// </summary>
		public static bool SetProfibus_PCD3M6440_PCD3M6540()
		{
            bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "rs485", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                // Stored first so a later profibusdp address cannot replace it.
                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");
                
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "130",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
			}
			else 
			{
                result &= SetProfiSbusParameters("ProfiSbus1", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
			}


            // Checked independently of rs485, so both channels may be enabled at once.
            if (DevTool.GetStringProperty("onboardcomms", "profibusdp", "profisbus", "enabledprofisbus") == "1")
            {
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "profibusdp");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                // Use the same Station Address as Profibus 0 if we have it - otherwise one of our own here
                if (String.IsNullOrEmpty(sStationAddress))
                    sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");

                // FDLAdds is profibusdp's own address, even when the station entry keeps rs485's.
                result &= SetProfiSbusParameters("ProfiSbus2", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "2",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address"),
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        5,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
            {
                result &= SetProfiSbusParameters("ProfiSbus2", "0",
                        "0",         // disabled - not shown
                        "0",         // disabled - not shown
                        "1",         // default - not shown
                        "0",         // default - not shown
                        "0",         // default - not shown - FDLAdds
                        "5",         // default - not shown
                        "1",         // default - not shown
                        "3000",      // default - not shown
                        "980",       // default - not shown
                        "150",       // default - not shown
                        "0",         // default - not shown
                        "240",       // default - not shown
                        "50",        // default - not shown
                        "126",       // default - not shown
                        "1",         // default - not shown
                        5,
                        String.Empty
                    );
            }

            // No third source slot on this model, so it is always disabled.
            result &= SetProfiSbusParameters("ProfiSbus3", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"0",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					6,
                    String.Empty
                );

			// Empty only when both channels are disabled.
			result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// Like the rs485-only variants, but the single source slot is named "rs485/snet";
		/// ProfiSbus1 uses slot number "130", and ProfiSbus2 and ProfiSbus3 are always disabled.
		/// </summary>
		public static bool SetProfibus_PCD3M5340()
		{
			bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "rs485/snet", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "rs485/snet");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");
                
                // Same argument layout as the other ProfiSbus1 writers, with program file 4.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "130",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
            {
                result &= SetProfiSbusParameters("ProfiSbus1", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
            }

            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
				"0",         // disabled - not shown
				"0",         // disabled - not shown
				"1",         // default - not shown
				"0",         // default - not shown
				"0",         // default - not shown - FDLAdds
				"5",         // default - not shown
				"1",         // default - not shown
				"3000",      // default - not shown
				"980",       // default - not shown
				"150",       // default - not shown
				"0",         // default - not shown
				"240",       // default - not shown
				"50",        // default - not shown
				"126",       // default - not shown
				"1",         // default - not shown
				5,
                String.Empty
            );

			result &= SetProfiSbusParameters("ProfiSbus3", "0", 
				"0",        // disabled - not shown
				"0",        // disabled - not shown
				"1",        // default - not shown
				"0",        // default - not shown
				"0",        // default - not shown - FDLAdds
				"5",        // default - not shown
				"1",        // default - not shown
				"3000",     // default - not shown
				"980",      // default - not shown
				"150",      // default - not shown
				"0",        // default - not shown
				"240",      // default - not shown
				"50",       // default - not shown
				"126",      // default - not shown
				"1",        // default - not shown
				6,
                String.Empty
            );

			// Station from the single source slot, or empty.
			result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		/// <summary>
		/// snet drives ProfiSbus1 with slot number "2"; the other two channels are always written
		/// disabled.
		/// </summary>
		public static bool SetProfibus_PCD3M5440_PCD3M5540()
		{
			bool result = true;
			string sStationAddress = string.Empty;

			if (DevTool.GetStringProperty("onboardcomms", "snet", "profisbus", "enabledprofisbus") == "1")
			{
                XmlNode onboardSlotXmlNode = DevTool.GetSlotObject("onboardcomms", "snet");
                string usesnetconfig = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "usesnetconfig");

                sStationAddress = DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "address");
                
                // Slot number "2", as in the PCD2M480 and PCD2M5440 snet channels.
                result &= SetProfiSbusParameters("ProfiSbus1", usesnetconfig,
                        "1",
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "pguprofisbus"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slaveprofisbus"),
                        "2",
                        sStationAddress,
                        GetBaudRateCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "baudrateprofisbus")),
                        GetProfileCodeProfiSBus(DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "busprofile")),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "slottime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "maxtsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "mintsdr"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "quiettime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "setuptime"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "gap"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "hsa"),
                        DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "retries"),
                        4,
                        usesnetconfig == "1" ? DevTool.GetPropertyValueStringFromSlot(onboardSlotXmlNode, "snetfilename") : String.Empty
                    );
            }
            else 
			{
                result &= SetProfiSbusParameters("ProfiSbus1", "0",
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"2",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					4,
                    String.Empty
                );
            }

            result &= SetProfiSbusParameters("ProfiSbus2", "0", 
					"0",        // disabled - not shown
					"0",        // disabled - not shown
					"1",        // default - not shown
					"0",        // default - not shown
					"0",        // default - not shown - FDLAdds
					"5",        // default - not shown
					"1",        // default - not shown
					"3000",     // default - not shown
					"980",      // default - not shown
					"150",      // default - not shown
					"0",        // default - not shown
					"240",      // default - not shown
					"50",       // default - not shown
					"126",      // default - not shown
					"1",        // default - not shown
					5,
                    String.Empty
                );

			result &= SetProfiSbusParameters("ProfiSbus3", "0", 
				"0",        // disabled - not shown
				"0",        // disabled - not shown
				"1",        // default - not shown
				"0",        // default - not shown
				"0",        // default - not shown - FDLAdds
				"5",        // default - not shown
				"1",        // default - not shown
				"3000",     // default - not shown
				"980",      // default - not shown
				"150",      // default - not shown
				"0",        // default - not shown
				"240",      // default - not shown
				"50",       // default - not shown
				"126",      // default - not shown
				"1",        // default - not shown
				6,
                String.Empty
            );

			// snet's address, or empty when snet is disabled.
			result &= iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", sStationAddress, true);

			return result;
		}

		public static bool DisableProfiSBus()
		{
			// All three channels are written disabled, each with slot number "0" (including
			// ProfiSbus1, which the model methods default to "2"), their own program file 4 to 6,
			// and an empty station entry. The single & runs all four writes.
			return SetProfiSbusParameters("ProfiSbus1", "0", 
					"0", "0", "1", "0", "0", "5", "1", "3000", "980", "150", "0", "240", "50", "126", "1", 4, String.Empty) &
				SetProfiSbusParameters("ProfiSbus2", "0", 
					"0", "0", "1", "0", "0", "5", "1", "3000", "980", "150", "0", "240", "50", "126", "1", 5, String.Empty) &
				SetProfiSbusParameters("ProfiSbus3", "0",
					"0", "0", "1", "0", "0", "5", "1", "3000", "980", "150", "0", "240", "50", "126", "1", 6, String.Empty) &
				iniConfig.ModifyValue("DevConfSettings", "devConf_Profi_Station", String.Empty, true);
		}

		/// <summary>
		/// Writes the sixteen channel keys to sCategory, then stores sFileName under ProgramNames
		/// Cpu4, Cpu5 or Cpu6 chosen by iFileNumber. All values are stored as passed; callers must
		/// convert baud rate and profile first. An empty file name is written rather than the key
		/// being removed.
		/// </summary>
		public static bool SetProfiSbusParameters(string sCategory, string sUseSnet, string sEnabled, string sPGUPort,
			string sSlave, string sSlotNumber, string sFDLAdds,
			string sBaudRate, string sProfile, string sSlotTime, string sMaxTsdr, string sMinTsdr, string sQuietTime,
			string sSetupTime, string sGAP, string sHSA, string sRetries, int iFileNumber, string sFileName)
		{
            // The single & joins the sixteen writes, so all are attempted before the file-name
            // write below.
            bool result = iniConfig.ModifyValue(sCategory, "UseSnet", sUseSnet, true) &
                iniConfig.ModifyValue(sCategory, "Enabled", sEnabled, true) &
                iniConfig.ModifyValue(sCategory, "PguPort", sPGUPort, true) &
                iniConfig.ModifyValue(sCategory, "Slave", sSlave, true) &
                iniConfig.ModifyValue(sCategory, "SlotNumber", sSlotNumber, true) &
                iniConfig.ModifyValue(sCategory, "FDLAdds", sFDLAdds, true) &
                iniConfig.ModifyValue(sCategory, "BaudRate", sBaudRate, true) &
                iniConfig.ModifyValue(sCategory, "Profile", sProfile, true) &
                iniConfig.ModifyValue(sCategory, "SlotTime", sSlotTime, true) &
                iniConfig.ModifyValue(sCategory, "MaxTsdr", sMaxTsdr, true) &
                iniConfig.ModifyValue(sCategory, "MinTsdr", sMinTsdr, true) &
                iniConfig.ModifyValue(sCategory, "QuietTime", sQuietTime, true) &
                iniConfig.ModifyValue(sCategory, "SetupTime", sSetupTime, true) &
                iniConfig.ModifyValue(sCategory, "GAP", sGAP, true) &
                iniConfig.ModifyValue(sCategory, "HSA", sHSA, true) &
                iniConfig.ModifyValue(sCategory, "Retries", sRetries, true);
			// Callers pass 4 for ProfiSbus1, 5 for ProfiSbus2 and 6 for ProfiSbus3; the number
			// alone picks the ProgramNames key, independently of sCategory.
			switch (iFileNumber)
			{
				case 4:
                    result &= iniConfig.ModifyValue("ProgramNames", "Cpu4", sFileName, true);
					break;
				case 5:
					result &= iniConfig.ModifyValue("ProgramNames", "Cpu5", sFileName, true);
					break;
				case 6:
					result &= iniConfig.ModifyValue("ProgramNames", "Cpu6", sFileName, true);
					break;
				default:
					// Any other number writes no ProgramNames entry and makes the method return
					// false, even when every channel write succeeded.
					result = false;
					break;
			}
			return result;
		}
		#endregion

		#region S-Bus and Profi-SBus common code
		/// <summary>
		/// Maps a baud rate in bits per second to the S-Bus code; matching is exact string
		/// comparison, so "9600.0" or " 9600" are not matched.
		/// </summary>
		private static string GetBaudRateCodeSBus(string sBaudRate)
		{
			switch (sBaudRate)
			{
				case "110":
					return "0";
				case "150":
					return "1";
				case "300":
					return "2";
				case "600":
					return "3";
				case "1200":
					return "4";
				case "2400":
					return "5";
				case "4800":
					return "6";
				case "9600":
					return "7";
				case "19200":
					return "8";
				case "38400":
					return "9";
				// The codes are not in numeric order of the rates: 76800 maps to "10" and the
				// lower 57600 to "11".
				case "76800":
					return "10";
				case "57600":
					return "11";
				case "115200":
					return "12";
				// Unknown or empty rates get "7", the same code as 9600, which the disable methods
				// also request explicitly.
				default:
					return "7";
			}
		}

        /// <summary>
        /// Maps the mode name to its code; unknown or empty names fall back to "2", the same as
        /// "data". Public, unlike the two baud-rate lookups.
        /// </summary>
        public static string GetSBusMode(string sMode)
		{
			switch (sMode)
			{
				case "data":
					return "2";
				case "parity":
					return "0";
				case "break":
					return "1";
				default:
					return "2";
			}
		}

		/// <summary>
		/// Maps a Profi-S-Bus baud rate in bits per second to codes "0" to "8" in ascending order
		/// of rate; unknown or empty values get "5", the code for 1500000.
		/// </summary>
		private static string GetBaudRateCodeProfiSBus(string sBaudRate)
		{
			switch (sBaudRate)
			{
				case "9600":
					return "0";
				case "19200":
					return "1";
				case "93750":
					return "2";
				case "187500":
					return "3";
				case "500000":
					return "4";
				case "1500000":
					return "5";
				case "3000000":
					return "6";
				case "6000000":
					return "7";
				case "12000000":
					return "8";
				default:
					return "5";
			}
		}

		/// <summary>
		/// Case-sensitive: "DP" must be upper case while the others are lower case, so "dp" falls
		/// to the default "0", the same code as "userdef".
		/// </summary>
		private static string GetProfileCodeProfiSBus(string sProfile)
		{
			switch (sProfile)
			{
				case "userdef":
					return "0";
				case "s-net":
					return "1";
				case "DP":
					return "2";
				default:
					return "0";
			}
		}
		#endregion
	}
}
