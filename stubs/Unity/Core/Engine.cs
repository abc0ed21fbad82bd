// Stand-in for Unity's player loop: life-cycle messages, coroutines, destroy queue and the fixed 1/60 s frame.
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
        public static event Action OnFixedStep;
        public const float FrameTime = 1f / 60f;

        static Phase phase;
        static int fixedCounter;
        static readonly List<Component> registry = new List<Component>();
        static readonly List<Component> deferred = new List<Component>();
        static int deferDepth;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        #region Frame
        // Runs one frame of exactly 1/60 s: input, scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame.
        public static void Frame()
        {
            Time.BeginFrame();
            InputSystem.InputSystem.Update();
            SceneManager.ProcessPending();

            foreach (var c in registry.ToArray())
                if (c is Behaviour b && b.enableCalled && !b.started && !b.destroyed) CallStart(b);

            // Each frame with timeScale above zero runs exactly one fixed step, so FixedUpdate,
            // OnFixedStep and fixed-phase coroutines come once per frame. Unity instead runs as
            // many fixed steps as scaled time has built up, about one every second frame at
            // timeScale 0.5 with a 1/60 s step.
            if (Time.timeScale > 0f)
            {
                fixedCounter++;
                phase = Phase.Fixed;
                Broadcast("FixedUpdate");
                OnFixedStep?.Invoke();
                RunCoroutines(Phase.Fixed);
            }

            phase = Phase.Update;
            Broadcast("Update");
            RunCoroutines(Phase.Update);
            Broadcast("LateUpdate");

            phase = Phase.EndOfFrame;
            // Nothing is rendered before these WaitForEndOfFrame coroutines resume, whereas Unity
            // resumes them after the frame has been rendered.
            RunCoroutines(Phase.EndOfFrame);
            phase = Phase.Idle;

            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }

        static void CallStart(Behaviour b)
        {
            b.started = true;
            if (Invoke(b, "Start") is IEnumerator routine && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                StartCoroutine(mb, routine);
        }

        static void Broadcast(string message)
        {
            foreach (var c in registry.ToArray())
            {
                if (!(c is Behaviour b) || !b.enableCalled || b.destroyed || Find(c.GetType(), message) == null) continue;
                if (!b.started) CallStart(b);
                if (b.enableCalled && !b.destroyed) Invoke(c, message);
            }
        }

        // Calls a message method (any access level, declared on the class or a base class); errors are logged as Unity does.
        public static object Invoke(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            return methods[(type, name)] = found;
        }
        #endregion

        #region Life cycle
        public static void BeginDefer() => deferDepth++;
        public static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var c in list)
                if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy && !c.gameObject.isAsset) Awaken(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            c.awoken = true;
            registry.Add(c);
            Invoke(c, "Awake");
            if (c is Behaviour b && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            Invoke(b, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Invoke(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (value) Enable(b); else Disable(b);
        }

        internal static void ActivationChanged(List<GameObject> activeBefore, List<GameObject> hierarchy)
        {
            foreach (var g in hierarchy)
            {
                if (g.isAsset || g.destroyed) continue;
                bool was = activeBefore.Contains(g), now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (now)
                    {
                        if (!c.awoken) { if (deferDepth > 0) deferred.Add(c); else Awaken(c); }
                        else if (c is Behaviour b && b.enabled) Enable(b);
                    }
                    else if (c is Behaviour b)
                    {
                        if (b is MonoBehaviour mb) StopCoroutines(mb);
                        Disable(b);
                    }
                }
            }
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = go.Hierarchy().ToList();
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is Behaviour b) { if (b is MonoBehaviour mb) StopCoroutines(mb); Disable(b); }
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) Invoke(c, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.components) { c.destroyed = true; registry.Remove(c); }
                    g.MarkDestroyed();
                }
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b) { if (b is MonoBehaviour mb) StopCoroutines(mb); Disable(b); }
                if (c.awoken) Invoke(c, "OnDestroy");
                c.destroyed = true;
                registry.Remove(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                Invoke(obj, "OnDisable");
                Invoke(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (var c in registry.ToArray()) if (!c.destroyed) Invoke(c, "OnApplicationQuit");
            QuitRequested = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (c == co || routine != null && c.root == routine)).ToArray()) Finish(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) Finish(c);
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.yieldFrame = Time.frameCount;
                co.yieldFixed = phase == Phase.Fixed ? fixedCounter - 1 : fixedCounter;
                co.yieldPhase = phase;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase p)
        {
            switch (co.waiting)
            {
                case WaitForFixedUpdate _: return p == Phase.Fixed && fixedCounter > co.yieldFixed;
                case WaitForEndOfFrame _: return p == Phase.EndOfFrame && (Time.frameCount > co.yieldFrame || co.yieldPhase < Phase.EndOfFrame);
            }
            if (p != Phase.Update || Time.frameCount <= co.yieldFrame) return false;
            switch (co.waiting)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines(Phase p)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, p)) Step(co);
            }
        }
        #endregion

        // Stand-in only: forgets every scene object, component and coroutine (tests start each game afresh).
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            registry.Clear(); deferred.Clear(); coroutines.Clear(); destroyQueue.Clear();
            deferDepth = 0; QuitRequested = false;
            SceneManager.Reset();
            Time.Reset();
            InputSystem.InputSystem.Reset();
        }
    }

    internal enum Phase { Idle, Fixed, Update, EndOfFrame }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int yieldFrame, yieldFixed;
        internal Phase yieldPhase;
        internal double resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public static class Time
    {
        static float scale = 1f;
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        /// <summary>
        /// deltaTime is always 1/60 s times timeScale here, however long the frame really takes,
        /// while Unity measures the real frame time.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * scale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        /// <summary>
        /// Setting fixedDeltaTime changes nothing here, since frames always step 1/60 s; in Unity
        /// it sets the interval between fixed updates.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;

        internal static void BeginFrame()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
        }
        internal static void Reset() { frameCount = 0; time = 0; unscaledTime = 0; scale = 1f; }
    }
}
