// Stand-in for Unity's player loop (engine not rebuilt): a fixed simulated frame of 1/30 s that runs
// Start/Update/LateUpdate, coroutines, Invoke timers, deferred Destroy and scene loads. FrameLoop is the
// stand-in's own hook for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static List<Action> s_posted = new List<Action>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static string s_dataPath;
        internal static string s_activeScene = "";
        internal static AsyncOperation s_pendingLoad;
        internal static string s_pendingScene;

        // Errors thrown by game code inside messages, coroutines and posted actions (logged, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        public static Action<string> QuitHandler;

        public static int FrameCount { get; private set; }

        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA");
                    s_dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "gamedata" : env);
                }
                Directory.CreateDirectory(s_dataPath);
                return s_dataPath;
            }
            set { s_dataPath = value == null ? null : Path.GetFullPath(value); }
        }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes.RemoveAll(p => p.Key == name);
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < s_scenes.Count ? s_scenes[index].Key : null;
        }

        internal static int SceneIndex(string name)
        {
            return s_scenes.FindIndex(p => p.Key == name);
        }

        public static void Post(Action action)
        {
            lock (s_posted)
            {
                s_posted.Add(action);
            }
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // Destroys every object and clears time, scenes, timers and posted work.
        public static void Reset()
        {
            foreach (GameObject go in s_roots.ToArray())
            {
                DestroyNow(go);
            }
            s_objects.Clear();
            s_roots.Clear();
            lock (s_posted)
            {
                s_posted.Clear();
            }
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_scenes.Clear();
            s_activeScene = "";
            s_pendingLoad = null;
            s_pendingScene = null;
            Errors.Clear();
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Steps frames until done() or the time is up; answers done().
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!done())
            {
                if (Time.realtimeSinceStartup >= end)
                {
                    return false;
                }
                Step();
            }
            return true;
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            int fixedSteps = Time.FixedSteps();
            Input.BeginFrame();

            List<Action> posted;
            lock (s_posted)
            {
                posted = s_posted;
                s_posted = new List<Action>();
            }
            foreach (Action a in posted)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }

            // Objects made by a Start (a scene's first frame opening panels) start in the same
            // frame, before any Update, as in Unity.
            List<Behaviour> behaviours = ActiveBehaviours();
            bool starting = true;
            while (starting)
            {
                starting = false;
                foreach (Behaviour b in behaviours)
                {
                    if (!b.m_started && b.isActiveAndEnabled && !b.m_destroyed)
                    {
                        b.m_started = true;
                        starting = true;
                        Messages.Lifecycle(b, "Start");
                    }
                }
                if (starting)
                {
                    behaviours = ActiveBehaviours();
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed)
                {
                    // Each behaviour runs all its FixedUpdate calls and then its Update before the
                    // next behaviour is visited, so one script's Update can come before another
                    // script's FixedUpdate in the same frame. Unity runs every FixedUpdate of the
                    // frame before any Update.
                    for (int i = 0; i < fixedSteps; i++)
                    {
                        Messages.Lifecycle(b, "FixedUpdate");
                    }
                    Messages.Lifecycle(b, "Update");
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (Behaviour b in behaviours)
            {
                if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed)
                {
                    Messages.Lifecycle(b, "LateUpdate");
                }
            }
            RunCoroutines(true);
            RunDestroys();
            RunSceneLoad();
            Input.EndFrame();
        }

        static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_awoken)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_objects.Where(g => !g.m_destroyed).ToArray();
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            s_roots.Add(go);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
            {
                s_roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        // Runs Awake (once) and OnEnable on a component of an active object.
        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_destroyed)
            {
                return;
            }
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Messages.Lifecycle(b, "Awake");
            }
            if (b.m_enabled && !b.m_onEnableCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                CallEnable(b);
            }
        }

        internal static void CallEnable(Behaviour b)
        {
            b.m_onEnableCalled = true;
            Messages.Lifecycle(b, "OnEnable");
        }

        internal static void CallDisable(Behaviour b)
        {
            if (b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Messages.Lifecycle(b, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_isAsset)
            {
                return;
            }
            if (active)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        Awaken(c);
                    }
                }
            }
            else
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        CallDisable(b);
                    }
                }
                foreach (Coroutine co in s_coroutines.Where(co => co.m_owner.gameObject == go).ToArray())
                {
                    co.m_done = true;
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf && child.gameObject.activeInHierarchy == active)
                {
                    ActivationChanged(child.gameObject, active);
                }
            }
        }

        // Coroutines ------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return c;
            }
            s_coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (c.m_owner == owner && which(c))
                {
                    c.m_done = true;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_owner.m_destroyed)
                {
                    continue;
                }
                if (c.m_endOfFrame != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame && c.m_frame >= FrameCount)
                {
                    continue;
                }
                if (!c.Ready())
                {
                    continue;
                }
                Resume(c);
            }
            s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
        }

        static void Resume(Coroutine c)
        {
            try
            {
                c.Advance();
            }
            catch (Exception e)
            {
                c.m_done = true;
                Report(e);
            }
        }

        // Invoke timers ----------------------------------------------------------------------------

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Rate;
            public bool Cancelled;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, time), Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_invokes)
            {
                if (e.Owner == owner && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Any(e => !e.Cancelled && e.Owner == owner && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.Cancelled || e.Owner.m_destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Time.time + 1e-5f < e.Due || !e.Owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    e.Cancelled = true;
                }
                MethodInfo m = Messages.Find(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                Messages.Call(e.Owner, m, null);
            }
            s_invokes.RemoveAll(e => e.Cancelled);
        }

        // Destroy ---------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in s_destroys.ToArray())
            {
                if (p.Value <= Time.time + 1e-5f)
                {
                    s_destroys.Remove(p);
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (!ReferenceEquals(t.m_parent, null))
                {
                    t.m_parent.m_children.Remove(t);
                }
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            s_roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !b.m_destroyed)
            {
                CallDisable(b);
                if (b.m_awoken)
                {
                    Messages.Lifecycle(b, "OnDestroy");
                }
            }
            c.m_destroyed = true;
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == c)
                {
                    co.m_done = true;
                }
            }
        }

        // Scenes ----------------------------------------------------------------------------------

        internal static AsyncOperation RequestScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            s_pendingScene = name;
            s_pendingLoad = new AsyncOperation();
            // Progress jumps straight to 0.9. The whole scene is built in one go at the end of the
            // current Step, or at once from LoadScene, as soon as allowSceneActivation is true.
            // Unity instead loads the scene gradually in the background.
            s_pendingLoad.m_progress = 0.9f;
            return s_pendingLoad;
        }

        // Loads a scene at once (the host's first scene, tests).
        public static void LoadScene(string name)
        {
            if (RequestScene(name) != null)
            {
                RunSceneLoad();
            }
        }

        public static string ActiveScene
        {
            get { return s_activeScene; }
        }

        static void RunSceneLoad()
        {
            AsyncOperation op = s_pendingLoad;
            if (op == null || !op.allowSceneActivation)
            {
                return;
            }
            string name = s_pendingScene;
            s_pendingLoad = null;
            s_pendingScene = null;
            foreach (GameObject go in s_roots.ToArray())
            {
                if (!go.m_keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            s_activeScene = name;
            int index = SceneIndex(name);
            try
            {
                s_scenes[index].Value();
            }
            catch (Exception e)
            {
                Report(e);
            }
            op.m_progress = 1f;
            op.m_isDone = true;
            foreach (GameObject go in s_roots.ToArray())
            {
                if (go.m_keepOnLoad && go.activeInHierarchy)
                {
                    go.BroadcastMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_end;

        public WaitForSecondsRealtime(float time)
        {
            m_end = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_end - 1e-5f; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Coroutine.Ready has no case for this type, so a coroutine that yields it resumes in the next
    /// frame's coroutine pass after Update. In Unity it resumes after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float m_progress;
        internal bool m_isDone;

        public bool allowSceneActivation { get; set; } = true;

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            get { return m_progress; }
        }

        /// <summary>
        /// Only stored and never read here. Unity uses it to order pending async operations.
        /// </summary>
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal bool m_endOfFrame;
        internal int m_frame;
        object m_wait;
        float m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal bool Ready()
        {
            if (m_wait is WaitForSeconds)
            {
                return Time.time + 1e-5f >= m_until;
            }
            CustomYieldInstruction custom = m_wait as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            AsyncOperation op = m_wait as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            Coroutine other = m_wait as Coroutine;
            if (other != null)
            {
                return other.m_done;
            }
            return true;
        }

        internal void Advance()
        {
            m_wait = null;
            m_endOfFrame = false;
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                if (!top.MoveNext())
                {
                    m_stack.Pop();
                    continue;
                }
                object cur = top.Current;
                IEnumerator nested = cur as IEnumerator;
                if (nested != null && !(cur is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = cur;
                m_frame = FrameLoop.FrameCount;
                WaitForSeconds wfs = cur as WaitForSeconds;
                if (wfs != null)
                {
                    m_until = Time.time + wfs.m_seconds;
                }
                m_endOfFrame = cur is WaitForEndOfFrame;
                return;
            }
            m_done = true;
        }
    }

    public static class Time
    {
        static float s_timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Every Step adds exactly FrameTime here, so this value follows simulated frames and not
        /// the wall clock as Unity's does. With timeScale 1, deltaTime is always 1/30.
        /// WaitForSecondsRealtime and RunUntil's maxSeconds therefore count frames: for example, 1
        /// s is 30 Steps.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        // The project's fixed time step; FixedUpdate runs once for each step the game time passes.
        public static float fixedDeltaTime { get; set; } = 0.01f;
        static double s_fixedTime;
        static double s_gameTime;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Advance(float frame)
        {
            deltaTime = frame * s_timeScale;
            time += deltaTime;
            s_gameTime += deltaTime;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            realtimeSinceStartup += frame;
        }

        internal static int FixedSteps()
        {
            int steps = (int)Math.Floor((s_gameTime - s_fixedTime) / fixedDeltaTime + 1e-6);
            s_fixedTime += steps * (double)fixedDeltaTime;
            return steps;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            s_fixedTime = 0;
            s_gameTime = 0;
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
        }
    }
}
