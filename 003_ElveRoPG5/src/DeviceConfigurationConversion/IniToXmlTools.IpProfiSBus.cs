/*
 * Converts settings from the INI project configuration (iniConfig) and an optional second
 * configuration (pcdConfig) into string properties on the "onboardcomms" device object, with
 * separate public methods for each controller model or model group. Most public methods first
 * check an enable key in iniConfig and return true without writing anything when it is not "1".
 * Otherwise they read a parameter set and write it with DevTool.SetStringProperty under a slot
 * name such as "socketB1", "snet" or "ethernet" and a property group. Results are combined with
 * non-short-circuiting & or &=, so every write is still attempted after one fails, and the method
 * returns false if any write failed. The Profi-S-Bus code is split into Get methods that read a
 * section into a struct and Set methods that push that struct to a slot.
 */
using System;
using System.Windows.Forms;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.XMLTools;
using ElveRo.PG5.XmlTemplateManager;
using System.Diagnostics;

namespace ElveRo.PG5.DeviceConfigurationConversion
{
	public static partial class IniToXmlTools
	{
		/// <summary>
		/// Writes one IP module's settings under the given slot, passing every string through
		/// unchecked. The client and server flags become one networkgroups value joined by a
		/// semicolon, e.g. "3" and "5" give "3;5", and a null client flag with "5" gives ";5".
		/// </summary>
		private static bool SetIPProperties(string sSlot,
				string sIPNode, String sDHCP, string sIPAddress,
				string sIPSubnetMask, string sIPGateway,
				string sIPPGUPort, string sIPClientFlags, string sIPServerFlags)
		{
			// Starts true and is ANDed with each write; &= on bool does not short-circuit, so a
			// failed write does not skip the ones after it.
			bool bSetit = true;
			// TCP/IP is switched on here regardless of the DHCP, node or address values passed in.
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "enabledtcpip", "1");
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "ethersbus", "ipnode", sIPNode);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "enableddhcp", sDHCP);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "ipaddress", sIPAddress);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "subnetmask", sIPSubnetMask);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "tcpip", "defaultrouter", sIPGateway);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "ethersbus", "pgutcpip", sIPPGUPort);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "ethersbus", "networkgroups", sIPClientFlags + ";" + sIPServerFlags);
			return bSetit;
		}

		/// <summary>
		/// Puts a pcd7f650 comms module object into socket B1 and configures it as channel 9. Any
		/// IPModule/IPModuleUsed value other than "1", including a missing key, skips all of this
		/// and returns true.
		/// </summary>
		public static bool SetIP_PCD1M13x_PCD2M150()
		{
			if ((iniConfig.GetValue("IPModule", "IPModuleUsed") != "1")) { return (true); }

			TCPIPParameters tcpParameters = GetTCPIPParameters();

			objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd7.commsmodule.pcd7f650");
			// The single & evaluates both sides, so SetIPProperties still runs when the channel
			// write fails; the result is true only if both succeed.
			return (DevTool.SetStringProperty("onboardcomms", "socketB1", "tcpip", "channel", "9")
							& SetIPProperties("socketB1", tcpParameters));
		}

		/// <summary>
		/// Same steps as SetIP_PCD1M13x_PCD2M150, but for socket B2 as channel 8.
		/// </summary>
		public static bool SetIP_PCD2M170()
		{
			if ((iniConfig.GetValue("IPModule", "IPModuleUsed") != "1")) { return (true); }

			TCPIPParameters tcpParameters = GetTCPIPParameters();

			objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd7.commsmodule.pcd7f650");
			return (DevTool.SetStringProperty("onboardcomms", "socketB2", "tcpip", "channel", "8")
							& SetIPProperties("socketB2", tcpParameters));
		}
		/// <summary>
		/// Handles up to two IP modules. Each module's sIPSlot picks its socket: "1" means socket
		/// B2 as channel 8, and any other value, including empty or missing, means socket B1 as
		/// channel 9. If both modules resolve to the same socket, the second module's writes go to
		/// the same properties as the first, so the second module's values are the ones left.
		/// </summary>
		public static bool SetIP_PCD2M480()
		{
			if ((iniConfig.GetValue("IPModule", "IPModuleUsed") != "1")) { return (true); }

			TCPIPParameters tcpParameters = GetTCPIPParameters();
			bool bSuccess = true;

			if (tcpParameters.sIPSlot == "1")   // Slot B2 module  
			{
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd7.commsmodule.pcd7f650");
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "tcpip", "channel", "8");
				bSuccess &= SetIPProperties("socketB2", tcpParameters);
			}
			else    // Default:  Slot B1 module
			{
				objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd7.commsmodule.pcd7f650");
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "tcpip", "channel", "9");
				bSuccess &= SetIPProperties("socketB1", tcpParameters);
			}

			// The second module is only looked at after the first module's check has passed; when
			// IPModule is not "1" the method has already returned, so IPModule2 alone has no
			// effect.
			if (iniConfig.GetValue("IPModule2", "IPModuleUsed") == "1")
			{
				TCPIPParameters tcpParameters2 = GetTCPIPParameters2();

				if (tcpParameters2.sIPSlot == "1")    // Slot B2 module  
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB2"), "pcd7.commsmodule.pcd7f650");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB2", "tcpip", "channel", "8");
					bSuccess &= SetIPProperties("socketB2", tcpParameters2);
				}
				else    // Default:  Slot B1 module
				{
					objectManager.SetObjectInSlotNode(DevTool.GetSlotObject("onboardcomms", "socketB1"), "pcd7.commsmodule.pcd7f650");
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "socketB1", "tcpip", "channel", "9");
					bSuccess &= SetIPProperties("socketB1", tcpParameters2);
				}

			}

			return (bSuccess);
		}

		/// <summary>
		/// Copies TCP/IP, Ether-S-Bus and TCP/IP gateway values from pcdConfig's TcpIp_0, SBusIp
		/// and SBusIpMG sections onto the "ethernet" slot, verbatim. Each key is written only when
		/// GetValue returns non-null, so a missing key causes no write. With no pcdConfig the
		/// method writes nothing and reports success.
		/// </summary>
		public static bool SetIP_FromSCFG()
		{
			if (pcdConfig == null)
			{
				return (true); 
			}
			// Stays true when none of the keys is found.
			bool bSuccess = true;
			// Reused for every lookup; each if assigns it and tests it for null in one expression.
			string sScfgValue;

			// Map address from TcpIp_0 in SCFG
			if ((sScfgValue = pcdConfig.GetValue("TcpIp_0", "Address")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress", sScfgValue);
			}
			
			// Map netmask from TcpIp_0 in SCFG
			if ((sScfgValue = pcdConfig.GetValue("TcpIp_0", "SubnetMask")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "subnetmask", sScfgValue);
			}
			
			// Map gateway from TcpIp_0 in SCFG
			if ((sScfgValue = pcdConfig.GetValue("TcpIp_0", "Gateway")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "defaultrouter", sScfgValue);
			}
			
			// Map ethersbus option from SBusIp in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIp", "Enable")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ethersbusenabled", sScfgValue);
			}
			
			// Map node address from TcpIp_0 in SCFG
			if ((sScfgValue = pcdConfig.GetValue("TcpIp_0", "Node")) != null)			
			{
				// The node number comes from TcpIp_0 but is stored in the ethersbus group, not in
				// tcpip.
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ipnode", sScfgValue);
			}
			
			// Map PGU port address from SBusIp in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIp", "PGU")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", sScfgValue);
			}
			
			// Map gateway enable address from SBusIpMG in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIpMG", "Enable")) != null)
			{
				// Unlike SetIPGatewayProperties, which forces the gateway enable to "1", this
				// copies the SBusIpMG Enable value as it is.
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "gatewaytcpip", "enabledgatewaytcpip", sScfgValue);
			}
			
			// Map gateway first station from SBusIpMG in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIpMG", "StartAddress")) != null)			
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "gatewaytcpip", "firststntcpip", sScfgValue);
			}
			
			// Map gateway last station from SBusIpMG in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIpMG", "EndAddress")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "gatewaytcpip", "laststntcpip", sScfgValue);
			}
			
			// Map gateway timeout from SBusIpMG in SCFG
			if ((sScfgValue = pcdConfig.GetValue("SBusIpMG", "Timeout")) != null)
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "gatewaytcpip", "timeouttcpip", sScfgValue);
			}
			
			return (bSuccess);
		}

		/// <summary>
		/// Configures the onboard Ethernet. The parameters are read before branching, so both
		/// branches use them. An IPModule/IPModuleUsed value of exactly "0" switches TCP/IP and
		/// Ether-S-Bus off. Any other value, including a missing key, takes the full configuration
		/// path.
		/// </summary>
		public static bool SetIP_PCD3Mxxxx_PCD2M5xxx()
		{
			TCPIPParameters tcpParameters = GetTCPIPParameters();

			bool bSuccess;
			if ((iniConfig.GetValue("IPModule", "IPModuleUsed") == "0"))		// Disable Ethernet if IP Module Used = 0
			{
				// Even with Ethernet disabled, the address values below are still stored so they
				// are kept in the device configuration.
				bSuccess = DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "enabledtcpip", "0");
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ethersbusenabled", "0");

				// Null or empty fields are skipped, so no blank value is written over a property.
				if (!String.IsNullOrEmpty(tcpParameters.sIPNode))
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ipnode", tcpParameters.sIPNode);

				if (!String.IsNullOrEmpty(tcpParameters.sIPAddress))
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress", tcpParameters.sIPAddress);

				if (!String.IsNullOrEmpty(tcpParameters.sIPSubnetMask))
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "subnetmask", tcpParameters.sIPSubnetMask);

				if (!String.IsNullOrEmpty(tcpParameters.sIPGateway))
					bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "defaultrouter", tcpParameters.sIPGateway);

				if (!String.IsNullOrEmpty(tcpParameters.sIPPGUPort))
				{
					// A PGU port of "0" or "1" goes into both pgutcpip and porttype. Any other
					// non-empty value, e.g. "7", falls back to SBusIp/PGU from pcdConfig, with
					// porttype set to "255". If pcdConfig is null or that key is missing, neither
					// property is written.
					if (tcpParameters.sIPPGUPort == "0" || tcpParameters.sIPPGUPort == "1")
					{
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", tcpParameters.sIPPGUPort);
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", tcpParameters.sIPPGUPort);
					}
					else if (pcdConfig != null)
					{
						string sScfgValue;
						if ((sScfgValue = pcdConfig.GetValue("SBusIp", "PGU")) != null)
						{
							bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", sScfgValue);
							bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", "255");
						}
					}
				}

				return bSuccess;
			}
			else
			{
				// TCP/IP connection not used for PGU
				int pguTcpIp;
				// A port that does not parse as an int, including empty or null, is treated as
				// 255.
				if (!int.TryParse(tcpParameters.sIPPGUPort, out pguTcpIp)) { pguTcpIp = 255; }
				// The value 255 turns Ether-S-Bus off and any other number turns it on. For
				// example "1" gives "1", "3" gives "1", "255" gives "0", and "" becomes 255 and
				// gives "0".
				string sIPPGUPort = (pguTcpIp == 255) ? "0" : "1";

				bSuccess = DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ethersbusenabled", sIPPGUPort);

				// The whole parameter set is then handed to SetIPProperties for the "ethernet"
				// slot.
				bSuccess &= SetIPProperties("ethernet", tcpParameters);

				return bSuccess;

			}
		}

		/// <summary>
		/// Configures two TCP/IP interfaces on the single "ethernet" slot: the first in the tcpip
		/// group and the second in tcpip2, with "2"-suffixed property names. Each interface is
		/// written unless its IPModuleUsed value is exactly "0", so a missing key counts as in use.
		/// DHCP is not written for either interface.
		/// </summary>
		public static bool SetIP_PCD3M6860()
		{
			TCPIPParameters tcpParameters = GetTCPIPParameters();
			bool bSuccess = true;

			if ((iniConfig.GetValue("IPModule", "IPModuleUsed") != "0"))		// Disable Ethernet if IP Module Used = 0
			{
				// dhcp not supported, send to ipnode rather than enabledtcpip,
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipnode", tcpParameters.sIPNode);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "ipaddress", tcpParameters.sIPAddress);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "subnetmask", tcpParameters.sIPSubnetMask);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip", "defaultrouter", tcpParameters.sIPGateway);
				// The first interface's gateway is also written to the shared "tpcip1and2" group;
				// the second interface has no gateway property of its own.
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tpcip1and2", "defaultrouter", tcpParameters.sIPGateway);

			}

			// Read even when the second interface is off, because the Ether-S-Bus and PGU
			// decisions below use its fields either way.
			TCPIPParameters tcpParameters2 = GetTCPIPParameters2();

			if ((iniConfig.GetValue("IPModule2", "IPModuleUsed") != "0"))		// Disable Ethernet if IP Module Used = 0
			{
				// dhcp not supported, send to ipnode rather than enabledtcpip,
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip2", "ipnode2", tcpParameters2.sIPNode);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip2", "ipaddress2", tcpParameters2.sIPAddress);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "tcpip2", "subnetmask2", tcpParameters2.sIPSubnetMask);
			}

			// If either tcpip is used as PGU port, enable ethersbus
			bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "ethersbusenabled",
											(tcpParameters.sIPPGUPort == "1" || tcpParameters2.sIPPGUPort == "1") ? "1" : "0");

			// Copy master tcpip pgu port setting to main setting, where DCU ram saves it
			if (tcpParameters.sDHCP == "0" && (tcpParameters.sIPPGUPort == "0" || tcpParameters.sIPPGUPort == "1"))
			{
				// The PGU settings come from the first interface that has DHCP "0" and a port of
				// "0" or "1"; otherwise from the second under the same test; otherwise from SCFG.
				// For example, first DHCP "1" and second DHCP "0" with port "1" give "1".
				// ethersbusenabled above is "1" when either interface's port is exactly "1", even
				// for an interface whose IPModuleUsed is "0".
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", tcpParameters.sIPPGUPort);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", tcpParameters.sIPPGUPort);
			}
			else if (tcpParameters2.sDHCP == "0" && (tcpParameters2.sIPPGUPort == "0" || tcpParameters2.sIPPGUPort == "1"))	// else copy slave/second tcpip pgu port setting
			{
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", tcpParameters2.sIPPGUPort);
				bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", tcpParameters2.sIPPGUPort);
			}
			else	// if PGU Port setting is > 1 or DHCP is enabled, e.g. from PCD2.M480 project migrated to PCD3.M6860
			{
				if (pcdConfig != null)
				{
					string sScfgValue;
					if ((sScfgValue = pcdConfig.GetValue("SBusIp", "PGU")) != null)
					{
						// Unlike SetIP_PCD3Mxxxx_PCD2M5xxx, which writes "255", this copies the
						// SCFG PGU value into porttype as well.
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "pgutcpip", sScfgValue);
						bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "porttype", sScfgValue);
					}
				}
			}

			// Copy networkgroups of the first module
			bSuccess &= DevTool.SetStringProperty("onboardcomms", "ethernet", "ethersbus", "networkgroups", tcpParameters.sIPClientFlags + ";" + tcpParameters.sIPServerFlags);

			// networkgroups is taken from the first interface only, even when that interface's
			// IPModuleUsed is "0".
			return bSuccess;
		}

		/// <summary>
		/// Switches the TCP/IP gateway on for the slot and stores the station range and timeout
		/// unchecked; all four writes are attempted.
		/// </summary>
		private static bool SetIPGatewayProperties(string sSlot, string sFromStation, string sToStation, string sTimeout)
		{
			bool bSetit = true;
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewaytcpip", "enabledgatewaytcpip", "1");
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewaytcpip", "firststntcpip", sFromStation);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewaytcpip", "laststntcpip", sToStation);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewaytcpip", "timeouttcpip", sTimeout);
			return bSetit;
		}


		/// <summary>
		/// Reads the TcpipGway section. SlotNumber "1" selects socket B2, and any other value,
		/// including a missing key, selects socket B1. Unlike the Profi-S-Bus gateway, an unknown
		/// slot is never reported as a failure.
		/// </summary>
		public static bool SetTCPIPGateway_PCD2M480()
		{
			if ((iniConfig.GetValue("TcpipGway", "TcpipGwayUsed") != "1")) { return (true); }

			string sSlotNumber = iniConfig.GetValue("TcpipGway", "SlotNumber");
			string sFromStation = iniConfig.GetValue("TcpipGway", "FromStn");
			string sToStation = iniConfig.GetValue("TcpipGway", "ToStn");
			string sTimeout = iniConfig.GetValue("TcpipGway", "Timeout");

			if (sSlotNumber == "1")   // Slot B2 module  
			{
				return SetIPGatewayProperties("socketB2", sFromStation, sToStation, sTimeout);
			}
			else    // Default:  Slot B1 module
			{
				return SetIPGatewayProperties("socketB1", sFromStation, sToStation, sTimeout);
			}

		}
		/// <summary>
		/// Always targets the "ethernet" slot; SlotNumber is not read.
		/// </summary>
		public static bool SetTCPIPGateway_PCD2M5xx0_PCD3Mxxx0()
		{
			if ((iniConfig.GetValue("TcpipGway", "TcpipGwayUsed") != "1")) { return (true); }

			string sFromStation = iniConfig.GetValue("TcpipGway", "FromStn");
			string sToStation = iniConfig.GetValue("TcpipGway", "ToStn");
			string sTimeout = iniConfig.GetValue("TcpipGway", "Timeout");

			return SetIPGatewayProperties("ethernet", sFromStation, sToStation, sTimeout);
		}

		/// <summary>
		/// Reads one Profi-S-Bus section into a struct. The S-Net file name comes from
		/// ProgramNames: Cpu4 for "ProfiSbus1", Cpu5 for "ProfiSbus2", and Cpu6 for any other
		/// section name. Baud rate and profile stay as raw codes; SetProfiSBusProperties translates
		/// them when writing.
		/// </summary>
		public static ProfiSBusProperties GetProfiSBusProperties(string sCategory)
		{
			ProfiSBusProperties profiSBusProp = default(ProfiSBusProperties);
			profiSBusProp.sUseSNet = iniConfig.GetValue(sCategory, "UseSnet");
			if (sCategory == "ProfiSbus1")
			{
				profiSBusProp.sSNetFileName = iniConfig.GetValue("ProgramNames", "Cpu4");
			}
			else if (sCategory == "ProfiSbus2")
			{
				profiSBusProp.sSNetFileName = iniConfig.GetValue("ProgramNames", "Cpu5");
			}
			else
			{
				profiSBusProp.sSNetFileName = iniConfig.GetValue("ProgramNames", "Cpu6");
			}
			profiSBusProp.sPGUPort = iniConfig.GetValue(sCategory, "PguPort");
			profiSBusProp.sSlave = iniConfig.GetValue(sCategory, "Slave");
			profiSBusProp.sFDLAddress = iniConfig.GetValue(sCategory, "FDLAdds");
			profiSBusProp.sBaudRate = iniConfig.GetValue(sCategory, "BaudRate");
			profiSBusProp.sProfile = iniConfig.GetValue(sCategory, "Profile");
			return profiSBusProp;
		}

		/// <summary>
		/// Reads the eight bus timing values as raw strings, with no range or consistency checks.
		/// </summary>
		public static ProfiSBusParametersProperties GetProfiSBusParametersProperties(string sCategory)
		{
			ProfiSBusParametersProperties profiSBusParaProp = new ProfiSBusParametersProperties();
			profiSBusParaProp.sSlotTime = iniConfig.GetValue(sCategory, "SlotTime");
			profiSBusParaProp.sMaxTsdr = iniConfig.GetValue(sCategory, "MaxTsdr");
			profiSBusParaProp.sMinTsdr = iniConfig.GetValue(sCategory, "MinTsdr");
			profiSBusParaProp.sQuietTime = iniConfig.GetValue(sCategory, "QuietTime");
			profiSBusParaProp.sSetupTime = iniConfig.GetValue(sCategory, "SetupTime");
			profiSBusParaProp.sGAP = iniConfig.GetValue(sCategory, "GAP");
			profiSBusParaProp.sHSA = iniConfig.GetValue(sCategory, "HSA");
			profiSBusParaProp.sRetries = iniConfig.GetValue(sCategory, "Retries");
			return profiSBusParaProp;
		}

		/// <summary>
		/// Maps "0" to "userdef", "1" to "s-net" and "2" to "DP". Any other value, including null
		/// or empty, also gives "userdef".
		/// </summary>
		public static string GetProfileFromProfileID(string sProfileID)
		{
			switch (sProfileID)
			{
			case "0": return ("userdef");
			case "1": return ("s-net");
			case "2": return ("DP");
			default: return ("userdef");
			}
		}


		//renamed all lower case
		//Profi-S-Bus only for workbench 2.1.XXX 
		public static bool SetProfiSBus1_PCD2M480()
		{
			// Gated by ProfiSbus1/Enabled being exactly "1". The section is written to "snet" as
			// channel 10, and & runs both writers even if the first fails.
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("snet", "10", profiSBusProp) & SetProfiSBusParametersProperties("snet", profiSBusParaProp);

		}

		/// <summary>
		/// Same as SetProfiSBus1_PCD2M480, but as channel 0 on "snet".
		/// </summary>
		public static bool SetProfiSBus1_PCD1M2xx0()
		{
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("snet", "0", profiSBusProp) & SetProfiSBusParametersProperties("snet", profiSBusParaProp);
		}
		//Profi-S-Bus only for workbench 2.1.XXX
		public static bool SetProfiSBus1_PCD3M2xx0_PCD3M3xx0_PCD3M6xx0()
		{
			// Writes Profi-S-Bus 1 to the "rs485" slot as channel 2.
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("rs485", "2", profiSBusProp) & SetProfiSBusParametersProperties("rs485", profiSBusParaProp);
		}

		/// <summary>
		/// Writes Profi-S-Bus 1 to "snet" as channel 2.
		/// </summary>
		public static bool SetProfiSBus1_PCD2M4560()
		{
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("snet", "2", profiSBusProp) & SetProfiSBusParametersProperties("snet", profiSBusParaProp);
		}

		//Profi-S-Bus only for workbench 2.1.XXX
		//Profisbus activated in PGU channel by default
		public static bool SetProfiSBus1_PCD3M5340()
		{
			// The slot name "rs485/snet" is passed through as a single string to every write.
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("rs485/snet", "2", profiSBusProp) & SetProfiSBusParametersProperties("rs485/snet", profiSBusParaProp);
		}

		/// <summary>
		/// Same slot and channel as SetProfiSBus1_PCD2M480: "snet" as channel 10.
		/// </summary>
		public static bool SetProfiSBus1_PCD2M5440_PCD2M5540_PCD3M5440_PCD3M5540()
		{
			if ((iniConfig.GetValue("ProfiSbus1", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus1");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus1");
			return SetProfiSBusProperties("snet", "10", profiSBusProp) & SetProfiSBusParametersProperties("snet", profiSBusParaProp);
		}



		//Profi-S-Bus only for workbench 2.1.XXX
		public static bool SetProfiSBus2_PCD2M480()
		{
			// Writes Profi-S-Bus 2 to socket B1 as channel 9, the same socket and channel that
			// SetIP_PCD2M480 uses for an IP module in slot B1.
			if ((iniConfig.GetValue("ProfiSbus2", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus2");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus2");
			return SetProfiSBusProperties("socketB1", "9", profiSBusProp) & SetProfiSBusParametersProperties("socketB1", profiSBusParaProp);
		}


		/// <summary>
		/// Writes Profi-S-Bus 2 to the "profibusdp" slot as channel 10.
		/// </summary>
		public static bool SetProfiSBus2_PCD3M6440_PCD3M6540()
		{
			if ((iniConfig.GetValue("ProfiSbus2", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus2");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus2");
			return SetProfiSBusProperties("profibusdp", "10", profiSBusProp) & SetProfiSBusParametersProperties("profibusdp", profiSBusParaProp);
		}

		/// <summary>
		/// Writes Profi-S-Bus 3 to socket B2 as channel 8, the pairing SetIP_PCD2M480 uses for slot
		/// B2.
		/// </summary>
		public static bool SetProfiSBus3_PCD2M480()
		{
			if ((iniConfig.GetValue("ProfiSbus3", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus3");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus3");
			return SetProfiSBusProperties("socketB2", "8", profiSBusProp) & SetProfiSBusParametersProperties("socketB2", profiSBusParaProp);
		}


		/// <summary>
		/// Writes Profi-S-Bus 3 to "socketC" as channel 8.
		/// </summary>
		public static bool SetProfiSBus3_PCD2M5xx0()
		{
			if ((iniConfig.GetValue("ProfiSbus3", "Enabled") != "1")) { return (true); }

			ProfiSBusProperties profiSBusProp = GetProfiSBusProperties("ProfiSbus3");
			ProfiSBusParametersProperties profiSBusParaProp = GetProfiSBusParametersProperties("ProfiSbus3");
			return SetProfiSBusProperties("socketC", "8", profiSBusProp) & SetProfiSBusParametersProperties("socketC", profiSBusParaProp);
		}

		#region Profi-S-Bus

		/// <summary>
		/// Forces enabledprofisbus to "1", takes the channel from the caller and the rest from the
		/// struct. The baud rate code goes through GetBaudRateProfiSBusFromCode and the profile
		/// through GetProfileFromProfileID, so a profile of "1" is stored as "s-net".
		/// </summary>
		public static bool SetProfiSBusProperties(string sSlot, string sChannel, ProfiSBusProperties profiSBusProp)
		{
			bool bSetit = true;
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "enabledprofisbus", "1");
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "channel", sChannel);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "pguprofisbus", profiSBusProp.sPGUPort);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "slaveprofisbus", profiSBusProp.sSlave);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "address", profiSBusProp.sFDLAddress);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "usesnetconfig", profiSBusProp.sUseSNet);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "snetfilename", profiSBusProp.sSNetFileName);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "baudrateprofisbus", GetBaudRateProfiSBusFromCode(profiSBusProp.sBaudRate));
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "profisbus", "busprofile", GetProfileFromProfileID(profiSBusProp.sProfile));
			return bSetit;
		}

		/// <summary>
		/// Writes the eight timing values under parametersprofisbus exactly as read; all writes are
		/// attempted.
		/// </summary>
		public static bool SetProfiSBusParametersProperties(string sSlot, ProfiSBusParametersProperties profiSBusParaProp)
		{
			bool bSetit = true;
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "slottime", profiSBusParaProp.sSlotTime);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "mintsdr", profiSBusParaProp.sMinTsdr);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "maxtsdr", profiSBusParaProp.sMaxTsdr);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "quiettime", profiSBusParaProp.sQuietTime);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "setuptime", profiSBusParaProp.sSetupTime);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "gap", profiSBusParaProp.sGAP);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "hsa", profiSBusParaProp.sHSA);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "parametersprofisbus", "retries", profiSBusParaProp.sRetries);
			return bSetit;
		}

		/// <summary>
		/// Does not check ProfiSbusGwayUsed; each caller checks it before reading.
		/// </summary>
		public static ProfiSBusGateway GetProfiSBusGatewayParameter()
		{
			ProfiSBusGateway profiSBusGateway = new ProfiSBusGateway();
			profiSBusGateway.sSlotNumber = iniConfig.GetValue("ProfiSbusGway", "SlotNumber");
			profiSBusGateway.sFromStation = iniConfig.GetValue("ProfiSbusGway", "FromStn");
			profiSBusGateway.sToStation = iniConfig.GetValue("ProfiSbusGway", "ToStn");
			profiSBusGateway.sTimeout = iniConfig.GetValue("ProfiSbusGway", "Timeout");
			return profiSBusGateway;
		}

		/// <summary>
		/// Follows the same pattern as SetIPGatewayProperties under the gatewayprofisbus group. The
		/// struct's sSlotNumber is not used here, because the caller has already chosen the slot.
		/// </summary>
		public static bool SetProfiSBusGatewayProperties(string sSlot, ProfiSBusGateway profiSBusGateway)
		{
			bool bSetit = true;
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewayprofisbus", "enabledgatewayprofisbus", "1");
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewayprofisbus", "firststnprofisbus", profiSBusGateway.sFromStation);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewayprofisbus", "laststnprofisbus", profiSBusGateway.sToStation);
			bSetit &= DevTool.SetStringProperty("onboardcomms", sSlot, "gatewayprofisbus", "timeoutprofisbus", profiSBusGateway.sTimeout);
			return bSetit;
		}

		/// <summary>
		/// Slot "2" maps to "snet", "0" to socket B1 and "1" to socket B2. Any other value,
		/// including a missing key, writes nothing and returns false.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD2M480()
		{
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			bool bSuccess;
			if (profiSBusGateway.sSlotNumber == "2")
			{
				bSuccess = SetProfiSBusGatewayProperties("snet", profiSBusGateway);
			}
			else if (profiSBusGateway.sSlotNumber == "0")
			{
				bSuccess = SetProfiSBusGatewayProperties("socketB1", profiSBusGateway);
			}
			else if (profiSBusGateway.sSlotNumber == "1")
			{
				bSuccess = SetProfiSBusGatewayProperties("socketB2", profiSBusGateway);
			}
			else
			{
				// The message is only traced when the TraceInfo switch is on; false is returned
				// either way.
				Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Slot number not valid '{0}' for Profi-S-Bus gateway", profiSBusGateway.sSlotNumber));
				bSuccess = false;
			}
			return bSuccess;
		}

		/// <summary>
		/// Uses the fixed "snet" slot; SlotNumber is ignored.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD1M2xx0()
		{
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			return SetProfiSBusGatewayProperties("snet", profiSBusGateway);
		}
		//Profi-S-Bus only for workbench 2.1.XXX
		public static bool SetProfiSBusGateway_PCD3M2xx0_PCD3M3xx0_PCD3M6xx0()
		{
			// Uses the fixed "rs485" slot; SlotNumber is ignored.
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			return SetProfiSBusGatewayProperties("rs485", profiSBusGateway);
		}

		/// <summary>
		/// Uses the fixed "snet" slot; SlotNumber is ignored.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD3M5xx0()
		{
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			return SetProfiSBusGatewayProperties("snet", profiSBusGateway);
		}

		//Profi-S-Bus..
		public static bool SetProfiSBusGateway_PCD3M5340()
		{
			// Uses the fixed combined slot name "rs485/snet"; SlotNumber is ignored.
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			return SetProfiSBusGatewayProperties("rs485/snet", profiSBusGateway);
		}

		/// <summary>
		/// Slot "2" maps to "snet" and "1" to "socketC". Unlike SetProfiSBusGateway_PCD2M480, "0"
		/// is not accepted here and returns false.
		/// </summary>
		public static bool SetProfiSBusGateway_PCD2M5xx0()
		{
			if ((iniConfig.GetValue("ProfiSbusGway", "ProfiSbusGwayUsed") != "1")) { return (true); }

			ProfiSBusGateway profiSBusGateway = GetProfiSBusGatewayParameter();
			bool bSuccess;
			if (profiSBusGateway.sSlotNumber == "2")
			{
				bSuccess = SetProfiSBusGatewayProperties("snet", profiSBusGateway);
			}
			else if (profiSBusGateway.sSlotNumber == "1")
			{
				bSuccess = SetProfiSBusGatewayProperties("socketC", profiSBusGateway);
			}
			else
			{
				Trace.WriteLineIf(DCC_Global.ConfConvSwitch.TraceInfo, string.Format("Info : Slot number not valid '{0}' for Profi-S-Bus gateway", profiSBusGateway.sSlotNumber));
				bSuccess = false;
			}
			return bSuccess;
		}
		#endregion
	}
}
