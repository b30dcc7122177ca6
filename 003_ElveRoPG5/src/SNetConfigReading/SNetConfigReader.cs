/*
 * Loads an S-Net project's settings from a companion ".txt" file parsed as an INI file, filling
 * holder objects for the network, the bus, an optional master and a list of slaves. Read drives
 * the whole pass: it opens the file, then calls GetNetworkSettings, GetBusSettings, GetMaster and
 * GetSlave in that order, stopping at the first required value that is missing or not an integer.
 * GetSlave runs once per slave counted in the network section, so that section must be read before
 * any slave. Results stay in the reader's fields and are exposed through read-only properties that
 * return those same instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ElveRo.PG5.SNetConfigReading
{
    /// <summary>
    /// Reads S-Net configuration file.
    /// </summary>
    public class SNetConfigReader
    {
        /// <summary>
        /// Holds all Network settings
        /// </summary>
        public class Network
        { 
            /// <summary>
            /// Must be non-null and non-empty for GetNetworkSettings to succeed.
            /// </summary>
            public string sPath;
            /// <summary>
            /// Parsed from "NumSlaves" and used by Read as the loop bound; for example 3 makes Read
            /// look for sections Slave0, Slave1 and Slave2. A negative value parses fine and leads
            /// to no slave lookups.
            /// </summary>
            public int iNumberOfSlaves;
        };

        /// <summary>
        /// Holds all SNet bus settings
        /// </summary>
        public class SNetBusSetting
        {
            /// <summary>
            /// Every field in this class is required by GetBusSettings and parsed with
            /// int.TryParse, so the entry that fails gets 0 before the read stops.
            /// </summary>
            public int iProfile;
            public int iBaudRate;
            public int iSlotTime;
            public int iMinTsdr;
            public int iMaxTsdr;
            public int iQuietTime;
            public int iSetupTime;
            public int iGAP;
            public int iHSA;
            public int iRetries;
            public int iDefWatchDog;
        };

        /// <summary>
        /// Holds all SNet device settings
        /// </summary>
        public class Device
        {
            /// <summary>
            /// For a slave a missing Path is only traced, and this may end up null or empty; for
            /// the master it is required.
            /// </summary>
            public string sPath;
            public int iAddress;
            public string sName;
            public string sModelName;
            public string sDeviceFile;
            public string sBitmapFile;
            /// <summary>
            /// Kept as text; it is only checked for being non-empty, never parsed as a number.
            /// </summary>
            public string sIdentNumber;
            /// <summary>
            /// Filled only for slaves; the master section's Watchdog and NumPlugins are never read,
            /// so on the master these stay at 0.
            /// </summary>
            public int iWatchDog;
            public int iNumPlugins;
        };

        // Private variables
        private Network network;
        /// <summary>
        /// Created once in the constructor and overwritten field by field on each Read, so a caller
        /// holding this instance sees later reads.
        /// </summary>
        private SNetBusSetting busSettings;
        private Device master;

        /// <summary>
        /// Cleared and refilled by Read; only slaves whose required entries all parsed are added,
        /// in section number order.
        /// </summary>
        private List<SNetConfigReader.Device> slaveList;

        /// <summary>
        /// Null until the first Read, and replaced by a fresh IniFile on each call; the Get methods
        /// dereference it, so they must only run from Read after it is assigned.
        /// </summary>
        private IniFile snetIni;

        /// <summary>
        /// Set only at the end of a Read that got through every slave; an early false return leaves
        /// the value from the previous call, or false on a new reader.
        /// </summary>
        private bool bConfigValid;
        /// <summary>
        /// Holds GetMaster's result from the latest Read that reached the master step; earlier
        /// failures leave the previous value.
        /// </summary>
        private bool bMasterDefined;

        /// <summary>
        /// Constructer, initialize all variables
        /// </summary>
        public SNetConfigReader()
        {
            // Allocating the holders here lets the properties return non-null objects even before
            // Read is called, with numbers at 0 and strings null.
            network = new Network();
            busSettings = new SNetBusSetting();
            master = new Device();
            slaveList = new List<SNetConfigReader.Device>();
        }

        /// <summary>
        /// Read all S-Net configurations from the specificed S-Net file.
        /// </summary>
        /// <param name="sSNetProjectPath">S-Net project file path</param>
        /// <returns>True if successful,false if not</returns>
        public bool Read( string sSNetProjectPath )
        {
            // The project path itself is not opened; only the same path with its extension changed
            // to ".txt" is handed to the INI reader.
            string fileName = WelriLia.ChangeFileExtension(sSNetProjectPath, ".txt");
            // A new IniFile per call means nothing from a previously read file is kept in the
            // parser.
            snetIni = new IniFile();

            // Fist open S-Net file
            if( snetIni.Read(fileName) == false )
            {
                // Trace output appears only when the shared switch's level enables errors; the
                // caller just sees false.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error : Unable to open S-Net file '{0}'", fileName));
                return false;
            }

            // Read [Network]
            if( GetNetworkSettings() == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error : Unable to get network settings from '{0}'.", fileName));
                // Returning here skips the bus, master and slave steps, so those fields keep
                // whatever the previous Read left.
                return false;
            }

            // Read [BusSettings]
            if( GetBusSettings() == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error : Unable to get bus settings from '{0}'.", fileName));
                return false;
            }

            // Read [Master] 
            bMasterDefined = GetMaster();
            // A missing or incomplete master is not an error: Read goes on to the slaves and logs
            // only at info level.
            if( bMasterDefined == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceInfo,
                                  String.Format("Info : Unable to get master settings from '{0}'.", fileName));
            }

            // Read [Slave] according to the NumSlaves from Network section.
            slaveList.Clear();
            // Slaves are numbered from 0, so NumSlaves = 2 needs sections Slave0 and Slave1; a
            // missing section or bad entry in any of them makes the whole Read return false, with
            // slaves read before it left in the list.
            for( int iIndex = 0; iIndex < network.iNumberOfSlaves; iIndex++ )
            {
                // GetSlave assigns this on every path, setting it to null when the section is
                // absent.
                SNetConfigReader.Device slave;

                // Only a true result adds the slave; on false the partly filled Device is dropped.
                if( GetSlave(iIndex, out slave) == false )
                {
                    Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                      String.Format("Error : Unable to get slave settings from '{0}'.", fileName));
                    return false;
                }
                else
                {
                    slaveList.Add(slave);
                }
            }

            // Read can return true yet leave ConfigValid false, for example when NumSlaves is 0
            // and the master section is absent or incomplete.
            bConfigValid = bMasterDefined || (slaveList.Count > 0);

            // True here means the file opened and the network, bus and every counted slave section
            // were read, whether or not a master was found.
            return true;
        }

        /// <summary>
        /// Read all network settings from open S-Net file.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        private bool GetNetworkSettings()
        { 
            // -1 is treated as section not found, the only check made before reading entries.
            int iNetworkSectionIndex = snetIni.GetSectionIndex(SNETCF_Global.sSECTION_NETWORK);

            if( iNetworkSectionIndex == -1 )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sSECTION_NETWORK));
                return false;
            }

            // Network path: 'Path'
            network.sPath = snetIni.GetEntryValue(iNetworkSectionIndex, SNETCF_Global.sENTRY_NET_PATH);
            // IsNullOrEmpty rejects both a null and an empty result from GetEntryValue.
            if( String.IsNullOrEmpty(network.sPath) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sSECTION_NETWORK));
                return false;
            }

            // Number of slaves.: 'NumSlaves'
            if( int.TryParse(snetIni.GetEntryValue(iNetworkSectionIndex, SNETCF_Global.sENTRY_NET_NUMSLAVE),
                              out network.iNumberOfSlaves) == false )
            {
                // int.TryParse fails on a null result as well as on non-numeric text, and sets
                // iNumberOfSlaves to 0 in both cases.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sENTRY_NET_NUMSLAVE));
                return false;
            }

            // On success both network fields are set; nothing limits the slave count to a range.
            return true;
        }

        /// <summary>
        /// Read all bus settings from open S-Net file.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        private bool GetBusSettings()
        {
            // Each of the eleven bus entries below follows one pattern: look up the text, parse it
            // straight into busSettings, and return false at the first that fails, so fields after
            // it keep values from any previous Read.
            int iBusSettingSectionIndex = snetIni.GetSectionIndex(SNETCF_Global.sSECTION_BUSSETTINGS);

            if( iBusSettingSectionIndex == -1 )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sSECTION_BUSSETTINGS));
                return false;
            }

            // Bus profile 0, 1 or 2: 'Profile'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_PROFILE),
                              out busSettings.iProfile) == false )
            {
                // Profile is the first entry checked, so a bad value here leaves all other bus
                // fields untouched.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_PROFILE));
                return false;
            }

            // Bus Baudrate: 'BaudRate'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_BAUDRATE),
                              out busSettings.iBaudRate) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_BAUDRATE));
                return false;
            }

            // Bus Slot time: 'SlotTime'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_SLOTTIME),
                              out busSettings.iSlotTime) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_SLOTTIME));
                return false;
            }

            // Minimum station delay: 'MinTsdr'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_MINTSDR),
                              out busSettings.iMinTsdr) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_MINTSDR));
                return false;
            }

            // Maximum station delay: 'MaxTsdr'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_MAXTSDR),
                              out busSettings.iMaxTsdr) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_MAXTSDR));
                return false;
            }

            // Quiet time: 'QuietTime'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_QUIETTM),
                              out busSettings.iQuietTime) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_QUIETTM));
                return false;
            }

            // Setup Time: 'SetupTime'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_SETUPTM),
                              out busSettings.iSetupTime) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_SETUPTM));
                return false;
            }

            // GAP: 'GAP'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_GAP),
                              out busSettings.iGAP) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_GAP));
                return false;
            }

            // HSA: 'HSA'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_HSA),
                              out busSettings.iHSA) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_HSA));
                return false;
            }

            // Bus Retry: 'Retries'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_RETRIES),
                              out busSettings.iRetries) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_RETRIES));
                return false;
            }

            // Default watch dog: 'DefWatchDog'
            if( int.TryParse(snetIni.GetEntryValue(iBusSettingSectionIndex, SNETCF_Global.sENTRY_BUS_DEFWATCHDOG),
                              out busSettings.iDefWatchDog) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_BUS_DEFWATCHDOG));
                // This is the last of the eleven entries; failing here means the ten before it
                // were already overwritten with the new file's values.
                return false;
            }

            // Reaching this line means all eleven entries parsed; their values are not
            // range-checked, so any int, including negatives, is accepted.
            return true;
        }

        /// <summary>
        /// Read master settings from open S-Net file.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        private bool GetMaster()
        {
            // A false result from this method is how Read learns that no usable master exists, and
            // Read stores it as bMasterDefined.
            int iMasterSectionIndex = snetIni.GetSectionIndex(SNETCF_Global.sSECTION_MASTER);

            if( iMasterSectionIndex == -1 )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sSECTION_MASTER));
                return false;
            }

            // Bus path: 'Path'
            master.sPath = snetIni.GetEntryValue(iMasterSectionIndex,
                                                 SNETCF_Global.sENTRY_NET_PATH);
            // The key looked up above has the same text as sENTRY_DVC_PATH, so this reads the same
            // "Path" entry that slave sections use.
            if( String.IsNullOrEmpty(master.sPath) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_PATH));
                return false;
            }

            // Master Address: 'Address'
            if( int.TryParse(snetIni.GetEntryValue(iMasterSectionIndex, 
                                                   SNETCF_Global.sENTRY_DVC_ADDRESS), out master.iAddress) == false )
            {
                // On a parse failure master.iAddress becomes 0 and the fields read after it keep
                // their earlier values.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_ADDRESS));
                return false;
            }

            // Master Name: 'Name'
            master.sName = snetIni.GetEntryValue(iMasterSectionIndex, SNETCF_Global.sENTRY_DVC_NAME);
            // Name, ModelName, DevFile, BmpFile and IdentNumber are all required strings for the
            // master; the first empty one ends the read.
            if( String.IsNullOrEmpty(master.sName) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_NAME));
                return false;
            }

            // Master ModelName: 'ModelName'
            master.sModelName = snetIni.GetEntryValue(iMasterSectionIndex, SNETCF_Global.sENTRY_DVC_MODELNAME);
            if( String.IsNullOrEmpty(master.sModelName) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_MODELNAME));
                return false;
            }

            // Master DevFile: 'DevFile'
            master.sDeviceFile = snetIni.GetEntryValue(iMasterSectionIndex, SNETCF_Global.sENTRY_DVC_DEVFILE);
            if( String.IsNullOrEmpty(master.sDeviceFile) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_DEVFILE));
                return false;
            }

            // Master BmpFile: 'BmpFile'
            master.sBitmapFile = snetIni.GetEntryValue(iMasterSectionIndex, SNETCF_Global.sENTRY_DVC_BMPFILE);
            if( String.IsNullOrEmpty(master.sBitmapFile) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_BMPFILE));
                return false;
            }

            // Master IdentNumber: 'IdentNumber'
            master.sIdentNumber = snetIni.GetEntryValue(iMasterSectionIndex, SNETCF_Global.sENTRY_DVC_ID);
            if( String.IsNullOrEmpty(master.sIdentNumber) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_ID));
                return false;
            }

            // The master is complete without Watchdog or NumPlugins, unlike a slave.
            return true;
        }

        /// <summary>
        /// Read slave settings from open S-Net file.
        /// </summary>
        /// <param name="iSlaveNumber">Slave number to read, must be a non-negative integer.</param>
        /// <param name="slave">Slave settings.</param>
        /// <returns>True if successful, false if not.</returns>
        private bool GetSlave(int iSlaveNumber, out Device slave)
        {
            // Find slave section
            int iSlaveSectionIndex = snetIni.GetSectionIndex(String.Format(SNETCF_Global.sSECTION_SLAVE, 
                                                                           iSlaveNumber.ToString()));

            // The section name is rebuilt for the trace message, for example number 4 gives
            // "Slave4".
            if( iSlaveSectionIndex == -1 )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section",
                                  String.Format(SNETCF_Global.sSECTION_SLAVE, iSlaveNumber.ToString())));
                // The out parameter must be assigned before returning; Read reads it only when the
                // result is true.
                slave = null;
                return false;
            }

            // A new Device per call keeps each slave in the list a separate object.
            slave = new Device();

            // Slave path: 'Path'
            slave.sPath = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_PATH);
            // Path is the only optional slave entry; its absence is traced at info level and
            // reading continues.
            if( String.IsNullOrEmpty(slave.sPath) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceInfo,
                                  String.Format("Info: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_PATH));
            }

            // Slave Address: 'Address'
            if( int.TryParse(snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_ADDRESS),
                              out slave.iAddress) == false )
            {
                // From here on every failure returns false with slave set to the partly filled
                // Device, which Read discards.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sENTRY_DVC_ADDRESS));
                return false;
            }

            // Slave Name: 'Name'
            slave.sName = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_NAME);
            if( String.IsNullOrEmpty(slave.sName) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_NAME));
                return false;
            }

            // Slave ModelName: 'ModelName'
            slave.sModelName = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_MODELNAME);
            if( String.IsNullOrEmpty(slave.sModelName) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_MODELNAME));
                return false;
            }

            // Slave DevFile: 'DevFile'
            slave.sDeviceFile = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_DEVFILE);
            if( String.IsNullOrEmpty(slave.sDeviceFile) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_DEVFILE));
                return false;
            }

            // Slave BmpFile: 'BmpFile'
            slave.sBitmapFile = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_BMPFILE);
            if( String.IsNullOrEmpty(slave.sBitmapFile) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_BMPFILE));
                return false;
            }

            // Slave IdentNumber: 'IdentNumber'
            slave.sIdentNumber = snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_ID);
            // IdentNumber is checked only for being non-empty, as for the master.
            if( String.IsNullOrEmpty(slave.sIdentNumber) )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' entry", SNETCF_Global.sENTRY_DVC_ID));
                return false;
            }

            // Slave Watchdog: 'Watchdog'
            if( int.TryParse(snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_WATCHDOG),
                              out slave.iWatchDog) == false )
            {
                // Watchdog and NumPlugins are required integers, read only for slaves.
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sENTRY_DVC_WATCHDOG));
                return false;
            }

            // Slave NumPlugins: 'NumPlugins'
            if( int.TryParse(snetIni.GetEntryValue(iSlaveSectionIndex, SNETCF_Global.sENTRY_DVC_NUMPLUGINS),
                              out slave.iNumPlugins) == false )
            {
                Trace.WriteLineIf(SNETCF_Global.SNetConfReaderSwitch.TraceError,
                                  String.Format("Error: Unable to find '{0}' section", SNETCF_Global.sENTRY_DVC_NUMPLUGINS));
                return false;
            }

            // True means every required slave entry was present; sPath alone may still be null or
            // empty.
            return true;
        }

        /// <summary>
        /// Check if S-Net project file configuration is completed
        /// </summary>
        public bool ConfigValid
        {
            // Stays false until a Read completes the slave loop, then holds the
            // master-or-any-slave result.
            get { return bConfigValid; }
        }

        /// <summary>
        /// Check if Master is defined in the S-Net project file
        /// </summary>
        public bool MasterDefined
        {
            // Reflects the latest Read that reached the master step; before any Read it is false.
            get { return bMasterDefined; }
        }


        /// <summary>
        /// Returns the live Network instance, not a copy; its fields change with each Read.
        /// </summary>
        public Network NetworkSettings
        {
            get { return network; }
        }

        /// <summary>
        /// Same instance that GetBusSettings writes into, so values may be partly from an earlier
        /// file after a failed Read.
        /// </summary>
        public SNetBusSetting BusSettings
        {
            get { return busSettings; }
        }

        /// <summary>
        /// Always non-null; check MasterDefined before trusting its contents.
        /// </summary>
        public Device Master
        {
            get { return master; }
        }

        /// <summary>
        /// The internal list itself is handed out, so changes made by a caller alter what the
        /// reader holds until the next Read clears it.
        /// </summary>
        public List<SNetConfigReader.Device> SlaveList
        {
            get { return slaveList; }
        }
    }
}
