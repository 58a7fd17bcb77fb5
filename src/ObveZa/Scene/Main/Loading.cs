/*
 * Turns the shared loading indicator on or off through static calls. Both calls do nothing until
 * the singleton exists and its indicator is assigned.
 */
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Scene.Main {
	/// <summary>
	/// 通信中の表示（Mainシーンに置く）
	/// </summary>
	public class Loading : DontDestroySingleton<Loading> {
		public UnityEngine.GameObject indicator;

		public static void On() {
			Show(true);
		}

		public static void Off() {
			Show(false);
		}

		private static void Show(bool value) {
			if (Instance == null || Instance.indicator == null) {
				return;
			}
			Instance.indicator.SetActive(value);
		}
	}
}
