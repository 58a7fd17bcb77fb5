/*
 * Shows EggManager.attackCount on a label. When clicked, it logs an analytics event and asks the
 * EggManager to apply the pending attacks. Update polls the count every frame but rewrites the
 * label only when the count differs from the last value shown.
 */
using ObveZa.Android.Analytics;
using ObveZa.Basic;
using ObveZa.Scene.Main;
using UnityEngine;

namespace ObveZa.Scene.LocalQuestMain
{
    public class AttackCountButton : UnityEngine.MonoBehaviour
    {
        #region Field

        /// <summary>
        /// Inspectorから指定
        /// </summary>
        public UILabel label;

        /// <summary>
        /// 親オブジェクトから参照するEggManager
        /// </summary>
        public EggManager eggManager;

        /// <summary>
        /// 前回から差分情報確認用
        /// </summary>
        private int oldCount;

        #endregion Field

        #region Method

        /// <summary>
        /// タッチカウントボタン初期化処理
		/// イベントハンドラ登録推奨
        /// </summary>
		private void Init()
		{

		}

        /// <summary>
        /// タッチカウントボタン終了処理
		/// イベントハンドラ削除推奨
        /// </summary>
		private void Finish()
		{
		}
		
       	/// <summary>
        /// アタックカウント更新
        /// </summary>
        private void TouchCount()
        {
            if (eggManager == null) { return; }
            // oldCount starts at 0, so the label is not written until attackCount first becomes
            // nonzero.
            if(oldCount == eggManager.attackCount) { return; }

            if (label == null) { return; }

            // The label text is only written here, so a missing label leaves oldCount unchanged
            // and the check repeats each frame.
            label.text = eggManager.attackCount.ToString();
            oldCount = eggManager.attackCount;
        }

        /// <summary>
        /// Click時に呼ばれる処理
        /// </summary>
        private void OnClick()
        {
            // The event is logged even when no EggManager is set.
            AnalyticsManager.IsNullTrackEvent(Parameter.Category.Quest.ToString(),
                Parameter.Action.Click.ToString(),
                Basic.String.Append(Parameter.Action.Click.ToString(), "_AttackButton"), 1);	
            
            if (eggManager == null) { return; }
            // UpdateEggCountDown does nothing while attackCount is 0 or less.
            eggManager.UpdateEggCountDown();
        }

        #region mono

        private void Start()
        {
            Init();
        }
		
		private void OnEnable()
		{
			Init();
		}
		
		private void OnDestroy()
		{
            Finish();
        }
		
		private void OnDisable()
		{
            Finish();
        }

        // Update is called once per frame
        private void Update()
        {
            TouchCount();
        }
		
		#endregion mono

        #endregion Method

    }
}
