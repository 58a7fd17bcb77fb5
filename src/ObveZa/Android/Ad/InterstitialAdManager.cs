/*
 * Requests a native auto-show interstitial ad through the base singleton's plugin bridge, either
 * on demand or once after activation when autoStart is set. Start and OnEnable only raise a flag
 * and LateUpdate consumes it, so the request goes out at the end of a frame. With isJapanese set,
 * the request is refused unless the device country is jp.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Ad
{
    public class InterstitialAdManager : DontDestroyAndroidSingleton<InterstitialAdManager>
    {
        public string id;
        public bool autoStart = false;
        public bool isJapanese = false;

        /// <summary>
        /// Set by Start or OnEnable and cleared by LateUpdate before the call; a first activation
        /// fires both, yet only one request results.
        /// </summary>
        private bool isCreate = false;

        //-----------------------------

        private void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            if (autoStart)
            {
                isCreate = true;
            }
        }

        private void OnEnable()
        {
            if (autoStart)
            {
                isCreate = true;
            }
        }

        private void LateUpdate()
        {
            if (isCreate)
            {
                isCreate = false;
                AutoShowCreate();
            }
        }

        public static bool AutoShowCreateAd()
        {
            if (DontDestroySingleton<InterstitialAdManager>.Instance == null)
            {
                return false;
            }
            return DontDestroySingleton<InterstitialAdManager>.Instance.AutoShowCreate();
        }

        public bool AutoShowCreate()
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            //Japan以外はサポート対象外の設定です。
            if (isJapanese)
            {
                if (UserDataManager.GetCountry().ToLower() != "jp")
                {
                    return false;
                }
            }

            return CallStaticAction("AutoShowCreate", id);
        }
    }
}
