/*
 * Downloads an asset bundle and reports the outcome through callback lists. Create, or Connect on
 * the single manager, only builds an AssetBundleOperation in Mode.None, and nothing loads until
 * the caller invokes its Start. Start begins the download and hands the operation and its success
 * and failure lists to the manager's ConnectThread coroutine. That coroutine polls once per frame,
 * sets mode to Success or Failure, runs the matching callbacks and then sets isComplete, while
 * connectCount counts the coroutines still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.MonoBehaviour.WWW.AssetBundle {
	public class AssetBundleManager : DontDestroySingleton<AssetBundleManager> {
		#region static

		public static int ConnectCount {
			get { if( Instance == null ) { return 0; } return Instance.connectCount; }
		}

		/// <summary>
		/// The parameter strings are merged into url by AppendQuery before connecting. The result
		/// is null, with only a log line, when there is no manager or the final URL is empty.
		/// </summary>
		public static AssetBundleOperation Create( string url , System.Action success , System.Action failure , params string[] parameter ) {
			if( Instance == null ) { Debug.Log( "AssetBundleManagerが見つかりませんでした。" ); return null; }
			return Instance.Connect( ObveZa.Basic.String.AppendQuery( url , parameter ) , success , failure );
		}

		public static AssetBundleOperation Create( string url , System.Action success ) { return Create( url , success , null ); }

		public static AssetBundleOperation Create( string url ) { return Create( url , null , null ); }

		#endregion

		#region extern

		public int connectCount;

		public AssetBundleOperation Connect( string url , System.Action success , System.Action failure ) {
			if( string.IsNullOrEmpty( url ) ) { Debug.Log( "urlが設定されていません。" ); return null; }

			return new AssetBundleOperation( this , url , success , failure );
		}

		public AssetBundleOperation Connect( string url , System.Action success ) { return Connect( url , success , null ); }

		public AssetBundleOperation Connect( string url ) { return Connect( url , null , null ); }

		/// <summary>
		/// The lists are those the operation held when Start ran. If a callback throws, the
		/// coroutine ends there: the finally still lowers connectCount, but later callbacks are
		/// skipped and isComplete stays false.
		/// </summary>
		public IEnumerator ConnectThread( AssetBundleOperation operation , List<System.Action> success , List<System.Action> failure ) {
			connectCount ++;

			try {
				if( operation != null ) { operation.isComplete = false; }

				// Each pass that finds the download unfinished waits one frame. A null operation
				// or www ends the loop without callbacks or a mode change.
				while( operation != null && operation.www != null ) {

					if( operation.www.isDone ) {
						if( !string.IsNullOrEmpty( operation.www.error ) ) {
							operation.mode = AssetBundleOperation.Mode.Failure;
							Debug.Log( operation.www.error );

							ActionListExecute( failure );
							break;
						}

						// A download that finished without an error still fails unless both the
						// bundle and its mainAsset are present.
						if( operation.isNotNullAssetBundle() ) {
							operation.mode = AssetBundleOperation.Mode.Success;
							ActionListExecute( success );
							break;
						}
						else {
							operation.mode = AssetBundleOperation.Mode.Failure;
							ActionListExecute( failure );
							break;
						}
					}

					yield return null;
				}

				// Set only after the callbacks, so code inside a callback still reads isComplete
				// as false.
				if( operation != null ) { operation.isComplete = true; }
			}
			finally {
				connectCount --;
			}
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

	public class AssetBundleOperation {
		public enum Mode {
			None ,
			Connect ,
			Success ,
			Failure ,
		}

		public UnityEngine.WWW www;
		public string url;
		public AssetBundleOperation.Mode mode;
		public List<System.Action> success , failure;
		public bool isComplete;

		private AssetBundleManager manager;

		/// <summary>
		/// With a null manager or empty url this returns with manager unset, so Start later only
		/// logs. Each callback list exists only if its callback was non-null.
		/// </summary>
		public AssetBundleOperation( AssetBundleManager manager , string url , System.Action success , System.Action failure ) {
			if( manager == null ) { Debug.Log( "AssetBundleManagerの参照がありません。" ); return; }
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
		}

		public void Start() {
			Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );
			if( manager == null ) {
				Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );
				Debug.Log( "AssetBundleManagerの参照がありません。" );
				return;
			}
			Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );

			// Unity's cache-aware loader is called with version 0, so a bundle already cached for
			// this URL and version is reused.
			www = UnityEngine.WWW.LoadFromCacheOrDownload( url , 0 );
			Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );

			manager.StartCoroutine( manager.ConnectThread( this , success , failure ) );
			Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );

			mode = AssetBundleOperation.Mode.Connect;
			Debug.Log( "aaaaaaaaaaaaaaaaaaaaaaaaaaa : " );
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

		public bool isNotNullAssetBundle() {
			return
				www != null
				&& www.assetBundle != null
				&& www.assetBundle.mainAsset != null
			;
		}

		/// <summary>
		/// Yields null when the download, bundle or main asset is missing, and also when mainAsset
		/// is not a T, because of the as cast.
		/// </summary>
		public T GetAssetBundleToObject<T>() where T : class {
			if( www == null ) { return null; }
			if( www.assetBundle == null ) { return null; }
			if( www.assetBundle.mainAsset == null ) { return null; }

			return www.assetBundle.mainAsset as T;
		}
	}

	public static class URL {
		public static readonly string UpdateUserStatus = Main + "/user/updateUserStatus";

		public const string Main = "http://203.0.113.10:8080/eggweb/rest";
	}
}
