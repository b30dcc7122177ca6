/*
 * Translates the gateway section of the ini configuration into device-configuration properties for
 * several controller families, one public method per family. Each public method returns true
 * straight away unless the "SbusGateway"/"GatewayUsed" value is exactly "1". Otherwise it reads
 * the gateway parameters once and switches on their port number to pick a target node. For that
 * node it places a comms module in a socket or slot when needed, writes port ids, and then writes
 * the gateway and timing settings. Success is folded together with &=, and any port number a
 * method does not handle is traced and makes it return false.
 */
using System.Diagnostics;

using ElveRo.PG5;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
	/// <summary>
	/// Use to merge the ini and the xml file 
	/// </summary>
	public static partial class IniToXmlTools
	{
		#region Set moudule

		/// <summary>
		/// Handles ports 0 to 5. Port 0 is the onboard rs232 node, port 1 is socketA, ports 2 and 3
		/// are the two channels of socketB1, and ports 4 and 5 are the two channels of socketB2.
		/// Unlike the later methods, it writes the enable flag and break length itself through
		/// DevTool.SetStringProperty rather than calling SetSerialGateway. A disabled gateway
		/// counts as success, so callers get true when there is nothing to configure.
		/// </summary>
		public static bool SetSBusGateway_PCD2M170()
		{
			#region Get the sbus gateway information

			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;


			// The parameters are read only after the enable check, so a configuration without a
			// gateway never reaches GetSBusGatewayInfos.
			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
																
			#endregion

			// Starts as true and is combined with &= after every write. The right-hand side of &=
			// is always evaluated, so a failed write does not stop the writes after it. The method
			// still returns false if any one of them failed.
			bool bSuccess = true;

			#region Set the correct node

			// iPort selects both the node and which property set is used. Even-numbered ports in
			// the B sockets use the first channel, and odd ones use the "2"-suffixed second
			// channel.
			switch (serialGatewayParameters.iPort)																
			{
				case 0:
					#region SbusPort 0

					// The rs232 port is onboard, so no module is placed before enabling the
					// gateway on it.
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "rs232", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "rs232", "timingserialsbus", "breaklength", serialGatewayParameters.sBreakLength);

					// Timing is written after the gateway enable and break length, on the same
					// node. SetSerialTiming receives only the timing part of the parameters.
					bSuccess &= SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
					break;
					#endregion

				// socketA gets its module without first checking whether the slot is empty. The
				// sockets in cases 2 to 5 are only filled when GetSlotContents returns null or
				// empty.
				case 1:
					#region Sbus on port A

					//Initialize the socket with the module
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");

					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketA", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketA", "timingserialsbus", "breaklength", serialGatewayParameters.sBreakLength);

					bSuccess &= SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
					break;
					#endregion

				case 2:
					#region Sbus on port B

					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB1")))
					{
						// The module is placed only when the socket is empty, so a module already
						// configured there is kept. The gateway properties below are then written
						// into whatever module occupies socketB1.
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
					}

					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "timingserialsbus", "breaklength", serialGatewayParameters.sBreakLength);

					bSuccess &= SetSerialTiming("onboardcomms", "socketB1", serialGatewayParameters.timing);
					
					break;
				#endregion

				case 3:
					#region Sbus on port B2

					// Port 3 shares socketB1 with port 2. The same empty-slot check applies, so
					// whichever of the two ports is configured first places the module.
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB1")))
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
					}
					
					// The second channel uses the "gatewayserialsbus2"/"timingserialsbus2" groups
					// and "2"-suffixed keys. SetSerialTiming2 follows, so port 3 never touches the
					// first channel's settings.
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "gatewayserialsbus2", "enabledgatewayserialsbus2", "1");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "timingserialsbus2", "breaklength2", serialGatewayParameters.sBreakLength);

					bSuccess &= SetSerialTiming2("onboardcomms", "socketB1", serialGatewayParameters.timing);
					break;
					#endregion


				case 4:
					#region Sbus on port B3

					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB2")))
					{
						// Port ids "4" and "5" are written only when this call places the module.
						// They bind both channels of socketB2 to ports 4 and 5, whichever of the
						// two ports triggered the placement. When the slot was already filled, the
						// existing ids are left as they are.
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f520");

						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					}

					// Port 4 is the first channel of socketB2, so only the non-suffixed gateway
					// group is enabled.
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "enabledgatewayserialsbus", "1");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "timingserialsbus", "breaklength", serialGatewayParameters.sBreakLength);

					bSuccess &= SetSerialTiming("onboardcomms", "socketB2", serialGatewayParameters.timing);
					break;
					#endregion


				case 5:
					#region Sbus on port B4

					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB2")))
					{
						// Same placement and port-id setup as case 4. Configuring port 5 on an
						// empty socketB2 still assigns port 4 to the first channel.
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f520");

						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					}

					//Set the port to use in the gateway
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "enabledgatewayserialsbus2", "1");
					// The break length goes into "breaklength2" so that the first channel's value,
					// possibly set by port 4, is not overwritten.
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "timingserialsbus2", "breaklength2", serialGatewayParameters.sBreakLength);
					
					bSuccess &= SetSerialTiming2("onboardcomms", "socketB2", serialGatewayParameters.timing);
					break;
					#endregion


				default:
					#region Invalid case
					
					// The trace line is written only when the TraceInfo switch is on. Either way
					// bSuccess is forced to false, which discards anything accumulated so far.
					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;

					#endregion
			}


			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Handles ports 0 to 6 on the same nodes as the 170 variant, and adds port 6 on the
		/// onboard rs485 node. The gateway settings go through SetSerialGateway for first channels
		/// and SetSerialGateway22 for second channels, each taking the whole parameter set.
		/// </summary>
		public static bool SetSBusGateway_PCD2M480()
		{
			#region Get the SBUS gateway informations

			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;

			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
			
			#endregion

			bool bSuccess = true;

			#region Set the correct node

			// Ports 0, 1 and 6 are fixed onboard nodes. Ports 2 and 3 share socketB1, and ports 4
			// and 5 share socketB2.
			switch (serialGatewayParameters.iPort)																
			{
				case 0:
				#region SbusPort 0
					// SetSerialGateway receives the full parameter set, while timing is still
					// written separately through SetSerialTiming.
					bSuccess &= SetSerialGateway("onboardcomms", "rs232", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "rs232", serialGatewayParameters.timing);
					break;
				#endregion

				case 1:
				#region Sbus on port A
					//Initialize the socket with the module
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
					
					bSuccess &= SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
					break;
				#endregion

				case 2:
				#region Sbus on port B
					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB1")))
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
					}

					bSuccess &= SetSerialGateway("onboardcomms", "socketB1", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "socketB1", serialGatewayParameters.timing);

					break;
				#endregion
				
				case 3:
				#region Sbus on port B2
					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB1")))
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd2.commsmodule.pcd2f520");
					}
					
					// Second channel of socketB1: the SetSerialGateway22/SetSerialTiming2 pair
					// targets the "2" property groups.
					bSuccess &= SetSerialGateway22("onboardcomms", "socketB1", serialGatewayParameters); 
					bSuccess &= SetSerialTiming2("onboardcomms", "socketB1", serialGatewayParameters.timing);
					break;
				#endregion


				case 4:
				#region Sbus on port B3
					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB2")))
					{
						// Placing the module in an empty socketB2 also assigns ports 4 and 5 to
						// its two channels.
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f520");

						DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
						DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
						DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
						DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					}

					bSuccess &= SetSerialGateway("onboardcomms", "socketB2", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "socketB2", serialGatewayParameters.timing);    
					
					break;
				#endregion


				case 5:
				#region Sbus on port B4
					//Initialize the socket with the module
					if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardcomms.socketB2")))
					{
						// Case 5 repeats the socketB2 placement. Whichever of ports 4 or 5 is
						// configured first leaves both channel ids set.
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd2.commsmodule.pcd2f520");

						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus", "port", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus", "portgateway", "4");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "serialsbus2", "port2", "5");
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "gatewayserialsbus2", "portgateway2", "5");
					}

					// Port 5 is the second channel of socketB2, hence the "22"/"2" variants.
					bSuccess &= SetSerialGateway22("onboardcomms", "socketB2", serialGatewayParameters); 
					bSuccess &= SetSerialTiming2("onboardcomms", "socketB2", serialGatewayParameters.timing);
					break;
				#endregion
				case 6:
				#region Sbus on port LiF
					// Port 6 is an onboard rs485 node, so no module is placed.
					bSuccess &= SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
					break;
				#endregion
				default:
				#region Invalid case
					// Any iPort outside 0 to 6 ends up here and makes the method return false.
					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;
				#endregion
			}

			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Ports 0 (rs485), 1 (socketA) and 2 (snet) are fixed onboard nodes. Ports 100 to 131
		/// address expansion slots, and each slot carries an even/odd pair of ports handled by a
		/// shared helper. The bluetooth parameters are read here and passed down, because the slot
		/// helpers use them to choose a module type.
		/// </summary>
		public static bool SetSBusGateway_PCD2M4560()
		{
			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;

			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
			IniToXmlTools.PPPParameters pppParameters = GetPPPParameters();
			// GetBluetoothParameters takes the shared pcdConfig. It is read before the switch even
			// though only the slot cases pass it on.
			IniToXmlTools.BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
																
			bool bSuccess = true;

			#region Set the correct node

			switch (serialGatewayParameters.iPort)																
			{
				case 0:
					#region SbusPort 0

					bSuccess &= SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
					break;
				#endregion

				case 1:
					#region Sbus on port A (Serial)

					// socketA is filled unconditionally, with a module type string that differs
					// from the one the other methods use for socketA.
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110s");
					
					bSuccess &= SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);

					break;
					#endregion

				case 2:
					#region Sbus on port SNet

					// snet is configured like a serial port through the same gateway and timing
					// helpers.
					bSuccess &= SetSerialGateway("onboardcomms", "snet", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "snet", serialGatewayParameters.timing);
					break;
					#endregion

				// SBUS Gateway on onboard Module
				case 100:
				// 100, 110, 120 and 130 are the first port of each slot. The helper derives the
				// slot from the port number and checks the following port (for example 111 for
				// 110) to choose the module.
				case 110:
				case 120:
				case 130:
				#region Sbus on port 1, 11, 21 or 31 on onboard Module (Serial)
					// iPort is passed separately as well as inside serialGatewayParameters. The
					// helper uses the separate argument to compute the slot and port pair.
					bSuccess &= SetSBusGatewayForPort1x0_PCD2M5(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
					break;
				#endregion

				case 101:
				case 111:
				case 121:
				// 101, 111, 121 and 131 are the second port of a slot. The helper treats the port
				// just below (for example 130 for 131) as the first channel.
				case 131:
				#region Sbus on port 1, 11, 21 or 31 on second slot (Serial)
					bSuccess &= SetSBusGatewayForPort1x1_PCD2M5(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
					break;
				#endregion

				default:
				#region Invalid case

					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;

				#endregion
			}

			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Handles port 0 on the combined rs232rs485 node, port 1 on socketA1, port 2 on socketA2,
		/// port 3 on snet, and the same 100 to 131 slot ports as the 4560 variant. Port 0 also
		/// chooses the electrical port type from a separate ini key before the gateway is
		/// configured.
		/// </summary>
		public static bool SetSBusGateway_PCD2M5xx0()
		{
			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;

			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
			IniToXmlTools.BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);

			bool bSuccess = true;

			#region Set the correct node

			switch (serialGatewayParameters.iPort)
			{
				case 0:
				#region SbusPort 0
					{
						// Only an exact "1" selects rs485. Any other value of "PguIsRS485" sets
						// the port type to rs232. The port type is written before the gateway
						// settings on the same node.
						if (iniConfig.GetValue("SbusPgu", "PguIsRS485") == "1")
						{
							//If the port is defined as PGU
							bSuccess &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", "rs485");
						}
						else
						{
							bSuccess &= DevTool.SetStringProperty("onboardcomms", "rs232rs485", "general", "porttype", "rs232");
						}

						bSuccess &= SetSerialGateway("onboardcomms", "rs232rs485", serialGatewayParameters);
						bSuccess &= SetSerialTiming("onboardcomms", "rs232rs485", serialGatewayParameters.timing);
						break;
					}
				#endregion

				case 1:
				#region onboard port A
					//Initialize the socket with the module
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA1"), "pcd7.commsmodule.pcd7f110");
					
					bSuccess &= SetSerialGateway("onboardcomms", "socketA1", serialGatewayParameters);
					bSuccess &= SetSerialTiming("onboardcomms", "socketA1", serialGatewayParameters.timing);
					break;
				#endregion

				case 2:
				#region onboard port B
				//Initialize the socket with the module
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA2"), "pcd7.commsmodule.pcd7f110");
				
				//Set the port to use in the gateway
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketA2", "serialsbus", "port", "2");
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketA2", "gatewayserialsbus", "portgateway", "2");
				
				//Set the correct port
				bSuccess &= SetSerialGateway("onboardcomms", "socketA2", serialGatewayParameters);
				bSuccess &= SetSerialTiming("onboardcomms", "socketA2", serialGatewayParameters.timing);

				break;
				#endregion

				case 3:
					// Case 3 writes to snet with no module placement, as snet is an onboard node
					// here.
					bSuccess &= SetSerialGateway("onboardcomms", "snet", serialGatewayParameters);
					bSuccess &= SetSerialTiming("onboardcomms", "snet", serialGatewayParameters.timing);
					break;
				// SBUS Gateway on onboard Module
				case 100:
				case 110:
				case 120:
				case 130:
				#region  Sbus on port LAN, 10, 11, 12 or 13 on onboard Module (Serial)
					// Shares the first-port slot helper with the 4560 variant, so both families
					// get the same module types for slot ports.
					bSuccess &= SetSBusGatewayForPort1x0_PCD2M5(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
					break;
				#endregion

				case 101:
				case 111:
				case 121:
				case 131:
				#region  Sbus on port 1, 11, 21 or 31 on onboard Module (Serial)
					// The second-port cases go to the 1x1 helper, which configures the second
					// channel of the slot's module.
					bSuccess &= SetSBusGatewayForPort1x1_PCD2M5(serialGatewayParameters.iPort, serialGatewayParameters, bluetoothParameters);
					break;
				#endregion


				default:
				#region Invalid case
					// Ports not listed, including 4 to 99, end here and make the method return
					// false.
					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;
				#endregion
			}


			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Configures the gateway on the first channel of an expansion slot. If the slot is empty,
		/// it picks a module according to what the companion port (iGatewayPort + 1) is used for.
		/// Bluetooth is checked first, then PPP, then BACnet MS/TP, and otherwise a plain module is
		/// used. So when two of them claim the same port, the earlier check decides. For example,
		/// iGatewayPort 110 gives port1 "110" and port2 "111".
		/// </summary>
		private static bool SetSBusGatewayForPort1x0_PCD2M5(int iGatewayPort, IniToXmlTools.SerialGatewayParameters serialGatewayParameters, IniToXmlTools.BluetoothParameters bluetoothParameters)
		{
			// The slot name comes only from the port number, so 110 and 111 resolve through
			// GetSlotNameFromPort and are expected to name the same slot.
			string strSlotName = GetSlotNameFromPort(iGatewayPort);

			bool bSuccess = true;

			// Module choice and port ids are set only on an empty slot. An existing module is kept
			// with its ids, and only the gateway and timing settings at the end are written into
			// it.
			if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
			{
				// PPP and MS/TP parameters are read only here, because they matter only when
				// choosing a module.
				IniToXmlTools.PPPParameters pppParameters = GetPPPParameters();
				IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

				string port1 = iGatewayPort.ToString();
				string port2 = (iGatewayPort + 1).ToString();

				if (IsBluetoothUsedOnPort(bluetoothParameters, iGatewayPort + 1))
				{
					// Bluetooth modem with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2100f160");
					// In the bluetooth branch, the bluetooth config, PPP, plain second-channel and
					// gateway second-channel ids all point at port2.
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "bt_config", "bt_configportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iGatewayPort + 1)
				{
					// PPP modem with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2100f121");
					// The PPP branch binds PPP, modem and the second-channel ids to port2, the
					// port that matched iPPPPort.
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "modem2", "portmodem2", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iGatewayPort + 1))
				{
					// BACnet MSTP with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2150f110");
					// The MS/TP branch assigns both channels: "mstpport" to port1 and "mstpport2"
					// to port2.
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", port1);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp2", "mstpport2", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else
				{
					// With no other use of port2, a plain module is placed and no second-channel
					// ids are written.
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2100");
				}

				// Written after the branch for every module type, so the slot's first channel is
				// always bound to the gateway port itself.
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", port1);
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", port1);

				// The label is refreshed with the slot number derived from the same port number.
				UpdateLabelText("onboardslots", strSlotName, GetSlotNumberFromPort(iGatewayPort));
			}

			// These calls run whether or not the slot was empty. They target the first channel,
			// because this helper serves only ports ending in 0.
			bSuccess &= SetSerialGateway("onboardslots", strSlotName, serialGatewayParameters);
			bSuccess &= SetSerialTiming("onboardslots", strSlotName, serialGatewayParameters.timing);

			return bSuccess;
		}

		/// <summary>
		/// Mirror of the 1x0 helper for a gateway on a slot's second channel, for example
		/// iGatewayPort 131 giving port1 "130" and port2 "131". On an empty slot it checks the
		/// companion port iGatewayPort - 1 for PPP and then for BACnet MS/TP, with no bluetooth
		/// check. The PPP branch and the fallback place the same module type string. The PPP branch
		/// additionally binds the PPP and modem ids to port1.
		/// </summary>
		private static bool SetSBusGatewayForPort1x1_PCD2M5(int iGatewayPort, IniToXmlTools.SerialGatewayParameters serialGatewayParameters, IniToXmlTools.BluetoothParameters bluetoothParameters)
		{
			string strSlotName = GetSlotNameFromPort(iGatewayPort);

			bool bSuccess = true;

			if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
			{
				IniToXmlTools.PPPParameters pppParameters = GetPPPParameters();
				IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

				// port1 is the companion port below the gateway port, and port2 is the gateway
				// port itself.
				string port1 = (iGatewayPort-1).ToString();
				string port2 = iGatewayPort.ToString();

				// Here PPP is checked before MS/TP, whereas the 1x0 helper checks bluetooth first.
				if(pppParameters.bPPPUsed && pppParameters.iPPPPort == iGatewayPort-1)
				{
					// PPP modem with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2210f110");
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", port1);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "modem", "portmodem", port1);
				}
				else if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iGatewayPort-1))
				{
					// BACnet MSTP with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2150f110");
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", port1);
					// Both MS/TP channel ids are written, matching the order used in the 1x0
					// helper.
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp2", "mstpport2", port2);
				}
				else
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd2.commsmodule.pcd2f2210f110");
				}

				// In this helper, both channels' port ids are written after the branch for every
				// module type. In the 1x0 helper, the second channel is written only in the
				// special branches.
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", port1);
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", port1);
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port2", port2);
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);

				UpdateLabelText("onboardslots", strSlotName, GetSlotNumberFromPort(iGatewayPort));
			}

			// The second-channel variants are used because the gateway port is port2 of the slot.
			bSuccess &= SetSerialGateway22("onboardslots", strSlotName, serialGatewayParameters);
			bSuccess &= SetSerialTiming2("onboardslots", strSlotName, serialGatewayParameters.timing);

			return bSuccess;
		}

		/// <summary>
		/// Only two ports are handled: 1 on socketA and 2 on the onboard rs485 node. Port 0 and
		/// every other value fall to the default case and return false. The bluetooth parameters
		/// are read but not passed on by either case.
		/// </summary>
		public static bool SetSBusGateway_PCD3M20x0xx_PCD3M21x0xx()
		{
			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;

			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
			IniToXmlTools.BluetoothParameters bluetoothParameters = GetBluetoothParameters(pcdConfig);
																
			bool bSuccess = true;

			#region Set the correct node

			switch (serialGatewayParameters.iPort)																
			{
				case 1:
				#region Sbus on port A
					//Initialize the socket with the module
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
					
					// socketA is filled with the module unconditionally before the gateway and
					// timing writes.
					bSuccess &= SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters);
					bSuccess &= SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
					break;
				#endregion

				case 2:
				#region Sbus on port RS485
					// Port 2 targets the onboard rs485 node, so no module placement is needed.
					bSuccess &= SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
					break;
				#endregion

				default:
				#region Invalid case
					// Unhandled ports, including 0, are traced and make the method return false.
					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;
				#endregion
			}


			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Uses the same port mapping as the PCD3M20/21 method, 1 to socketA and 2 to rs485,
		/// without reading bluetooth parameters.
		/// </summary>
		public static bool SetSBusGateway_PCD3M22x0xx()
		{
			//Getting the gateway informations and initialize the good Socket or serial port with the required module
			if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
				return true;

			IniToXmlTools.SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();
																
			bool bSuccess = true;

			#region Set the correct node

			switch (serialGatewayParameters.iPort)																
			{
				case 1:
				#region Sbus on port A
					//Initialize the socket with the module
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
					
					// Same socketA handling as the previous method: the module is placed, then the
					// gateway and timing are written.
					bSuccess &= SetSerialGateway("onboardcomms", "socketA", serialGatewayParameters);
					bSuccess &= SetSerialTiming("onboardcomms", "socketA", serialGatewayParameters.timing);
					break;
				#endregion

				case 2:
				#region Sbus on port RS485
					bSuccess &= SetSerialGateway("onboardcomms", "rs485", serialGatewayParameters); 
					bSuccess &= SetSerialTiming("onboardcomms", "rs485", serialGatewayParameters.timing);
					break;
				#endregion

				default:
				#region Invalid case
					// Any other port value returns false.
					Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialGatewayParameters.iPort.ToString()));
					bSuccess = false;
					break;
				#endregion
			}


			#endregion

			return bSuccess;
		}

		/// <summary>
		/// Same control flow as SetSBusGatewayForPort1x0_PCD2M5: the companion port iGatewayPort +
		/// 1 decides the module on an empty slot, in the order bluetooth, then PPP, then MS/TP,
		/// then plain. It places modules from a different family's set of type strings.
		/// </summary>
		private static bool SetSBusGatewayOnPort1x0_PCD3M(int iGatewayPort, IniToXmlTools.SerialGatewayParameters serialGatewayParameters, IniToXmlTools.BluetoothParameters bluetoothParameters)
		{
			string strSlotName = GetSlotNameFromPort(iGatewayPort);

			bool bSuccess = true;

			if (string.IsNullOrEmpty(DevTool.GetSlotContents("onboardslots." + strSlotName)))
			{
				IniToXmlTools.PPPParameters pppParameters = GetPPPParameters();
				IniToXmlTools.BACnetMSTPParameters bacnetMSTPParameters = GetBACnetMSTPParameters(pcdConfig);

				string port1 = iGatewayPort.ToString();
				// For example, iGatewayPort 120 gives port1 "120" for the gateway channel and
				// port2 "121" for the companion channel.
				string port2 = (iGatewayPort + 1).ToString();

				if (IsBluetoothUsedOnPort(bluetoothParameters, iGatewayPort + 1))
				{
					// Bluetooth modem with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f210f160");
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "bt_config", "bt_configportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iGatewayPort + 1)
				{
					// PPP modem with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f210f121");
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "ppp", "pppportid", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "modem2", "portmodem2", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else if (IsBACnetMSTPUsedOnPort(bacnetMSTPParameters, iGatewayPort + 1))
				{
					// BACnet MSTP with RS232 gateway
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f215f110");
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp", "mstpport", port1);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "mstp2", "mstpport2", port2);
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus2", "port", port2);
					// The MS/TP branch also binds the second channel's plain and gateway ids to
					// port2, as in the other family's helper.
					bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus2", "portgateway2", port2);
				}
				else
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", strSlotName), "pcd3.commsmodule.pcd3f210");
				}

				// The first-channel ids are written for every module type chosen above, but only
				// when this call filled the slot.
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "serialsbus", "port", port1);
				bSuccess &= DevTool.SetStringProperty("onboardslots", strSlotName, "gatewayserialsbus", "portgateway", port1);

				UpdateLabelText("onboardslots", strSlotName, GetSlotNumberFromPort(iGatewayPort));
			}

			// The gateway and timing are written even when the slot already held a module, and
			// they go into the first channel.
			bSuccess &= SetSerialGateway("onboardslots", strSlotName, serialGatewayParameters);
			bSuccess &= SetSerialTiming("onboardslots", strSlotName, serialGatewayParameters.timing);

			return bSuccess;
		}

		#endregion

	}
}
