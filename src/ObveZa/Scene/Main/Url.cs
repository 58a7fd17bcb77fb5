/*
 * Holds the server endpoint strings that Service sends requests to, grouped by server resource.
 * Main is a compile-time const, while each endpoint is a static readonly string that spells out
 * the same prefix in full. Moving the server therefore means editing every entry.
 */
namespace ObveZa.Scene.Main {
	public static class URL {

		#region egg_server

		/// <summary>
		/// None of the endpoints below are built from this constant, so changing it alone redirects
		/// no request.
		/// </summary>
		public const string Main = "http://203.0.113.10:8080/eggweb/rest";

		#region user_status

		public static readonly string UpdateUserStatus = "http://203.0.113.10:8080/eggweb/rest/user/updateUserStatus";

		#endregion

		#region egg_status

		public static readonly string LoadCurrentEggStatus = "http://203.0.113.10:8080/eggweb/rest/egg/loadCurrentEggStatusVer3";

		public static readonly string LoadPastEggsStatus = "http://203.0.113.10:8080/eggweb/rest/egg/loadPastEggsStatusVer2";

		public static readonly string LoadEggsStatus = "http://203.0.113.10:8080/eggweb/rest/egg/loadEggsStatusVer2";

		public static readonly string LoadEggStatusById = "http://203.0.113.10:8080/eggweb/rest/egg/loadEggStatusByIdVer2";

		public static readonly string UpdateEggCountDown = "http://203.0.113.10:8080/eggweb/rest/useregg/updateEggCountDownVer2";

		#endregion

		#region user_login

		public static readonly string InsertUserLogin = "http://203.0.113.10:8080/eggweb/rest/history/insertUserLogin";
	
		#endregion

		#region ranking category

		public static readonly string LoadRankingCategoryList = "http://203.0.113.10:8080/eggweb/rest/useregg/loadRankingCategoryList";

		#endregion

		#region ranking

		public static readonly string LoadEggRankingList = "http://203.0.113.10:8080/eggweb/rest/useregg/loadEggRankingList";

		#endregion

		#endregion

	}
}
