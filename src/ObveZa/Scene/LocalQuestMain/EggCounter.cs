/*
 * Animates the shown egg count down toward the real count. CounterUpdate stores the target in
 * count and sets the shown value, oldCount, to one below the previous count. Each frame,
 * CounterUpdateHandler lowers oldCount by about 500 per second, writes it to imageNumber.number,
 * and shakes eggObject left and right every 0.1 s. Once oldCount reaches or passes count, it snaps
 * to count, hides pieceParticles and recentres eggObject. Update(int, int, string) also writes the
 * last-update label.
 */
using ObveZa.Basic;
using UnityEngine;

namespace ObveZa.Scene.LocalQuestMain
{
    public class EggCounter : UnityEngine.MonoBehaviour
    {
        #region Const

        /// <summary>
        /// アップデートラベルの基礎文字
        /// </summary>
        public const string BaseUpdateLabel = "最終更新 ";

        /// <summary>
        /// 声卵カウント減少スピード
        /// </summary>
        public const float CounterSpeed = 500f;

        /// <summary>
        /// カウント減少時のエフェクトの幅
        /// </summary>
        public const float ShakePosition = 10f;

        /// <summary>
        /// カウントっ減少時のエフェクトのスピード(時間)
        /// </summary>
        public const float ShakeTime = 0.1f;

        #endregion Const

        #region Field

        /// <summary>
        /// 声卵ラベル表示ポップアップオブジェクト
        /// </summary>
        public CommentManager comment;

        /// <summary>
        /// 声卵ラベル
        /// </summary>
        public QuestMain.ImageNumber imageNumber;

        /// <summary>
        /// 最終更新時間
        /// </summary>
        public UILabel updateLael;

        /// <summary>
        /// 声卵カウント
        /// </summary>
        public int count;
        /// <summary>
        /// 古い声卵カウント
        /// </summary>
        public int oldCount;
        /// <summary>
        /// 声卵HP最大値
        /// </summary>
        public int maxCount;

        /// <summary>
        /// アタック時に出現するパーティクル
        /// </summary>
        public UnityEngine.GameObject pieceParticles;
        
        /// <summary>
        /// ラベルを揺らすために使用
        /// </summary>
        public UnityEngine.GameObject eggObject;

        /// <summary>
        /// 声卵ラベルを揺らす間隔の計測用
        /// </summary>
        private float shakeTime;

        /// <summary>
        ///  声卵ラベル変更時のエフェクト用
        /// </summary>
        private int toggle = 1;

        #endregion Field

        /// <summary>
        /// EggManager reads OldCount to place cracks by the shown value rather than the real one.
        /// </summary>
        public int Count { get { return count; } }
        public int OldCount { get { return oldCount; } }

        void Update()
        {
            CounterUpdateHandler();
        }

        /// <summary>
        /// 声卵カウンター数更新処理
        /// </summary>
        public void Update(int count, int oldCount, string update)
        {
            // EggManager passes the new count, the count before the change and the current time
            // text.
            CounterUpdate(count, oldCount);
            SetUpdateTime(update);
        }

        /// <summary>
        /// 最終更新時間を記入
        /// </summary>
        /// <param name="text"></param>
        public void SetUpdateTime(string text)
        {
            if (updateLael == null) { return; }
            updateLael.text = Basic.String.Append(BaseUpdateLabel, text);
        }

        /// <summary>
        /// 声卵カウント数を更新する
        /// </summary>
        public void CounterUpdate(int count, int oldCount)
        {
            if(imageNumber == null){return;}

            // Particles turn on when the new target differs from the value being shown;
            // CounterUpdateHandler turns them off once the display catches up.
            if (this.oldCount != count && pieceParticles != null)
            {
                pieceParticles.SetActive(true);
            }

            this.count = count;
            // 声卵カウンターがクエスト開始時にすでにある場合は不自然になるので、-1ずらしておく。
            this.oldCount = oldCount - 1;
            // maxCount takes the previous count, not EggStatus.eggCountMax.
            maxCount = oldCount;
        }

        /// <summary>
        /// 声卵カウンター計算・エフェクト処理
        /// </summary>
		private void CounterUpdateHandler()
        {
            //　声卵カウンターのカウートが最新のカウント以下はだったら目標カウント以下だったらにする。
            if (oldCount <= count)
            {
                if (oldCount < count)
                {
                    oldCount = count;
                }

                // アタックエフェクトを初期化
                if (pieceParticles != null &&
                    pieceParticles.activeSelf)
                {
                    pieceParticles.SetActive(false);
                }

                // 声卵カウンターのラベルを揺らせている場合は、揺れを止める。
                if (eggObject != null && eggObject.transform.localPosition != Vector3.zero)
                {
                    eggObject.transform.localPosition = Vector3.zero;
                }
            }

            // 声卵カウンター変更時のみ更新
            if (imageNumber.number != oldCount)
            {
                imageNumber.number = oldCount;
            }

            // Once the shown value equals the target, there is nothing left to count down or
            // shake.
            if (oldCount == count)
            {
                return;
            }

            if (imageNumber == null)
            {
                return;
            }

            // 声卵カウンター数更新
            oldCount -= (int)(Time.deltaTime * CounterSpeed);

            // 声卵カウンターのラベルを揺らす
            if (eggObject != null)
            {
                shakeTime += Time.deltaTime;
                if (shakeTime >= ShakeTime)
                {
                    shakeTime = 0;
                    // toggle flips its sign each ShakeTime, so eggObject alternates between X +10
                    // and X -10. For example, Update(280, 300) starts the display at 299 and drops
                    // about 8 per frame at 60 fps, reaching 280 in three frames.
                    toggle *= -1;
                    Basic.Transform.SetLocalPositionX(eggObject.transform, ShakePosition * toggle);
                }
            }
        }

        /// <summary>
        /// 声卵カウンターのリセット
        /// </summary>
        public void CounterReset()
        {
            // Puts the display one below count, which the next handler frame snaps back to count,
            // hiding the particles and recentring eggObject; EggManager calls this on every tap.
            oldCount = count - 1;
        }
    }
}
