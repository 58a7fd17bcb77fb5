using UnityEngine;

namespace ObveZa.Scene.Ranking
{
    /// <summary>
    /// ランキング画面情報管理クラス
    /// <summary>
    public class RankingListIndex : UnityEngine.MonoBehaviour
    {
        // ユーザー名
        public UILabel name;
        // ポイント
        public UILabel point;
        // 日付
        public UILabel date;

        // クリックした時
        void OnClick() {
        }
    }
}
