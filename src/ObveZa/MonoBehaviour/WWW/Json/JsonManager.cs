/*
 * Sends a request whose reply must be a JSON object and deserializes it on demand.
 * JsonManager.Create passes any parameter strings to a JsonOperation, which keeps them in the post
 * dictionary and builds a WWWForm from it. Start then sends a POST with that form, or a GET when
 * there is none, and runs ConnectThread. That coroutine polls each frame, accepts the reply only
 * if it passes IsJson, sets mode, runs the callbacks and finally broadcasts Refresh. GetJson
 * deserializes the body once and caches the object in json.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.MonoBehaviour.WWW.Json {
	public class JsonManager : DontDestroySingleton<JsonManager> {
		#region static

		public static int ConnectCount {
			get { if( Instance == null ) { return 0; } return Instance.connectCount; }
		}

		/// <summary>
		/// Unlike the other managers, the parameters are not appended to url; they become form
		/// fields.
		/// </summary>
		public static JsonOperation Create( string url , System.Action success , System.Action failure , params string[] parameter ) {
			if( Instance == null ) { Debug.Log( "JsonManagerが見つかりませんでした。" ); return null; }
			return Instance.Connect( url , success , failure , parameter );
		}

		public static JsonOperation Create( string url , System.Action success , params string[] parameter ) { return Create( url , success , null , parameter ); }

		public static JsonOperation Create( string url , params string[] parameter ) { return Create( url , null , null , parameter ); }

		#endregion

		#region extern

		public int connectCount;

		public JsonOperation Connect( string url , System.Action success , System.Action failure , params string[] parameter ) {
			if( string.IsNullOrEmpty( url ) ) { Debug.Log( "urlが設定されていません。" ); return null; }

			return new JsonOperation( this , url , success , failure , parameter );
		}

		public JsonOperation Connect( string url , System.Action success , params string[] parameter ) { return Connect( url , success , null , parameter ); }

		public JsonOperation Connect( string url , params string[] parameter ) { return Connect( url , null , null , parameter ); }

		/// <summary>
		/// The lists are those held when Start ran. A throwing callback ends the coroutine: the
		/// finally still lowers connectCount, but isComplete and the Refresh broadcast are skipped.
		/// </summary>
		public IEnumerator ConnectThread( JsonOperation operation , List<System.Action> success , List<System.Action> failure ) {
			connectCount ++;

			try {
				if( operation != null ) { operation.isComplete = false; }

				while( operation != null && operation.www != null ) {

					if( operation.www.isDone ) {
						if( !string.IsNullOrEmpty( operation.www.error ) ) {
							operation.mode = JsonOperation.Mode.Failure;
							Debug.Log( operation.www.error );
							operation.DebugLog();
							ActionListExecute( failure );
							break;
						}

						// A reply that arrived without an error is still a failure when IsJson
						// rejects it, such as an empty body.
						if( operation.IsJson() ) {
							operation.mode = JsonOperation.Mode.Success;
							ActionListExecute( success );
							break;
						}
						else {
							operation.mode = JsonOperation.Mode.Failure;
							Debug.Log( "Jsonのデシリアライズに失敗しました・");
							operation.DebugLog();
							ActionListExecute( failure );
							break;
						}
					}

					yield return null;
				}

				if( operation != null ) { operation.isComplete = true; }
			}
			finally {
				connectCount --;
			}

			// Runs after connectCount has been lowered, so anything answering the Refresh message
			// already sees this request as finished in ConnectCount.
			NGUITools.Broadcast( "Refresh" );
		}

		private void ActionListExecute( List<System.Action> action ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( action ) ) { return; }
			for( int j = 0 ; j < action.Count ; j ++ ) {
				if( action[j] == null ) { continue; }
				action[j]();
			}
		}

		#endregion
	}

	public class JsonOperation {
		public enum Mode {
			None ,
			Connect ,
			Success ,
			Failure ,
		}

		public UnityEngine.WWW www;
		public WWWForm form;
		public string url;
		public Dictionary<string,string> post;
		public JsonOperation.Mode mode;
		public object json;
		public List<System.Action> success , failure;
		public bool isComplete;

		private JsonManager manager;

		/// <summary>
		/// Non-empty parameters produce both post and form, which later makes Start send a POST.
		/// With none, form stays null and Start sends a GET.
		/// </summary>
		public JsonOperation( JsonManager manager , string url , System.Action success , System.Action failure , params string[] parameter ) {
			if( manager == null ) { Debug.Log( "JsonManagerの参照がありません。" ); return; }
			if( string.IsNullOrEmpty( url ) ) { Debug.Log( "urlが設定されていません。" ); return; }

			this.manager = manager;
			this.url = url;

			if( success != null ) {
				this.success = new List<System.Action>();
				this.success.Add( success );
			}
			if( failure != null ) {
				this.failure = new List<System.Action>();
				this.failure.Add( failure );
			}

			if( !ObveZa.Basic.Collection.IsNullOrEmpty( parameter ) ) {
				DictionaryToWWWForm( ref form , ref post , parameter );
			}
			else {
				form = null;
			}
		}

		public void Start() {
			if( manager == null ) { Debug.Log( "JsonManagerの参照がありません。" ); return; }

			if( form == null ) {
				www = new UnityEngine.WWW( url );
			}
			else {
				www = new UnityEngine.WWW( url , form );
			}

			manager.StartCoroutine( manager.ConnectThread( this , success , failure ) );

			mode = JsonOperation.Mode.Connect;
		}

		private List<System.Action> AddAction( List<System.Action> list , params System.Action[] collection ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( collection ) ) { return list; }

			if( ObveZa.Basic.Collection.IsNullOrEmpty( list ) ) { list = new List<System.Action>(); }

			for( int j = 0 ; j < collection.Length ; j ++ ) {
				if( collection[j] == null ) { continue; }
				list.Add( collection[j] );
			}
			return list;
		}
		private void AddSuccess( params System.Action[] success ) { this.success = AddAction( this.success , success ); }
		private void AddFailure( params System.Action[] failure ) { this.failure = AddAction( this.failure , failure ); }

		/// <summary>
		/// Start reads form only once, so fields added or removed after Start do not affect the
		/// request already sent.
		/// </summary>
		public void AddWWWForm( params string[] parameter ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( parameter ) ) { return; }
			DictionaryToWWWForm( ref form , ref post , parameter );
		}

		public void RemoveAtWWWForm( params string[] parameter ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( parameter ) ) { return; }
			if( post == null ) { return; }

			for( int j = 0 ; j < parameter.Length ; j ++ ) {
				if( string.IsNullOrEmpty( parameter[j] ) || !post.ContainsKey( parameter[j] ) || post[parameter[j]] == null ) { continue; }
				post.Remove( parameter[j] );
			}
			// Passing string.Empty gives a one-element array, which gets past the parameter guard
			// so the form is rebuilt from the remaining entries.
			DictionaryToWWWForm( ref form , ref post , string.Empty );
		}

		/// <summary>
		/// post accumulates across calls through CollectionToDictionary, while form is replaced
		/// each time by a new WWWForm holding every entry of post.
		/// </summary>
		private void DictionaryToWWWForm( ref WWWForm form , ref Dictionary<string,string> post , params string[] parameter ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( parameter ) ) { Debug.Log( "formが設定されていません。" ); return; }

			post = ObveZa.Basic.Collection.CollectionToDictionary( ref post , parameter );

			form = new WWWForm();
			foreach( string key in post.Keys ) {
				//.. nullを設定したらWWWが取れないようだ。
				if( post[key] == null ) {
					form.AddField( key , string.Empty );
				}
				else {
					form.AddField( key , post[key] );
				}
			}
		}

		/// <summary>
		/// Checks only that the body is non-empty and that its one-character left and right
		/// substrings are braces. It does not parse, so an invalid brace-wrapped body passes here
		/// and fails later in GetJson.
		/// </summary>
		public bool IsJson() {
			if( www == null ) { return false; }

			//.. 正しいURLでNULL
			if( string.IsNullOrEmpty( www.text ) ) { return false; }

			//.. 正しいURLでエラー
			if( ObveZa.Basic.String.SubstringLeft( www.text , 1 ) != "{" || ObveZa.Basic.String.SubstringRight( www.text , 1 ) != "}" ) { return false; }

			return true;
		}

		/// <summary>
		/// Returns default(T) until the request is done and the body passes IsJson. The first
		/// successful call stores the result in json; a failed deserialization leaves json null, so
		/// the next call tries again.
		/// </summary>
		public T GetJson<T>() {
			if( www == null ) { return default(T); }
			if( !www.isDone ) { return default(T); }
			if( string.IsNullOrEmpty( www.text ) ) { return default(T); }
			if( !IsJson() ) { return default(T); }
			// The cache is cast straight to T, so every call after the first success must ask for
			// the same type or the cast throws.
			if( json != null ) { return (T)json; }

			try {
				Debug.Log( www.url );
				Debug.Log( www.text );
				json = JsonFx.Json.JsonReader.Deserialize<T>( www.text );
			}
			catch {
				Debug.Log( "FormatException: Input string was not in the correct format" );
				return default(T);
			}

			return (T)json;
		}

		public void DebugLog() {
			if( www == null ) { Debug.Log( "wwwの参照がありません。" ); return; }

			Debug.Log( www.url );
			if( post == null ) { return; }
			foreach( string key in post.Keys ) {
				Debug.Log( key );
			}
		}
	}

	public static class URL {
		public static readonly string UpdateUserStatus = Main + "/user/updateUserStatus";

		public const string Main = "http://203.0.113.10:8080/eggweb/rest";
	}
}
