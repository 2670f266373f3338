// Stand-in for part of the Unity engine: Debug, Time, Input, Application, Screen, PlayerPrefs,
// Resources, WWW, SceneManager, attributes, and placeholder namespaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        /// <summary>
        /// The message goes to Player.Log and the console with an "Error: " prefix in its text,
        /// whereas Unity keeps the text as given and marks it as an error by its log type.
        /// </summary>
        public static void LogError(object message) => Write("Error: " + message);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the editor's Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(string line)
        {
            lock (Player.Log) Player.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Time
    {
        internal static double timeAsDouble;
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly List<(int button, bool press)> queued = new List<(int, bool)>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// A key counts as held only in the frame after a HoldKey call, because EndFrame clears the
        /// set, while in Unity GetKey stays true for as long as the key is down.
        /// </summary>
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => Ok(button) && held[button];
        public static bool GetMouseButtonDown(int button) => Ok(button) && down[button];
        public static bool GetMouseButtonUp(int button) => Ok(button) && up[button];
        static bool Ok(int button) => button >= 0 && button < 3;

        internal static void Queue(int button, bool press) { if (Ok(button)) queued.Add((button, press)); }
        internal static void QueueKey(KeyCode key) => queuedKeys.Add(key);

        internal static void BeginFrame()
        {
            foreach (var (b, press) in queued)
            {
                held[b] = press;
                if (press) down[b] = true; else up[b] = true;
            }
            queued.Clear();
            keys.UnionWith(queuedKeys);
            queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            Array.Clear(down); Array.Clear(up);
            keys.Clear();
        }

        internal static void ResetState()
        {
            EndFrame();
            Array.Clear(held);
            queued.Clear(); queuedKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        static string dataPath;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get
            {
                // By default this is a "persistent" folder under the application's base directory,
                // made on first use, unlike Unity, which gives a per-platform user data folder.
                if (dataPath == null) Directory.CreateDirectory(dataPath = Path.Combine(AppContext.BaseDirectory, "persistent"));
                return dataPath;
            }
            internal set => dataPath = value;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, unlike Unity, which reports the current screen
        /// or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Kept in PlayerPrefs.txt under persistentDataPath, one "type<TAB>key<TAB>value" line each, rewritten on every Set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (char type, string value)> prefs = new Dictionary<string, (char, string)>();
        static bool loaded;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key) => Get(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => Get(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
        public static string GetString(string key) => Get(key, 's', out string v) ? v : "";

        static bool Get(string key, char type, out string value)
        {
            if (!loaded) Load();
            value = null;
            if (!prefs.TryGetValue(key, out var e) || e.type != type) return false;
            value = e.value;
            return true;
        }

        static void Set(string key, char type, string value)
        {
            if (!loaded) Load();
            prefs[key] = (type, value);
            var sb = new StringBuilder();
            foreach (var p in prefs) sb.Append(p.Value.type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            prefs.Clear();
            loaded = true;
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0].Length == 1) prefs[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
            }
            return sb.ToString();
        }
    }

    public static class Resources
    {
        // The same object for the same path every time (the cache is cleared by Player.Reset).
        public static Object Load(string path)
        {
            if (!Player.resources.TryGetValue(path, out Object asset))
                Player.resources[path] = asset = LoadFile(path);
            return asset;
        }

        /// <summary>
        /// A path with no matching file still gives an object here, a blank prefab GameObject,
        /// unlike Unity, whose Resources.Load returns null when no asset is found.
        /// </summary>
        static Object LoadFile(string path)
        {
            string file = Path.Combine(Player.ResourcesPath, path), name = Path.GetFileName(path);
            foreach (string ext in new[] { ".png", ".jpg" })
                if (File.Exists(file + ext))
                {
                    Texture2D t = Texture2D.Decode(File.ReadAllBytes(file + ext)) ?? new Texture2D(2, 2);
                    t.name = name;
                    return t;
                }
            if (File.Exists(file + ".mat")) return new Material(name);
            if (File.Exists(file + ".wav") || File.Exists(file + ".mp3")) return new AudioClip(name);
            return new GameObject(name, true, true) { isAsset = true };   // a blank prefab that fills in
        }

        /// <summary>
        /// Unloads nothing here, unlike Unity, which frees assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { error = "Cannot resolve destination host (no network): " + url; return; }
            string rest = url.Substring(7).TrimStart('/');
            string path = rest.Length > 1 && rest[1] == ':' ? rest : "/" + rest;
            if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public string error { get; }
        public bool isDone => true;
        internal byte[] bytes { get; } = new byte[0];
        public Texture2D texture => (bytes.Length > 0 ? Texture2D.Decode(bytes) : null) ?? new Texture2D(2, 2);
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
    }

    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only logs the index here, unlike Unity, which loads the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Debug.Log("LoadScene " + sceneBuildIndex);
    }
}

namespace UnityEngine.Networking
{
    // Placeholder so `using UnityEngine.Networking;` resolves; nothing of it is used.
    public static class NetworkingPlaceholder { }
}

namespace AOT
{
    // Marks a static method that native code calls back (the IL2CPP attribute); nothing here reads it.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
