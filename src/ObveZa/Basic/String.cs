/*
 * String helpers: concatenation, clipping to a length from the left or right, replacing the "{0}"
 * placeholder, and appending key, value pairs to a URL as an escaped query.
 */
using System.Collections.Generic;
using System.Text;

namespace ObveZa.Basic {
	public static class String {
		public static string Append( params object[] value ) {
			StringBuilder builder = new StringBuilder();
			for( int j = 0 ; j < value.Length ; j ++ ) { builder.Append( value[j] ); }
			return builder.ToString();
		}

		public static string SubstringLeft( string text , int length ) {
			// A text no longer than length comes back unchanged. For example, "abcdef" with 3
			// gives "abc", and SubstringRight gives "def".
			return text.Length <= length ? text : text.Substring( 0 , length );
		}

		public static string SubstringRight( string text , int length ) {
			return text.Length <= length ? text : text.Substring( text.Length - length );
		}

		//.. ラベルの{0}を値に置き換える。
		public static string OrderReplace( string text , string value ) {
			return text.Replace( "{0}" , value );
		}

		//.. "key" , "value" , ... をURLのクエリとして付け加える。
		public static string AppendQuery( string url , params string[] parameter ) {
			// A null or empty URL, or no parameters, returns the URL as it is.
			if( string.IsNullOrEmpty( url ) || Collection.IsNullOrEmpty( parameter ) ) { return url; }
			Dictionary<string,string> query = null;
			foreach( KeyValuePair<string,string> pair in Collection.CollectionToDictionary( ref query , parameter ) ) {
				// Each pair adds "?" while the URL has none yet and "&" after that, and a null
				// value becomes empty. For example, "page", "k", "v", "n", null gives
				// "page?k=v&n=".
				url = Append( url , url.Contains( "?" ) ? "&" : "?" , System.Uri.EscapeDataString( pair.Key ) , "=" , System.Uri.EscapeDataString( pair.Value ?? string.Empty ) );
			}
			return url;
		}
	}
}
