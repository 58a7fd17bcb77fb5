/*
 * Collection helpers: a null-or-empty test, and a way to turn a flat key, value list into a string
 * dictionary.
 */
using System.Collections.Generic;

namespace ObveZa.Basic {
	public static class Collection {
		public static bool IsNullOrEmpty<T>( this ICollection<T> collection ) {
			return collection == null || collection.Count == 0;
		}

		//.. "key" , "value" , "key" , "value" ... を辞書に加える。値の無い最後のkeyは加えない。
		public static Dictionary<string,string> CollectionToDictionary( ref Dictionary<string,string> dictionary , params string[] collection ) {
			if( dictionary == null ) { dictionary = new Dictionary<string,string>(); }
			// The test j + 1 < Length stops before a last key that has no value, so five items
			// give two pairs. A repeated key keeps its later value.
			for( int j = 0 ; j + 1 < collection.Length ; j += 2 ) {
				dictionary[collection[j]] = collection[j + 1];
			}
			return dictionary;
		}
	}
}
