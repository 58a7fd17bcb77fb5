/*
 * Reports the configured page to analytics on Start, on OnEnable, or both, as chosen by the two
 * flags; with both set, the first activation reports twice because Unity runs OnEnable and then
 * Start.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
    public class AnalyticsPageView : UnityEngine.MonoBehaviour
    {
        public bool start = false;
        public bool onEnable = false;
        public string page = "Title";

        void Start()
        {
            if (!start)
            {
                return;
            }

            AnalyticsManager.IsNullTrackPageView(page);
        }

        void OnEnable()
        {
            if (!onEnable)
            {
                return;
            }

            AnalyticsManager.IsNullTrackPageView(page);
        }
    }
}
