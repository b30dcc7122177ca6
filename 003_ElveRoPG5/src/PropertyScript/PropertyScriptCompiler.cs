/*
 * Generates and compiles C# property scripts in memory. PropertyScriptSourceBuilder reads
 * notification and validation fragments from a property's XML element. It wraps each one in a
 * firmware-version test built from its minfwver and maxfwver attributes and embeds them in a fixed
 * class with two static methods. PropertyScriptCompiler compiles such source against a fixed
 * reference list and returns the in-memory assembly, or null or an exception on failure. Name is
 * set separately on each object and only labels trace and exception messages.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Xml;

using SC = System.Diagnostics;
using ElveRo.PG5;

namespace ElveRo.PG5.PropertyScript
{
	internal class PropertyScriptCompiler
	{
		// PropertyScript class members //////////////////////////////////////
		// The name of propety
		private string sName;
		/// <summary>
		/// Assemblies referenced by every compiled script; the constructor turns the last entry
		/// into a full path.
		/// </summary>
		private string[] references;

		// PropertyScript Life cycle /////////////////////////////////////////

		public PropertyScriptCompiler()
		{
			sName = string.Empty;
			references = new string[] { "System.dll", "System.Xml.dll", "System.Data.dll", "System.Windows.Forms.dll", "TalbeNor.dll" };
			// Only the fifth entry is made an absolute path under the application directory
			// returned by the library call; the framework assemblies stay as bare file names.
			references[4] = Path.Combine( LanverexLib.GetLanverexPG5ApplicationDirectory(), references[4] );
		}

		// PropertyScript Public interface ///////////////////////////////////

		public Assembly Check( string sCode )
		{
			// Check mode throws on a compiler exception or the first compiler error, so the
			// message with line and column reaches the caller.
			return CompileCheck( sCode, true );
		}

		public Assembly Compile( string sCode )
		{
			// Compile mode never throws for compile failures; errors go to the trace and the
			// result is null.
			return CompileCheck( sCode, false );
		}

		/// <summary>
		/// check chooses the failure mode. True throws on a compiler exception or at the first
		/// non-warning error; false traces every error and returns null.
		/// </summary>
		private Assembly CompileCheck( string sCode, bool check )
		{
			CompilerParameters options = new CompilerParameters();
			// The assembly is built in memory, so no output file is written. Level 4 warnings are
			// collected but never make the compile fail.
			options.GenerateInMemory = true;
			options.TreatWarningsAsErrors = false;
			options.WarningLevel = 4;

			options.ReferencedAssemblies.AddRange( references );

			CompilerResults cr;
			try
			{
				// A new provider is created per call, and the single source string is compiled as
				// one unit.
				cr = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource( options, new string[] { sCode } );
			}
			catch ( Exception e )
			{
				if ( check ) throw new Exception( string.Format( "Error : '{0}' compilation error", Name ), e );
				SC.Trace.WriteLineIf( PS_Global.PS_Switch.TraceError, string.Format( "Error : '{0}' compilation error", Name ) );
				cr = null;
			}
			if ( cr != null )
			{
				// Warnings are skipped; any error makes the result null.
				if ( !cr.Errors.HasErrors ) return cr.CompiledAssembly;

				// In check mode only the first error is reported, because the throw leaves the
				// loop. Line, column and file name come from the #line directives the source
				// builder places before each fragment.
				foreach ( CompilerError cErr in cr.Errors )
				{
					if ( cErr.IsWarning ) continue;
					if ( check ) throw new Exception( string.Format( "Compilation error in '{0}': Line {1}, Col {2}, {3} : Error {4} - {5}", Name, cErr.Line, cErr.Column, cErr.FileName, cErr.ErrorNumber, cErr.ErrorText ) );
					SC.Trace.WriteLineIf( PS_Global.PS_Switch.TraceError, string.Format( "Compilation error in '{0}': Line {1}, Col {2}, {3} : Error {4} - {5}", Name, cErr.Line, cErr.Column, cErr.FileName, cErr.ErrorNumber, cErr.ErrorText ) );
				}
			}
			return null;
		}

		public string Name
		{
			get { return sName; }
			set { sName = value; }
		}
	}

	/// <summary>
	/// Builds the complete C# source for one property from its XML definition.
	/// </summary>
	internal class PropertyScriptSourceBuilder
	{
		// PropertyScript class members //////////////////////////////////////
		// The name of propety
		private string sName;

		// PropertyScript Life cycle /////////////////////////////////////////
		public PropertyScriptSourceBuilder()
		{
			sName = string.Empty;
		}

		// PropertyScript Public interface ///////////////////////////////////
		public string GetSourceCodeFromXmlProperty( XmlElement xPropertyRoot )
		{
			string sNotificationSource = string.Empty;
			string sValidationSource = string.Empty;

			// Every PropertyNotificationScript child is collected in document order, each gated by
			// its own firmware range.
			sNotificationSource = SourceCodeVersionManagment( xPropertyRoot.SelectNodes( "PropertyNotificationScript" ), "Notification" );
			if ( string.IsNullOrEmpty( sNotificationSource ) )
			{
				SC.Trace.WriteLineIf( PS_Global.PS_Switch.TraceInfo, string.Format( "Info: '{0}' notification script not found in XML.", sName ) );
			}

			sValidationSource = SourceCodeVersionManagment( xPropertyRoot.SelectNodes( "PropertyValidationScript" ), "Validation" );
			if ( string.IsNullOrEmpty( sValidationSource ) )
			{
				SC.Trace.WriteLineIf( PS_Global.PS_Switch.TraceInfo, string.Format( "Info: '{0}' validation script not found in XML.", sName ) );
			}

			// When neither section has script text, no source is built, and the empty string tells
			// the caller there is nothing to compile.
			if ( string.IsNullOrEmpty( sNotificationSource ) && string.IsNullOrEmpty( sValidationSource ) )
			{
				SC.Trace.WriteLineIf( PS_Global.PS_Switch.TraceInfo, string.Format( "Info: '{0}' no validation and no notification found in XML.", sName ) );
				return string.Empty;
			}

			System.Text.StringBuilder sbSource = new System.Text.StringBuilder();
			// Source layout: usings, then namespace Script containing class PropertyScript with
			// the two static methods built below.
			sbSource.Append( "using System;\r\nusing System.Xml;\r\nusing System.Collections.Generic;\r\nusing ElveRo.PG5;\r\nusing ElveRo.PG5.XMLTools;\r\nusing ElveRo.PG5.Messages;\r\nusing ElveRo.PG5.DynamicMediaAllocation;\r\n" );
			sbSource.Append( "namespace Script\r\n{\r\n" );
			sbSource.Append( "public class PropertyScript\r\n{\r\n" );

			//PropertyNotification method
			sbSource.Append( "public static bool PropertyNotification(XmlElement xPropertyListRoot, string sModifiedPropertyName, XmlElement xDeviceRoot, string sCurrentSlotCat, string sCurrentSlot, string sCurrentSlotFullPath)\r\n{\r\nPropTool.xPropertiesRoot = xPropertyListRoot;\r\nDevTool.xDeviceRoot = xDeviceRoot;\r\nbool bPropertyModified = false;\r\n" );
			// The preamble binds PropTool and DevTool to the passed XML roots and fills
			// firmwareVersion. It reads the property list when the firmware category and version
			// property exist, otherwise the device, and keeps a default VersionEx if neither is
			// defined. Fragments are appended after it so firmwareVersion is in scope for their
			// version tests.
			sbSource.Append( "\r\nElveRo.PG5.VersionEx firmwareVersion = new ElveRo.PG5.VersionEx();\r\nif ( PropTool.IsPropertyCategoryDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE ) && PropTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n{\r\n\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n//\tif ( sModifiedPropertyName == \"firmwareversion\" )\r\n//\t{\r\n\t\tPropTool.SetPropertyValueString( \"configntmajor\", PropTool.GetStringListedValue( \"scfgstructvermajor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n\t\tPropTool.SetPropertyValueString( \"configntminor\", PropTool.GetStringListedValue( \"scfgstructverminor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n//\t}\r\n}\r\nelse if ( DevTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n{\r\n\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( DevTool.GetStringProperty( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n}\r\n" );

			// Fragments may set bPropertyModified, which becomes the method's return value.
			sbSource.Append( sNotificationSource );
			sbSource.Append( "\r\nreturn bPropertyModified;\r\n" );
			sbSource.Append( "\r\n}\r\n" );
			//end PropertyNotification

			//PropertyValidation method
			sbSource.Append( "public static MessageList PropertyValidation(XmlElement xPropertyListRoot, string sItem, string sItemLocation, string sCurrentSlotFullPath)\r\n{\r\nPropTool.xPropertiesRoot = xPropertyListRoot;\r\nMessageList messageList = new MessageList();\r\n" );
			// Same firmware preamble as the notification method, but only PropTool is bound;
			// DevTool keeps whatever root it was last given.
			sbSource.Append( "\r\nElveRo.PG5.VersionEx firmwareVersion = new ElveRo.PG5.VersionEx();\r\nif ( PropTool.IsPropertyCategoryDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE ) && PropTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n{\r\n\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n//\tif ( sModifiedPropertyName == \"firmwareversion\" )\r\n//\t{\r\n\t\tPropTool.SetPropertyValueString( \"configntmajor\", PropTool.GetStringListedValue( \"scfgstructvermajor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n\t\tPropTool.SetPropertyValueString( \"configntminor\", PropTool.GetStringListedValue( \"scfgstructverminor\", PropTool.GetPropertyValueString( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) ) );\r\n//\t}\r\n}\r\nelse if ( DevTool.IsPropertyDefined( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ) )\r\n{\r\n\tfirmwareVersion = ElveRo.PG5.VersionEx.Parse( DevTool.GetStringProperty( ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_THIS, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWARE, ElveRo.PG5.XmlPropertyGrid.XPG_Global.sPROP_FIRMWAREVERSION ), '.' );\r\n}\r\n" );

			// Validation fragments add their results to messageList.
			sbSource.Append( sValidationSource );
			// If no message in the list has ItemContext, one with the fixed id "OK_00220" is added
			// for sItem and sItemLocation before returning.
			sbSource.Append( "\r\nbool bMessageFound = false;\r\nif (messageList.Count > 0)\r\n{\r\nforeach (MessageData message in messageList.Messages)\r\n{\r\nif (message.Context == MessageContext.ItemContext)\r\n{\r\nbMessageFound = true;\r\nbreak;\r\n}\r\n}\r\n}\r\nif (!bMessageFound)\r\nmessageList.AddMessage(\"OK_00220\", sItem, sItemLocation);\r\nreturn messageList;\r\n" );
			sbSource.Append( "}\r\n" );
			//end PropertyValidation

			sbSource.Append( "}\r\n}\r\n" );

			return sbSource.ToString();
		}

		/// <summary>
		/// Concatenates the text of every node whose first child has non-empty text; other nodes
		/// are skipped and do not advance the index. Returns the empty string when no node
		/// qualifies.
		/// </summary>
		private string SourceCodeVersionManagment( XmlNodeList sourceNodeList, string sectionName )
		{
			bool bScriptSectionFound = false;
			int iScriptIndex = 0;
			System.Text.StringBuilder sbSource = new System.Text.StringBuilder();

			foreach ( XmlNode xScriptNode in sourceNodeList )
			{
				if ( xScriptNode.FirstChild != null && xScriptNode.FirstChild.Value.Length > 0 )
				{
					bScriptSectionFound = true;

					XmlAttribute xaMinVer = xScriptNode.Attributes["minfwver"];
					XmlAttribute xaMaxVer = xScriptNode.Attributes["maxfwver"];

					// Bit 1 is set when minfwver is present and bit 2 when maxfwver is, giving the
					// four cases below; e.g. both attributes give 1 + 2 = 3.
					int iBuildType = 0;
					VersionEx minVer = new VersionEx();
					VersionEx maxVer = VersionEx.MaxVersion;

					if ( xaMinVer != null )
					{
						minVer = VersionEx.Parse( xaMinVer.Value, '.' );
						iBuildType++;
					}

					if ( xaMaxVer != null )
					{
						maxVer = VersionEx.Parse( xaMaxVer.Value, '.' );
						iBuildType += 2;
					}

					switch ( iBuildType )
					{
						// Without attributes the fragment is pasted straight into the method body,
						// so its locals stay visible to later fragments; the other cases put each
						// fragment in its own block.
						case 0:
							sbSource.AppendFormat( "\r\n#line 1 \"Template File -> Property {0} Script index={1}\"\r\n", sectionName, iScriptIndex );
							sbSource.Append( xScriptNode.FirstChild.Value );
							break;

						case 1:
							// The generated test is min <= firmwareVersion, so the lower bound
							// itself is included; cases 2 and 3 use firmwareVersion < max, which
							// excludes the upper bound. Bounds are written as VersionEx
							// constructor arguments via ToString(',').
							sbSource.AppendFormat( "\r\nif ( new ElveRo.PG5.VersionEx({0}) <= firmwareVersion ) {{\r\n", minVer.ToString( ',' ) );
							sbSource.AppendFormat( "\r\n#line 1 \"Template File -> Property {0} Script index={1} minfwver={2}\"\r\n", sectionName, iScriptIndex, minVer );
							sbSource.Append( xScriptNode.FirstChild.Value );
							// AppendFormat needs "}}" to emit a single '}', closing the block
							// opened above.
							sbSource.AppendFormat( "}}\r\n" );
							break;

						case 2:
							sbSource.AppendFormat( "\r\nif ( firmwareVersion < new ElveRo.PG5.VersionEx({0}) ) {{\r\n", maxVer.ToString( ',' ) );
							sbSource.AppendFormat( "\r\n#line 1 \"Template File -> Property {0} Script index={1} maxfwver={2}\"\r\n", sectionName, iScriptIndex, maxVer );
							sbSource.Append( xScriptNode.FirstChild.Value );
							sbSource.AppendFormat( "}}\r\n" );
							break;
						case 3:
							sbSource.AppendFormat( "\r\nif ( (new ElveRo.PG5.VersionEx({0}) <= firmwareVersion) && (firmwareVersion < new ElveRo.PG5.VersionEx({1})) ) {{\r\n", minVer.ToString( ',' ), maxVer.ToString( ',' ) );
							sbSource.AppendFormat( "\r\n#line 1 \"Template File -> Property {0} Script index={1} minfwver={2} maxfwver={3}\"\r\n", sectionName, iScriptIndex, minVer, maxVer );
							sbSource.Append( xScriptNode.FirstChild.Value );
							sbSource.AppendFormat( "}}\r\n" );
							break;
					}
					// Counts only emitted fragments, so the index in each #line name is the
					// fragment's position among non-empty nodes.
					++iScriptIndex;
				}
			}

			if ( bScriptSectionFound )
			{
				return sbSource.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Label used in the trace messages of GetSourceCodeFromXmlProperty.
		/// </summary>
		public string Name
		{
			get { return sName; }
			set { sName = value; }
		}
	}
}
