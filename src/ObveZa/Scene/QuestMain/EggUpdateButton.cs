/*
 * On click, logs an analytics event for the update button and then, if a QuestMainManager is set,
 * reloads the egg status from the server.
 */
using UnityEngine;

using ObveZa.Android.Analytics;

namespace ObveZa.Scene.QuestMain
{
    /// <summary>
    /// 更新ボタン
    /// <summary>
    public class EggUpdateButton : UnityEngine.MonoBehaviour 
    {
        //　クエスト管理クラス
        public QuestMainManager quest;

        /// <summary>
        /// アイテムがクリックされた時の処理
        /// </summary>
        void OnClick() 
        {
            // The event is logged even when quest is unset.
            AnalyticsManager.IsNullTrackEvent(
                Parameter.Category.Quest.ToString(),
                Parameter.Action.Click.ToString(),
                Basic.String.Append(Parameter.Action.Click.ToString(), "_UpdateButton"),
                1);

            ////////////////////////////////////////
            // 再読み込み処理                     //
            ////////////////////////////////////////
            if (quest == null) {
                return;
            }
    
            // 再読み込み
            quest.ReloadQuest();
        }
    }
}
