/*
 * Holds the string names of device configuration categories and keys, integer codes for
 * communication modules, and one shared trace switch. The constants are grouped by the category
 * they belong to, as the summaries above each group show. Since these are const fields, C# copies
 * their values into every assembly that uses them, so changing a value takes effect elsewhere only
 * after those assemblies are rebuilt. A key name such as "Enabled" or "Port" appears under more
 * than one constant, so a key alone does not tell which setting is meant without its category.
 */
using System;
using System.Diagnostics;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
  /// <summary>
  /// global class
  /// used to access members in the database of PG5
  /// or to divide the device configuration database into categories
  /// </summary>
  public sealed class DCC_Global
  {
    /// <summary>
    /// system and pcd specific
    /// </summary>
    public const string sCAT_PCD            = "Pcd";
    /// <summary>
    /// The stored name often differs from the constant name, as here "SbusPgu" for SBUSPGU, so
    /// search by the string value when matching stored data.
    /// </summary>
    public const string sCAT_SBUSPGU        = "SbusPgu";
    public const string sCAT_SBUSMODEM      = "SbusModem";
    public const string sCAT_SBUSGATEWAY    = "SbusGateway";
    /// <summary>
    /// The value is "ProfiSbusGway", which is not the same text as the ProfiSbus1 to ProfiSbus3
    /// category names below.
    /// </summary>
    public const string sCAT_PROFISBUSGATEWAY = "ProfiSbusGway";
    public const string sCAT_TCPIPGATEWAY   = "TcpipGway";
    public const string sCAT_IPMODULE       = "IPModule";
    /// <summary>
    /// A separate category from "IPModule", differing only by the trailing 2.
    /// </summary>
    public const string sCAT_IPMODULE2       = "IPModule2";
    /// <summary>
    /// The three ProfiSbus categories share the key set listed under sKEY_USESNET.
    /// </summary>
    public const string sCAT_PROFISBUS1     = "ProfiSbus1";
    public const string sCAT_PROFISBUS2     = "ProfiSbus2";
    public const string sCAT_PROFISBUS3     = "ProfiSbus3";
    public const string sCAT_MEDIAASSIGNMENT = "MediaAssignment";
    public const string sCAT_PROGRAMNAMES    = "ProgramNames";
    public const string sCAT_GOONLINE        = "GoOnline";
    /// <summary>
    /// The value matches neither DCC_Global nor the wizard key prefix "devConf_" used further down.
    /// </summary>
    public const string sCAT_DEVCONFSETTINGS = "DevConfSettings";
    /// <summary>
    /// ethernet line
    /// </summary>
    public const string sCAT_ELINE_SBUS      = "SerialSbus";

    /// <summary>
    /// for sCAT_PCD
    /// </summary>
    public const string sKEY_PCDTYPE              = "PcdType";
    public const string sKEY_SYSTEMID             = "SystemID";
    public const string sKEY_SERIALNUMBER         = "SerialNumber";
    /// <summary>
    /// The constant name is singular but the value is "NumberOfCpus".
    /// </summary>
    public const string sKEY_NUMBEROFCPU          = "NumberOfCpus";
    public const string sKEY_MANUALMEMALLOC       = "ManualMemAlloc";
    public const string sKEY_CODETEXTMEMSIZE      = "CodeTextMemSize";
    public const string sKEY_EXTENMEMSIZE         = "ExtenMemSize";
    /// <summary>
    /// CodeSizes, TextSizes and ExtenSizes are plural names next to the single CodeTextMemSize and
    /// ExtenMemSize keys.
    /// </summary>
    public const string sKEY_CODESIZES            = "CodeSizes";
    public const string sKEY_TEXTSIZES            = "TextSizes";
    public const string sKEY_EXTENSIZES           = "ExtenSizes";
    public const string sKEY_PASSWORD             = "Password";
    public const string sKEY_PASSWORDTIMEOUT      = "PasswordTimeout";
    public const string sKEY_EXTENSIONINIT        = "ExtensionInit";
    public const string sKEY_EPROMTYPE            = "EpromType";
    public const string sKEY_EPROMSIZE            = "EpromSize";
    public const string sKEY_DATAMEMBACKUPSIZE    = "DataMemBackupSize";
    /// <summary>
    /// The three CommsModule keys take the iPCDMODULE_ codes declared below, according to the
    /// comment on those codes.
    /// </summary>
    public const string sKEY_COMMSMODULE1         = "CommsModule1";
    public const string sKEY_COMMSMODULE2         = "CommsModule2";
    public const string sKEY_COMMSMODULE3        = "CommsModule3";
    /// <summary>
    /// Bits are tested separately with a bitwise AND. A stored 0x05, for example, has bits 0x01 and
    /// 0x04 set and bit 0x02 clear.
    /// </summary>
    public const string sKEY_OPTIONS              = "Options"; // bitfeld: 0x01 -> ExtenedMemory, 0x02->EEPromExtensionMemory, 0x04->ModemConfigurationEnabled , 

    /// <summary>
    /// BACnet
    /// </summary>
    public const string sKEY_FIRMWAREINFO         = "ChkFwVer"; //bool
    /// <summary>
    /// string
    /// </summary>
    public const string sKEY_FIRMWAREVERSION      = "FirmwareVersion";
    /// <summary>
    /// Bacnet SRAM size
    /// </summary>
    public const string sKEY_BACNETSRAMSIZE       = "BacnetSRamSize"; //int
    /// <summary>
    /// Bacnet Obj count
    /// </summary>
    public const string sKEY_BACNETOBJCOUNT       = "BacnetObjCount"; // int

    // e-line
    /// <summary>
    /// for sCAT_SBUSPGU and sCAT_SBUSMODEM
    /// </summary>
    public const string sKEY_SBUSUSED             = "SbusUsed";
    /// <summary>
    /// Shared by the SbusPgu and SbusModem categories according to the summary above sKEY_SBUSUSED.
    /// </summary>
    public const string sKEY_STATION              = "Station";
    /// <summary>
    /// for sCAT_SBUSPGU
    /// </summary>
    public const string sKEY_SERIALUSED           = "SerialUsed";
    /// <summary>
    /// "PguPorts" is plural, unlike "PguPort" under the ProfiSbus keys and "IPPguPort" under the IP
    /// module keys.
    /// </summary>
    public const string sKEY_PGUPORTS             = "PguPorts";
    public const string sKEY_PGUISRS485           = "PguIsRS485";
    public const string sKEY_BAUDRATE             = "BaudRate";
    public const string sKEY_MODE                 = "Mode";
    public const string sKEY_TSDELAY              = "TsDelay";
    public const string sKEY_TNDELAY              = "TnDelay";
    public const string sKEY_TIMEOUT              = "Timeout";
    /// <summary>
    /// for sCAT_SBUSMODEM
    /// </summary>
    public const string sKEY_MODEMUSED            = "ModemUsed";
    /// <summary>
    /// The trailing comments on the modem keys are kept as they stand.
    /// </summary>
    public const string sKEY_MODEMNAME            = "ModemName"; //0x00
    public const string sKEY_MODEMINIT            = "ModemInit"; //body
    public const string sKEY_MODEMRESET           = "ModemReset"; //body
    public const string sKEY_MODEMPORTS           = "ModemPorts";

    // gateway
    // for sCAT_SBUSGATEWAY
    public const string sKEY_GATEWAYUSED          = "GatewayUsed";
    public const string sKEY_MASTERPORT           = "MasterPort";
    public const string sKEY_PORTONCPU            = "PortOnCpu";
    public const string sKEY_BREAKLENGTH          = "BreakLength";
    /// <summary>
    /// The values are abbreviated to "FromStn" and "ToStn" and form a pair with the gateway's
    /// station range.
    /// </summary>
    public const string sKEY_FROMSTATION          = "FromStn";
    public const string sKEY_TOSTATION            = "ToStn";

    // profibus gateway
    // for sCAT_PROFISBUSGATEWAY
    public const string sKEY_PROFISBUSGWAYUSED    = "ProfiSbusGwayUsed";
    /// <summary>
    /// internal profibus
    /// </summary>
    public const string sKEY_CPU                  = "Cpu";
    /// <summary>
    /// Used with sKEY_CPU in the ProfiSbus gateway group.
    /// </summary>
    public const string sKEY_SLOTNUMBER           = "SlotNumber";

    // tcpip gateway
    /// <summary>
    /// for sCAT_TCPIPGATEWAY
    /// </summary>
    public const string sKEY_TCPIPGWAYUSED        = "TcpipGwayUsed";
    /// <summary>
    /// was IP changed by FWUpdateWizard?
    /// </summary>
    public const string sKEY_IPMODIFIED           = "IPModified";

    // ip module
    /// <summary>
    /// for sCAT_IPMODULE
    /// </summary>
    public const string sKEY_IPMODULEUSED         = "IPModuleUsed";
    /// <summary>
    /// The IP module keys share an "IP" prefix in their values, except "EthernetRIO".
    /// </summary>
    public const string sKEY_IPPGUPORT            = "IPPguPort";
    public const string sKEY_IPDHCP               = "IPDHCP";
    public const string sKEY_IPSLOT               = "IPSlot";
    public const string sKEY_IPNODE               = "IPNode";
    /// <summary>
    /// IPAddress as DWord 
    /// </summary>
    public const string sKEY_IPADDRESS            = "IPAddress";
    /// <summary>
    /// SubnetMask as DWord
    /// </summary>
    public const string sKEY_IPSUBNETMASK         = "IPSubnetMask";
    /// <summary>
    /// The value is "EthernetRIO", shorter than the constant name.
    /// </summary>
    public const string sKEY_ETHERNETRIONETWORK   = "EthernetRIO";
    public const string sKEY_IPGATEWAY            = "IPGateway";
    public const string sKEY_IPCLIENTFLAGS        = "IPClientFlags";
    public const string sKEY_IPSERVERFLAGS        = "IPServerFlags";

    /// <summary>
    /// for sCAT_PROFISBUS1, sCAT_PROFISBUS2, sCAT_PROFISBUS3
    /// </summary>
    public const string sKEY_USESNET              = "UseSnet";
    /// <summary>
    /// Same value as S_KEY_ELINE_ENABLED, so which setting it means depends on the category it is
    /// read under.
    /// </summary>
    public const string sKEY_ENABLED              = "Enabled";
    public const string sKEY_PGUPORT              = "PguPort";
    // sKEY_CPU used to specify profibus cpu -> internal profibus
    public const string sKEY_SLAVE                = "Slave";
    /// <summary>
    /// The value is "FDLAdds", not the same key as sKEY_FDLADDRESS, whose value is "FdlStation".
    /// </summary>
    public const string sKEY_FDLADDS              = "FDLAdds";
    public const string sKEY_PROFILE              = "Profile";
    public const string sKEY_SLOTTIME             = "SlotTime";
    public const string sKEY_MAXTSDR              = "MaxTsdr";
    public const string sKEY_MINTSDR              = "MinTsdr";
    public const string sKEY_QUIETTIME            = "QuietTime";
    public const string sKEY_SETUPTIME            = "SetupTime";
    /// <summary>
    /// GAP and HSA are stored in upper case, unlike the mixed-case keys around them.
    /// </summary>
    public const string sKEY_GAP                  = "GAP";
    public const string sKEY_HSA                  = "HSA";
    public const string sKEY_RETRIES              = "Retries";

    // memory configuration
    /// <summary>
    /// for sCAT_PCD
    /// </summary>
    public const string sKEY_REGISTERSFIRST       = "RFirst";
    /// <summary>
    /// Each memory range is a First and Last pair of keys: registers, texts, data blocks, timers,
    /// counters and flags.
    /// </summary>
    public const string sKEY_REGISTERSLAST        = "RLast";
    public const string sKEY_TEXTSFIRST           = "XFirst";
    public const string sKEY_TEXTSLAST            = "XLast";
    public const string sKEY_DBFIRST              = "DBFirst";
    public const string sKEY_DBLAST               = "DBLast";
    // RAM text, RAM data: ExtensionInit
    public const string sKEY_RAMTEXTSFIRST        = "RAMXFirst";
    public const string sKEY_RAMTEXTSLAST         = "RAMXLast";
    public const string sKEY_RAMDBFIRST           = "RAMDBFirst";
    public const string sKEY_RAMDBLAST            = "RAMDBLast";
    /// <summary>
    /// "LastTimer" is a single key of its own, apart from the TFirst and TLast range pair.
    /// </summary>
    public const string sKEY_LASTTIMER            = "LastTimer";
    public const string sKEY_TIMERTIMEBASE        = "TimerTimebase"; // Enum ms10, ms100, ms1000
    public const string sKEY_TIMERSFIRST          = "TFirst";
    public const string sKEY_TIMERSLAST           = "TLast";
    public const string sKEY_COUNTERSFIRST        = "CFirst";
    public const string sKEY_COUNTERSLAST         = "CLast";
    /// <summary>
    /// "HasVolFlags" and "LastVolFlag" sit beside the VFFirst and VFLast range pair.
    /// </summary>
    public const string sKEY_HASVOLATILEFLAGS     = "HasVolFlags";
    public const string sKEY_LASTVOLATILEFLAG     = "LastVolFlag";
    public const string sKEY_VOLATILEFLAGSFIRST   = "VFFirst";
    public const string sKEY_VOLATILEFLAGSLAST    = "VFLast";
    public const string sKEY_FLAGSFIRST           = "FFirst";
    public const string sKEY_FLAGSLAST            = "FLast";
    // sCAT_PCD
    public const string sKEY_BUILDALLREQUIRED = "BuildAllRequired";

    /// <summary>
    /// Seven numbered keys, Cpu0 to Cpu6, one per digit.
    /// </summary>
    public const string sKEY_CPU0 = "Cpu0";
    public const string sKEY_CPU1 = "Cpu1";
    public const string sKEY_CPU2 = "Cpu2";
    public const string sKEY_CPU3 = "Cpu3";
    public const string sKEY_CPU4 = "Cpu4";
    public const string sKEY_CPU5 = "Cpu5";
    public const string sKEY_CPU6 = "Cpu6";


    /// <summary>
    /// These keys carry no category note here; sKEY_FDLADDRESS stores "FdlStation".
    /// </summary>
    public const string sKEY_CHANNEL              = "Channel";
    public const string sKEY_AUTOSTATION          = "AutoStation";
    public const string sKEY_DEVICENAME           = "DeviceName";
    public const string sKEY_FDLADDRESS           = "FdlStation";
    public const string sKEY_PHONENUMBER          = "PhoneNumber";
    public const string sKEY_PGUMODE              = "PguMode";

    // devConf-Wizard
    public const string sKEY_DEVCONFSBUSSTATION   = "devConf_Sbus_Station";
    public const string sKEY_DEVCONFDEVNAME       = "devConf_DeviceName";
    public const string sKEY_DEVCONFPROFISTATION  = "devConf_Profi_Station";

    // e-line             
    public const string S_KEY_ELINE_ADDRESS       = "Address";
    public const string S_KEY_ELINE_ENABLED       = "Enabled";



    // for category names concatenated with CPU number
    public const string sCATPCD_PPP               = "PPP";
    /// <summary>
    /// A composite format string: string.Format(sCATPCD_BLUETOOTH, 1) gives "BT_CONFIG1".
    /// </summary>
    public const string sCATPCD_BLUETOOTH         = "BT_CONFIG{0}";
    /// <summary>
    /// No placeholder, so string.Format returns "BACnet" unchanged.
    /// </summary>
    public const string sCATPCD_BACNET            = "BACnet";
    /// <summary>
    /// string.Format(sCATPCD_BACNETMSTP, 2) gives "MSTP_2", with an underscore before the number,
    /// unlike the Bluetooth name.
    /// </summary>
    public const string sCATPCD_BACNETMSTP        = "MSTP_{0}";
    /// <summary>
    /// No placeholder, so formatting leaves "SBusEnergy" as it is.
    /// </summary>
    public const string sCATPCD_SBUSENERGY        = "SBusEnergy";

    public const string sKEYPCD_PORTID            = "PortID";
    public const string sKEYPCD_BACNETENABLE      = "NCEnable";
    public const string sKEYPCD_BACNETLOCATION    = "Location";
    /// <summary>
    /// sKEYPCD_MSTPPORT and sKEYPCD_SBUSENERGYPORT both hold "Port", and the two Enable keys both
    /// hold "Enable". Only the category tells them apart.
    /// </summary>
    public const string sKEYPCD_MSTPPORT          = "Port";
    /// <summary>
    /// "Enable" is not the same text as "Enabled" used by sKEY_ENABLED.
    /// </summary>
    public const string sKEYPCD_MSTPENABLE        = "Enable";
    public const string sKEYPCD_SBUSENERGYPORT    = "Port";
    public const string sKEYPCD_SBUSENERGYENABLE  = "Enable";


    // for key COMMSMODULE1, COMMSMODULE2, COMMSMODULE3
    public const int iPCDMODULE_UNKNOWN    = 0;
    /// <summary>
    /// The codes run from 0 to 13 with no gaps or repeats; 0 means unknown and 1 means none.
    /// </summary>
    public const int iPCDMODULE_NONE       = 1;
    public const int iPCDMODULE_PROFISNET  = 2;
    public const int iPCDMODULE_TCPIP      = 3;
    public const int iPCDMODULE_PCD2F5XX   = 4;
    public const int iPCDMODULE_PCD7F75X   = 5;
    public const int iPCDMODULE_PCD7F77X   = 6;
    public const int iPCDMODULE_PCD7F65X   = 7;
    public const int iPCDMODULE_PCD7F80X   = 8;
    public const int iPCDMODULE_PCD7F70X   = 9;
    /// <summary>
    /// The second ProfiSnet code is 10, not adjacent to the first one, which is 2.
    /// </summary>
    public const int iPCDMODULE_PROFISNET2 = 10;
    public const int iPCDMODULE_CAN        = 11;
    public const int iPCDMODULE_PROFIBUSDP = 12;
    /// <summary>
    /// 13 is the highest code defined here.
    /// </summary>
    public const int iPCDMODULE_PCD7F74    = 13;

    public const string sPASSWORD_EMPTY           = "00000000";
    public const string sFIRMWAREVERSION_NOT_DEFINED = "0.0.0.1";

    // trace switch
    public DCC_Global() { }
    /// <summary>
    /// A static field created once when the class is first used. Its level comes from the
    /// application's diagnostics configuration under the name "DevConfConvSwitch" and is Off when
    /// no entry is present. It is not readonly, so it can be replaced at run time.
    /// </summary>
    public static TraceSwitch ConfConvSwitch = new TraceSwitch("DevConfConvSwitch", "Device Configuration converter trace switch");
  }
}
