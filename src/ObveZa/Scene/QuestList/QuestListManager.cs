/*
 * Builds the quest list screen. On Start it hides the template entry, hooks up the refresh button
 * and requests every egg status from the server while a loading indicator shows. On success it
 * clones the template once per egg, stacked at indexSpace.y intervals, then adds two placeholder
 * entries. An empty or unreadable response is handled like a network failure through
 * ConnectFailure, and the refresh button reloads this scene through SceneManager.
 */
using UnityEngine;

using System.Collections.Generic;

using ObveZa.Android;
using ObveZa.Android.Analytics;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.Main;

using GameObject = UnityEngine.GameObject;

namespace ObveZa.Scene.QuestList {
	public class QuestListManager : UnityEngine.MonoBehaviour {

		#region 変数宣言

	    public enum Mode {
	    	Quest,
	    	Ranking,
	    }

	    public Mode mode;

	    /// <summary>
	    /// Start assigns its onClick without a check, so this must be set or Start throws a
	    /// NullReferenceException.
	    /// </summary>
	    public CallbackRegister updateButton;

		public Index index;
		public GameObject dummyIndex;
		/// <summary>
		/// Only the y component is used: placed entry n sits at the template's y plus indexSpace.y
		/// × n.
		/// </summary>
		public Vector3 indexSpace;

		/// <summary>
		/// Shown in yellow with a black outline in place of the count once an egg's count reaches
		/// zero.
		/// </summary>
		public string questClearText;

		/// <summary>
		/// Every clone created, real entries first and then the two placeholders; null until the
		/// first successful load.
		/// </summary>
		private List<GameObject> indexList;

		private JsonOperation indexOperation;

		#endregion

		#region メインメソッド

		private void Start() {
			if (index != null) {
				index.gameObject.SetActive(false);
			}

			updateButton.onClick = OnClickUpdateButton; //タッチメソッド登録

			// 読み込みを始める
			LoadIndex();
		}

		#endregion

		#region ロードメソッド（Index配置）
		/// <summary>
        /// Index
        /// </summary>
		private void LoadIndex() {
			if (index == null) {
				Debug.Log("indexが未設定です。");
				return;
			}

			#region 初期化

			// 存在していた場合配置されているIndexを破棄をする
			if (!indexList.IsNullOrEmpty()) {
				// Destroys clones from an earlier load; Unity objects already destroyed compare
				// equal to null and are skipped.
				for (int i = 0; i < indexList.Count; i++) {
					if (indexList[i] == null)
						continue;

					Basic.GameObject.Destroy(indexList[i]);
				}
			}

			#endregion 初期化

			// Index一覧を取得するURLにリクエストを送り、入り口のボタン等を表示させる。
			indexOperation = Service.LoadEggsStatus(LoadIndexSuccess, LoadIndexFailure);
			indexOperation.Start();
			// Stays on until LoadIndexSuccess or LoadIndexFailure turns it off.
			Loading.On();
		}

		/// <summary>
		/// リクエスト成功時のメソッド
		/// 
		/// サーバーから受け取ったJSONデータをEggListクラスにマッピングし、Indexを複製してindexSpaceの間隔で並べる。
		/// 最後にダミーを2つ追加する。
		/// 
		/// </summary>
		private void LoadIndexSuccess() {
			// A missing operation or an unreadable or empty list takes the same path as a failed
			// request.
			if (indexOperation == null) {
				LoadIndexFailure();
				return;
			}

			var eggList = indexOperation.GetJson<EggList>();
			if (eggList == null || eggList.eggList.IsNullOrEmpty()) {
				LoadIndexFailure();
				return;
			}

			// 初期化
			if (!indexList.IsNullOrEmpty()) {
				for (int i = 0; i < indexList.Count; i++) {
					if (indexList[i] == null)
						continue;

					Basic.GameObject.Destroy(indexList[i]);
				}
			}

			// Starts a fresh list after the old clones are destroyed, so refreshes don't
			// accumulate entries.
			indexList = new List<GameObject>();

			// Indexを配置する
			int listCount = 0;
			for (int i = 0; i < eggList.eggList.Length; i++) {
				// Null elements are skipped without advancing listCount, so they leave no gap in
				// the layout.
				if (eggList.eggList[i] == null) {
					continue;
				}
				// The clone takes the template's name.
				var tmpIndex = Basic.GameObject.Clone(index.gameObject).GetComponent<Index>();
				tmpIndex.gameObject.name = index.gameObject.name;

				// indexごとの座標を決める
				tmpIndex.gameObject.transform.SetLocalPositionY(tmpIndex.gameObject.transform.localPosition.y + indexSpace.y * listCount);

				// スクリプトに情報を書き込んでいく
				tmpIndex.id = eggList.eggList[i].eggId;
				tmpIndex.title.text = eggList.eggList[i].eggName;
				// A count of 0 or less, for example 0 or -1, marks the quest as cleared.
				if (eggList.eggList[i].eggCount <= 0) {
					tmpIndex.count.text = questClearText;
					tmpIndex.count.color = Color.yellow;
					tmpIndex.count.effectStyle = UILabel.Effect.Outline;
					tmpIndex.count.effectColor = Color.black;
				} else {
					// Otherwise the template's count text and the remaining count are handed to
					// String.OrderReplace to form the label.
					tmpIndex.count.text = String.OrderReplace(tmpIndex.count.text, "" + eggList.eggList[i].eggCount);
				}

				// 表示し、Listに追加する。
				tmpIndex.gameObject.SetActive(true);
				// The clone and both of its labels are switched on, since the template itself was
				// deactivated in Start.
				tmpIndex.title.gameObject.SetActive(true);
				tmpIndex.count.gameObject.SetActive(true);
				indexList.Add(tmpIndex.gameObject);
				listCount++;
			}

			// リストが少ないとき用にダミーをおく
			int count = listCount;
			// Example: with 3 placed eggs, the placeholders go at slots 3 and 4, that is 3 × and 4
			// × indexSpace.y below the template.
			for (int i = 0; i < 2; i++) {
				GameObject obj = Basic.GameObject.Clone(dummyIndex.gameObject);
				obj.transform.SetLocalPositionY(obj.gameObject.transform.localPosition.y + indexSpace.y * (count + i));

				// リストに情報を突っ込む
				obj.SetActive(true);
				indexList.Add(obj);
				listCount++;
			}

			Loading.Off();
		}

		/// <summary>
		/// リクエストに失敗したとき。
		/// 
		/// ネットワークの不通が考えられる
		/// </summary>
		private void LoadIndexFailure() {
			// Hands the failure to ConnectFailure.NormalSceneChange with the quest list scene as
			// its argument.
			ConnectFailure.NormalSceneChange(SceneManager.Scene.QuestList);

			Loading.Off();
		}

		#endregion

		#region タッチメソッド（画面更新ボタン）

		/// <summary>
		/// 画面更新ボタンが押されたとき。
		/// 
		/// 画面更新ボタンは、クエスト一覧のシーンを読み込み直す。
		/// </summary>
		private void OnClickUpdateButton() {
			// Records a click event under the Home category before reloading.
			AnalyticsManager.IsNullTrackEvent(Parameter.Category.Home.ToString(), Parameter.Action.Click.ToString(), String.Append(Parameter.Action.Click.ToString(), "_UpdateButton"), 1);

			// Reloads this same scene; SceneLoadThread adds no history entry because the scene
			// does not change.
			SceneManager.SceneChange(SceneManager.Scene.QuestList, SceneManager.Effect.FadeInOut, null, false);
		}

		#endregion
	}
}
