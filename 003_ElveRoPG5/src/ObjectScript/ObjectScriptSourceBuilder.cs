/*
 * Builds one compilable C# source text from four script bodies. Each body is wrapped in its
 * OS_Global header and return fragments inside namespace Script, class ObjectScript. If at least
 * one body is non-empty, all four methods are emitted, and empty bodies fall back to the default
 * returns. #line directives make compiler errors in three of the bodies report lines counted from
 * that script's own start.
 */
using System;
using System.Text;

namespace ElveRo.PG5.ObjectScript
{
	/// <summary>
	/// Name is kept for callers; GetClassSourceCode does not read it.
	/// </summary>
	internal class ObjectScriptSourceBuilder
	{
		#region Member variables

		string sName;	

		#endregion


		#region Constructor and Destructor

		public ObjectScriptSourceBuilder()
		{			
			sName = string.Empty;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Returns an empty string only when all four bodies are null or empty. For example, with
		/// only a validation body, the output still contains IsObjectAllowedInSlot, which returns
		/// true.
		/// </summary>
		public string GetClassSourceCode(string sInsertionScriptCode, string sValidationScriptCode, string sXMLToIniConversionScriptCode, string sIniToXMLConversionScriptCode )
		{
			// Do we have any script ?
			if ( string.IsNullOrEmpty( sInsertionScriptCode ) && string.IsNullOrEmpty( sValidationScriptCode ) &&
				 string.IsNullOrEmpty( sXMLToIniConversionScriptCode ) && string.IsNullOrEmpty( sIniToXMLConversionScriptCode ) )
				return string.Empty;

			StringBuilder sbCode = new StringBuilder();

			// Basic script template - do not localise.
			sbCode.Append(	OS_Global.sSCRIPT_REFERENCES );
			sbCode.Append(	OS_Global.sSCRIPT_NAMESPACE );
			sbCode.Append(	OS_Global.sSCRIPT_CLASSHEADER );

			sbCode.Append(	OS_Global.sSCRIPT_INSERTION );
			sbCode.Append(	"\r\n#line 1 \"Template File -> Object Insertion Script\"\r\n" );sbCode.Append(sInsertionScriptCode);
			sbCode.Append(	OS_Global.sSCRIPT_INSERTION_RET );

			sbCode.Append(	OS_Global.sSCRIPT_VALIDATION );
			// Emitted before the body so firmwareVersion is already in scope for validation
			// scripts.
			sbCode.Append(	OS_Global.sSCRIPT_VERSIONLOAD );
			// With no #line of its own, lines here keep the numbering and label started by the
			// insertion script's #line.
			sbCode.Append(sValidationScriptCode);
			sbCode.Append(	OS_Global.sSCRIPT_VALIDATION_RET );

			sbCode.Append(	OS_Global.sSCRIPT_XMLTOINICONVERSION );
			sbCode.Append(	"\r\n#line 1 \"Template File -> Object XML To Ini Conversion Script\"\r\n" );sbCode.Append(sXMLToIniConversionScriptCode);
			sbCode.Append(	OS_Global.sSCRIPT_XMLTOINICONVERSION_RET );

			sbCode.Append(	OS_Global.sSCRIPT_INITOXMLCONVERSION );
			sbCode.Append(	"\r\n#line 1 \"Template File -> Object Ini To XML Conversion Script\"\r\n" );sbCode.Append(sIniToXMLConversionScriptCode);
			sbCode.Append(	OS_Global.sSCRIPT_INITOXMLCONVERSION_RET );			

			// Close the script file coupled braces.		
			sbCode.Append( "\r\n}\r\n}" );


			// The text ends with the two braces closing the class and the namespace.
			return sbCode.ToString();
		}

		#endregion


		#region Properties

		public string Name
		{
			set
			{
				sName = value;
			}
			get
			{
				return sName;
			}
		}

		#endregion
	}
}
