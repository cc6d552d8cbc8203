// Stand-in for the Unity engine's devices and services, plain: sound, animation, cameras, renderers,
// Application, PlayerPrefs, Debug, Resources, textures, WWW and Social. There is no sound device, screen
// or platform service here, so sounds, URLs and the leaderboard are printed to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Settings of the machine, which the host may change.
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "road-hop");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
    }

    // Kept in a file in persistentDataPath, one key=value a line.
    public static class PlayerPrefs
    {
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]) : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Read().TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, all.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static void DeleteAll() { File.Delete(file); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("Sound: " + clip.name); }

        public void Play() { Debug.Log("Music: " + clip.name + (loop ? " (looping)" : "")); }
    }

    // Play remembers the state. One clip event, a method name and a time, is sent to the object that long
    // after it becomes active, as a clip's animation event is.
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;
        public string eventName;
        public float eventTime;
        float activeSince;
        bool fired;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }

        void OnEnable()
        {
            activeSince = Time.time;
            fired = false;
        }

        void Update()
        {
            if (eventName != null && !fired && Time.time - activeSince >= eventTime)
            {
                fired = true;
                gameObject.SendMessage(eventName);
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindWithTag("MainCamera");
                return g ? g.GetComponent<Camera>() : null;
            }
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    // Bounds are a box of the given size around the object's position.
    public class Renderer : Component
    {
        public Vector3 size = Vector3.one;
        public Material material;

        public Bounds bounds { get { return new Bounds(transform.position, size); } }

        public Material[] sharedMaterials { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Texture2D : Object
    {
        public int width, height;
        internal byte[] png;

        // The size is read from the PNG header.
        internal Texture2D(byte[] data)
        {
            png = data;
            if (data.Length >= 24 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
        }

        public byte[] EncodeToPNG() { return png; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    // Loads from the Resources folder that ships beside the game.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return null;
            Texture2D t = new Texture2D(File.ReadAllBytes(file)) { name = path };
            return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0, 0)) as T;
        }
    }

    // A real HTTP GET, or a file:// URL read from disk; done before the coroutine that waits on it resumes.
    public class WWW
    {
        static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(6) };
        byte[] bytes = new byte[0];
        public string error;
        public bool isDone = true;

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                HttpResponseMessage r = http.GetAsync(uri).Result;
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                else bytes = r.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return new Texture2D(bytes); } }
    }

    // A sign-in service, plain: the local player signs in at once and reported scores are kept in memory.
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Social: signed in");
                callback(true);
            }
        }

        public static LocalUser localUser = new LocalUser();
        static List<string> scores = new List<string>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.Add(board + ": " + score);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Debug.Log("Leaderboard: " + string.Join(", ", scores)); }
    }
}
