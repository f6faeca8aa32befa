// Stand-in for the Unity engine: the frame loop, time, input, scenes, prefs, logging and the
// application. Not Unity's code; written from the game's calls. `Host` is not Unity's API: it is
// the host-facing side that a real engine keeps to itself (registering scenes, running frames,
// delivering the player's input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        internal class PendingInvoke { public MonoBehaviour target; public string method; public float due; }

        public static float FrameTime = 1f / 60f;
        public static TextWriter Log = Console.Out;
        /// <summary>Exceptions thrown by scripts: logged and kept here, and the frame goes on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static int? pendingScene;
        static AsyncOperation pendingAsync;
        static int asyncFrames;

        public static int ActiveScene { get; private set; } = -1;

        /// <summary>A first launch: as Relaunch, with nothing stored, no scene registered and the random seed 0.</summary>
        public static void Reset()
        {
            Relaunch();
            scenes.Clear(); Errors.Clear();
            PlayerPrefs.DeleteAll(); Random.InitState(0);
        }

        /// <summary>
        /// A new launch of the app: every object goes, kept ones too, and the engine and the scripts'
        /// static fields start afresh, as in a new process; the registered scenes and what PlayerPrefs
        /// stored stay.
        /// </summary>
        public static void Relaunch()
        {
            building = 0;
            foreach (var go in liveObjects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            liveObjects.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear();
            pendingWake.Clear();
            pendingScene = null; pendingAsync = null; ActiveScene = -1;
            Time.Reset(); Input.Reset();
            DG.Tweening.DOTween.Clear();
            Physics.Clear();
            foreach (var (field, value) in launchStatics)
                field.SetValue(null, value == null || value is string || value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType()));
        }

        // The scripts' static fields as a new process starts them (a collection starts empty), taken
        // before any script has run; Relaunch puts them back.
        static readonly List<(FieldInfo, object)> launchStatics = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(Host).Assembly.GetName().Name))
            .SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(MonoBehaviour)))
            .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        internal static int SceneIndex(string name) => scenes.First(s => s.Value.name == name).Key;

        /// <summary>Runs the action as a scene file's load: objects made in it wake only when it ends.</summary>
        public static void Build(Action build) { BeginBuild(); try { build(); } finally { EndBuild(); } }

        /// <summary>Takes a hierarchy out of the scene: it is an asset now, and no message runs on it.</summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isPrefab = true;
                liveObjects.Remove(t.gameObject);
                pendingWake.Remove(t.gameObject);
            }
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            foreach (var mb in Behaviours())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start", null) is IEnumerator routine) mb.StartCoroutine(routine);
                }
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
            foreach (var animator in liveObjects.ToArray().SelectMany(go => go.components.OfType<Animator>()).ToList())
                if (animator.isActiveAndEnabled) animator.FireEvents();
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(inv);
                if (inv.target) Call(inv.target, inv.method, null, true);
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            // Physics runs once a frame here, after LateUpdate, while Unity simulates in fixed
            // steps before Update.
            Physics.Step();
            RunCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0]; destroyQueue.RemoveAt(0);
                if (o) o.DestroyNow();
            }
            if (pendingAsync != null && ++asyncFrames >= 5) { pendingScene = SceneIndex(pendingName); }
            else if (pendingAsync != null) pendingAsync.progress = Math.Min(0.9f, asyncFrames * 0.2f);
            if (pendingScene.HasValue) LoadNow(pendingScene.Value);
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        // ---- input the player gives
        public static void PointerDown(Vector2 pos) { Input.mousePosition = pos; Input.pendingDown = true; }
        public static void PointerMove(Vector2 pos) { Input.mousePosition = pos; }
        public static void PointerUp() { Input.pendingUp = true; }
        public static void Tap(Vector2 pos) { PointerDown(pos); Step(); PointerUp(); Step(); }
        public static void Swipe(Vector2 from, Vector2 to)
        {
            PointerDown(from); Step();
            for (int i = 1; i <= 5; i++) { PointerMove(Vector2.Lerp(from, to, i / 5f)); Step(); }
            PointerUp(); Step();
        }
        public static void PressKey(string key) { Input.pendingKeys.Add(key); }

        // ---- scenes
        static string pendingName;
        internal static void RequestLoad(int index) => pendingScene = index;
        internal static AsyncOperation RequestLoadAsync(string name)
        {
            pendingName = name; asyncFrames = 0;
            return pendingAsync = new AsyncOperation();
        }

        static void LoadNow(int index)
        {
            pendingScene = null;
            var op = pendingAsync; pendingAsync = null;
            foreach (var go in liveObjects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            coroutines.RemoveAll(c => !c.owner);
            Log.WriteLine($"[scene] load {index} \"{scenes[index].name}\"");
            ActiveScene = index;
            Build(scenes[index].build);
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        // ---- object lifecycle
        internal static void BeginBuild() => building++;
        internal static void EndBuild()
        {
            if (--building > 0) return;
            var list = pendingWake.ToList(); pendingWake.Clear();
            foreach (var go in list)
                if (Live(go) && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) Wake(c);
        }

        internal static void Register(GameObject go)
        {
            liveObjects.Add(go);
            if (building > 0) pendingWake.Add(go);
        }

        internal static bool Live(GameObject go) => !go.isPrefab && !go.destroyed && building == 0;

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (active) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable", null); }
                else if (mb.awoken && mb.enabled)
                {
                    Call(mb, "OnDisable", null);
                    foreach (var co in coroutines) if (co.owner == mb) co.done = true;
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        static List<MonoBehaviour> Behaviours() =>
            liveObjects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().ToList();

        /// <summary>Calls a message by name on a behaviour, private or public; a missing one is skipped.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg, bool required = false)
        {
            if (mb.destroyed) return null;
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null)
            {
                if (required) Log.WriteLine($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called.");
                return null;
            }
            try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Log.WriteLine($"[error] {mb.GetType().Name}.{name}: {e.InnerException}");
                return null;
            }
        }

        // ---- coroutines
        internal static void Resume(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done && co.stack.Count > 0)
            {
                if (!co.owner) { co.done = true; break; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Errors.Add(e); Log.WriteLine($"[error] coroutine: {e}"); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                co.waitingOn = y ?? "frame";
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner) continue;
                object w = co.waitingOn;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is WaitForSeconds ? Time.time + 1e-5f >= co.waitUntil
                    : w is AsyncOperation op ? op.isDone
                    : w is Coroutine other ? other.done
                    : !(w is WaitForEndOfFrame);
                if (ready) Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Always equal to deltaTime in this stub; Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = 0; frameCount = 0; timeScale = 1; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, assignable fields in this stub, whereas Unity reports the real
        /// display's size through read-only properties.
        /// </summary>
        public static int width = 414;
        public static int height = 896;
    }

    public static class Input
    {
        internal static bool pendingDown, pendingUp, held, down;
        internal static readonly HashSet<string> pendingKeys = new HashSet<string>(), keys = new HashSet<string>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is tracked in this stub, so any other button reads as never pressed,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(string key) => keys.Contains(key);
        internal static void BeginFrame()
        {
            down = pendingDown;
            if (down) held = true;
            if (pendingUp) held = false;
            pendingDown = pendingUp = false;
            keys.UnionWith(pendingKeys); pendingKeys.Clear();
        }
        internal static void EndFrame() { down = false; keys.Clear(); }
        internal static void Reset() { pendingDown = pendingUp = held = down = false; keys.Clear(); pendingKeys.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at false in this stub, so editor-only branches never run.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>The game's data folder: the working folder here.</summary>
        public static string dataPath => Directory.GetCurrentDirectory();
        /// <summary>Nothing is rendered, so the capture is a blank image of the screen's size times superSize.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var tex = new Texture2D(Screen.width * superSize, Screen.height * superSize, TextureFormat.RGB24, false);
            File.WriteAllBytes(filename, tex.EncodeToPNG());
            Debug.Log("[screenshot] " + filename + " " + tex.width + "x" + tex.height);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message);
        /// <summary>
        /// Writes the same line as Log with no error mark and adds nothing to Host.Errors, unlike
        /// Unity, which logs it as an error.
        /// </summary>
        public static void LogError(object message) => Host.Log.WriteLine(message);
    }

    /// <summary>Kept in memory for the run, as the host's storage.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The load happens at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
        /// <summary>Progress rises over a few frames; the scene then loads at the end of a frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.RequestLoadAsync(sceneName);
    }
}
