/*
 * Holds an INI document in memory as named categories of key/value pairs and converts it to and
 * from text files. ReadIni reads every line of a file trimmed. InterpretIni then drops blank and
 * comment lines, rejects the whole input on any malformed line, and replays the rest through
 * AddCategory and AddValue under the most recent header. WriteIni goes the other way, writing each
 * category in index order after optional '#' comment lines. AddCategory, RenameCategory, AddValue
 * and RenameKey reject names with reserved characters, and rejected input is reported through the
 * shared trace switch with a false or null result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Collections;

using ElveRo.PG5.util;

namespace ElveRo.PG5.IniHandler
{
	#region IniStructure

	public class IniStructure
	{
		/// <summary>
		/// Set by ReadIni to the file that was parsed; WriteIni takes its own file name and does
		/// not use it.
		/// </summary>
		public string Path;
		/// <summary>
		/// Category store addressed both by name and by zero-based position; the index-based
		/// getters and CreateData walk it by position.
		/// </summary>
		private CategoryList Categories = new CategoryList();

		#region IniStructure Public interface

		public IniStructure()
		{
		}

		/// <summary>
		/// Returns false for a name already present or one containing '=', '[' or ']'; otherwise
		/// the category is added empty.
		/// </summary>
		public bool AddCategory( string sCategoryName )
		{
			if ( Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category '{0}' already defined.", sCategoryName) );
				return false;
			}
			if ( ( sCategoryName.IndexOf( (char)'=' )!=-1 ) || ( sCategoryName.IndexOf( (char)'[' )!=-1 ) || ( sCategoryName.IndexOf( (char)']' )!=-1 ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not allowed.", sCategoryName) );
				return false;
			}
			Categories.Add( sCategoryName );
			return true;
		}

		public bool CategoryExist( string sCategoryName )
		{
			if ( !Categories.ContainsKey( sCategoryName ) ) return false;
			return true;
		}
		
		public bool DeleteCategory( string sCategoryName )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : Category name not defined." );
				return false;
			}
			Categories.Remove( sCategoryName );
			return true;
		}

		/// <summary>
		/// The new name gets the same character check as in AddCategory, but a clash with another
		/// existing name is not checked here and is left to the store's RenameCategory.
		/// </summary>
		public bool RenameCategory( string sActualCategoryName, string sNewCategoryName )
		{
			if ( !Categories.ContainsKey( sActualCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : Current category name not valid or not defined or new category name not defined." );
				return false;
			}
			if ( ( sNewCategoryName.IndexOf( (char)'=' )!=-1 ) || ( sNewCategoryName.IndexOf( (char)'[' )!=-1 ) || ( sNewCategoryName.IndexOf( (char)']' )!=-1 ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : New category name not valid." );
				return false;
			}
			Categories.RenameCategory( sActualCategoryName, sNewCategoryName );
			return true;
		}
		
		public string[] GetCategories()
		{
			return Categories.GetCategoriesNames();
		}

		/// <summary>
		/// Returns null for any index outside 0..Count-1.
		/// </summary>
		public string GetCategoryName( int iIndex )
		{
			if ( ( iIndex < 0 ) || ( iIndex >= Categories.Count ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : New category name not valid." );
				return null;
			}
			return Categories.GetCategoryName( iIndex );
		}

		// Values and keys ////////////////////////////////////////////////////
		public bool AddValue( string sCategoryName, string sKey, string sValue )
		{
			// Keys also may not contain ';' or '#': a written key line starting with either would
			// be read back by LineVerify as a comment, and one starting with '[' would be taken
			// for a header.
			if ( ( sKey.IndexOf( (char)'=' )!=-1 ) || ( sKey.IndexOf( (char)'[' )!=-1 ) || ( sKey.IndexOf( (char)']' )!=-1 ) || ( sKey.IndexOf( (char)';' )!=-1 ) || ( sKey.IndexOf( (char)'#' )!=-1 ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Key name '{0}' not valid.", sKey) );
				return false;
			}
			// The category must already exist; unlike ModifyValue with creation enabled, AddValue
			// never creates it.
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Key name '{0}' already defined.", sKey) );
				return false;
			}
			return Categories.AddKeyAndValue( sCategoryName, sKey, sValue );
		}

		public string GetValue( string sCategoryName, string sKey )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not defined.", sCategoryName) );
				return null;
			}
			return Categories.GetValue( sCategoryName, sKey );
		}

		/// <summary>
		/// Only the category index is checked here; the key index goes to the store unchecked.
		/// </summary>
		public string GetValue( int iCatIndex, int iKeyIndex )
		{
			if ( ( iCatIndex < 0 ) || ( iCatIndex >= Categories.Count ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : Category index not valid." );
				return null;
			}
			return Categories.GetValue( iCatIndex, iKeyIndex );
		}

		/// <summary>
		/// Produces the line in the same form WriteIni writes, e.g. key "port" with value "80"
		/// gives "port=80".
		/// </summary>
		public string GetKeyValueString( string sCategoryName, string sKey )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not defined.", sCategoryName) );
				return null;
			}
			return sKey+"="+Categories.GetValue( sCategoryName, sKey );
		}

		public string GetKeyName( int iCatIndex, int iKeyIndex )
		{
			if ( ( iCatIndex < 0 ) || ( iCatIndex >= Categories.Count ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, "Info : Category index not valid." );
				return null;
			}
			return Categories.GetKey( iCatIndex, iKeyIndex );
		}

		public bool DeleteValue( string sCategoryName, string sKey )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not found.", sCategoryName) );
				return false;
			}
			return Categories.RemoveKey( sCategoryName, sKey );
		}
		
		public bool RenameKey( string sCategoryName, string sKeyName, string sNewKeyName )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not found.", sCategoryName) );
				return false;
			}
			if ( ( sNewKeyName.IndexOf( (char)'=' )!=-1 ) || ( sNewKeyName.IndexOf( (char)'[' )!=-1 ) || ( sNewKeyName.IndexOf( (char)']' )!=-1 ) || ( sNewKeyName.IndexOf( (char)';' )!=-1 ) || ( sNewKeyName.IndexOf( (char)'#' )!=-1 ) )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : New key name '{0}' not valid.", sNewKeyName) );
				return false;
			}
			return Categories.RenameKey( sCategoryName, sKeyName, sNewKeyName );
		}

	 	/// <summary>
	 	/// With bCreateIfNotExist set, a missing category is added first so the store call finds
	 	/// it, and the same flag is passed on to that call.
	 	/// </summary>
	 	public bool ModifyValue( string sCategoryName, string sKeyName, string sNewValue, bool bCreateIfNotExist )
		{
			if ( !Categories.ContainsKey( sCategoryName ) )
			{
				if ( bCreateIfNotExist )
				{
					Categories.Add( sCategoryName );
				}
				else
				{
					Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : Category name '{0}' not found.", sCategoryName) );
					return false;
				}
			}
			return Categories.ModifyValue( sCategoryName, sKeyName, sNewValue, bCreateIfNotExist);
		}
	 	/// <summary>
	 	/// Overload that never creates a missing category.
	 	/// </summary>
	 	public bool ModifyValue( string sCategoryName, string sKeyName, string sNewValue )
		{
			return ModifyValue( sCategoryName, sKeyName, sNewValue, false );
		}

	 	public string[] GetKeys( string sCategoryName )
		{
			return Categories.GetKeys( sCategoryName );
		}

		/// <summary>
		/// The comment text becomes '#' lines placed before the first category header.
		/// </summary>
		public static bool WriteIni( IniStructure IniData, string sFilename, string sComment )
		{
			string sData = CreateData( IniData, BuildComment( sComment ) );
			return WriteFile( sFilename, sData );
		}

		public static bool WriteIni( IniStructure IniData, string sFilename )
		{
			string sData = CreateData( IniData );
			return WriteFile( sFilename, sData );
		}

		/// <summary>
		/// Splits on both '\r' and '\n', so a CRLF pair leaves an empty piece that is skipped; each
		/// remaining line becomes "# text" plus a blank line. Example: "a\r\nb" gives "# a\r\n\r\n#
		/// b\r\n\r\n". Null or empty input adds nothing.
		/// </summary>
		private static string BuildComment( string sComment )
		{
			if ( string.IsNullOrEmpty( sComment ) ) return string.Empty;

			char[] cSep		 	= { '\n', '\r' };
			string[] sLine		= sComment.Split( cSep );

			StringBuilder sBuffer 	= new StringBuilder();
			foreach ( string s in sLine )
			{
				if ( !string.IsNullOrEmpty(s) ) sBuffer.Append( "# "+s+"\r\n\r\n" );
			}
			return sBuffer.ToString();
		}

		private static string CreateData( IniStructure IniData )
		{
			return CreateData( IniData, "" );
		}

		private static string CreateData( IniStructure IniData, string sComment )
		{
			StringBuilder sBuffer 	= new StringBuilder( sComment );

			for ( int i = 0; i < IniData.Categories.Count; i++ )
			{
				sBuffer.Append( "\r\n[" + IniData.Categories.GetCategoryName( i ) + "]\r\n"  );
				for ( int j = 0; j < IniData.Categories.GetKeysCount( i ); j++ )
				{
					sBuffer.Append( IniData.Categories.GetKey( i, j) + "="  + IniData.Categories.GetValue( i, j) + "\r\n"  );
				}
			}
			return sBuffer.ToString();
		}

   		/// <summary>
   		/// FileMode.Create replaces an existing file or creates a new one; any exception, such as a
   		/// missing directory or denied access, is traced and returned as false.
   		/// </summary>
   		private static bool WriteFile( string sFileName, string sData )
		{
			try
			{
		   		FileStream fs = new FileStream( sFileName, FileMode.Create );
		   		if ( !fs.CanWrite )
		   		{
		   			fs.Close();
					Trace.WriteLineIf( Ini_Global.IniSwitch.TraceWarning, string.Format("Warning : Unable to write in '{0} file (readonly).", sFileName) );
		   			return false;
		   		}
			   StreamWriter sw = new StreamWriter( fs );
			   sw.Write( sData );
			   sw.Flush();
			   sw.Close();
			   fs.Close();
			   return true;
			}
			catch ( Exception e )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceError, string.Format( "Error : Writing in '{0}' file failed ('{1}').",sFileName, e.Message ) );
				return false;
			}
		}

		#endregion

		#region IniStructure Public static interface

   		/// <summary>
   		/// Returns null when the file is missing, empty, unreadable or rejected by InterpretIni;
   		/// Path is set only on a successful result.
   		/// </summary>
   		public static IniStructure ReadIni( string sFileName )
		{
			string[] sData = ReadFile( sFileName );
			if ( sData==null )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceWarning, string.Format("Warning : No valid data found in '{0}' file.", sFileName) );
				return null;
			}
			IniStructure iniResult = InterpretIni( sData );
			if ( iniResult != null )
			{
				iniResult.Path = sFileName;
			}
			return iniResult;
		}

   		/// <summary>
   		/// Lines are classified by their first character, so they must already be trimmed, as
   		/// ReadFile does.
   		/// </summary>
   		public static IniStructure InterpretIni( string[] sData )
		{
			IniStructure iniData = new IniStructure();
			string[] sIniData = RemoveAndVerifyIni( sData );
			
			if ( sIniData==null )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceWarning, "Warning : Error in verifying data." );
				return null;
			}
			// After filtering, the first remaining line must be a header because keys need a
			// current category; a key line before any header fails the whole parse.
			if ( IsLineACategoryDef( sIniData[0] ) != LineType.Category )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceWarning, "Warning : The ini file does not begin with a category definition." );
				return null;
			}
			// Category that following key lines go to. AddCategory's result is ignored, so a
			// repeated header only switches back, and its keys are added to the category already
			// defined.
			string sCat="";
			for ( int i = 0; i < sIniData.Length; i++ )
			{
				switch ( IsLineACategoryDef(sIniData[i]) )
				{
					case LineType.Category:
					{
						// Strips the brackets and trims, e.g. "[ Net ]" becomes " Net " and then
						// "Net". IsLineACategoryDef has already checked both brackets and a length
						// of at least 3.
						string sCatName = sIniData[i].Substring( 1, sIniData[i].Length-2 );
						sCatName = sCatName.Trim();
						iniData.AddCategory( sCatName );
						sCat = sCatName;
						break;
					}
					case LineType.NotACategory:
					{
						// Splits at the first '=' only, so the value may itself contain '=':
						// "url=a=b" gives key "url" and value "a=b". A key AddValue rejects, such
						// as one containing ';', is dropped without failing the parse.
						string[] sKeyInfo = sIniData[i].Split( new Char[] {'='}, 2 );
						if ( sKeyInfo.Length < 2 )
							Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : The line '{0}' is not valid.", sIniData[i]) );
						if ( !string.IsNullOrEmpty( sKeyInfo[0] ) && sKeyInfo.Length>=2 ) iniData.AddValue( sCat, sKeyInfo[0].Trim(), sKeyInfo[1].Trim() );
						break;
					}
					// A line starting with '[' that is shorter than 3 characters, such as "[]", or
					// lacks a closing ']' aborts the whole parse.
					case LineType.Faulty:
					{
						Trace.WriteLineIf( Ini_Global.IniSwitch.TraceInfo, string.Format("Info : The line '{0}' is not valid.", sIniData[i]) );
						return null;
					}
				}
			}

			return iniData;
		}

		#endregion

		#region IniStructure Private methods

   		/// <summary>
   		/// Reads every line trimmed of surrounding white space; a missing file, a read error or a
   		/// file with no lines gives null.
   		/// </summary>
   		private static string[] ReadFile( string sFileName )
		{
		   if ( !File.Exists( sFileName ) )
		   {
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceWarning, string.Format("Warning : The file '{0}' does not exist.", sFileName) );
				return null;
		   }

		   ArrayList listLines = new ArrayList();

			try
			{
				using ( TextReader oTR = new StreamReader( sFileName ) )
				{
			   		for (;;)
			   		{
						string sLine = oTR.ReadLine();
						if ( sLine==null ) break;
						listLines.Add( sLine.Trim() );
			   		}
				}
				if ( listLines.Count>0 ) return ( string[] )listLines.ToArray( typeof( string ) );
				return null;
			}
			catch ( Exception e )
			{
				Trace.WriteLineIf( Ini_Global.IniSwitch.TraceError, string.Format( "Error : Read file failed ('{0}').",e.Message ) );
		   		return null;
			}
		}

		/// <summary>
		/// Checks brackets only. Empty lines and lines not starting with '[' are NotACategory; a
		/// '[' line shorter than 3 characters or not ending in ']' is Faulty.
		/// </summary>
		private static LineType IsLineACategoryDef( string sLine )
		{
			if ( sLine.Length == 0 ) return LineType.NotACategory;
			if ( sLine[0] != (char)'[' ) return LineType.NotACategory;
			if ( sLine.Length < 3 ) return LineType.Faulty;
			if ( sLine[sLine.Length-1] != (char)']' ) return LineType.Faulty;
			return LineType.Category;
		}

		/// <summary>
		/// First-pass check. Null or empty is Empty, and a leading ';', '#' or '/' marks a comment.
		/// A leading '[' is accepted here and checked later. Any other line needs an '=' after at
		/// least one character, so "=5" and "text" are Faulty.
		/// </summary>
		private static LineType LineVerify( string sLine )
		{
			if ( string.IsNullOrEmpty( sLine ) ) return LineType.Empty;
			switch ( sLine[0] )
			{
				case ';':
				case '#':
				case '/':
					return LineType.Comment;
				
				case '[':
					return LineType.Ok;
			}
			if ( sLine.IndexOf( '=' )>0 ) return LineType.Ok;
			return LineType.Faulty;
		}
		
		/// <summary>
		/// Returns the Ok lines in input order. One Faulty line discards the whole input, and input
		/// holding only blank or comment lines also gives null.
		/// </summary>
		private static string[] RemoveAndVerifyIni( string[] sLines )
		{
			ArrayList sLineList = new ArrayList();
			foreach ( string s in sLines )
			{
				switch ( LineVerify( s ) )
				{
					case LineType.Faulty:
						return null;
					case LineType.Ok:
						break;
					// Empty and Comment lines are skipped: continue moves to the next line, while
					// the break above only leaves the switch so the line gets added.
					default:
						continue;
				}
				sLineList.Add( s );
			}
			if ( sLineList.Count>0 ) return ( string[] )sLineList.ToArray( typeof( string ) );
			return null;
		}
	
		#endregion
		
		/// <summary>
		/// Shared by both classifiers: IsLineACategoryDef returns NotACategory, Category or Faulty,
		/// and LineVerify returns Empty, Comment, Ok or Faulty.
		/// </summary>
		private enum LineType { NotACategory, Category, Faulty, Comment, Empty, Ok };
	}

	#endregion
}
