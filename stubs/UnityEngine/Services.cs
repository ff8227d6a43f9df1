// Stand-in for the Unity engine's services: Time, Application, PlayerPrefs (kept in a file),
// Resources (text assets shipped beside the game), Debug (standard output), Input (keys Host
// presses), Screen, and WWW/WWWForm over real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
    }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static bool isEditor { get { return false; } }
        // Follows LANG: a Korean locale gives Korean, anything else English.
        public static SystemLanguage systemLanguage
        {
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English; }
        }
        // The scene is loaded at the end of the frame.
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    // Values kept in the JSON file named by PLAYER_PREFS_FILE (default playerprefs.json in the working folder).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE") ?? "playerprefs.json"; } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // A text asset shipped in the game's Resources folder, copied beside the program.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        // Every object of the type, active or not.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.AllObjects().SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        public static void LogException(Exception e) { Engine.Log("Exception: " + e); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        // Not an engine member: Host's key press, seen by GetKeyUp during the next frame.
        public static void Press(KeyCode key) { keysUp.Add(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen { public static int sleepTimeout; }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    // A GET, or a form POST, over real HTTP; done when the answer (or the failure) is in.
    // It holds nothing of its own to release, so Dispose does nothing.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            task = Fetch(url, form);
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage res = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                text = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}
