/*
 * Holds the types that carry serial S-Bus, modem, PPP, Bluetooth, gateway and Profi-S-Bus
 * settings, and the helpers that turn INI codes into the strings written as XML device properties.
 * The port readers take a value from iniConfig, parse it, and return -1 with an info trace when
 * anything fails. The code translators map numeric code strings to baud rate or mode text and fall
 * back to a default for unknown codes. SetM6880CPU1FromSCFG runs system, memory and S-Bus setup,
 * forces the master station, then copies redundancy and TCP/IP settings from pcdConfig, combining
 * most step results into one success flag.
 */
using System;
using System.Xml;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;
using DCCGlobal = ElveRo.PG5.DeviceConfigurationConversion.DCC_Global;
using System.Diagnostics;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
    public static partial class IniToXmlTools
    {
        public struct SerialSBusParameters
        {
            public bool bSerialUsed;
            public int iPort;
            public bool bPGUIsRS485;
            public SBusTiming timing;
        }

        /// <summary>
        /// All timing values are held as text, so codes or numbers pass through unchanged until a
        /// translator or property writer uses them.
        /// </summary>
        public struct SBusTiming
        {
            public string sBaudRate;
            public string sMode;
            public string sTsDelay;
            public string sTnDelay;
            public string sTimeout;
        }

        public struct ModemParameters
        {
            public bool bModemUsed;
            public string sModemName;
            public string sModemInit;
            public string sModemReset;
            public int iModemPort;
            public SBusTiming timing;
        }

        public struct PPPParameters
        {
            public bool bPPPUsed;
            public int iPPPPort;
        }

        /// <summary>
        /// Unlike its neighbours this is a reference type, and both arrays stay null until they are
        /// assigned.
        /// </summary>
        public class BluetoothParameters
        {
            public bool[] bBluetoothUsed;
            public int[] iBluetoothPort;
        }

        public struct SerialGatewayParameters
        {
            public int iPort;
            public string sFromStn;
            public string sToStn;
            public string sBreakLength;
            public SBusTiming timing;
        }

        public struct ProfiSBusParametersProperties
        {
            public string sSlotTime;
            public string sMaxTsdr;
            public string sMinTsdr;
            public string sQuietTime;
            public string sSetupTime;
            public string sGAP;
            public string sHSA;
            public string sRetries;
        }

        public struct ProfiSBusProperties
        {
            public string sUseSNet;
            public string sSNetFileName;
            public string sPGUPort;
            public string sSlave;
            public string sSlotNumber;
            public string sFDLAddress;
            public string sBaudRate;
            public string sProfile;
        }

        public struct ProfiSBusGateway
        {
            public string sSlotNumber;
            public string sFromStation;
            public string sToStation;
            public string sTimeout;
        }

        public static int GetSBUSPGUPort()
        {
            // Only the text before the first comma is parsed, so "2,3" gives port 2.
            string s = iniConfig.GetValue("SbusPgu", "PguPorts");
            try
            {
                // A value with no comma makes IndexOf return -1 and Substring throw, a null value
                // throws on the call, and non-numeric text fails in Parse; the catch-all turns
                // each of these into -1.
                return Int32.Parse(s.Substring(0, s.IndexOf(",")));
            }
            catch
            {
                Trace.WriteLineIf(DCCGlobal.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", s));
                return -1;
            }
        }

        public static int GetModemPort()
        {
            // Same comma rule as the S-Bus port: "1,4" gives modem port 1, and any failure gives
            // -1.
            string s = iniConfig.GetValue("SbusModem", "ModemPorts");
            try
            {
                return Int32.Parse(s.Substring(0, s.IndexOf(",")));
            }
            catch
            {
                Trace.WriteLineIf(DCCGlobal.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus modem port number '{0}'", s));
                return -1;
            }
        }

        /// <summary>
        /// Get the gateway master port.
        /// </summary>
        /// <returns>The gateway master port; -1 if an error occurred.</returns>
        public static int GetGatewayMasterPort()
        {
            //Get the "MasterPort" attribute.
            string s = iniConfig.GetValue("SbusGateway", "MasterPort");
            string sTrace = "";
            try
            {
                // The whole value is parsed with no comma split, so "1" gives 1 but "1,2" throws
                // and gives -1.
                return Int32.Parse(s);
            }
            catch
            {
                sTrace = "Info : Invalid S-Bus gateway port number '" + s + "'";
                Trace.WriteLineIf(DCCGlobal.ConfConvSwitch.TraceInfo, sTrace);
                return -1;                
            }
        }

        /// <summary>
        /// Gets the stringcode of an S-Bus mode according to the modecode read from the INI-file.
        /// </summary>
        /// <param name="sMode">The mode code read from INI-file (0=Parity, 1=Break, 2=Data)</param>
        /// <returns>The mode (code), read from the INI-file and transcoded to XML (parity, break, data)</returns>
        public static string GetMode(string sMode)
        {
            // Unknown codes, including null, fall to "data", the same result as code "2".
            switch (sMode)
            {
                case "0":
                    return "parity";
                case "1":
                    return "break";
                case "2":
                    return "data";
                default:
                    return "data";
            }
        }

        /// <summary>
        /// Gets the string with the baud rate for the input code.
        /// </summary>
        /// <param name="sBaudRate"></param>
        /// <returns>The baud rate, read from the INI-file and transcoded to XML.</returns>
        public static string GetBaudRateFromCode(string sBaudRate)
        {
            // The codes follow the INI table rather than a formula; code 11 is 57600 and code 12
            // is 115200.
            switch (sBaudRate)
            {
                case "0":
                    return "110";
                case "1":
                    return "150";
                case "2":
                    return "300";
                case "3":
                    return "600";
                case "4":
                    return "1200";
                case "5":
                    return "2400";
                case "6":
                    return "4800";
                case "7":
                    return "9600";
                case "8":
                    return "19200";
                case "9":
                    return "38400";
                case "10":
                    // Code 10 is traced and replaced by 9600 instead of being written.
                    Trace.WriteLineIf(DCCGlobal.ConfConvSwitch.TraceInfo, "Baud Rate 76800 is not valid (code 10)");
                    return "9600";
                case "11":
                    return "57600";
                case "12":
                    return "115200";
                default:
                    // Any unlisted code, including null, also becomes 9600.
                    return "9600";
            }
        }

        /// <summary>
        /// Derives the string that corresponds to the code for
        /// the baud rate of the Profi-S-Bus.
        /// </summary>
        /// <param name="sBaudRate">The input string.</param>
        /// <returns>The baud rate, read from the INI-file and transcoded to XML.</returns>
        public static string GetBaudRateProfiSBusFromCode(string sBaudRate)
        {
            switch (sBaudRate)
            {
                case "0":
                    return "9600";
                case "1":
                    return "19200";
                case "2":
                    return "93750";
                case "3":
                    return "187500";
                case "4":
                    return "500000";
                case "5":
                    return "1500000";
                case "6":
                    return "3000000";
                case "7":
                    return "6000000";
                case "8":
                    return "12000000";
                default:
                    // The fallback equals code "5", so an unknown code and "5" both give 1500000.
                    return "1500000";
            }
        }

        /// <summary>
        /// Updates the label text of a slot.
        /// </summary>
        /// <param name="sSlotCategory">The slot category</param>
        /// <param name="sSlot">The slot</param>
        /// <param name="iSlotNumber">The slot number (label reference)</param>
        private static void UpdateLabelText(string sSlotCategory, string sSlot, int iSlotNumber)
        {
            XmlNode node = DevTool.GetLabelNode(sSlotCategory, sSlot);
            // A slot with no label node is skipped silently; nothing is reported to the caller.
            if (node == null)
            {
                return;
            }
            // LabelTool works on this shared static element, so it must be set before
            // UpdateLabelText and a later call replaces it.
            LabelTool.xLabel = (XmlElement)node;
            // The label value is the slot number times 16: slot 2 gives 32.
            LabelTool.UpdateLabelText(iSlotNumber * 16);
        }

        public static bool SetM6880CPU1FromSCFG()
        {
            // The &= operator does not short-circuit, so every later step still runs after an
            // earlier one fails; the result is true only if all combined steps succeed.
            bool bResult = true;
            
            //---------------------------- System Information ------------------------------
            bResult &= SetSystemInformation();
            // Memory and hardware configuration
            bResult &= SetMemory_PCD3M5xx0_PCD3M6xx0_PCD2M5xx0();
            // Onboard Serial configuration
            bResult &= SetSBus();
            // The CPU is the master
            string sMasterStation = DevTool.GetStringProperty("this", "this", "sbus", "sbusstation");
            // The station is written only when it differs from 253; a failed write clears bResult.
            if (sMasterStation != "253")
            {
                bResult &= DevTool.SetStringProperty("this", "this", "sbus", "sbusstation", "253");
            }

            // Without pcdConfig the redundancy and TCP/IP steps, including the final SetIP call,
            // are skipped and only the earlier results are returned.
            if (pcdConfig == null)
                return bResult;

            /* =============================================================================
                             Redundacy Configuration
            =============================================================================== */
            // Activate redundacy.
            string s;
            int redundancyEnable = -1;
            s = pcdConfig.GetValue("Redundancy", "Enable");
            // Maps the Enable text to 0 = off, 1 = primary, 2 = secondary, the redundancy mode
            // written below. Any other text, including a missing value, leaves -1, writes no mode
            // and marks the whole conversion as failed, but the remaining redundancy keys are
            // still copied.
            switch (s)
            {
                case "Primary":
                    redundancyEnable = 1;
                    break;
                case "Secondary":
                    redundancyEnable = 2;
                    break;
                case "OFF":
                    redundancyEnable = 0;
                    break;
                default:
                    bResult = false;
                    break;
            }
            if (redundancyEnable != -1)
                bResult &= DevTool.SetIntProperty("this", "this", "redundancy", "redundancyenabled", redundancyEnable);
            // Primary has priority.
            s = pcdConfig.GetValue("Redundancy", "PrimaryIsPrio");
            // These redundancy values are copied as read, with no check of their content.
            bResult &= DevTool.SetStringProperty("this", "this", "redundancy", "primaryhasprio", s);
            s = pcdConfig.GetValue("Redundancy", "KeepAliveTimeout");
            bResult &= DevTool.SetStringProperty("this", "this", "redundancy", "keepalivetimeout", s);
            s = pcdConfig.GetValue("Redundancy", "DataSyncTime");
            bResult &= DevTool.SetStringProperty("this", "this", "redundancy", "datasynctime", s);
            s = pcdConfig.GetValue("Redundancy", "TakeoverXOB");
            bResult &= DevTool.SetStringProperty("this", "this", "redundancy", "switchoverxob", s);
            s = pcdConfig.GetValue("TcpIp_0", "Address");
            if (redundancyEnable == 1)
            {
                // Set this IP
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress1", s);
            }
            if (redundancyEnable == 2)
            {
                // Set this IP
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress2", s);
            }
            // With redundancy off or unrecognised, neither IP slot is written from these values.
            s = pcdConfig.GetValue("Redundancy", "RemoteIP");
            if (redundancyEnable == 1)
            {
                // Set remote IP
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress2", s);
            }
            if (redundancyEnable == 2)
            {
                // Set remote IP
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress1", s);
            }
            // The subnet mask and gateway are written whatever the redundancy mode.
            s = pcdConfig.GetValue("TcpIp_0", "SubnetMask");
            bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "subnetmask", s);
            s = pcdConfig.GetValue("TcpIp_0", "Gateway");
            bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "defaultrouter", s);

            // The result of this call is not combined into bResult, so a failure here does not
            // change the returned value.
            SetIP_PCD3Mxxxx_PCD2M5xxx();

            return bResult;
        }
    }
}
