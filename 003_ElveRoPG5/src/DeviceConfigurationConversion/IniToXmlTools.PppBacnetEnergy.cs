/*
 * Turns PPP, BACnet MS/TP, BACnet IP, S-Bus energy and TCP/IP settings read from the shared static
 * configuration into module objects and properties in the device's slot tree. Each public Set
 * method reads its parameters through a matching Get method, or through GetPPPParameters. If the
 * feature is off, it returns true at once. Otherwise it picks a module template from the
 * configured port or location, places it with objectManager.SetObjectInSlotNode and writes its
 * properties through DevTool.SetStringProperty. Success flags from the writes are AND-ed into one
 * result, and most paths skip slots that already have content.
 */
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XmlTemplateManager;
using ElveRo.PG5.XMLTools;
using System;
using System.Diagnostics;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
    /// <summary>
    /// Class which contains the methods, used to convert Ini Files to Xml
    /// </summary>
    public static partial class IniToXmlTools
    {
        /// <summary>
        /// For a PPP port whose last digit is 0 (for example 100), fills the matching onboard slot
        /// with a two-channel comms template. The first channel gets port iPPPPort and the second
        /// gets iPPPPort + 1. If the slot already has content, nothing is written and the method
        /// returns true.
        /// </summary>
        private static bool SetPPPOnPort1x0_PCD2M5(int iPPPPort, BluetoothParameters bluetoothParameters)
        {
            // Starts as true. Each property write is AND-ed in with the non-short-circuit &=
            // operator, so every later write still runs after a failure, but the method then
            // returns false.
            bool bResult = true;
            //Convert and get the Port number on which this PPP is used.
            string slot = GetSlotNameFromPort(iPPPPort);

            //Check whether the PPP is used on the card on S bus.
            if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
            {
                // Example: iPPPPort 110 gives "110" here and "111" for the second channel.
                string portNoStr = iPPPPort.ToString();
                string portNoStr1 = (iPPPPort + 1).ToString();

                // The slot is filled before any property is written, because every following
                // SetStringProperty call addresses a sub-node such as "ppp" or "modem" in this
                // slot.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd2.commsmodule.pcd2f2210f121");

                // Set to "0" here because pppportid receives the first port number. The x1
                // variants write "1" and give pppportid the second port number.
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "ppp_port_selection", "0");
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "pppportid", portNoStr);
                // The S-Bus, modem and gateway entries for the first channel all share the PPP
                // port number.
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem", "portmodem", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", portNoStr);
                // The second channel is given iPPPPort + 1, so both port numbers of the card are
                // recorded even though only the first carries PPP.
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem2", "portmodem2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", portNoStr1);

                // The label uses the slot number derived from the same PPP port, so the slot and
                // its label stay paired.
                UpdateLabelText("onboardslots", slot,
                    GetSlotNumberFromPort(iPPPPort));
            }

            // Returns true when the slot was already occupied, because no write was attempted.
            return bResult;
        }

        /// <summary>
        /// For a PPP port whose last digit is 1 (for example 101), the card's first channel is
        /// iPPPPort - 1. If that lower port is configured for BACnet MS/TP, an MS/TP-capable
        /// template is placed. Otherwise a PPP template is placed with PPP on the second channel.
        /// Occupied slots are left unchanged, and the method returns true for them.
        /// </summary>
        private static bool SetPPPOnPort1x1_PCD2M5(int iPPPPort, BluetoothParameters bluetoothParameters)
        {
            bool bResult = true;
            //Convert and get the onboard slot number in which this PPP is enabled.
            string slot = GetSlotNameFromPort(iPPPPort);

            //Check whether the PPP is used on the card on S bus.
            if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
            {
                //Get BACnet MS/TP Parameters.
                BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

                // Example: iPPPPort 101 gives portNoStr "100" for the first channel and portNoStr1
                // "101" for the PPP channel.
                string portNoStr = (iPPPPort - 1).ToString();
                string portNoStr1 = iPPPPort.ToString();

                //Check whether this port (iPPPPort - 1) is on BACnet MS/TP.
                if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iPPPPort - 1))
                {
                    // The lower channel is MS/TP, so the MS/TP template is placed and mstpport is
                    // given the lower port.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd2.commsmodule.pcd2f2150f121");

                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", portNoStr);
                }
                else
                {
                    //otherwise it's not used on BACnet MS/TP,So it's used as S-Bus or PPP, so put it as PPP card.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd2.commsmodule.pcd2f2210f121");

                    // "1" marks the second channel as the PPP channel, which agrees with pppportid
                    // receiving portNoStr1 below.
                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "ppp_port_selection", "1");
                    // Only this branch writes the modem entry for the first channel. The MS/TP
                    // branch leaves it unset.
                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem", "portmodem", portNoStr);
                }
                // These writes run after either branch. The ppp and modem2 entries are therefore
                // written even when the MS/TP template was placed.
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "pppportid", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem2", "portmodem2", portNoStr1);

                UpdateLabelText("onboardslots", slot,
                    GetSlotNumberFromPort(iPPPPort));
            }
            return bResult;
        }

        /// <summary>
        /// Sets PPP module on PCD3M20x0 and PCD3M21x0 Ports.
        /// </summary>
        public static bool SetPPP_PCD3M20x0_PCD3M21x0()
        {
            //Get the PPP parameters.
            PPPParameters pppParameters = GetPPPParameters();
            //If not PPP Used, just return.
            if (pppParameters.bPPPUsed == false) return true;

            bool bResult = true;
            // Only port values 0 and 1 are accepted. Any other value is logged and makes the
            // method return false.
            switch (pppParameters.iPPPPort)
            {
                // A PPP setting that is enabled but uses port 0 needs no module and counts as
                // success.
                case 0:
                    break; //No PPP Module to add.
                case 1:
                    //Check whether the PPP is used on the card on memory slot.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA")) == true)
                    {
                        // The socket is filled only when it is empty. An occupied socket still
                        // leaves the result true.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121");
                    }
                    break;
                default:
                    // The message is written only when the TraceInfo switch is on, but the result
                    // becomes false either way.
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                        "Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Works like SetPPP_PCD3M20x0_PCD3M21x0, but also accepts port 131 without placing a
        /// module. Ports 0, 1 and 131 succeed, and all others are logged and return false.
        /// </summary>
        public static bool SetPPP_PCD3M22x0()
        {
            //Get the PPP parameters.
            PPPParameters pppParameters = GetPPPParameters();
            //If not PPP Used, just return.
            if (pppParameters.bPPPUsed == false) return true;

            bool bResult = true;
            switch (pppParameters.iPPPPort)
            {
                case 0:
                    break; //No PPP Module to add.
                // Port 131 returns true with nothing placed. Other S-Bus-style ports such as 130
                // fall through to the default and fail.
                case 131: //Slot B
                    break; //No PPP Module to add.
                case 1:
                    //Check whether the PPP is used on the card on memory slot.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketA")) == true)
                    {
                        // As on the other models, the socket is filled only when GetSlotContents
                        // reports it empty.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121");
                    }
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                        "Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// The PCD3 counterpart of SetPPPOnPort1x0_PCD2M5. It writes the same properties to the
        /// same channels and differs only in the template it places.
        /// </summary>
        private static bool SetPPP_PCD3_OnPort1x0(int iPPPPort, BluetoothParameters bluetoothParameters)
        {
            bool bResult = true;
            //Convert and get the onboard slot number in which this PPP is enabled.
            string slot = GetSlotNameFromPort(iPPPPort);

            //Check whether the PPP is used on the card on S bus.
            if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
            {
                string portNoStr = iPPPPort.ToString();
                string portNoStr1 = (iPPPPort + 1).ToString();

                // The template identifier is used as given. The same identifier is used when the
                // PPP channel is on the second port and the lower port is not MS/TP.
                objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd3.commsmodule.pcd3f221f121");

                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "ppp_port_selection", "0");
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "pppportid", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem", "portmodem", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem2", "portmodem2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", portNoStr1);

                UpdateLabelText("onboardslots", slot,
                    GetSlotNumberFromPort(iPPPPort));
            }

            return bResult;
        }

        /// <summary>
        /// The PCD3 counterpart of SetPPPOnPort1x1_PCD2M5. The BACnet MS/TP setting of port
        /// iPPPPort - 1 chooses between the MS/TP template and the PPP template.
        /// </summary>
        private static bool SetPPP_PCD3_OnPort1x1(int iPPPPort, BluetoothParameters bluetoothParameters)
        {
            bool bResult = true;
            //Convert and get the onboard slot number in which this PPP is enabled.
            string slot = GetSlotNameFromPort(iPPPPort);

            //Check whether the PPP is used on the card on S bus.
            if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
            {
                //Get BACnet MS/TP Parameters.
                BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

                // Example: iPPPPort 131 gives "130" for the first channel, which is also the port
                // looked up for MS/TP, and "131" for the PPP channel.
                string portNoStr = (iPPPPort - 1).ToString();
                string portNoStr1 = iPPPPort.ToString();

                //Check whether this port (iPPPPort - 1) is on BACnet MS/TP.
                if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iPPPPort - 1))
                {
                    //100 ==> 10 ------> PCD3F215
                    //PCD3F215
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd3.commsmodule.pcd3f215f121");
                    //setMSTP
                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", portNoStr);
                }
                else
                {
                    //otherwise it's not used on BACnet MS/TP,So it's used as S-Bus or PPP, so put it as PPP card.
                    //101 ==> 11 ------> PCD3F221
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd3.commsmodule.pcd3f221f121");
                    //PPP
                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "ppp_port_selection", "1");
                    // The modem entry for the first channel is written only when that channel is
                    // not MS/TP.
                    bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem", "portmodem", portNoStr);
                }
                // Common to both branches: the PPP id and the second-channel entries always use
                // iPPPPort, and the first-channel S-Bus entries use iPPPPort - 1.
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "ppp", "pppportid", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", portNoStr);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", portNoStr1);
                bResult &= DevTool.SetStringProperty("onboardslots", slot, "modem2", "portmodem2", portNoStr1);

                UpdateLabelText("onboardslots", slot,
                    GetSlotNumberFromPort(iPPPPort));
            }
            return bResult;
        }
        /// <summary>
        /// Sets BACnet MS/TP module and PPP module on PCD3M5xx0, PCD3M6xx0 and PCD3M3xx0 Ports.
        /// </summary>
        public static bool SetPPP_PCD3M3xx0_PCD3M5xx0_PCD3M6xx0()
        {
            //Get the PPP parameters.
            PPPParameters pppParameters = GetPPPParameters();
            //If not PPP Used, just return.
            if (pppParameters.bPPPUsed == false) return true;

            // Read only after PPP is known to be in use. The value is handed to both port helpers.
            BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);

            bool bResult = true;
            // Ports 100, 110, 120 and 130 put PPP on a card's first channel, and ports 101, 111,
            // 121 and 131 on its second. Port 0 adds nothing, port 1 uses onboard slot0, and
            // anything else fails. Example: 121 goes to SetPPP_PCD3_OnPort1x1, which checks port
            // 120 for MS/TP.
            switch (pppParameters.iPPPPort)
            {
                case 100:
                case 110:
                case 120:
                case 130:  //On S-BUS
                    // The helper's result is AND-ed in, so false from the helper makes this method
                    // return false.
                    bResult &= SetPPP_PCD3_OnPort1x0(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 101:
                case 111:
                case 121:
                case 131:  //On S-BUS
                    bResult &= SetPPP_PCD3_OnPort1x1(pppParameters.iPPPPort, bluetoothParameters);
                    break;
                case 0:
                    break;  //No PPP Module to add.
                case 1:
                    //Check whether the PPP is used on the card on memory slot.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots.slot0")) == true)
                    {
                        // On these models port 1 is served by onboard slot0 instead of
                        // onboardcomms socketA. The slot is filled only when it is empty.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"), "pcd3.commsmodule.pcd3f121");
                    }
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                        "Info : Invalid PPP port number '{0}'", pppParameters.iPPPPort.ToString()));
                    // Unlisted ports, including values such as 102 or 140, are logged when tracing
                    // is on and reported as failure.
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Structure which contains BACnet MS/TP Parameters.
        /// </summary>
        public struct BACnetMSTPParameters
        {
            /// <summary>
            /// Whether the BACnet MS/TP is enabled or not.
            /// </summary>
            public bool[] bBACnetMSTPUsed;
            /// <summary>
            /// The port on which BACnet MS/TP card must be placed.
            /// </summary>
            public int[] iBACnetMSTPPort;
        }

        /// <summary>
        /// Reads the sections MSTP_0 to MSTP_7 and always returns two arrays of 8 entries, even for
        /// a null config, so the lookup helpers can index 0 to 7 safely. An entry counts as used
        /// only if its Port value parses as an integer other than -1 and its Enable value is
        /// exactly "1". Example: MSTP_2 with Port=110 and Enable=1 marks index 2 as used on port
        /// 110.
        /// </summary>
        public static BACnetMSTPParameters GetBACnetMSTPParameters(IniStructure pcdConfig)
        {
            BACnetMSTPParameters bacnetMSTPParameters = new BACnetMSTPParameters();

            bacnetMSTPParameters.bBACnetMSTPUsed = new bool[8];
            bacnetMSTPParameters.iBACnetMSTPPort = new int[8];

            // With no configuration, every entry stays unused and every port is 0.
            if (pcdConfig == null) return bacnetMSTPParameters;

            for (int i = 0; i < 8; i++)
            {
                String sTmp = pcdConfig.GetValue(String.Format("MSTP_{0}", i.ToString()), "Port");
                // "-1" is the explicit "not used" marker. The entry's port stays at its default of
                // 0.
                if (sTmp == "-1")
                {
                    //No BACnet MS/TP used on this slot.
                    bacnetMSTPParameters.bBACnetMSTPUsed[i] = false;
                    continue;
                }

                // TryParse writes straight into the array and stores 0 on failure. A missing or
                // non-numeric Port therefore disables the entry.
                if (Int32.TryParse(sTmp, out bacnetMSTPParameters.iBACnetMSTPPort[i]) == false)
                {
                    bacnetMSTPParameters.bBACnetMSTPUsed[i] = false;
                    continue;
                }
                // Any Enable value other than exactly "1", including null, leaves the entry unused
                // while its port number is still kept.
                bacnetMSTPParameters.bBACnetMSTPUsed[i] =
                    (pcdConfig.GetValue(String.Format("MSTP_{0}", i.ToString()), "Enable") == "1");
            }

            return bacnetMSTPParameters;
        }

        /// <summary>
        /// Linear scan over all 8 entries. An entry matches only if it is used and its port equals
        /// iPort, so disabled entries holding port 0 never match. The arrays must come from
        /// GetBACnetMSTPParameters, because a default struct has null arrays and indexing them
        /// throws.
        /// </summary>
        public static bool IsBACnetMSTPUsedOnPort(BACnetMSTPParameters bacnetMSTPParameters, int iPort)
        {
            for (int i = 0; i < 8; i++)
            {
                if (bacnetMSTPParameters.bBACnetMSTPUsed[i] == true)
                {
                    if (iPort == bacnetMSTPParameters.iBACnetMSTPPort[i])
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the 8 entries is used, whatever its port. The setters call it to
        /// return early before touching any slot.
        /// </summary>
        public static bool IsBACnetMSTPUsed(BACnetMSTPParameters bacnetMSTPParameters)
        {
            for (int i = 0; i < 8; i++)
            {
                if (bacnetMSTPParameters.bBACnetMSTPUsed[i] == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks ports 100 and 110 only, so at most onboard slots 0 and 1 receive MS/TP modules on
        /// this model.
        /// </summary>
        public static bool SetBACnetMSTP_PCD1M2xx0()
        {
            //Get BACnet MS/TP Parameters.
            BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
            //Check whether any card is used for BACnet MSTP.
            if (IsBACnetMSTPUsed(bacnetMSTPParameters) == false)
                return true;

            // The running result is passed into and returned by the helper for each port, so a
            // failed write in slot 0 still makes the final result false.
            bool bResult = true;
            for (int port = 100; port < 120; port += 10)
            {
                // Assigned rather than AND-ed, because the helper already AND-s its own writes
                // into the value it is given.
                bResult = SetBACnetMSTP_On_PCD1_PCD2_Ports(
                    port, bacnetMSTPParameters, bResult);
            }

            return bResult;
        }

        /// <summary>
        /// Same pattern as SetBACnetMSTP_PCD1M2xx0, but checks ports 100, 110, 120 and 130, which
        /// covers onboard slots 0 to 3.
        /// </summary>
        public static bool SetBACnetMSTP_PCD2M5xx0()
        {
            //Get BACnet MS/TP Parameters.
            BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
            //Check whether any card is used for BACnet MSTP.
            if (IsBACnetMSTPUsed(bacnetMSTPParameters) == false)
                return true;

            bool bResult = true;
            for (int port = 100; port < 140; port += 10)
            {
                bResult = SetBACnetMSTP_On_PCD1_PCD2_Ports(
                    port, bacnetMSTPParameters, bResult);
            }

            return bResult;
        }

        /// <summary>
        /// Derives the slot from the port and acts only when port iPort itself is MS/TP. If iPort +
        /// 1 is MS/TP too, a two-channel template is placed. Otherwise a single-channel one is
        /// used. A port x1 enabled without its x0 partner places nothing, and occupied slots are
        /// skipped.
        /// </summary>
        private static bool SetBACnetMSTP_On_PCD1_PCD2_Ports(int iPort, 
            BACnetMSTPParameters bacnetMSTPParameters, bool bResult)
        {
            // Example: iPort 120 gives (120 - 100) / 10 = 2, which selects "slot2". Port 100
            // selects "slot0".
            int iSlotIndex = (iPort - 100)/10;

            //Check whether the port is used for BACnet MS/TP.
            if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iPort) == true)
            {
                //Check whether next also enabled.
                if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iPort + 1) == true)
                {
                    // Both branches build the same slot name from the index.
                    string slot = String.Format("slot{0}", iSlotIndex.ToString());
                    //Check whether the slot is None.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
                    {
                        //100 ==> 100, 101, 110, 111, S-BUS
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd2.commsmodule.pcd2f2150f110");

                        // Both channels get S-Bus and gateway ports (iPort and iPort + 1) as well
                        // as their own MS/TP port entries.
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", iPort.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", iPort.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", (iPort + 1).ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", (iPort + 1).ToString());

                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", iPort.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp2", "mstpport2", (iPort + 1).ToString());

                        // Only the two-channel branch updates the slot label. The single-channel
                        // branch below does not call UpdateLabelText.
                        UpdateLabelText("onboardslots", slot,
                            GetSlotNumberFromPort(iPort));
                    }
                }
                else //Otherwise only port x0 is enabled for BACnet MS/TP
                {
                    // Reached when port x0 is MS/TP but port x1 is not. The card then carries
                    // MS/TP on its first channel only.
                    string slot = String.Format("slot{0}", iSlotIndex.ToString());
                    //Check whether the slot is None.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
                    {
                        //BACnet MS/TP module slot_n (n= 0 ... 3) onboard comms
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", String.Format("slot{0}", iSlotIndex.ToString())),
                            "pcd2.commsmodule.pcd2f2150");

                        // Only the first channel's S-Bus, gateway and MS/TP entries are written,
                        // all with iPort.
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", iPort.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", iPort.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", iPort.ToString());
                    }
                }

            }
            // Returns the incoming result unchanged when the port is not MS/TP or the slot is
            // occupied.
            return bResult;
        }

        /// <summary>
        /// PCD3 version of the MS/TP placement. It uses the same two-channel and single-channel
        /// rules for ports 100 to 130, written inline, with a slot counter in place of the computed
        /// index and PCD3 template identifiers.
        /// </summary>
        public static bool SetBACnetMSTP_PCD3M3xx0_PCD3M5xx0_PCD3M6xx0()
        {
            //Get BACnet MS/TP Parameters.
            BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);
            //Check whether any card is used for BACnet MSTP.
            if (IsBACnetMSTPUsed(bacnetMSTPParameters) == false)
                return true;

            bool bResult = true;
            // Starts at slot0 and advances once per port step, so 100 maps to slot0, 110 to slot1,
            // 120 to slot2 and 130 to slot3.
            int iSlotNo = 0;
            for (int port = 100; port < 140; port += 10)
            {
                // Both channels of the card are MS/TP, so the two-channel template is used.
                // Example: ports 110 and 111 both enabled fill slot1.
                if ((IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, port) == true) &&
                    (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, port + 1) == true))
                {
                    // The slot name is built from the counter, which always matches the port being
                    // checked.
                    string slot = String.Format("slot{0}", iSlotNo.ToString());
                    //Check whether the slot is None.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
                    {
                        //PCD3F215
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slot), "pcd3.commsmodule.pcd3f215f110");

                        // Writes S-Bus and gateway entries for port and port + 1, then both MS/TP
                        // port entries, matching the PCD1/PCD2 helper.
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", port.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", port.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus2", "port2", (port + 1).ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus2", "portgateway2", (port + 1).ToString());

                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", port.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp2", "mstpport2", (port + 1).ToString());

                        UpdateLabelText("onboardslots", slot,
                            GetSlotNumberFromPort(port));
                    }
                }
                else if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, port) == true)
                {
                    // Reached when only port x0 is MS/TP. As in the helper, no label update is
                    // made in this case.
                    string slot = String.Format("slot{0}", iSlotNo.ToString());
                    //Check whether the slot is None.
                    if (String.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + slot)) == true)
                    {
                        //PCD3F215
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", String.Format("slot{0}", iSlotNo.ToString())), "pcd3.commsmodule.pcd3f215");

                        // Single-channel case: only the first channel's entries are written.
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "serialsbus", "port", port.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "gatewayserialsbus", "portgateway", port.ToString());
                        bResult &= DevTool.SetStringProperty("onboardslots", slot, "mstp", "mstpport", port.ToString());
                    }
                }
                // Incremented on every pass, including ports with no MS/TP, so the slot never
                // falls out of step with the port.
                iSlotNo += 1;
            }

            return bResult;
        }

        /// <summary>
        /// Structure which contains BACnet IP Parameters.
        /// </summary>
        public struct BACnetParameters
        {
            /// <summary>
            /// Whether the BACnet IP is enabled or not.
            /// </summary>
            public bool bEnabled;
            /// <summary>
            /// The slot or memory slot in which BACnet IP memory card must be placed.
            /// </summary>
            public string sLocation;
        }

        /// <summary>
        /// Starts disabled with an empty location and returns that for a null config. It is enabled
        /// only when BACnet/NCEnable is exactly "1", and Location is read only in that case, so a
        /// disabled result always carries an empty location.
        /// </summary>
        public static BACnetParameters GetBACnetParameters(IniStructure pcdConfig)
        {
            BACnetParameters bacnetParameters = new BACnetParameters();

            bacnetParameters.bEnabled = false;
            bacnetParameters.sLocation = String.Empty;

            if (pcdConfig == null) return bacnetParameters;

            // Any value other than "1" disables BACnet IP, and SetBACnetMemoryModule then returns
            // success.
            bacnetParameters.bEnabled = (pcdConfig.GetValue("BACnet", "NCEnable") == "1");

            if (bacnetParameters.bEnabled == false)
                return bacnetParameters;

            // Stored exactly as read. SetBACnetMemoryModule matches it against exact,
            // case-sensitive strings.
            bacnetParameters.sLocation =
                pcdConfig.GetValue("BACnet", "Location");

            return bacnetParameters;
        }

        /// <summary>
        /// Places the BACnet memory module in the configured slot.
        /// </summary>
        /// <param name="bOnMemorySlots">PCD1, PCD2 and PCD3 devices whether they have memory slots.</param>
        /// <param name="bOnOnboardSlots">PCD3 Devices only.</param>
        public static bool SetBACnetMemoryModule(bool bOnMemorySlots, bool bOnOnboardSlots)
        {
            // Settings come from pcdConfig. A null config yields a disabled result and therefore
            // success.
            BACnetParameters bacnetParameters = GetBACnetParameters(pcdConfig);

            //If BACnet is not enabled, just return as Success.
            if (bacnetParameters.bEnabled == false)
                return true;

            // "M1" and "M2" address memory slots 0 and 1 and need bOnMemorySlots. "Slot 0" to
            // "Slot 3" address onboard slots and need bOnOnboardSlots. Unlike the PPP and MS/TP
            // setters, no check for existing slot content is made before placing.
            switch (bacnetParameters.sLocation)
            {
                // Example: "M1" with bOnMemorySlots true places the memory module in memoryslots
                // slot0.
                case "M1":
                    if (bOnMemorySlots == true) //PCD1 and PCD2.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("memoryslots", "slot0"),
                            "pcd7.memorymodule.pcd7r562");
                    else
                    {
                        // The location is valid text but the device type does not support it. The
                        // failure is returned at once, so nothing is placed.
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                case "M2":
                    if (bOnMemorySlots == true) //PCD1 and PCD2.
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("memoryslots", "slot1"),
                            "pcd7.memorymodule.pcd7r562");
                    else
                    {
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                // Example: "Slot 0" with bOnOnboardSlots true places the PCD3 memory module in
                // onboardslots slot0. With the flag false, the method fails.
                case "Slot 0":
                    if (bOnOnboardSlots == true) //PCD3
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot0"),
                            "pcd3.memorymodule.pcd3r562");
                    else
                    {
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                case "Slot 1":
                    if (bOnOnboardSlots == true) //PCD3
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot1"),
                            "pcd3.memorymodule.pcd3r562");
                    else
                    {
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                case "Slot 2":
                    if (bOnOnboardSlots == true) //PCD3
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot2"),
                            "pcd3.memorymodule.pcd3r562");
                    else
                    {
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                case "Slot 3":
                    if (bOnOnboardSlots == true) //PCD3
                        objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot3"),
                            "pcd3.memorymodule.pcd3r562");
                    else
                    {
                        Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                            "Info : BACnet memory cannot be set on the slot '{0}'.", bacnetParameters.sLocation));
                        return false;
                    }
                    break;
                // Any other text fails, including variants such as "slot 0" or "M3", since the
                // switch compares strings exactly.
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                        "Info : Invalid BACnet IP slot number '{0}'", bacnetParameters.sLocation));
                    return false;
            }

            // Reached only after a module has been placed for one of the six recognised locations.
            return true;
        }

        /// <summary>
        /// Structure which contains SBus Energy Parameters.
        /// </summary>
        public struct SBusEnergyParameters
        {
            /// <summary>
            /// Whether the SBus Energy is enabled or not.
            /// </summary>
            public bool bEnabled;
            /// <summary>
            /// The port or slot in which SBus Energy module must be placed.
            /// </summary>
            public int iPort;
        }

        /// <summary>
        /// Reads SBusEnergy/Port and SBusEnergy/Enable. If Port does not parse, the result is
        /// disabled with iPort 0, because TryParse stores 0 on failure. Otherwise the feature is
        /// enabled only when Enable is exactly "1".
        /// </summary>
        public static SBusEnergyParameters GetSBusEnergyParameters(IniStructure pcdConfig)
        {
            SBusEnergyParameters sbusEnergyParameters = new SBusEnergyParameters();

            sbusEnergyParameters.bEnabled = false;
            sbusEnergyParameters.iPort = 0;
            if (pcdConfig == null) return sbusEnergyParameters;

            // Port is checked first, so Enable is never read when Port is missing or not numeric.
            if (Int32.TryParse(pcdConfig.GetValue("SBusEnergy", "Port"), out sbusEnergyParameters.iPort) == false)
                return sbusEnergyParameters;
            sbusEnergyParameters.bEnabled = (pcdConfig.GetValue("SBusEnergy", "Enable") == "1");

            return sbusEnergyParameters;
        }

        /// <summary>
        /// This is used to convert the SBus Energy module of PCD1Mxxx0 to PG5
        /// </summary>
        public static bool SetSBusEnergyModules_PCD1Mxxx0()
        {
            //Get the SBus Energy parameters.
            SBusEnergyParameters sbusEnergyParameters = GetSBusEnergyParameters(pcdConfig);
            //If SBus Energy not enabled, just return.
            if (sbusEnergyParameters.bEnabled == false) return true;

            // Port 0 adds nothing, port 1 uses onboardcomms socketA, and any other value is logged
            // and returns false. There is no check for existing content before placing.
            switch (sbusEnergyParameters.iPort)
            {
                case 0:
                    break; //No SBus Energy Module to add.
                // Example: Port=1 and Enable=1 place the S-Bus energy module in socketA and return
                // true.
                case 1:
                    //Put the SBus Energy module on socket A.
                    objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110s");
                    break;
                default:
                    Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, String.Format(
                        "Info : Invalid SBus Energy slot number '{0}'", sbusEnergyParameters.iPort.ToString()));
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Structure which contains TCP/IP Parameters.
        /// </summary>
        public struct TCPIPParameters
        {
            //.ini file related property names.
            public string sIPPGUPort;
            public string sDHCP;
            public string sIPSlot;
            public string sIPNode;
            public string sIPAddress;
            public string sIPSubnetMask;
            public string sIPGateway;
            public string sIPClientFlags;
            public string sIPServerFlags;
        }

        /// <summary>
        /// Reads every field from the IPModule section of iniConfig rather than pcdConfig. The
        /// struct is declared without new, so each field must be assigned before it is returned.
        /// Empty PGU port, DHCP and node values default to "0". The other fields keep whatever
        /// GetValue returned.
        /// </summary>
        public static TCPIPParameters GetTCPIPParameters()
        {
            TCPIPParameters tcpipParameters;
            tcpipParameters.sIPPGUPort = iniConfig.GetValue("IPModule", "IPPguPort");
            tcpipParameters.sDHCP = iniConfig.GetValue("IPModule", "IPDHCP");
            tcpipParameters.sIPSlot = iniConfig.GetValue("IPModule", "IPSlot");
            tcpipParameters.sIPNode = iniConfig.GetValue("IPModule", "IPNode");
            tcpipParameters.sIPAddress = iniConfig.GetValue("IPModule", "IPAddress");
            tcpipParameters.sIPSubnetMask = iniConfig.GetValue("IPModule", "IPSubnetMask");
            tcpipParameters.sIPGateway = iniConfig.GetValue("IPModule", "IPGateway");
            tcpipParameters.sIPClientFlags = iniConfig.GetValue("IPModule", "IPClientFlags");
            tcpipParameters.sIPServerFlags = iniConfig.GetValue("IPModule", "IPServerFlags");

            // With the "0" default, SetIPProperties treats a missing PGU port as PGU 0 and writes
            // it directly.
            if (String.IsNullOrEmpty(tcpipParameters.sIPPGUPort)) tcpipParameters.sIPPGUPort = "0";
            if (String.IsNullOrEmpty(tcpipParameters.sDHCP)) tcpipParameters.sDHCP = "0";
            if (String.IsNullOrEmpty(tcpipParameters.sIPNode)) tcpipParameters.sIPNode = "0";

            return tcpipParameters;
        }

        /// <summary>
        /// Reads the same keys from the IPModule2 section. No "0" defaults are applied, so empty or
        /// null values are passed on as read.
        /// </summary>
        public static TCPIPParameters GetTCPIPParameters2()
        {
            TCPIPParameters tcpipParameters;
            tcpipParameters.sIPPGUPort = iniConfig.GetValue("IPModule2", "IPPguPort");
            tcpipParameters.sDHCP = iniConfig.GetValue("IPModule2", "IPDHCP");
            tcpipParameters.sIPSlot = iniConfig.GetValue("IPModule2", "IPSlot");
            tcpipParameters.sIPNode = iniConfig.GetValue("IPModule2", "IPNode");
            tcpipParameters.sIPAddress = iniConfig.GetValue("IPModule2", "IPAddress");
            tcpipParameters.sIPSubnetMask = iniConfig.GetValue("IPModule2", "IPSubnetMask");
            tcpipParameters.sIPGateway = iniConfig.GetValue("IPModule2", "IPGateway");
            tcpipParameters.sIPClientFlags = iniConfig.GetValue("IPModule2", "IPClientFlags");
            tcpipParameters.sIPServerFlags = iniConfig.GetValue("IPModule2", "IPServerFlags");

            return tcpipParameters;
        }

        /// <summary>
        /// Writes the values to the sSlot node under onboardcomms and always enables TCP/IP. The
        /// PGU settings go to the "ethernet" node whatever sSlot is. PGU "0" or "1" is copied
        /// straight in. Any other value falls back to SBusIp/PGU in pcdConfig.
        /// </summary>
        private static bool SetIPProperties(string sSlot, TCPIPParameters tcpipParameters)
        {
            // Each write is AND-ed in, so all writes run and any failure makes the result false.
            bool bResult = true;
            //Set Ethernet parameters.
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "enabledtcpip", "1");
            // The node, DHCP, address, mask and gateway strings are written unchanged. No
            // validation or formatting is done here.
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "ethersbus", "ipnode", tcpipParameters.sIPNode);
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "enableddhcp", tcpipParameters.sDHCP);
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "ipaddress", tcpipParameters.sIPAddress);
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "subnetmask", tcpipParameters.sIPSubnetMask);
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "defaultrouter", tcpipParameters.sIPGateway);

            //Is it PGU 0 or PGU 1
            if ((tcpipParameters.sIPPGUPort == "0") || (tcpipParameters.sIPPGUPort == "1"))
            {
                //Set as PGU if PGU '0' or '1' is set.
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", tcpipParameters.sIPPGUPort);
                // porttype receives the same value as pgutcpip.
                bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", tcpipParameters.sIPPGUPort);
            }
            else if (pcdConfig != null)
            {
                // Only reached when the PGU port is neither "0" nor "1" and pcdConfig exists. With
                // a null pcdConfig, no PGU property is written.
                String sTmp = null;
                //Otherwise It must be PGU 'A' of 'B' For PCD3 and PCD1/2 devices.
                if ((sTmp = pcdConfig.GetValue("SBusIp", "PGU")) != null)
                {
                    // Runs only when SBusIp/PGU exists. Its value is copied into both PGU
                    // properties unchanged.
                    bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", sTmp);
                    bResult &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", sTmp);
                }
            }

            // Client and server flags are joined with a semicolon, for example "A" and "B" give
            // "A;B". Two empty values give ";".
            bResult &= DevTool.SetStringProperty("onboardcomms", sSlot, "ethersbus", "networkgroups",
                    (tcpipParameters.sIPClientFlags + ";" + tcpipParameters.sIPServerFlags));

            // The result is true only if every attempted write succeeded.
            return bResult;
        }
    }
}
