/*
 * Builds the local quest list screen from LocalQuestStage.Data. Start loads the saved egg list and
 * falls back to the built-in default list when nothing usable is saved. It then hides the template
 * row and calls LoadIndex, which destroys old rows and hands off to LoadIndexSuccess. That method
 * clones the template Index once for each released egg, stacking the rows by indexSpace.y and
 * filling in each name and either the remaining count or the clear text. It then appends two dummy
 * rows. With no egg data it goes to LoadIndexFailure instead, which leaves for the QuestList
 * scene.
 */
using ObveZa.Android.Analytics;
using ObveZa.Basic;
using ObveZa.Scene.LocalQuestMain;
using ObveZa.Scene.Main;
using UnityEngine;
using JsonFx.Json;

namespace ObveZa.Scene.LocalQuestList
{
    public class LocalQuestListManager : UnityEngine.MonoBehaviour
    {
        #region Field

        /// <summary>
        /// ユーザーが選択できるモード
        /// </summary>
        public enum Mode
        {
            //クエストモード
            Quest,

            //ランキングモード
            Ranking
        }

        /// <summary>
        /// アタッチされているオブジェクトの動作モード
        /// </summary>
        public Mode mode;

        /// <summary>
        /// オブジェクト情報をコピーするためのオブジェクト 自分自身のオブジェクト情報を取得する事ができないので一旦ここに保存
        /// </summary>
        public Index index;

        /// <summary>
        /// インデックスの幅を調整するダミー
        /// </summary>
        public UnityEngine.GameObject dummyIndex;
		
        /// <summary>
        /// インデックLIDの幅を指定する
        /// </summary>
        public Vector3 indexSpace;

        /// <summary>
        /// クエストクリア時のテキスト
        /// </summary>
        public string questClearText;

        /// <summary>
        /// クエスト一览
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.GameObject> indexList;

        #endregion Field

        #region Method

        // Use this for initialization
        private void Start()
        {
            // Data is a static field and outlives scene changes, so storage is read only when
            // nothing is loaded yet.
            if (LocalQuestStage.Data == null)
            {
                LocalQuestStage.Data = LocalQuestStage.LoadLocalQuestData();
            }
            
            if (LocalQuestStage.Data == null || LocalQuestStage.Data.eggList.IsNullOrEmpty())
            {
                // When the default list is not empty, InitializationLocalQuest also writes it to
                // storage before returning it.
                LocalQuestStage.Data = LocalQuestStage.InitializationLocalQuest();               
            }
            
            // The template row stays inactive; only its clones are shown.
            index.gameObject.SetActive(false);
            LoadIndex();
        }

        private void LoadIndex()
        {
            if (index == null)
            {
                Debug.Log("indexが未設定です。");
                return;
            }
            
            // Rows from an earlier build are destroyed here, and the same cleanup is repeated in
            // LoadIndexSuccess before the list is replaced.
            if (!indexList.IsNullOrEmpty())
            {
                for (var i = 0; i < indexList.Count; i++)
                {
                    
                    if (indexList[i] == null)
                        continue;

                    Basic.GameObject.Destroy(indexList[i]);
                }
            }

            // Loading.Off is called either at the end of LoadIndexSuccess or in LoadIndexFailure.
            Loading.On();
            LoadIndexSuccess();
        }

