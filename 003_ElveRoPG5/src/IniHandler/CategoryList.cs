using System;
using System.Collections.Generic;

namespace ElveRo.PG5.util
{
	/// <summary>
	/// Store of IniStructure: categories in insertion order, each holding its keys and values in
	/// insertion order. Names compare without regard to case, as in Windows INI files.
	/// </summary>
	internal class CategoryList
	{
		private class Category
		{
			public string Name;
			public readonly List<string> Keys = new List<string>();
			public readonly List<string> Values = new List<string>();
		}

		private readonly List<Category> categories = new List<Category>();

		private Category Find( string sCategoryName )
		{
			return categories.Find( c => string.Equals( c.Name, sCategoryName, StringComparison.OrdinalIgnoreCase ) );
		}

		private static int IndexOfKey( Category category, string sKey )
		{
			if ( category == null ) return -1;
			return category.Keys.FindIndex( k => string.Equals( k, sKey, StringComparison.OrdinalIgnoreCase ) );
		}

		public int Count { get { return categories.Count; } }

		public bool ContainsKey( string sCategoryName ) { return Find( sCategoryName ) != null; }

		public void Add( string sCategoryName ) { categories.Add( new Category { Name = sCategoryName } ); }

		public void Remove( string sCategoryName ) { categories.Remove( Find( sCategoryName ) ); }

		public void RenameCategory( string sActualName, string sNewName ) { Find( sActualName ).Name = sNewName; }

		public string[] GetCategoriesNames() { return categories.ConvertAll( c => c.Name ).ToArray(); }

		public string GetCategoryName( int iIndex ) { return categories[iIndex].Name; }

		public int GetKeysCount( int iCatIndex ) { return categories[iCatIndex].Keys.Count; }

		public string GetKey( int iCatIndex, int iKeyIndex ) { return categories[iCatIndex].Keys[iKeyIndex]; }

		public string GetValue( int iCatIndex, int iKeyIndex ) { return categories[iCatIndex].Values[iKeyIndex]; }

		/// <summary>
		/// Null when the category or the key is missing.
		/// </summary>
		public string GetValue( string sCategoryName, string sKey )
		{
			Category category = Find( sCategoryName );
			int i = IndexOfKey( category, sKey );
			return i < 0 ? null : category.Values[i];
		}

		public string[] GetKeys( string sCategoryName )
		{
			Category category = Find( sCategoryName );
			return category == null ? new string[0] : category.Keys.ToArray();
		}

		/// <summary>
		/// False when the category is missing or already holds the key.
		/// </summary>
		public bool AddKeyAndValue( string sCategoryName, string sKey, string sValue )
		{
			Category category = Find( sCategoryName );
			if ( category == null || IndexOfKey( category, sKey ) >= 0 ) return false;
			category.Keys.Add( sKey );
			category.Values.Add( sValue );
			return true;
		}

		public bool RemoveKey( string sCategoryName, string sKey )
		{
			Category category = Find( sCategoryName );
			int i = IndexOfKey( category, sKey );
			if ( i < 0 ) return false;
			category.Keys.RemoveAt( i );
			category.Values.RemoveAt( i );
			return true;
		}

		public bool RenameKey( string sCategoryName, string sKey, string sNewKey )
		{
			Category category = Find( sCategoryName );
			int i = IndexOfKey( category, sKey );
			if ( i < 0 || IndexOfKey( category, sNewKey ) >= 0 ) return false;
			category.Keys[i] = sNewKey;
			return true;
		}

		/// <summary>
		/// Sets the value of an existing key; a missing key is added only with bCreateIfNotExist.
		/// </summary>
		public bool ModifyValue( string sCategoryName, string sKey, string sValue, bool bCreateIfNotExist )
		{
			Category category = Find( sCategoryName );
			int i = IndexOfKey( category, sKey );
			if ( i < 0 )
				return bCreateIfNotExist && AddKeyAndValue( sCategoryName, sKey, sValue );
			category.Values[i] = sValue;
			return true;
		}
	}
}
