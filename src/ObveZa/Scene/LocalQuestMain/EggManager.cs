/*
 * Runs one local quest screen. It counts taps on the egg collider and applies them to the current
 * EggStatus when the attack button is pressed. It also drives EggCounter's count-down and the
 * crack sprites, and switches the screen to its cleared state. Init must receive the quest's
 * EggStatus before taps can be applied. It restores saved taps, records the collection state, sets
 * up the counter, hides cracks for non-egg shapes, and loads the sprite and piece textures. Each
 * frame, Update reads touches and updates cracks from the shown count. Update calls QuestClear
 * while both the shown and stored counts are zero or less.
 */
using UnityEngine;
using ObveZa.Scene.Main;
using System.Collections;
using ObveZa.Scene.CollectionList;
using ObveZa.Scene.LocalQuestList;
using System.Collections.Generic;

namespace ObveZa.Scene.LocalQuestMain
{
    //声卵を管理するクラス
    //声卵取得・表示・タッチ判定など
    // 声卵HP計算
    // 声卵数取得
    // 声卵数表示
    // 声卵ヒビ処理
    public class EggManager : UnityEngine.MonoBehaviour
    {
        #region Const

        /// <summary>
        /// タップの演出率(分の1)
        /// </summary>
        public const int TouchEffectRate = 50;

        #endregion Const

        #region Field

        /// <summary>
        /// タッチ処理に使用
        /// </summary>
        public Camera mainCamera;
        /// <summary>
        /// タッチ対象声卵
        /// </summary>
        public BoxCollider target;
        
        /// <summary>
        /// クリックをした回数
        /// </summary>
        public int attackCount;
        /// <summary>
        /// 声卵HP
        /// </summary>
        public int eggCount;
        /// <summary>
        /// 声卵表示処理
        /// </summary>
        public EggCounter eggCounter;
        /// <summary>
        /// 声卵のSprite
        /// </summary>
        public UISprite eggSprite;
        /// <summary>
        /// 残り声卵数に合わせたヒビリスト
        /// </summary>
        public System.Collections.Generic.List<UISprite> crack;

        /// <summary>
        /// タッチ時に近い位置から優先的に出る声卵テクスチャ
        /// </summary>
        public ParticleSystem piece1;
        /// <summary>
        /// Receives the texture whose name matches pieceName02 in Init.
        /// </summary>
        public ParticleSystem piece2;
        /// <summary>
        /// Receives the texture whose name matches pieceName03 in Init.
        /// </summary>
        public ParticleSystem piece3;

        /// <summary>
        /// 声卵テクスチャリスト
        /// </summary>
        public System.Collections.Generic.List<Texture> pieceList;
        
        /// <summary>
        /// クリア時に改変するオブジェクト
        /// </summary>
        public ClearStatus clearStatus;

        /// <summary>
        /// コメント処理
        /// </summary>
        public CommentManager comment;

		/// <summary>
		/// クエストクリア時に表示する写真
		/// </summary>
		public UIAtlas[] character;

        #endregion Field

        #region Class

        /// <summary>
        /// QuestClear and EndQuest use every one of these objects directly, without null checks.
        /// </summary>
        [System.Serializable]
        public class ClearStatus
        {
            /// <summary>
            /// 声卵カウンタの親
            /// </summary>
            public GameObject eggCounter;
            /// <summary>
            /// 声卵attack button
            /// </summary>
            public GameObject attackButton;
            /// <summary>
            /// フッター部分
            /// </summary>
            public GameObject footer;
            /// <summary>
            /// 声卵ヒビ
            /// </summary>
            public GameObject crack;
            /// <summary>
            /// キラキラエフェクト
            /// </summary>
            public GameObject aster;
            /// <summary>
            /// pieceエフェクト
            /// </summary>
            public GameObject piece;
            
            /// <summary>
            /// クリア後に表示するオブジェクト
            /// </summary>
            public GameObject clear;
        }

        #endregion Class

        // 声卵タッチ時に出るエフェクト情報
        private RaycastHit hit;

        /// <summary>
        /// Built on the first squash effect and reused for every later one.
        /// </summary>
        private Hashtable effectTable;

