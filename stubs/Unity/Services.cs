// Stand-in for Unity's services that the scripts call: Time, Random, Debug, Input, Application,
// PlayerPrefs (kept in a file whose path is a setting), Resources (the game's JSON data),
// SceneManager and the web call WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// A fixed 0.02 with no setter, unlike Unity, where 0.02 is only the default and scripts
        /// may set it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// Never returns max, as NextDouble stays below 1; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    /// <summary>Saved to a file at every change, so the values last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file's path: the setting BERRY_PREFS, or PlayerPrefs.prefs beside the program.</summary>
        public static string Path = Environment.GetEnvironmentVariable("BERRY_PREFS")
            ?? System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs");
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != Path)
            {
                values = new Dictionary<string, string>();
                loadedFrom = Path;
                if (File.Exists(Path))
                    foreach (string line in File.ReadAllLines(Path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
            }
            return values;
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(Path, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int n;
            return Values().TryGetValue(key, out v) && int.TryParse(v, out n) ? n : defaultValue;
        }

        public static void SetInt(string key, int value) { Values()[key] = value.ToString(); Save(); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values().TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values()[key] = value; Save(); }

        public static void DeleteAll() { Values().Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>The text of Resources/NAME.json beside the program, or null.</summary>
        public static Object Load(string path)
        {
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A real HTTP GET; a coroutine that yields it resumes when the answer (or the failure) is in.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> task;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                HttpResponseMessage answer = await client.GetAsync(url);
                answer.EnsureSuccessStatusCode();
                return await answer.Content.ReadAsStringAsync();
            });
        }

        internal bool Finish()
        {
            // Blocks the frame until the request ends or times out, so a coroutine yielding it
            // resumes on the next frame while the whole player waits, unlike Unity's WWW, which
            // lets frames run meanwhile.
            try { task.Wait(); } catch (Exception) { }
            return true;
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
        public string error
        {
            get { return !task.IsCompleted ? null : task.IsCompletedSuccessfully ? null : task.Exception.GetBaseException().Message; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Player.LoadScene(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Player.LoadScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Player.ActiveScene, buildIndex = Player.SceneIndex(Player.ActiveScene) };
        }
    }
}
