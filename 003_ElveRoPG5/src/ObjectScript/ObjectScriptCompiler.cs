using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;

namespace ElveRo.PG5.ObjectScript
{
	/// <summary>
	/// Compiles generated script source into an in-memory assembly; Check throws on failure,
	/// Compile traces and returns null.
	/// </summary>
	internal class ObjectScriptCompiler
	{
		#region Member variables

		string[] references;
		string sName;

		#endregion


		#region Constructor and Destructor

		public ObjectScriptCompiler() 
		{			
			sName = string.Empty;
			// Indexes 4 and 5 are made absolute below, so the order of this array matters.
			references = new string[]{ "System.dll", "System.Xml.dll", "System.Data.dll", "System.Windows.Forms.dll", "Sbuild52.dll", "TalbeNor.dll"};
			// Application assemblies are referenced by full path, while framework ones are
			// resolved by name.
			references[ 4 ] = Path.Combine( LanverexLib.GetLanverexPG5ApplicationDirectory(), references[ 4 ] );
			references[ 5 ] = Path.Combine( LanverexLib.GetLanverexPG5ApplicationDirectory(), references[ 5 ] );
		}
		#endregion


		#region Public methods

		// Transforms the raw code into a dynamic library in memory.
		public Assembly Check(string sCode)
		{
			return CompileCheck( sCode, true );			
		}

		public Assembly Compile(string sCode)
		{
			return CompileCheck( sCode, false );			
		}

		private Assembly CompileCheck(string sCode, bool check)
		{
			CompilerParameters objCp = new CompilerParameters();
			objCp.GenerateInMemory = true;
			objCp.TreatWarningsAsErrors = false;
			// Warnings are reported but never fail the build, since only errors decide success.
			objCp.WarningLevel = 4;
			objCp.ReferencedAssemblies.AddRange( references );
			
			CompilerResults objCr;
			try
			{	// Use C# compiler to compile the generated source code.
				//
				objCr = new CSharpCodeProvider().CompileAssemblyFromSource( objCp, new string[] {sCode} );
			}
			catch( Exception ex )
			{
				// The code compiler itself failed on something - every syntax error is already reported separately.
				// So the code is wrong somewhere ? We will need to examine the generated source !
				//
				if ( check )
					throw new Exception( string.Format( "Error : '{0}' compilation error", Name ), ex );

				// In Compile mode, failures are only traced when the switch enables errors, and
				// the caller gets null.
				Trace.WriteLineIf( OS_Global.OS_Switch.TraceError, string.Format( "Error : '{0}' compilation error", Name ) );
				return null;
			}

			if ( objCr != null )
			{
				// Any error, even one among many, makes the result null.
				if ( !objCr.Errors.HasErrors )
					return objCr.CompiledAssembly;		// This is a successful compilation.

				// This compilation produced syntax errors and output all of them. Trace all of them.
				//
				foreach ( object objError in objCr.Errors )
				{
					CompilerError e = (CompilerError)objError;
					if ( e.IsWarning )
						continue;
					// Check stops at the first error, while Compile traces every one of them.
					if ( check )
						throw new Exception( String.Format( "Compilation error in '{0}': Line {1}, Col {2}, {3} : Error {4} - {5}",
						                                        Name, e.Line, e.Column, e.FileName, e.ErrorNumber, e.ErrorText ) );

					Trace.WriteLineIf( OS_Global.OS_Switch.TraceError,
					                   string.Format( "Compilation error in '{0}': Line {1}, Col {2}, {3} : Error {4} - {5}",
					                                  Name, e.Line, e.Column, e.FileName, e.ErrorNumber, e.ErrorText ) );
				}
			}
			return null;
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
