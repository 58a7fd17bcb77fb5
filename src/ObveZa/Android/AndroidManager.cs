/*
 * Holds the plugin package name used to build native class names and a shared cooldown for Android
 * key polling; debug builds also keep the screen from sleeping.
 */
using UnityEngine;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
    public class AndroidManager : DontDestroyAndroidSingleton<AndroidManager>
    {
        public const string PluginPackage = "com.obveza.unityplugin";

        public static float waitTime = 0f;
        public const float WaitTime = 1f;

        void Awake()
        {
            base.Awake();
        }

        void Start()
        {
            if (Debug.isDebugBuild)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }

        void Update()
        {
            
        }

        /// <summary>
        /// Each call adds the frame's deltaTime until the shared waitTime reaches one second, and
        /// only later calls check the key, so after a press it stays false for about a second. At
        /// 60 frames a second that is about 60 calls, fewer when several scripts poll it each
        /// frame. Off Android it never returns true.
        /// </summary>
        public static bool AndroidButton(KeyCode key)
        {
            if (waitTime < WaitTime)
            {
                waitTime += Time.deltaTime;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(key))
                {
                    waitTime = 0f;
                    return true;
                }
            }
            return false;
        }
    }
}
