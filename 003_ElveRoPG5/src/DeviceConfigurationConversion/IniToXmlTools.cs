/*
 * Reads a hardware ini configuration held in the shared static iniConfig and writes its values
 * into a device model, using DevTool property setters and, for communication modules,
 * objectManager slot assignments. Each Set method reads keys from fixed sections such as "Pcd" and
 * "SbusPgu". It then either writes the value, fills in a default, or picks a preset group of
 * values when the text matches a known code. It returns a bool made by AND-ing the setter results.
 * The memory methods exist one per controller family and turn one or two ini sizes into fixed sets
 * of memory properties. The Get methods gather S-Bus and modem values, which the SetModem and
 * SetSerialTiming methods then write into a given slot category and slot.
 */
using System;
using ElveRo.PG5.IniHandler;
using System.Diagnostics;
using System.Threading;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.XmlTemplateManager;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
    /// <summary>
    /// Start of all original methods used to read ini/pcd files
    /// </summary>
    public static partial class IniToXmlTools
    {
        /// <summary>
        /// The source of every value read in this class. Each method calls GetValue on it, so it
        /// must be assigned before any method runs, or the call throws NullReferenceException.
        /// </summary>
        public static IniStructure iniConfig;
        /// <summary>
        /// A second IniStructure kept next to iniConfig. The methods in this class body read only
        /// iniConfig.
        /// </summary>
        public static IniStructure pcdConfig;
        /// <summary>
        /// Starts as null. The comms module methods call SetObjectInSlotNode on it, so it must be
        /// assigned before those methods run.
        /// </summary>
        public static LanverexObjectManager objectManager = null;

        /// <summary>
        /// Takes any number of arguments and returns at once without touching them, so calls to it
        /// have no effect.
        /// </summary>
        public static void DebugObjects(params object[] list)
        { return; }

        /// <summary>
        /// Copies SystemID, SerialNumber and FirmwareVersion from the "Pcd" section into the
        /// "system" group of the "this" slot. A missing key makes the result false, but the
        /// remaining keys are still read and written, so one gap does not stop the others.
        /// </summary>
        public static bool SetSystemInformation()
        // initialise these, so that we can trace any problems
        {
            bool bOK;

            // System ID
            string iniItem = iniConfig.GetValue("Pcd", "SystemID");
            // The first step assigns bOK directly and later steps AND into it. A null SystemID
            // therefore keeps the final result false, whatever the later setters return.
            if (iniItem == null)
                bOK = false;
            else
                bOK = DevTool.SetStringProperty("this", "this", "system", "systemid", iniItem);

            // Serial Number
            string sSerialNumber;
            sSerialNumber = iniConfig.GetValue("Pcd", "SerialNumber");
            // A missing serial number assigns false outright instead of using &=. The outcome is
            // the same as AND-ing, because false AND anything stays false.
            if (sSerialNumber == null)
            {bOK=false;}
            else
                bOK &= DevTool.SetStringProperty("this", "this", "system", "serialnumber", sSerialNumber);

            // Firmware version - no longer used to identify the firmware in xpg5
            iniItem = iniConfig.GetValue("Pcd", "FirmwareVersion");
            if (iniItem == null)
            { bOK = false; }
            else
                bOK &= DevTool.SetStringProperty("this", "this", "system", "pcdfirmwareversion", iniItem);

            // True only when all three keys were present and all three setters reported success.
            return bOK;
        }

        /// <summary>
        /// Writes the "password" group from the Pcd Password and PasswordTimeout keys. The password
        /// value alone decides between the enabled and disabled layouts.
        /// </summary>
        public static bool SetPassword()
        // initialise these, so that we can trace any problems
        {
            bool bOK;
            string sPassword = iniConfig.GetValue("Pcd", "Password");
            string sPasswordTimeout = iniConfig.GetValue("Pcd", "PasswordTimeout");
            
            // A missing or empty key and the DCC_Global.sPASSWORD_EMPTY marker are treated the
            // same way. In that case the timeout from the ini is ignored and "1" is written
            // instead.
            if (String.IsNullOrEmpty(sPassword) || sPassword == DCC_Global.sPASSWORD_EMPTY)
            {
                // no programming password is used
                bOK = DevTool.SetBoolProperty("this", "this", "password", "passwordenabled", false);
                // An empty password is written rather than the property being skipped, so the
                // password property is always set to a known value when passwordenabled is false.
                bOK &= DevTool.SetStringProperty("this", "this", "password", "password", string.Empty);

                // set timeout to default
                bOK &= DevTool.SetStringProperty("this", "this", "password", "passwordtimeout", "1");
            }
            else
            {
                // a programming password is used
                bOK = DevTool.SetBoolProperty("this", "this", "password", "passwordenabled", true);
                // The password is written as read. The timeout is passed on as GetValue returned
                // it, with no empty check or default, unlike the disabled branch.
                bOK &= DevTool.SetStringProperty("this", "this", "password", "password", sPassword);

                // set the timeout
                bOK &= DevTool.SetStringProperty("this", "this", "password", "passwordtimeout", sPasswordTimeout);
            }
            return bOK;
        }

        /// <summary>
        /// Read the SBUS PGU Properties from the Ini file.
        /// </summary>
        /// <returns></returns>
        public static bool SetSBus()
        {
            // SbusUsed is written as text, not parsed. A missing or empty key becomes "1", so
            // S-Bus ends up enabled unless the ini says otherwise.
            string sSbusUsed = iniConfig.GetValue("SbusPgu", "SbusUsed");
            if (String.IsNullOrEmpty(sSbusUsed))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : SBusUsed value not found in 5hw, enabled by default");
                sSbusUsed = "1"; // default is enabled
            }
            bool bOK = DevTool.SetStringProperty("this", "this", "sbus", "sbusenabled", sSbusUsed);

            // The same pattern applies to the station. A missing value is traced and replaced by
            // "0" before the setter runs, so both setters run on every call.
            string sSbusStation = iniConfig.GetValue("SbusPgu", "Station");
            if (String.IsNullOrEmpty(sSbusStation))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : SBus station value not found in 5hw, set to 0 by default.");
                sSbusStation = "0"; // default s-bus station id
            }
            bOK &= DevTool.SetStringProperty("this", "this", "sbus", "sbusstation", sSbusStation);

            // False only when one of the two setters fails. Missing keys are filled in and never
            // count as failure.
            return bOK;
        }

        /// <summary>
        /// For PCD1M1xx, PCD2M1xx set the memory from the INI file
        /// </summary>
        public static bool SetMemory_PCD1M1xx_PCD2M1xx()
        {
            // Starts true, so if all four keys are missing the method returns true. A missing key
            // here is only traced, never treated as a failure.
            bool bOK = true;

            // Code/Text Memory Size
            string sCodeTextMemSize = iniConfig.GetValue("Pcd", "CodeTextMemSize");
            if (!string.IsNullOrEmpty(sCodeTextMemSize))
            {
                // Plain assignment is safe here because bOK is still true at this point.
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextmemory", sCodeTextMemSize);
            }
            else
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Code Text Memory Size not found.");
            }

            // Extension Memory Size. Note, renamed in pg5 from Extension (RAM) Memory.
            string sExtensionMemSize = iniConfig.GetValue("Pcd", "ExtenMemSize");
            // The ini key ExtenMemSize feeds the property "extensionmemory". The key and property
            // names differ, so keep both in mind when searching.
            if (!string.IsNullOrEmpty(sExtensionMemSize))
            {
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemory", sExtensionMemSize);
            }
            else
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Extension Memory not found.");
            }

            // EPROM Size
            string sEpromSize = iniConfig.GetValue("Pcd", "EpromSize");
            // Each key below is handled on its own, so any mix of present and missing keys is
            // written partly. Only present values reach DevTool.
            if (!string.IsNullOrEmpty(sEpromSize))
            {
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "epromsize", sEpromSize);
            }
            else
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : EPROM size not found.");
            }

            // Extension Initialise
            string sExtensionInit = iniConfig.GetValue("Pcd", "ExtensionInit");
            if (!string.IsNullOrEmpty(sExtensionInit))
            {
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensioninit", sExtensionInit);
            }
            else
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Extension Init not found.");
            }
            // False only when a setter for a present key failed.
            return bOK;
        }

        /// <summary>
        /// For PCD2M170, PCD2M480, set the memory from the INI file 
        /// </summary>
        public static bool SetMemory_PCD2M170_PCD2M480()
        {
            // Uses DataMemBackupSize alone and writes two fixed backup sizes. A missing key
            // returns true without writing anything.
            bool bOK;

            // Data Memory Backup Size
            string sDataMemBackupSize = iniConfig.GetValue("Pcd", "DataMemBackupSize");

            if (String.IsNullOrEmpty(sDataMemBackupSize))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Data Memory Backup Size not found.");
                return true;
            }

            bOK = true;
            // Only the exact text "0" selects 0/1024. Any other non-empty value, such as "128" or
            // "abc", falls to the else branch and gives extensionmemorybackup "64" and
            // userprogrammemorybackup "896".
            if (sDataMemBackupSize == "0")
            {
                bOK = DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "0");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "1024");
            }
            else
            {
                bOK = DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "64");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "896");
            }
            return bOK;
        }

        /// <summary>
        /// For PCD3M2xx0, PCD3M3230, PCD3M3330 set the memory from the INI file 
        /// </summary>
        public static bool SetMemory_PCD3M2xx0_PCD3M3230_PCD3M3330()
        {
            // CodeTextMemSize "256" selects one fixed trio of values. Any other non-empty value is
            // treated as the 512 case, and DataMemBackupSize then picks the backup split.
            bool bOK;

            string sCodeTextMemSize = iniConfig.GetValue("Pcd", "CodeTextMemSize");
            if (String.IsNullOrEmpty(sCodeTextMemSize))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Code Text Memory Size not found.");
                return true;
            }
            // Only an exact string match counts, so "256 " with a trailing space goes to the else
            // branch.
            if (sCodeTextMemSize == "256")
            {
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextextensionmemory", "256");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "128");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "256");
            }
            else
            {
                // Any size other than "256", for example "1024", is written here as "512".
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextextensionmemory", "512");

                // Read only in this branch. A null result equals neither "0" nor "128", so a
                // missing key falls to the last case and writes 128/256.
                string sDataMemBackupSize = iniConfig.GetValue("Pcd", "DataMemBackupSize");
                if (sDataMemBackupSize == "0")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "0");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "512");
                }
                else if (sDataMemBackupSize == "128")
                {
                    // Example: DataMemBackupSize "128" writes extensionmemorybackup "64" and
                    // userprogrammemorybackup "384".
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "64");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "384");
                }
                else
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "128");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "256");
                }
            }
            return bOK;
        }

        /// <summary>
        /// For PCD3M5xx0, PCD3M6xx0, PCD2M5xx0 set memory from the INI file 
        /// </summary>
        public static bool SetMemory_PCD3M5xx0_PCD3M6xx0_PCD2M5xx0()
        {
            // CodeTextMemSize selects one of three code-memory sizes: "256", "512", or any other
            // non-empty value, which is written as "1024". Within the 512 and 1024 cases,
            // DataMemBackupSize picks the backup split.
            bool bOK;

            string sCodeTextMemSize = iniConfig.GetValue("Pcd", "CodeTextMemSize");
            if (String.IsNullOrEmpty(sCodeTextMemSize))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Code Text Memory Size not found.");
                return true;
            }
            // The 256 case ignores DataMemBackupSize entirely and writes the fixed trio
            // 256/128/256.
            if (sCodeTextMemSize == "256")
            {
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextextensionmemory", "256");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "128");
                bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "256");
            }
            else if (sCodeTextMemSize == "512")
            {
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextextensionmemory", "512");

                // In the 512 case, userprogrammemorybackup is "512" whichever branch runs. Only
                // extensionmemorybackup changes: "0" gives 0, and anything else, including a
                // missing key, gives 256.
                string sDataMemBackupSize = iniConfig.GetValue("Pcd", "DataMemBackupSize");
                if (sDataMemBackupSize == "0")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "0");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "512");
                }
                else
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "256");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "512");
                }
            }
            else
            {
                // Reached for any size other than "256" or "512". For example, "2048" is written
                // as "1024".
                bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextextensionmemory", "1024");
                // Exact matches decide the split: "0" gives 0/1024, "128" gives 64/896, "256"
                // gives 128/768, "384" gives 192/640, and anything else, including a missing key,
                // gives 256/512. Each 64 added to extensionmemorybackup lowers
                // userprogrammemorybackup by 128.
                string sDataMemBackupSize = iniConfig.GetValue("Pcd", "DataMemBackupSize");
                if (sDataMemBackupSize == "0")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "0");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "1024");
                }
                else if (sDataMemBackupSize == "128")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "64");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "896");
                }
                else if (sDataMemBackupSize == "256")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "128");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "768");
                }
                else if (sDataMemBackupSize == "384")
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "192");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "640");
                }
                else
                {
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemorybackup", "256");
                    bOK &= DevTool.SetStringProperty("this", "this", "memory", "userprogrammemorybackup", "512");
                }
            }
            // Reflects only the setters run on the chosen branch.
            return bOK;
        }

        /// <summary>
        /// For PCD1.M21, PCD2.M110, set the memory from INI file 
        /// </summary>
        public static bool SetMemory_PCS()
        {
            // A missing or empty CodeTextMemSize returns true with nothing written. The other two
            // keys are read only when this one is present.
            string sCodeTextMemSize = iniConfig.GetValue("Pcd", "CodeTextMemSize");
            if (String.IsNullOrEmpty(sCodeTextMemSize))
            {
                Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, "Info : Code Text Memory Size not found.");
                return true;
            }
            bool bOK = DevTool.SetStringProperty("this", "this", "memory", "codetextmemory", sCodeTextMemSize);

            // Extension Memory Size
            string sExtensionMemSize = iniConfig.GetValue("Pcd", "ExtenMemSize");
            // ExtenMemSize and ExtensionInit are passed as read, with no empty check. Whatever
            // DevTool.SetStringProperty does with a null or empty value decides bOK for these two
            // steps.
            bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensionmemory", sExtensionMemSize);

            // Extension Initialise
            string sExtensionInit = iniConfig.GetValue("Pcd", "ExtensionInit");
            bOK &= DevTool.SetStringProperty("this", "this", "memory", "extensioninit", sExtensionInit);

            // True only when all three setters succeed.
            return bOK;
        }

        /// <summary>
        /// The CommsModule for logical slot B1 and B2. 
        /// These are read in from the 'ini', the calculated slot is 'obtained' by the method called.
        /// eg: DevTool.GetSlotObject("onboardcomms","socketB1");
        /// The PG5 device file is read in at the start of the program and ini file info over writes this.
        /// </summary>
        public static bool SetCommsModule_PCD2M480()
        {
            // CommsModule2 fills logical socket B1 and CommsModule3 fills socket B2. Both use the
            // same code-to-module table.
            string sCommsModule = iniConfig.GetValue("Pcd", "CommsModule2");
            // Switching on a null string goes to default. A missing key is therefore traced like
            // an unknown code, and the slot keeps whatever object it already held.
            switch (sCommsModule)
            {
                case "4":
                    // GetSlotObject resolves the logical slot, and SetObjectInSlotNode places the
                    // given module id string there. Example: CommsModule2 "5" puts
                    // "pcd7.commsmodule.pcd7f750" into socketB1.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f522");
                    break;

                case "5":
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd7.commsmodule.pcd7f750");
                    break;

                case "7":
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd7.commsmodule.pcd7f650");
                    break;

                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Unknow communication module 2  '{0}'", sCommsModule));
                    break;
            }

            // The same variable is reused for the second key. Its earlier value no longer matters
            // once this line runs.
            sCommsModule = iniConfig.GetValue("Pcd", "CommsModule3");
            switch (sCommsModule)
            {
                case "4":
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f522");
                    break;

                case "5":
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd7.commsmodule.pcd7f750");
                    break;

                case "7":
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd7.commsmodule.pcd7f650");
                    break;

                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Unknow communication module 3  '{0}'", sCommsModule));
                    break;
            }
            // Always returns true. Unknown or missing codes only produce a trace line.
            return true;
        }

        /// <summary>
        /// The Comms module is set in the default xpg5 (pcd device file).
        /// </summary>
        public static bool SetCommsModule_PCD2M5xx0()
        {
            // socketC, 5 ethernet module or 13 profinet

            string sCommsModule = iniConfig.GetValue("Pcd", "CommsModule3");
            // The ini text is compared with the decimal ToString of DCC_Global constants, so only
            // an exact numeric string matches. A null value never matches.
            if (sCommsModule == DCC_Global.iPCDMODULE_PCD7F75X.ToString())
            {
                // Both recognised codes target the same socketC and differ only in the module id
                // written.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketC"), "pcd7.commsmodule.pcd7f7500");
                return true;
            }
            else if (sCommsModule == DCC_Global.iPCDMODULE_PCD7F74.ToString())
            {
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketC"), "pcd7.commsmodule.pcd7f7400");
                return true;
            }
            // No match leaves socketC unchanged. The method returns true on every path.
            return true;
        }

        /// <summary>
        /// Gets all the SBUS parameters from the INI file
        /// </summary>
        public static SerialSBusParameters GetSerialSBUSParameters()
        {
            // The result is filled field by field from the "SbusPgu" section.
            SerialSBusParameters serialSBusParams = new SerialSBusParameters();

            // A flag is true only when the text is exactly "1". Values such as "0", "true" or a
            // missing key all give false.
            serialSBusParams.bSerialUsed = iniConfig.GetValue("SbusPgu", "SerialUsed") == "1";
            // The port number comes from GetSBUSPGUPort rather than from a key read in this
            // method.
            serialSBusParams.iPort = GetSBUSPGUPort();
            serialSBusParams.bPGUIsRS485 = iniConfig.GetValue("SbusPgu", "PguIsRS485") == "1";

            // SBusTiming struct
            serialSBusParams.timing.sBaudRate = iniConfig.GetValue("SbusPgu", "BaudRate");
            // Timing values are copied as raw strings. Translating the mode and baud codes happens
            // later, in SetSerialTiming.
            serialSBusParams.timing.sMode = iniConfig.GetValue("SbusPgu", "Mode");
            serialSBusParams.timing.sTsDelay = iniConfig.GetValue("SbusPgu", "TsDelay");
            serialSBusParams.timing.sTnDelay = iniConfig.GetValue("SbusPgu", "TnDelay");
            serialSBusParams.timing.sTimeout = iniConfig.GetValue("SbusPgu", "Timeout");

            return serialSBusParams;
        }

        /// <summary>
        /// Gets all the SBUS parameters from the INI file
        /// </summary>
        public static void GetSerialSBusParameters(out bool bSerialUsed, out int iPort, out bool bPGUIsRS485, out string sBaudRate, out string sMode, out string sTsDelay, out string sTnDelay, out string sTimeout)
        {
            // Reads the same keys in the same way as GetSerialSBUSParameters, but returns them
            // through out parameters. A change of key name must be made in both methods.
            bSerialUsed = iniConfig.GetValue("SbusPgu", "SerialUsed") == "1";
            iPort = GetSBUSPGUPort();
            bPGUIsRS485 = iniConfig.GetValue("SbusPgu", "PguIsRS485") == "1";

            // SBusTiming struct
            sBaudRate = iniConfig.GetValue("SbusPgu", "BaudRate");
            sMode = iniConfig.GetValue("SbusPgu", "Mode");
            sTsDelay = iniConfig.GetValue("SbusPgu", "TsDelay");
            sTnDelay = iniConfig.GetValue("SbusPgu", "TnDelay");
            sTimeout = iniConfig.GetValue("SbusPgu", "Timeout");
        }

        /// <summary>
        /// Gets all the Modem parameters from the INI file
        /// </summary>
        public static ModemParameters GetModemParameters()
        {
            ModemParameters modemParameters = new ModemParameters();

            // The modem's flag, name, init and reset strings come from the "SbusPgu" section. Only
            // the timing values below come from "SbusModem".
            modemParameters.bModemUsed = iniConfig.GetValue("SbusPgu", "ModemUsed") == "1";
            modemParameters.sModemName = iniConfig.GetValue("SbusPgu", "ModemName");
            modemParameters.sModemInit = iniConfig.GetValue("SbusPgu", "ModemInit");
            modemParameters.sModemReset = iniConfig.GetValue("SbusPgu", "ModemReset");
            modemParameters.iModemPort = GetModemPort();

            // SBusTiming struct
            modemParameters.timing.sBaudRate = iniConfig.GetValue("SbusModem", "BaudRate");
            // Like the BaudRate line above, these timing values read the "SbusModem" section, not
            // "SbusPgu" as the serial parameters do.
            modemParameters.timing.sMode = iniConfig.GetValue("SbusModem", "Mode");
            modemParameters.timing.sTsDelay = iniConfig.GetValue("SbusModem", "TsDelay");
            modemParameters.timing.sTnDelay = iniConfig.GetValue("SbusModem", "TnDelay");
            modemParameters.timing.sTimeout = iniConfig.GetValue("SbusModem", "Timeout");

            return modemParameters;
        }

        /// <summary>
        /// Gets all the Modem parameters from the INI file
        /// </summary>
        public static void GetModemParameters(out bool bModemUsed, out string sModemName, out string sModemInit, out string sModemReset, out int iModemPort, out string sBaudRate, out string sMode, out string sTsDelay, out string sTnDelay, out string sTimeout)
        {
            // Out-parameter twin of GetModemParameters, reading the same sections and keys. Keep
            // the two methods in step.
            bModemUsed = iniConfig.GetValue("SbusPgu", "ModemUsed") == "1";
            sModemName = iniConfig.GetValue("SbusPgu", "ModemName");
            sModemInit = iniConfig.GetValue("SbusPgu", "ModemInit");
            sModemReset = iniConfig.GetValue("SbusPgu", "ModemReset");
            iModemPort = GetModemPort();

            // SBusTiming members
            sBaudRate = iniConfig.GetValue("SbusModem", "BaudRate");
            sMode = iniConfig.GetValue("SbusModem", "Mode");
            sTsDelay = iniConfig.GetValue("SbusModem", "TsDelay");
            sTnDelay = iniConfig.GetValue("SbusModem", "TnDelay");
            sTimeout = iniConfig.GetValue("SbusModem", "Timeout");
        }

        /// <summary>
        /// Sets the modem settings in the xpg5/xml
        /// </summary>
        public static bool SetModem(string sSlotCat, string sSlot, ModemParameters modemParameters)
        {
            // Always writes enabledmodem as "1", so the caller decides, for example from
            // bModemUsed, whether to call this at all. The single & evaluates all four setters
            // even after one fails, where && would skip the rest.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "enabledmodem", "1")
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modemname", modemParameters.sModemName)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modeminit", modemParameters.sModemInit)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modemreset", modemParameters.sModemReset);
        }
        /// <summary>
        /// Sets the modem settings in the xpg5/xml
        /// </summary>
        public static bool SetModem(string sSlotCat, string sSlot, string sModemName, string sModemInit, string sModemReset)
        {
            // Same writes as the overload above, but takes the three strings directly instead of a
            // ModemParameters.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "enabledmodem", "1")
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modemname", sModemName)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modeminit", sModemInit)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem", "modemreset", sModemReset);
        }

        /// <summary>
        /// Sets the modem settings in the xpg5/xml
        /// </summary>
        public static bool SetModem2(string sSlotCat, string sSlot, ModemParameters modemParameters)
        {
            // Writes the same unsuffixed property names as SetModem, but into the "modem2" group.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "enabledmodem", "1")
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemname", modemParameters.sModemName)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modeminit", modemParameters.sModemInit)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemreset", modemParameters.sModemReset);
        }
        /// <summary>
        /// Sets the modem settings in the xpg5/xml
        /// </summary>
        public static bool SetModem2(string sSlotCat, string sSlot, string sModemName, string sModemInit, string sModemReset)
        {
            // String-argument form of SetModem2, with the same group and property names.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "enabledmodem", "1")
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemname", sModemName)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modeminit", sModemInit)
                & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemreset", sModemReset);
        }

        /// <summary>
        /// Sets the modem2 settings in the xpg5/xml
        /// </summary>
        public static bool SetModem22(string sSlotCat, string sSlot, ModemParameters modemParameters)
        {
            // Also targets the "modem2" group, but every property name carries a "2" suffix, such
            // as "enabledmodem2". The group and the suffix must match what the device model
            // defines.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "enabledmodem2", "1")
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemname2", modemParameters.sModemName)
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modeminit2", modemParameters.sModemInit)
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemreset2", modemParameters.sModemReset);
        }
        /// <summary>
        /// Sets the modem2 settings in the xpg5/xml
        /// </summary>
        public static bool SetModem22(string sSlotCat, string sSlot, string sModemName, string sModemInit, string sModemReset)
        {
            // String-argument form of SetModem22, with the same suffixed names.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "enabledmodem2", "1")
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemname2", sModemName)
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modeminit2", sModemInit)
                    & DevTool.SetStringProperty(sSlotCat, sSlot, "modem2", "modemreset2", sModemReset);
        }

        /// <summary>
        /// Sets the Serial SBUS settings in the xpg5/xml
        /// </summary>
        public static bool SetSerialTiming(string sSlotCat, string sSlot, SBusTiming sbusTiming)
        {
            // Mode and baud rate pass through GetMode and GetBaudRateFromCode before being
            // written, while timeout and the two delays are written unchanged. All five setters
            // run because & does not short-circuit.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "mode", GetMode(sbusTiming.sMode))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "baudrateserialsbus", GetBaudRateFromCode(sbusTiming.sBaudRate))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "timeoutserialsbus", sbusTiming.sTimeout)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "tsdelay", sbusTiming.sTsDelay)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "tndelay", sbusTiming.sTnDelay);
        }
        /// <summary>
        /// Sets the Serial SBUS settings in the xpg5/xml
        /// </summary>
        public static bool SetSerialTiming(string sSlotCat, string sSlot, string sMode, string sBaudRate, string sTimeout, string sTsDelay, string sTnDelay)
        {
            // Same five writes as the SBusTiming overload, with the fields passed as separate
            // strings.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "mode", GetMode(sMode))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "baudrateserialsbus", GetBaudRateFromCode(sBaudRate))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "timeoutserialsbus", sTimeout)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "tsdelay", sTsDelay)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus", "tndelay", sTnDelay);
        }

        /// <summary>
        /// Sets the Serial SBUS2 settings in the xpg5/xml
        /// </summary>
        private static bool SetSerialTiming2(string sSlotCat, string sSlot, SBusTiming sbusTiming)
        {
            // Private variant that writes to the "timingserialsbus2" group with "2"-suffixed
            // property names. Otherwise it matches SetSerialTiming.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "mode2", GetMode(sbusTiming.sMode))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "baudrateserialsbus2", GetBaudRateFromCode(sbusTiming.sBaudRate))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "timeoutserialsbus2", sbusTiming.sTimeout)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "tsdelay2", sbusTiming.sTsDelay)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "tndelay2", sbusTiming.sTnDelay);
        }
        /// <summary>
        /// Sets the Serial SBUS2 settings in the xpg5/xml
        /// </summary>
        private static bool SetSerialTiming2(string sSlotCat, string sSlot, string sMode, string sBaudRate, string sTimeout, string sTsDelay, string sTnDelay)
        {
            // String-argument form of SetSerialTiming2.
            return DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "mode2", GetMode(sMode))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "baudrateserialsbus2", GetBaudRateFromCode(sBaudRate))
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "timeoutserialsbus2", sTimeout)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "tsdelay2", sTsDelay)
            & DevTool.SetStringProperty(sSlotCat, sSlot, "timingserialsbus2", "tndelay2", sTnDelay);
        }

        /// <summary>
        /// This Gets the slot number: enum usage
        /// </summary>
        private static int GetSlotNumberFromPort(int iPort)
        {
            // Port codes come in pairs, plain and gateway, and each pair maps to one index from 0
            // to 3. Example: 111 gives 1.
            switch (iPort)
            {
                case 100: // pci port a
                case 101: // pci port a, gateway
                    return 0;

                case 110: // pci port b
                case 111: // pci port b, gateway
                    return 1;

                case 120: // pci port c
                case 121: // pci port c, gateway
                    return 2;

                case 130: // pci port d
                case 131: // pci port d, gateway
                    return 3;

                // Any other code, such as 0 or 140, also returns 0, so the result alone cannot
                // tell an unknown port from port a.
                default: // unknown port
                    return 0;
            }
        }

        /// <summary>
        /// Used to get the Logical slot from the Port number (used in 5hw)
        /// enum slot0-3
        /// </summary>
        private static string GetSlotNameFromPort(int iPort)
        {
            // Example: port 121 gives index 2 and so "slot2". The result is always one of slot0 to
            // slot3.
            return string.Format("slot{0}", GetSlotNumberFromPort(iPort));
        }

        /// <summary>
        /// Sets the SBus and Modem for PCD1M110
        /// </summary>
        public static bool SetSBUSPGUAndModem_PCD1M110()
        {
            // Reads every serial S-Bus value at once, although only the flag, port and timing are
            // used below.
            SerialSBusParameters serialSBusParams = GetSerialSBUSParameters();

            // When SerialUsed is not exactly "1", nothing is written and the method returns true.
            if (!serialSBusParams.bSerialUsed)
                return true; // nothing more to do

            bool bOK;
            // Port 0 selects the onboard "rs232" slot and port 1 the "rs485" slot. Each enables
            // serialsbus and writes the timing there. bPGUIsRS485 is not consulted; the port alone
            // decides.
            switch (serialSBusParams.iPort)
            {
                case 0: // rs232
                    bOK = DevTool.SetStringProperty("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
                    bOK &= SetSerialTiming("onboardcomms", "rs232", serialSBusParams.timing);
                    break;

                case 1: // rs485
                    bOK = DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
                    bOK &= SetSerialTiming("onboardcomms", "rs485", serialSBusParams.timing);
                    break;

                default:
                    // Any other port number is traced and makes the result false, with nothing
                    // written.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParams.iPort));
                    bOK = false;
                    break;
            }
            // True only when the enable flag and all timing setters succeeded for port 0 or port
            // 1.
            return bOK;
        }
    }
}
