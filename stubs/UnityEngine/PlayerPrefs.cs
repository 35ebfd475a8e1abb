// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath and
// written on Save (and on Application.Quit). Every value set prints one line through Engine.output.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        // key -> [kind ("int" or "string"), value]
        static Dictionary<string, string[]> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_Values == null) Reload();
                return s_Values;
            }
        }

        // Engine.Reset: forget what is in memory and read the file again.
        internal static void Reload()
        {
            s_Values = null;
            string file = FilePath;
            if (File.Exists(file))
            {
                try { s_Values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)); }
                catch (JsonException) { s_Values = null; }
            }
            if (s_Values == null) s_Values = new Dictionary<string, string[]>();
        }

        static void Set(string key, string kind, string value)
        {
            Values[key] = new string[] { kind, value };
            // Each set also prints "[prefs] key = value" through Engine.output. Unity's
            // PlayerPrefs logs nothing.
            Engine.output("[prefs] " + key + " = " + value);
        }

        static string Get(string key, string kind)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v = Get(key, "string");
            return v != null ? v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Engine.output("[prefs] all deleted");
        }

        public static void Save()
        {
            // All prefs are written as one JSON file under persistentDataPath. Unity keeps
            // PlayerPrefs in platform storage such as the Windows registry instead.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
