/*
 * Holds the trace switch, XML tag names and C# source fragments from which property scripts are
 * built, plus the type and method names used to call the compiled result by reflection. The
 * fragments open namespace Script and class PropertyScript, with static PropertyNotification and
 * PropertyValidation methods. These names must match sTYPE_SCRIPT, sMETHOD_NOTIFICATION and
 * sMETHOD_VALIDATION, so a rename in one place needs the same rename in the other.
 */
using System.Xml;
using System.Diagnostics;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace ElveRo.PG5.PropertyScript
{
    public sealed class PS_Global
    {
        /// <summary>
        /// The script manager and runner log errors only when this switch's level is Error or
        /// higher.
        /// </summary>
        public static TraceSwitch PS_Switch = new TraceSwitch("PS_Switch","Property script handler trace switch");
        public const string sTAG_VALIDATIONSCRIPT = "PropertyValidationScript";
        public const string sTAG_NOTIFICATIONSCRIPT = "PropertyNotificationScript";

        /// <summary>
        /// Using directives placed at the top of each generated script, so script bodies can use
        /// these namespaces' types without qualification.
        /// </summary>
        public const string sSCRIPT_REFERENCES =
            "using System;\r\n" +
            "using System.Xml;\r\n" +
            "using System.Collections.Generic;\r\n" +
            "using ElveRo.PG5;\r\n" +
            "using ElveRo.PG5.XMLTools;\r\n" +
            "using ElveRo.PG5.Messages;\r\n" +
            "using ElveRo.PG5.DynamicMediaAllocation;\r\n";
        public const string sSCRIPT_NAMESPACE =
            "namespace Script\r\n{\r\n";
        public const string sSCRIPT_CLASSHEADER =
            "public class PropertyScript\r\n{\r\n";
        /// <summary>
        /// Opens the notification method. It stores the property-list root and device root in the
        /// static PropTool and DevTool fields before any script body runs, and declares
        /// bPropertyModified, which the body may set and sSCRIPT_NOTIFICATION_RET returns.
        /// </summary>
        public const string sSCRIPT_NOTIFICATION =
            "public static bool PropertyNotification(XmlElement xPropertyListRoot, string sModifiedPropertyName, XmlElement xDeviceRoot, string sCurrentSlotCat, string sCurrentSlot, string sCurrentSlotFullPath)\r\n" +
            "{\r\n" +
            "PropTool.xPropertiesRoot = xPropertyListRoot;\r\n" +
            "DevTool.xDeviceRoot = xDeviceRoot;\r\n" +
            "bool bPropertyModified = false;\r\n";
        public const string sSCRIPT_NOTIFICATION_RET =
            "\r\nreturn bPropertyModified;\r\n";

        /// <summary>
        /// Declares firmwareVersion and fills it from the property list when the firmware category
        /// and version property exist there, otherwise from the device tree; if neither has it, the
        /// value from the parameterless VersionEx constructor stays. The lines starting with //
        /// become comments in the generated code, so the two structure-version assignments run
        /// whenever the version is found in the property list.
        /// </summary>
        public const string sSCRIPT_VERSIONLOAD =
            "\r\n" +
            "ElveRo.PG5.VersionEx firmwareVersion = new ElveRo.PG5.VersionEx();\r\n" +
            "if ( PropTool.IsPropertyCategoryDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE ) " +
            "&& PropTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n" +
            "{\r\n" +
            "\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n" +
            "//\tif ( sModifiedPropertyName == \"firmwareversion\" )\r\n" +
            "//\t{\r\n" +
            "\t\tPropTool.SetPropertyValueString( \"configntmajor\", PropTool.GetStringListedValue( \"scfgstructvermajor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n" +
            "\t\tPropTool.SetPropertyValueString( \"configntminor\", PropTool.GetStringListedValue( \"scfgstructverminor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n" +
            "//\t}\r\n" +
            "}\r\n" +
            "else if ( DevTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n" +
            "{\r\n" +
            "\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( DevTool.GetStringProperty( " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, " +
            "ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n" +
            "}\r\n";

        /// <summary>
        /// Templates for string.Format: doubled braces come out as single braces, and {0} and {1}
        /// receive the VersionEx constructor arguments. The lower bound uses &lt;= and the upper
        /// bound uses &lt;, so a version equal to the maximum fails the test.
        /// </summary>
        public const string sSCRIPT_VERSIONTESTMINMAX =
            "\r\nif ( (new ElveRo.PG5.VersionEx({0}) <= firmwareVersion) && (firmwareVersion < new ElveRo.PG5.VersionEx({1})) ) {{\r\n";
        public const string sSCRIPT_VERSIONTESTMIN =
            "\r\nif ( new ElveRo.PG5.VersionEx({0}) <= firmwareVersion ) {{\r\n";
        public const string sSCRIPT_VERSIONTESTMAX =
            "\r\nif ( firmwareVersion < new ElveRo.PG5.VersionEx({0}) ) {{\r\n";
        /// <summary>
        /// Written with a doubled brace so that string.Format turns it into the single brace that
        /// closes a version test.
        /// </summary>
        public const string sSCRIPT_VERSIONTEST_RET =
            "}}\r\n";

        public const string sSCRIPT_VALIDATION =
            "public static MessageList PropertyValidation(XmlElement xPropertyListRoot, string sItem, string sItemLocation, string sCurrentSlotFullPath)\r\n" +
            "{\r\n" +
            "PropTool.xPropertiesRoot = xPropertyListRoot;\r\n" +
            "MessageList messageList = new MessageList();\r\n";
        /// <summary>
        /// Adds OK_00220 only when the body added no message with ItemContext; messages in other
        /// contexts do not stop it from being added.
        /// </summary>
        public const string sSCRIPT_VALIDATION_RET =
            "\r\nbool bMessageFound = false;\r\n" +
            "if (messageList.Count > 0)\r\n" +
            "{\r\n" +
            "foreach (MessageData message in messageList.Messages)\r\n" +
            "{\r\n" +
            "if (message.Context == MessageContext.ItemContext)\r\n" +
            "{\r\n" +
            "bMessageFound = true;\r\n" +
            "break;\r\n" +
            "}\r\n" +
            "}\r\n" +
            "}\r\n" +
            "if (!bMessageFound)\r\n" +
            "messageList.AddMessage(\"OK_00220\", sItem, sItemLocation);\r\n" +
            "return messageList;\r\n";

        /// <summary>
        /// The runner looks up the script type by this name, so it must match the namespace and
        /// class in sSCRIPT_NAMESPACE and sSCRIPT_CLASSHEADER.
        /// </summary>
        public const string sTYPE_SCRIPT = "Script.PropertyScript";
        public const string sMETHOD_VALIDATION = "PropertyValidation";
        public const string sMETHOD_NOTIFICATION = "PropertyNotification";
     }
}
