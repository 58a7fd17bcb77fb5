/*
 * Holds the user data in memory. It is created on first request, and its device id is filled from
 * UserDataManager whenever it is still empty.
 */
using ObveZa.Android;

namespace ObveZa.Scene.Main {
	/// <summary>
	/// ユーザーデータ（端末IDとまだ送っていないタップ数）
	/// </summary>
	public static class SaveAndLoad {
		public class UserData {
			public string deviceId;
			public int attackCount;
		}

		public static int totalAttackCount;

		private static UserData userData;

		public static UserData GetUserData() {
			if (userData == null) {
				userData = new UserData();
			}
			if (string.IsNullOrEmpty(userData.deviceId)) {
				userData.deviceId = UserDataManager.GetDeviceID();
			}
			return userData;
		}
	}
}
