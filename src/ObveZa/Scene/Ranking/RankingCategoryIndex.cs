/*
 * One ranking category row: clicking it stores its egg id and category in the static fields of
 * RankingListManager and opens the ranking list scene.
 */
using UnityEngine;

namespace ObveZa.Scene.Ranking
{
    //-----------------------------------------------------------------
    /// <summary>
    /// ランキングカテゴリ設定
    /// <summary>
    public class RankingCategoryIndex : UnityEngine.MonoBehaviour
    {
        // カテゴリ名
        public UILabel name;

        // 卵のID
        public int id;

        // カテゴリ
        public int category;

        // アイテムがクリックされた時の処理
        void OnClick() {
            // Both values are stored before the scene change.
            RankingListManager.EggId = this.id;
            RankingListManager.CategoryId = this.category;
            Main.SceneManager.SceneChange(Main.SceneManager.Scene.RankingList, Main.SceneManager.Effect.FadeInOut);
        }
    }
}
