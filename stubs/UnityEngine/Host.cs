// Stand-in for Unity's engine: the host's frame loop (Unity messages found by reflection,
// coroutines, Invoke, delayed Destroy, scene loading through builders the host registers).
// Unity itself is not on these machines; the example and the tests drive frames through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        private static readonly List<(float time, Action action)> timers = new List<(float, Action)>();
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static string pendingScene;
        internal static int building;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action<string> Logged;
        public static event Action FrameEnded;
        public static bool InFrame { get; private set; }
        public static string ActiveScene { get; private set; } = "";

        #region Host API

        /// <summary>Clears the scene, PlayerPrefs, time, scene builders and the log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            timers.Clear();
            loads.Clear();
            scenes.Clear();
            pendingScene = null;
            building = 0;
            ActiveScene = "";
            Log.Clear();
            Exceptions.Clear();
            PlayerPrefs.DeleteAll();
            Time.ResetClock();
        }

        /// <summary>Creates objects as a scene load does: Awake and OnEnable wait until the action returns.</summary>
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject go in objects.ToArray()) Refresh(go);
            }
        }

        /// <summary>Turns an object into a prefab asset: out of the scene, never updated; Instantiate makes live copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (GameObject g in go.Tree(true))
            {
                g.isPrefab = true;
                objects.Remove(g);
            }
            return go;
        }

        /// <summary>Loads an asset as Unity does: its serialized values are filled before Awake and OnEnable.</summary>
        public static T CreateAsset<T>(Action<T> fill) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = typeof(T).Name;
            fill(asset);
            Message(asset, "Awake");
            Message(asset, "OnEnable");
            return asset;
        }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime));

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                List<Behaviour> live = LiveBehaviours();
                foreach (Behaviour b in live)
                {
                    if (!b.started && Alive(b))
                    {
                        b.started = true;
                        if (Message(b, "Start") is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
                    }
                }
                // FixedUpdate and WaitForFixedUpdate resume exactly once per frame whenever
                // timeScale is above zero, with no fixed-step accumulator. Unity instead runs them
                // zero or more times per frame, according to the scaled time elapsed and
                // Time.fixedDeltaTime.
                if (Time.timeScale > 0f)
                {
                    foreach (Behaviour b in live) if (Alive(b)) Message(b, "FixedUpdate");
                    Resume(WaitKind.Fixed);
                }
                foreach (Behaviour b in live) if (Alive(b)) Message(b, "Update");
                RunInvokes();
                Resume(WaitKind.Frame);
                foreach (Behaviour b in live) if (Alive(b)) Message(b, "LateUpdate");
                foreach (var timer in timers.Where(t => t.time <= Time.time).ToList())
                {
                    timers.Remove(timer);
                    Call(timer.action);
                }
                Resume(WaitKind.EndOfFrame);
                Call(() => FrameEnded?.Invoke());
                foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
                pendingDestroy.Clear();
                AdvanceLoads();
            }
            finally
            {
                InFrame = false;
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        internal static void After(float seconds, Action action) => timers.Add((Time.time + seconds, action));

        internal static void Write(string line)
        {
            Log.Add(line);
            Logged?.Invoke(line);
        }

        #endregion

        #region Messages

        private static bool Alive(Behaviour b) => b && b.enabledValue && b.gameObject.activeInHierarchy;

        private static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is Behaviour b && b.enabledValue) list.Add(b);
            }
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            }
            methods[(type, name, args)] = found;
            return found;
        }

        /// <summary>Calls a Unity message (or SendMessage target) by name; false when there is none.</summary>
        internal static object Message(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            return Call(() => m.Invoke(target, null));
        }

        internal static bool Message(Object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m != null)
            {
                Call(() => m.Invoke(target, new[] { value }));
                return true;
            }
            m = FindMethod(target.GetType(), name, 0);
            if (m == null) return false;
            Call(() => m.Invoke(target, null));
            return true;
        }

        private static object Call(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                Write("[Exception] " + inner.GetType().Name + ": " + inner.Message + "\n" + Where(inner));
                return null;
            }
        }

        private static string Where(Exception e) => string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(3));

        private static void Call(Action action) => Call(() => { action(); return null; });

        /// <summary>Brings the object's tree in line with its active and enabled state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject root)
        {
            if (building > 0 || !root) return;
            List<GameObject> tree = root.Tree(true).ToList();
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && !b.awakened && b)
                    {
                        b.awakened = true;
                        Message(b, "Awake");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || !b) continue;
                    bool on = active && b.enabledValue && b.awakened;
                    if (on == b.enableCalled) continue;
                    b.enableCalled = on;
                    Message(b, on ? "OnEnable" : "OnDisable");
                }
                if (!active) StopRoutines(r => r.owner.gameObject == go);
            }
        }

        #endregion

        #region Destroy and scenes

        internal static void DestroyGameObject(GameObject go)
        {
            if (InFrame) pendingDestroy.Add(go);
            else DestroyNow(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableCalled) Message(b, "OnDisable");
                if (b.awakened) Message(b, "OnDestroy");
                StopRoutines(r => r.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        private static void DestroyNow(GameObject go)
        {
            if (!go) return;
            List<GameObject> tree = go.Tree(true).ToList();
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b && b)
                    {
                        if (b.enableCalled) Message(b, "OnDisable");
                        b.enableCalled = false;
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b && b.awakened && b) Message(b, "OnDestroy");
                }
            }
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in tree) MarkDestroyed(g);
        }

        private static void MarkDestroyed(GameObject g)
        {
            foreach (Component c in g.components) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
            routines.RemoveAll(r => r.owner.gameObject == g);
            invokes.RemoveAll(i => i.owner.gameObject == g);
        }

        internal static void RequestScene(string name)
        {
            if (InFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        private static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToArray()) DestroyNow(go);
            ActiveScene = name;
            Build(builder);
        }

        internal static void AddLoad(AsyncOperation op) => loads.Add(op);

        private static void AdvanceLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                // Progress moves in fixed steps of 0.3 per frame, capped at 0.9. From zero, a load
                // finishes on its third frame (0.3, 0.6, 0.9), and the scene is built once that
                // frame ends. In Unity, progress follows the real loading work.
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f)
                {
                    loads.Remove(op);
                    pendingScene = op.sceneName;
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal enum WaitKind { Frame, Fixed, EndOfFrame }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public string methodName;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waitingOn;
            public int frame;
            public float until;
            public bool done;
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, root = routine, methodName = methodName };
            r.handle = new Coroutine(r);
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopRoutines(Predicate<Routine> match)
        {
            foreach (Routine r in routines.Where(r => match(r)).ToArray())
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        private static void Step(Routine r)
        {
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Exceptions.Add(e);
                    Write("[Exception] " + e.GetType().Name + ": " + e.Message + "\n" + Where(e));
                    moved = false;
                    r.stack.Clear();
                    r.stack.Push(top);
                }
                if (r.done) return;
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.done = true;
                        routines.Remove(r);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.waitingOn = current;
                r.frame = Time.frameCount;
                if (current is WaitForSeconds ws) r.until = Time.time + ws.seconds;
                return;
            }
        }

        private static bool Ready(Routine r, WaitKind kind)
        {
            switch (r.waitingOn)
            {
                case WaitForFixedUpdate _:
                    return kind == WaitKind.Fixed;
                case WaitForEndOfFrame _:
                    return kind == WaitKind.EndOfFrame;
                case WaitForSeconds _:
                    return kind == WaitKind.Frame && Time.time >= r.until;
                case CustomYieldInstruction custom:
                    return kind == WaitKind.Frame && !custom.keepWaiting;
                case Coroutine c:
                    return kind == WaitKind.Frame && (c.routine == null || c.routine.done);
                case AsyncOperation op:
                    return kind == WaitKind.Frame && op.isDone;
                default:
                    return kind == WaitKind.Frame && r.frame < Time.frameCount;
            }
        }

        private static void Resume(WaitKind kind)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.done && r.owner && Ready(r, kind)) Step(r);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.due += i.repeat;
                else invokes.Remove(i);
                if (i.owner) Message(i.owner, i.method);
            }
        }

        #endregion
    }

    #region Yield instructions

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Host.Routine routine;

        internal Coroutine(Host.Routine routine)
        {
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no allowSceneActivation, completed event or
    /// priority. Its progress and isDone change only through the host's frame loop.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    #endregion
}