        private void LoadIndexSuccess()
        {
            var eggData = LocalQuestStage.Data;
            Debug.Log (JsonWriter.Serialize(LocalQuestStage.Data));
            // ローカルが声卵を持っていない場合は、失敗時の処理を行う
            if (eggData == null || eggData.eggList.IsNullOrEmpty())
            {
                LoadIndexFailure();
                return;
            }
			
            // 既にある場合は削除
            if (!indexList.IsNullOrEmpty())
            {
                for (var i = 0; i < indexList.Count; i++)
                {
					
                    if (indexList[i] == null)
                        continue;
					
                    Basic.GameObject.Destroy(indexList[i]);
                }
            }
			
            indexList = new System.Collections.Generic.List<UnityEngine.GameObject>();
            var count = 0;

            // コピーする
            for (var i = eggData.eggList.Length - 1; i >= 0; i--)
            {
                // 選択可能(release = 1)な場合は、コピーしindexに追加
                if (eggData.eggList[i] == null || eggData.eggList[i].release == 0)
                {
                    continue;
                }
                
                // eggList is walked from last to first. With five eggs where only 0 and 1 are
                // released, egg 1 gets count 0 (no offset) and egg 0 gets count 1 (offset
                // indexSpace.y). Eggs with release 0 are skipped and leave no gap.
                var obj = Basic.GameObject.Clone(index.gameObject);
                var obj_index = obj.GetComponent<Index>();
								
				
                // Every clone keeps the template's name, so rows cannot be told apart by name.
                obj.name = index.gameObject.name;

                // オブジェクトの位置調整を行う 0番は最上部になるようにする。
                Basic.Transform.SetLocalPositionY(obj.gameObject.transform, obj.gameObject.transform.localPosition.y + indexSpace.y * count);
                // 取得したデータをオブジェクトに移し変える。
                obj_index.title.text = eggData.eggList[i].eggName;
                // id is the position in eggList rather than the row number, because skipped eggs
                // do not advance count.
                obj_index.id = i;
				
                // A count of zero or less marks the quest as cleared: the label shows
                // questClearText in yellow with a black outline instead of a number.
                if (eggData.eggList[i].eggCount <= 0)
                {
                    obj_index.count.text = questClearText;
                    obj_index.count.color = Color.yellow;
                    obj_index.count.effectStyle = UILabel.Effect.Outline;
                    obj_index.count.effectColor = Color.black;
                }
                else
                {
                    // The count label's text, copied from the template, is passed through
                    // Basic.String.OrderReplace together with the remaining count.
                    obj_index.count.text = Basic.String.OrderReplace(obj_index.count.text, eggData.eggList[i].eggCount.ToString());
                }

                obj.SetActive(true);
                obj_index.title.gameObject.SetActive(true);
                obj_index.count.gameObject.SetActive(true);
                indexList.Add(obj);
                count++;
            }
			
            // indexCount keeps the number of real rows so the two dummy rows sit right after them.
            // For example, with 3 rows the dummies go at offsets 3 and 4 times indexSpace.y.
            var indexCount = count;

            // インデックスの幅を調整するオブジェクトを作成
            for (var i = 0; i < 2; i++)
            {
                var space = Basic.GameObject.Clone(dummyIndex.gameObject);
                Basic.Transform.SetLocalPositionY(space.transform, space.gameObject.transform.localPosition.y + indexSpace.y * (indexCount + i));
                space.SetActive(true);
                // Dummy rows go into indexList as well, so the next rebuild destroys them along
                // with the real rows.
                indexList.Add(space);
                count++;
            }
            Loading.Off();
        }

        /// <summary>
        /// クエスト一覧をなにかしら通信に失敗した時に呼び出される。
        /// </summary>
        private void LoadIndexFailure()
        {
            // Any empty or missing egg data ends here, sending the player to the QuestList scene
            // through ConnectFailure.
            Android.ConnectFailure.NormalSceneChange(SceneManager.Scene.QuestList);
            Loading.Off();
        }

        private void OnClickUpdateButton()
        {
            // Logs a Home/Click analytics event tagged _UpdateButton before fading to the
            // QuestList scene.
            AnalyticsManager.IsNullTrackEvent(Parameter.Category.Home.ToString(),
                Parameter.Action.Click.ToString(),
                Basic.String.Append(Parameter.Action.Click.ToString(), "_UpdateButton"), 1);

            SceneManager.SceneChange(SceneManager.Scene.QuestList, SceneManager.Effect.FadeInOut, null, false);
        }

        #endregion Method
    }
}
