using UnityEngine;

namespace ObveZa.Scene.LocalQuestMain
{
    public class Comment : UnityEngine.MonoBehaviour
    {
        #region Field

        /// <summary>
        /// コメントラベル
        /// </summary>
        public UILabel label;

        /// <summary>
        /// 移動開始点
        /// </summary>
        public Vector3 start;
        /// <summary>
        /// 移動終端点
        /// </summary>
        public Vector3 finish;

        /// <summary>
        /// 移動中か
        /// </summary>
        public bool isMove;

        /// <summary>
        /// 開始直後の呼び出す回数
        /// </summary>
        public float startCount;

        #endregion Field

        #region Mono

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Start()
        {
            start = gameObject.transform.position;
            isMove = false;
        }

        #endregion Mono
    }
}
