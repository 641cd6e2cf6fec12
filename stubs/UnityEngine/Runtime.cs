// Stand-in for the Unity player's runtime: the frame loop (EngineHost, not an engine type: the
// host program drives it), Time, Input, Application, PlayerPrefs, Resources and scene loading.
// Script exceptions are caught, reported through Application.logMessageReceived, and the loop
// goes on. Sounds, URLs and other outside effects are written as one line each to
// EngineHost.Output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine for a host program: scene builders, frames, input and output.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static string _pendingScene;
        private static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
        private static readonly HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>();

        public static TextWriter Output = Console.Out;
        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        internal static bool Building { get; private set; }

        public static void Log(string line) => Output.WriteLine(line);

        /// <summary>Registers the builder that creates a scene's objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        /// <summary>Takes the object and its children out of the scene: a template for Instantiate.</summary>
        public static T MakePrefab<T>(T go) where T : Object
        {
            foreach (var t in Root(go).transform.SelfAndDescendants()) t.gameObject.inScene = false;
            return go;
        }

        /// <summary>A fresh start: every object is destroyed, time and input reset, and PlayerPrefs
        /// read again from the data folder given.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (var go in _objects.ToList()) DestroyNow(go);
            _objects.Clear();
            _destroyQueue.Clear();
            _pendingScene = null;
            _touchFrames.Clear();
            _nextKeys.Clear();
            QuitRequested = false;
            SceneName = null;
            Time.Reset();
            Application.ResetHandlers();
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Clears the scene and its prefabs, all but objects kept by DontDestroyOnLoad, and
        /// builds the named one.</summary>
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out var build))
                throw new ArgumentException($"Scene '{name}' is not registered");
            foreach (var go in _objects.Where(g => !g.destroyed && g.transform.parent == null && !g.persistent).ToList())
                DestroyNow(go);
            SceneName = name;
            var before = new HashSet<GameObject>(_objects);
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (var go in _objects.Where(g => !before.Contains(g) && g.Live && g.activeInHierarchy).ToList())
                foreach (var c in go.components.ToList()) Wake(c);
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        /// <summary>Holds a key down for the next frame.</summary>
        public static void HoldKey(KeyCode key) => _nextKeys.Add(key);

        /// <summary>One finger from one point to another over the next two frames; equal points make a tap.</summary>
        public static void Gesture(Vector2 from, Vector2 to)
        {
            _touchFrames.Enqueue(new[] { new Touch { phase = TouchPhase.Began, position = from } });
            _touchFrames.Enqueue(new[] { new Touch { phase = TouchPhase.Ended, position = to } });
        }

        public static void RunSeconds(float seconds)
        {
            for (var i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate,
        /// OnGUI, then destruction and any requested scene load.</summary>
        public static void Frame()
        {
            Time.Advance();
            Input.SetFrame(_nextKeys.ToArray(), _touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0]);
            _nextKeys.Clear();
            // Start, also for what an earlier Start instantiates, before the frame's first Update.
            List<MonoBehaviour> behaviours, unstarted;
            do
            {
                behaviours = SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
                unstarted = behaviours.Where(b => !b.started && Runs(b)).ToList();
                foreach (var b in unstarted)
                {
                    if (b.started || !Runs(b)) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            } while (unstarted.Count > 0);
            // Unity runs FixedUpdate on a fixed time step, zero or more times per frame. Here it
            // runs once per frame with the frame's own delta, and not at all while timeScale is
            // zero.
            if (Time.deltaTime > 0)
            {
                Each(behaviours, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Each(behaviours, "Update");
            foreach (var b in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
            {
                foreach (var co in b.coroutines.ToList()) co.Step();
                b.coroutines.RemoveAll(co => co.Done);
            }
            Each(behaviours, "LateUpdate");
            // Unity may call OnGUI several times a frame, once for each GUI event; here it is
            // called once.
            Each(behaviours, "OnGUI");
            EndOfFrame();
        }

        private static void Each(List<MonoBehaviour> behaviours, string method)
        {
            foreach (var b in behaviours)
                if (b.started && Runs(b)) Call(b, method);
        }

        private static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.Live && b.gameObject.activeInHierarchy;

        private static void EndOfFrame()
        {
            foreach (var o in _destroyQueue.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed)
                {
                    // Only OnDestroy is sent here. Unity also sends OnDisable first to an enabled
                    // component on an active object.
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            _destroyQueue.Clear();
            if (_pendingScene != null)
            {
                var scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>The objects of the scene that have no parent.</summary>
        public static IEnumerable<GameObject> SceneRoots() => SceneObjects().Where(g => g.transform.parent == null);

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(g => g.Live).ToList();

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static void QueueDestroy(Object o)
        {
            if (o is Transform t) o = t.gameObject;
            if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o);
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                // As with components, no OnDisable comes before OnDestroy here, unlike Unity,
                // which disables each active, enabled script first.
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().Where(m => m.awoken && !m.destroyed).ToList())
                    Call(mb, "OnDestroy");
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components) c.destroyed = true;
                _objects.Remove(t.gameObject);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        private static GameObject Root(Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject;

        /// <summary>Puts an instantiated hierarchy into the scene and wakes it.</summary>
        internal static void Spawned(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants()) t.gameObject.inScene = true;
            if (Building || !root.activeInHierarchy) return;
            foreach (var t in root.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList()) Wake(c);
        }

        /// <summary>Awake and OnEnable, the first time the component is in an active object.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).ToList())
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.awoken) { if (mb.enabled) Call(mb, "OnEnable"); }
                    else Wake(c);
                }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().Where(m => m.awoken))
                {
                    mb.coroutines.Clear();
                    if (mb.enabled) Call(mb, "OnDisable");
                }
        }

        /// <summary>Calls a script's message method of that name, if it declares one.</summary>
        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            var m = FindMethod(b.GetType(), method);
            // The parameter count must match exactly here. So a message method declared without
            // its parameter, such as OnCollisionEnter(), is skipped, though Unity would call it.
            if (m != null && m.GetParameters().Length == args.Length)
                Guard(() => m.Invoke(b, args), b, out _);
        }

        /// <summary>Sends a message with one argument to every script on the object.</summary>
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken && !m.destroyed).ToList())
                Call(mb, method, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return _methods[(type, name)] = m;
        }

        /// <summary>Runs script code; an exception is reported as the engine reports it, and the caller goes on.</summary>
        internal static bool Guard<T>(Func<T> action, Object context, out T result)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                result = default;
                Log($"exception: {e.GetType().Name}: {e.Message} (in {context?.GetType().Name})");
                Application.Report(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
                return false;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance()
        {
            deltaTime = EngineHost.FrameTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    /// <summary>
    /// Has only these four keys, and their numbers differ from Unity's, where Escape is 27; never
    /// store or compare them as numbers.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Menu,
        Home
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Carries only phase and position. Unity's Touch also has fingerId, deltaPosition, tapCount
    /// and more.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static KeyCode[] _keys = new KeyCode[0];

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;

        /// <summary>True on every frame the key is held.</summary>
        public static bool GetKey(KeyCode key) => _keys.Contains(key);

        internal static void SetFrame(KeyCode[] keys, Touch[] frameTouches)
        {
            _keys = keys;
            touches = frameTouches;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string _dataPath = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "RunnerGame");

        /// <summary>The data folder, made when first asked for: UNITY_PERSISTENT_DATA_PATH, else a
        /// folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(_dataPath);
                return _dataPath;
            }
            internal set => _dataPath = value;
        }

        /// <summary>
        /// Stays at local network unless the host sets it. Unity's property is read-only and
        /// reports the device's real state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Writes a line to the host output instead of opening anything.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log("url: " + url);

        public static void Quit()
        {
            // Only logs and raises QuitRequested; the frame loop goes on until the host stops
            // calling Frame.
            EngineHost.Log("quit");
            EngineHost.QuitRequested = true;
        }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(string name) => EngineHost.RequestScene(name);

        internal static void Report(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetHandlers() => logMessageReceived = null;
    }

    /// <summary>Key-value settings kept in PlayerPrefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        private static string Get(string key, string type) =>
            Values().TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

        private static Dictionary<string, string[]> Values()
        {
            if (_values == null) Load();
            return _values;
        }

        private static void Set(string key, string type, string value)
        {
            Values()[key] = new[] { type, value };
            // The file is rewritten on every Set call. Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, "int"), out var v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            float.TryParse(Get(key, "float"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString());

        public static void SetFloat(string key, float value) =>
            Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, "string", value);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml or .txt beside the program as a TextAsset; null when absent.</summary>
        public static Object Load(string path)
        {
            // Only these two extensions are searched, and a TextAsset is the only result. Unity's
            // Resources.Load finds any asset kind, and text assets with other extensions such as
            // .json or .bytes.
            foreach (var ext in new[] { ".xml", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = path };
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scene loading by name, as Application.LoadLevel does it.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
    }
}
