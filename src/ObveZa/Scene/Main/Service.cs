/*
 * Builds the app's server requests. Each method pairs one URL constant with a flat string array of
 * alternating parameter names and values, and passes it to JsonManager.Create with optional
 * success and failure callbacks. It returns the resulting operation, which callers such as
 * QuestListManager then Start. The egg requests take the device id from the saved user data and
 * return null when none is stored.
 */
using Json = ObveZa.MonoBehaviour.WWW.Json;

namespace ObveZa.Scene.Main {
	public static class Service {

		#region user_status

		/// <summary>
		/// Only the device id, country code, user name and app version come from the caller; every
		/// other field is sent as a fixed "0" or an empty string.
		/// </summary>
		public static Json.JsonOperation UpdateUserStatus(System.Action success, System.Action failure, string deviceId, string countryCode, string userName, int applicationVersion) {
			return Json.JsonManager.Create(URL.UpdateUserStatus, success, failure, new string[] {
				"user_pass",        string.Empty,
				"device_id",        deviceId,
				"country_code",     countryCode,
				"user_name",        userName,
				"icon_id",          "0",
				"user_level",       "0",
				"user_state01",     "0",
				"user_state02",     "0",
				"user_state03",     "0",
				"user_state04",     "0",
				"user_state05",     "0",
				"app_ver",          applicationVersion.ToString(),
				"model",            string.Empty,
				"resistered_id",    string.Empty,
				"comment",          string.Empty,
			});
		}

		#endregion

		#region egg_status

		/// <summary>
		/// Returns null without building a request when SaveAndLoad has no user data.
		/// </summary>
		public static Json.JsonOperation LoadCurrentEggStatus(System.Action success, System.Action failure) {
			var userData = SaveAndLoad.GetUserData(); if (userData == null) { return null; }

			return Json.JsonManager.Create(URL.LoadCurrentEggStatus, success, failure, new string[] {
				"device_id", userData.deviceId
			});
		}

		public static Json.JsonOperation LoadPastEggsStatus(System.Action success, System.Action failure) {
			var userData = SaveAndLoad.GetUserData(); if (userData == null) { return null; }

			return Json.JsonManager.Create(URL.LoadPastEggsStatus, success, failure, new string[] {
				"device_id", userData.deviceId
			});
		}

		public static Json.JsonOperation LoadEggsStatus(System.Action success, System.Action failure) {
			var userData = SaveAndLoad.GetUserData(); if (userData == null) { return null; }

			return Json.JsonManager.Create(URL.LoadEggsStatus, success, failure, new string[] {
				"device_id", userData.deviceId
			});
		}

		/// <summary>
		/// Sends the saved device id together with the requested egg id, both as strings.
		/// </summary>
		public static Json.JsonOperation LoadEggStatusById(int eggId, System.Action success, System.Action failure) {
			var userData = SaveAndLoad.GetUserData(); if (userData == null) { return null; }

			return Json.JsonManager.Create(URL.LoadEggStatusById, success, failure, new string[] {
				"device_id", userData.deviceId,
				"egg_id", eggId.ToString()
			});
		}

		/// <summary>
		/// Sends the new countdown as egg_count_down for the given egg and the saved device id.
		/// </summary>
		public static Json.JsonOperation UpdateEggCountDown(int eggId, int countDown, System.Action success, System.Action failure) {
			var userData = SaveAndLoad.GetUserData(); if (userData == null) { return null; }

			return Json.JsonManager.Create(URL.UpdateEggCountDown, success, failure, new string[] {
				"device_id", userData.deviceId,
				"egg_id", eggId.ToString(),
				"egg_count_down", countDown.ToString()
			});
		}

		#endregion

		#region user_login

		/// <summary>
		/// Passes no callbacks, and the device id comes from the caller rather than from the saved
		/// user data.
		/// </summary>
		public static Json.JsonOperation InsertUserLogin(string deviceId, int touchCount, int totalPlayTime) {
			return Json.JsonManager.Create(URL.InsertUserLogin, new string[] {
				"device_id", deviceId,
				"user_value01", touchCount.ToString(),
				"total_playtime", totalPlayTime.ToString()
			});
		}

		#endregion

		#region ranking

		/// <summary>
		/// Unlike the egg requests, the device id is a parameter here, so this works without saved
		/// user data.
		/// </summary>
		public static Json.JsonOperation LoadEggRankingList(string deviceId, int egg_id, int category_id, System.Action success, System.Action failure) {
			return Json.JsonManager.Create(URL.LoadEggRankingList, success, failure, new string[] {
				"device_id", deviceId,
				"egg_id", egg_id.ToString(),
				"category_id", category_id.ToString()
			});
		}

		#endregion

		#region ranking_category

		public static Json.JsonOperation LoadRankingCategoryList(System.Action success, System.Action failure) {
			// Sends an empty parameter array.
			return Json.JsonManager.Create(URL.LoadRankingCategoryList, success, failure, new string[] {});
		}

		#endregion
	}
}
