/*
 * One entry in the quest list: QuestListManager clones a hidden template of it for each egg and
 * writes its id and label text, and a tap stores that id in static fields of the quest and ranking
 * managers before changing scene with a fade in and out.
 */
using UnityEngine;
using ObveZa.Scene.Main;
using ObveZa.Scene.QuestMain;
using ObveZa.Scene.Ranking;

namespace ObveZa.Scene.QuestList {
	public class Index : UnityEngine.MonoBehaviour {
		public int id;
		public UILabel title;
		public UILabel count;

	    /// <summary>
	    /// True until the first LateUpdate has run.
	    /// </summary>
	    private bool init = true;

	    #region メインメソッド

		public Index() {
        }

		#endregion

		#region 各種変数・オブジェクト設定

		/// <summary>
        /// ID・タイトル・回数
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="title">Title.</param>
        /// <param name="count">Count.</param>
        public void Set(int id, UILabel title, UILabel count) {
			// QuestListManager fills its clones by writing id and the label text directly rather
			// than through this method.
			this.id = id;
            this.title = title;
            this.count = count;
        }

		#endregion

		#region イベントキャッチャー

		/// <summary>
		/// クエストを押したとき
		/// </summary>
		private void OnClickQuest() {
			SetId(id);

			SceneManager.SceneChange(SceneManager.Scene.QuestMain, SceneManager.Effect.FadeInOut, null, false);
		}

		/// <summary>
		/// ランキングを押したとき
		/// </summary>
		private void OnClickRanking() {
			SetId(id);

			SceneManager.SceneChange(SceneManager.Scene.RankingCategory, SceneManager.Effect.FadeInOut, null, false);
		}

		/// <summary>
		/// Both static fields get the same id, so whichever scene is opened next can read it.
		/// </summary>
		private void SetId(int id) {
			QuestMainManager.CurrentQuest = id;
			RankingCategoryManager.EggId = id;
		}

		/// <summary>
		/// Runs once, after the frame's Update calls. Turning each label off and on puts it through
		/// its disable and enable handling after its text has been written.
		/// </summary>
		private void LateUpdate() {
			if (init) {
				init = false;

				title.enabled = false;
				title.enabled = true;

				count.enabled = false;
				count.enabled = true;
			}
		}

		#endregion

	}
}
