// The host loop of the engine stand-in: it plays Unity's part. It keeps the scene's objects,
// calls the lifecycle messages by name (private ones too), runs coroutines and Invoke, advances
// simulated time a fixed step a frame (paced to real time for examples), loads registered scenes
// and reads the input commands that stand in for headset, gaze and pad.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>Simulated seconds a frame.</summary>
        public static float FrameStep = 1f / 60f;
        /// <summary>Examples pace frames to real time so that network answers arrive as on a device;
        /// tests run unpaced, and then each frame first waits for network work in flight.</summary>
        public static bool Paced;
        public static bool QuitRequested { get; private set; }
        public static readonly List<string> LogLines = new List<string>();
        /// <summary>Head orientation set by `look` (pitch, yaw); the camera and VR stand-ins follow it.</summary>
        public static Quaternion Head = Quaternion.identity;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static int deferDepth, assetDepth, pendingWork;
        static string buildingScene;
        static Thread mainThread = Thread.CurrentThread;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double pacedFrameStart;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, rate; }

        /// <summary>Clears the world: objects, scenes, time, input and logs (tests start each case with it).</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            while (posted.TryDequeue(out _)) { }
            deferDepth = assetDepth = 0;
            ResetScenes();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            Head = Quaternion.identity;
            hovered.Clear();
            LogLines.Clear();
            mainThread = Thread.CurrentThread;
            Application.ResetState();
            PlayerPrefs.Reload();
            ResetHooks?.Invoke();
        }

        /// <summary>Plug-in stand-ins clear their own static state here.</summary>
        public static event Action ResetHooks;

        // ---------------------------------------------------------------- threads and pending work

        public static bool IsMainThread => Thread.CurrentThread == mainThread;

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        /// <summary>Network or file work in flight; an unpaced frame waits for it first.</summary>
        public static void BeginWork() { Interlocked.Increment(ref pendingWork); }
        public static void EndWork() { Volatile.Write(ref lastWorkEnd, clock.ElapsedTicks); Interlocked.Decrement(ref pendingWork); }

        /// <summary>Work that ends often hands on to more (a continuation, a main-thread step): an
        /// unpaced frame also waits this long after the last end, so that chains run as on a device.</summary>
        static readonly long settleTicks = Stopwatch.Frequency / 100;
        static long lastWorkEnd;

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0) { go.isAsset = true; return; }
            go.sceneName = buildingScene ?? SceneManager.activeSceneName;
            roots.Add(go);
        }

        internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);

        /// <summary>Objects made inside this scope are assets (prefabs): not in the scene, no lifecycle.</summary>
        public static IDisposable AssetScope() { assetDepth++; return new Scope(() => assetDepth--); }

        /// <summary>Awake/OnEnable of components added inside this scope wait until it ends, as when a
        /// scene is loaded: the serialized references are set first.</summary>
        public static IDisposable DeferAwake() { deferDepth++; return new Scope(EndDefer); }

        static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
        }

        class Scope : IDisposable
        {
            Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() { end?.Invoke(); end = null; }
        }

        public static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject g in Subtree(r)) yield return g;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(c.gameObject)) yield return g;
        }

        /// <summary>GameObject.Find: active objects only; "a/b" matches b under a, "/a/b" from a root.</summary>
        internal static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && (!fromRoot || t.parent == null)) return go;
            }
            return null;
        }

        /// <summary>The object at a path of names from a root ("a/b/c"), active or not; for commands and tests.</summary>
        public static GameObject At(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject r in roots.ToArray())
                if (r.name == parts[0])
                {
                    if (parts.Length == 1) return r;
                    Transform t = r.transform.Find(parts[1]);
                    if (t != null) return t.gameObject;
                }
            return null;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (deferDepth > 0) pendingAwake.Add(mb);
            else if (mb.gameObject.activeInHierarchy) AwakeAndEnable(mb);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (!mb.destroyed && mb.enabledFlag && !mb.enableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            if (go.isAsset) return;
            bool now = go.activeInHierarchy;
            if (now == before) return;
            foreach (GameObject g in Subtree(go).ToArray())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (now)
                    {
                        if (!g.activeInHierarchy) continue;
                        if (deferDepth > 0 && !mb.awoken) { if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb); continue; }
                        AwakeAndEnable(mb);
                    }
                    else
                    {
                        if (mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null); }
                        StopCoroutines(mb, c => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.enableCalled) { mb.enableCalled = true; CallMessage(mb, "OnEnable", null); }
            else if (!mb.enabledFlag && mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null); }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go).ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
                hovered.Remove(go);
            }
            else if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && !c.gameObject.isAsset)
            {
                if (mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null); }
                StopCoroutines(mb, x => true);
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                pendingAwake.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Finds a method by name as Unity does: the most derived declaration, any access.</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                methodCache[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a message by name; an exception is logged as Unity does and the loop goes on.</summary>
        public static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(m.IsStatic ? null : mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // A coroutine returned from Awake is started here just as one from Start is,
                // unlike Unity, where Awake cannot be a coroutine.
                if (result is IEnumerator routine && (name == "Start" || name == "Awake" || name == "OnEnable"))
                    StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Sends a message such as OnApplicationPause(bool) to every active behaviour.</summary>
        public static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, name, arg);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        static readonly object NextFrame = new object();
        static readonly object EndOfFrame = new object();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.yieldFrame = Time.frameCount;
                switch (y)
                {
                    case null: c.waitingOn = NextFrame; return;
                    case WaitForSeconds w: c.waitingOn = w; c.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.waitingOn = EndOfFrame; return;
                    case Coroutine other: if (other.done) continue; c.waitingOn = other; return;
                    case AsyncOperation op: c.waitingOn = op; return;
                    case CustomYieldInstruction custom: c.waitingOn = custom; return;
                    case IEnumerator nested: c.stack.Push(nested); c.waitingOn = nested; continue;
                    default: c.waitingOn = NextFrame; return;
                }
            }
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) Finish(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                bool ready;
                object w = c.waitingOn;
                if (endOfFrame) ready = w == EndOfFrame;
                else if (w == EndOfFrame || frame <= c.yieldFrame) ready = false;
                else if (w == NextFrame) ready = true;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeAt - 1e-5f;
                else if (w is Coroutine other) ready = other.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is CustomYieldInstruction custom) ready = !custom.keepWaiting;
                else ready = true;
                if (ready) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-5f) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                if (i.owner.gameObject.activeInHierarchy) CallMessage(i.owner, i.method, null);
            }
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>Runs one frame: posted actions, scene loads, Start, FixedUpdate, Update, Invoke,
        /// coroutines, LateUpdate, end-of-frame coroutines, then destruction.</summary>
        public static void Frame()
        {
            if (Paced)
            {
                double due = pacedFrameStart + FrameStep;
                double now = clock.Elapsed.TotalSeconds;
                if (due > now) Thread.Sleep(TimeSpan.FromSeconds(due - now));
                pacedFrameStart = Math.Max(due, clock.Elapsed.TotalSeconds - FrameStep);
            }
            else
            {
                var waited = Stopwatch.StartNew();
                while ((Volatile.Read(ref pendingWork) > 0 || clock.ElapsedTicks - Volatile.Read(ref lastWorkEnd) < settleTicks) && waited.Elapsed.TotalSeconds < 10) Thread.Sleep(1);
            }
            // Simulated time always advances by exactly FrameStep, even when a paced frame runs
            // late. In Unity, deltaTime follows the real time between frames.
            Time.Advance(FrameStep);
            while (posted.TryDequeue(out Action a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            StepSceneLoads();
            CallStarts();
            // FixedUpdate runs exactly once a frame. Unity calls it on its own fixed timestep, so
            // zero or several times in a frame depending on the frame time.
            ForEachActive("FixedUpdate");
            ForEachActive("Update");
            RunInvokes();
            RunCoroutines(false);
            ForEachActive("LateUpdate");
            RunCoroutines(true);
            // Scheduled destruction happens only after the end-of-frame coroutines have run. Unity
            // completes deferred destruction before rendering, which is ahead of
            // WaitForEndOfFrame.
            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.at - 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
        }

        static void ForEachActive(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy && FindMethod(mb.GetType(), message) != null)
                    CallMessage(mb, message, null);
        }

        /// <summary>Runs frames for the given simulated seconds (stops early on quit).</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within the simulated seconds.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            int frames = (int)(maxSeconds / FrameStep);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            Debug.Log("Application.Quit()");
            Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }

        internal static void Log(string line)
        {
            lock (LogLines) LogLines.Add(line);
            Console.WriteLine(line);
        }
    }
}
