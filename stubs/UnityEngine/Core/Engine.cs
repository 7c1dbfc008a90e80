// Stand-in for Unity's player loop: the object registry, the life cycle, frames, destruction,
// scene loading and assets. The host (or a test) drives it with Step/Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> ScriptableObjects = new List<ScriptableObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> assets = new List<Object>();
        static List<MonoBehaviour> sceneBuild;
        static int assetDepth;
        static string pendingScene;
        static float fixedAccumulator;

        /// <summary>Where the game's log goes; the host prints it, a test may read it.</summary>
        public static event Action<LogType, string> LogReceived;
        internal static void Log(LogType type, string message)
        {
            if (LogReceived != null) LogReceived(type, message);
            else Console.WriteLine(message);
        }

        internal static bool BuildingAssets => assetDepth > 0;
        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>Builds asset objects (prefab templates): kept outside every scene, never woken or updated.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Unloads every scene object not kept by DontDestroyOnLoad and builds the named scene.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException($"Scene '{name}' is not in the build list.");
            foreach (var go in GameObjects.Where(g => g.transform.parent == null && g.sceneKind == SceneKind.Scene).ToArray())
                DestroyNow(go);
            ActiveSceneName = name;
            sceneBuild = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                var built = sceneBuild;
                sceneBuild = null;
                foreach (var mb in built.Where(m => !m.destroyed && m.gameObject.activeInHierarchy)) Wake(mb);
                foreach (var go in GameObjects.ToArray()) go.wasActive = go.activeInHierarchy;
            }
        }
        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Clears the whole world: every object, asset, time and input state. For a fresh start in tests.</summary>
        public static void Reset()
        {
            foreach (var go in GameObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            foreach (var a in assets.Concat(ScriptableObjects))
            {
                a.destroyed = true;
                if (a is GameObject g) foreach (var c in g.components) c.destroyed = true;
            }
            assets.Clear();
            GameObjects.Clear(); behaviours.Clear(); Coroutines.Clear(); destroyQueue.Clear();
            ScriptableObjects.Clear(); scenes.Clear(); pendingScene = null; ActiveSceneName = ""; fixedAccumulator = 0f;
            Resources.Clear();
            LogReceived = null;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go) => GameObjects.Add(go);

        /// <summary>Every live, active scene object, each root followed by its children in hierarchy order.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
            => GameObjects.Where(g => g.transform.parent == null).ToArray().SelectMany(r => r.SelfAndDescendants()).Where(g => g.activeInHierarchy);
        internal static void RegisterAsset(Object asset) => assets.Add(asset);

        /// <summary>Brings a hierarchy built outside the world (an Instantiate copy) into it, waking what is active.</summary>
        internal static void Adopt(GameObject root)
        {
            var all = root.SelfAndDescendants().ToArray();
            foreach (var go in all) Register(go);
            var mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            behaviours.AddRange(mbs);
            if (sceneBuild != null) { sceneBuild.AddRange(mbs); return; }
            foreach (var go in all) go.wasActive = go.activeInHierarchy;
            foreach (var mb in mbs) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (c.gameObject.IsAsset) return;
            behaviours.Add(mb);
            if (sceneBuild != null) { sceneBuild.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void UpdateEnabled(MonoBehaviour mb)
        {
            if (mb.gameObject == null || mb.gameObject.IsAsset || sceneBuild != null) return;
            if (mb.enabled && mb.gameObject.activeInHierarchy) Wake(mb);
            else Sleep(mb);
        }

        /// <summary>Runs the life-cycle calls for objects whose active-in-hierarchy state changed.</summary>
        internal static void UpdateActivation(GameObject root)
        {
            if (root.IsAsset || sceneBuild != null) return;
            foreach (var go in root.SelfAndDescendants().ToArray())
            {
                bool now = go.activeInHierarchy;
                if (now == go.wasActive) continue;
                go.wasActive = now;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now) Wake(mb);
                    else
                    {
                        Sleep(mb);
                        foreach (var c in mb.coroutines.ToArray()) c.Finish();
                    }
                }
                if (!now) Physics.OnDeactivated(go);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a Unity message on a behaviour. A method that returns IEnumerator starts as a coroutine.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg))) return false;
                var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
        static void Call(MonoBehaviour mb, string name) => Send(mb, name);

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void StartPhase()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && Live(mb))
                    {
                        mb.started = true;
                        any = true;
                        Call(mb, "Start");
                    }
            }
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, message);
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var co in Coroutines.ToArray())
                if (!co.done && co.Ready(phase)) co.Step();
        }

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            StartPhase();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.inFixedStep = false;
                StartPhase();
            }
            EventSystems.EventSystem.Process();
            StartPhase();
            Each("Update");
            RunCoroutines(Phase.Update);
            Each("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            // Objects destroyed with no delay are removed only after the end-of-frame coroutines
            // have run, so those coroutines still see them alive. Unity destroys them before
            // rendering, which is ahead of WaitForEndOfFrame.
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.frameStep));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Sends OnApplicationPause/OnApplicationQuit to every live behaviour, as the OS does.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray()) if (Live(mb)) Send(mb, "OnApplicationPause", paused);
            foreach (var mb in behaviours.ToArray()) if (Live(mb)) Send(mb, "OnApplicationFocus", !paused);
        }
        public static void SendApplicationQuit()
        {
            foreach (var mb in behaviours.ToArray()) if (Live(mb)) Send(mb, "OnApplicationQuit");
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void ProcessDestroyQueue()
        {
            foreach (var item in destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(item);
                if (item.obj) DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var g in go.SelfAndDescendants().Reverse().ToArray())
                    {
                        foreach (var c in g.components.ToArray()) DestroyComponent(c);
                        g.destroyed = true;
                        GameObjects.Remove(g);
                    }
                    go.transform.parentTrans?.children.Remove(go.transform);
                    go.transform.parentTrans = null;
                    break;
                case Transform t: DestroyNow(t.gameObject); break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable"); Send(so, "OnDestroy");
                    so.destroyed = true;
                    ScriptableObjects.Remove(so);
                    break;
                default: obj.destroyed = true; break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                foreach (var co in mb.coroutines.ToArray()) co.Finish();
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            if (c is Collider col) Physics.OnDeactivated(col.gameObject);
            c.destroyed = true;
        }

        internal static bool Send(ScriptableObject so, string name)
        {
            var m = so.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            if (m == null) return false;
            try { m.Invoke(so, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void OnScriptableObjectCreated(ScriptableObject so)
        {
            if (!BuildingAssets) ScriptableObjects.Add(so);
            else assets.Add(so);
            InitSerializedFields(so);
            Send(so, "Awake");
            Send(so, "OnEnable");
        }
        internal static void Keep(ScriptableObject so) { if (!ScriptableObjects.Contains(so)) ScriptableObjects.Add(so); }

        /// <summary>Unity's serializer never leaves a serialized string, list, array or serializable class null.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            // Nesting stops after eight levels here (depth 0 to 7). Unity's serializer stops at a
            // depth of ten.
            if (depth > 7) return;
            foreach (var f in FieldRules.SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (FieldRules.IsList(t)) value = Activator.CreateInstance(t);
                else if (FieldRules.IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    InitSerializedFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }
    }
}
