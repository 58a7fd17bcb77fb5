/*
 * Runs the egg quest screen. Init takes the egg status loaded by QuestMainManager and sets the
 * collection entry, comments, counter, cracks, egg artwork and particle textures; it returns false
 * when the status or counter is missing. Each frame Update counts taps on the egg into
 * attackCount, mirrored in saved user data, shows cracks for the displayed count and switches to
 * the clear layout once the count is used up. UpdateEggCountDown sends attackCount to the server.
 * On success the reply replaces eggStatus, comments and counter are refreshed and attackCount
 * drops by the taps sent; on failure or an empty reply the player goes back to the quest list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ObveZa.Basic;
using ObveZa.NGUI;
using ObveZa.Android;
using ObveZa.Android.Analytics;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Scene.Main;

using ObveZa.Scene.CollectionList;

namespace ObveZa.Scene.QuestMain {
    public class EggManager : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Objects switched when the egg hatches: QuestClear hides them all but clear and shows
        /// clear, EndQuest does the reverse, and crack and piece are hidden by both.
        /// </summary>
        [Serializable]
        public class ClearStatus {

            // カウント数オブジェクト
            public UnityEngine.GameObject eggCounter;

            // タッチボタンオブジェクト
            public UnityEngine.GameObject attackButton;

            public UnityEngine.GameObject footer;

            public UnityEngine.GameObject crack;

            public UnityEngine.GameObject aster;

            public UnityEngine.GameObject piece;

            public UnityEngine.GameObject clear;
        }

        //　メインカメラ
        public Camera mainCamera;

        // クリックで当たり判定のターゲットになってるオブジェクト
        public BoxCollider target;

        // 最後の攻撃回数
        public int attackCount;

        // ためた欠片
        public int eggCount;

        // 卵カウンター
        public EggCounter eggCounter;

        // 卵画像
        public UISprite eggSprite;

        // 卵ヒビ
        public List<UISprite> crack;

        // 卵欠片
        public ParticleSystem piece1;

        public ParticleSystem piece2;

        public ParticleSystem piece3;

        // 欠片リスト
        public List<Texture> pieceList;
        
        // クリア時のステータス
        public ClearStatus clearStatus;

        // コメント
        public CommentManager comment;
        
        /// <summary>
        /// Random.Range with ints excludes the upper bound, so each counted tap has a 1 in 50
        /// chance of the squash effect.
        /// </summary>
        public const int TouchEffectRate = 50;

        // レイキャストの当たり判定
        private RaycastHit hit;

        // 卵のタッチ数だけdは上げるボタンの画像
        public UIAtlas[] character;

        /// <summary>
        /// iTween arguments for the squash recovery, built on first use and then reused.
        /// </summary>
        private Hashtable effectTable;

        // 初期の卵状態
        private EggStatus initEggStatus = null;

        // 卵の状態
        private EggStatus eggStatus = null;

        // 更新処理の初期判定
        private bool initUpdateEggCountDown = true;

        // 卵更新サービス
        private JsonOperation updateEggCountDown;

        /// <summary>
        /// True when eggState01 is 1; only then do the crack sprites follow the count.
        /// </summary>
        private bool isEgg;

        /// <summary>
        /// Each frame counts taps, updates cracks, then checks for the clear. Both branches need
        /// the displayed count and the server count at or below zero and status true. The first
        /// applies before any count-down request was sent, the second after one whose WWW reports
        /// no error. QuestClear repeats every frame while this holds.
        /// </summary>
        private void Update() {
            // 押したときの判定
            TouchCount();

            if (isEgg && eggCounter != null) {
                UpdateCrack(eggCounter.OldCount);
            }

            //更新処理がされいる場合は裏で更新を行う
            if ((initUpdateEggCountDown && eggCounter != null
                                        && eggStatus != null
                                        && eggCounter.oldCount <= 0
                                        && eggStatus.eggCount <= 0
                                        && eggStatus.status == true)
                || (eggCounter != null
                    && eggStatus != null
                    && eggCounter.oldCount <= 0
                    && eggStatus.eggCount <= 0
                    && eggStatus.status == true
                    && updateEggCountDown != null
                    && updateEggCountDown.www != null
                    && string.IsNullOrEmpty(updateEggCountDown.www.error))) {

                // 終了
                QuestClear();
            }
        }

        // 卵ステータスの情報を受け取って更新をする
        public bool Init(EggStatus eggStatus)
        {
            // Returning false keeps QuestMainManager from showing uiRoot.
            if (eggStatus == null) {
                return false;
            }

            this.initEggStatus = eggStatus;
            this.eggStatus = eggStatus;

            this.eggCount = eggStatus.eggCount;

            // An already hatched egg goes straight to the clear layout, skipping counter, comments
            // and artwork setup.
            if (eggStatus.eggCount <= 0) {
                // 終了
                QuestClear();
                return true;
            }

            if (eggCounter == null) {
                return false;
            }

            // Restores taps that were counted but not yet sent.
            if (SaveAndLoad.GetUserData() != null) {
                this.attackCount = SaveAndLoad.GetUserData().attackCount;
            }

            if (eggStatus.eggCount <= 0) {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }

            // count.txtを表示
            CommentRegistration(eggStatus);

            // カウント数を更新
            eggCounter.Update(eggStatus.eggCount, eggStatus.lastEggCount, System.DateTime.Now.ToString("MM/dd HH:mm:ss"));

            // 攻撃ボタンを更新
            TouchCount();

            // When the egg is not in the cracking state, all crack sprites are hidden once here.
            isEgg = (eggStatus.eggState01 == 1);
            if (!isEgg) {
                for (int i = 0; i < crack.Count; i++) {
                    if (crack[i] == null) {
                        continue;
                    }

                    crack[i].gameObject.SetActive(false);
                }
            }
            // 卵の絵を更新
            this.eggSprite = NGUI.Sprite.GetSprite(this.eggSprite, eggStatus.imageName01, character);
            // Scales the sprite to its pixel size, innerUV fraction times atlas texture size, e.g.
            // 0.25 × 1024 = 256.
            Basic.Transform.SetScaleX(this.eggSprite.gameObject.transform, this.eggSprite.innerUV.width * this.eggSprite.atlas.texture.width);
            Basic.Transform.SetScaleY(this.eggSprite.gameObject.transform, this.eggSprite.innerUV.height * this.eggSprite.atlas.texture.height);
            

            // Each texture whose name matches pieceName01, 02 or 03 goes to piece1, piece2 or
            // piece3; unmatched textures are ignored.
            for (int i = 0; i < this.pieceList.Count; i ++) {
                if (this.pieceList[i] == null) {
                    continue;
                }

                if (this.pieceList[i].name == eggStatus.pieceName01) {
                    this.piece1.renderer.material.mainTexture = this.pieceList[i];
                }
                else if (this.pieceList[i].name == eggStatus.pieceName02) {
                    this.piece2.renderer.material.mainTexture = this.pieceList[i];
                }
                else if (this.pieceList[i].name == eggStatus.pieceName03) {
                    this.piece3.renderer.material.mainTexture = this.pieceList[i];
                }
            }

            return true;
        }

        private void UpdateCrack(int count) {
            if (eggStatus == null) {
                return;
            }

            if (Collection.IsNullOrEmpty(crack)) {
                return;
            }

            if (eggStatus.eggCount <= 0) {
                return;
            }

            if (count <= 0) {
                return;
            }

            // More cracks show as the count falls. eggCountMax 1000 with 4 cracks gives
            // reduceValue 200, and count 450 gives crackNum 2, so cracks 0 and 1 show while 2 and
            // 3 hide. Count 150 shows all four, and 800 or more hides them all.
            int reduceValue = eggStatus.eggCountMax / (crack.Count + 1);
            // Guards the division below when eggCountMax is less than crack.Count + 1.
            if (reduceValue <= 0) {
                return;
            }

            int crackNum = count / reduceValue;

            for (int i = 0; i < crack.Count; i++) {
                if (crack[i] == null) {
                    continue;
                }

                if (i < crack.Count - crackNum && !crack[i].gameObject.activeSelf) {
                    crack[i].gameObject.SetActive(true);
                }
                else if (i >= crack.Count - crackNum && crack[i].gameObject.activeSelf) {
                    crack[i].gameObject.SetActive(false);
                }
            }
        }

        public void UpdateEggCountDown() {
            // Nothing to send without taps.
            if (attackCount <= 0) {
                return;
            }

            // From here on, the clear check in Update also needs this request to finish without
            // error.
            initUpdateEggCountDown = false;

            // If the service returns no operation, no request starts and the loading indicator
            // stays off.
            updateEggCountDown = Service.UpdateEggCountDown(QuestMainManager.CurrentQuest, attackCount, UpdateEggCountDownSuccess, UpdateEggCountDownFailure);
            if (updateEggCountDown == null) {
                return;
            }

            updateEggCountDown.Start();

            Main.Loading.On();
        }

        // 卵状態更新に成功した場合
        private void UpdateEggCountDownSuccess() {

            //　もしjsonがnullなら
            if (updateEggCountDown == null) {
                Android.ConnectFailure.NormalSceneChange(Main.SceneManager.Scene.QuestList);
                return;
            }

            // 取得したjsonデータとして変数に代入
            this.eggStatus = updateEggCountDown.GetJson<Scene.Main.EggStatus>();

            // もしjsonデータの内容が空なら
            if (this.eggStatus == null) {
                Android.ConnectFailure.NormalSceneChange(Main.SceneManager.Scene.QuestList);
                return;
            }

            // Loading was turned on by UpdateEggCountDown.
            Main.Loading.Off();

            // Marks the imageName03 collection entry as cleared once the count reaches zero, and
            // otherwise as appeared.
            if (this.eggStatus.eggCount <= 0) {
                CollectionManager.UpdateCollectionData(this.eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else {
                CollectionManager.UpdateCollectionData(this.eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }

            // 現在のたまった数を入れる
            this.eggCount = this.eggStatus.eggCount;

            // 卵の残り数を入れる
            if (eggCounter == null) {
                return;
            }

            // コメントを登録
            CommentRegistration(this.eggStatus);

            // カウント数を更新
            eggCounter.Update(this.eggStatus.eggCount, this.eggStatus.lastEggCount, System.DateTime.Now.ToString("MM/dd HH:mm:ss"));

            // The server has taken the taps sent, so only those made since stay counted, both here
            // and in saved user data.
            this.attackCount -= int.Parse(updateEggCountDown.post["egg_count_down"]);
            SaveAndLoad.GetUserData().attackCount = this.attackCount;
        }

        // 卵状態更新に失敗した場合
        private void UpdateEggCountDownFailure() {
            Android.ConnectFailure.NormalSceneChange(Main.SceneManager.Scene.QuestList);
        }

        /// <summary>
        /// Counts each touch that ends this frame on the target collider: a ray from mainCamera
        /// through the touch point must hit target first.
        /// </summary>
        private void TouchCount()
        {
            if (mainCamera == null) {
                return;
            }

            if (target == null) {
                return;
            }

            if (Input.touches == null) {
                return;
            }

            if (Input.touchCount == 0) {
                return;
            }

            for(int i = 0; i < Input.touches.Length; i++) {

                if (Input.touches[i].phase == TouchPhase.Ended) {
                    // 親指が離されたとき
                    if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.touches[i].position), out hit, Mathf.Infinity)
                        && hit.collider == target) {
                        this.attackCount++;

                        // Ends any count-down animation so the display snaps to the current count.
                        this.eggCounter.CounterReset();

                        SaveAndLoad.totalAttackCount++;

                        if (SaveAndLoad.GetUserData() != null) {
                            SaveAndLoad.GetUserData().attackCount = attackCount;
                        }
                        
                        if (UnityEngine.Random.Range(0, TouchEffectRate) == 0) {
                            // Squashes the object to 1.1 × 0.9, then iTween eases it back to scale
                            // 1 over 0.25 seconds.
                            Basic.Transform.SetScale(gameObject.transform, 1.1f, 0.9f, 1f);
                            
                            if (effectTable == null) {
                                effectTable = new Hashtable();
                                effectTable.Add("x",            1f);
                                effectTable.Add("y",            1f);
                                effectTable.Add("z",            1f);
                                effectTable.Add("time",         0.25f);
                                effectTable.Add("islocal",      true);
                                effectTable.Add("easetype",     iTween.EaseType.easeInOutBack);
                            }
                            iTween.ScaleTo(gameObject, effectTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 卵をかえした時の処理
        /// </summary>
        private void QuestClear() {

            if (eggStatus.eggCount <= 0) {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }

            //　タッチカウンターを非表示
            this.clearStatus.eggCounter.SetActive(false);
            this.clearStatus.attackButton.SetActive(false);
            this.clearStatus.footer.SetActive(false);
            this.clearStatus.crack.SetActive(false);
            this.clearStatus.piece.SetActive(false);
            this.clearStatus.aster.SetActive(false);
            this.clearStatus.clear.SetActive(true);

            // 卵の絵を更新
            this.eggSprite = NGUI.Sprite.GetSprite(this.eggSprite, eggStatus.imageName02, character);
            // Switches to the hatched artwork imageName02, sized the same way as in Init.
            Basic.Transform.SetScaleX(this.eggSprite.gameObject.transform, this.eggSprite.innerUV.width * this.eggSprite.atlas.texture.width);
            Basic.Transform.SetScaleY(this.eggSprite.gameObject.transform, this.eggSprite.innerUV.height * this.eggSprite.atlas.texture.height);
        }

        /// <summary>
        /// クエストが終わったら
        /// </summary>
        private void EndQuest() {
            //　初期の見た目に戻す
            this.clearStatus.clear.SetActive(false);
            
            //　クリア時に表示していたものを消す
            this.clearStatus.crack.SetActive(false);
            this.clearStatus.piece.SetActive(false);
    
            //　タッチカウンターを表示
            this.clearStatus.eggCounter.SetActive(true);
            this.clearStatus.attackButton.SetActive(true);
            this.clearStatus.footer.SetActive(true);
            this.clearStatus.aster.SetActive(true);
        }

        /// <summary>
        /// 無効化されたときに呼ばれる
        /// </summary>
        private void OnDisable() { 
            // Disabling restores the play layout and hides the clear display.
            EndQuest();
        }

        /// <summary>
        /// アプリケーションが終了するときに呼ばれる
        /// </summary>
        private void OnApplicationQuit() {
            EndQuest();
        }

        /// <summary>
        /// Turns the server's count-down entries into CommentStatus pairs of userText and
        /// updateDatetime, skipping null entries; CommentManager then decides which of them fit
        /// into free slots.
        /// </summary>
        private void CommentRegistration(EggStatus eggStatus) {

            if (comment == null || Collection.IsNullOrEmpty(eggStatus.countDownList)) {
                return;
            }

            List<CommentManager.CommentStatus> commentList = new List<CommentManager.CommentStatus>();
            for (int i = 0; i < eggStatus.countDownList.Length; i++) {
                if (eggStatus.countDownList[i] == null) {
                    continue;
                }

                commentList.Add(new CommentManager.CommentStatus(eggStatus.countDownList[i].userText, eggStatus.countDownList[i].updateDatetime));
            }

            comment.CommentRegistration(commentList.ToArray());
        }
    }
}
