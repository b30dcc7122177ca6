/*
 * Translates PG5 INI settings for serial S-Bus (PGU) and modem connections into device
 * configuration objects and properties for four PCD2 CPU families. Each public method reads the
 * S-Bus and modem parameter sets, returns true at once when neither is used, then places comms
 * modules into slot nodes through objectManager and writes properties through DevTool. Results are
 * combined with &=, so a failing call still lets later steps run but makes the method return
 * false. The M480, M4560 and M5xx0 methods configure the modem first and S-Bus second, while the
 * M170 method handles both in one switch. The M4560 and M5xx0 methods also read gateway, Bluetooth
 * and PPP settings and hand the combined port codes from 100 to 131 to shared PCD2.M5 helpers.
 */
using System;
using System.Diagnostics;

using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XmlTemplateManager;
using ElveRo.PG5.XMLTools;

namespace ElveRo.PG5.DeviceConfigurationConversion {
    public static partial class IniToXmlTools {
        /// <summary>
        /// PG5 V1.0.x function.
        /// Sets S-Bus and PGU parameters for PCD2.M170.
        ///	
        /// Input parameters :
        ///		- port : Port number
        ///		- timing : Serial mode (Fixed,...)
        ///		- pguType : Type of PGU connection 
        ///		- bModemUsed : Modem connection mode
        ///		- modemPort : Modem port number
        ///		- modemName : Modem type
        /// Note : ports ares defined for PCD2.M170 as below:
        ///		0 : onboard port
        ///		1 : SOCKET A
        ///		2 : SOCKET B1
        /// </summary>
        /// <returns>True if no error</returns>
        public static bool SetSBUSPGUAndModem_PCD2M170() {
            // Both parameter sets are read once here, and every branch below works only from these
            // two values.
            SerialSBusParameters pgu = GetSerialSBUSParameters();
            ModemParameters modem = GetModemParameters();

            // With neither S-Bus nor modem enabled there is nothing to place, so the method
            // reports success without touching the configuration.
            if (!pgu.bSerialUsed && !modem.bModemUsed) { return true; }

            // Every step below uses &=, which always evaluates its right-hand call, so one failed
            // property write still lets the remaining writes run.
            bool returnCode = true;

            // On this model the modem is handled only inside the S-Bus port cases. A modem is
            // placed only when S-Bus selects socket A or B1 and the modem port matches that
            // socket. With a different modem port the call fails instead. When S-Bus is off,
            // a modem on socket A or B1 selects its own case; any other modem port fails.
            switch (pgu.bSerialUsed ? pgu.iPort : ((modem.iModemPort == 1 || modem.iModemPort == 2) ? modem.iModemPort : -1)) {
                // The onboard port writes no modem settings, even when a modem is enabled. Traced
                // example: S-Bus off and modem port 2 gives selector 2, which reaches the socket
                // B1 modem branch. S-Bus off and modem port 0 gives selector -1, which reaches
                // default, and that trace prints pgu.iPort rather than the modem port.
                case 0 : // onboard port
                    // Port type follows pgu.bPGUIsRS485: true writes "rs485" and false writes
                    // "rs232", on the shared rs232rs485 node.
                    returnCode &= DevTool.SetStringProperty("onboardcomms",
                        "rs232rs485", "serialsbus", "enabledserialsbus", "1");
                    returnCode &= DevTool.SetStringProperty("onboardcomms",
                        "rs232rs485", "general" , "porttype", pgu.bPGUIsRS485 ? "rs485" : "rs232");
                    returnCode &= SetSerialTiming("onboardcomms", "rs232rs485", pgu.timing);
                    break;
                case 1 : // SOCKET A
                    // When a modem is enabled, socket A carries the modem and not S-Bus, so
                    // enabledserialsbus is never written here and the timing comes from
                    // modem.timing instead of pgu.timing.
                    if (modem.bModemUsed) {
                        if (modem.iModemPort == 1) {
                            // Names starting with "T8" need a separate module: a modem interface
                            // goes into socket A and a T814 or T851 module goes into slot1 at base
                            // address 16. "T813" matches "T81" and gets pcd2t814. "T850" matches
                            // only "T8" and gets pcd2t851.
                            if (modem.sModemName.StartsWith("T8")) {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd2.commsmodule.modeminterface");
                                if (modem.sModemName.StartsWith("T81")) {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot1"), "pcd2.commsmodule.pcd2t814");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot1", "general", "baseaddress", "16");
                                } else {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot1"), "pcd2.commsmodule.pcd2t851");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot1", "general", "baseaddress", "16");
                                }
                            } else {
                                // Any other modem name uses the F120 module directly in socket A,
                                // with no extra slot module.
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f120");
                            }
                            // SetModem and SetSerialTiming run after the socket object is placed,
                            // so they write to the module that was just installed.
                            returnCode &= SetModem("onboardcomms", "socketA", modem);
                            returnCode &= SetSerialTiming("onboardcomms", "socketA", modem.timing);
                        } else {
                            // S-Bus selects socket A but the modem names another port, so nothing
                            // is placed and the method fails.
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modem.iModemPort.ToString()));
                            returnCode = false;
                        }
                    } else {
                        // Without a modem, socket A gets the F110 module with S-Bus enabled and
                        // the PGU timing.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
                        returnCode &= SetSerialTiming("onboardcomms", "socketA", pgu.timing);
                    }
                    break;
                case 2 : // SOCKET B1
                    if (modem.bModemUsed) {
                        if (modem.iModemPort == 2) {
                            // Socket B1 always gets the F522 module for a modem. Slot0 at base
                            // address 0 gets pcd2t814 for names starting "T81" and pcd2t851 for
                            // names starting "T85". Any other name leaves slot0 unchanged.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f522");
                            if (modem.sModemName.StartsWith("T81")) {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t814");
                                returnCode &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress", "0");
                            } else if (modem.sModemName.StartsWith("T85")) {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t851");
                                returnCode &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress", "0");
                            }
                            // fullrs232 is set to "1" on socket B1 whenever it carries a modem,
                            // whatever the modem name.
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "hwconfiguration", "fullrs232", "1");
                            returnCode &= SetModem("onboardcomms", "socketB1", modem);
                            returnCode &= SetSerialTiming("onboardcomms", "socketB1", modem.timing);
                        } else {
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modem.iModemPort.ToString()));
                            returnCode = false;
                        }
                    } else {
                        // Without a modem, socket B1 gets the F520 module. That is a different
                        // module from the F522 used in the modem path.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus", "enabledserialsbus", "1");
                        returnCode &= SetSerialTiming("onboardcomms", "socketB1", pgu.timing);
                    }
                    break;
				// Port 3 configures the second S-Bus channel of socket B1: it uses the serialsbus2
				// section and SetSerialTiming2. This case is reached only with S-Bus on, because
				// the modem-only selector is limited to 1 or 2, and it never looks at the modem.
				case 3 : // SOCKET B1
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f522");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus2", "enabledserialsbus2", "1");
					returnCode &= SetSerialTiming2("onboardcomms", "socketB1", pgu.timing);
					break;
				// Ports 4 and 5 both use socket B2 and write the same port ids, 4 for channel one
				// and 5 for channel two, into the S-Bus and gateway sections. Port 4 enables the
				// first channel with SetSerialTiming.
				case 4 : // SOCKET B2
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f522");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "enabledserialsbus", "1");
					returnCode &= SetSerialTiming("onboardcomms", "socketB2", pgu.timing);
					break;
				// Port 5 writes the same ids as port 4 but enables serialsbus2 and uses
				// SetSerialTiming2 for the second channel.
				case 5 : // SOCKET B2
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f522");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "enabledserialsbus2", "1");
					returnCode &= SetSerialTiming2("onboardcomms", "socketB2", pgu.timing);
					break;
                // Any other selector, including -1 from a modem-only configuration on a port other
                // than 1 or 2, is logged when trace info is on and makes the result false.
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                        string.Format("Info : Invalid S-Bus port number '{0}'", pgu.iPort.ToString()));
                    returnCode = false;
                    break;
            }

            // True only if no step failed and no invalid port was met.
            return returnCode;
        }

        /// <summary>
        /// PG5 V1.0.x function.
        /// Sets S-Bus and PGU parameters for PCD2.M480.
        ///	
        /// Input parameters :
        ///		- port : Port number
        ///		- timing : Serial mode (Fixed,...)
        ///		- pguType : Type of PGU connection 
        ///		- bModemUsed : Modem connection mode
        ///		- modemPort : Modem port number
        ///		- modemName : Modem type
        ///	
        /// </summary>
        /// <returns>True if no error</returns>
        public static bool SetSBUSPGUAndModem_PCD2M480() {
            // On this model the modem and S-Bus are handled in two separate passes: the modem
            // first, then S-Bus.
            SerialSBusParameters sbus = GetSerialSBUSParameters();
            ModemParameters modem = GetModemParameters();

            if (!sbus.bSerialUsed && !modem.bModemUsed) { return true; }

            bool returnCode = true;

            // Modem ports 1, 2 and 4 are accepted. Any other value, 3 included, reaches default
            // and fails.
            if (modem.bModemUsed) {
                switch (modem.iModemPort) {
                    // Same placement rules as the socket A modem path on the M170. The one
                    // difference is that names not starting with "T8" get the F121 module here
                    // instead of F120.
                    case 1 : // SOCKET A
                            if (modem.sModemName.StartsWith("T8")) {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA"),"pcd2.commsmodule.modeminterface");
                                if (modem.sModemName.StartsWith("T81")) {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot1"),"pcd2.commsmodule.pcd2t814");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot1", "general", "baseaddress","16");
                                } else {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot1"),"pcd2.commsmodule.pcd2t851");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot1", "general", "baseaddress","16");
                                }
                            } else {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA"),"pcd7.commsmodule.pcd7f121");
                            }
                            returnCode &= SetModem("onboardcomms", "socketA", modem);
                            returnCode &= SetSerialTiming("onboardcomms", "socketA", modem.timing);
                        break;

                    // Slot0 at base address 0 receives the T814 or T851 module. Modem names that
                    // start with neither "T81" nor "T85" only get the F522 in socket B1.
                    case 2 : // SOCKET B1
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB1"),"pcd2.commsmodule.pcd2f522");
                            if (modem.sModemName.StartsWith("T81")) {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot0"),"pcd2.commsmodule.pcd2t814");
                                returnCode &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress","0");
                            } else if (modem.sModemName.StartsWith("T85")) {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot0"),"pcd2.commsmodule.pcd2t851");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress","0");
                            }
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "hwconfiguration", "fullrs232","1");
                            returnCode &= SetModem("onboardcomms", "socketB1", modem);
                            returnCode &= SetSerialTiming("onboardcomms","socketB1",modem.timing);
                        break;

                    // Socket B2 follows the socket B1 pattern, but any T81 or T85 module goes into
                    // slot6 at base address 96.
                    case 4 : // SOCKET B2
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB2"),"pcd2.commsmodule.pcd2f522");
                            if (modem.sModemName.StartsWith("T81")) {
                                //May be the slot number 6 is not correct, in fact it is the last slot of PCD2.M480 configuration
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot6"),"pcd2.commsmodule.pcd2t814");
                                returnCode &= DevTool.SetStringProperty("onboardslots", "slot6", "general", "baseaddress","96");
                            } else if (modem.sModemName.StartsWith("T85")) {
                                    //May be the slot number 6 is not correct, in fact it is the last slot of PCD2.M480 configuration
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots","slot6"),"pcd2.commsmodule.pcd2t851");
                                    returnCode &= DevTool.SetStringProperty("onboardslots", "slot6", "general", "baseaddress","96");
                            }
                            // fullrs232 is set on socket B2 for every modem name, as on socket B1.
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "hwconfiguration", "fullrs232","1");
                            returnCode &= SetModem("onboardcomms", "socketB2", modem);
                            returnCode &= SetSerialTiming("onboardcomms","socketB2",modem.timing);
                        break;
                    default :
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                                string.Format("Info : Invalid Modem port number '{0}'", modem.iModemPort.ToString()));
                            returnCode = false;
                            break;
                }	
            }

            if (sbus.bSerialUsed) {
                // A modem and S-Bus with the same port number are refused. The return happens
                // after the modem pass has already written its objects, and no S-Bus setting is
                // written. Example: modem port 2 and S-Bus port 2 give false. The check compares
                // the two numbers directly.
                if (modem.bModemUsed && modem.iModemPort == sbus.iPort) {
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                        string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", sbus.iPort.ToString()));
                    return false;
                }
                switch (sbus.iPort) {
                    // On this model the onboard port is split into separate rs232 (port 0) and
                    // rs485 (port 6) nodes, so no porttype property is written.
                    case 0 : // onboard RS232 port
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "rs232", "serialsbus", "enabledserialsbus","1");
                            returnCode &= SetSerialTiming("onboardcomms", "rs232", sbus.timing);
                        break;
                    case 1 : // SOCKET A
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA"),"pcd7.commsmodule.pcd7f110");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus","1");
                            returnCode &= SetSerialTiming("onboardcomms", "socketA", sbus.timing);
                        break;
                    case 2 : // SOCKET B1
                            // S-Bus-only sockets B1 and B2 get the F520 module, while the modem
                            // pass uses F522 on the same sockets.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB1"),"pcd2.commsmodule.pcd2f520");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus", "enabledserialsbus","1");
                            returnCode &= SetSerialTiming("onboardcomms", "socketB1", sbus.timing);
                        break;
                    // Port 3 enables the second S-Bus channel of socket B1 through serialsbus2 and
                    // SetSerialTiming2.
                    case 3 : // SOCKET B1
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB1"),"pcd2.commsmodule.pcd2f520");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus2", "enabledserialsbus2","1");
                            returnCode &= SetSerialTiming2("onboardcomms", "socketB1", sbus.timing);
                        break;
                    case 4 : // SOCKET B2
                            // Ports 4 and 5 both configure socket B2 with port ids 4 and 5. They
                            // differ only in which channel is enabled and which timing call runs.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB2"),"pcd2.commsmodule.pcd2f520");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port","4");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway","4");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2","5");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2","5");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "enabledserialsbus","1");
                            returnCode &= SetSerialTiming("onboardcomms", "socketB2", sbus.timing);
                        break;
                    case 5 : // SOCKET B2
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketB2"),"pcd2.commsmodule.pcd2f520");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port","4");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway","4");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2","5");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2","5");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "enabledserialsbus2","1");
                        returnCode &= SetSerialTiming2("onboardcomms", "socketB2", sbus.timing);
                        break;
                    // Port 6 writes the onboard rs485 node, the partner of the rs232 node used by
                    // port 0.
                    case 6 : // onboard RS485 port
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "rs485", sbus.timing);
                        break;
                    default :
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                            string.Format("Info : Invalid S-Bus port number '{0}'", sbus.iPort.ToString()));
                        // Any S-Bus port outside 0 to 6 fails after tracing, but the modem
                        // settings already written stay in place.
                        returnCode = false;
                        break;	
                }
            }

            return returnCode;
        }

        /// <summary>
        /// PG5 V1.0.x function.
        /// Sets S-Bus and PGU parameters for PCD2.4560.
        ///	
        /// Input parameters :
        ///		- port : Port number
        ///		- timing : Serial mode (Fixed,...)
        ///		- pguType : Type of PGU connection 
        ///		- bModemUsed : Modem connection mode
        ///		- modemPort : Modem port number
        ///		- modemName : Modem type
        ///	
        /// </summary>
        /// <returns>True if no error</returns>
        public static bool SetSBUSPGUAndModem_PCD2M4560() {
            // Same two-pass structure as the M480 method, with extra inputs read before either
            // pass.
            SerialSBusParameters sbus = GetSerialSBUSParameters();
            ModemParameters modem = GetModemParameters();

            if (!sbus.bSerialUsed && !modem.bModemUsed) { return true; }

            bool returnCode = true;

            // The gateway counts as used only when the SbusGateway/GatewayUsed INI value is
            // exactly "1". Any other value, a missing one included, means false.
            bool gatewayUsed = (iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1");
            //note : gatewayModePort is pgu selected port of sbus port
            int gatewayModePort = GetGatewayMasterPort();

            // Bluetooth and PPP settings are read once and passed to the PCD2.M5 helpers in both
            // passes, so both helpers see the same values.
            BluetoothParameters bluetoothConfig = GetBluetoothParameters(pcdConfig);
            PPPParameters pppConfig = GetPPPParameters();

            if (modem.bModemUsed) {
                // Besides socket A (1), the modem port may be a combined code from 100 to 131.
                // Codes ending in 0 go to SetModemOnPort1x0_PCD2M5 and codes ending in 1 go to
                // SetModemOnPort1x1_PCD2M5, and each helper receives the code itself so it can
                // tell the variants apart.
                switch (modem.iModemPort) {
                    case 1 : // SOCKET A
                            // Socket A always gets the F121s module. On this model the modem name
                            // does not pick the module, and no slot module is placed.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA"),"pcd7.commsmodule.pcd7f121s");
                            returnCode &= SetModem("onboardcomms", "socketA", modem);
                            returnCode &= SetSerialTiming("onboardcomms","socketA",modem.timing);
                        break;

                    case 100 : // PORT 1 : S-Bus Port 0  | SOCKET A2 : Modem
                    case 110 : // PORT 1 : S-Bus Port 1  | SOCKET A2 : Modem
                    case 120 : // PORT 1 : S-Bus Port 2  | SOCKET A2 : Modem
                    case 130 : // PORT 1 : S-Bus Port 3  | SOCKET A2 : Modem
                        returnCode &= SetModemOnPort1x0_PCD2M5(modem.iModemPort, modem, bluetoothConfig, pppConfig);
                        break;

                    case 101 : // PORT 1 : S-Bus Port 0  | SOCKET A2 : Bluetooth dongle
                    case 111 : // PORT 1 : S-Bus Port 1  | SOCKET A2 : Bluetooth dongle
                    case 121 : // PORT 1 : S-Bus Port 2  | SOCKET A2 : Bluetooth dongle
                    case 131 : // PORT 1 : S-Bus Port 3  | SOCKET A2 : Bluetooth dongle
                        returnCode &= SetModemOnPort1x1_PCD2M5(modem.iModemPort, modem, pppConfig);
                        break;

                    default :
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                                string.Format("Info : Invalid Modem port number '{0}'", modem.iModemPort.ToString()));
                            returnCode = false;
                            break;
                }	
            }

            if (sbus.bSerialUsed) {

                // For combined codes the check also refuses equal values. Example: modem port 110
                // with S-Bus port 110 returns false before any S-Bus helper runs.
                if (modem.bModemUsed && modem.iModemPort == sbus.iPort) {
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", sbus.iPort.ToString()));
                    return false;
                }

                switch (sbus.iPort) {
                    // On this model port 0 is the onboard rs485 node. The M480 used 0 for rs232.
                    case 0 : // onboard RS485 port
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "rs485", sbus.timing);
                        break;

                    case 1 : // SOCKET A
                            // Socket A takes the F110s module for S-Bus, matching the F121s module
                            // used there for a modem.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA"),"pcd7.commsmodule.pcd7f110s");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus","1");
                            returnCode &= SetSerialTiming("onboardcomms", "socketA", sbus.timing);
                        break;

                    // Port 2 enables S-Bus on the snet node. No module object is placed for it.
                    case 2 : // SOCKET SNET
                    	returnCode &= DevTool.SetStringProperty("onboardcomms", "snet", "serialsbus", "enabledserialsbus","1");
                    	returnCode &= SetSerialTiming("onboardcomms", "snet", sbus.timing);
                        break;

                    case 100 : // PORT 1 : S-Bus Port 0  || SOCKET A2 : S-Bus Port 1 
                    case 110 : // PORT 1 : S-Bus Port 1  || SOCKET A2 : S-Bus Port 1
                    case 120 : // PORT 1 : S-Bus Port 2  || SOCKET A2 : S-Bus Port 1
                    case 130 : // PORT 1 : S-Bus Port 3  || SOCKET A2 : S-Bus Port 1
                        // The S-Bus helpers also receive the modem set and the gateway flag and
                        // port, so they can handle a modem on the same combined port and the
                        // gateway master settings.
                        returnCode &= SetSBusOnPort1x0_PCD2M5(sbus.iPort, sbus, modem, bluetoothConfig, pppConfig, gatewayUsed, gatewayModePort);
                        break;

                    case 101 : // PORT 1 : S-Bus Port 0  | PORT 2 : S-Bus Port 1
                    case 111 : // PORT 1 : S-Bus Port 1  | PORT 2 : S-Bus Port 1
                    case 121 : // PORT 1 : S-Bus Port 2  | PORT 2 : S-Bus Port 1
                    case 131 : // PORT 1 : S-Bus Port 3  | PORT 2 : S-Bus Port 1
                        returnCode &= SetSBusOnPort1x1_PCD2M5(sbus.iPort, sbus, modem, bluetoothConfig, pppConfig, gatewayUsed, gatewayModePort);
                        break;

                    // Any S-Bus port other than 0, 1, 2 or the combined codes is traced and fails.
                    default :
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                            string.Format("Info : Invalid S-Bus port number '{0}'", sbus.iPort.ToString()));
                        returnCode = false;
                        break;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// PG5 V1.0.x function.
        /// Sets S-Bus and PGU parameters for PCD2.M5XX0.
        ///	
        /// Input parameters :
        ///		- port : Port number
        ///		- timing : Serial mode (Fixed,...)
        ///		- pguType : Type of PGU connection 
        ///		- bModemUsed : Modem connection mode
        ///		- modemPort : Modem port number
        ///		- modemName : Modem type
        ///	
        /// </summary>
        /// <returns>True if no error</returns>
        public static bool SetSBUSPGUAndModem_PCD2M5xx0() {
            // Follows the same modem-then-S-Bus order as the M4560 method, using the same gateway,
            // Bluetooth and PPP inputs.
            SerialSBusParameters pgu = GetSerialSBUSParameters();
            ModemParameters modem = GetModemParameters();

            if (!pgu.bSerialUsed && !modem.bModemUsed) { return true; }

            bool returnCode = true;

            bool gatewayUsed = (iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1");
            //note : gatewayModePort is pgu selected port of sbus port
            int gatewayModePort = GetGatewayMasterPort();

            BluetoothParameters bluetoothConfig = GetBluetoothParameters(pcdConfig);
            PPPParameters pppConfig = GetPPPParameters();

            if (modem.bModemUsed) {
                switch (modem.iModemPort) {
                    case 0 :// onboard port
                        // The shared onboard node is forced to rs232 before the modem is written
                        // to it, whatever PguIsRS485 says.
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", "rs232");
                        returnCode &= SetModem("onboardcomms", "rs232rs485", modem);
                        returnCode &= SetSerialTiming("onboardcomms", "rs232rs485", modem.timing);
                        break;

                    // Names starting with "T8" put a module in slot4 and a modem interface in
                    // socket A1. Only the exact name "T813/T814" gives pcd2t813. Every other T8
                    // name, even "T814" alone, fails that equality and gives pcd2t850.
                    case 1 : // SOCKET A1
                        if (modem.sModemName.StartsWith("T8")) {
                            if (modem.sModemName == "T813/T814") {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
                            } else {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
                            }
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA1"),"pcd2.commsmodule.modeminterface");
                        } else {
                            // Other modem names use the F121 module directly in socket A1.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA1"),"pcd7.commsmodule.pcd7f121");
                        }
                        returnCode &= SetModem("onboardcomms", "socketA1", modem);
                        returnCode &= SetSerialTiming("onboardcomms", "socketA1", modem.timing);
                        break;

                    case 2 : // SOCKET A2
                        // Socket A2 applies the same slot4 rule for T8 names, but the socket
                        // itself always gets F121 and never a modem interface.
                        if (modem.sModemName.StartsWith("T8")) {
                            if (modem.sModemName == "T813/T814") {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
                            } else {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
                            }
                        }
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f121");
                        // Socket A2 writes port id 2 into its serialsbus, modem, gateway and ppp
                        // sections before SetModem runs.
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "port", "2");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "modem", "portmodem", "2");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "gatewayserialsbus", "portgateway", "2");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "ppp", "pppportid", "2");
                        returnCode &= SetModem("onboardcomms", "socketA2", modem);
                        returnCode &= SetSerialTiming("onboardcomms", "socketA2", modem.timing);
                        break;

                    // Combined codes are handed to the same PCD2.M5 helpers as on the M4560, here
                    // together with ports 0, 1 and 2.
                    case 100 : // PORT 1 : S-Bus Port 0  | Socket A2 : Modem
                    case 110 : // PORT 1 : S-Bus Port 1  | Socket A2 : Modem
                    case 120 : // PORT 1 : S-Bus Port 2  | Socket A2 : Modem
                    case 130 : // PORT 1 : S-Bus Port 3  | Socket A2 : Modem
                        returnCode &= SetModemOnPort1x0_PCD2M5(modem.iModemPort, modem, bluetoothConfig, pppConfig);
                        break;

                    case 101 : // PORT 1 : S-Bus Port 0  | Socket A2 : Bluetooth dongle
                    case 111 : // PORT 1 : S-Bus Port 1  | Socket A2 : Bluetooth dongle
                    case 121 : // PORT 1 : S-Bus Port 2  | Socket A2 : Bluetooth dongle
                    case 131 : // PORT 1 : S-Bus Port 3  | Socket A2 : Bluetooth dongle
                        returnCode &= SetModemOnPort1x1_PCD2M5(modem.iModemPort, modem, pppConfig);
                        break;

                    default :
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                            string.Format("Info : Invalid Modem port number '{0}'", modem.iModemPort.ToString()));
                        returnCode = false;
                        break;
                }	
            }

            if (pgu.bSerialUsed) {

                // The same-port check runs before any S-Bus write, so a clash leaves the modem
                // pass's objects in place and returns false.
                if (modem.bModemUsed && modem.iModemPort == pgu.iPort) {
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", pgu.iPort.ToString()));
                    return false;
                }

                switch (pgu.iPort) {
                    case 0 : // onboard RS232 port
                        // Unlike the M170 method, the RS485 choice is read straight from the
                        // SbusPgu/PguIsRS485 INI value, which must be exactly "1" to select rs485.
                        if (iniConfig.GetValue("SbusPgu", "PguIsRS485") == "1") {
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", "rs485");
                        } else {
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", "rs232");
                        }
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "rs232rs485", pgu.timing);
                        break;

                    case 1 : // SOCKET A1
                        // A Bluetooth configuration on port 1 puts the F160 module in socket A1.
                        // Otherwise the F110 module is used.
                        if (IsBluetoothUsedOnPort(bluetoothConfig, 1)) {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA1"),"pcd7.commsmodule.pcd7f160");
                        } else {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms","socketA1"),"pcd7.commsmodule.pcd7f110");
                        }
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA1", "serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "socketA1", pgu.timing);
                        break;

                    case 2 : // SOCKET A2
                        // With Bluetooth on port 2, socket A2 gets F160 and port id 2 in its
                        // Bluetooth and PPP sections. Without it, socket A2 gets F110 and port id
                        // 2 in its gateway section. Both paths then set the S-Bus port id and
                        // enable S-Bus.
                        if (IsBluetoothUsedOnPort(bluetoothConfig, 2)) {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f160");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "bt_config", "bt_configportid", "2");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "ppp", "pppportid", "2");
                        } else {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f110");
                            returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "gatewayserialsbus", "portgateway", "2");
                        }
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "port", "2");
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "socketA2", pgu.timing);
                        break;

                    // On this model SNET is port 3, while on the M4560 it is port 2.
                    case 3 : // SNET
                        returnCode &= DevTool.SetStringProperty("onboardcomms", "snet","serialsbus", "enabledserialsbus","1");
                        returnCode &= SetSerialTiming("onboardcomms", "snet", pgu.timing);
                        break;

                    case 100 : // PORT 1 : S-Bus Port 0  || SOCKET A2 : S-Bus Port 1 
                    case 110 : // PORT 1 : S-Bus Port 1  || SOCKET A2 : S-Bus Port 1
                    case 120 : // PORT 1 : S-Bus Port 2  || SOCKET A2 : S-Bus Port 1
                    case 130 : // PORT 1 : S-Bus Port 3  || SOCKET A2 : S-Bus Port 1
                        // Combined S-Bus codes go to the same helpers as on the M4560, with the
                        // same modem, Bluetooth, PPP and gateway arguments.
                        returnCode &= SetSBusOnPort1x0_PCD2M5(pgu.iPort, pgu, modem, bluetoothConfig, pppConfig, gatewayUsed, gatewayModePort);
                        break;

                    case 101 : // PORT 1 : S-Bus Port 0  | PORT 2 : S-Bus Port 1
                    case 111 : // PORT 1 : S-Bus Port 1  | PORT 2 : S-Bus Port 1
                    case 121 : // PORT 1 : S-Bus Port 2  | PORT 2 : S-Bus Port 1
                    case 131 : // PORT 1 : S-Bus Port 3  | PORT 2 : S-Bus Port 1
                        returnCode &= SetSBusOnPort1x1_PCD2M5(pgu.iPort, pgu, modem, bluetoothConfig, pppConfig, gatewayUsed, gatewayModePort);
                        break;

                    // Any S-Bus port other than 0 to 3 or the combined codes is traced and fails.
                    default :
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                            string.Format("Info : Invalid S-Bus port number '{0}'", pgu.iPort.ToString()));
                        returnCode = false;
                        break;
                }
            }

            // True only when every modem and S-Bus step succeeded and no invalid or clashing port
            // was met.
            return returnCode;
        }
    }
}
