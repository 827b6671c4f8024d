// Stand-in for the Unity player loop (engine not available outside Unity): runs frames, lifecycle
// messages, coroutines, invokes and deferred destruction. Stand-in-only API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Advances the game one simulated frame per Step, in a fixed order: scene operations, pending
    /// Start calls, FixedUpdate catch-up, Update, invokes, coroutines, the FrameUpdate event,
    /// LateUpdate, end-of-frame coroutines, due destroys and then the quit check. Unlike Unity's
    /// player loop, each frame lasts exactly FrameTime, so Time.deltaTime is always FrameTime times
    /// timeScale whatever the wall clock does. RealTime only adds sleeps so that the wall clock
    /// keeps pace with the simulated one.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> s_Deferred = new List<GameObject>();
        internal static int s_DeferDepth;
        internal static int s_PrefabDepth;

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();
        static bool s_InitDone;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float time;
            public float repeat;
            public bool cancelled;
        }

        // Raised once a frame after every Update and the coroutines, before LateUpdate.
        public static event Action FrameUpdate;

        public static bool QuitRequested { get; internal set; }
        public static int ExitCode { get; internal set; }

        // When set, Run paces frames to the wall clock (one frame per FrameTime) as a player would.
        public static bool RealTime { get; set; }

        // Builds a prefab: objects created inside build belong to no scene and get no messages until instantiated.
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            s_PrefabDepth++;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally { s_PrefabDepth--; }
        }

        // Calls the [RuntimeInitializeOnLoadMethod] methods, loads build index 0 and runs frames until
        // Application.Quit (or maxFrames frames when that is not negative).
        public static void Run(int maxFrames = -1)
        {
            if (!s_InitDone)
            {
                s_InitDone = true;
                RunInitializers(RuntimeInitializeLoadType.SubsystemRegistration);
                RunInitializers(RuntimeInitializeLoadType.AfterAssembliesLoaded);
                RunInitializers(RuntimeInitializeLoadType.BeforeSplashScreen);
                RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
                Application.ProcessQuit();
                if (!QuitRequested && SceneManager.sceneCountInBuildSettings > 0) SceneManager.LoadNow(0, LoadSceneMode.Single);
                RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
            }
            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (!QuitRequested && (maxFrames < 0 || frames < maxFrames))
            {
                Step();
                if (frames++ == 0 && Time.frameCount == 1) SendToAll("OnApplicationFocus", true);
                if (RealTime)
                {
                    int wait = (int)(frames * FrameTime * 1000f - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            }
            if (QuitRequested) Shutdown();
        }

        static void RunInitializers(RuntimeInitializeLoadType when)
        {
            foreach (Type t in typeof(Host).Assembly.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && a.loadType == when && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) Lifecycle.Call(null, m, null);
                }
        }

        // The player's quit: OnApplicationQuit to every behaviour, then every object is destroyed.
        static void Shutdown()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Lifecycle.Send(mb, "OnApplicationQuit");
            DestroyAll();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = FrameTime;
            Time.s_UnscaledTime += FrameTime;
            Time.s_DeltaTime = FrameTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            SceneManager.ProcessOperations();
            StartPending();

            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time && steps++ < 20)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try { Broadcast("FixedUpdate"); }
                finally { Time.s_InFixedStep = false; }
            }
            // After 20 fixed steps in one frame, the fixed clock jumps to Time.time and any
            // further steps that frame would have needed are dropped; Unity bounds this catch-up
            // through Time.maximumDeltaTime instead.
            if (steps >= 20) Time.s_FixedTime = Time.s_Time;

            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            try { FrameUpdate?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Broadcast("LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
            Application.ProcessQuit();
        }

        // Tests: destroys every object and clears scenes, time and queues so each test starts clean.
        public static void Reset()
        {
            DestroyAll();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Deferred.Clear();
            s_DeferDepth = 0;
            s_PrefabDepth = 0;
            s_Behaviours.Clear();
            Object.s_All.Clear();
            SceneManager.Reset();
            Time.Reset();
            Application.Reset();
            // The host's pad is unplugged with the rest.
            Rewired.ReInput.controllers.Joysticks.Clear();
            FrameUpdate = null;
            QuitRequested = false;
            ExitCode = 0;
            s_InitDone = false;
        }

        static void DestroyAll()
        {
            foreach (Object o in Object.s_All.ToArray())
                if (!o.m_Destroyed && o is GameObject go && go.m_Transform.m_Parent is null) Object.DestroyNow(go);
            foreach (Object o in Object.s_All.ToArray())
                if (!o.m_Destroyed) Object.DestroyNow(o);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_Running) continue;
                mb.m_Started = true;
                Lifecycle.Send(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_Running && !mb.m_Destroyed) Lifecycle.Send(mb, message);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed) Lifecycle.Send(mb, message, arg);
        }

        // ---- deferred activation (scene loading, Instantiate) ----

        internal static void BeginDefer() => s_DeferDepth++;

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            while (s_Deferred.Count > 0)
            {
                GameObject[] pending = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (GameObject go in pending)
                    if (!go.m_Destroyed) Lifecycle.ActivateTree(go);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay) => s_DestroyQueue.Add((obj, Time.time + delay));

        static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count > 0)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_DestroyQueue.Count; i++)
                    if (s_DestroyQueue[i].time <= Time.time) { due.Add(s_DestroyQueue[i].obj); s_DestroyQueue.RemoveAt(i--); }
                foreach (Object o in due) Object.DestroyNow(o);
            }
            Object.s_All.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which, string methodName)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Done || !ReferenceEquals(co.m_Owner, owner)) continue;
                if (which is Coroutine c && !ReferenceEquals(co, c)) continue;
                if (which is IEnumerator e && !ReferenceEquals(co.m_Routine, e)) continue;
                if (methodName != null && co.m_MethodName != methodName) continue;
                co.m_Done = true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (co.m_Wait is WaitForEndOfFrame)
                {
                    if (endOfFrame) Advance(co);
                    continue;
                }
                if (endOfFrame) continue;
                bool ready;
                switch (co.m_Wait)
                {
                    case WaitForSeconds _: ready = Time.frameCount > co.m_WaitFrame && Time.time >= co.m_WaitUntil; break;
                    case Coroutine inner: ready = inner.m_Done; break;
                    case AsyncOperation op: ready = op.isDone; break;
                    default: ready = Time.frameCount > co.m_WaitFrame; break;
                }
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                co.m_WaitFrame = Time.frameCount;
                switch (y)
                {
                    case null:
                        return;
                    case WaitForSeconds ws:
                        co.m_Wait = ws;
                        co.m_WaitUntil = Time.time + ws.m_Seconds;
                        return;
                    case Coroutine inner:
                        if (inner.m_Done) continue;
                        co.m_Wait = inner;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_Wait = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = y;
                        return;
                }
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, name = name, time = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (Invocation i in s_Invokes)
                if (ReferenceEquals(i.owner, owner) && (name == null || i.name == name)) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Invocation i in s_Invokes)
                if (!i.cancelled && ReferenceEquals(i.owner, owner) && (name == null || i.name == name)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (Time.time < i.time) continue;
                if (i.repeat > 0f) i.time += i.repeat;
                else i.cancelled = true;
                MethodInfo m = Lifecycle.Find(i.owner.GetType(), i.name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    i.cancelled = true;
                    continue;
                }
                Lifecycle.Call(i.owner, m, null);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }
    }
}
