/*
 * Builds the ranking category list. Start reads the static EggId, requests the category list,
 * hides the template row, wires the back and update buttons and records the camera height as
 * topIndex. On success, the template is cloned once per non-null category, stacked by
 * RankingCategoryIndexSpace.y and given the category name, egg id and category id. Two dummy rows
 * follow the last clone; failure returns to the quest list. indexList holds the created rows, and
 * LoadRanking destroys them before each request.
 */
using UnityEngine;
using System.Collections.Generic;

using ObveZa.Basic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.Main;

using GameObject = UnityEngine.GameObject;

namespace ObveZa.Scene.Ranking
{
    //-----------------------------------------------------------------
    /// <summary>
    /// ランキングカテゴリ情報管理クラス
    /// <summary>
    public class RankingCategoryManager : UnityEngine.MonoBehaviour
    {
        // ランキング画面への処理
        public static int EggId;

        // 戻るボタンの処理
        public CallbackRegister backButton;

        // 更新のボタン処理
        public CallbackRegister updateButton;

        // ランキングインデックスのオブジェクト
        public RankingCategoryIndex RankingCategoryIndex;

        //　ランキングでのダミーインデックスのオブジェクト
        public GameObject dummyIndex;

        // ランキングインデックスの余白
        public Vector3 RankingCategoryIndexSpace;

        // 卵のID
        public int eggId;

        // カメラ
        public Camera moveCamera;

        // 上の位置
        public float topIndex;

        // 下の位置
        public float bottomIndex;

        // オブジェクトのリスト
        private List<GameObject> indexList;

        // ランキング取得
        private JsonOperation rankingOperation;

        //Use this for initialization
        void Start() {
            
            // Copied once from the static value; every row built later uses this copy.
            this.eggId = EggId;

            // Eggを読み込み
            LoadRanking();

            // 管理クラスを無効化
            if (this.RankingCategoryIndex != null) {
                this.RankingCategoryIndex.gameObject.SetActive(false);
            }
        
            this.backButton.onClick = OnClickBackButton;
            this.updateButton.onClick = OnClickUpdateButton;

            // Camera height at start; bottomIndex later holds the y of the last real row.
            this.topIndex = moveCamera.gameObject.transform.position.y;
        }

        /// <summary>
        /// ランキング取得バージョン切り替え
        /// </summary>
        void ModeChange() {
        }

        /// <summary>
        /// ランキング読み込み処理
        /// </summary>
        private void LoadRanking() {
            if (this.RankingCategoryIndex == null) {
                Debug.Log("RankingCategoryIndexが未設定です。");
                return;
            }

            // Rows left from an earlier load are destroyed before a new request.
            if (!Collection.IsNullOrEmpty(this.indexList)) {
                for (int i = 0; i < this.indexList.Count; i++) {
                    if (this.indexList[i] == null) {
                        continue;
                    }
                    Basic.GameObject.Destroy(this.indexList[i]);
                }
            }

            // ランキングを数を送り
            rankingOperation = ObveZa.Scene.Main.Service.LoadRankingCategoryList(LoadRankingSuccess, LoadRankingFailure);
            rankingOperation.Start();

            Main.Loading.On();
        }

        /// <summary>
        /// ランキング情報の読み込みに成功したとき
        /// </summary>
        private void LoadRankingSuccess() {

            if (rankingOperation == null && this.RankingCategoryIndex == null && this.dummyIndex == null) {
                LoadRankingFailure();
                return;
            }

            // 状態取得
            RankingCategoryStatusList rankingCategoryStatusList = this.rankingOperation.GetJson<RankingCategoryStatusList>();

            // indexの要素番号
            int index = 0;

            // A null result builds no rows and only hides the loading indicator.
            if (rankingCategoryStatusList != null) {

                // 生
                this.indexList = new List<GameObject>();

                for (int i = 0; i < rankingCategoryStatusList.eggList.Length; i++) {
                    
                    if (rankingCategoryStatusList.eggList[i] == null) {
                        continue;
                    }

                    // ウインドウの複製
                    RankingCategoryIndex rankingIndex = Basic.GameObject.Clone(this.RankingCategoryIndex.gameObject).GetComponent<RankingCategoryIndex>();

                    // ウインドウの名前
                    rankingIndex.gameObject.name = this.RankingCategoryIndex.gameObject.name;

                    // ヘッダー位置を少しずつ下にずらす
                    Basic.Transform.SetLocalPositionY(rankingIndex.gameObject.transform, rankingIndex.gameObject.transform.localPosition.y + this.RankingCategoryIndexSpace.y * index);

                    // カテゴリ名
                    rankingIndex.name.text = rankingCategoryStatusList.eggList[i].catName;

                    // Every row carries the same egg id; only the category differs.
                    rankingIndex.id = eggId;

                    // 卵のカテゴリ
                    rankingIndex.category = rankingCategoryStatusList.eggList[i].catId;

                    // オブジェクトを有効化
                    rankingIndex.gameObject.SetActive(true);
                    this.indexList.Add(rankingIndex.gameObject);

                    // 要素を進める
                    index++;
                }

                if (!Collection.IsNullOrEmpty(this.indexList)) {
                    // World y of the last real row, taken before the dummy rows are added.
                    bottomIndex = this.indexList[this.indexList.Count - 1].transform.position.y;
                }

                // ダミーの要素番号
                int rowCount = index;

                // Two dummy rows continue the spacing after the rows created, so with three rows
                // they sit 3 and 4 steps below the template.
                for(int i = 0; i < 2; i++){
                    
                    //ウインドウの複製
                    GameObject dummy = Basic.GameObject.Clone(this.dummyIndex.gameObject);

                    // ダミー1位置を少しずつ下にずらす
                    Basic.Transform.SetLocalPositionY(dummy.transform, dummy.gameObject.transform.localPosition.y + this.RankingCategoryIndexSpace.y * (rowCount + i));

                    // オブジェクトを有効化
                    dummy.SetActive(true);

                    this.indexList.Add(dummy);

                    // 要素を進める
                    index++;

                }
    

            }
            
            Main.Loading.Off();
        }

        /// <summary>
        /// ランキング情報の読み込みに失敗したとき
        /// </summary>
        void LoadRankingFailure() {
            Android.ConnectFailure.NormalSceneChange(Main.SceneManager.Scene.QuestList);
            // The loading indicator is turned off after the scene change is requested.
            Main.Loading.Off();
        }

        /// <summary>
        /// バックボタンを押したときの処理
        /// </summary>
        void OnClickBackButton() {
            Main.SceneManager.SceneBack(Main.SceneManager.Effect.FadeInOut);
        }

        /// <summary>
        /// ホームボタンを押したときの処理
        /// </summary>
        void OnClickHomeButton() {
            Main.SceneManager.SceneChange(Main.SceneManager.Scene.QuestList, Main.SceneManager.Effect.FadeInOut);
        }

        /// <summary>
        /// 更新ボタンを押したときの処理
        /// </summary>
        void OnClickUpdateButton() {
            // Update reopens this same scene, which loads the list again through Start.
            Main.SceneManager.SceneChange(Main.SceneManager.Scene.RankingCategory, Main.SceneManager.Effect.FadeInOut);
        }
    }
}
