// Stand-in of the PreviewLabs.PlayerPrefs plug-in: values kept in memory and written by Flush to
// PlayerPrefs.json in the folder that the PLAYERPREFS_DIR setting names (by default the user's
// local application data); a new folder setting loads that folder's file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private static string folder;
        private static Dictionary<string, string> values;

        private static string Folder
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "playerprefs");
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || folder != Folder)
                {
                    folder = Folder;
                    string file = Path.Combine(folder, "PlayerPrefs.json");
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Flush()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }
}
