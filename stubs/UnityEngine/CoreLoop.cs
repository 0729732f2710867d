// Stand-in for the Unity player's frame loop: the host's EngineLoop (Reset, Frame, Run, LevelLoader), Time,
// invokes, coroutines, deferred Destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int pendingLevel = -1;
        internal static event Action Resetting;

        /// <summary>Builds the objects of a level index when Application.LoadLevel loads it.</summary>
        public static Action<int> LevelLoader;
        /// <summary>Exceptions thrown by the game's scripts; as in Unity, the frame goes on after logging them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        public static void Reset()
        {
            foreach (var go in Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            Objects.Clear(); Behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); Errors.Clear();
            pendingLevel = -1;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
            // Random gets the same fixed seed on every reset, so runs repeat, while Unity seeds it
            // differently at each start.
            Random.seed = 12345;
            // Screen size and device type are set to fixed values here rather than read from the
            // device as in Unity.
            Screen.SetResolution(960, 640, true);
            SystemInfo.deviceType = DeviceType.Handheld;
            if (Resetting != null) Resetting();
        }

        public static void Run(float seconds, float deltaTime = 1 / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1 / 30f)
        {
            Time.Advance(deltaTime);
            foreach (var mb in Live())
                if (!mb.started) { mb.started = true; mb.Message("Start"); }
            // FixedUpdate and the physics step run once per frame with the frame's deltaTime, not
            // fixedDeltaTime, and not at all when deltaTime is zero, whereas Unity runs them in
            // fixedDeltaTime steps, zero or more times a frame.
            if (Time.deltaTime > 0f)
            {
                foreach (var mb in Live()) if (mb.started) mb.Message("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (var mb in Live()) if (mb.started) mb.Message("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in Live()) if (mb.started) mb.Message("LateUpdate");
            RunCoroutines(true);
            foreach (var go in Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed) Guard(() => c.EngineTick(Time.deltaTime));
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time + 1e-5f).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel >= 0) LoadLevelNow();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return Behaviours.ToArray().Where(mb => mb.awoken && mb.isActiveAndEnabled);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Log(e); }
        }
        static void Log(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        // As in Unity, invokes run on inactive objects too (PlayerHealth invokes EnterGameOver on the hidden player).
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.due > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
                inv.owner.Message(inv.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { c.done = true; return c; }
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)owner && (which == null || which(c))) { c.done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                // Only WaitForEndOfFrame waits for the second pass; WaitForFixedUpdate is always
                // ready, so it resumes after Update as null does, whereas Unity resumes it after
                // FixedUpdate.
                if ((c.waitingFor is WaitForEndOfFrame) != endOfFrame || !Ready(c.waitingFor)) continue;
                Step(c);
            }
        }

        static bool Ready(object w)
        {
            if (w is float) return Time.time + 1e-5f >= (float)w;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Log(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waitingFor = y is WaitForSeconds ? (object)(Time.time + ((WaitForSeconds)y).seconds) : y;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go != null)
            {
                // As in Unity, the whole hierarchy gets OnDisable before any of its components is destroyed.
                if (go.activeInHierarchy) go.SetActive(false);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.SetParent(null, false);
                Objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                if (active && mb.enabled) mb.Message("OnDisable");
                mb.Message("OnDestroy");
            }
            c.destroyed = true;
            if (mb != null)
            {
                Behaviours.Remove(mb);
                invokes.RemoveAll(i => i.owner == (object)mb);
                StopCoroutines(mb, null);
            }
        }

        static void LoadLevelNow()
        {
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (var go in Objects.ToArray()) if (go && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            destroyQueue.Clear();
            Application.loadedLevel = level;
            Time.levelLoadTime = Time.time;
            if (LevelLoader != null) LevelLoader(level);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Reset()
        {
            deltaTime = 0f; time = 0f; timeScale = 1f; frameCount = 0; realtimeSinceStartup = 0f; levelLoadTime = 0f;
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // realtimeSinceStartup is the sum of the frame steps passed to Frame, not wall-clock
            // time as in Unity, though like Unity it ignores timeScale.
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }
}
