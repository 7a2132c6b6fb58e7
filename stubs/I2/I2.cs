// Stand-in for I2 Localization (an asset-store library that no registry serves): terms read from
// src/Terms.csv (a Key column, then one column per language), the current language and the
// assets a language names. Right-to-left text is reversed into display order; letters are not
// reshaped.
using System;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private static readonly string[] _right2Left = { "Arabic", "Hebrew", "Persian", "Urdu" };

		/// <summary>
		/// Set by the host; a column name of the terms file.
		/// </summary>
		public static string CurrentLanguage = "English";

		/// <summary>
		/// The assets (fonts) that the scene registers, found by name.
		/// </summary>
		public static readonly List<Object> Assets = new List<Object>();

		public static bool IsRight2Left { get { return Array.IndexOf( _right2Left, CurrentLanguage ) >= 0; } }

		public static Object FindAsset( string name )
		{
			return Assets.Find( a => a.name == name );
		}
	}

	public static class ScriptLocalization
	{
		private static string[] _languages;
		private static Dictionary<string, string[]> _terms;

		/// <summary>
		/// The term's text in the current language; a term or language that the file lacks gives
		/// the term itself.
		/// </summary>
		public static string Get( string term )
		{
			if ( _terms == null )
			{
				_terms = new Dictionary<string, string[]>();
				foreach ( string line in File.ReadAllLines( Path.Combine( AppContext.BaseDirectory, "Terms.csv" ) ) )
				{
					string[] cells = line.Split( ',' );
					_languages = _languages ?? cells;
					_terms[cells[0]] = cells;
				}
			}
			string[] row;
			int column = Array.IndexOf( _languages, LocalizationManager.CurrentLanguage );
			return column > 0 && _terms.TryGetValue( term, out row ) && column < row.Length ? row[column] : term;
		}

		public static string Font { get { return Get( "Font" ); } }
		public static string MenuFont { get { return Get( "MenuFont" ); } }
	}

	public static class Localize
	{
		public static string FixArabicText( string text )
		{
			char[] letters = text.ToCharArray();
			Array.Reverse( letters );
			return new string( letters );
		}
	}
}
