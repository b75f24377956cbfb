// Part of the engine stand-in: PlayerPrefs, the engine's key-value store for saved progress.
// Kept in memory; once Application.persistentDataPath is set, loaded from <path>/playerprefs.txt and
// written back there on every change. One line a key: type (i, f or s), TAB, key, TAB, value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file; // null while no persistentDataPath is set
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void SetInt(string key, int value) { values[key] = value; Changed(); }
        public static void SetFloat(string key, float value) { values[key] = value; Changed(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Changed(); }

        // A key stored with another type reads as the default, as in the engine.
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Changed(); }
        public static void DeleteAll() { values.Clear(); Changed(); }
        public static void Save() { Changed(); }

        // For the example's `prefs` command.
        public static IEnumerable<string> Keys() => values.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList();
        public static string Describe(string key) => values.TryGetValue(key, out object v) ? Text(v) : null;

        // EngineHost.Reset: memory only, the file is left as it is.
        internal static void Clear() { values.Clear(); file = null; }

        // Application.persistentDataPath's setter: the file there becomes the store (empty if none).
        internal static void Load(string folder)
        {
            file = null;
            if (string.IsNullOrEmpty(folder)) return;
            values.Clear();
            string path = Path.Combine(folder, "playerprefs.txt");
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), val = Unescape(p[2]);
                    if (p[0] == "i" && int.TryParse(val, NumberStyles.Integer, Inv, out int i)) values[key] = i;
                    else if (p[0] == "f" && float.TryParse(val, NumberStyles.Float, Inv, out float f)) values[key] = f;
                    else if (p[0] == "s") values[key] = val;
                }
            file = path;
        }

        static void Changed()
        {
            if (file == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (string k in Keys())
            {
                object v = values[k];
                sb.Append(v is int ? "i" : v is float ? "f" : "s").Append('\t')
                  .Append(Escape(k)).Append('\t').Append(Escape(Text(v))).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sb.ToString());
        }

        static string Text(object v) =>
            v is int i ? i.ToString(Inv) : v is float f ? f.ToString("R", Inv) : (string)v;

        // Tabs, line breaks and backslashes are written as \t, \n, \r, \\ so each key stays on one line.
        static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
