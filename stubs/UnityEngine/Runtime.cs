// Stand-in for Unity (UnityEngine): application, resources, time, screen, logging, PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }

        // The scene is replaced at the end of the frame.
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        public static void ExternalCall(string functionName, params object[] args)
        {
            // Prints the call to the console instead of calling a JavaScript function in the
            // hosting page, as Unity's web player does.
            Console.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }

        public static void ExternalEval(string script) { Console.WriteLine("ExternalEval: " + script); }
        /// <summary>
        /// Prints the address instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 unless the engine sets them, whereas in Unity they follow the real
        /// window.
        /// </summary>
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        /// <summary>
        /// Echoes the screen size, whereas Unity reports the display's own resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Files under the Resources folder beside the build, without extension and without regard to case,
    // and the prefabs the start registered.
    public static class Resources
    {
        private static Dictionary<string, string> files;
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab)) return prefab;
            Object resource;
            if (loaded.TryGetValue(path, out resource)) return resource;
            string file;
            if (!Files().TryGetValue(path, out file)) return null;
            string name = ResourceName(file);
            // Only the size is read, from the big-endian width and height that the PNG header
            // chunk holds at bytes 16 and 20; unlike Unity, no pixels are decoded.
            if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                byte[] header = new byte[24];
                using (FileStream stream = File.OpenRead(file)) stream.Read(header, 0, header.Length);
                resource = new Texture2D { name = name, width = BigEndian(header, 16), height = BigEndian(header, 20) };
            }
            else if (file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                resource = new AudioClip { name = name };
            else
                return null;
            loaded[path] = resource;
            return resource;
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }

        private static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(Engine.ResourcesPath))
                foreach (string file in Directory.GetFiles(Engine.ResourcesPath, "*", SearchOption.AllDirectories))
                    files[ResourceName(file)] = file;
            return files;
        }

        // A file's path under Resources, without extension, with forward slashes.
        private static string ResourceName(string file)
        {
            return Path.ChangeExtension(file.Substring(Engine.ResourcesPath.Length + 1), null).Replace('\\', '/');
        }
    }

    // Ints, floats (bit for bit) and strings, kept in the file Engine.PlayerPrefsPath names; Save writes it.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(Engine.PlayerPrefsPath))
                    foreach (string line in File.ReadAllLines(Engine.PlayerPrefsPath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]);
                        if (parts[0] == "i") values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        if (parts[0] == "f") values[key] = BitConverter.ToSingle(BitConverter.GetBytes(int.Parse(parts[2], NumberStyles.HexNumber)), 0);
                        if (parts[0] == "s") values[key] = Unescape(parts[2]);
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string value;
                if (pair.Value is int) value = "i\t" + Escape(pair.Key) + "\t" + ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
                else if (pair.Value is float) value = "f\t" + Escape(pair.Key) + "\t" + BitConverter.ToInt32(BitConverter.GetBytes((float)pair.Value), 0).ToString("x8");
                else value = "s\t" + Escape(pair.Key) + "\t" + Escape((string)pair.Value);
                text.Append(value).Append('\n');
            }
            File.WriteAllText(Engine.PlayerPrefsPath, text.ToString());
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next);
                }
                else result.Append(s[i]);
            }
            return result.ToString();
        }
    }

    // Fetches its URL for real in the background; "" when the fetch fails.
    public sealed class WWW
    {
        private volatile bool done;
        private string result = "";

        public WWW(string url)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Mono resolves names slowly inside concurrent requests; an unknown host fails here at once.
                    Dns.GetHostAddresses(new Uri(url).Host);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = 10000;
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        result = reader.ReadToEnd();
                }
                catch (Exception)
                {
                    result = "";
                }
                done = true;
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Jumps straight from 0 to 1 when the fetch ends, unlike Unity, which reports fractional
        /// progress while downloading.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string text { get { return done ? result : ""; } }
    }

    public static partial class Engine
    {
        /// <summary>The shipped Resources folder, beside the build.</summary>
        public static string ResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        private static string playerPrefsPath = "PlayerPrefs.txt";

        /// <summary>The file that keeps PlayerPrefs; setting it reads that file afresh.</summary>
        public static string PlayerPrefsPath
        {
            get { return playerPrefsPath; }
            set { playerPrefsPath = value; PlayerPrefs.Reload(); }
        }
    }
}
