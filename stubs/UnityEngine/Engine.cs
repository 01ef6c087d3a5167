// Stand-in for the engine (UnityEngine): the frame loop the host drives, messages, coroutines,
// destruction, scene loads, time, the application and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in: scene builders, prefabs and frames.</summary>
    public static class EngineHost
    {
        public static float frameLength = 1f / 60f;
        public static bool quitRequested;
        public static int frameCount;
        public static Action<string> log = Console.WriteLine;
        /// <summary>Folder that Resources.Load reads TextAssets from.</summary>
        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static bool buildingAsset;
        internal static int deferred;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static string activeScene = "";
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<(float time, Action action)> timers = new List<(float, Action)>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static string pendingScene;
        static bool inEndOfFrame;
        static int fixedSteps;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Builds an object that is an asset (no messages, not in any scene) and registers it for Resources.Load.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            buildingAsset = true;
            try
            {
                GameObject root = new GameObject(name);
                build?.Invoke(root);
                prefabs[name] = root;
                return root;
            }
            finally { buildingAsset = false; }
        }

        /// <summary>Forgets every object, scene, prefab and coroutine: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); coroutines.Clear(); prefabs.Clear(); builders.Clear(); destroyQueue.Clear(); timers.Clear();
            Physics2D.Reset(); Input.Reset(); Time.Reset();
            pendingScene = null; activeScene = ""; quitRequested = false; frameCount = 0; deferred = 0;
            Screen.width = 1280; Screen.height = 720;
        }

        /// <summary>Creates objects with Awake and OnEnable held back until all of them exist, as a scene load does.</summary>
        public static void Build(Action build)
        {
            deferred++;
            try { build(); }
            finally { deferred--; }
            if (deferred == 0) foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null).ToList()) Awaken(g);
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void LoadScene(string name) { pendingScene = name; DoSceneLoad(); }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-6f && !quitRequested; t += frameLength) Step();
        }

        public static void Step()
        {
            frameCount++;
            Input.BeginFrame();
            Time.Advance(frameLength);
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame while timeScale is above zero, whatever
                // fixedDeltaTime holds; Unity runs as many fixed steps as the scaled time since
                // the last one allows, so a frame can have none or several.
                ForEachBehaviour("FixedUpdate");
                fixedSteps++;
                // Coroutines waiting on WaitForFixedUpdate resume before Physics2D.Simulate here,
                // whereas Unity resumes them after the physics step and its collision messages.
                Resume(c => c.wait is WaitForFixedUpdate && c.fixedStep < fixedSteps);
                Physics2D.Simulate();
            }
            RunStarts();
            ForEachBehaviour("Update");
            Mouse.Update();
            Resume(c => c.frame < frameCount && Ready(c));
            foreach (var t in timers.Where(t => Time.time >= t.time).ToList()) { timers.Remove(t); t.action(); }
            ForEachBehaviour("LateUpdate");
            inEndOfFrame = true;
            Resume(c => c.wait is WaitForEndOfFrame && !(c.inEnd && c.frame == frameCount));
            inEndOfFrame = false;
            ProcessDestroys();
            if (pendingScene != null) DoSceneLoad();
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds w => Time.time >= c.resumeAt,
            Coroutine nested => nested.done,
            WaitForEndOfFrame _ => false,
            WaitForFixedUpdate _ => false,
            _ => true,
        };

        /// <summary>Runs an action once the scaled time has passed, with that frame's coroutines.</summary>
        internal static void After(float seconds, Action action) => timers.Add((Time.time + seconds, action));

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isAsset && !g.destroyed).ToList();

        static List<MonoBehaviour> LiveBehaviours() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void RunStarts()
        {
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => !b.started))
            {
                if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
                found = candidates.FirstOrDefault(m => argType == null ? m.GetParameters().Length == 0 : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)) ?? candidates.FirstOrDefault();
            }
            return methods[key] = found;
        }

        /// <summary>Calls a message by name; a returned IEnumerator runs as a coroutine. False when there is no such method.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(b.GetType(), name, withArg ? arg.GetType() : null);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && deferred == 0 && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.enabled && !b.destroyed) Call(b, "OnEnable");
            }
        }

        static void Awaken(GameObject g)
        {
            if (g.isAsset || g.destroyed || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.enabled && !b.destroyed && g.activeInHierarchy) Call(b, "OnEnable");
            }
            foreach (Animator a in g.components.OfType<Animator>().Where(a => a.enabled)) a.Fire("");
            foreach (Transform child in g.transform.children.ToList()) Awaken(child.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.isAsset || deferred > 0) return;
            if (nowActive) { Awaken(g); return; }
            foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b.enabled && b.awoken && WasActive(b.gameObject, g)) Call(b, "OnDisable");
                StopCoroutines(c => c.owner == b);
            }
        }

        // Whether obj was active before root went inactive: every object from obj up to root is active itself.
        static bool WasActive(GameObject obj, GameObject root)
        {
            for (Transform t = obj.transform; t != null; t = t.parent)
            {
                if (t.gameObject != root && !t.gameObject.activeSelf) return false;
                if (t.gameObject == root) return true;
            }
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (c.done) return;
                if (!c.routine.MoveNext()) { Finish(c); return; }
                object w = c.routine.Current;
                if (w is IEnumerator nested) w = StartCoroutine(c.owner, nested, null);
                c.wait = w;
                c.frame = frameCount;
                c.inEnd = inEndOfFrame;
                c.fixedStep = fixedSteps;
                if (w is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
            }
            catch (Exception e) { LogException(e); Finish(c); }
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.Where(ready).ToList())
            {
                if (!c.done && ready(c)) Advance(c);
            }
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList()) Finish(c);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.Where(e => e.time <= Time.time + 1e-6f).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        /// <summary>
        /// A Transform passed in only gets its destroyed flag set and stays on its object; Unity
        /// refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) ActiveChanged(g, false);
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList())
                {
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                g.transform.parent?.children.Remove(g.transform);
                g.transform.parentT = null;
                g.destroyed = true;
                objects.Remove(g);
                foreach (var p in prefabs.Where(p => p.Value == g).ToList()) prefabs.Remove(p.Key);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    if (b.enabled && b.awoken && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    StopCoroutines(x => x.owner == b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- scenes ----

        internal static void RequestScene(string name) => pendingScene = name;

        static void DoSceneLoad()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.keep)) DestroyNow(root);
            destroyQueue.RemoveAll(e => e.obj.destroyed);
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            // A name with no registered builder still clears the old scene and leaves an empty one
            // under that name; Unity logs an error for a scene it can't load and keeps the current
            // one.
            if (builders.TryGetValue(name, out Action build)) Build(build);
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = buildingAsset;
            buildingAsset = false;
            deferred++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally { deferred--; buildingAsset = wasBuilding; }
            copy.name = source.name + "(Clone)";
            if (deferred == 0) Awaken(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            GameObject c = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            c.selfActive = g.selfActive;
            map[g] = c;
            // Of a RectTransform only sizeDelta is carried over, besides local position, rotation
            // and scale; Unity's copy keeps anchors, pivot and the rest.
            if (g.transform is RectTransform rt)
            {
                c.AddComponent<RectTransform>();
                ((RectTransform)c.transform).sizeDelta = rt.sizeDelta;
            }
            map[g.transform] = c.transform;
            if (parent != null) { c.transform.parentT = parent; parent.children.Add(c.transform); }
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            c.transform.localScale = g.transform.localScale;
            foreach (Component comp in g.components.Where(x => !(x is Transform)))
            {
                Component nc = c.AddComponent(comp.GetType());
                if (comp is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[comp] = nc;
            }
            foreach (Transform child in g.transform.children) CloneTree(child.gameObject, c.transform, map);
            return c;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
                }
            }
        }

        // Copies a value the way the engine serializes it; false for values it does not serialize.
        static bool CopyValue(object v, Type type, Dictionary<object, object> map, out object result)
        {
            result = v;
            // Null stays null in the clone; Unity's serializer gives a null string, array, list or
            // serializable-class field an empty or new value instead.
            if (v == null) return !typeof(Delegate).IsAssignableFrom(type);
            if (v is Object o) { result = map.TryGetValue(o, out object m) ? m : o; return true; }
            Type vt = v.GetType();
            // Any struct is copied whole; Unity copies only struct types it can serialize.
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return true;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), vt.GetElementType(), map, out object e); copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v) { CopyValue(item, vt.GetGenericArguments()[0], map, out object e); copy.Add(e); }
                result = copy;
                return true;
            }
            if (vt.GetCustomAttribute<SerializableAttribute>() != null && !typeof(Delegate).IsAssignableFrom(vt) && !(v is IDictionary))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(vt);
                // Every field of a nested serializable object is copied, private and NonSerialized
                // ones included; Unity carries over only public or SerializeField fields that are
                // not marked NonSerialized.
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    CopyValue(f.GetValue(v), f.FieldType, map, out object e);
                    f.SetValue(copy, e);
                }
                result = copy;
                return true;
            }
            return false;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal bool done, inEnd;
        internal int frame, fixedStep;
        internal float resumeAt;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }

        /// <summary>
        /// Every frame lasts exactly EngineHost.frameLength, and realtimeSinceStartup grows by the
        /// same amount, so it follows frames rather than the wall clock as in Unity; with timeScale
        /// 0.5 and 1/60-second frames, deltaTime is about 0.0083.
        /// </summary>
        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += frame;
        }

        internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0; fixedDeltaTime = 0.02f; }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here and defaulting to a folder under the temp path; in Unity it is read-only
        /// and fixed by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "engine-data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Path.GetTempPath(), "engine-data", "StreamingAssets");
        public static string companyName { get; set; } = "DefaultCompany";
        /// <summary>
        /// Stored only; frames advance by EngineHost.frameLength, not at this rate as in Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs and raises EngineHost.quitRequested, which stops Run and the host's input loop
        /// once this frame returns; Unity's player closes the application.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.quitRequested = true; }

        /// <summary>Writes the (blank) screen as a PNG file.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, to the path exactly as given; Unity captures the
            // rendered frame after rendering and, on mobile, puts a relative name under
            // persistentDataPath.
            Texture2D shot = new Texture2D(Screen.width, Screen.height);
            shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.log(message?.ToString() ?? "Null");
        /// <summary>
        /// Empty, so no line is drawn anywhere; Unity draws these in the Scene view, and in the
        /// Game view with gizmos on.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A registered prefab, or a TextAsset from the resources folder.</summary>
        public static Object Load(string path)
        {
            // Only registered prefabs and .xml files under resourcesPath are found, the latter as
            // a new TextAsset on every call; Unity finds any asset type kept in a Resources
            // folder.
            if (EngineHost.prefabs.TryGetValue(path, out Object o)) return o;
            string file = Path.Combine(EngineHost.resourcesPath, path + ".xml");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }

        public static T[] FindObjectsOfTypeAll<T>() => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            IEnumerable<Object> all = EngineHost.objects.Where(g => !g.destroyed).SelectMany(g => g.components.Cast<Object>().Prepend(g));
            Object[] found = all.Where(type.IsInstanceOfType).ToArray();
            Array typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { current = texture; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
        public static float ambientIntensity { get; set; } = 1;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}
