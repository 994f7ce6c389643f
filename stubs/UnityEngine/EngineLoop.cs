// Unity stand-in (plain stand-in): the frame loop on simulated time. The host and the tests run
// frames; each frame advances Time.time by a fixed step scaled by Time.timeScale and sends the
// messages Unity sends (Awake, OnEnable, Start before the first Update, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit), found by reflection, and moves 2D
// bodies by their velocity after FixedUpdate. Nothing waits on the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Simulated seconds per frame.</summary>
        public const float FrameStep = 1f / 30f;

        private static readonly List<GameObject> Live = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> Awakened = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> Started = new HashSet<MonoBehaviour>();
        private static readonly List<(Object obj, float at)> DestroyQueue = new List<(Object, float)>();

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised by Reset, so that the stand-ins drop what they hold for the old scene.</summary>
        internal static event Action OnReset;

        public static int FrameCount { get; private set; }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            FrameCount++;
            // Each frame advances simulated time by the fixed FrameStep, unlike Unity, where the
            // frame time follows the real clock.
            Time.Advance(FrameStep);
            foreach (MonoBehaviour b in Ordered())
            {
                if (Started.Contains(b) || !Runs(b)) continue;
                Started.Add(b);
                MethodInfo start = Messages.Find(b.GetType(), "Start");
                if (start == null) continue;
                if (start.ReturnType == typeof(IEnumerator))
                {
                    IEnumerator routine = Call(b, start) as IEnumerator;
                    if (routine != null) Coroutines.Start(b, routine, null);
                }
                else Call(b, start);
            }
            // FixedUpdate is sent exactly once per frame, unlike Unity, which runs it on its own
            // fixed timestep zero or more times per frame.
            Send("FixedUpdate");
            // Bodies only move by their velocity here; unlike Unity's physics step, no contacts
            // are found and no collision or trigger messages are sent.
            foreach (Object body in FindLive(typeof(Rigidbody2D)).ToList()) ((Rigidbody2D)body).Step();
            Send("Update");
            Coroutines.Tick(false);
            Send("LateUpdate");
            Send("OnGUI");
            Coroutines.Tick(true);
            ProcessDestroyQueue();
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Ends the scene: every object is destroyed and the simulated clock restarts.</summary>
        public static void Reset()
        {
            // Objects made while the scene is torn down (by OnDestroy code) go with it too.
            for (int pass = 0; pass < 10 && Live.Count > 0; pass++)
                foreach (GameObject go in Live.Where(g => g.transform.parentField == null).ToList()) DestroyNow(go);
            Live.Clear();
            Behaviours.Clear();
            Awakened.Clear();
            Started.Clear();
            DestroyQueue.Clear();
            Exceptions.Clear();
            Debug.Lines.Clear();
            Coroutines.Clear();
            Time.ResetClock();
            FrameCount = 0;
            OnReset?.Invoke();
        }

        /// <summary>Sends OnApplicationQuit to every live script, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            Send("OnApplicationQuit", true);
        }

        private static IEnumerable<MonoBehaviour> Ordered()
        {
            return Behaviours.ToList().OrderBy(b => Order(b.GetType()));
        }

        private static int Order(Type t)
        {
            var attribute = t.GetCustomAttribute<DefaultExecutionOrder>(true);
            return attribute == null ? 0 : attribute.order;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b && b.enabledField && b.gameObject.activeInHierarchy && Allowed(b.GetType());
        }

        internal static bool Allowed(Type t)
        {
            return Application.isPlaying || t.GetCustomAttribute<ExecuteInEditMode>(true) != null;
        }

        private static void Send(string message, bool all = false)
        {
            foreach (MonoBehaviour b in Ordered())
            {
                if (!(all ? (bool)b : Runs(b) && Started.Contains(b))) continue;
                MethodInfo m = Messages.Find(b.GetType(), message);
                if (m != null && m.GetParameters().Length == 0) Call(b, m);
            }
        }

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void SendTo(MonoBehaviour b, string message)
        {
            if (!Allowed(b.GetType())) return;
            MethodInfo m = Messages.Find(b.GetType(), message);
            if (m != null && m.GetParameters().Length == 0) Call(b, m);
        }

        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            return Live.Where(g => g).ToList();
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in Live.ToList())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToList())
                    if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>A new object (and its children) enters the scene.</summary>
        internal static void Register(GameObject go)
        {
            var added = new List<GameObject>();
            Collect(go, added);
            foreach (GameObject g in added)
            {
                g.isAsset = false;
                if (!Live.Contains(g)) Live.Add(g);
                foreach (Component c in g.components)
                    if (c is MonoBehaviour b && !Behaviours.Contains(b)) Behaviours.Add(b);
            }
            foreach (GameObject g in added)
                if (g.activeInHierarchy) Activate(g, false);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!Live.Contains(c.gameObject)) return;
            if (c is MonoBehaviour b)
            {
                Behaviours.Add(b);
                if (c.gameObject.activeInHierarchy) Wake(b);
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!Allowed(b.GetType())) return;
            if (Awakened.Add(b)) SendTo(b, "Awake");
            if (b && b.enabledField && b.gameObject.activeInHierarchy) SendTo(b, "OnEnable");
        }

        private static void Activate(GameObject go, bool children)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour b && Behaviours.Contains(b)) Wake(b);
            if (!children) return;
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject, true);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!Live.Contains(go)) return;
            if (active)
            {
                Activate(go, true);
                return;
            }
            var affected = new List<GameObject>();
            Collect(go, affected);
            foreach (GameObject g in affected)
            {
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour b)) continue;
                    Coroutines.StopAll(b);
                    if (b.enabledField && Awakened.Contains(b)) SendTo(b, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (!(behaviour is MonoBehaviour b) || !Behaviours.Contains(b)) return;
            if (enabled) Wake(b);
            else if (Awakened.Contains(b)) SendTo(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay = 0)
        {
            DestroyQueue.Add((obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            var due = DestroyQueue.Where(d => d.at <= Time.time).ToList();
            DestroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                    foreach (Component c in go.components.ToList()) DestroyComponent(c);
                    if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                    go.transform.parentField = null;
                    go.destroyed = true;
                    Live.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                case ScriptableObject so:
                    so.destroyed = false;
                    MethodInfo m = Messages.Find(so.GetType(), "OnDestroy");
                    if (m != null) Call(so, m);
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && Behaviours.Contains(b))
            {
                Coroutines.StopAll(b);
                bool awake = Awakened.Contains(b);
                if (awake && b.enabledField && b.gameObject.activeInHierarchy) SendTo(b, "OnDisable");
                if (awake) SendTo(b, "OnDestroy");
                Behaviours.Remove(b);
                Awakened.Remove(b);
                Started.Remove(b);
            }
            c.destroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order;

        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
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

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;

        public bool isDone
        {
            // The operation counts as done once the frame counter reaches readyFrame, unlike
            // Unity, where it follows a real load.
            get { return EngineLoop.FrameCount >= readyFrame; }
        }
    }

    /// <summary>Runs coroutines and Invoke calls on simulated time.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float at, int frame)> Invokes = new List<(MonoBehaviour, string, float, int)>();

        internal static void Clear()
        {
            Running.Clear();
            Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, methodName = name };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            Running.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                co.yieldFrame = EngineLoop.FrameCount;
                if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            Running.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.yieldFrame >= EngineLoop.FrameCount) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 0.0001f;
                case Coroutine other: return other.done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate also lands here, so it resumes in the tick after Update of a
                // later frame, unlike Unity, which resumes it after FixedUpdate.
                default: return true;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in Running.ToList())
            {
                if (co.done || !Ready(co, endOfFrame)) continue;
                co.waitingOn = null;
                Step(co);
            }
            if (endOfFrame) return;
            foreach (var inv in Invokes.ToList())
            {
                if (inv.frame >= EngineLoop.FrameCount || Time.time < inv.at - 0.0001f) continue;
                Invokes.Remove(inv);
                if (!inv.owner) continue;
                MethodInfo m = Messages.Find(inv.owner.GetType(), inv.method);
                if (m != null) EngineLoop.Call(inv.owner, m);
            }
        }

        internal static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in Running.Where(c => c.owner == owner && c.methodName == name).ToList()) Finish(co);
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in Running.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            Invokes.Add((owner, method, Time.time + time, EngineLoop.FrameCount));
        }

    }
}
