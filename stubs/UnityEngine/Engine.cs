// Stand-in for UnityEngine (engine): the frame loop (EngineHost, stand-in only), Time, Debug, life cycle, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Stand-in only (not Unity API): drives the frame loop from outside, in simulated time.
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        [ThreadStatic] internal static (GameObject go, Type type) s_PendingComponent;
        internal static int s_Defer;
        internal static readonly System.Collections.Concurrent.ConcurrentQueue<Action> s_MainQueue = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        internal static string s_PendingScene;
        internal static LoadSceneMode s_PendingMode;
        internal static AsyncOperation s_PendingSceneOp;
        static readonly AutoResetEvent s_Io = new AutoResetEvent(false);
        static string s_DataPath, s_ResourcesRoot;
        static int s_PendingIo;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool LogEnabled { get; set; } = true;
        public static bool QuitRequested { get; internal set; }
        public static Vector3 MousePosition { get; set; }
        // This machine's address as Network.player reports it; a test changes it to switch networks.
        public static string LocalAddress { get; set; } = "127.0.0.1";
        public static int PendingIo => Volatile.Read(ref s_PendingIo);

        public static string DataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_DataPath = string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "data") : env;
                }
                return s_DataPath;
            }
            set { s_DataPath = value; PlayerPrefs.Unload(); }
        }

        public static string ResourcesRoot
        {
            get => s_ResourcesRoot ??= Path.Combine(AppContext.BaseDirectory, "Resources");
            set => s_ResourcesRoot = value;
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = s_Scenes.FindIndex(s => s.name == name);
            if (i >= 0) s_Scenes[i] = (name, build);
            else s_Scenes.Add((name, build));
        }

        public static void LoadFirstScene(string name) => LoadSceneNow(name, LoadSceneMode.Single);

        // The prefab table: build shapes the asset named name (a Resources prefab or an asset bundle's) when first loaded.
        internal static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();
        public static void RegisterPrefab(string name, Action<GameObject> build) => s_Prefabs[name] = build;

        public static void NotifyIo() => s_Io.Set();
        public static bool WaitIo(int milliseconds) => s_Io.WaitOne(milliseconds);
        internal static void BeginIo() => Interlocked.Increment(ref s_PendingIo);
        internal static void EndIo() { Interlocked.Decrement(ref s_PendingIo); NotifyIo(); }

        public static void SetMouseButton(int button, bool pressed) => Input.SetButton(button, pressed);

        public static void Reset()
        {
            s_PendingScene = null;
            s_PendingSceneOp = null;
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            Coroutines.s_All.Clear();
            s_Defer = 0;
            Resources.ClearCache();
            SortingLayer.Ids.RemoveAll(id => id != 0);
            PlayerPrefs.Unload();
            Time.Reset();
            Input.Reset();
            SceneManager.s_Active = new Scene("", -1);
            Errors.Clear();
            OpenedUrls.Clear();
            LocalAddress = "127.0.0.1";
            QuitRequested = false;
        }

        // ---- the frame ----
        public static void Step(float dt)
        {
            Time.BeginFrame(Math.Max(0f, dt));
            while (s_MainQueue.TryDequeue(out var work))
            {
                try { work(); }
                catch (Exception e) { Report(e); }
            }
            if (s_PendingScene != null)
            {
                string n = s_PendingScene;
                var op = s_PendingSceneOp;
                s_PendingScene = null;
                s_PendingSceneOp = null;
                LoadSceneNow(n, s_PendingMode);
                op?.Complete();
            }
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_EnabledState && !mb.m_Started && mb.IsAlive)
                {
                    mb.m_Started = true;
                    CallMessage(mb, "Start");
                }
            }
            int steps = 0;
            // Catch-up is capped at 1000 fixed steps, after which fixed time jumps to the frame's
            // time; Unity bounds catch-up by maximumDeltaTime, which this loop does not use.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && steps++ < 1000)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                RunMessage("FixedUpdate");
                Time.s_InFixed = false;
                Coroutines.Resume(Coroutines.Phase.Fixed);
            }
            if (steps >= 1000) Time.s_FixedTime = Time.s_Time;
            RunMessage("Update");
            RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Update);
            RunMessage("LateUpdate");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Invokes.RemoveAll(e => e.cancelled);
            Coroutines.s_All.RemoveAll(c => c.m_Done);
        }

        static void RunMessage(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_EnabledState && mb.m_Started && mb.IsAlive) CallMessage(mb, message);
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (Object.IsNull(e.owner)) { e.cancelled = true; continue; }
                if (Time.timeAsDouble + 1e-6 < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else e.cancelled = true;
                var m = FindMethod(e.owner.GetType(), e.name, null);
                if (m == null) Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.name} couldn't be called.");
                else Invoke(e.owner, m, null);
            }
        }

        static void ProcessDestroys()
        {
            var due = s_PendingDestroy.Where(p => p.due <= Time.timeAsDouble + 1e-6).ToList();
            s_PendingDestroy.RemoveAll(p => p.due <= Time.timeAsDouble + 1e-6);
            foreach (var p in due) DestroyNow(p.obj);
        }

        // ---- scenes ----
        internal static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            int index = s_Scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.InScene && !go.m_KeepOnLoad) DestroyGameObject(go);
                s_PendingDestroy.RemoveAll(p => Object.IsNull(p.obj));
                Time.s_LevelTime = 0;
                SceneManager.s_Active = new Scene(name, index);
            }
            s_Defer++;
            try
            {
                s_Scenes[index].build?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                s_Defer--;
            }
            RefreshAll();
            SceneManager.RaiseLoaded(new Scene(name, index), mode);
        }

        internal static void RefreshAll()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) RefreshTree(go);
        }

        // ---- life cycle ----
        internal static Component CreateComponent(GameObject go, Type type)
        {
            s_PendingComponent = (go, type);
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.m_GO = go;
                return c;
            }
            finally
            {
                s_PendingComponent = default;
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (s_Defer > 0 || Object.IsNull(go)) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                RefreshTree(child.m_GO);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (s_Defer > 0 || !mb.IsAlive) return;
            bool live = mb.m_GO.IsLive;
            if (live && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
                if (!mb.IsAlive) return;
                live = mb.m_GO.IsLive;
            }
            bool want = live && mb.m_Enabled;
            if (want && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!want && mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                CallMessage(mb, "OnDisable");
                if (!live) Coroutines.Stop(mb, c => true);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) DestroyBehaviours(new List<MonoBehaviour> { mb });
                    c.m_GO.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            var tree = go.Subtree(true).ToList();
            DestroyBehaviours(tree.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList());
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            foreach (var g in go.Subtree(true).ToList())
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
            }
        }

        static void DestroyBehaviours(List<MonoBehaviour> list)
        {
            foreach (var mb in list)
                if (mb.m_EnabledState && !mb.m_Destroyed) { mb.m_EnabledState = false; CallMessage(mb, "OnDisable"); }
            foreach (var mb in list)
            {
                if (mb.m_Awoken && !mb.m_DestroyCalled && !mb.m_Destroyed) { mb.m_DestroyCalled = true; CallMessage(mb, "OnDestroy"); }
                Coroutines.Stop(mb, c => true);
                foreach (var e in s_Invokes) if (ReferenceEquals(e.owner, mb)) e.cancelled = true;
            }
        }

        internal static void QuitAll()
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.IsAlive && mb.m_Awoken) CallMessage(mb, "OnApplicationQuit");
        }

        // ---- Unity messages: private methods found by reflection, cached per type ----
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && (best == null || arg == null)) best = m;
                    else if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) { best = m; break; }
                    else if (ps.Length == 1 && arg == null && !ps[0].ParameterType.IsValueType && best == null) best = m;
                }
            }
            s_Methods[key] = best;
            return best;
        }

        internal static void CallMessage(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message, null);
            if (m == null || m.GetParameters().Length != 0) return;
            object r = Invoke(mb, m, null);
            if (r is IEnumerator e && mb.IsAlive) mb.StartCoroutine(e);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Debug.LogException(e);
        }
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_Real, s_LevelTime, s_FixedTime;
        internal static bool s_InFixed;
        static float s_Delta, s_UnscaledDelta;

        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static double timeAsDouble => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// This is the last frame's delta, not a delta smoothed over several frames as in Unity.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        /// <summary>
        /// This advances by the simulated dt passed to EngineHost.Step, not by wall-clock time as
        /// in Unity; WaitForSecondsRealtime waits on this same clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Real;
        public static float timeSinceLevelLoad => (float)s_LevelTime;
        public static float fixedTime => (float)s_FixedTime;
        /// <summary>
        /// This is the scaled fixed time, equal to fixedTime; Unity's value is not affected by
        /// timeScale.
        /// </summary>
        public static float fixedUnscaledTime => (float)s_FixedTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static bool inFixedTimeStep => s_InFixed;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDelta = dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
            s_Unscaled += dt;
            s_Real += dt;
            s_LevelTime += s_Delta;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Real = s_LevelTime = s_FixedTime = 0;
            s_Delta = s_UnscaledDelta = 0;
            s_InFixed = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub; Unity gives false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message, string prefix)
        {
            string text = message == null ? "Null" : message.ToString();
            if (EngineHost.LogEnabled) Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) => Write(LogType.Log, message, "");
        /// <summary>
        /// The context object is dropped here; Unity uses it to link the message to that object in
        /// the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message, "Warning: ");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message, "Error: ");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, "Exception: ");
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, "Assertion failed: "); }
        /// <summary>
        /// DrawLine and Break do nothing here; Unity draws the line in the Scene view and pauses
        /// the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void Break() { }
    }

    // ---- coroutines ----
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Real + waitTime;
                if (Time.s_Real + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_Done;
        public bool isDone => m_Done;
        /// <summary>
        /// Only 0 or 1 here; Unity reports intermediate progress while loading.
        /// </summary>
        public virtual float progress => m_Done ? 1f : 0f;
        /// <summary>
        /// This is only stored: a pending scene loads at the next Step even when it is false,
        /// whereas Unity holds activation, with progress at 0.9, until it turns true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_Done = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal void Finish() { m_Done = true; m_Stack.Clear(); }
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.IsAlive || !owner.m_GO.IsLive)
            {
                string n = owner.IsAlive ? owner.m_GO.name : "null";
                EngineHost.Report(new InvalidOperationException($"Coroutine couldn't be started because the the game object '{n}' is inactive!"));
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in s_All)
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c)) c.Finish();
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.Finish();
                    EngineHost.Report(e);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count > 0) continue;
                    co.Finish();
                    // A coroutine waiting on this one (yield return StartCoroutine(...)) goes on in the same frame.
                    foreach (var waiter in s_All.ToArray())
                        if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, co) && waiter.m_Owner.IsAlive && waiter.m_Owner.m_GO.IsLive)
                            Advance(waiter);
                    return;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = cur;
                co.m_YieldFrame = Time.frameCount;
                if (cur is WaitForSeconds w) co.m_WaitUntil = Time.timeAsDouble + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.m_Wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine other: return phase == Phase.Update && other.m_Done;
                case WaitForSeconds _: return phase == Phase.Update && Time.frameCount > co.m_YieldFrame && Time.timeAsDouble + 1e-5 >= co.m_WaitUntil;
                case AsyncOperation op: return phase == Phase.Update && Time.frameCount > co.m_YieldFrame && op.isDone;
                default: return phase == Phase.Update && Time.frameCount > co.m_YieldFrame;
            }
        }

        internal static void Resume(Phase phase)
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (!co.m_Owner.IsAlive || !co.m_Owner.m_GO.IsLive) { co.Finish(); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
    }
}
