/*
 * Sends one analytics event with the configured category, action and label and a value of 1
 * whenever an OnClick message reaches this object, and logs instead when no analytics manager
 * instance exists.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
    public class AnalyticsButton : UnityEngine.MonoBehaviour
    {
        public string category = "Title";
        public string action = "Click";
        public string label = "Title_Play";

        void OnClick()
        {
            if(DontDestroySingleton<AnalyticsManager>.Instance == null)
            {
                Debug.Log("AnalyticsManager.Instanceが生成されていません。");
                return;
            }

            DontDestroySingleton<AnalyticsManager>.Instance.TrackEvent(category, action, label, 1);
        }
    }
}
