/*
 * Holds the fixed text fragments that are joined into generated C# source, plus the names used to
 * find what that source compiles to. The fragments are the using directives, the namespace and
 * class headers, and a header and closing fragment for each of four static methods. Each header
 * opens a method brace and sets DevTool.xDeviceRoot before any script body runs. The matching _RET
 * fragment supplies the default return and closes that brace, so headers and _RET fragments must
 * be used in pairs. OS_Switch controls whether compile errors are traced.
 */
using System.Diagnostics;

namespace ElveRo.PG5.ObjectScript
{
	/// <summary>
	/// Sealed and made only of constants and one static field, so it only shares values.
	/// </summary>
	public sealed class OS_Global
	{
		// Script elements.
		public const string sSCRIPT_REFERENCES			= 	"using System;\r\n" +
															"using System.Xml;\r\n" +
															"using System.Collections;\r\n" +
															"using System.Collections.Generic;\r\n" +
															"using ElveRo.PG5;\r\n" +
															"using ElveRo.PG5.XMLTools;\r\n" +
															"using ElveRo.PG5.Messages;\r\n" +
															"using ElveRo.PG5.DynamicMediaAllocation;\r\n" +
															"using ElveRo.PG5.IniHandler;\r\n" +
															"using ElveRo.PG5.XmlTemplateManager;\r\n" +
															"using ElveRo.PG5.DeviceConfigurationConversion;\r\n";
		/// <summary>
		/// Opens a brace that nothing here closes; the source builder closes it, together with the
		/// class brace, in its final append.
		/// </summary>
		public const string sSCRIPT_NAMESPACE			= 	"namespace Script\r\n{\r\n";
		/// <summary>
		/// Class name and namespace together must stay equal to sTYPE_SCRIPT, or the generated type
		/// cannot be found by name.
		/// </summary>
		public const string sSCRIPT_CLASSHEADER			= 	"public class ObjectScript\r\n{\r\n";

		// Only a method body is injected into the generated methods.
		public const string sSCRIPT_INSERTION			=	"public static bool IsObjectAllowedInSlot(string sObject, string sDestinationSlotFullPath, XmlElement xDeviceRoot, XmlElement xObjectToInsert)\r\n{" +
															"\r\nDevTool.xDeviceRoot = xDeviceRoot;\r\n";
		/// <summary>
		/// Reached only when the script body does not return first, so an empty insertion body
		/// allows every object.
		/// </summary>
		public const string sSCRIPT_INSERTION_RET		=	"\r\nreturn true;\r\n}\r\n";

		/// <summary>
		/// Declares messageList for the script body to add to; sSCRIPT_VALIDATION_RET returns it,
		/// so an empty body yields an empty list.
		/// </summary>
		public const string sSCRIPT_VALIDATION			=	"public static MessageList ObjectValidation(XmlElement xDeviceRoot)\r\n{" +
															"\r\nDevTool.xDeviceRoot = xDeviceRoot;\r\n" +
															"MessageList messageList = new MessageList();\r\n";
		public const string sSCRIPT_VALIDATION_RET		=	"\r\nreturn messageList;\r\n}\r\n";
		
		// Firmware version control.
		public const string sSCRIPT_VERSIONLOAD			=	"\r\n" +
															"ElveRo.PG5.VersionEx firmwareVersion = new ElveRo.PG5.VersionEx();\r\n" +
                                                            "if ( DevTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( DevTool.GetStringProperty( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n";
		
		// XML to INI scripting.
        public const string sSCRIPT_XMLTOINICONVERSION	=	"public static bool XMLToIniConversion(XmlElement xDeviceRoot, IniStructure iniConfig)" +
															"\r\n{" +
															"\r\nDevTool.xDeviceRoot = xDeviceRoot;\r\n" +
															"XmlToIniTools.iniConfig = iniConfig;\r\n" +
															"bool bResult = true;\r\n";
		/// <summary>
		/// Returns bResult, which starts true in the header, so the conversion counts as a success
		/// unless the body sets it to false or returns first.
		/// </summary>
		public const string sSCRIPT_XMLTOINICONVERSION_RET =	"\r\nreturn bResult;\r\n}\r\n";

		// INI to XML scripting.
		public const string sSCRIPT_INITOXMLCONVERSION	=	"public static bool IniToXMLConversion(IniStructure iniConfig, IniStructure pcdConfig, XmlElement xDeviceRoot, LanverexObjectManager objectManager)" +
															"\r\n{" +
															"\r\nDevTool.xDeviceRoot = xDeviceRoot;\r\n" +
															"IniToXmlTools.iniConfig = iniConfig;\r\n" +
															"IniToXmlTools.pcdConfig = pcdConfig;\r\n" +
															"IniToXmlTools.objectManager = objectManager;\r\n" +
															"bool bResult = true;\r\n";
		/// <summary>
		/// Same pattern as the XML-to-INI method: bResult starts true and is returned unless the
		/// body changes it.
		/// </summary>
		public const string sSCRIPT_INITOXMLCONVERSION_RET =	"\r\nreturn bResult;\r\n}\r\n" ;
															

		/// <summary>
		/// Namespace "Script" plus class "ObjectScript" from the header fragments.
		/// </summary>
		public const string sTYPE_SCRIPT				=	"Script.ObjectScript";
		/// <summary>
		/// Each sMETHOD_ name must match the method name written in its header fragment above.
		/// </summary>
		public const string sMETHOD_INSERTION			=	"IsObjectAllowedInSlot";
		public const string sMETHOD_VALIDATION			=	"ObjectValidation";
		public const string sMETHOD_XMLTOINICONVERSION	=	"XMLToIniConversion";
        public const string sMETHOD_INITOXMLCONVERSION  =   "IniToXMLConversion";

		// Tracing.
		public static TraceSwitch OS_Switch = new TraceSwitch( "OS_Switch", "Object script handler trace switch" );		
	}
}
