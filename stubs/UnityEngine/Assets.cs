// Stand-in for the Unity engine (UnityEngine): Resources (registered assets, then files, then blank placeholders), TextAsset, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; name = ""; isAsset = true; }

        public string text { get; private set; }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".csv", ".htm", ".html", ".bytes", ".yaml" };

        // Host side: what Load(path) returns first. A GameObject leaves the scene and becomes a prefab.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Engine.MakeAsset(go);
            asset.isAsset = true;
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
        }

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (registered.TryGetValue(path, out Object asset) && Fits(asset, type)) return asset;
            string key = path + "|" + (type == null ? "" : type.FullName);
            if (loaded.TryGetValue(key, out asset)) return asset;
            asset = FromFile(path, type);
            // When a type is asked for and neither a registered asset nor a fitting file is found,
            // this stub returns a blank placeholder of that type. Unity's Resources.Load returns
            // null for a path it cannot find, so a null check after a typed Load never fires here.
            // Without a type, a missing path still gives null, as in Unity.
            if (asset == null && type != null) asset = Placeholder(type, LastPart(path));
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static bool Fits(Object asset, Type type) { return type == null || type.IsInstanceOfType(asset); }

        static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        static Object FromFile(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = LastPart(path);
            foreach (string file in Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = textExtensions.Contains(ext)
                    ? new TextAsset(File.ReadAllText(file)) { name = name }
                    : Placeholder(KindOf(ext), name);
                if (asset != null && Fits(asset, type)) return asset;
            }
            return null;
        }

        static Type KindOf(string extension)
        {
            switch (extension)
            {
                case ".mat": return typeof(Material);
                case ".prefab": case ".fbx": case ".obj": return typeof(GameObject);
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".gif": case ".bmp": return typeof(Texture2D);
                case ".guiskin": return typeof(GUISkin);
                case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
                case ".anim": return typeof(AnimationClip);
                case ".shader": return typeof(Shader);
                case ".rendertexture": return typeof(RenderTexture);
                default: return null;
            }
        }

        // A blank asset of the kind, named after the file.
        static Object Placeholder(Type type, string name)
        {
            if (type == null) return null;
            Object asset;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                asset = new GameObject(name, false);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, false);
                return go.AddComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
            else if (type == typeof(Material)) asset = new Material(Shader.Find("Diffuse"));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(1, 1);
            else if (type == typeof(RenderTexture)) asset = new RenderTexture(1, 1, 0);
            else if (type == typeof(TextAsset)) asset = new TextAsset("");
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            asset.isAsset = true;
            return asset;
        }
    }

    // Kept in a text file: one "kind key value" line per key, with \\, \n, \r and \t escaped.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string filePath;

        // The file; by default SALON_PLAYERPREFS, else PlayerPrefs.txt in the current directory.
        public static string FilePath
        {
            get
            {
                return filePath ?? Environment.GetEnvironmentVariable("SALON_PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
            }
            set { filePath = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Read();
                return values;
            }
        }

        static Dictionary<string, object> Read()
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return read;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "int": read[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
                    case "float": read[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
                    default: read[key] = text; break;
                }
            }
            return read;
        }

        /// <summary>
        /// Unity keeps prefs in the platform's own store and also writes them when the application
        /// quits. In this stub they reach the text file only through Save or SaveIfUsed.
        /// </summary>
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void SaveIfUsed()
        {
            if (values != null) Save();
        }

        // Forgets what was read, so that the next use reads the file again.
        internal static void Clear() { values = null; }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
            }
            return sb.ToString();
        }

        public static void DeleteAll() { Values.Clear(); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
    }
}
