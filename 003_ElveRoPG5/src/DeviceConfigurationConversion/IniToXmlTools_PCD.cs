/*
 * Converts the serial S-Bus (PGU) and modem settings read from the INI configuration into property
 * writes on the device XML, with one public entry point per controller family. Each entry point
 * reads the serial and modem parameter sets and returns true at once when neither is used.
 * Otherwise the PCD3 entry points write the modem first and then the S-Bus port, and PCS1Cxxx
 * handles both in one switch. Low port numbers map to onboard comms nodes or slot0, while the pair
 * numbers 100 to 131 go to the two private helpers, which choose a slot comms module from the
 * Bluetooth, PPP, gateway and BACnetMSTP settings. Most writes AND their bool into bRetOK, so one
 * failure makes the result false but later writes still run.
 */
using System.Diagnostics;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XmlTemplateManager;
using ElveRo.PG5.XMLTools;


namespace ElveRo.PG5.DeviceConfigurationConversion
{
  public static partial class IniToXmlTools
  {
    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD3x210 and PCD3x110
    /// </summary>
    private static bool SetSBUSPGUOnPort1x0_PCD3 (int iSBusPort, IniToXmlTools.SerialSBusParameters serialSBusParamters, IniToXmlTools.ModemParameters modemParameters, bool bSBusGatewayUsed, int iGatewayPort)
    {
      // These parameters are read on each call. They decide which comms module goes into the slot
      // when the companion port (iSBusPort + 1) carries one of those functions.
      IniToXmlTools.BluetoothParameters bluetoothParameters = IniToXmlTools.GetBluetoothParameters (pcdConfig);
      IniToXmlTools.PPPParameters       pppParameters       = IniToXmlTools.GetPPPParameters();
      IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters = IniToXmlTools.GetBACnetMSTPParameters(pcdConfig);

      // Every property write below targets this one slot node, derived from the S-Bus port.
      string strSlotXmlNodeName = IniToXmlTools.GetSlotNameFromPort (iSBusPort);
      string strSBusPortID      = iSBusPort.ToString();
      // This is the companion port ID of the pair: for iSBusPort 110 it is "111", and for 130 it
      // is "131". The second-channel properties (port2, portgateway2, pppportid and others) get
      // this ID.
      string strAdditionalPortID = (iSBusPort + 1).ToString();

      // bRetOK starts true and is ANDed with each write's result. With &= both operands are
      // evaluated, so a failed write does not stop the writes after it.
      bool bRetOK = true;

      // Module selection and port naming run only when no modem sits on the companion port. With a
      // modem there (for example S-Bus 120, modem 121), this block is skipped and only the enable
      // flag and timing below are written.
      if (!modemParameters.bModemUsed || modemParameters.iModemPort != iSBusPort + 1)
      {
        // The branches are tried in order and the first match wins: Bluetooth, then PPP, then
        // S-Bus gateway, then BACnetMSTP, else the plain module. A companion port that matches two
        // of these gets the module of the earlier branch.
        if (IniToXmlTools.IsBluetoothUsedOnPort (bluetoothParameters, iSBusPort + 1))
        {
          // With Bluetooth on the companion port, the module carries bt_config, ppp and the second
          // S-Bus and gateway channels, all pointed at the companion port ID.
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject ("onboardslots",  strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210f160");
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "bt_config", "bt_configportid",        strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "ppp",       "pppportid",               strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus2",     "port2",                   strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus2", "portgateway2",         strAdditionalPortID);
        }
        else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort + 1)
        {
          // With PPP on the companion port, the chosen module also exposes a second modem channel,
          // so portmodem2 is named along with ppp and the second S-Bus and gateway channels.
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210f121");
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "ppp",        "pppportid",             strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus2",    "port2",                   strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "modem2",         "portmodem2",              strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus2", "portgateway2",        strAdditionalPortID);
        }
        else if (bSBusGatewayUsed && iGatewayPort == iSBusPort + 1)
        {
          // When the gateway master port equals the companion port, only the second S-Bus and
          // gateway channels are named.
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210f110");
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus2",    "port2",                   strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus2", "portgateway2",        strAdditionalPortID);
        }
        else if (IniToXmlTools.IsBACnetMSTPUsedOnPort (bacnetMSTPParameters, iSBusPort +1))
        {
          // With BACnetMSTP on the companion port, mstpport takes this port's own ID while
          // mstpport2 and the second channels take the companion ID, for example "100" and "101".
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f215f110");
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "mstp",           "mstpport",                strSBusPortID);
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "mstp2",           "mstpport2",               strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "serialsbus2",     "port2",                   strAdditionalPortID);
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "gatewayserialsbus2", "portgateway2",        strAdditionalPortID);
        }
        else
        {
          // When none of the functions apply to the companion port, only the base module is placed
          // and no second-channel IDs are written.
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210");
        }

        // These writes come after the module is placed, so they apply to whichever module the
        // chain chose. The first S-Bus and gateway channels are always named after the S-Bus port
        // itself.
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus",     "port",                 strSBusPortID);
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus", "portgateway",      strSBusPortID);
        // The slot label is refreshed from the slot number computed for the same port. This only
        // happens inside this block, where a module was placed.
        UpdateLabelText ("onboardslots", strSlotXmlNodeName, GetSlotNumberFromPort (iSBusPort));
      }

      // S-Bus is enabled and its timing written on every call, including when a modem on the
      // companion port skipped the block above.
      bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus", "enabledserialsbus", "1");
      bRetOK &= SetSerialTiming ("onboardslots", strSlotXmlNodeName, serialSBusParamters.timing);

      // This is true only if every ANDed write succeeded; SetObjectInSlotNode and UpdateLabelText
      // do not feed into it.
      return bRetOK;
    }
    
    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD3x221 and PCD3x121
    /// </summary>
    private static bool SetSBUSPGUOnPort1x1_PCD3 (int iSBusPort, IniToXmlTools.SerialSBusParameters serialSBusParamters, IniToXmlTools.ModemParameters modemParameters, bool bSBusGatewayUsed, int iGatewayPort)
    {
      // These are the same reads as in the 1x0 helper. Here the S-Bus port is the odd member of
      // the pair, and the even one is iSBusPort - 1.
      IniToXmlTools.BluetoothParameters bluetoothParameters = IniToXmlTools.GetBluetoothParameters (pcdConfig);
      IniToXmlTools.PPPParameters       pppParameters       = IniToXmlTools.GetPPPParameters();
      IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters = IniToXmlTools.GetBACnetMSTPParameters(pcdConfig);

      string strSlotXmlNodeName = IniToXmlTools.GetSlotNameFromPort (iSBusPort);
      // This is the ID of the lower port of the pair: for iSBusPort 121 it is "120". The modem,
      // PPP and first S-Bus channels are named with it, while the second channels use the S-Bus
      // port's own ID.
      string strModemPortID     = (iSBusPort - 1).ToString();
      string strSBusPortID      = iSBusPort.ToString();

      bool bRetOK = true;

      // The block is skipped when a modem is configured on the lower port of the pair (for example
      // modem 110, S-Bus 111). In that case only the second channel's enable flag and timing are
      // written below.
      if (!modemParameters.bModemUsed || modemParameters.iModemPort != iSBusPort - 1)
      {
        // Bluetooth is tested on the S-Bus port itself, while PPP, gateway and BACnetMSTP are
        // tested on iSBusPort - 1. Branch order decides ties: Bluetooth, PPP, gateway, BACnetMSTP,
        // else the modem module.
        if (IniToXmlTools.IsBluetoothUsedOnPort (bluetoothParameters, iSBusPort))
        {
          // Within the Bluetooth case, PPP on the lower port selects a module that carries PPP and
          // modem on that lower port, with ppp_port_selection fixed to "0".
          if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort - 1)
          {
            // This module is placed first, so that the PPP and modem properties written next land
            // on it.
            objectManager.SetObjectInSlotNode
              (DevTool.GetSlotObject("onboardslots",strSlotXmlNodeName), "pcd3.commsmodule.pcd3f221f160");

            bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "ppp",           "pppportid",                 strModemPortID);
            bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "ppp",           "ppp_port_selection",        "0"); // Always Internal
            bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "modem",         "portmodem",                 strModemPortID);
          }
          else
          {
            // With Bluetooth but no PPP on the lower port, the 1x0 Bluetooth module is reused and
            // pppportid points at the S-Bus port rather than the lower one.
            objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210f160");
            bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "ppp",           "pppportid",                 strSBusPortID);
          }

          // Both Bluetooth sub-branches name bt_config after the S-Bus port.
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "bt_config",   "bt_configportid",           strSBusPortID);
        }
        else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort - 1)
        {
          // With PPP on the lower port and no Bluetooth, the PPP and modem channels both take the
          // lower port ID.
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f221f110"); 
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "ppp",           "ppp_port_selection",        "0"); // Always Internal
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "ppp",           "pppportid",                 strModemPortID);
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "modem",         "portmodem",                 strModemPortID);
        }
        else if (bSBusGatewayUsed && iGatewayPort == iSBusPort - 1)
        {
          // When the gateway master is on the lower port, only the module is chosen here; all
          // channel IDs are written after the chain.
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f210f110");
        }
        else if (IniToXmlTools.IsBACnetMSTPUsedOnPort (bacnetMSTPParameters, iSBusPort -1))
        {
          // With BACnetMSTP on the lower port, mstpport takes the lower port ID and mstpport2 the
          // S-Bus port's ID, for example "130" and "131".
          objectManager.SetObjectInSlotNode
            (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f215f110");
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "mstp",         "mstpport",               strModemPortID);
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "mstp2",        "mstpport2",              strSBusPortID);
        }

        else
        {
        	// Modem on SBUS/PGU
          objectManager.SetObjectInSlotNode (DevTool.GetSlotObject("onboardslots", strSlotXmlNodeName), "pcd3.commsmodule.pcd3f221f110");
          // The fallback names the modem channel after the lower port, the same as the PPP branch
          // does.
          bRetOK &= DevTool.SetStringProperty("onboardslots", strSlotXmlNodeName, "modem",         "portmodem", strModemPortID);
        }

        // Setting name of SBUS to first SBUSPB port : SBUS, PGU
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus",       "port",            strModemPortID);
        // For S-Bus 121, port and portgateway both become "120", even though the caller passed the
        // odd port.
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus", "portgateway",     strModemPortID);

        // Setting name of SBUS to first SBUSPB port : Sbus2 gateway
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus2",     "port2",           strSBusPortID);
        // The second S-Bus and gateway channels carry the S-Bus port itself, for example "121".
        bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "gatewayserialsbus2","portgateway2",    strSBusPortID);
        // As in the 1x0 helper, the label is refreshed only when the module block ran.
        UpdateLabelText ("onboardslots", strSlotXmlNodeName, GetSlotNumberFromPort (iSBusPort));
      }

      // Setting serialsbus2 if SBUS1 has been choosen
      bRetOK &= DevTool.SetStringProperty ("onboardslots", strSlotXmlNodeName, "serialsbus2",     "enabledserialsbus2",      "1");
      // Timing goes to the second channel through SetSerialTiming2, matching the
      // enabledserialsbus2 flag set above. The 1x0 helper writes the first channel instead.
      bRetOK &= SetSerialTiming2 ("onboardslots", strSlotXmlNodeName, serialSBusParamters.timing);

      // This is false if any ANDed write failed; the module placement and the label refresh are
      // not counted.
      return bRetOK;
    }

    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD3x340
    /// </summary>
    public static bool SetSBUSPGUAndModem_PCD3M3xx0()
    {
      // Everything below depends on the bUsed flags and port numbers in these two parameter sets.
      IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
      IniToXmlTools.ModemParameters      modemParameters     = IniToXmlTools.GetModemParameters();

      // Nothing is written when neither S-Bus nor modem is used, and that counts as success.
      if (!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
        return true;

      // Only the exact string "1" turns the gateway on; any other value leaves it off. The flag
      // and the master port are passed only to the pair helpers.
      bool bSBusGatewayUsed = (iniConfig.GetValue ("SbusGateway", "GatewayUsed") == "1") ? true : false;
      int iGatewayPort      = GetGatewayMasterPort();

      bool bRetOK = true;

      //
      // Updating Modem
      //
      if (modemParameters.bModemUsed)
      {
        // On this family, modem port 1 is slot0, 100 to 130 in steps of 10 are the even ports of a
        // pair, and 101 to 131 are the odd ones. Any other value, including 0, ends in the default
        // branch.
        switch (modemParameters.iModemPort)
        {
        // A comms module is placed in slot0 before the modem and timing properties are written to
        // that slot.
        case 1: // Internal Embedded Modem
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f121");
          bRetOK &= SetModem ("onboardslots", "slot0", modemParameters);
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", modemParameters.timing);
          break;

        // Even pair ports go to SetModemOnPort1x0_PCD3 with the raw port number; odd ones go to
        // the 1x1 variant below.
        case 100: // Modem Port 1 : PCD3x210 
        case 110: // Modem Port 1 : PCD3x110 
        case 120: // Modem Port 1 : PCD3x210 
        case 130: // Modem Port 1 : PCD3x110 
          bRetOK &= SetModemOnPort1x0_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        case 101: // Modem Port 1 : PCD3x221 
        case 111: // Modem Port 1 : PCD3x121 
        case 121: // Modem Port 1 : PCD3x221 
        case 131: // Modem Port 1 : PCD3x121 
          bRetOK &= SetModemOnPort1x1_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        // An unknown port sets bRetOK to false outright but does not return, so the S-Bus section
        // still runs.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      //
      // Updating S-BUS
      //
      if (serialSBusParamters.bSerialUsed)
      {
        // S-Bus and modem on the same port number is refused. The modem has already been written
        // above by this point, and returning here does not undo those writes.
        if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSBusParamters.iPort)
        {
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSBusParamters.iPort.ToString()));

          return false;
        }

        // On this family, S-Bus accepts 1 for slot0, 2 for the onboard RS485 node, and the pair
        // numbers; port 0 falls to the default branch.
        switch (serialSBusParamters.iPort)
        {
        // Port 1 chooses the slot0 module according to whether Bluetooth is configured on port 1.
        // Both choices then get the same enable flag and timing.
        case 1: // Internal Embedded Modem or Bluetooth
          if (IsBluetoothUsedOnPort (GetBluetoothParameters (pcdConfig), 1))
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f160");
          }
          else
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
          }
          
          bRetOK &= DevTool.SetStringProperty ("onboardslots", "slot0", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", serialSBusParamters.timing);
          break;

        // The onboard RS485 node needs no module placement; only the enable flag and timing are
        // written.
        case 2:// SBUSPGU RS485 : PCD3x340 :  RS485
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs485", serialSBusParamters.timing);
          break;

        case 100: // SBUSPGU Port 1 : PCD3x210 
        case 110: // SBUSPGU Port 1 : PCD3x110 
        case 120: // SBUSPGU Port 1 : PCD3x210 
        case 130: // SBUSPGU Port 1 : PCD3x110 
          // The result of the port helper is combined with bRetOK so that earlier failures are kept.
          bRetOK &= SetSBUSPGUOnPort1x0_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        // For odd pair ports, the helper puts the first channel on the lower port and enables the
        // second channel.
        case 101: // SBUSPGU Port 1 : PCD3x221 
        case 111: // SBUSPGU Port 1 : PCD3x121 
        case 121: // SBUSPGU Port 1 : PCD3x221 
        case 131: // SBUSPGU Port 1 : PCD3x121 
          bRetOK &= SetSBUSPGUOnPort1x1_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        // An unknown S-Bus port overrides bRetOK with false. Besides failed writes, this and the
        // collision check above are the ways this section reports failure.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParamters.iPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      // This is false when any write failed or either switch hit its default branch.
      return bRetOK;
    }

    /// <summary>
    /// Setting SBUSPGU and Modem setting for StarterKit
    /// </summary>
    public static bool SetSBUSPGUAndModem_PCD3M5340()
    {
      // The flow is the same as SetSBUSPGUAndModem_PCD3M3xx0, but this family also accepts port 0
      // for the modem and ports 0 to 3 for S-Bus on onboard comms nodes.
      IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
      IniToXmlTools.ModemParameters      modemParameters     = IniToXmlTools.GetModemParameters();

      if (!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
        return true;

      // The gateway flag and master port are read here even when an onboard port is chosen; only
      // the pair helpers use them.
      bool bSBusGatewayUsed = (iniConfig.GetValue ("SbusGateway", "GatewayUsed") == "1") ? true : false;
      int iGatewayPort      = GetGatewayMasterPort();

      bool bRetOK = true;

      //
      // Updating Modem
      //
      if (modemParameters.bModemUsed)
      {
        switch (modemParameters.iModemPort)
        {
        // A modem on port 0 needs no module placement; its settings go straight onto the onboard
        // rs232 node.
        case 0: // RS232 (upper slider position)
          bRetOK &= SetModem ("onboardcomms", "rs232", modemParameters);
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", modemParameters.timing);
          break;
          
        // On port 1, the slot0 module must be placed before SetModem writes to slot0.
        case 1: // Internal (lower slider position)
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f121");
          bRetOK &= SetModem ("onboardslots", "slot0", modemParameters);
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", modemParameters.timing);
          break;

        case 100: // Modem Port 1 : PCD3x210 
        case 110: // Modem Port 1 : PCD3x110 
        case 120: // Modem Port 1 : PCD3x210 
        case 130: // Modem Port 1 : PCD3x110 
          bRetOK &= SetModemOnPort1x0_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        case 101: // Modem Port 1 : PCD3x221 
        case 111: // Modem Port 1 : PCD3x121 
        case 121: // Modem Port 1 : PCD3x221 
        case 131: // Modem Port 1 : PCD3x121 
          bRetOK &= SetModemOnPort1x1_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      //
      // Updating S-BUS
      //
      if (serialSBusParamters.bSerialUsed)
      {
        // This uses the same collision rule. For example, S-Bus and modem both on port 0 returns
        // false after the modem has already been written to rs232.
        if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSBusParamters.iPort)
        {
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSBusParamters.iPort.ToString()));

          return false;
        }

        switch (serialSBusParamters.iPort)
        {
        // Port 0 enables S-Bus on the onboard rs232 node, which is also where a port-0 modem goes;
        // the check above keeps the two from both landing there.
        case 0:// SBUSPGU RS232 
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", serialSBusParamters.timing);
          break;
          
        // The slot0 module is chosen here by the Bluetooth setting on port 1, read again at this
        // point.
        case 1: // Internal Embedded Modem or Bluetooth
          if (IsBluetoothUsedOnPort (GetBluetoothParameters (pcdConfig), 1))
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f160");
          }
          else
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
          }
          
          bRetOK &= DevTool.SetStringProperty ("onboardslots", "slot0", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", serialSBusParamters.timing);
          break;

        // Ports 2 and 3 address the nodes "rs485/snet" and "rs422/rs485". The node names differ
        // between families, so the same port number maps to a different node in each method.
        case 2:// SBUSPGU RS485/SNET
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs485/snet", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs485/snet", serialSBusParamters.timing);
          break;

        case 3:// SBUSPGU RS422/RS485
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs422/rs485", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs422/rs485", serialSBusParamters.timing);
          break;

        case 100: // SBUSPGU Port 1 : PCD3x210 
        case 110: // SBUSPGU Port 1 : PCD3x110 
        case 120: // SBUSPGU Port 1 : PCD3x210 
        case 130: // SBUSPGU Port 1 : PCD3x110 
          bRetOK &= SetSBUSPGUOnPort1x0_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        case 101: // SBUSPGU Port 1 : PCD3x221 
        case 111: // SBUSPGU Port 1 : PCD3x121 
        case 121: // SBUSPGU Port 1 : PCD3x221 
        case 131: // SBUSPGU Port 1 : PCD3x121 
          bRetOK &= SetSBUSPGUOnPort1x1_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        // An unknown S-Bus port forces a false result, even if every earlier write succeeded.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParamters.iPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      // This is false if any write failed or an unknown port was seen in either section.
      return bRetOK;
    }

    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD3x6x0 for 140 hardware
    /// </summary>
    public static bool SetSBUSPGUAndModem_PCD3M5xx0 ()
    {
      // The flow is the same as the other PCD3 families. Here S-Bus port 2 maps to "rs485" and
      // port 3 to "snet".
      IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
      IniToXmlTools.ModemParameters      modemParameters     = IniToXmlTools.GetModemParameters();

      if (!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
        return true;

      bool bSBusGatewayUsed = (iniConfig.GetValue ("SbusGateway", "GatewayUsed") == "1") ? true : false;
      int iGatewayPort      = GetGatewayMasterPort();
      // The Bluetooth parameters are read once up front and reused by S-Bus port 1, instead of
      // being read inside that case.
      IniToXmlTools.BluetoothParameters bluetoothParameters     = IniToXmlTools.GetBluetoothParameters (pcdConfig);
      IniToXmlTools.PPPParameters       pppParameters           = IniToXmlTools.GetPPPParameters();
      IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters   = IniToXmlTools.GetBACnetMSTPParameters(pcdConfig);

      bool bRetOK = true;

      //
      // Updating Modem
      //
      if (modemParameters.bModemUsed)
      {
        switch (modemParameters.iModemPort)
        {
        // Port 0 writes the modem settings onto the onboard rs232 node without placing a module.
        case 0:
          bRetOK &= SetModem ("onboardcomms", "rs232", modemParameters);
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", modemParameters.timing);
          break;
          
        // Port 1 places the slot0 module before the modem settings and timing are written to it.
        case 1:
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f121");
          bRetOK &= SetModem ("onboardslots", "slot0", modemParameters);
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", modemParameters.timing);
          break;

        case 100: // Modem Port 1 : PCD3x210 
        case 110: // Modem Port 1 : PCD3x110 
        case 120: // Modem Port 1 : PCD3x210 
        case 130: // Modem Port 1 : PCD3x110 
          bRetOK &= SetModemOnPort1x0_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        case 101: // Modem Port 1 : PCD3x221 
        case 111: // Modem Port 1 : PCD3x121 
        case 121: // Modem Port 1 : PCD3x221 
        case 131: // Modem Port 1 : PCD3x121 
          bRetOK &= SetModemOnPort1x1_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      //
      // Updating S-BUS
      //
      if (serialSBusParamters.bSerialUsed)
      {
        // A modem and S-Bus on the same port number returns false, leaving the modem writes above
        // in place.
        if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSBusParamters.iPort)
        {
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSBusParamters.iPort.ToString()));

          return false;
        }

        switch (serialSBusParamters.iPort)
        {
        case 0:// SBUSPGU RS232
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", serialSBusParamters.timing);
          break;
          
        // The Bluetooth test uses the parameters read up front.
        case 1: // Internal Embedded Modem or Bluetooth
          if (IsBluetoothUsedOnPort (bluetoothParameters, 1))
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f160");
          }
          else
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
          }
          
          bRetOK &= DevTool.SetStringProperty ("onboardslots", "slot0", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", serialSBusParamters.timing);
          break;

        case 2:// SBUSPGU RS485 
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs485", serialSBusParamters.timing);
          break;

        // On this family, port 3 is a separate snet node, where PCD3M5340 uses "rs422/rs485".
        case 3:// SBUSPGU SNET
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "snet", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "snet", serialSBusParamters.timing);
          break;

        case 100: // SBUSPGU Port 1 : PCD3x210 
        case 110: // SBUSPGU Port 1 : PCD3x110 
        case 120: // SBUSPGU Port 1 : PCD3x210 
        case 130: // SBUSPGU Port 1 : PCD3x110 
          bRetOK &= SetSBUSPGUOnPort1x0_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        case 101: // SBUSPGU Port 1 : PCD3x221 
        case 111: // SBUSPGU Port 1 : PCD3x121 
        case 121: // SBUSPGU Port 1 : PCD3x221 
        case 131: // SBUSPGU Port 1 : PCD3x121 
          bRetOK &= SetSBUSPGUOnPort1x1_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        // An unknown port sets the result to false; nothing is written for it.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParamters.iPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      // This is false if any write failed or an unknown port was seen.
      return bRetOK;
    }

    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD6x3x0 for 140 hardware
    /// </summary>
    public static bool SetSBUSPGUAndModem_PCD3M6xx0 ()
    {
      // The flow is the same again. This family accepts S-Bus ports 0, 1 and 2 and the pair
      // numbers, so port 3 falls to the default branch.
      IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
      IniToXmlTools.ModemParameters      modemParameters     = IniToXmlTools.GetModemParameters();

      if (!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
        return true;

      bool bSBusGatewayUsed = (iniConfig.GetValue ("SbusGateway", "GatewayUsed") == "1") ? true : false;
      int iGatewayPort      = GetGatewayMasterPort();

      bool bRetOK = true;

      //
      // Updating Modem
      //
      if (modemParameters.bModemUsed)
      {
        switch (modemParameters.iModemPort)
        {
        // A modem on port 0 writes directly to the onboard rs232 node.
        case 0:
          bRetOK &= SetModem ("onboardcomms", "rs232", modemParameters);
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", modemParameters.timing);
          break;
          
        case 1:
          objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f121");
          bRetOK &= SetModem ("onboardslots", "slot0", modemParameters);
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", modemParameters.timing);
          break;

        case 100: // Modem Port 1 : PCD3x210 
        case 110: // Modem Port 1 : PCD3x110 
        case 120: // Modem Port 1 : PCD3x210 
        case 130: // Modem Port 1 : PCD3x110 
          bRetOK &= SetModemOnPort1x0_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        case 101: // Modem Port 1 : PCD3x221 
        case 111: // Modem Port 1 : PCD3x121 
        case 121: // Modem Port 1 : PCD3x221 
        case 131: // Modem Port 1 : PCD3x121 
          bRetOK &= SetModemOnPort1x1_PCD3 (modemParameters.iModemPort, modemParameters);
          break;

        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      //
      // Updating S-BUS
      //
      if (serialSBusParamters.bSerialUsed)
      {
        // A modem and S-Bus on the same port number returns false after the modem section has run.
        if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSBusParamters.iPort)
        {
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSBusParamters.iPort.ToString()));

          return false;
        }

        switch (serialSBusParamters.iPort)
        {
        case 0:// SBUSPGU RS232
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs232", serialSBusParamters.timing);
          break;
          
        case 1: // Internal Embedded Modem or Bluetooth
          if (IsBluetoothUsedOnPort (GetBluetoothParameters (pcdConfig), 1))
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f160");
          }
          else
          {
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
          }
          
          bRetOK &= DevTool.SetStringProperty ("onboardslots", "slot0", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardslots", "slot0", serialSBusParamters.timing);
          break;

        // The onboard rs485 node is enabled without placing a module.
        case 2:// SBUSPGU RS485 
          bRetOK &= DevTool.SetStringProperty ("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming ("onboardcomms", "rs485", serialSBusParamters.timing);
          break;

        case 100: // SBUSPGU Port 1 : PCD3x210 
        case 110: // SBUSPGU Port 1 : PCD3x110 
        case 120: // SBUSPGU Port 1 : PCD3x210 
        case 130: // SBUSPGU Port 1 : PCD3x110 
          bRetOK &= SetSBUSPGUOnPort1x0_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        case 101: // SBUSPGU Port 1 : PCD3x221 
        case 111: // SBUSPGU Port 1 : PCD3x121 
        case 121: // SBUSPGU Port 1 : PCD3x221 
        case 131: // SBUSPGU Port 1 : PCD3x121 
          bRetOK &= SetSBUSPGUOnPort1x1_PCD3 (serialSBusParamters.iPort, serialSBusParamters, modemParameters, bSBusGatewayUsed, iGatewayPort);
          break;

        // An unknown S-Bus port forces bRetOK to false.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, 
            string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParamters.iPort.ToString()));
          bRetOK = false;
          break;
        }
      }

      // This is false when any write failed or a port number was not recognised.
      return bRetOK;
    }

    /// <summary>
    /// Setting SBUSPGU and Modem setting for PCD1x2xx/15xx
    /// </summary>
    public static bool SetSBUSPGUAndModem_PCS1Cxxx()
    {
      // Unlike the PCD3 methods, there is no gateway lookup, no pair-port helper and no separate
      // collision check.
      IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
      IniToXmlTools.ModemParameters      modemParameters     = IniToXmlTools.GetModemParameters();

      if(!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
        return true;

      bool bRetOK = true;

      // This family switches on the S-Bus port, or with S-Bus off on the modem port. A modem is
      // configured only inside cases 0 and 1, and only when its port equals that case. Otherwise
      // it is reported as invalid.
      switch(serialSBusParamters.bSerialUsed ? serialSBusParamters.iPort : ((modemParameters.iModemPort == 0 || modemParameters.iModemPort == 1) ? modemParameters.iModemPort : -1))
      {
        // With a modem configured, port 0 carries only the modem when the modem's port is 0. The
        // S-Bus enable flag on rs232pgu is then not written, even if S-Bus also chose port 0.
        case 0:// SBUSPGU RS232
          if(modemParameters.bModemUsed)
          {
            if(modemParameters.iModemPort == 0)
            {
              bRetOK &= SetModem("onboardcomms", "rs232pgu", modemParameters);
              bRetOK &= SetSerialTiming("onboardcomms", "rs232pgu", modemParameters.timing);
            }
            else
            {
              // This is reached only with S-Bus on port 0 and a modem on another port, for example
              // modem 1. The modem is reported invalid, and S-Bus on port 0 is not enabled either.
              System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                string.Format("Info : Invalid Modem port number '{0}'",
                              modemParameters.iModemPort.ToString()));

              bRetOK = false;
            }
          }
          else
          {
            // With no modem, S-Bus is enabled on rs232pgu with its own timing.
            bRetOK &= DevTool.SetStringProperty("onboardcomms", "rs232pgu", "serialsbus", "enabledserialsbus", "1");
            bRetOK &= SetSerialTiming("onboardcomms", "rs232pgu", serialSBusParamters.timing);
          }
          break;

        case 1:// SocketA
          if(modemParameters.bModemUsed)
          {
            if(modemParameters.iModemPort == 1)
            {
              // Socket A takes a different module for the modem than for S-Bus. The module is
              // placed before its properties are written.
              objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f120");
              bRetOK &= SetModem("onboardcomms", "socketA", modemParameters);
              bRetOK &= SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
            }
            else
            {
              // For example, S-Bus on 1 and modem on 0 lands here: neither is configured, and
              // false is returned.
              System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
                string.Format("Info : Invalid Modem port number '{0}'",
                              modemParameters.iModemPort.ToString()));

              bRetOK = false;
            }
          }
          else
          {
            // With no modem, the S-Bus module is placed in socket A, then enabled and timed.
            objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
            bRetOK &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
            bRetOK &= SetSerialTiming("onboardcomms", "socketA", serialSBusParamters.timing);
          }
          break;

        // Ports 2 and 3 take only S-Bus; a modem configured at the same time is not written in
        // these cases.
        case 2:// SBUSPGU RS232
          bRetOK &= DevTool.SetStringProperty("onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming("onboardcomms", "rs232", serialSBusParamters.timing);
          break;

        case 3:// SBUSPGU RS485
          bRetOK &= DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
          bRetOK &= SetSerialTiming("onboardcomms", "rs485", serialSBusParamters.timing);
          break;

        // This is reached for an unlisted S-Bus port or, with S-Bus off, for a modem port other
        // than 0 or 1, which the switch expression maps to -1.
        default  :
          System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo,
            string.Format("Info : Invalid S-Bus port number '{0}'",
                          serialSBusParamters.iPort.ToString()));
          bRetOK = false;
          break;
      }

      // This is false if any write failed or a port was rejected in the switch.
      return bRetOK;
    }
  }
}
