// Stand-in for the Unity engine (not Unity's code): player preferences kept in a text file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// One line per key: "i|f|s key value" with key and value URL-escaped. Every Set writes the file,
    /// so settings outlive a run; the file is read on first use for the current persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                string file = FilePath;
                if (prefs != null && loadedFrom == file) return prefs;
                prefs = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split(' ');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        else prefs[key] = value;
                    }
                }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            var lines = new List<string>();
            foreach (var pair in prefs)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(type + " " + Uri.EscapeDataString(pair.Key) + " " + Uri.EscapeDataString(text));
            }
            // Rewrites the whole file on every Set, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit; Unity also has Save, DeleteKey and DeleteAll,
            // which this stub lacks.
            File.WriteAllLines(FilePath, lines);
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        internal static void ResetState()
        {
            prefs = null;
            loadedFrom = null;
        }
    }
}
