/*
 * Scrolls short text comments sideways across the screen, using a pool of Comment children as
 * slots. A label with empty text marks a free slot. CommentRegistration writes texts into free
 * slots, gives each one a random Y and a finish X sized to its width, and counts them in
 * commentCount. Each frame, MoveComment starts one waiting comment whenever a random delay of up
 * to MoveSpan runs out, and moves every started comment along X by MoveSpeed per second. When a
 * comment reaches its finish, its text is cleared and it returns to its start, freeing the slot.
 */
using ObveZa.Basic;
using UnityEngine;

namespace ObveZa.Scene.LocalQuestMain
{
    /// <summary>
    /// Update also runs in the editor, so ticking reset in the Inspector collects the child
    /// comments without entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class CommentManager : UnityEngine.MonoBehaviour
    {
        #region Class

        /// <summary>
        /// 挿入するコメントオブジェクト
        /// </summary>
        public class CommentStatus
        {
            /// <summary>
            /// 挿入するコメント
            /// </summary>
            public string text;

            /// <summary>
            /// 開始直後に表示する回数
            /// 現在は未使用
            /// </summary>
            public string startCount;

            /// <summary>
            /// データ設定
            /// </summary>
            /// <param name="text"></param>
            /// <param name="startCount"></param>
            public CommentStatus(string text, string startCount)
            {
                this.text = text;
                this.startCount = startCount;
            }
        }

        #endregion Class
        #region Field

        /// <summary>
        /// Inspector上でコメントオブジェクトを検索させるフラグ
        /// </summary>
        public bool reset;

        /// <summary>
        /// 値が低いと早く動く
        /// </summary>
        public float MoveSpeed;

        /// <summary>
        /// コメントのデフォルト位置
        /// </summary>
        public Vector3 defaultMove;

        /// <summary>
        /// ランダム配置の上限
        /// </summary>
        public float startTopY;

        /// <summary>
        /// ランダム配置の下限
        /// </summary>
        public float startBottomY;

        /// <summary>
        /// Inspector上で検索されるコメントオブジェクト
        /// </summary>
        public Comment[] commentCollection;

        /// <summary>
        /// コメント再生間隔
        /// </summary>
        public float MoveSpan;

        /// <summary>
        /// コメント再生間隔計算用
        /// </summary>
        public float viewTime;

        /// <summary>
        /// 現在の移動中のコメント数
        /// </summary>
        public int commentCount;

        #endregion Field

        #region Mono

        void Awake()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Setting reset rescans the child Comment components once and then clears the flag.
            if (reset)
            {
                reset = false;
                commentCollection = gameObject.GetComponentsInChildren<Comment>();
            }

            MoveComment();
        }

        #endregion Mono

        /// <summary>
        /// コメント移動処理
        /// </summary>
        private void MoveComment()
        {
            if (commentCollection.IsNullOrEmpty())
            {
                return;
            }

            // viewTime only counts down while registered comments are still waiting to start.
            if (commentCount > 0)
                viewTime -= Time.deltaTime;


            if (commentCount > 0 && viewTime <= 0f)
            {
                viewTime = 0f;
                // Only the first waiting comment starts each time viewTime runs out, and a new
                // delay between 0 and MoveSpan is then drawn. With MoveSpan 2, three queued
                // comments start up to about 2 s apart.
                for (var i = 0; i < commentCollection.Length; i++)
                {
                    // 入力済みかつもう移動していないオブジェクトを開始させる。
                    if (commentCollection[i] != null && commentCollection[i].label != null && !string.IsNullOrEmpty(commentCollection[i].label.text) && !commentCollection[i].isMove)
                    {
                        commentCollection[i].isMove = true;
                        viewTime = Random.Range(.0f, MoveSpan);
                        commentCount--;
                        break;
                    }
                }
            }

            for (var i = 0; i < commentCollection.Length; i++)
            {
                // 無効なオブジェクトは処理しない
                if (commentCollection[i] == null || commentCollection[i].label == null || string.IsNullOrEmpty(commentCollection[i].label.text) || !commentCollection[i].isMove)
                {
                    continue;
                }
                // Only X changes. The finish test below needs X to fall to finish.x, which takes a
                // negative MoveSpeed when the start lies to the right of the finish.
                ObveZa.Basic.Transform.SetLocalPositionX(commentCollection[i].transform, commentCollection[i].transform.localPosition.x + MoveSpeed * Time.deltaTime);

                // ある場所まで言ったら変数をリセットして位置をデフォルト位置へ戻す。
                if (commentCollection[i].transform.localPosition.x <= commentCollection[i].finish.x)
                {
                    // Emptying the text frees the slot for CommentRegistration. The position is
                    // restored from the world-space start that Comment.Start recorded.
                    commentCollection[i].label.text = string.Empty;
                    commentCollection[i].transform.position = commentCollection[i].start;
                    commentCollection[i].isMove = false;
                }
            }
        }

        /// <summary>
        /// コメント登録処理
        /// </summary>
        /// <param name="status">登録するコメント</param>
        public void CommentRegistration(params CommentStatus[] status)
        {
            if (status.IsNullOrEmpty())
            {
                return;
            }
            
            // Each free slot takes the last non-empty entry of status. Used, empty and null
            // entries are set to null in the caller's array so none is used twice. With texts A, B
            // and C and two free slots, the slots get C and then B, and A is dropped.
            for (var i = 0; i < commentCollection.Length; i++)
            {
                // 無効なオブジェクトか入力済みか
                if (commentCollection[i] == null || commentCollection[i].label == null || !string.IsNullOrEmpty(commentCollection[i].label.text))
                {
                    continue;
                }
          
                for (var j = status.Length - 1; j >= 0; j--)
                {
                    // 一番新しいコメントから登録していき、未入力のコメントオブジェクトにラベルを渡し
                    if (status[j] == null || string.IsNullOrEmpty(status[j].text))
                    {
                        status[j] = null;
                        continue;
                    }
                    
                    commentCollection[i].label.text = status[j].text;

                    commentCollection[i].isMove = false;
                    // コメントの終端位置にコメントのサイズを足しこみ、指定の場所が終端位置となったら技と次のコメントを流したほうが自然に見れるようにする。
                    commentCollection[i].finish.x = defaultMove.x - commentCollection[i].label.relativeSize.x * commentCollection[i].label.gameObject.transform.localScale.x;
                    Basic.Transform.SetLocalPositionY(commentCollection[i].transform, Random.Range(startBottomY, startTopY));

                    status[j] = null;
                    // commentCount counts registered comments that have not started yet;
                    // MoveComment lowers it as each one starts.
                    commentCount++;
                    break;
                }
            }
            // With viewTime at zero, the next MoveComment starts a waiting comment at once.
            viewTime = 0f;
        }
    }
}
