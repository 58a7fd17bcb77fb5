/*
 * Forwards the OnClick message to the assigned onClick action and does nothing while that action
 * is null.
 */
namespace ObveZa.Scene.Main {
	/// <summary>
	/// NGUIのOnClickで登録したメソッドを呼ぶボタン
	/// </summary>
	public class CallbackRegister : UnityEngine.MonoBehaviour {
		public System.Action onClick;

		private void OnClick() {
			if (onClick != null) {
				onClick();
			}
		}
	}
}
