/*
 * Stores objects as JSON strings under keys in PreviewLabs.PlayerPrefs and reads them back. Commit
 * only calls Flush on that store.
 */
using JsonFx.Json;

namespace ObveZa.Basic.Data {
	//.. PreviewLabs.PlayerPrefsにJsonの文字列として保存する。
	public static class Serialize {
		public static void Save( string key , object value ) {
			PreviewLabs.PlayerPrefs.SetString( key , JsonWriter.Serialize( value ) );
		}

		public static void Commit() {
			PreviewLabs.PlayerPrefs.Flush();
		}

		//.. 保存されていなければnull
		public static T Load<T>( string key ) where T : class {
			string text = PreviewLabs.PlayerPrefs.GetString( key , null );
			// An empty stored string also gives null, with no attempt to deserialize it.
			return string.IsNullOrEmpty( text ) ? null : JsonReader.Deserialize<T>( text );
		}
	}
}
