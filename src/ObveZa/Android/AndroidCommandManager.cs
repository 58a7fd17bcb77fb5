/*
 * Exposes four static commands that each forward a fixed method name, with no arguments, to this
 * type's native plugin class. Every command returns without effect when the singleton instance is
 * missing, and any exception from the call is swallowed. Callers such as the back-button dialog
 * therefore learn nothing about whether the command ran.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
    public class AndroidCommandManager : DontDestroyAndroidSingleton<AndroidCommandManager>
    {
        public static void OnDestroy()
        {
            if (DontDestroySingleton<AndroidCommandManager>.Instance == null)
            {
                return;
            }

            try
            {
                // CallStaticAction already catches plugin failures and returns false; the
                // surrounding try absorbs anything else, and the return value is discarded.
                DontDestroySingleton<AndroidCommandManager>.Instance.CallStaticAction("OnDestroy");
            }
            catch
            {
            }
        }

        public static void Exit()
        {
            if (DontDestroySingleton<AndroidCommandManager>.Instance == null)
            {
                return;
            }

            try
            {
                DontDestroySingleton<AndroidCommandManager>.Instance.CallStaticAction("Exit");
            }
            catch
            {
            }
        }

        public static void KillProcess()
        {
            if (DontDestroySingleton<AndroidCommandManager>.Instance == null)
            {
                return;
            }

            try
            {
                DontDestroySingleton<AndroidCommandManager>.Instance.CallStaticAction("KillProcess");
            }
            catch
            {
            }
        }

        public static void OnPause()
        {
            if (DontDestroySingleton<AndroidCommandManager>.Instance == null)
            {
                return;
            }

            try
            {
                DontDestroySingleton<AndroidCommandManager>.Instance.CallStaticAction("OnPause");
            }
            catch
            {
            }
        }
    }
}
