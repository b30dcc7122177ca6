/*
 * Holds a compiled script assembly and calls the public static methods of its type
 * Script.ObjectScript by name through reflection. SetClassAssembly must be called first to look up
 * that type. Each Run method passes its argument array to InvokeMember and turns every failure
 * (type not set, exception or wrong return value) into a fixed fallback and a trace line instead
 * of throwing. Insertion falls back to allowing the object, validation to a message list with an
 * error code, and both conversions to false. sName is used only to label trace messages.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using ElveRo.PG5.Messages;

namespace ElveRo.PG5.ObjectScript
{
	internal class ObjectScritpRunner
	{
		private Assembly assembly;

		/// <summary>
		/// Null when the lookup failed, which sends every Run method to its fallback.
		/// </summary>
		private Type scriptType;

		private string sName;


		#region properties
		public string Name
		{
			get { return sName; }
			set { sName = value; }
		}
		#endregion properties


		public ObjectScritpRunner()
		{
			sName = string.Empty;
		}


		/// <summary>
		/// Replaces any earlier assembly; a failed lookup also clears scriptType, so a type from an
		/// earlier assembly is not used.
		/// </summary>
		public void SetClassAssembly(Assembly assembly)
		{
			this.assembly = assembly;

			try
			{
				// GetType returns null when no such type exists, so a missing class leaves
				// scriptType null without reaching the catch; a null assembly throws and is
				// caught.
				scriptType = assembly.GetType("Script.ObjectScript");
			}
			catch(System.Exception exception)
			{
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: '{0}' getting the type of the assembly failed ({1}).", sName, exception.Message ));
				// reset type
				scriptType = null;
			}
		}


		public bool RunInsertion(object[] arguments)
		{
			if(scriptType != null)
			{
				try
				{
					// method invoke : IsObjectAllowedInSlot
					Object retVal = scriptType.InvokeMember( "IsObjectAllowedInSlot", 
						BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, 
						null, 
						null, 
						arguments);

					// A null return falls through to true. A non-bool return makes the cast throw,
					// which the catch handles, so the insertion is still allowed.
					if( retVal != null )
						return (bool)retVal;
				}
				catch(System.Exception exception)
				{
					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run notification failed for '{0}' ({1}).", sName, exception.Message ));
				}
			}
			else
			{
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
					string.Format("Error: run notification failed for '{0}' (script type is not set).", sName ));
			}

			// run notification is always successful when something fail !!
			return true;
		}

		public MessageList RunValidation(object[] arguments)
		{
			if(scriptType != null)
			{
				try
				{
					// method invoke : ObjectValidation
					Object retVal = scriptType.InvokeMember( 
						"ObjectValidation", 
						BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, 
						null, 
						null, 
						arguments);

					// Any other return, including null, is replaced by a list holding ER_0001, so
					// callers of this method always receive a list.
					if( null != retVal && retVal is MessageList)
						return (MessageList)retVal;

					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run validation failed for '{0}' (return value is not valid).", sName ));

					MessageList msList = new MessageList();
					msList.AddMessage( "ER_0001", string.Empty, string.Empty, MessageContext.IDContext );
					return msList;
				}
				catch(System.Exception exception)
				{
					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run validation failed for '{0}' ({1}).", sName, exception.Message ));

					MessageList msList = new MessageList();
					msList.AddMessage( "ER_0001", string.Empty, string.Empty, MessageContext.IDContext );
					return msList;
				}
			}
			else
			{
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
					string.Format("Error: run validation failed for '{0}' (script type is not set).", sName ));

				MessageList msList = new MessageList();
				// ER_0002 marks a missing script type, unlike ER_0001, which marks a failed call
				// or an invalid return value.
				msList.AddMessage( "ER_0002", string.Empty, string.Empty, MessageContext.IDContext );
				return msList;
			}
		}


		public bool RunXmlToIniConversion(object[] arguments)
		{
			if(scriptType != null)
			{
				try
				{
					// method invoke : XMLToIniConversion
					Object retVal = scriptType.InvokeMember( 
						"XMLToIniConversion", 
						BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, 
						null, 
						null, 
						arguments);

					// A null or non-bool return counts as failure, unlike insertion, where a null
					// return means allowed.
					if( null != retVal && retVal is bool)
						return (bool)retVal;

					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run Xml to Ini conversion failed for '{0}' (return value is not valid).", sName ));
					return false;
				}
				catch(System.Exception exception)
				{
					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run XML to Ini conversion failed for '{0}' ({1}).", sName, exception.Message ));
					return false;
				}
			}
			else
			{
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
					string.Format("Error: run XML to Ini conversion failed for '{0}' (script type is not set).", sName ));
				return false;
			}
		}


		/// <summary>
		/// run IniToXmlConversion script
		/// </summary>
		public bool RunIniToXmlConversion( object[] arguments)
		{
			if(scriptType != null)
			{
				try
				{
					// method invoke : IniToXMLConversion
					Object retVal = scriptType.InvokeMember( "IniToXMLConversion", 
						BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod, 
						null, 
						null, 
						arguments);

					// Same rule as the XML-to-INI conversion: only a real bool from the script is
					// passed through, and anything else becomes false.
					if( null != retVal && retVal is bool)
						return (bool)retVal;

					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run Ini to Xml conversion failed for '{0}' (return value is not valid).", sName ));
					return false;
				}
				catch(System.Exception exception)
				{
					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
						string.Format("Error: run Ini to Xml conversion failed for '{0}' ({1}).", sName, exception.Message ));
					return false;
				}
			}
			else
			{
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, 
					string.Format("Error: run Ini to Xml conversion failed for '{0}' (script type is not set).", sName ));

				return false;
			}
		}
	}
}
