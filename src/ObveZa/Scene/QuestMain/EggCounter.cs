/*
 * Animates the egg's remaining count. CounterUpdate sets the target count and starts the displayed
 * value, oldCount, one below the previous count. Each frame CounterUpdateHandler lowers oldCount
 * toward count while shaking the egg and showing piece particles. When the displayed value reaches
 * or passes count it is clamped, the particles are hidden and the egg is re-centred; the
 * ImageNumber always shows oldCount.
 */
using UnityEngine;
using System;

namespace ObveZa.Scene.QuestMain {
    public class EggCounter : UnityEngine.MonoBehaviour
    {
        public const string     BaseUpdateLabel = "最終更新 ";
        public const float      CounterSpeed    = 500;
        public const float      ShakePosition   = 10;
        public const float      ShakeTime       = 0.1f;

        // コメント管理
        public CommentManager   comment;

        // カウント画像
        public ImageNumber      imageNumber;

        // 最終更新
        public UILabel          updateLael;

        // 現在のカウント
        public int              count;

        // 表示のカウント
        public int              oldCount;

        // カウント最大値
        public int              maxCount;

        // 卵の欠片のパーティクル
        public GameObject       pieceParticles;

        // 卵オブジェクト
        public GameObject       eggObject;

        private float           shakeTime;

        /// <summary>
        /// Sign of the next shake offset, flipped on each shake, so the egg alternates between
        /// +ShakePosition and -ShakePosition.
        /// </summary>
        private int             toggle = 1;

        public int Count {
            get { return count; }
        }

        public int OldCount {
            get { return oldCount; }
        }
        

        private void Update() {

            CounterUpdateHandler();
        }

        public void Update(int count, int oldCount, string update) {
            CounterUpdate(count, oldCount);

            SetUpdateTime(update);
        }

        public void SetUpdateTime(string text) {
            if (updateLael == null) {
                return;
            }

            updateLael.text = Basic.String.Append(BaseUpdateLabel, text);
        }

        public void CounterUpdate(int count, int oldCount)
        {
            if (imageNumber == null) {
                return;
            }

            if (this.oldCount != count && pieceParticles != null) {
                pieceParticles.SetActive(true);
            }

            this.count      = count;
            // With previous count 1000 and new count 900, the display runs from 999 down to 900.
            this.oldCount   = oldCount - 1;
            this.maxCount   = oldCount;
            
        }

        private void CounterUpdateHandler() {

            // Target reached or overshot: oldCount is pulled up to count and the shake and
            // particles end.
            if (this.oldCount <= this.count) {
                if (this.oldCount < this.count) {
                    this.oldCount = this.count;
                }

                if (pieceParticles != null && pieceParticles.activeSelf) {
                    pieceParticles.SetActive(false);
                }

                if (eggObject != null && eggObject.transform.localPosition != Vector3.zero) {
                    eggObject.transform.localPosition = Vector3.zero;
                }
            }

            if (imageNumber == null) {
                return;
            }

            if (imageNumber.number != this.oldCount) {
                imageNumber.number = this.oldCount;
            }

            if (this.oldCount == this.count) {
                return;
            }

            // The step is truncated to an int: at 60 frames per second it is 8 per frame (0.0167 ×
            // 500).
            this.oldCount -= (int)(Time.deltaTime * CounterSpeed);

            if (eggObject != null) {
                this.shakeTime += Time.deltaTime;
                if (this.shakeTime >= ShakeTime) {
                    this.shakeTime = 0f;

                    this.toggle *= -1;
                    Basic.Transform.SetLocalPositionX(this.eggObject.transform, ShakePosition * this.toggle);
                }
            }
        }

        public void CounterReset() {
            // Putting the display one below count makes the next handler frame clamp it to count,
            // which ends any count-down in progress.
            this.oldCount = this.count - 1;
        }
    }
}
