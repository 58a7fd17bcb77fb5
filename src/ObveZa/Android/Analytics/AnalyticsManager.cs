/*
 * Forwards page views and events to the native plugin, passing the configured id first. The static
 * IsNull variants return without effect when no manager instance exists, and the instance methods
 * do the same when id is empty, so a missing instance or id just skips the call.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
    public class AnalyticsManager : DontDestroyAndroidSingleton<AnalyticsManager>
    {
        public string id;

        //-----------------------------

        public static void IsNullTrackPageView(string page)
        {
            if (DontDestroySingleton<AnalyticsManager>.Instance == null)
            {
                return;
            }
            DontDestroySingleton<AnalyticsManager>.Instance.TrackPageView(page);
        }

        public void TrackPageView(string page)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            CallStaticAction("TrackPageView", id, page);
        }

        public static void IsNullTrackEvent(string category, string action, string label, int value)
        {
            if (DontDestroySingleton<AnalyticsManager>.Instance == null)
            {
                return;
            }
            DontDestroySingleton<AnalyticsManager>.Instance.TrackEvent(category, action, label, value);
        }

        public void TrackEvent(string category, string action, string label, int value)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            // The plugin receives five arguments in this order: id, category, action, label,
            // value.
            CallStaticAction("TrackEvent", id, category, action, label, value);
        }
    }
}
