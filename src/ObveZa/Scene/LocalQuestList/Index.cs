/*
 * One quest row in the local quest list. It holds the row's position in
 * LocalQuestStage.Data.eggList and its two labels. When clicked, it stores that quest's EggStatus
 * and position in LocalQuestMainManager and then fades to the LocalQuestMain scene.
 */
using ObveZa.Android.Analytics;
using ObveZa.Basic;
using ObveZa.Scene.LocalQuestMain;
using ObveZa.Scene.Main;
using UnityEngine;
using ObveZa.Android;

namespace ObveZa.Scene.LocalQuestList
{
    public class Index : UnityEngine.MonoBehaviour
    {
        #region Field

        public int id;

        /// <summary>
        /// ラベルとしてセットする文字列の要素数
        /// </summary>
        public UILabel title;
        public UILabel count;
		
		private bool init = true;

        #endregion Field

        #region Method

        /// <summary>
        /// クエストボタンセットアップ処理
        /// </summary>
        /// <param name="title">クエスト名</param>
        /// <param name="count">DBから受け取った卵の数</param>
        public void Set(int id, UILabel title, UILabel count)
        {
            this.id = id;
            this.title = title;
            this.count = count;
        }

        /// <summary>
        /// NGUIからのクリックイベント
        /// </summary>
        private void OnClickQuest()
        {
            // SetId returns early when no egg data is loaded, leaving the statics as they were,
            // but the scene change below still happens.
            SetId(id);
            SceneManager.SceneChange(SceneManager.Scene.LocalQuestMain, SceneManager.Effect.FadeInOut, null, false);
        }

        private void SetId(int id)
        {
            if (LocalQuestStage.Data == null || LocalQuestStage.Data.eggList.IsNullOrEmpty())
            {
                return;
            }
				
            // id is the eggList position that LocalQuestListManager gave this clone, not the row's
            // place on screen.
            LocalQuestMainManager.eggStatus = LocalQuestStage.Data.eggList[id];
            LocalQuestMainManager.CurrentQuest = id;
        }
		
		private void LateUpdate()
		{
			// Runs on the first LateUpdate only: each label is disabled and then enabled once,
			// after the list manager has filled in the clone's text.
			if (init)
			{
				init = false;
				
				title.enabled = false;
				title.enabled = true;
				
				count.enabled = false;
				count.enabled = true;
			}
		}
		
		#endregion Method
		
    }
}
