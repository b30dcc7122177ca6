/*
 * Compiles up to four optional script bodies (insertion, validation, XML-to-INI and INI-to-XML
 * conversion) into one assembly and forwards calls to them through the runner. SetScripts or
 * CheckScripts must run first. They record which sources are non-empty, build one class source,
 * compile or check it, pass the assembly to the runner and set bReadyToRun. Each Run method calls
 * the runner only when the manager is ready and its own script was given. Otherwise it returns a
 * default: true for insertion, null for validation and false for both conversions.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using ElveRo.PG5.IniHandler;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.ObjectScript
{
	public class ObjectScriptManager
	{
		/// <summary>
		/// True after a successful setup, or when no script is defined at all; every Run method
		/// tests it before calling the runner.
		/// </summary>
		private bool bReadyToRun = false;

		private bool bInsertionScriptDefined;

		private bool bValidationScriptDefined;

		private bool bXmlToIniConvertionScriptDefined;

		private bool bIniToXmlConvertionScriptDefined;

		/// <summary>
		/// Created once per manager; each successful setup replaces the assembly it holds.
		/// </summary>
		private ObjectScritpRunner runner;

		/// <summary>
		/// Name of the module ...
		/// </summary>
		private string sObjectName;


		public ObjectScriptManager()
		{
			runner = new ObjectScritpRunner();
			sObjectName = string.Empty;
		}


		/// <summary>
		/// Same setup as SetScripts, but uses the compiler's Check and rethrows errors so the
		/// caller can report them.
		/// </summary>
		public void CheckScripts(string sInsertionScriptSource,
			string sValidationScriptSource,
			string sXmlToIniConversion,
			string sIniToXmlConversion )
		{
			SetScripts( sInsertionScriptSource, 
				sValidationScriptSource, 
				sXmlToIniConversion, 
				sIniToXmlConversion, true );
		}


		public void SetScripts(		string sInsertionScriptSource, 
			string sValidationScriptSource ,
			string sXmlToIniConversion , 
			string sIniToXmlConversion)
		{
			SetScripts( sInsertionScriptSource, 
				sValidationScriptSource, 
				sXmlToIniConversion, 
				sIniToXmlConversion, false );
		}


		private void SetScripts(		string sInsertionScriptSource, 
			string sValidationScriptSource ,
			string sXmlToIniConversion , 
			string sIniToXmlConversion,
			bool check)
		{
			// check what script was define
			bInsertionScriptDefined = !string.IsNullOrEmpty(sInsertionScriptSource);
			bValidationScriptDefined = !string.IsNullOrEmpty(sValidationScriptSource);
			bXmlToIniConvertionScriptDefined = !string.IsNullOrEmpty(sXmlToIniConversion);
			bIniToXmlConvertionScriptDefined = !string.IsNullOrEmpty(sIniToXmlConversion);

			// With no sources nothing is compiled and the manager counts as ready, yet every Run
			// method still returns its default because each defined flag is false.
			if(		!(bInsertionScriptDefined)
				&&	!(bValidationScriptDefined)
				&&	!(bXmlToIniConvertionScriptDefined)
				&&	!(bIniToXmlConvertionScriptDefined) )
			{
				bReadyToRun = true;
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceInfo, 
					string.Format("Info: no script define for {0}.", sObjectName ));
				return;
			}

			ObjectScriptSourceBuilder builder = new ObjectScriptSourceBuilder();
			ObjectScriptCompiler compiler = new ObjectScriptCompiler();
			
			string sSourceToBuild = builder.GetClassSourceCode(	sInsertionScriptSource, 
				sValidationScriptSource,
				sXmlToIniConversion, 
				sIniToXmlConversion );


			try
			{
				Assembly assembly;
				// Check and Compile both yield an assembly; the check flag also decides below
				// whether errors are thrown or only traced.
				if(check)
				{
					assembly = compiler.Check( sSourceToBuild );
				}
				else
				{
					assembly = compiler.Compile( sSourceToBuild );
				}

				// A null result leaves bReadyToRun and the runner's assembly as an earlier setup
				// left them.
				if( assembly != null)
				{
					runner.SetClassAssembly( assembly );
					bReadyToRun = true;
				}
			}
			catch(System.Exception exception)
			{
				// In check mode the error is wrapped with the object name and rethrown; otherwise
				// it is traced and the manager is marked not ready, so the Run methods return
				// their defaults.
				if(check) {
					throw(new Exception(string.Format("Error: assembly setup fail for '{0}' ({1}).", sObjectName, exception.Message), exception));
				} else {
					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: assembly setup fail for '{0}' ({1}).", sObjectName, exception.Message) );
					// reset ready to run
					bReadyToRun = false;
				}
			}
		}


		public bool IsAllowedInSlot(string sObject, string sDestinationSlotFullPath, XmlElement xDeviceRoot, XmlElement xObjectToInsert)
		{
			// validate flag
			if(!bInsertionScriptDefined || !bReadyToRun)
				return true;

			// The runner passes this array straight to reflection, so the order must match the
			// parameters of the script's IsObjectAllowedInSlot method.
			object[] arguments = new object[] { sObject, sDestinationSlotFullPath, xDeviceRoot, xObjectToInsert };

			return runner.RunInsertion( arguments );
		}


		public MessageList RunValidation(XmlElement xDeviceRoot)
		{
			if(		bReadyToRun
				&& bValidationScriptDefined )
			{
				object[] arguments = new object[] { xDeviceRoot };
				return runner.RunValidation( arguments );
			}
			else
			{
				// Null means no validation ran; a failed run instead returns a list from the
				// runner that holds an error code.
				return null;
			}
			
		}


		public bool RunXmlToIniConvertion(XmlElement xDeviceRoot, IniStructure iniConfig)
		{
			if(		bReadyToRun
				&& bXmlToIniConvertionScriptDefined )
			{
				object[] arguments = new object[] { xDeviceRoot, iniConfig };	
				return runner.RunXmlToIniConversion( arguments );
			}
			else
			{
				// False here and a false script result look the same to the caller.
				return false;
			}
			
		}


		public bool RunIniToXmlConvertion(IniStructure iniConfig,IniStructure pcdConfig , XmlElement xDeviceRoot, object xmlObjectManager)
		{
			if(		bReadyToRun
				    && bIniToXmlConvertionScriptDefined )
			{
				// Order must match the parameters of the script's IniToXMLConversion;
				// xmlObjectManager is passed untyped as object.
				object[] arguments = new object[] { iniConfig, pcdConfig, xDeviceRoot, xmlObjectManager };
				return runner.RunIniToXmlConversion( arguments );
			}
			else
			{
				return false;
			}
		}


		public bool ReadyToRun 
		{
			get { return bReadyToRun; }
		}


		public string ObjectName
		{
			get { return sObjectName; }
			set { sObjectName = value; }
		}
	}
}
