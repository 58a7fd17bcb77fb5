using UnityEngine;
using ObveZa;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.AssetBundle;

namespace ObveZa.MonoBehaviour.WWW.AssetBundle
{
	/// <summary>
	/// POSTデータ.
	/// </summary>
	public static class Post{
		/// <summary>パスワード.</summary>
		public const string UserPass = "user_pass";
		
		/// <summary>
		/// 端末識別ID.
		/// </summary>
		public const string DeviceId = "device_id";
		/// <summary>言語.</summary>
		public const string CountryCode = "country_code";
		/// <summary>ユーザーネーム.</summary>
		public const string UserName = "user_name";
		/// <summary>アイコンID.</summary>
		public const string IconId = "icon_id";
		/// <summary>ユーザーレベル.</summary>
		public const string UserLevel = "user_level";
		/// <summary>ユーザー状態1.</summary>
		public const string UserState01 = "user_state01";
		/// <summary>ユーザー状態2.</summary>
		public const string UserState02 = "user_state02";
		/// <summary>ユーザー状態3.</summary>
		public const string UserState03 = "user_state03";
		/// <summary>ユーザー状態4.</summary>
		public const string UserState04 = "user_state04";
		/// <summary>ユーザー状態5.</summary>
		public const string UserState05 = "user_state05";
		/// <summary>アプリバージョン.</summary>
		public const string AppVer = "app_ver";
		/// <summary>端末情報.</summary>
		public const string Model = "model";
		/// <summary>
		/// 登録ID.
		/// </summary>
		public const string ResisteredId = "resistered_id";
		/// <summary>
		/// コメント.
		/// </summary>
		public const string Comment = "comment";
	}
}
