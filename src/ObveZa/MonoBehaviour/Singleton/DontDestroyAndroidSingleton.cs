/*
 * Adds a bridge from each singleton type to a native Java class. GetPlugin resolves the class
 * named after the type inside the plugin package and caches it, and CallStaticAction and
 * CallStaticFunc call its static methods. Any failure becomes a log line and a false or default
 * result. The cache fields are static in a generic class, so each closed type, such as the one for
 * UserDataManager, has its own cached class.
 */
using UnityEngine;
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.Singleton
{
    //PluginのSingleton用クラス
    public class DontDestroyAndroidSingleton<T> : DontDestroySingleton<T> where T : UnityEngine.MonoBehaviour
    {
        //------------------

        private static AndroidJavaClass plugin = null;
        private static string className = default(string);

        //-------------------------

        protected AndroidJavaClass GetPlugin(string name)
        {
            // Reloads when no class is cached or a different name is requested; this shares the
            // cache with GetPlugin(), so afterwards the parameterless overload keeps returning the
            // named class.
            if (plugin == null || name != className)
            {
                className = name;
                try
                {
                    plugin = new AndroidJavaClass(className);
                }
                catch
                {
                    plugin = null;
                    Debug.Log(String.Append(className, "は存在しません。"));
                }
            }
            return plugin;
        }

        protected AndroidJavaClass GetPlugin()
        {
            if (plugin == null)
            {
                try
                {
                    // The name is PluginPackage, a dot, and the type's simple name, e.g. the
                    // package followed by .AnalyticsManager; a failed load leaves plugin null, so
                    // each later call tries again and logs again.
                    plugin = new AndroidJavaClass(String.Append(ObveZa.Android.AndroidManager.PluginPackage, ".", typeof(T).Name));//ここはプラグインのクラス名
                }
                catch
                {
                    Debug.Log(String.Append(ObveZa.Android.AndroidManager.PluginPackage, ".", typeof(T).Name, "は存在しません。")); //ここは呼び出したいクラス名
                }
            }
            return plugin;
        }

        protected bool CallStaticAction(string methodName, params object[] args)
        {
            if (GetPlugin() == null)
            {
                return false;
            }

            try
            {
                GetPlugin().CallStatic(methodName, args);
                return true;
            }
            catch
            {
                Debug.Log("GetPlugin().CallStatic(methodName, args)の実行に失敗しました。");
            }
            return false;
        }

        protected Return CallStaticFunc<Return>(string methodName, Return defaultReturn, params object[] args)
        {
            if (GetPlugin() == null)
            {
                return defaultReturn;
            }

            try
            {
                return GetPlugin().CallStatic<Return>(methodName, args);
            }
            catch
            {
                Debug.Log("GetPlugin().CallStatic<T>(methodName, args)の実行に失敗しました。");
            }
            return defaultReturn;
        }
    }
}
