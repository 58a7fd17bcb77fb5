using UnityEngine;

namespace ObveZa.Scene.Main
{
	/// <summary>
	/// POSTデータ.
	/// </summary>
	public static class Post{
		/// <summary>ユーザーID.</summary>
		public const string UserId = "user_id";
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
		/// <summary>
		/// 総プレイ時間.
		/// </summary>
		public const string TotalPlayTime = "total_playtime";
		
		/// <summary>
		/// ユーザー情報01.
		/// </summary>
		public const string UserValue01 = "user_value01";
		/// <summary>
		/// ユーザー情報02.
		/// </summary>
		public const string UserValue02 = "user_value02";
		/// <summary>
		/// ユーザー情報03.
		/// </summary>
		public const string UserValue03 = "user_value03";
		/// <summary>
		/// ユーザー情報04.
		/// </summary>
		public const string UserValue04 = "user_value04";
		/// <summary>
		/// ユーザー情報05.
		/// </summary>
		public const string UserValue05 = "user_value05";
		
		/// <summary>
		/// たまごID.
		/// </summary>
		public const string EggId = "egg_id";
		/// <summary>
		/// たまご名前.
		/// </summary>
		public const string EggName = "egg_name";
		/// <summary>
		/// たまご数.
		/// </summary>
		public const string EggCount = "egg_count";
		/// <summary>
		/// たまご状態1.
		/// </summary>
		public const string EggState01 = "egg_state01";
		/// <summary>
		/// たまご状態2.
		/// </summary>
		public const string EggState02 = "egg_state02";
		/// <summary>
		/// たまご状態3.
		/// </summary>
		public const string EggState03 = "egg_state03";
		/// <summary>
		/// たまご状態4.
		/// </summary>
		public const string EggState04 = "egg_state04";
		/// <summary>
		/// たまご状態5.
		/// </summary>
		public const string EggState05 = "egg_state05";
		/// <summary>
		/// 生まれるまでの時間.
		/// </summary>
		public const string EggCountDown = "egg_count_down";
		/// <summary>
		/// カテゴリーId.
		/// </summary>
		public const string CategoryId = "category_id";
	}
}
