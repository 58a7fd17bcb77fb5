/*
 * Loads the egg status of the quest chosen in the static CurrentQuest and hands it to EggManager.
 * Start and ReloadQuest both show the loading indicator and start a fresh request. On success, the
 * result of Init decides whether uiRoot is shown; missing references or a failed request send the
 * player back to the quest list. RankingButton logs an analytics event and opens the ranking
 * category scene.
 */
using UnityEngine;

using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Android;
using ObveZa.Android.Analytics;
using ObveZa.Basic;
using GameObject = UnityEngine.GameObject;

namespace ObveZa.Scene.QuestMain {
    public class QuestMainManager : UnityEngine.MonoBehaviour
    {
        // 現在のクエスト
        public static int CurrentQuest;

        // Uiのグループ
        public GameObject uiRoot;
        
        //　クエストで使用する卵情報を取ってくる処理
        public JsonOperation eggStatusOperation;

        // 現在使用している卵のID
        public int currentQuest;

        // 卵のタッチ数から送って卵を削って成長させる子
        public EggManager eggManager;

        //Use this for initialization
        private void Start() {

            this.currentQuest = QuestMainManager.CurrentQuest;
            
            // クエスト情報の読み込み処理
            Main.Loading.On();
            eggStatusOperation  = Main.Service.LoadEggStatusById(this.currentQuest, LoadEggStatusSuccess, LoadEggStatusFailure);
            eggStatusOperation.Start();
        }

        /// <summary>
        /// 行っている卵クエストを再読込
        /// </summary>
        public void ReloadQuest() {
            Main.Loading.On();

            // クエスト情報の読み込み処理
            eggStatusOperation  = Main.Service.LoadEggStatusById(this.currentQuest, LoadEggStatusSuccess, LoadEggStatusFailure);
            eggStatusOperation.Start();
        }

        /// <summary>
        /// 卵状態情報の読み込みに成功したとき
        /// </summary>
        public void LoadEggStatusSuccess() {

            if (uiRoot == null || eggStatusOperation == null || eggManager == null) {
                Main.SceneManager.SceneChange(Main.SceneManager.Scene.QuestList, Main.SceneManager.Effect.FadeInOut);
                return;
            }

            // A null status makes Init return false, which leaves uiRoot hidden.
            if (this.eggManager.Init(this.eggStatusOperation.GetJson<Main.EggStatus>())) {
                uiRoot.SetActive(true);
            }

            // The loading indicator is turned off whether or not Init succeeded.
            Main.Loading.Off();
        }

        /// <summary>
        /// 卵状態情報の読み込みに失敗したとき
        /// </summary>
        public void LoadEggStatusFailure() {
            Android.ConnectFailure.NormalSceneChange (Main.SceneManager.Scene.QuestList);
        }

        void RankingButton() {
            AnalyticsManager.IsNullTrackEvent(
                    Parameter.Category.Quest.ToString(),
                    Parameter.Action.Click.ToString(),
                    String.Append(Parameter.Action.Click.ToString(), "_RankingButton"),
                    1);

            Main.SceneManager.SceneChange(Main.SceneManager.Scene.RankingCategory, Main.SceneManager.Effect.FadeInOut);
        }

    }
}
