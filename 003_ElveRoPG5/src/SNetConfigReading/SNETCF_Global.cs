/*
 * Holds the section and entry names that SNetConfigReader looks up in the S-Net settings file,
 * plus the TraceSwitch that every trace call in that reader checks. Section constants name INI
 * sections, and entry constants name keys inside those sections.
 */
using System.Diagnostics;

namespace ElveRo.PG5.SNetConfigReading
{
    public sealed class SNETCF_Global
    {
        // S-Net configuration key names (Based on the Helpfile PG5 extension)
        public const string sSECTION_NETWORK = "Network";
        public const string sSECTION_BUSSETTINGS = "BusSettings";
        public const string sSECTION_MASTER = "Master";
        /// <summary>
        /// Composite format string: GetSlave fills {0} with the slave index, so index 0 gives
        /// "Slave0" and index 2 gives "Slave2".
        /// </summary>
        public const string sSECTION_SLAVE = "Slave{0}";

        public const string sENTRY_NET_PATH = "Path";
        public const string sENTRY_NET_NUMSLAVE = "NumSlaves";

        public const string sENTRY_BUS_PROFILE = "Profile";
        public const string sENTRY_BUS_BAUDRATE = "BaudRate";
        public const string sENTRY_BUS_SLOTTIME = "SlotTime";
        public const string sENTRY_BUS_MINTSDR = "MinTsdr";
        public const string sENTRY_BUS_MAXTSDR = "MaxTsdr";
        public const string sENTRY_BUS_QUIETTM = "QuietTime";
        public const string sENTRY_BUS_SETUPTM = "SetupTime";
        public const string sENTRY_BUS_GAP = "GAP";
        public const string sENTRY_BUS_HSA = "HSA";
        public const string sENTRY_BUS_RETRIES = "Retries";
        public const string sENTRY_BUS_DEFWATCHDOG = "DefWatchDog";

        /// <summary>
        /// Same text as sENTRY_NET_PATH, so a device "Path" lookup gives the same result with
        /// either constant.
        /// </summary>
        public const string sENTRY_DVC_PATH = "Path";
        public const string sENTRY_DVC_ADDRESS = "Address";
        public const string sENTRY_DVC_NAME = "Name";
        public const string sENTRY_DVC_MODELNAME = "ModelName";
        public const string sENTRY_DVC_DEVFILE = "DevFile";
        public const string sENTRY_DVC_BMPFILE = "BmpFile";
        public const string sENTRY_DVC_ID = "IdentNumber";
        public const string sENTRY_DVC_WATCHDOG = "Watchdog";
        public const string sENTRY_DVC_NUMPLUGINS = "NumPlugins";

        //---SNet Config Trace Switch---
        public static TraceSwitch SNetConfReaderSwitch = new TraceSwitch("SNetConfReaderSwitch",
                                                                         "SNet configuration reader trace switch");
    }
}
