/*
 * Converts serial S-Bus and modem settings into the XML device configuration for several PCD1 and
 * PCD2 models, with one public entry point per model family. Each entry point fetches the S-Bus
 * and modem parameters first and returns true at once when neither is used. The PCD1M2xx0 and
 * PCD1M2220 variants also read gateway, Bluetooth and PPP settings, and they hand the numbered
 * ports 100, 101, 110 and 111 to port helpers. Each step places a communication module object in a
 * slot or onboard comms node through objectManager, then writes string properties and timing into
 * that node, so the object is always placed before its properties are written. Results are folded
 * into one boolean with &=, so one failed step makes the method return false while later steps
 * still run; invalid port numbers are traced and also give false.
 */
using System;
using System.Diagnostics;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XmlTemplateManager;
using ElveRo.PG5.XMLTools;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;


namespace ElveRo.PG5.DeviceConfigurationConversion
{
    /// <summary>
    /// Class providing functions to convert PCD1, PCD2 and PCD7 ini
    /// configuration to the XML device configuration format.
    /// </summary>
    public static partial class IniToXmlTools
    {
        #region S-Bus PGU and modem AND PCD1M11xx

        /// <summary>
        /// Sets sbus and modem parameters in xml configuration file
        /// for PCD1M11xx PLCs.
        /// </summary>
        /// <returns>Return true if configuration is set, false otherwise</returns>
        public static bool SetSBUSPGUAndModem_PCD1M1xx()
        {
            // Starts true so that the &= chains below can only turn it false; one failed property
            // write or setter call is enough for a false result.
            bool bResult = true;

            // Both parameter sets are fetched up front because the port selector in the switch and
            // the socketA case both consult S-Bus and modem values together.
            SerialSBusParameters sbusParameters = GetSerialSBUSParameters();
            ModemParameters modemParameters = GetModemParameters();

            // Exit quickly if no sbus is set
            if (!sbusParameters.bSerialUsed && !modemParameters.bModemUsed)
                return true;

            // Set S-Bus port
            switch (sbusParameters.bSerialUsed ? sbusParameters.iPort : (modemParameters.iModemPort == 1 ? 1 : -1))
            {
                // S-Bus port 0 is configured whether or not a modem is used. The modem itself is
                // only set up in case 1, which S-Bus on port 1 or, with S-Bus off, a modem on
                // port 1 selects; a modem on any other port is never configured here.
                case 0:    // PGU port							
                    // Assigns rather than combines, which gives the same result as &= because
                    // bResult is still true when the switch is entered.
                    bResult = DevTool.SetStringProperty("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
                    bResult &= SetSerialTiming("onboardcomms", "rs232", sbusParameters.timing);
                    break;
                // Inside this case the modem flag picks the branch, not the S-Bus flag: with S-Bus
                // and modem both on port 1, the modem layout is used and only the modem timing is
                // written to socketA.
                case 1:    // socketA port					
                    if (modemParameters.bModemUsed)
                    {
                        if (modemParameters.iModemPort == 1)
                        {
                            // Modem
                            if ( modemParameters.sModemName.StartsWith("T8") )
                            {
                                // A name starting with T8 puts the modem interface object in
                                // socketA and a separate modem module in slot2 at base address 32.
                                // T81 names select pcd2t814 and every other T8 name selects
                                // pcd2t851, so a name starting with T85 takes the else branch.
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd2.commsmodule.modeminterface");

                                if (modemParameters.sModemName.StartsWith("T81"))
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot2"), "pcd2.commsmodule.pcd2t814");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot2", "general", "baseaddress", "32");
                                }
                                else
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot2"), "pcd2.commsmodule.pcd2t851");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot2", "general", "baseaddress", "32");
                                }
                            }
                            else
                            {
                                // Any modem name not starting with T8 is handled by a single
                                // socketA module, and no slot module is placed.
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f120");
                            }
                            // SetModem runs after the socketA object is placed because the modem
                            // properties are written into whichever module now sits in that node.
                            bResult &= SetModem("onboardcomms", "socketA", modemParameters);
                            // To keep compatibility between IniFile configuration and XML Configuration files, the time on the socketA
                            // port has to be set...
                            bResult &= SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
                        }
                        else
                        {
                            // Reached when S-Bus uses port 1 while a modem is enabled on another
                            // port; nothing is placed in socketA, and the method returns false.
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                            bResult = false;
                        }
                    }
                    else
                    {
                        // Without a modem, socketA gets the plain S-Bus module. S-Bus is then
                        // enabled on it and given the S-Bus timing.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
                        bResult &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "socketA", sbusParameters.timing);
                    }
                    break;
                default:
                    // Hit for an S-Bus port other than 0 or 1. It is also hit when S-Bus is off
                    // and the modem is on a port other than 1, which the selector maps to -1.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", sbusParameters.iPort.ToString()));
                    bResult = false;
                    break;
            }

            return bResult;
        }

        #endregion //S-Bus PGU and modem AND PCD1M11xx

        #region S-Bus PGU and modem AND PCD1M2xx0

        /// <summary>
        /// Sets sbus and modem parameters in xml configuration file
        /// for PCD1M2xx0 PLCs.
        /// </summary>
        /// <returns>Return true if configuration is set, false otherwise</returns>
        public static bool SetSBUSPGUAndModem_PCD1M2xx0()
        {
            // Same accumulation scheme as above: each step below is combined with &=.
            bool bResult = true;

            SerialSBusParameters sbusParameters = GetSerialSBUSParameters();
            ModemParameters modemParameters = GetModemParameters();

            // Exit quickly if no sbus is set
            if (!sbusParameters.bSerialUsed && !modemParameters.bModemUsed)
                return true;

            // Gateway use counts only when the GatewayUsed value equals "1". The flag and the
            // master port are passed only to the S-Bus helpers for the numbered ports.
            bool bGatewayUsed = (iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1");
            int iGatewayPort = GetGatewayMasterPort();

            // The Bluetooth and PPP settings decide which module variant the helpers and the
            // socketA case place, so they are read before either the modem section or the S-Bus
            // section runs.
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            PPPParameters pppParameters = GetPPPParameters();

            // Modem
            if (modemParameters.bModemUsed)
            {
                // The modem is configured before S-Bus, each in its own switch. Unlike the
                // PCD1M1xx path, a modem and S-Bus can both be set up here as long as they use
                // different ports.
                switch (modemParameters.iModemPort)
                {
                    case 1:    // socketA port					
                        // A T8 modem puts a modem module in slot0: pcd2t813 only for the exact
                        // name "T813/T814", and pcd2t850 for every other T8 name. The modem
                        // interface object then goes into socketA.
                        if (modemParameters.sModemName.StartsWith("T8"))
                        {
                            if (modemParameters.sModemName == "T813/T814")
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t813");
                            }
                            else
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t850");
                            }

                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd2.commsmodule.modeminterface");
                        }
                        else
                        {
                            // A modem name without the T8 prefix gets the pcd7f121s module
                            // directly in socketA.
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121s");
                        }
                        // The modem settings and modem timing go to socketA in both branches,
                        // after its object has been placed.
                        bResult &= SetModem("onboardcomms", "socketA", modemParameters);
                        bResult &= SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
                        break;
                    // Ports 100 and 110 share one PCD2M5 helper, and 101 and 111 share another.
                    // The port value itself is passed through, and only the 1x0 helper also
                    // receives the Bluetooth settings.
                    case 100:  // Serial port 0 (standard)
                    case 110:  // Serial port 1 (option)
                        bResult &= SetModemOnPort1x0_PCD2M5(modemParameters.iModemPort, modemParameters, bluetoothParameters, pppParameters);
                        break;
                    case 101:  // Serial port 0 (standard)
                    case 111:  // Serial port 1 (option)
                        bResult &= SetModemOnPort1x1_PCD2M5(modemParameters.iModemPort, modemParameters, pppParameters);
                        break;
                    // An unknown modem port makes the result false, but it does not stop the S-Bus
                    // section from running.
                    default:
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                        bResult = false;
                        break;
                }
            }

            // SBUS
            if (sbusParameters.bSerialUsed)
            {
                // S-Bus and a modem on the same port are rejected by returning false at once, even
                // though the modem section has already written its objects. Example: modem and
                // S-Bus both on 101 fail here, while a modem on 100 with S-Bus on 101 passes on to
                // the helper.
                if (modemParameters.bModemUsed && modemParameters.iModemPort == sbusParameters.iPort)
                {
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", sbusParameters.iPort.ToString()));
                    return false;
                }

                switch (sbusParameters.iPort)
                {
                    // On this model the PGU port maps to the snet node. No module is placed there;
                    // S-Bus is only enabled and timed.
                    case 0:    // PGU port							
                        bResult &= DevTool.SetStringProperty("onboardcomms", "snet", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "snet", sbusParameters.timing);
                        break;
                    case 1:    // socketA port
                        // Bluetooth on port 1 selects the pcd7f160 module for socketA, otherwise
                        // pcd7f110s. In both cases S-Bus is enabled and timed on socketA
                        // afterwards.
                        if (IsBluetoothUsedOnPort(bluetoothParameters, 1))
                        {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f160");
                        }
                        else
                        {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110s");
                        }

                        bResult &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "socketA", sbusParameters.timing);
                        break;
                    case 100:  // Serial port 0 (standard)
                    case 110:  // Serial port 1 (option)
                        // The S-Bus helpers receive the modem, Bluetooth, PPP and gateway settings
                        // read above together with the port itself.
                        bResult &= SetSBusOnPort1x0_PCD2M5(sbusParameters.iPort, sbusParameters, modemParameters, bluetoothParameters,
                                                                pppParameters, bGatewayUsed, iGatewayPort);
                        break;
                    case 101:  // Serial port 0 (standard)
                    case 111:  // Serial port 1 (option)
                        bResult &= SetSBusOnPort1x1_PCD2M5(sbusParameters.iPort, sbusParameters, modemParameters, bluetoothParameters,
                                                                pppParameters, bGatewayUsed, iGatewayPort);
                        break;
                    default:
                        // Any S-Bus port outside 0, 1, 100, 101, 110 and 111 ends here.
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", sbusParameters.iPort.ToString()));
                        bResult = false;
                        break;
                }
            }

            // Combines both sections: a failed modem step keeps the result false even when every
            // S-Bus step succeeds.
            return bResult;
        }

        #endregion //S-Bus PGU and modem AND PCD1M2xx0

        #region S-Bus PGU and modem AND PCD1M2220

        /// <summary>
        /// Sets sbus and modem parameters in xml configuration file
        /// for PCD1M2220 PLCs.
        /// </summary>
        /// <returns>Return true if configuration is set, false otherwise</returns>
        public static bool SetSBUSPGUAndModem_PCD1M2220()
        {
            bool bResult = true;

            SerialSBusParameters sbusParameters = GetSerialSBUSParameters();
            ModemParameters modemParameters = GetModemParameters();

            // Exit quickly if no sbus is set
            if (!sbusParameters.bSerialUsed && !modemParameters.bModemUsed)
                return true;

            // Gateway, Bluetooth and PPP values are read as in the PCD1M2xx0 method and used the
            // same way.
            bool bGatewayUsed = (iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1");
            int iGatewayPort = GetGatewayMasterPort();

            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            PPPParameters pppParameters = GetPPPParameters();

            // Modem
            if (modemParameters.bModemUsed)
            {
                // This model has no socketA modem case; only the numbered ports are accepted. A
                // modem on them uses the PCD1M2220 helpers, while S-Bus on the same ports below
                // still uses the PCD2M5 helpers.
                switch (modemParameters.iModemPort)
                {
                    case 100:  // Serial port 0 (standard)
                    case 110:  // Serial port 1 (option)
                        bResult &= SetModemOnPort1x0_PCD1M2220(modemParameters.iModemPort, modemParameters, bluetoothParameters, pppParameters);                        
                        break;
                    case 101:  // Serial port 0 (standard)
                    case 111:  // Serial port 1 (option)
                        bResult &= SetModemOnPort1x1_PCD1M2220(modemParameters.iModemPort, modemParameters, pppParameters);
                        break;
                    default:
                        // A modem on port 0 or 1 is not supported here, so it falls into this
                        // case.
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                        bResult = false;
                        break;
                }
            }

            // SBUS
            if (sbusParameters.bSerialUsed)
            {
                // The same-port check happens before any S-Bus object is written, but after the
                // modem section has already run.
                if (modemParameters.bModemUsed && modemParameters.iModemPort == sbusParameters.iPort)
                {
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", sbusParameters.iPort.ToString()));
                    return false;
                }

                switch (sbusParameters.iPort)
                {
                    // Ports 0 and 1 map to the onboard nodes rs485port0 and rs485port1. No module
                    // is placed for them; only S-Bus enabling and timing are written.
                    case 0:    // PGU port							
                        bResult &= DevTool.SetStringProperty("onboardcomms", "rs485port0", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "rs485port0", sbusParameters.timing);
                        break;
                    case 1:    // socketA port
                        bResult &= DevTool.SetStringProperty("onboardcomms", "rs485port1", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "rs485port1", sbusParameters.timing);
                        break;
                    case 100:  // Serial port 0 (standard)
                    case 110:  // Serial port 1 (option)
                        bResult &= SetSBusOnPort1x0_PCD2M5(sbusParameters.iPort, sbusParameters, modemParameters, bluetoothParameters,
                                                                pppParameters, bGatewayUsed, iGatewayPort);
                        break;
                    case 101:  // Serial port 0 (standard)
                    case 111:  // Serial port 1 (option)
                        bResult &= SetSBusOnPort1x1_PCD2M5(sbusParameters.iPort, sbusParameters, modemParameters, bluetoothParameters,
                                                                pppParameters, bGatewayUsed, iGatewayPort);
                        break;
                    default:
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", sbusParameters.iPort.ToString()));
                        bResult = false;
                        break;
                }
            }

            return bResult;
        }

        #region SetModemOnPort10x_PCD1M2220

        /// <summary>
        /// Configures a modem on numbered port 100 or 110 for the PCD1M2220 path. The modem takes
        /// the first channel of the slot module, and the port one higher becomes the second
        /// channel. The module variant is chosen by what uses that paired port: Bluetooth first,
        /// then PPP, otherwise the plain variant. Returns false if any property write, SetModem or
        /// SetSerialTiming reports failure.
        /// </summary>
        private static bool SetModemOnPort1x0_PCD1M2220(int iModemPort, ModemParameters modemParameters, 
                                                        BluetoothParameters bluetoothParameters, PPPParameters pppParameters)
        {
            bool bResult = true;
            // The slot name here and the label number below are both derived from the same modem
            // port.
            string slotName = GetSlotNameFromPort(iModemPort);

            string sSBUSPort = iModemPort.ToString();
            // Example: port 110 gives "110" for the first channel and "111" for the paired second
            // channel; port 100 gives "100" and "101".
            string sSBUS2Port = (iModemPort + 1).ToString();

            // Put the module to use because needed to set device properties.

            // Modem.
            if (modemParameters.sModemName.StartsWith("T8") && DevTool.GetDeviceName().StartsWith("pcd2m5"))
            {
                // A T8 modem gets an extra modem module in slot4 only when the device name starts
                // with pcd2m5: pcd2t813 for the exact name "T813/T814", and pcd2t850 for any other
                // T8 name.
                if (modemParameters.sModemName == "T813/T814")
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
                }
                else
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
                }
            }

            // Bluetooth on the paired port takes priority over PPP. It places the f160 variant,
            // points both the Bluetooth port id and the PPP port id at the paired port, and sets
            // PPP port selection to "1".
            if (IsBluetoothUsedOnPort(bluetoothParameters, iModemPort + 1))
            {
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f160");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "bt_config", "bt_configportid", sSBUS2Port);
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "1");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", sSBUS2Port);
            }
            else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == (iModemPort + 1))
            {
                // PPP on the paired port places the f121 variant with PPP port selection "1". It
                // also assigns the second modem group to the paired port.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f121");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "1");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", sSBUS2Port);
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "modem2", "portmodem2", sSBUS2Port);
            }
            else
            {
                // With neither Bluetooth nor PPP on the paired port, the f110 variant is placed,
                // and no Bluetooth, PPP or second modem property is written.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f110");
            }

            // These writes run for every variant, after its object is in the slot. The modem port
            // feeds the first S-Bus, modem and gateway groups, and the paired port feeds the
            // second S-Bus and gateway groups.
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus", "port", sSBUSPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "modem", "portmodem", sSBUSPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus", "portgateway", sSBUSPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus2", "port2", sSBUS2Port);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus2", "portgateway2", sSBUS2Port);

            UpdateLabelText("onboardslots", slotName, GetSlotNumberFromPort(iModemPort));

            // The modem settings and timing go to the first channel, matching the portmodem value
            // written above.
            bResult &= SetModem("onboardslots", slotName, modemParameters);
            bResult &= SetSerialTiming("onboardslots", slotName, modemParameters.timing);

            return bResult;
        }

        #endregion //SetModemOnPort10x_PCD1M2220

        #region SetModemOnPort11x_PCD1M2220

        /// <summary>
        /// Configures a modem on numbered port 101 or 111 for the PCD1M2220 path. Here the modem is
        /// the second channel, and the port one lower is the first. The module variant depends on
        /// what uses that lower port: PPP first, then BACnet MSTP, otherwise a plain variant.
        /// </summary>
        private static bool SetModemOnPort1x1_PCD1M2220(int iModemPort, ModemParameters modemParameters, PPPParameters pppParameters)
        {
            // Read here because the BACnet MSTP check is needed only on this path, for the port
            // below the modem.
            BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

            bool bResult = true;
            string slotName = GetSlotNameFromPort(iModemPort);

            // Example: port 111 gives "110" for the first channel and "111" for the modem channel.
            string sSBUSPort = (iModemPort - 1).ToString();
            string sModemPort = iModemPort.ToString();

            // Put the module to use because needed to set device properties.

            // Modem.
            if (modemParameters.sModemName.StartsWith("T8") && DevTool.GetDeviceName().StartsWith("pcd2m5"))
            {
                // Same pcd2m5-only slot4 modem module choice as in the 1x0 variant.
                if (modemParameters.sModemName == "T813/T814")
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
                }
                else
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
                }
            }

            // PPP on the lower port places the f2210f121 variant with PPP port selection "0". It
            // writes the lower port into both the PPP id and the first modem group.
            if (pppParameters.bPPPUsed && pppParameters.iPPPPort == (iModemPort - 1))
            {
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f121");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "0");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", sSBUSPort);
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "modem", "portmodem", sSBUSPort);
            }
            else if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iModemPort - 1))
            {
                // BACnet MSTP on the lower port is checked only when PPP is not there. It places
                // the f2150f121 variant and sets the MSTP port to the lower port.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2150f121");
                bResult &= DevTool.SetStringProperty("onboardslots", slotName, "mstp", "mstpport", sSBUSPort);
            }
            else
            {
                // Otherwise the f2100f121 variant is placed. In every branch the module is in the
                // slot before the shared writes below.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2100f121");
            }

            // The lower port fills the first S-Bus and gateway groups. The modem port fills the
            // second S-Bus, second modem and second gateway groups.
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus", "port", sSBUSPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus", "portgateway", sSBUSPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus2", "port2", sModemPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "modem2", "portmodem2", sModemPort);
            bResult &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus2", "portgateway2", sModemPort);

            UpdateLabelText("onboardslots", slotName, GetSlotNumberFromPort(iModemPort));

            // The modem port went into the modem2 and serialsbus2 groups, so the 2-suffixed
            // setters carry the modem settings and timing instead of SetModem and SetSerialTiming.
            bResult &= SetModem22("onboardslots", slotName, modemParameters);
            bResult &= SetSerialTiming2("onboardslots", slotName, modemParameters.timing);

            return bResult;
        }

        #endregion //SetModemOnPort11x_PCD1M2220

        #endregion //S-Bus PGU and modem AND PCD1M2220

        #region S-Bus PGU and modem AND PCD2M110

        /// <summary>
        /// Sets sbus and modem parameters in xml configuration file
        /// for PCD2M110 PLCs.
        /// </summary>
        /// <returns>Return true if configuration is set, false otherwise</returns>
        public static bool SetSBUSPGUAndModem_PCD2M110()
        {
            bool bResult = true;

            SerialSBusParameters sbusParameters = GetSerialSBUSParameters();
            ModemParameters modemParameters = GetModemParameters();

            // Exit quickly if no sbus is set
            if (!sbusParameters.bSerialUsed && !modemParameters.bModemUsed)
                return true;

            // Set S-Bus port
            switch (sbusParameters.bSerialUsed ? sbusParameters.iPort : (modemParameters.iModemPort == 1 ? 1 : -1))
            {
                // Uses the same selector as the PCD1M1xx method: the S-Bus port if S-Bus is on,
                // otherwise 1 for a modem on port 1 and -1 for any other modem port. On this model
                // the PGU port is the combined rs232rs485 node.
                case 0:    // PGU port							
                    bResult &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "serialsbus", "enabledserialsbus", "1");
                    // The port type follows bPGUIsRS485: true writes "rs485", false writes
                    // "rs232".
                    bResult &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", (sbusParameters.bPGUIsRS485) ? "rs485" : "rs232");
                    bResult &= SetSerialTiming("onboardcomms", "rs232rs485", sbusParameters.timing);
                    break;

                // A modem is only configured when this case is reached; with S-Bus on port 0, the
                // modem settings are not used at all.
                case 1:    // socketA port
                    if (modemParameters.bModemUsed)
                    {
                        if (modemParameters.iModemPort == 1)
                        {
                            // Modem
                            if (modemParameters.sModemName.StartsWith("T8"))
                            {
                                // Same socketA layout as PCD1M1xx, except that the T8 modem module
                                // goes into slot4 at base address 64 instead of slot2 at 32.
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd2.commsmodule.modeminterface");
                                if (modemParameters.sModemName.StartsWith("T81"))
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t814");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot4", "general", "baseaddress", "64");
                                }
                                else
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t851");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot4", "general", "baseaddress", "64");
                                }
                            }
                            else
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f120");
                            }
                            // The modem settings are written after the socketA object is placed,
                            // followed by the modem timing.
                            bResult &= SetModem("onboardcomms", "socketA", modemParameters);
                            // To keep compatibility between IniFile configuration and XML Configuration files, the time on the socketA
                            // port has to be set...
                            bResult &= SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
                        }
                        else
                        {
                            // S-Bus on port 1 with a modem enabled elsewhere leaves socketA
                            // untouched and gives false.
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                            bResult = false;
                        }
                    }
                    else
                    {
                        // Without a modem, socketA carries plain S-Bus with the S-Bus timing.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
                        bResult &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "socketA", sbusParameters.timing);
                    }
                    break;
                default:
                    // Reached for S-Bus ports other than 0 and 1, or with S-Bus off and a modem
                    // not on port 1.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", sbusParameters.iPort.ToString()));
                    bResult = false;
                    break;
            }

            return bResult;
        }

        #endregion //S-Bus PGU and modem AND PCD2M110

        #region S-Bus PGU and modem AND PCD2M1x0

        /// <summary>
        /// Sets sbus and modem parameters in xml configuration file
        /// for PCD2M1x0 PLCs.
        /// </summary>
        /// <returns>Return true if configuration is set, false otherwise</returns>
        public static bool SetSBUSPGUAndModem_PCD2M1x0()
        {
            bool bResult = true;

            SerialSBusParameters sbusParameters = GetSerialSBUSParameters();
            ModemParameters modemParameters = GetModemParameters();

            // Exit quickly if no sbus is set
            if (!sbusParameters.bSerialUsed && !modemParameters.bModemUsed)
                return true;

            // Set S-Bus port
            switch (sbusParameters.bSerialUsed ? sbusParameters.iPort : ((modemParameters.iModemPort == 1 || modemParameters.iModemPort == 2) ? modemParameters.iModemPort : -1))
            {
                // The selector extends the others to modems on port 2: with S-Bus off, a modem on
                // port 1 or 2 selects that port, and any other modem port gives -1. Case 3 is
                // reachable only with S-Bus on port 3.
                case 0:    // PGU port							
                    bResult &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "serialsbus", "enabledserialsbus", "1");
                    bResult &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", (sbusParameters.bPGUIsRS485) ? "rs485" : "rs232");
                    bResult &= SetSerialTiming("onboardcomms", "rs232rs485", sbusParameters.timing);
                    break;

                // Same socketA handling as the PCD2M110 method, with the T8 modem module in slot4
                // at base address 64.
                case 1:    // socketA port
                    if (modemParameters.bModemUsed)
                    {
                        if (modemParameters.iModemPort == 1)
                        {
                            // Modem
                            if (modemParameters.sModemName.StartsWith("T8"))
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd2.commsmodule.modeminterface");
                                if (modemParameters.sModemName.StartsWith("T81"))
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t814");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot4", "general", "baseaddress", "64");
                                }
                                else
                                {
                                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t851");
                                    bResult &= DevTool.SetStringProperty("onboardslots", "slot4", "general", "baseaddress", "64");
                                }
                            }
                            else
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f120");
                            }

                            bResult &= SetModem("onboardcomms", "socketA", modemParameters);
                            bResult &= SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
                        }
                        else
                        {
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                            bResult = false;
                        }
                    }
                    else
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
                        bResult &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "socketA", sbusParameters.timing);
                    }
                    break;

                // socketB case: with a modem on port 2, socketB1 gets the pcd2f522 module and is
                // switched to full RS-232 before the modem settings and timing are written.
                case 2:    // socketB port
                    if (modemParameters.bModemUsed)
                    {
                        if (modemParameters.iModemPort == 2)
                        {
                            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f522");
                            // T81 and T85 names add the matching modem module in slot0 at base
                            // address 0. Any other name adds no slot module but still configures
                            // the modem on socketB1.
                            if (modemParameters.sModemName.StartsWith("T81"))
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t814");
                                bResult &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress", "0");
                            }
                            else if (modemParameters.sModemName.StartsWith("T85"))
                            {
                                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd2.commsmodule.pcd2t851");
                                bResult &= DevTool.SetStringProperty("onboardslots", "slot0", "general", "baseaddress", "0");
                            }                            
                            bResult &= DevTool.SetStringProperty("onboardcomms", "socketB1", "hwconfiguration", "fullrs232", "1");
                            bResult &= SetModem("onboardcomms", "socketB1", modemParameters);
                            bResult &= SetSerialTiming("onboardcomms", "socketB1", modemParameters.timing);
                        }
                        else
                        {
                            Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
                            // Returns false directly where the socketA case only sets bResult. The
                            // outcome is the same, since nothing runs after the switch.
                            return false;
                        }
                    }
                    else
                    {
                        // Without a modem, socketB1 gets the pcd2f520 module, and S-Bus uses its
                        // first channel with the S-Bus timing.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
                        bResult &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus", "enabledserialsbus", "1");
                        bResult &= SetSerialTiming("onboardcomms", "socketB1", sbusParameters.timing);
                    }
                    break;

                case 3:    // socketB2 port
                    // Port 3 uses the same pcd2f520 module on socketB1 but enables its second
                    // S-Bus channel, so the serialsbus2 group and SetSerialTiming2 are used.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
                    bResult &= DevTool.SetStringProperty("onboardcomms", "socketB1", "serialsbus2", "enabledserialsbus2", "1");
                    bResult &= SetSerialTiming2("onboardcomms", "socketB1", sbusParameters.timing);
                    break;

                default:
                    // Any S-Bus port outside 0 to 3 lands here, as does a modem on a port other
                    // than 1 or 2 when S-Bus is off.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", sbusParameters.iPort.ToString()));
                    bResult = false;
                    break;
            }

            return bResult;
        }

        #endregion //S-Bus PGU and modem AND PCD2M1x0       
    }
}
