/*
 * Scrolls player comments across the screen using a fixed pool of child Comment objects, where a
 * label's text doubles as the slot state: empty means free, filled means waiting or moving.
 * CommentRegistration fills free slots, gives each a finish x from its width and a random height,
 * counts it as waiting and zeroes viewTime. Each frame Update calls MoveComment, which releases
 * one waiting comment whenever the random gap in viewTime runs out. It also moves every released
 * comment by MoveSpeed per second, then empties it and returns it to its start once it passes its
 * finish x.
 */
using UnityEngine;

using ObveZa.Basic;

namespace ObveZa.Scene.QuestMain
{
    //-----------------------------------------------------------------
    /// <summary>
    /// コメント管理クラス
    /// <summary>
    [ExecuteInEditMode] //編集中でも呼ばれる呪文
    public class CommentManager : UnityEngine.MonoBehaviour 
    {
        /// <summary>
        /// 表示するコメントのステータスクラス
        /// </summary>
        //---------------------------------------------------------
        public class CommentStatus {
            // コメント文
            public string text;

            // スタートカウント文
            public string startCount;

            // コンストラクタ
            public CommentStatus(string text, string startCount) {
                this.text         = text;
                this.startCount   = startCount;
            }
        } // public class CommentStatus

        /// <summary>
        /// Inspector switch: when set, the next Update turns it off again and re-collects the
        /// Comment components; with ExecuteInEditMode this also works while editing.
        /// </summary>
        public bool reset;

        // 動く速度
        public float MoveSpeed;
        // 基準となる位置
        public Vector3 defaultMove;
        // 開始時の上のY座標
        public float startTopY;
        // 開始時の下のY座標
        public float startBottomY;

        // 動かす対象
        public Comment[] commentCollection;

        // コメントを動かす感覚
        public float MoveSpan;

        // 時間
        public float viewTime;

        /// <summary>
        /// Number of registered comments still waiting to start; CommentRegistration adds one per
        /// filled slot and MoveComment removes one per release.
        /// </summary>
        public int commentCount;

        /// <summary>
        ///  起動時に呼ばれます。
        /// </summary>
        void Awake() 
        {
        }

        void Update() {

            //編集モードでもリセットボタンで反映される呪文
            if (reset == true) {
                //編集画面でポチポチ押してほしくないので、オンにしたら裏でオフにしておく
                reset = false;

                // Without arguments, GetComponentsInChildren collects only active objects, and it
                // includes a Comment on this object itself.
                commentCollection = gameObject.GetComponentsInChildren<Comment>();
            }
        
            MoveComment();
        }

        /// <summary>
        /// コメントを動かす
        /// </summary>
        void MoveComment() {

            //もしComment型の変数commentCollectionにが空であれば
            if (Collection.IsNullOrEmpty(commentCollection)) {
                return;
            }

            // Release step: viewTime counts the gap down, and at zero the first filled slot not
            // yet moving starts and a new gap between 0 and MoveSpan seconds is drawn, so MoveSpan
            // 2 gives the next start 0 to 2 seconds later. If no slot qualifies, viewTime stays 0
            // and the search repeats next frame.
            if (commentCount > 0) {
                viewTime -= Time.deltaTime;
                if (viewTime <= 0) {
                    viewTime = 0;

                    for (int i = 0; i < commentCollection.Length; i++) {
                        if (commentCollection[i] != null
                            && commentCollection[i].label != null
                            && !string.IsNullOrEmpty(commentCollection[i].label.text)
                            && !commentCollection[i].isMove) {

                            commentCollection[i].isMove = true;
                            viewTime = Random.Range(0, MoveSpan);
                            commentCount--;
                            break;
                        }
                    }
                }
            }

            //繰り返す
            for (int i = 0; i < commentCollection.Length; ++i) {
                if (commentCollection[i] != null
                    && commentCollection[i].label != null
                    && !string.IsNullOrEmpty(commentCollection[i].label.text)
                    && commentCollection[i].isMove) {

                    // The finish test below checks x <= finish.x, which lies left of
                    // defaultMove.x, so comments reach it by moving left, that is with a negative
                    // MoveSpeed.
                    Basic.Transform.SetLocalPositionX(commentCollection[i].transform, 
                        commentCollection[i].transform.localPosition.x + (MoveSpeed * Time.deltaTime));

                    //もし j指定の位置を超えたら
                    if (commentCollection[i].transform.localPosition.x <= commentCollection[i].finish.x) {
                        // Emptying the text frees the slot for CommentRegistration; start is
                        // applied as a world position.
                        commentCollection[i].label.text = System.String.Empty;
                        commentCollection[i].transform.position = commentCollection[i].start;
                        commentCollection[i].isMove = false;
                    }
                }
            }
        }

        /// <summary>
        /// コメントの表示登録をする
        /// <summary>
        public void CommentRegistration(params CommentStatus[] status) {

            if (Collection.IsNullOrEmpty(status)) {
                return;
            }

            // Each free slot takes the last usable entry of status, and blank or used entries are
            // set to null so later slots skip them. With three entries and two free slots, the
            // first slot gets status[2], the second status[1], and status[0] is not shown.
            for (int i = 0; i < commentCollection.Length; ++i) {
                if (commentCollection[i] != null
                    && commentCollection[i].label != null
                    && string.IsNullOrEmpty(commentCollection[i].label.text)) {
                    for (int j = status.Length - 1; j >= 0; j--) {
                        if (status[j] == null || string.IsNullOrEmpty(status[j].text)) {
                            status[j] = null;
                            continue;
                        }
                        
                        commentCollection[i].label.text = status[j].text;
                        commentCollection[i].isMove = false;
                        // Finish x lies one label width left of defaultMove.x, so the text fully
                        // clears that point: defaultMove.x -300 with relativeSize.x 5 and scale x
                        // 20 gives -400.
                        commentCollection[i].finish.x = (defaultMove.x - commentCollection[i].label.relativeSize.x * commentCollection[i].label.gameObject.transform.localScale.x);
                        Basic.Transform.SetLocalPositionY(commentCollection[i].transform, Random.Range(startBottomY, startTopY));
                        status[j] = null;
                        commentCount++;
                        break;
                    }
                }
            }

            // A zero gap makes the first waiting comment start on the next frame.
            viewTime = 0;
        }
    }
}