        private LocalQuestStage.EggStatus initEggStatus;
        private LocalQuestStage.EggStatus eggStatus;
        /// <summary>
        /// True when eggState01 is 1; cracks are updated only then.
        /// </summary>
        private bool isEgg;
        #region Mono

        void Update()
        {
            TouchCount();

            // 声卵がある場合は、ヒビを更新する
            if (isEgg && eggCounter != null)
            {
                // Cracks follow the animated OldCount rather than eggCount, so they appear as the
                // display ticks down.
                UpdateCrack(eggCounter.OldCount);
            }
            // 声卵がない場合にクエストをクリアする。
            if (eggCounter != null && eggStatus != null && eggCounter.oldCount <= 0 && eggStatus.eggCount <= 0 )
            {
                // This condition stays true after clearing, so QuestClear runs again every frame
                // and keeps the cleared layout applied.
                QuestClear();
            }
        }

        #endregion Mono

        #region Method

        /// <summary>
        /// 声卵初期化処理
        /// </summary>
        /// <param name="eggStatus">声卵情報</param>
        public bool Init(LocalQuestStage.EggStatus eggStatus)
        {
            // Returns false for a null status or a missing eggCounter, and true once setup is done
            // or when the quest is already cleared.
            if (eggStatus == null)
            {
                return false;
            }
            this.initEggStatus = eggStatus;
            this.eggStatus = eggStatus;

            eggCount = eggStatus.eggCount;

            // 声卵がない場合は、スキップ
            if (eggStatus.eggCount <= 0)
            {
                // An already-cleared quest goes straight to the clear screen and skips the
                // counter, crack, sprite and texture setup.
                QuestClear();
                return true;
            }
            

            if (eggCounter == null)
            {
                return false;
            }
            
            if (SaveAndLoad.GetUserData() != null)
            {
                // Restores taps that were counted but not yet applied, as held in the user data.
                attackCount = SaveAndLoad.GetUserData().attackCount;
            }
            
            // コレクションデータ更新
            if (eggStatus.eggCount <= 0)
            {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else
            {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }
            
            // 声卵カウンター初期化
            eggCounter.Update(eggStatus.eggCount, eggStatus.lastEggCount, System.DateTime.Now.ToString("MM/dd HH:mm:ss"));
            // The counter animates from lastEggCount down to eggCount. Bringing lastEggCount level
            // afterwards keeps the same drop from playing again.
            eggStatus.lastEggCount = eggStatus.eggCount;
            TouchCount();
            
            // 声卵の形状
            isEgg = eggStatus.eggState01 == 1;

            // 声卵の形状によってはひび演出を努力しない
            if (!isEgg)
            {
                for (var i = 0; i < crack.Count; i++)
                {
                    if (crack[i] == null)
                        continue;
                    crack[i].gameObject.SetActive(false);
                }
            }

            // 声卵画像初期化
            eggSprite = ObveZa.NGUI.Sprite.GetSprite(eggSprite, eggStatus.imageName01, character);
            // Scales the sprite to its pixel size in the atlas. For example, a UV width of 0.25 in
            // a 1024-pixel atlas texture gives an X scale of 256.
            Basic.Transform.SetScaleX(eggSprite.gameObject.transform, eggSprite.innerUV.width * eggSprite.atlas.texture.width);
            Basic.Transform.SetScaleY(eggSprite.gameObject.transform, eggSprite.innerUV.height * eggSprite.atlas.texture.height);

            for (var i = 0; i < pieceList.Count; i++)
            {
                if (pieceList[i] == null)
                {
                    continue;
                }

                // Textures are matched to particle systems by asset name. A texture that matches
                // no name is ignored, and a later match for the same name overwrites an earlier
                // one.
                if (pieceList[i].name == eggStatus.pieceName01)
                {
                    piece1.renderer.material.mainTexture = pieceList[i];
                }
                else if (pieceList[i].name == eggStatus.pieceName02)
                {
                    piece2.renderer.material.mainTexture = pieceList[i];
                }
                else if (pieceList[i].name == eggStatus.pieceName03)
                {
                    piece3.renderer.material.mainTexture = pieceList[i];
                }
            }

            return true;
        }

        /// <summary>
        /// 声卵ひび演出処理
        /// 声卵が減って来ると、それに合わせてひびが入る処理
        /// </summary>
        /// <param name="count">残り声卵数</param>
        void UpdateCrack(int count)
        {
            if (eggStatus == null)
            {
                return;
            }

            if (Basic.Collection.IsNullOrEmpty(crack))
            {
                return;
            }

            if (eggStatus.eggCount <= 0)
            {
                return;
            }

            if (count <= 0)
            {
                return;
            }

            // ヒビの間隔
            int interval = eggStatus.eggCountMax / (crack.Count + 1);

            // interval is 0 when eggCountMax is smaller than crack.Count + 1; the cracks are then
            // left as they are.
            if (interval <= 0)
            {
                return;
            }

            // With eggCountMax 300 and 3 cracks, interval is 75. A shown count of 200 gives index
            // 2, so only crack 0 is active. A count of 74 gives index 0, and all three are active.
            int index = count / interval;

            // 声卵の残り数に合わせて、ヒビObjectをActive・非Activeにする
            for (int i = 0; i < crack.Count; i++)
            {
                if (crack[i] == null)
                {
                    continue;
                }

                // Cracks switch on from index 0 upward as the count falls.
                if (i < crack.Count - index)
                {
                    if (crack[i].gameObject.activeSelf == false)
                    {
                        crack[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (crack[i].gameObject.activeSelf == true)
                    {
                        crack[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 声卵カウント減少
        /// </summary>
        public void UpdateEggCountDown()
        {
            // クリック0回では動作なし
            if (attackCount <= 0)
            {
                return;
            }
  
            // With eggCount 300 and 20 taps, lastEggCount becomes 300 and eggCount 280, and the
            // counter then animates from 299 down to 280.
            Loading.On();       // 通信中画面

            // 連打対策に現在の声卵を退避
            eggStatus.lastEggCount = eggStatus.eggCount;

            // 声卵数を減らす
            eggStatus.eggCount -= attackCount;

            // 声卵数を更新
            UpdateEggCountDownSuccess();
        }

        /// <summary>
        /// 声卵カウント処理、成功時に呼ばれる
        /// </summary>
        void UpdateEggCountDownSuccess()
        {
            if (eggStatus == null)
            {
                Android.ConnectFailure.NormalSceneChange(SceneManager.Scene.QuestList);
                return;
            }

            Loading.Off();
            // コレクションデータ更新
            if (eggStatus.eggCount <= 0)
            {
                // Records Clear in the collection once the stored count reaches zero or less, and
                // Appearance otherwise.
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else
            {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }
            // UIに反映
            eggCount = eggStatus.eggCount;

            if (eggCounter == null)
            {
                return;
            }
            // Same counter update as in Init: animate from lastEggCount to eggCount, then bring
            // them level.
            eggCounter.Update(eggStatus.eggCount, eggStatus.lastEggCount, System.DateTime.Now.ToString("MM/dd HH:mm:ss"));
            eggStatus.lastEggCount = eggStatus.eggCount;
        
            // アタックカウントをリセットする
            attackCount = 0;
            // Clears the pending taps in the user data as well, so the next Init reads 0.
            SaveAndLoad.GetUserData().attackCount = 0;
        }

        /// <summary>
        /// 声卵カウント処理、失敗時に呼ばれる
        /// </summary>
        void UpdateEggCountDownFailure()
        {
            // クエスト一覧画面へ飛ばして強制Sync
            Android.ConnectFailure.NormalSceneChange(SceneManager.Scene.QuestList);
        }

        /// <summary>
        /// 声卵のHPを減らす
        /// タッチした場合、カウンタを押した場合も含む
        /// タッチ判定　OnMultiTouchを使う方法もあるが最適化されていない様子
        /// </summary>
        void TouchCount()
        {
            if (mainCamera == null){return;}
            if (target == null){return;}
            if (Input.touches == null){return;}
            // Only touches in their Ended phase count, so each finger lift on the egg adds one
            // attack, and a held finger adds nothing.
            if (Input.touchCount == 0){return;}

            for (var i = 0; i < Input.touches.Length; ++i)
            {
                var touch = Input.touches[i];
                if (touch.phase == TouchPhase.Ended)
                {
                    // Casts a ray from the touch point through mainCamera; the first collider hit
                    // must be exactly target.
                    if (Physics.Raycast(mainCamera.ScreenPointToRay(touch.position), out hit, Mathf.Infinity) && hit.collider == target)
                    {
                        attackCount++;
                        // Resets EggCounter's display, which recentres the egg label and hides the
                        // particles on the next frame.
                        eggCounter.CounterReset();

                        // totalAttackCount is raised here but not reset when taps are applied,
                        // unlike attackCount.
                        SaveAndLoad.totalAttackCount++;

                        if (SaveAndLoad.GetUserData() != null)
                        {
                            SaveAndLoad.GetUserData().attackCount = attackCount;
                        }

                        // Random.Range with int arguments excludes the upper bound, so this fires
                        // on about 1 tap in 50.
                        if (Random.Range(0, TouchEffectRate) == 0)
                        {
                            // Squashes the object to 1.1 by 0.9, then tweens it back to 1 over
                            // 0.25 s with an overshooting ease.
                            Basic.Transform.SetScale(this.gameObject.transform, 1.1f, 0.9f, 1f);
                            if (effectTable == null)
                            {
                                effectTable = new Hashtable();
                                effectTable.Add("x", 1f);
                                effectTable.Add("y", 1f);
                                effectTable.Add("z", 1f);
                                effectTable.Add("time", 0.25f);
                                effectTable.Add("islocal", true);
                                effectTable.Add("easetype", iTween.EaseType.easeInOutBack);
                            }
                            iTween.ScaleTo(this.gameObject, effectTable);
                        }
                    }
                }
            }
        }

        // クエスト終了時
        void QuestClear()
        {
            // 声卵取得済み serverに送信するなよ
            eggStatus.clear = 1;
            // Releases the next quest if there is one. With CurrentQuest 0 of five, eggList[1]
            // gets release 1 and eggState01 0, so it shows in the list and is played without
            // cracks.
            if(LocalQuestStage.Data.eggList.Length > LocalQuestMainManager.CurrentQuest + 1)
            {
				LocalQuestStage.Data.eggList[LocalQuestMainManager.CurrentQuest+1].release = 1;
				LocalQuestStage.Data.eggList[LocalQuestMainManager.CurrentQuest+1].eggState01 = 0;
            }
            // コレクションデータ更新
            if (eggStatus.eggCount <= 0)
            {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Clear);
            }
            else
            {
                CollectionManager.UpdateCollectionData(eggStatus.imageName03, CollectionManager.ReleaseStateus.Appearance);
            }
            // エフェクト再生
            clearStatus.eggCounter.SetActive(false);
            // Only the clear object stays shown; the counter, button, footer, cracks, pieces and
            // aster are hidden until EndQuest.
            clearStatus.attackButton.SetActive(false);
            clearStatus.footer.SetActive(false);
            clearStatus.crack.SetActive(false);
            clearStatus.piece.SetActive(false);
            clearStatus.aster.SetActive(false);
            clearStatus.clear.SetActive(true);
            // 声卵情報もクリア後に見れるようにする
            eggSprite = ObveZa.NGUI.Sprite.GetSprite(eggSprite, eggStatus.imageName02, character);
            // Swaps the sprite to imageName02 and rescales it the same way Init does.
            Basic.Transform.SetScaleX(eggSprite.gameObject.transform, eggSprite.innerUV.width * eggSprite.atlas.texture.width);
            Basic.Transform.SetScaleY(eggSprite.gameObject.transform, eggSprite.innerUV.height * eggSprite.atlas.texture.height);
        }

        /// <summary>
        /// クエストをクリアした時の演出を停止する処理
        /// </summary>
        void EndQuest()
        {
            // Reverses QuestClear's layout so the shared scene objects return to the quest state
            // when this component is disabled or the application quits.
            clearStatus.clear.SetActive(false);
            clearStatus.crack.SetActive(false);
            clearStatus.piece.SetActive(false);
            clearStatus.eggCounter.SetActive(true);
            clearStatus.attackButton.SetActive(true);
            clearStatus.footer.SetActive(true);
            clearStatus.aster.SetActive(true);
        }

        /// <summary>
        /// 無効化時に呼ばれる処理
        /// </summary>
        void OnDisable()
        {
            EndQuest();
        }

        /// <summary>
        /// 終了時に呼ばれる処理
        /// </summary>
        void OnApplicationQuit()
        {
            EndQuest();
        }

        #endregion Method

    }
}
