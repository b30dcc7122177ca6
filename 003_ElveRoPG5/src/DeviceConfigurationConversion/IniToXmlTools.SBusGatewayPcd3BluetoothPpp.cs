/*
 * Converts the S-Bus gateway, Bluetooth and PPP settings of a device configuration into module
 * placements and properties in the XML device model, one entry method per controller family. Each
 * entry reads its settings first: the gateway methods read the shared iniConfig, while the
 * Bluetooth and PPP methods read pcdConfig through GetBluetoothParameters and GetPPPParameters. If
 * the feature is off, the entry returns true at once. Otherwise it switches on the configured port
 * number to pick an onboard comms node or a slot, puts a comms module object there through
 * objectManager, and writes string properties through DevTool. Slot ports 100 to 131 go to helpers
 * that give each slot an even/odd port pair, for example 120 and 121. Results are combined with
 * &=, so every write is still tried after one fails, and the method returns false if any failed.
 */
using System.Windows.Forms;
using System.Diagnostics;

using ElveRo.PG5.XMLTools;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XmlTemplateManager;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
    public static partial class IniToXmlTools
    {
        #region PCD3MxxxxG5

        /// <summary>
        /// Configures the S-Bus gateway for an odd slot port such as 101, 111, 121 or 131, whose
        /// slot holds the pair iGatewayPort-1 and iGatewayPort. A module is chosen and placed only
        /// when the slot is empty. The SetSerialGateway22 and SetSerialTiming2 calls at the end run
        /// in every case, so a module that is already in the slot still gets the gateway settings.
        /// </summary>
        private static bool SetSBusGatewayOnPort1x1_PCD3M(int iGatewayPort, SerialGatewayParameters serialGatewayParameters, BluetoothParameters bluetoothParameters)
        {
            // The slot name comes from GetSlotNameFromPort, and the same name is used for the
            // occupancy test and for every property write below.
            string strSlotName = IniToXmlTools.GetSlotNameFromPort(iGatewayPort);
            bool bOK = true;

            // An empty or null slot content means no module is there yet. If a module is present,
            // this whole block is skipped, so that module and its port properties stay as they
            // are.
            if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
            {
                // The PPP and BACnet MSTP settings are read only when a module has to be chosen,
                // because they only decide which module object goes into the empty slot.
                PPPParameters pppParameters = GetPPPParameters();
                BACnetMSTPParameters bacNetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
                // Example: iGatewayPort 111 gives strCurrentPort "110" and strNextPort "111".
                // These are the even and odd ports of the same slot.
                string strCurrentPort = (iGatewayPort - 1).ToString();
                string strNextPort = iGatewayPort.ToString();

                // PPP is tested before MSTP. If both are set on the even port, the PPP module is
                // placed and the MSTP properties are never written.
                if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iGatewayPort - 1)
                {
                    // This is the same module id as in the fallback branch, but here the PPP and
                    // modem port properties are also bound to the even port.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f221f110");
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "modem", "portmodem", strCurrentPort);
                }
                else if (IniToXmlTools.IsBACnetMSTPUsedOnPort(bacNetMSTPParameters, iGatewayPort - 1))
                {
                    // The MSTP module gets mstpport on the even port and mstpport2 on the odd
                    // port, which mirrors the serialsbus/serialsbus2 pair written below.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f215f110");
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp2", "mstpport2", strNextPort);
                }
                else
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f221f110");
                }
                // These four writes run after any of the three module choices, so both ports of a
                // newly placed module carry S-Bus and gateway S-Bus port numbers.
                bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", strCurrentPort);
                bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", strCurrentPort);
                bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port2", strNextPort);
                bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", strNextPort);

                // The slot label is refreshed with the slot number derived from the same port.
                // This happens only when a module was placed here.
                IniToXmlTools.UpdateLabelText("onboardslots", strSlotName, GetSlotNumberFromPort(iGatewayPort));
            }
            // This runs outside the occupancy test, so the gateway parameters and timing are
            // written whether the slot was just filled or already in use.
            bOK &= IniToXmlTools.SetSerialGateway22("onboardslots", strSlotName, serialGatewayParameters);
            bOK &= IniToXmlTools.SetSerialTiming2("onboardslots", strSlotName, serialGatewayParameters.timing);

            // Because every write uses the non-short-circuit &=, all of them are tried, and a
            // single failed write makes the result false.
            return bOK;
        }

        /// <summary>
        /// Applies the S-Bus gateway for the PCD3M3xx0 family. Port 1 puts a module into slot0,
        /// port 2 uses the onboard rs485 node, and ports 100 to 131 go to the slot helpers. No port
        /// 0 case exists here, so 0 falls to the default branch and returns false.
        /// </summary>
        public static bool SetSBusGateway_PCD3M3xx0()
        {
            // Any value other than exactly "1" counts as gateway off. That case returns true, so
            // callers see success and nothing is written.
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            PPPParameters pppParameters = GetPPPParameters();
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            bool bOK = true;

            // Each case below writes only to the node that belongs to that port number. Example:
            // iPort 121 takes the odd-port branch, which in turn works on the port pair 120/121.
            switch (serialGatewayParameters.iPort)
            {
                case 1:
                    // slot0 gets its module object set here with no emptiness check, unlike the
                    // slot helpers. Whatever was in slot0 is replaced before the gateway settings
                    // are written.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardslots", "slot0", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardslots", "slot0", serialGatewayParameters.timing);
                    break;
                case 2:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    // Plain assignment is used here instead of &=. This gives the same result,
                    // because bOK is still true when the switch is entered.
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x0_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x1_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                default:
                    // The trace is written only when the TraceInfo switch is on, but the false
                    // result is returned either way.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        /// <summary>
        /// Applies the S-Bus gateway for the PCD3M5340. It differs from the other PCD3M variants in
        /// its onboard node names: port 0 is rs232, port 2 is "rs485/snet" and port 3 is
        /// "rs422/rs485". These names are passed through as written.
        /// </summary>
        public static bool SetSBusGateway_PCD3M5340()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            PPPParameters pppParameters = GetPPPParameters();
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);

            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs232", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
                    break;
                case 1:
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardslots", "slot0", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardslots", "slot0", serialGatewayParameters.timing);
                    break;
                case 2:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485/snet", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485/snet", serialGatewayParameters.timing);
                    break;
                case 3:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs422/rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs422/rs485", serialGatewayParameters.timing);
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x0_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x1_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        /// <summary>
        /// Applies the S-Bus gateway for the PCD3M5xx0 family: port 0 is rs232, 1 is slot0, 2 is
        /// rs485, 3 is snet, and 100 to 131 go to the slot helpers. Any other number returns false.
        /// </summary>
        public static bool SetSBusGateway_PCD3M5xx0()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            PPPParameters pppParameters = GetPPPParameters();
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            BACnetMSTPParameters bacNetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs232", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
                    break;
                case 1:
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardslots", "slot0", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardslots", "slot0", serialGatewayParameters.timing);
                    break;
                case 2:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                case 3:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "snet", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "snet", serialGatewayParameters.timing);
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x0_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x1_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        /// <summary>
        /// Applies the S-Bus gateway for the PCD3M6xx0 family. This is the PCD3M5xx0 mapping
        /// without port 3, so port 3 falls to the default branch and returns false.
        /// </summary>
        public static bool SetSBusGateway_PCD3M6xx0()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            PPPParameters pppParameters = GetPPPParameters();
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);

            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs232", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
                    break;
                case 1:
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f110");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardslots", "slot0", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardslots", "slot0", serialGatewayParameters.timing);
                    break;
                case 2:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x0_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK = IniToXmlTools.SetSBusGatewayOnPort1x1_PCD3M(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        #endregion

        #region PCS1Cxxx

        /// <summary>
        /// Applies the S-Bus gateway for the PCS1Cxxx family, which has only onboard ports 0 to 3.
        /// Instead of calling SetSerialGateway, each case writes enabledgatewayserialsbus = "1"
        /// straight into the node and then sets the timing. Slot ports such as 100 are not handled
        /// and return false.
        /// </summary>
        public static bool SetSBusGateway_PCS1Cxxx()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= DevTool.SetStringProperty("onboardcomms", "rs232pgu", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs232pgu", serialGatewayParameters.timing);
                    break;
                case 1:
                    // socketA always gets the module set here, replacing anything already in it,
                    // before the gateway flag is written to that node.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
                    bOK &= DevTool.SetStringProperty("onboardcomms", "socketA", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
                    break;
                case 2:
                    bOK &= DevTool.SetStringProperty("onboardcomms", "rs232", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
                    break;
                case 3:
                    bOK &= DevTool.SetStringProperty("onboardcomms", "rs485", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        #endregion

        #region LogicController (with no native FBoxes)

        /// <summary>
        /// Applies the S-Bus gateway for logic controllers: port 0 is the onboard rs485 node, and
        /// port 1 puts a module into socketA. Every other port is rejected with a trace and false.
        /// </summary>
        public static bool SetSBusGateway_LogicController()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                case 1:
                    // As with slot0 above, socketA is overwritten with no check of its current
                    // contents.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110s");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        #endregion
        
        #region PCD3Mxx9 (with native FBoxes)

        /// <summary>
        /// Applies the S-Bus gateway for the PCD3Mxx9 family with the same port mapping and module
        /// id as the logic-controller method: port 0 is rs485 and port 1 is socketA.
        /// </summary>
        public static bool SetSBusGateway_PCD3M9x()
        {
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
                return true;

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
            bool bOK = true;

            switch (serialGatewayParameters.iPort)
            {
                case 0:
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
                    break;
                case 1:
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110s");
                    bOK &= IniToXmlTools.SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters);
                    bOK &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        #endregion

        #region Bluetooth : Parameters management

        /// <summary>
        /// Builds the four Bluetooth entries from the BT_CONFIG sections. An entry is marked used
        /// only when its PortID parses as an integer other than -1. Example: PortID "111" gives
        /// bBluetoothUsed true and iBluetoothPort 111, while "-1" or "abc" gives false.
        /// </summary>
        public static BluetoothParameters GetBluetoothParameters(IniStructure pcdConfig)
        {
            BluetoothParameters bluetoothParameters = new BluetoothParameters();
            // Both arrays are created before the null check, so the result can always be indexed 0
            // to 3 by IsBluetoothUsed and IsBluetoothUsedOnPort, even when there is no pcdConfig.
            bluetoothParameters.bBluetoothUsed = new bool[4];
            bluetoothParameters.iBluetoothPort = new int[4];

            // With no pcdConfig, all four entries stay unused, and every Bluetooth entry method
            // then returns true without doing anything.
            if (pcdConfig == null)
                return bluetoothParameters;

            for (int i = 0; i < 4; i++)
            {
                // Example: i = 2 reads key PortID from section "BT_CONFIG2".
                string strPort = pcdConfig.GetValue(string.Format("BT_CONFIG{0}", i.ToString()), "PortID");
                if (strPort == "-1")
                {
                    bluetoothParameters.bBluetoothUsed[i] = false;
                    continue;
                }
                // When int.TryParse fails it writes 0 into iBluetoothPort[i]. That 0 is ignored
                // because the entry is marked unused.
                if (int.TryParse(strPort, out bluetoothParameters.iBluetoothPort[i]) == false)
                {
                    bluetoothParameters.bBluetoothUsed[i] = false;
                    continue;
                }
                bluetoothParameters.bBluetoothUsed[i] = true;
            }
            return bluetoothParameters;
        }

        /// <summary>
        /// Returns true if any used entry names iPort. Unused entries are skipped even if their
        /// stored port matches, so the 0 left by a failed parse never matches port 0.
        /// </summary>
        public static bool IsBluetoothUsedOnPort(BluetoothParameters bluetoothParameters, int iPort)
        {
            for (int i = 0; i < 4; i++)
            {
                if (bluetoothParameters.bBluetoothUsed[i])
                {
                    if (iPort == bluetoothParameters.iBluetoothPort[i])
                        return true;
                }
            }
            return false;
        }

         /// <summary>
         /// True if at least one of the four fixed entries is in use. The entry methods use it to
         /// return early.
         /// </summary>
         public static bool IsBluetoothUsed(BluetoothParameters bluetoothParameters)
        {
            return
                bluetoothParameters.bBluetoothUsed[0] ||
                bluetoothParameters.bBluetoothUsed[1] ||
                bluetoothParameters.bBluetoothUsed[2] ||
                bluetoothParameters.bBluetoothUsed[3];
        }

        #endregion

        #region PCD1Mxx

        /// <summary>
        /// Places a Bluetooth module in socketA when Bluetooth is on port 1 and the socket is
        /// empty. It then runs the PCD2M5xx0 slot helper for the odd slot ports. The module
        /// placement adds nothing to bOK, so only the slot helpers can make the result false.
        /// </summary>
        public static bool SetBluetooth_PCD1M2xx0()
        {
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            if (!IsBluetoothUsed(bluetoothParameters))
                return true;

            bool bOK = true;

             if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, 1)) 
             {
                 if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA"))) 
                 {
                     objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f160");
                 }
             }
            // i takes the values 101, 111 and 121. The bound < 131 leaves out 131, so this family
            // covers three slot port pairs.
            for (int i = 101; i < 131; i += 10)
            {
                bOK &= SetBluetoothOnPort1x1_PCD2M5xx0(i, bluetoothParameters);
            }
            return bOK;
        }

        #endregion

        #region PCD2Mxxx

        /// <summary>
        /// Applies Bluetooth for the PCD2M5xx0 family: port 1 goes to socketA1 and port 2 to
        /// socketA2, each only when empty. It then runs the slot helper for every odd slot port.
        /// </summary>
        public static bool SetBluetooth_PCD2M5xx0()
        {
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            if (!IsBluetoothUsed(bluetoothParameters))
                return true;

            bool bOK = true;

            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, 1)) 
            {
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA1"))) 
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA1"), "pcd7.commsmodule.pcd7f160");
                }
            }

            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, 2))
            {
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA2")))
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f160");
                    // These three properties are written only when the module was just placed.
                    // They point Bluetooth, S-Bus and PPP at port 2.
                    bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "bt_config", "bt_configportid", "2");
                    bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "port", "2");
                    bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "ppp", "pppportid", "2");
                }
            }

            // i takes the values 101, 111, 121 and 131. The helper does nothing for any port where
            // Bluetooth is not configured.
            for (int i = 101; i < 141; i += 10)
            {
                bOK &= SetBluetoothOnPort1x1_PCD2M5xx0(i, bluetoothParameters);
            }
            return bOK;
        }

        /// <summary>
        /// For an odd slot port with Bluetooth set on it and an empty slot, picks a combined module
        /// and binds the port pair. The checks run in this order: MSTP on the even port, then PPP
        /// on the even port, then PPP on the odd port, then a default. The order matters because
        /// only the first match is applied.
        /// </summary>
        private static bool SetBluetoothOnPort1x1_PCD2M5xx0(int iBluetoothPort, BluetoothParameters bluetoothParameters)
        {
            bool bOK = true;

            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, iBluetoothPort))
            {
                string strSlotName = IniToXmlTools.GetSlotNameFromPort(iBluetoothPort);

                // A slot that already holds a module is left alone, and the method returns true
                // for it.
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
                {
                    PPPParameters pppParameters = GetPPPParameters();
                    BACnetMSTPParameters bacNetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
                    // Example: iBluetoothPort 121 gives strCurrentPort "120" and strNextPort
                    // "121". The odd port is the Bluetooth port itself.
                    string strCurrentPort = (iBluetoothPort - 1).ToString();
                    string strNextPort = iBluetoothPort.ToString();
 
                    // MSTP is checked before PPP here, which is the reverse of the gateway helper.
                    // So if MSTP and PPP both name the even port, the MSTP module is placed.
                    if (IniToXmlTools.IsBACnetMSTPUsedOnPort(bacNetMSTPParameters, iBluetoothPort - 1))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2150f160");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", strCurrentPort);
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strNextPort);
                    }
                    else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iBluetoothPort - 1)
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2210f160");
                        // ppp_port_selection is written only in this branch, where PPP sits on the
                        // even port.
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "ppp_port_selection", "0");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strCurrentPort);
                    }
                    else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iBluetoothPort)
                    {
                        // The PPP-on-odd-port case and the default place the same module id. They
                        // differ only in whether pppportid is written.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2100f160");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strNextPort);
                    }
                    else
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2100f160");
                    }
                    // These port bindings and bt_config run after any of the four branches, so
                    // both ports always get S-Bus numbers and Bluetooth stays on the odd port.
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port2", strNextPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", strNextPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "bt_config", "bt_configportid", strNextPort);
                }
            }
            return bOK;
        }
        #endregion

        #region PCD3Mxxxx

        /// <summary>
        /// Handles Bluetooth only on port 1, by placing a module into an empty socketA. Slot ports
        /// are never looked at, and the method returns true in every case.
        /// </summary>
        public static bool SetBluetooth_PCD3M20x0_PCD3M21x0()
        {
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            if (!IsBluetoothUsed(bluetoothParameters))
                return true;

            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, 1)) 
            {
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA"))) 
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f160");
                }
            }
            return true;
        }

        /// <summary>
        /// The PCD3 counterpart of the PCD2M5xx0 slot helper. It uses the same branch order (MSTP
        /// on the even port, PPP on the even port, PPP on the odd port, default) and the same
        /// property writes, with pcd3 module ids.
        /// </summary>
        private static bool SetBluetooth_PCD3_OnPort1x1(int iBluetoothPort, BluetoothParameters bluetoothParameters)
        {
            bool bOK = true;

            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, iBluetoothPort))
            {
                string strSlotName = IniToXmlTools.GetSlotNameFromPort(iBluetoothPort);
                
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
                {
                    PPPParameters pppParameters = GetPPPParameters();
                    BACnetMSTPParameters bacNetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
                    // Example: iBluetoothPort 131 gives strCurrentPort "130" and strNextPort
                    // "131".
                    string strCurrentPort = (iBluetoothPort - 1).ToString();
                    string strNextPort = iBluetoothPort.ToString();

                    // As in the PCD2 helper, MSTP wins over PPP when both name the even port.
                    if (IniToXmlTools.IsBACnetMSTPUsedOnPort(bacNetMSTPParameters, iBluetoothPort - 1))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f215f160");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", strCurrentPort);
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strNextPort);
                    }
                    else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iBluetoothPort - 1)
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f221f160");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "ppp_port_selection", "0");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strCurrentPort);
                    }
                    else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iBluetoothPort)
                    {
                        // The PPP-on-odd-port branch and the default share this module id. Only
                        // the pppportid write tells them apart.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f210f160");
                        bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", strNextPort);
                    }
                    else
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f210f160");
                    }
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", strCurrentPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port2", strNextPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", strNextPort);
                    bOK &= DevTool.SetStringProperty("onboardslots", strSlotName, "bt_config", "bt_configportid", strNextPort);
                }
            }
            return bOK;
        }

        /// <summary>
        /// Places a Bluetooth module into an empty slot0 for port 1. It then runs the PCD3 slot
        /// helper for ports 101, 111, 121 and 131. The slot0 placement adds nothing to bOK.
        /// </summary>
        public static bool SetBluetooth_PCD3M3xx0_PCD3M5xx0_PCD3M6xx0()
        {
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            if (!IsBluetoothUsed(bluetoothParameters))
                return true;

            bool bOK = true;
            if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, 1))
            {
                if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots.slot0")))
                {
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f160");
                }
            }
            for (int i = 101; i < 141; i += 10)
            {
                bOK &= SetBluetooth_PCD3_OnPort1x1(i, bluetoothParameters);
            }
            return bOK;
        }
	#endregion

        #region PPP : Parameter
        /// <summary>
        /// Reads the single PPP port from section PPP, key PortID of pcdConfig. Unlike
        /// GetBluetoothParameters, it uses the pcdConfig field directly instead of taking it as a
        /// parameter. Example: "110" gives bPPPUsed true and port 110, while "-1" or text that does
        /// not parse leaves PPP unused.
        /// </summary>
        public static PPPParameters GetPPPParameters()
        {
            PPPParameters pppParameters = new PPPParameters();
            pppParameters.bPPPUsed = false;
            // Port 0 is the value reported while PPP is unused. Callers must test bPPPUsed before
            // trusting iPPPPort.
            pppParameters.iPPPPort = 0;
          
            if (pcdConfig == null)
                return pppParameters;
            string strPort = pcdConfig.GetValue("PPP", "PortID");
            if (strPort == "-1")
                return pppParameters;
            // A failed parse sets iPPPPort to 0 and returns with bPPPUsed still false.
            if (int.TryParse(strPort, out pppParameters.iPPPPort) == false)
                return pppParameters;
            pppParameters.bPPPUsed = true;
            return pppParameters;
        } 
        #endregion

        #region PPP : PCD1Mxx
        /// <summary>
        /// Applies PPP for the PCD1M2xx0 family: port 1 puts a module into an empty socketA, and
        /// ports 100/110 and 101/111 go to the PCD2M5 PPP helpers. Port 0 and ports 120 to 131 are
        /// not accepted here and return false.
        /// </summary>
        public static bool SetPPP_PCD1M2xx0()
        {
            PPPParameters pppParameters = GetPPPParameters();
            if (!pppParameters.bPPPUsed)
                return true;

            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            bool bOK = true;
            // The Bluetooth settings are passed to the slot helpers along with the port. The
            // placement for port 1 never changes bOK.
            switch (pppParameters.iPPPPort)
            {
                case 1:
                    if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA")))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121s");
                    }
                    break;
                case 100:
                case 110:
                    bOK &= SetPPPOnPort1x0_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 101:
                case 111:
                    bOK &= SetPPPOnPort1x1_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }
        #endregion

        #region PPP : PCD2M45xx
        /// <summary>
        /// Applies PPP for the PCD2M4560. Port 1 fills an empty socketA, and all four slot port
        /// pairs go to the PCD2M5 helpers. Port 0 is accepted with nothing to do.
        /// </summary>
        public static bool SetPPP_PCD2M4560()
        {
            PPPParameters pppParameters = GetPPPParameters();
            if (!pppParameters.bPPPUsed)
                return true;

            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            bool bOK = true;
            switch (pppParameters.iPPPPort)
            {
                case 1:
                    if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA")))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121");
                    }
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    bOK &= SetPPPOnPort1x0_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK &= SetPPPOnPort1x1_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                // Port 0 is listed on purpose so that it skips the default branch. It returns true
                // without touching the model.
                case 0:
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }

        /// <summary>
        /// Applies PPP for the PCD2M5xx0 family: port 1 goes to socketA1 and port 2 to socketA2,
        /// each only when empty. Slot ports 100 to 131 go to the PCD2M5 helpers, and port 0 is
        /// accepted with no action.
        /// </summary>
        public static bool SetPPP_PCD2M5xx0()
        {
            PPPParameters pppParameters = GetPPPParameters();
            if (!pppParameters.bPPPUsed)
                return true;

            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
            bool bOK = true;
            switch (pppParameters.iPPPPort)
            {
                case 1:
                    if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA1")))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA1"), "pcd7.commsmodule.pcd7f121");
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA2")))
                    {
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f121");
                        // These writes happen only when the module was just placed in socketA2.
                        // They bind the S-Bus, modem, gateway and PPP properties to port 2,
                        // matching the socket's port number.
                        bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "port", "2");
                        bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "modem", "portmodem", "2");
                        bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "gatewayserialsbus", "portgateway", "2");
                        bOK &= DevTool.SetStringProperty("onboardcomms", "socketA2", "ppp", "pppportid", "2");
                    }
                    break;
                case 100:
                case 110:
                case 120:
                case 130:
                    bOK &= SetPPPOnPort1x0_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:
                    bOK &= SetPPPOnPort1x1_PCD2M5(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 0:
                    break;
                default:
                    // Any port outside the listed cases is traced and makes the result false. No
                    // module or property is written for it.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    bOK = false;
                    break;
            }
            return bOK;
        }
        #endregion
    }
}
