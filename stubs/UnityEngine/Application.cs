// Stand-in for UnityEngine.Application, PlayerPrefs, Time, Debug, Resources, ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values here are fixed or read from environment variables rather than from a device. Scene
    /// loads unload the roots that are not kept and run the host's scene builder. PlayerPrefs
    /// persist to a JSON file, and Time, Debug and Resources serve what the host sets.
    /// </summary>
    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone { get { return m_Done; } }
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel;
        internal static string s_PendingLevel;
        internal static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
        internal static readonly List<string> s_LevelNames = new List<string>();

        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        /// <summary>
        /// These three always give false, true and Android, whatever machine runs the code, where
        /// Unity reports the real editor state and platform.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // STANDIN_SYSTEM_LANGUAGE (a SystemLanguage name) sets the device language; English otherwise.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("STANDIN_SYSTEM_LANGUAGE");
                return Enum.TryParse(s, true, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA");
                // Without the variable, one shared folder in the system temp directory is used and
                // created if absent, not Unity's per-application folder.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "standin-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // The load happens at the end of the current frame (Host.Step).
        public static void LoadLevel(string name)
        {
            s_PendingLevel = name;
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened: the URL is only recorded in Host.OpenedUrls and logged.
            Host.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.Quit();
        }

        // Unloads every root not kept by DontDestroyOnLoad, lets the host build the scene, then OnLevelWasLoaded.
        internal static void PerformPendingLoad()
        {
            string name = s_PendingLevel;
            if (name == null) return;
            s_PendingLevel = null;
            AsyncOperation[] ops = s_PendingOps.ToArray();
            s_PendingOps.Clear();
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_DontDestroyOnLoad && !go.m_IsAsset) go.DestroyNow();
            s_LoadedLevelName = name;
            // The index is the order in which names were first loaded in this run, not Unity's
            // build-settings index; a name never loaded before gets the next one.
            int index = s_LevelNames.IndexOf(name);
            if (index < 0)
            {
                index = s_LevelNames.Count;
                s_LevelNames.Add(name);
            }
            s_LoadedLevel = index;
            if (Host.s_Scenes.TryGetValue(name, out Action build))
            {
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Host.ReportException(e);
                }
            }
            foreach (Component c in GameObject.LiveComponents())
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Messages.Send(c, "OnLevelWasLoaded", index);
            Host.WriteLine("Scene loaded: " + name);
            Host.LoadedScenes.Add(name);
            foreach (AsyncOperation op in ops) op.m_Done = true;
        }

        internal static void HostReset()
        {
            s_LoadedLevelName = "";
            s_LoadedLevel = 0;
            s_PendingLevel = null;
            s_PendingOps.Clear();
            s_LevelNames.Clear();
        }
    }

    // Kept in memory and in playerprefs.json under persistentDataPath (read on first use, written on Save and quit).
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    try
                    {
                        string path = FilePath;
                        s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read the saved file: " + e.Message);
                    }
                    s_Store ??= new Store();
                }
                return s_Store;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store d = Data;
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
        }

        public static void Save()
        {
            try
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not save: " + e.Message);
            }
        }

        internal static void HostReset()
        {
            s_Store = null;
        }
    }

    // Game time, advanced by Host.Step (realtimeSinceStartup too, so runs are repeatable).
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_Realtime;
        internal static int s_FrameCount;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// With no time scale here, these equal time and deltaTime.
        /// </summary>
        public static float unscaledTime { get { return s_Time; } }
        public static float unscaledDeltaTime { get { return s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return s_Realtime; } }
    }

    // Prints "[Log] ...", "[Warning] ...", "[Error] ..." to the console and keeps each line in Host.Log.
    public static class Debug
    {
        public static void Log(object message) { Write("[Log] ", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        /// <summary>
        /// The context object is ignored.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }

        static void Write(string prefix, object message)
        {
            Host.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    // Resources.Load answers what the host registered with Host.RegisterResource.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Host.s_Resources.TryGetValue(path, out Object o) ? o : null;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Already done, where Unity finishes the operation later.
            return new AsyncOperation { m_Done = true };
        }
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();

        public ScriptableObject()
        {
            s_Live.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }
}
