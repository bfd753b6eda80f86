// Stand-in for Unity's Application, Debug, SystemInfo, PlayerPrefs (kept in a file) and WWW (real
// HTTP over HttpClient, and file paths), written for Fenlevel's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "fenlevel-data");
        public static string streamingAssetsPath { get; set; } = "src/Assets/StreamingAssets";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        /// <summary>Stand-in entry: set when the app asks to quit.</summary>
        public static bool quitRequested { get; set; }

        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        /// <summary>
        /// Only sets quitRequested and prints "quit"; unlike Unity's Application.Quit, it ends
        /// nothing.
        /// </summary>
        public static void Quit() { quitRequested = true; Console.WriteLine("quit"); }
        /// <summary>
        /// Only prints the name, whereas Unity writes a screenshot file under it.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Console.WriteLine("screenshot " + filename); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + string.Join("\n", e.ToString().Split('\n').Take(6)));
        }
        /// <summary>
        /// Draws nothing, whereas Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class SystemInfo
    {
        /// <summary>Set by the start; each device of a test gets its own.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "device-" + Environment.MachineName;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Store()
        {
            string file = FilePath();
            if (values == null || loadedFrom != file)
            {
                loadedFrom = file;
                values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return values;
        }
        static string FilePath() { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(), JsonSerializer.Serialize(Store()));
        }
        /// <summary>
        /// Writes the file on every set, whereas Unity's PlayerPrefs reach the disk only on Save or
        /// a normal quit.
        /// </summary>
        static void Set(string key, string value) { Store()[key] = value; Save(); }

        public static string GetString(string key, string defaultValue = "") { return Store().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>An HTTP GET (or a file read for file:// and plain paths) that a coroutine can yield on.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public string error { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            task = Fetch(url, postData);
            Engine.Track(task);
        }

        async Task Fetch(string address, byte[] postData)
        {
            try
            {
                if (address.StartsWith("http://") || address.StartsWith("https://"))
                {
                    var response = postData == null ? await client.GetAsync(address) : await client.PostAsync(address, new ByteArrayContent(postData));
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else
                {
                    string path = address.StartsWith("file://") ? address.Substring("file://".Length) : address;
                    bytes = await File.ReadAllBytesAsync(path);
                }
            }
            catch (Exception e) { error = e.Message; }
        }
        public void Dispose() { }
    }
}
