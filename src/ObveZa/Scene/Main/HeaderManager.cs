namespace ObveZa.Scene.Main {
	/// <summary>
	/// ヘッダー
	/// </summary>
	public class HeaderManager : UnityEngine.MonoBehaviour {
		public UILabel titleLabel;
	}
}
