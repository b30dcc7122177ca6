/*
 * Configures the onboard communication slots of a device XML configuration from parameters read
 * out of the INI data. Each slot has two ports, and a comms module object is picked for it
 * according to which functions use those ports: modem, Bluetooth, PPP, S-Bus gateway or BACnet
 * MS/TP. The `1x0` helpers configure a slot from its first port p, pairing it with p+1, and the
 * `1x1` helpers configure it from its second port p, pairing it with p-1. The public `PCD3M`
 * methods handle the onboard `socketA`, `rs485` and `modem` nodes instead of slots. Every method
 * places the module object through the shared `objectManager` before writing port numbers and
 * timing, and folds each write result into one success flag.
 */
using System;
using System.Diagnostics;
using static ElveRo.PG5.DeviceConfigurationConversion.DCC_Global;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.XmlTemplateManager;


namespace ElveRo.PG5.DeviceConfigurationConversion
{
	
	public static partial class IniToXmlTools
	{
		#region initialisation_helpers
		
		/// <summary>
		/// Configures the slot holding a modem on its first port. The module object is chosen by
		/// what occupies the partner port iModemPort + 1, in this order: Bluetooth, then PPP, then
		/// nothing. The modem port and the partner port are then written into the serial, modem and
		/// gateway properties of the slot.
		/// </summary>
		private static bool SetModemOnPort1x0_PCD2M5(int iModemPort, IniToXmlTools.ModemParameters modemParameters, IniToXmlTools.BluetoothParameters bluetoothParameters, IniToXmlTools.PPPParameters pppParameters) 
		{
			// Results are combined with `&=`, which does not short-circuit, so every later write
			// still runs after an earlier one fails; the method returns false if any write failed.
			bool bOk = true;
			string slotName = IniToXmlTools.GetSlotNameFromPort(iModemPort);
			string portStr = iModemPort.ToString();
			// For a modem on port 1, portStr is "1" and secondPortStr is "2". All properties for
			// the slot's second channel use "2".
			string secondPortStr = (iModemPort + 1).ToString();
			// This step applies only when the modem name starts with "T8" and the device name
			// starts with "pcd2m5". The exact name "T813/T814" puts `pcd2t813` into onboard
			// `slot4`, and any other T8 name puts `pcd2t850` there. The slot of the modem port
			// itself is configured below either way.
			if (modemParameters.sModemName.StartsWith("T8") && ElveRo.PG5.XMLTools.DevTool.GetDeviceName().StartsWith("pcd2m5"))
			{
				if (modemParameters.sModemName == "T813/T814")
				{
					IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
				}
				else
				{
					IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
				}
			}
			// Bluetooth on the partner port takes precedence over PPP on the same port. With PPP,
			// `ppp_port_selection` is "1", which marks the slot's second port, and `modem2` is
			// also bound to that port.
			if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, iModemPort + 1))
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f160");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "bt_config", "bt_configportid", secondPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "1");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", secondPortStr);
			}
			else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iModemPort + 1)
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "1");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", secondPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "modem2", "portmodem2", secondPortStr);
			}
			else
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f110");
			}
			// These writes run in every branch. They bind the first channel's S-Bus, modem and
			// gateway to the modem port, and the second channel's S-Bus and gateway to the partner
			// port, whichever module was chosen above.
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus", "port", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "modem", "portmodem", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus", "portgateway", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus2", "port2", secondPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus2", "portgateway2", secondPortStr);
			// The label is updated from the slot number of the port. This call does not affect the
			// returned flag.
			UpdateLabelText("onboardslots", slotName, GetSlotNumberFromPort(iModemPort));
			bOk &= SetModem("onboardslots", slotName, modemParameters);
			bOk &= SetSerialTiming("onboardslots", slotName, modemParameters.timing);
			return bOk;
		}

		/// <summary>
		/// Mirror of the 1x0 modem helper for a modem on the slot's second port. Here the partner
		/// is iModemPort - 1, and it is checked for PPP first, then BACnet MS/TP, before falling
		/// back to the plain module. The BACnet parameters are read from `pcdConfig` here because
		/// no caller passes them in.
		/// </summary>
		private static bool SetModemOnPort1x1_PCD2M5(int iModemPort, IniToXmlTools.ModemParameters modemParameters, IniToXmlTools.PPPParameters pppParameters)
		{
			BACnetMSTPParameters bacnetMstpParameters = GetBACnetMSTPParameters(pcdConfig);
			bool bOk = true;
			string slotName = GetSlotNameFromPort(iModemPort);
			// For a modem on port 2, firstPortStr is "1" and portStr is "2". The first channel
			// properties then receive "1" and the `modem2` properties receive "2".
			string firstPortStr = (iModemPort - 1).ToString();
			string portStr = iModemPort.ToString();

			if (modemParameters.sModemName.StartsWith("T8") && ElveRo.PG5.XMLTools.DevTool.GetDeviceName().StartsWith("pcd2m5"))
			{
				if (modemParameters.sModemName == "T813/T814")
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t813");
				}
				else
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", "slot4"), "pcd2.commsmodule.pcd2t850");
				}
			}

			// When PPP is on the first port, `ppp_port_selection` is "0". The first channel's
			// `modem` property is also pointed at that port, while the configured modem itself
			// goes to `modem2` below.
			if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iModemPort - 1)
			{
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2210f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "ppp_port_selection", "0");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "ppp", "pppportid", firstPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "modem", "portmodem", firstPortStr);
			}
			else if (IniToXmlTools.IsBACnetMSTPUsedOnPort(bacnetMstpParameters, iModemPort - 1))
			{
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2150f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotName, "mstp", "mstpport", firstPortStr);
			}
			else
			{
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotName), "pcd2.commsmodule.pcd2f2100f121");
			}
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus", "port", firstPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus", "portgateway", firstPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "serialsbus2", "port2", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "modem2", "portmodem2", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotName, "gatewayserialsbus2", "portgateway2", portStr);
			UpdateLabelText("onboardslots", slotName, GetSlotNumberFromPort(iModemPort));
			// The second-port variants `SetModem22` and `SetSerialTiming2` are used here,
			// consistent with the modem being written to the `modem2`/`serialsbus2` side of the
			// slot.
			bOk &= SetModem22("onboardslots", slotName, modemParameters);
			bOk &= SetSerialTiming2("onboardslots", slotName, modemParameters.timing);
			return bOk;
		}

		/// <summary>
		/// Configures S-Bus on the first port of a slot. The module is picked from what uses port
		/// iSBusPort + 1, checked in this order: Bluetooth, PPP, S-Bus gateway, BACnet MS/TP, and
		/// otherwise the plain module. In each non-plain case the second channel's S-Bus and
		/// gateway properties are bound to that partner port.
		/// </summary>
		private static bool SetSBusOnPort1x0_PCD2M5(int iSBusPort, IniToXmlTools.SerialSBusParameters serialSBusParamters, IniToXmlTools.ModemParameters modemParameters, IniToXmlTools.BluetoothParameters bluetoothParameters, IniToXmlTools.PPPParameters pppParameters, bool bSBusGatewayUsed, int iGatewayPort)
		{
			BACnetMSTPParameters bacnetMstpParameters = GetBACnetMSTPParameters(pcdConfig);
			bool bOk = true;
			string SlotNameFromPort = GetSlotNameFromPort(iSBusPort);
			string iSBusPortStr = iSBusPort.ToString();
			string ModemPortStr = (iSBusPort + 1).ToString();
			// When a used modem sits on the partner port, the module choice, port bindings and
			// label are not touched here. Only the S-Bus enable flag and timing below are written
			// into the slot.
			if (!modemParameters.bModemUsed || modemParameters.iModemPort != iSBusPort + 1)
			{
				if (IsBluetoothUsedOnPort(bluetoothParameters, iSBusPort + 1))
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100f160");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "bt_config", "bt_configportid", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "pppportid", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "port2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus2", "portgateway2", ModemPortStr);
				}
				else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort + 1)
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100f121");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "pppportid", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "port2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "modem2", "portmodem2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus2", "portgateway2", ModemPortStr);
				}
				else if (bSBusGatewayUsed && iGatewayPort == iSBusPort + 1)
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100f110");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "port2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus2", "portgateway2", ModemPortStr);
				}
				else if (IsBACnetMSTPUsedOnPort(bacnetMstpParameters, iSBusPort + 1))
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2150f110");
					// In the MS/TP case, both MS/TP channels are bound: `mstp` to the S-Bus port
					// and `mstp2` to the partner port.
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "mstp", "mstpport", iSBusPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "mstp2", "mstpport2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "port2", ModemPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus2", "portgateway2", ModemPortStr);
				}
				else
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100");
				}
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus", "port", iSBusPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus", "portgateway", iSBusPortStr);
				UpdateLabelText("onboardslots", SlotNameFromPort, GetSlotNumberFromPort(iSBusPort));
			}
			// This runs even when the slot block above was skipped, so S-Bus is always enabled on
			// the first channel with the S-Bus timing.
			bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus", "enabledserialsbus", "1");
			bOk &= SetSerialTiming("onboardslots", SlotNameFromPort, serialSBusParamters.timing);
			return bOk;
		}

		/// <summary>
		/// Configures S-Bus on the second port of a slot, pairing it with port iSBusPort - 1. A
		/// modem used on that first port again skips the module and port setup. The first and
		/// second channel properties end up bound to iSBusPort - 1 and iSBusPort respectively.
		/// </summary>
		private static bool SetSBusOnPort1x1_PCD2M5(int iSBusPort, IniToXmlTools.SerialSBusParameters serialSBusParamters, IniToXmlTools.ModemParameters modemParameters, IniToXmlTools.BluetoothParameters bluetoothParameters, IniToXmlTools.PPPParameters pppParameters, bool bSBusGatewayUsed, int iGatewayPort)
		{
			BACnetMSTPParameters bacnetMstpParameters = GetBACnetMSTPParameters(pcdConfig);
			bool bOk = true;
			string SlotNameFromPort = GetSlotNameFromPort(iSBusPort);
			string GatewayPortStr = (iSBusPort - 1).ToString();
			string iSBusPortStr = iSBusPort.ToString();
			if (!modemParameters.bModemUsed || modemParameters.iModemPort != iSBusPort - 1)
			{
				// Bluetooth is checked on the S-Bus port itself, not on the partner port. Inside
				// this branch, PPP on the first port selects a different module and moves
				// `pppportid` and `portmodem` to the first port. Without PPP there, `pppportid`
				// stays on the S-Bus port.
				if (IsBluetoothUsedOnPort(bluetoothParameters, iSBusPort))
				{
					if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort - 1)
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2210f160");
						bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "pppportid", GatewayPortStr);
						bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "ppp_port_selection", "0");
						bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "modem", "portmodem", GatewayPortStr);
					}
					else
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100f160");
						bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "pppportid", iSBusPortStr);
					}
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "bt_config", "bt_configportid", iSBusPortStr);
				}
				else if (pppParameters.bPPPUsed && pppParameters.iPPPPort == iSBusPort - 1)
				{
					// PPP on the first port without Bluetooth uses `ppp_port_selection` "0", as in
					// the modem helpers, and binds the first channel's modem to that port.
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2210f110");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "ppp_port_selection", "0");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "ppp", "pppportid", GatewayPortStr);
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "modem", "portmodem", GatewayPortStr);
				}
				else if (bSBusGatewayUsed && iGatewayPort == iSBusPort - 1)
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2100f110");
				}
				else if (IsBACnetMSTPUsedOnPort(bacnetMstpParameters, iSBusPort - 1))
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2150f110");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "mstp", "mstpport", GatewayPortStr);
					// As in the 1x0 case, mstp2 is written under the property name "mstpport2".
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "mstp2", "mstpport2", iSBusPortStr);
				}
				else
				{
					// When nothing matched, the fallback module differs from the 1x0 fallback, and
					// the first channel's `portmodem` is still set to the partner port.
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", SlotNameFromPort), "pcd2.commsmodule.pcd2f2210f110");
					bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "modem", "portmodem", GatewayPortStr);
				}
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus", "port", GatewayPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus", "portgateway", GatewayPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "port2", iSBusPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "gatewayserialsbus2", "portgateway2", iSBusPortStr);
				UpdateLabelText("onboardslots", SlotNameFromPort, GetSlotNumberFromPort(iSBusPort));
			}
			// This always runs. The S-Bus port is enabled on the second channel
			// (`enabledserialsbus2`) with the second-channel timing writer.
			bOk &= DevTool.SetStringProperty("onboardslots", SlotNameFromPort, "serialsbus2", "enabledserialsbus2", "1");
			bOk &= SetSerialTiming2("onboardslots", SlotNameFromPort, serialSBusParamters.timing);
			return bOk;
		}

		/// <summary>
		/// Sets up the modem and S-Bus on the onboard communication nodes for these device types.
		/// The modem is accepted only on port 1, in `socketA`. S-Bus is accepted on port 1
		/// (`socketA`) or port 2 (`rs485`). Any other port number is traced and makes the result
		/// false.
		/// </summary>
		public static bool SetSBUSPGUAndModem_PCD3M20xx0xx_PCD3M21xx0xx()
		{
			IniToXmlTools.SerialSBusParameters serialSbusParameters = IniToXmlTools.GetSerialSBUSParameters();
			IniToXmlTools.ModemParameters modemParameters = IniToXmlTools.GetModemParameters();
			// If neither S-Bus nor the modem is used, nothing is written and the method reports
			// success.
			if (!serialSbusParameters.bSerialUsed && !modemParameters.bModemUsed)
			{
				return true;
			}
			else
			{
				IniToXmlTools.BluetoothParameters BluetoothParameters = IniToXmlTools.GetBluetoothParameters(pcdConfig);
				var bSBusGatewayUsed = iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1";
				IniToXmlTools.GetGatewayMasterPort();
				var bOk = true;
				
				if (modemParameters.bModemUsed)
				{
					var iModemPort = modemParameters.iModemPort;
					// Any modem port other than 1, for example 2, is traced as invalid and clears
					// bOk. The S-Bus section below still runs.
					if (iModemPort != 1)
					{
						System.Diagnostics.Trace.WriteLineIf(ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
						bOk = false;
					}
					else
					{
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121");
						bOk &= IniToXmlTools.SetModem("onboardcomms", "socketA", modemParameters);
						bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
					}
				}

				if (serialSbusParameters.bSerialUsed)
				{
					// A modem and S-Bus on the same port make the method return false at once. Any
					// modem configuration already written to `socketA` above stays in place.
					if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSbusParameters.iPort)
					{
						System.Diagnostics.Trace.WriteLineIf(ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSbusParameters.iPort.ToString()));
						return false;
					}
					else
					{
						var iPort = serialSbusParameters.iPort;
						// On port 1 the `socketA` module depends on Bluetooth use on port 1. On
						// port 2 no module object is placed; only the `rs485` node's S-Bus enable
						// flag and timing are written.
						if (iPort == 1)
						{
							if (IsBluetoothUsedOnPort(BluetoothParameters, 1))
							{
								objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f160");
							}
							else
							{
								objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
							}
							bOk &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
							bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", serialSbusParameters.timing);
						}
						else if (iPort == 2)
						{
							bOk &= DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
							bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialSbusParameters.timing);
						}
						else
						{
							System.Diagnostics.Trace.WriteLineIf(ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialSbusParameters.iPort.ToString()));
							bOk = false;
						}
					}
				}
				
				return bOk;
			}
		}

		/// <summary>
		/// Same flow as the PCD3M20/21 variant, with two differences. A modem may also use port
		/// 131, which is written to the onboard `modem` node with no module object placed. And
		/// S-Bus on port 1 always gets the same `socketA` module, without a Bluetooth check.
		/// </summary>
		public static bool SetSBUSPGUAndModem_PCD3M22xx0xx()
		{
			IniToXmlTools.SerialSBusParameters serialSBusParamters = IniToXmlTools.GetSerialSBUSParameters();
			IniToXmlTools.ModemParameters modemParameters = IniToXmlTools.GetModemParameters();
			if (!serialSBusParamters.bSerialUsed && !modemParameters.bModemUsed)
				return true;
			var bSBusGatewayUsed = iniConfig.GetValue("SbusGateway", "GatewayUsed") == "1";
			IniToXmlTools.GetGatewayMasterPort();
			bool bOk = true;
			if (modemParameters.bModemUsed)
			{
				switch (modemParameters.iModemPort)
				{
				case 1:
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f121");
					bOk &= IniToXmlTools.SetModem("onboardcomms", "socketA", modemParameters);
					bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", modemParameters.timing);
					break;
				// Port 131 cannot clash with S-Bus, because S-Bus accepts only ports 1 and 2
				// below. A modem on 131 combined with S-Bus on port 1 therefore configures both.
				case 131:
					bOk &= IniToXmlTools.SetModem("onboardcomms", "modem", modemParameters);
					bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "modem", modemParameters.timing);
					break;
				default:
					System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid Modem port number '{0}'", modemParameters.iModemPort.ToString()));
					bOk = false;
					break;
				}
			}
			if (serialSBusParamters.bSerialUsed)
			{
				// The same-port check fires only for port 1 in practice: modem port 131 cannot
				// equal an accepted S-Bus port, and any other modem port has already been
				// rejected.
				if (modemParameters.bModemUsed && modemParameters.iModemPort == serialSBusParamters.iPort)
				{
					System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Modem defined on same S-Bus port (port : '{0}').", serialSBusParamters.iPort.ToString()));
					return false;
				}
				else
				{
					switch (serialSBusParamters.iPort)
					{
					case 1:
						objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketA"), "pcd7.commsmodule.pcd7f110");
						bOk &= DevTool.SetStringProperty("onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1");
						bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "socketA", serialSBusParamters.timing);
						break;
					case 2:
						bOk &= DevTool.SetStringProperty("onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1");
						bOk &= IniToXmlTools.SetSerialTiming("onboardcomms", "rs485", serialSBusParamters.timing);
						break;
					default:
						System.Diagnostics.Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Invalid S-Bus port number '{0}'", serialSBusParamters.iPort.ToString()));
						bOk = false;
						break;
					}
				}
			}
			return bOk;
		}

		/// <summary>
		/// The PCD3 counterpart of `SetModemOnPort1x0_PCD2M5`, without the T8 modem module step. It
		/// reads the Bluetooth and PPP parameters itself instead of receiving them. The branch
		/// order is the same (Bluetooth, then PPP, then the plain module), as are the port bindings
		/// and the "1" PPP port selection.
		/// </summary>
		private static bool SetModemOnPort1x0_PCD3(int iModemPort, IniToXmlTools.ModemParameters modemParameters)
		{
			IniToXmlTools.BluetoothParameters bluetoothParameters = IniToXmlTools.GetBluetoothParameters(pcdConfig);
			IniToXmlTools.PPPParameters PPPParameters = IniToXmlTools.GetPPPParameters();
			IniToXmlTools.GetBACnetMSTPParameters(pcdConfig);
			string slotNameFromPort = IniToXmlTools.GetSlotNameFromPort(iModemPort);
			string portStr = iModemPort.ToString();
			string secondPortStr = (iModemPort + 1).ToString();
			bool bOk = true;
			if (IniToXmlTools.IsBluetoothUsedOnPort(bluetoothParameters, iModemPort + 1))
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f221f160");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "bt_config", "bt_configportid", secondPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "pppportid", secondPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "ppp_port_selection", "1");
			}
			else if (PPPParameters.bPPPUsed && PPPParameters.iPPPPort == iModemPort + 1)
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f221f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "pppportid", secondPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "ppp_port_selection", "1");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "modem2", "portmodem2", secondPortStr);
			}
			else
			{
				// With neither Bluetooth nor PPP on port iModemPort + 1, the base module is
				// placed. The second channel is still bound to that port by the common writes
				// below.
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f221f110");
			}
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "serialsbus", "port", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "modem", "portmodem", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "gatewayserialsbus", "portgateway", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "serialsbus2", "port2", secondPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "gatewayserialsbus2", "portgateway2", secondPortStr);
			IniToXmlTools.UpdateLabelText("onboardslots", slotNameFromPort, IniToXmlTools.GetSlotNumberFromPort(iModemPort));
			bOk &= IniToXmlTools.SetModem("onboardslots", slotNameFromPort, modemParameters);
			bOk &= IniToXmlTools.SetSerialTiming("onboardslots", slotNameFromPort, modemParameters.timing);
			return bOk;
		}

		/// <summary>
		/// The PCD3 counterpart of `SetModemOnPort1x1_PCD2M5`. PPP on port iModemPort - 1 takes
		/// precedence over BACnet MS/TP on that port. In both cases the first channel's S-Bus and
		/// gateway are bound to that port, and the modem goes to the second channel.
		/// </summary>
		private static bool SetModemOnPort1x1_PCD3(int iModemPort, IniToXmlTools.ModemParameters modemParameters)
		{
			IniToXmlTools.GetBluetoothParameters(pcdConfig);
			IniToXmlTools.PPPParameters PPPParameters = IniToXmlTools.GetPPPParameters();
			IniToXmlTools.BACnetMSTPParameters BACnetMSTPParameters = IniToXmlTools.GetBACnetMSTPParameters(pcdConfig);
			string slotNameFromPort = IniToXmlTools.GetSlotNameFromPort(iModemPort);
			string firstPortStr = (iModemPort - 1).ToString();
			string portStr = iModemPort.ToString();
			var bOk = true;

			// For a modem on port 2 with PPP on port 1, `ppp_port_selection` is "0" and
			// `pppportid` and `portmodem` are "1". `portmodem2` is then set to "2" below.
			if (PPPParameters.bPPPUsed && PPPParameters.iPPPPort == iModemPort - 1)
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f221f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "ppp_port_selection", "0");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "ppp", "pppportid", firstPortStr);
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "modem", "portmodem", firstPortStr);
			}
			else if (IniToXmlTools.IsBACnetMSTPUsedOnPort(BACnetMSTPParameters, iModemPort - 1))
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f215f121");
				bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "mstp", "mstpport", firstPortStr);
			}
			else
			{
				IniToXmlTools.objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardslots", slotNameFromPort), "pcd3.commsmodule.pcd3f210f121");
			}
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "serialsbus", "port", firstPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "gatewayserialsbus", "portgateway", firstPortStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "serialsbus2", "port2", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "modem2", "portmodem2", portStr);
			bOk &= DevTool.SetStringProperty("onboardslots", slotNameFromPort, "gatewayserialsbus2", "portgateway2", portStr);
			IniToXmlTools.UpdateLabelText("onboardslots", slotNameFromPort, IniToXmlTools.GetSlotNumberFromPort(iModemPort));
			// The second-channel modem and timing writers are used here, matching the 1x1 PCD2M5
			// helper.
			bOk &= IniToXmlTools.SetModem22("onboardslots", slotNameFromPort, modemParameters);
			bOk &= IniToXmlTools.SetSerialTiming2("onboardslots", slotNameFromPort, modemParameters.timing);
			return bOk;
		}
		#endregion
		
	}
}
