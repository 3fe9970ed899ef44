// Stand-in for the rest of the Unity engine that src/ calls: Debug, Time, PlayerPrefs (kept in a
// file), Application, SystemInfo, blank art assets, particle systems, colliders and WWW (real HTTP
// for http URLs, files for file URLs). Not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Not in Unity: when set, Log and LogWarning print nothing, while LogError still always
        /// writes to standard error.
        /// </summary>
        public static bool quiet;
        public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { if (!quiet) Console.WriteLine("[warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void Assert(bool condition, string message = null) { if (!condition) LogError("Assertion failed " + message); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Starts at a fixed thirtieth of a second and changes only when the host sets it, where
        /// Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static int frameCount { get { return EngineLoop.frameCount; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                // The prefs reload from the file whenever persistentDataPath has changed, so a
                // host can point them at another folder mid-run.
                if (values == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : def; }
        public static float GetFloat(string key, float def = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : def; }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : def; }
        /// <summary>
        /// Every setter writes the whole file at once, where Unity holds changes until Save or
        /// quit.
        /// </summary>
        public static void SetInt(string key, int v) { Values[key] = v; Save(); }
        public static void SetFloat(string key, float v) { Values[key] = v; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Set by the host; a folder under the system's temp folder by default.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Always true, where Unity reports false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string version = "2.8.0";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class SystemInfo
    {
        /// <summary>This machine's name and user stand for the device.</summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
    }

    // Blank art and media: they hold nothing but their name.
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
    }
    public class Font : Object { }
    public class AudioClip : Object { public float length { get; set; } }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader s) { shader = s; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; }
        public Texture mainTexture { get; set; }
    }
    /// <summary>
    /// Always gives a new shader with that name, where Unity gives null for a shader it cannot
    /// find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class PhysicMaterial : Object { }
    public class PhysicsMaterial2D : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        public int sortingOrder { get; set; }
    }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any active Camera is returned, where Unity looks for the camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause, since no clip ever ends here; PlayOneShot does
        /// nothing.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c, float v = 1f) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    /// <summary>Plays for its duration (counted in frames' time), then stops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        float playedAt = -1f;
        public bool isPlaying { get { return playedAt >= 0f && (loop || Time.time < playedAt + duration); } }
        public void Play() { playedAt = Time.time; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playedAt = -1f; }
        public void Stop(bool withChildren) { Stop(); }
        /// <summary>
        /// Pause clears the start time like Stop, so a later Play starts over, where Unity resumes.
        /// </summary>
        public void Pause() { Stop(); }
        public void Clear() { }
        public MainModule main { get { return new MainModule(this); } }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) }; }
        public Object Load(string n, Type t) { return Serialization.Placeholder(n, t); }
        public Object LoadAsset(string n, Type t) { return Serialization.Placeholder(n, t); }
        public T LoadAsset<T>(string n) where T : Object { return Serialization.Placeholder(n, typeof(T)) as T; }
        public AssetBundleRequest LoadAsync(string n, Type t) { return new AssetBundleRequest { asset = Load(n, t) }; }
        public void Unload(bool all) { }
    }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }

    /// <summary>Real HTTP for http(s) URLs, the file for file URLs; what does not answer gives an error.</summary>
    public class WWW : IDisposable
    {
        /// <summary>Host settings: a URL that starts with a key is fetched from its value instead.</summary>
        public static readonly Dictionary<string, string> redirects = new Dictionary<string, string>();
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<byte[]> task;
        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            foreach (KeyValuePair<string, string> r in redirects)
                if (url.StartsWith(r.Key)) { url = r.Value + url.Substring(r.Key.Length); break; }
            // A bundle of the streaming assets is an engine asset that is not here: it reads as
            // empty, and its assetBundle gives placeholders.
            if (url.StartsWith("file://") && new Uri(url).LocalPath.StartsWith(Application.streamingAssetsPath) && !System.IO.File.Exists(new Uri(url).LocalPath)) task = Task.FromResult(new byte[0]);
            else if (url.StartsWith("file://")) task = Task.Run(() => System.IO.File.ReadAllBytes(new Uri(url).LocalPath));
            else if (postData != null) task = PostAsync(url, postData);
            else task = http.GetByteArrayAsync(url);
        }
        static async Task<byte[]> PostAsync(string url, byte[] data)
        {
            HttpResponseMessage r = await http.PostAsync(url, new ByteArrayContent(data));
            r.EnsureSuccessStatusCode();
            return await r.Content.ReadAsByteArrayAsync();
        }
        public bool isDone { get { return task.IsCompleted; } }
        public string error
        {
            get { return !task.IsCompleted ? null : task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "canceled" : null; }
        }
        public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : null; } }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public AssetBundle assetBundle { get { return new AssetBundle { name = Path.GetFileNameWithoutExtension(url) }; } }
        public Texture2D texture { get { return new Texture2D(); } }
        public void Dispose() { }
    }
}
