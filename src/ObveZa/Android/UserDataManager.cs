/*
 * Reads the device id and country from the native plugin on first use and caches them in the
 * singleton. The static getters return an empty string when the singleton is missing or the plugin
 * gave nothing. The ad and dialog code relies on this: an empty country never equals jp, so
 * Japan-only features stay off and English text is chosen.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
    public class UserDataManager : DontDestroyAndroidSingleton<UserDataManager>
    {
        private string deviceID = default(string);
        private string country = default(string);


        void Start()
        {
            
        }

        //-----------------

        private string DeviceID
        {
            get
            {
                // Only a non-empty value is kept; a null or empty answer, or a missing plugin,
                // makes the next access ask the plugin again.
                if (string.IsNullOrEmpty(deviceID) && GetPlugin() != null)
                {
                    deviceID = GetPlugin().CallStatic<string>("getDeviceID");
                }
                return deviceID;
            }
        }

        public static string GetDeviceID()
        {
            if (DontDestroySingleton<UserDataManager>.Instance == null)
            {
                return string.Empty;
            }

            if (DontDestroySingleton<UserDataManager>.Instance.DeviceID == null)
            {
                return string.Empty;
            }
            return DontDestroySingleton<UserDataManager>.Instance.DeviceID;
        }

        //-------------------

        private string Country
        {
            get
            {
                if (string.IsNullOrEmpty(country) && GetPlugin() != null)
                {
                    country = GetPlugin().CallStatic<string>("getCountry");
                }
                return country;
            }
        }

        public static string GetCountry()
        {
            if (DontDestroySingleton<UserDataManager>.Instance == null)
            {
                return string.Empty;
            }

            if (DontDestroySingleton<UserDataManager>.Instance.Country == null)
            {
                return string.Empty;
            }
            return DontDestroySingleton<UserDataManager>.Instance.Country;
        }
    }
}
