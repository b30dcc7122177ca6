/*
 * Reads serial S-Bus, modem and S-Bus gateway settings from the INI configuration and writes them
 * as properties on the device's communication slots, with one public entry method for each
 * controller family. Each entry method reads its parameters first. It returns true at once when
 * the feature is not enabled, then picks the target port with a switch on the port number. Where a
 * port needs a communication module, the module object is placed in the slot (socketA, socketB1 or
 * an onboard slot) before its properties are written. Every property write is folded into one
 * result with &=, so a single failed write makes the method return false while the later writes
 * still run. Invalid port numbers are traced when ConfConvSwitch.TraceInfo is on and make the
 * result false. All methods share the static iniConfig, pcdConfig and objectManager state.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using static ElveRo.PG5.DeviceConfigurationConversion.DCC_Global;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.XmlTemplateManager;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
	public static partial class IniToXmlTools
	{
		#region PCD3M9x
		/// <summary>
		/// Configures the modem alone on its own PCD3.M9x port (0 or 1).
		/// </summary>
		private static bool SetModem_PCD3M9x( ModemParameters modemParameters )
		{
			// Starts true so that it stays true only if every SetModem and SetSerialTiming call
			// below returns true; a port outside 0..1 forces it to false.
			bool bResult = true;

			// Port 0 is the built-in rs232 interface and needs no module. Port 1 is socketA, which
			// first receives a pcd7f121s module object.
			switch( modemParameters.iModemPort )
			{
				case 0:
					bResult &= SetModem( "onboardcomms", "rs232", modemParameters );
					bResult &= SetSerialTiming( "onboardcomms", "rs232", modemParameters.timing );
					break;

				case 1:
					// The module is placed before the modem and timing properties are written, so
					// those writes go to socketA after it holds this module.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f121s" );
					bResult &= SetModem( "onboardcomms", "socketA", modemParameters );
					bResult &= SetSerialTiming( "onboardcomms", "socketA", modemParameters.timing );
					break;

				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid Modem port number '" + modemParameters.iModemPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		/// <summary>
		/// Sets up serial S-Bus and the modem together for the PCD3.M9x. When the modem and S-Bus
		/// share a port, only the modem settings are written there and S-Bus is not enabled on it.
		/// Otherwise the modem is set up on its own port through SetModem_PCD3M9x and S-Bus on its
		/// port. Returns true without touching anything when neither feature is used.
		/// </summary>
		public static bool SetSBUSPGUAndModem_PCD3M9x()
		{
			SerialSBusParameters serialSBusParameters	= GetSerialSBUSParameters();
			ModemParameters      modemParameters		= GetModemParameters();

			if( !serialSBusParameters.bSerialUsed && !modemParameters.bModemUsed )
			{
				return true;
			}

			bool bResult = true;

			// A modem on a port other than the S-Bus port is configured on its own.
			bool bModemOnSBusPort = modemParameters.bModemUsed && serialSBusParameters.bSerialUsed
			                        && modemParameters.iModemPort == serialSBusParameters.iPort;
			// Example: with the modem on port 1 and S-Bus on port 0, this call puts the module in
			// socketA and writes the modem settings there. The switch below then enables S-Bus on
			// rs232. With both on port 0 the call is skipped, and case 0 writes the modem settings
			// to rs232 instead.
			if( modemParameters.bModemUsed && !bModemOnSBusPort )
			{
				bResult &= SetModem_PCD3M9x( modemParameters );
			}
			// Only the modem is used, so its result is returned and the S-Bus switch is not run.
			if( !serialSBusParameters.bSerialUsed )
			{
				return bResult;
			}

			// S-Bus port mapping for this family: 0 is built-in rs232, 1 is socketA with a module,
			// and 2 is the built-in rs485 transceiver.
			switch( serialSBusParameters.iPort )
			{
				case 0:
					// Builtin port
					if( bModemOnSBusPort )
					{
						// Modem used on buildin port
						if( modemParameters.iModemPort == 0 )
						{
							// The modem's own timing is applied here, not the S-Bus timing,
							// because the modem owns this port.
							bResult &= SetModem( "onboardcomms", "rs232", modemParameters );
							// Set serial timing
							bResult &= SetSerialTiming( "onboardcomms", "rs232", modemParameters.timing );
						}
						else
						{
							Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid Modem port number '" + modemParameters.iModemPort.ToString() + "'" );
							bResult = false;
						}
					}
					else
					{
						// Serial sbus used on builtin port
						bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232", "serialsbus", "enabledserialsbus", "1" );
						// Set serial timing
						bResult &= SetSerialTiming( "onboardcomms", "rs232", serialSBusParameters.timing );
					}

					break;

				// On socketA the module type depends on the use: pcd7f121s when the modem shares
				// the port, pcd7f110s for plain serial S-Bus.
				case 1:
				if( bModemOnSBusPort )
				{
					// Modem used on adapter
					if( modemParameters.iModemPort == 1 )
					{
						// Modem used on adapter configure & apply serial timing.
						objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f121s" );
						bResult &= SetModem( "onboardcomms", "socketA", modemParameters );
						// Set serial timing
						bResult &= SetSerialTiming( "onboardcomms", "socketA", modemParameters.timing );
					}
					else
					{
						Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid Modem port number '" + modemParameters.iModemPort.ToString() + "'" );
						bResult = false;
					}

				}
				else
				{
					DevTool.GetSlotObject( "onboardcomms", "socketA" );
					DevTool.GetSlotContents("onboardcomms.socketA");

					// Serial sbus used on adapter configure & apply serial timing.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f110s" );
					// The module object is placed before S-Bus is enabled on socketA, so the
					// enable flag and timing are written after the slot holds the pcd7f110s.
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1" );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketA", serialSBusParameters.timing );
				}
					break;

				// Port 2 uses the fixed rs485 interface, so no module object is placed, unlike
				// port 1.
				case 2:
					// RS485 Transceiver
					bResult &= DevTool.SetStringProperty( "onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1" );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs485", serialSBusParameters.timing );
					break;
	
				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus port number '" + serialSBusParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		#endregion
	
		#region LogicController
		/// <summary>
		/// Sets up serial S-Bus and the modem for the logic controller. Here the modem is accepted
		/// only on port 1 (socketA with a pcd7f121s). S-Bus may use port 0, which is the onboard
		/// rs485, or port 1, which is socketA. A modem and S-Bus set on the same port is an error
		/// rather than a shared setup.
		/// </summary>
		public static bool SetSBUSPGUAndModem_LogicController()
		{
			SerialSBusParameters serialSBusParameters	= GetSerialSBUSParameters();
			ModemParameters      modemParameters		= GetModemParameters();

			if( !serialSBusParameters.bSerialUsed && !modemParameters.bModemUsed )
			{
				return true;
			}

			bool   bGatewayUsed		= iniConfig.GetValue( "SbusGateway", "GatewayUsed" ) == "1";
			int    iGatewayPort     = GetGatewayMasterPort();

			// The Bluetooth settings decide which module object S-Bus port 1 gets in socketA.
			BluetoothParameters btParams    = GetBluetoothParameters( pcdConfig );
			PPPParameters       PPPParams   = GetPPPParameters();

			bool   bResult			= true;

			// Configure Modem section
			if( modemParameters.bModemUsed )
			{
				// Modem used on adapter
				int iPort = modemParameters.iModemPort;
				// Any modem port other than 1 is rejected with a trace. The S-Bus section below
				// still runs.
				if( iPort == 1 )
				{
					// Modem used on adapter configure & apply serial timing.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f121s" );
					bResult &= SetModem( "onboardcomms", "socketA", modemParameters );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketA", modemParameters.timing );
				}
				else
				{
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid Modem port number '" + modemParameters.iModemPort.ToString() + "'" );
					bResult = false;
				}
			}

			// Configure S-Bus section
			if( serialSBusParameters.bSerialUsed )
			{
				if( modemParameters.bModemUsed )
				{
					// Modem defined on the same S-Bus port destination, Error !
					if( modemParameters.iModemPort == serialSBusParameters.iPort )
					{
						Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Modem defined on same S-Bus port (port : '" + serialSBusParameters.iPort.ToString () + "')."  );
						return false;
					}
				}

				switch( serialSBusParameters.iPort )
				{
					// In this family port 0 maps to the onboard rs485 interface, whereas on the
					// PCD3.M9x port 0 is rs232.
					case 0:
						// Serial sbus used on onboard serial port RS485
						bResult &= DevTool.SetStringProperty( "onboardcomms", "rs485", "serialsbus", "enabledserialsbus", "1" );
						// Set serial timing
						bResult &= SetSerialTiming( "onboardcomms", "rs485", serialSBusParameters.timing );
						break;

					// When Bluetooth is in use on port 1, socketA gets a pcd7f160 module;
					// otherwise it gets a pcd7f110s. Either way, S-Bus and its timing are then
					// written to socketA.
					case 1:
						// Identify BT module on S-Bus
						if( IsBluetoothUsedOnPort( btParams, 1 ) )
						{
							objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f160" );
						}
						else
						{
							objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f110s" );
						}

						// Serial sbus used on serial adapter and apply timing
						bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "serialsbus", "enabledserialsbus", "1" );
						// Set serial timing
						bResult &= SetSerialTiming( "onboardcomms", "socketA", serialSBusParameters.timing );
						break;
						
					default:
						Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus port number '" + serialSBusParameters.iPort.ToString() + "'" );
						bResult = false;
						break;
				}
			}

			return bResult;
		}
		#endregion

		#region SBus Gateway functions
        /// <summary>
        /// Builds the gateway parameters from the "SbusGateway" INI section. The port comes from
        /// GetGatewayMasterPort, and every other value is kept as the string read from the INI,
        /// with no parsing or range check. The station range FromStn/ToStn and the break length are
        /// passed on unchanged to the property writers.
        /// </summary>
        public static SerialGatewayParameters GetSBusGatewayInfos()
        {
            SerialGatewayParameters serialGatewayParameters = new SerialGatewayParameters();
            serialGatewayParameters.iPort   			= GetGatewayMasterPort();
            serialGatewayParameters.timing.sBaudRate  	= iniConfig.GetValue( "SbusGateway", "BaudRate" );
            serialGatewayParameters.timing.sMode      	= iniConfig.GetValue( "SbusGateway", "Mode" );
            serialGatewayParameters.timing.sTsDelay   	= iniConfig.GetValue( "SbusGateway", "TsDelay" );
            serialGatewayParameters.timing.sTnDelay   	= iniConfig.GetValue( "SbusGateway", "TnDelay" );
            serialGatewayParameters.timing.sTimeout   	= iniConfig.GetValue( "SbusGateway", "Timeout" );
            serialGatewayParameters.sBreakLength		= iniConfig.GetValue( "SbusGateway", "BreakLength" );
            serialGatewayParameters.sFromStn			= iniConfig.GetValue( "SbusGateway", "FromStn" );
            serialGatewayParameters.sToStn				= iniConfig.GetValue( "SbusGateway", "ToStn" );

            return serialGatewayParameters;
        }

        /// <summary>
        /// Turns on the first gateway channel of a slot and writes its station range, all inside
        /// the "gatewayserialsbus" property group. Timing is not written here; callers pair it with
        /// SetSerialTiming.
        /// </summary>
        public static bool SetSerialGateway( string sSlotCat, string sSlot, SerialGatewayParameters serialGatewayParameters )
        {
            bool bResult = true;

        	bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
        	bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus", "firststnserialsbus"      , serialGatewayParameters.sFromStn );
        	bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus", "laststnserialsbus"       , serialGatewayParameters.sToStn   );
        		
        	return bResult;
        }

        /// <summary>
        /// Same writes as SetSerialGateway but into the "gatewayserialsbus2" group, using the
        /// property names without a suffix.
        /// </summary>
        public static bool SetSerialGateway2( string sSlotCat, string sSlot, SerialGatewayParameters serialGatewayParameters )
        {
            bool bResult = true;

            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "enabledgatewayserialsbus", "1" );
            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "firststnserialsbus",       serialGatewayParameters.sFromStn );
            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "laststnserialsbus",        serialGatewayParameters.sToStn   );

            return bResult;
        }

        /// <summary>
        /// Writes into the "gatewayserialsbus2" group like SetSerialGateway2, but with the
        /// "2"-suffixed property names. This is the variant that SetSBusGatewayForPort1x1_PCD1M2220
        /// uses for the second channel of a two-port module.
        /// </summary>
        public static bool SetSerialGateway22( string sSlotCat, string sSlot, SerialGatewayParameters serialGatewayParameters )
        {
            bool bResult = true;

            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "enabledgatewayserialsbus2", "1" );
            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "firststnserialsbus2",        serialGatewayParameters.sFromStn );
            bResult &= DevTool.SetStringProperty( sSlotCat, sSlot, "gatewayserialsbus2", "laststnserialsbus2",         serialGatewayParameters.sToStn   );

            return bResult;
        }
		#endregion

		#region PCD1.M1x0
		/// <summary>
		/// Gateway setup for the PCD1.M110: port 0 is the onboard rs232 and port 1 the onboard
		/// rs485, and neither needs a module. A GatewayUsed value other than exactly "1" counts as
		/// not used and returns true.
		/// </summary>
		public static bool SetSBusGateway_PCD1M110()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				// This family writes the enable flag and the break length directly. It does not
				// call SetSerialGateway, so no station range is written.
				case 0:
					// Serial sbus gateway used on onboard port
                	bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
				    bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs232", serialGatewayParameters.timing );
		        	break;
					
				case 1:
					// Serial sbus gateway used on onboard RS485 port
            	    bResult &= DevTool.SetStringProperty( "onboardcomms", "rs485", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
				    bResult &= DevTool.SetStringProperty( "onboardcomms", "rs485", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs485", serialGatewayParameters.timing );
					break;

				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus gateway port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		#endregion

		#region PCD1.M1xx
		/// <summary>
		/// Gateway setup for PCD1.M1xx: same as PCD1.M110 except that port 1 is socketA, which
		/// first receives a pcd7f110 module object.
		/// </summary>
		public static bool SetSBusGateway_PCD1M1xx()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				case 0:
					// Serial sbus gateway used on onboard port
                	bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
				    bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs232", serialGatewayParameters.timing );
					break;

				case 1:
					// Serial sbus gateway used on adapter
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f110" );
	            	bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
				    bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketA", serialGatewayParameters.timing );
					break;
	
				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus gateway port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		#endregion

		#region PCD1.M2x00
		/// <summary>
		/// Gateway setup for PCD1.M2xx0. Ports 0 and 1 are written here through SetSerialGateway,
		/// which includes the station range, and SetSerialTiming; the break length is not written.
		/// The three-digit port codes are passed to the SetSBusGatewayForPort1x0_PCD2M5 and
		/// SetSBusGatewayForPort1x1_PCD2M5 helpers.
		/// </summary>
		public static bool SetSBusGateway_PCD1M2xx0()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

            PPPParameters       PPPParams   = GetPPPParameters();
            BluetoothParameters btParams    = GetBluetoothParameters( pcdConfig );

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				case 0:		// Serial sbus gateway used on RS485 onboard port
					bResult &= SetSerialGateway     ( "onboardcomms", "snet" , serialGatewayParameters );
					bResult &= SetSerialTiming      ( "onboardcomms", "snet" , serialGatewayParameters.timing );
					break;

				case 1:		// Serial sbus gateway used on adapter connected on socket A
		        	objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardcomms", "socketA" ), "pcd7.commsmodule.pcd7f110s" );
					bResult &= SetSerialGateway     ( "onboardcomms", "socketA" , serialGatewayParameters );
					bResult &= SetSerialTiming      ( "onboardcomms", "socketA" , serialGatewayParameters.timing );
					break;

				// The codes are grouped by their last digit: 100 and 110 go to the 1x0 helper, 101
				// and 111 to the 1x1 helper. The full code is passed on as the port.
				case 100:	// Serial sbus gateway used on RS232 / RS232 onboard port
				case 110:	// Serial sbus gateway used on RS485 / RS232 onboard port
					bResult &= SetSBusGatewayForPort1x0_PCD2M5( serialGatewayParameters.iPort, serialGatewayParameters, btParams );
					break;

				case 101:	// Serial sbus gateway used on RS232 / RS485 onboard port
				case 111:	// Serial sbus gateway used on RS485 / RS485 onboard port
					bResult &= SetSBusGatewayForPort1x1_PCD2M5( serialGatewayParameters.iPort, serialGatewayParameters, btParams );
					break;

				default:	// Wrong port number
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		#endregion


		#region PCD1.M2220
		/// <summary>
		/// Gateway setup for PCD1.M2220: ports 0 and 1 are the two onboard rs485 ports (rs485port0
		/// and rs485port1). Codes ending in 0 (100, 110) go to SetSBusGatewayForPort1x0_PCD1M2220
		/// and codes ending in 1 (101, 111) to SetSBusGatewayForPort1x1_PCD1M2220.
		/// </summary>
		public static bool SetSBusGateway_PCD1M2220()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

            PPPParameters       PPPParams   = GetPPPParameters();
            BluetoothParameters btParams    = GetBluetoothParameters( pcdConfig );

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				case 0:		// Serial sbus gateway used on RS485 onboard port
					bResult &= SetSerialGateway     ( "onboardcomms", "rs485port0" , serialGatewayParameters );
					bResult &= SetSerialTiming      ( "onboardcomms", "rs485port0" , serialGatewayParameters.timing );
					break;

				case 1:		// Serial sbus gateway used on RS485 onboard port
					bResult &= SetSerialGateway     ( "onboardcomms", "rs485port1" , serialGatewayParameters );
					bResult &= SetSerialTiming      ( "onboardcomms", "rs485port1" , serialGatewayParameters.timing );
					break;

				case 100:	// Serial sbus gateway used on RS485 / RS232 onboard port
				case 110:	// Serial sbus gateway used on RS485 / RS232 onboard port
					bResult &= SetSBusGatewayForPort1x0_PCD1M2220( serialGatewayParameters.iPort, serialGatewayParameters, btParams );
					break;

				case 101:	// Serial sbus gateway used on RS485 / RS232 onboard port
				case 111:	// Serial sbus gateway used on RS485 / RS485 onboard port
					bResult &= SetSBusGatewayForPort1x1_PCD1M2220( serialGatewayParameters.iPort, serialGatewayParameters, btParams );
					break;

				default:	// Wrong port number
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}

		/// <summary>
		/// Handles a gateway on the lower port of a two-port slot module. If the slot is empty, a
		/// module is picked from what uses the next port, iGatewayPort + 1. The checks run in order
		/// Bluetooth, then PPP modem, then BACnet MS/TP, and the first match wins; if none matches,
		/// a plain pcd2f2100 is used. If the slot already holds something, its module and port ids
		/// are left as they are. The gateway enable, station range and timing are written in both
		/// cases.
		/// </summary>
		private static bool SetSBusGatewayForPort1x0_PCD1M2220( int iGatewayPort, SerialGatewayParameters serialGatewayParameters, BluetoothParameters bluetoothParameters )
		{
	    	string sSlot = GetSlotNameFromPort( iGatewayPort );

	    	// Check if slot empty or not
			bool   bResult			= true;

			//
			// slot is empty, so set S-bus gateway and put BT module or modem (if required) on port 2
			//
			if( String.IsNullOrEmpty( DevTool.GetSlotContents( "onboardslots." + sSlot ) ) )
			{
	    		// Get PPP modem and MSTu properties
		    	PPPParameters        PPPParams	    = GetPPPParameters();
		    	// The PPP and MS/TP settings are read only when the slot is empty, because only
		    	// then does a module have to be chosen.
		    	BACnetMSTPParameters BACnetMSTPParams	= GetBACnetMSTPParameters( pcdConfig );

	    		// transform port numbers in string
		    	string sGWPortNumberCur = iGatewayPort.ToString();		// Current port A or B
		    	// Example: iGatewayPort 110 gives "110" for the gateway port and "111" for the
		    	// next port. If PPP is used on 111, the slot gets pcd2f2100f121, and the ppp,
		    	// serialsbus2, modem2 and gatewayserialsbus2 port ids are set to "111".
		    	string sLGPortNumber    = ( iGatewayPort + 1 ).ToString();     // Locagic Gateway port B or C

				//
				// BT module used LGW port + 1
				//
				if( IsBluetoothUsedOnPort( bluetoothParameters, iGatewayPort + 1 ) )
				{
					// The Bluetooth module variant also carries PPP, so both bt_config and ppp
					// point at the next port along with the second S-Bus and gateway channels.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2100f160" );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "bt_config"              , "bt_configportid"  , sLGPortNumber    );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "ppp"                    , "pppportid"        , sLGPortNumber    );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus2"            , "port"             , sLGPortNumber    );
			    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus2"     , "portgateway2"     , sLGPortNumber    );
				}
				//
				// modem used on LGW port + 1
				//
				else if( ( PPPParams.bPPPUsed )  && ( PPPParams.iPPPPort == iGatewayPort + 1 ) )
				{
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2100f121" );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "ppp"                    , "pppportid"        , sLGPortNumber    );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus2"            , "port"             , sLGPortNumber    );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "modem2"                 , "portmodem2"       , sLGPortNumber    );
			    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus2"     , "portgateway2"     , sLGPortNumber    );
				}
				//
				// BACnet MSTP used on LGW port + 1
				//
				else if( IsBACnetMSTPUsedOnPort( BACnetMSTPParams, iGatewayPort + 1 ) )
				{
					// With MS/TP on the next port, the first MS/TP channel gets the gateway port
					// and the second MS/TP channel gets the next port.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2150f110" );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "mstp"                   , "mstpport"         , sGWPortNumberCur );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "mstp2"                  , "mstpport2"        , sLGPortNumber    );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus2"            , "port"             , sLGPortNumber    );
			    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus2"     , "portgateway2"     , sLGPortNumber    );
				}
				//
				// Nothing used on LGW port + 1
				//
				else
				{
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2100" );
				}

				// These writes run for every module choice, binding the first S-Bus and gateway
				// channels to the gateway port itself.
				bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus"             , "port"             , sGWPortNumberCur );
		    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus"      , "portgateway"      , sGWPortNumberCur );

		    	UpdateLabelText( "onboardslots", sSlot, GetSlotNumberFromPort( iGatewayPort ) );
			}

			// These run even when the slot was already filled, so a gateway is always configured
			// on the first channel of whatever module is present.
			bResult &= SetSerialGateway      ( "onboardslots", sSlot, serialGatewayParameters );
			bResult &= SetSerialTiming       ( "onboardslots", sSlot, serialGatewayParameters.timing );

			return bResult;
		}

		/// <summary>
		/// Handles a gateway on the upper port of a two-port slot module. The port below it,
		/// iGatewayPort - 1, carries the first S-Bus and gateway channel, and the gateway port
		/// carries the second. When the slot is empty, the module is chosen from what uses the
		/// lower port: a PPP modem, then BACnet MS/TP, otherwise the default. Example: iGatewayPort
		/// 111 gives low "110" and high "111". With MS/TP on 110, the slot gets pcd2f2150f110 with
		/// mstp on "110" and mstp2 on "111".
		/// </summary>
		private static bool SetSBusGatewayForPort1x1_PCD1M2220( int iGatewayPort, SerialGatewayParameters serialGatewayParameters, BluetoothParameters bluetoothParameters )
		{
	    	string sSlot = GetSlotNameFromPort( iGatewayPort );

	    	// Check if slot empty or not
			bool   bResult			= true;

			//
			// Slot is empty, so use LGW port - 1 for serial SBUS, use LGW port for serial gateway SBUS and update slot config.
			//
			if( String.IsNullOrEmpty( DevTool.GetSlotContents( "onboardslots." + sSlot ) ) )
			{
				PPPParameters        PPPParams	    = GetPPPParameters();
		    	BACnetMSTPParameters BACnetMSTPParams	= GetBACnetMSTPParameters( pcdConfig );

		    	string sLowPPortNumber  = ( iGatewayPort - 1 ).ToString();
		    	string sHighPPortNumber = iGatewayPort.ToString();

				//
				// Serial modem used at LGW port - 1, so SBUS on LGW port - 1 and modem on LGW port
				//
				if( ( PPPParams.bPPPUsed )  && ( PPPParams.iPPPPort == iGatewayPort - 1 ) )
				{
					// The PPP case places the same module type as the fallback branch below. It
					// differs only in also setting the ppp and modem port ids to the lower port.
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2210f110" );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "ppp"                    , "pppportid"        , sLowPPortNumber );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "modem"                  , "portmodem"        , sLowPPortNumber );
				}
				//
				// BACnet MSTP used at LGW port - 1, so SBUS on LGW port - 1 and MSTP on LGW port
				//
				else if( IsBACnetMSTPUsedOnPort( BACnetMSTPParams, iGatewayPort - 1 ) )
				{
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2150f110" );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "mstp"                   , "mstpport"         , sLowPPortNumber );
					bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "mstp2"                  , "mstpport2"        , sHighPPortNumber );
				}
				//
				// Nothing used at LGW port - 1, so SBUS on LGW port - 1
				//
				else
				{
					objectManager.SetObjectInSlotNode( DevTool.GetSlotObject( "onboardslots", sSlot ), "pcd2.commsmodule.pcd2f2210f110" );
				}

				// Written for every module choice: channel 1 goes to the lower port and channel 2
				// to the gateway port. Channel 2 uses the "port2" and "portgateway2" names.
				bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus"             , "port"             , sLowPPortNumber  );
		    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus"      , "portgateway"      , sLowPPortNumber  );
				bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "serialsbus2"            , "port2"            , sHighPPortNumber );
		    	bResult &= DevTool.SetStringProperty( "onboardslots", sSlot, "gatewayserialsbus2"     , "portgateway2"     , sHighPPortNumber );

		    	UpdateLabelText( "onboardslots", sSlot, GetSlotNumberFromPort( iGatewayPort ) );
			}

			// The gateway is set on the second channel, using the "2"-suffixed gateway properties
			// and timing, because the requested port is the upper one of the pair. This runs
			// whether or not the slot was empty.
			bResult &= SetSerialGateway22    ( "onboardslots", sSlot, serialGatewayParameters );
			bResult &= SetSerialTiming2      ( "onboardslots", sSlot, serialGatewayParameters.timing );

			return bResult;
		}
		#endregion


		#region PCD2M1x0
		/// <summary>
		/// Gateway setup for PCD2.M110: port 0 is the combined onboard rs232rs485 interface, and
		/// port 1 is socketA with a pcd7f110 module placed first. Both write the enable flag, the
		/// break length and the timing, but no station range.
		/// </summary>
		public static bool SetSBusGateway_PCD2M110()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				case 0:
					// Serial sbus gateway used on onboard RS232-485 port
					bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232rs485", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232rs485", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs232rs485", serialGatewayParameters.timing );

					break;

				case 1:
					// Serial sbus gateway used on adapter
					objectManager.SetObjectInSlotNode( DevTool.
						                               GetSlotObject( "onboardcomms", "socketA" ),
						                               "pcd7.commsmodule.pcd7f110" );

					bResult &= DevTool	.SetStringProperty( "onboardcomms", "socketA", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );

					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );

					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketA", serialGatewayParameters.timing );
					break;
	
				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}



		/// <summary>
		/// Gateway setup for PCD2.M1x0: ports 0 and 1 behave as on the PCD2.M110. Ports 2 and 3 are
		/// the first and second channels of the module in socketB1.
		/// </summary>
		public static bool SetSBusGateway_PCD2M1x0()
		{
			// Configure SBUS Gateway section
            if (iniConfig.GetValue("SbusGateway", "GatewayUsed") != "1")
        	{
				return true;
			}

            SerialGatewayParameters serialGatewayParameters = GetSBusGatewayInfos();

			bool   bResult			= true;

			switch( serialGatewayParameters.iPort )
			{
				case 0:
					// Serial sbus gateway used on onboard RS232-485 port
					bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232rs485", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "rs232rs485", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "rs232rs485", serialGatewayParameters.timing );
					break;

                case 1:
    				// Serial sbus gateway used on adapter
					objectManager.SetObjectInSlotNode( DevTool.
						                               GetSlotObject( "onboardcomms", "socketA" ),
						                               "pcd7.commsmodule.pcd7f110" );

					bResult &= DevTool	.SetStringProperty( "onboardcomms", "socketA", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );

					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketA", "timingserialsbus" , "breaklength", serialGatewayParameters.sBreakLength );

					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketA", serialGatewayParameters.timing );
					break;

				// A pcd2f520 module is placed in socketB1 only when the slot is empty, so a module
				// already there is kept and gets the gateway settings as it is.
				case 2:
					// Serial sbus gateway used on adapter in slot B1
					if( String.IsNullOrEmpty( DevTool.GetSlotContents( "onboardcomms.socketB1" ) ) )
					{
						objectManager.SetObjectInSlotNode( DevTool.
							                               GetSlotObject( "onboardcomms", "socketB1" ),
							                               "pcd2.commsmodule.pcd2f520" );
					}

					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketB1", "gatewayserialsbus", "enabledgatewayserialsbus", "1" );
					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketB1", "timingserialsbus",   "breaklength",            serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming( "onboardcomms", "socketB1", serialGatewayParameters.timing );
					break;

				// Port 3 shares socketB1 with port 2 but uses the second channel. Its enable flag,
				// break length and timing all use the "2"-suffixed groups and SetSerialTiming2.
				case 3:
					// Serial sbus gateway used on adapter in slot B1
					if( String.IsNullOrEmpty( DevTool.GetSlotContents( "onboardcomms.socketB1" ) ) )
					{
						objectManager.SetObjectInSlotNode( DevTool.
							                               GetSlotObject( "onboardcomms", "socketB1" ),
							                               "pcd2.commsmodule.pcd2f520" );
					}

					// Port 3 writes only "2"-suffixed property names. Any first-channel settings
					// already on socketB1 are not overwritten.
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketB1", "gatewayserialsbus2", "enabledgatewayserialsbus2", "1" );
					// Set breaklength
					bResult &= DevTool.SetStringProperty( "onboardcomms", "socketB1", "timingserialsbus2",   "breaklength2",            serialGatewayParameters.sBreakLength );
					// Set serial timing
					bResult &= SetSerialTiming2( "onboardcomms", "socketB1", serialGatewayParameters.timing );
					break;

				// Any port outside 0..3 is traced and makes the result false, and nothing is
				// written.
				default:
					Trace.WriteLineIf( 	ConfConvSwitch.TraceInfo, "Info : Invalid S-Bus gateway port number '" + serialGatewayParameters.iPort.ToString() + "'" );
					bResult = false;
					break;
			}

			return bResult;
		}
		#endregion
    }
}
