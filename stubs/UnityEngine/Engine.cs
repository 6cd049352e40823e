// Stand-in for the Unity engine: the frame loop, scenes, time and input, and the few calls by which
// the example plays the host (register a scene builder, run one frame, feed input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static SceneData building;
        internal static bool makingPrefab;

        internal class Pending { public MonoBehaviour owner; public string method; public float due; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; }

        /// <summary>The builder makes the scene's objects when a script loads that name.</summary>
        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>An object in no scene: it gets no messages and is not shown.</summary>
        public static GameObject Prefab(string name) {
            makingPrefab = true;
            try { return new GameObject(name); } finally { makingPrefab = false; }
        }

        /// <summary>Unloads everything and starts the clock, the input and the generator afresh.</summary>
        public static void Reset() {
            foreach (var s in scenes.ToArray()) Unload(s);
            doomed.Clear(); invokes.Clear(); routines.Clear(); builders.Clear();
            Physics2D.Clear();
            Input.Clear();
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0;
            // A fixed seed makes every run draw the same numbers; Unity seeds its generator
            // differently at each start.
            Random.generator = new System.Random(1);
        }

        /// <summary>One frame of 0.02 s game time: Start, FixedUpdate and physics, Update, coroutines and
        /// due Invokes, LateUpdate, then the frame's destroys.</summary>
        public static void Frame() {
            // Each frame with a positive time scale runs FixedUpdate once, using deltaTime as its
            // step, unlike Unity, which runs it zero or more times per frame on its own fixed
            // timestep.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0) {
                SendAll("FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            SendAll("Update");
            foreach (var r in routines.ToArray()) {
                // Any yielded value but an AsyncOperation, such as a WaitForSeconds, resumes the
                // routine on the next frame, unlike Unity, which waits out the time.
                var wait = r.steps.Current as AsyncOperation;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (wait == null || wait.isDone) { routines.Remove(r); Step(r); }
            }
            foreach (var p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToArray()) {
                invokes.Remove(p);
                if (p.owner) Send(p.owner, p.method);
            }
            SendAll("LateUpdate");
            foreach (var go in doomed.ToArray()) {
                go.transform.parent = null;
                go.sceneData?.roots.Remove(go);
                Kill(go);
            }
            doomed.Clear();
        }

        static void SendAll(string message) {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static void Step(Routine r) {
            try {
                if (r.steps.MoveNext()) routines.Add(r);
            }
            catch (Exception e) { Print(e); }
        }

        /// <summary>Awake and OnEnable as an object becomes active; Start waits for the next frame.</summary>
        internal static void Wake(Component c) {
            if (c is MonoBehaviour b) {
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && b) Send(b, "OnEnable");
            }
            else if (c is AudioSource a && a.playOnAwake) a.Play();
        }

        /// <summary>Calls a script's method by name, private ones too, the most derived first; an exception
        /// is printed as the console would and play goes on.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args) {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m)) {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Print(e.InnerException); }
        }

        static void Print(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message}");

        /// <summary>OnDisable for what was active, then the object and its children are gone.</summary>
        static void Kill(GameObject go) {
            if (go.activeInHierarchy) go.Activate(false);
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            objects.Remove(go);
            foreach (var b in go.components.OfType<MonoBehaviour>()) behaviours.Remove(b);
        }

        internal static void Load(string name, LoadSceneMode mode) {
            if (!builders.TryGetValue(name, out var builder)) {
                Console.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) Unload(s);
            var data = new SceneData { name = name };
            scenes.Add(data);
            building = data;
            try { builder(); } finally { building = null; }
            foreach (var root in data.roots.ToArray()) if (root.activeSelf) root.Activate(true);
            SceneManager.Loaded(new Scene(data), mode);
        }

        internal static void Unload(SceneData data) {
            foreach (var root in data.roots.ToArray()) Kill(root);
            scenes.Remove(data);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>Done at once: scenes load and unload within the call.</summary>
    public class AsyncOperation {
        public bool isDone => true;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public enum KeyCode { Space, Escape }

    /// <summary>Fed by the host: a key or button pressed is down during the next frame; the mouse button
    /// is held from press to release, with Down and Up each true for one frame.</summary>
    public static class Input {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
        static bool mouseHeld, mouseWas, mouseNow;
        public static Vector3 mousePosition { get; set; }

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void Press(string name) => pressed.Add(name);
        public static void SetMouseButton(bool held) => mouseHeld = held;

        internal static void NextFrame() {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            mouseWas = mouseNow;
            mouseNow = mouseHeld;
        }

        internal static void Clear() {
            axes.Clear(); pressed.Clear(); down.Clear();
            mouseHeld = mouseWas = mouseNow = false;
            mousePosition = Vector3.zero;
        }

        /// <summary>
        /// The value set by a command comes back at once, unlike Unity, where keyboard axes ramp
        /// toward their target by sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string name) => down.Contains(name);
        /// <summary>
        /// Only button 0 is fed; any other button reads false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseNow;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseNow && !mouseWas;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseWas && !mouseNow;
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public GameObject[] GetRootGameObjects() => data.roots.ToArray();
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager {
        /// <summary>Sent after the scene's Awake and OnEnable.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Loaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes[index]);
        /// <summary>
        /// The scene is built and active before this returns, unlike Unity, where LoadScene
        /// completes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.Load(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            Engine.Load(sceneName, mode);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) {
            if (scene.data != null) Engine.Unload(scene.data);
            return new AsyncOperation();
        }
    }
}
