/*
 * Starts the local quest screen from static state set before the scene loads: the current quest
 * index and the egg status. The UI is switched on only when the egg manager accepts that status.
 * Progress is saved whenever this object is destroyed or the application quits.
 */
using ObveZa.Scene.LocalQuestList;

namespace ObveZa.Scene.LocalQuestMain
{
    /// <summary>
    /// ローカルクエスト画面の開始（QuestMainManagerのローカル版）
    /// </summary>
    public class LocalQuestMainManager : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// 現在のクエスト（LocalQuestStage.Data.eggListの要素番号）
        /// </summary>
        public static int CurrentQuest;

        /// <summary>
        /// 現在の声卵情報
        /// </summary>
        public static LocalQuestStage.EggStatus eggStatus;

        /// <summary>
        /// UIのグループ
        /// </summary>
        public UnityEngine.GameObject uiRoot;

        public EggManager eggManager;

        private void Start()
        {
            // If either reference is unset or Init returns false, the UI stays as it was placed in
            // the scene.
            if (eggManager != null && uiRoot != null && eggManager.Init(eggStatus))
            {
                uiRoot.SetActive(true);
            }
        }

        /// <summary>
        /// シーンを離れる時とアプリ終了時に進行を保存する
        /// </summary>
        private void OnDestroy()
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        private void Save()
        {
            // Saving is skipped while no local quest data is loaded.
            if (LocalQuestStage.Data != null)
            {
                LocalQuestStage.SaveLocalQuestData();
            }
        }
    }
}
