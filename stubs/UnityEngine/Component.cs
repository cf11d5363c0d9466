// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (Unity is not on these machines).
// The engine's messages (Awake, OnEnable, Start, Update, ...) are found by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool CompareTag(string value) { return gameObject.CompareTag(value); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal override void DestroyNow()
        {
            // Unity also sends OnDestroy to a destroyed script that had awoken, but this stub
            // sends only OnDisable.
            if (destroyed) return;
            if (this is MonoBehaviour behaviour)
            {
                if (behaviour.isActiveAndEnabled && behaviour.awoken) behaviour.Send("OnDisable");
                EngineLoop.behaviours.Remove(behaviour);
            }
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy) behaviour.Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void print(object message) { Debug.Log(message); }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && !destroyed) Send("OnEnable");
        }

        /// <summary>Calls the named message if this script has it; an exception in it is passed on.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            if (method == null || destroyed) return;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Runs the routine to its first yield now; the engine loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Step();
            if (!coroutine.done) EngineLoop.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.coroutines.RemoveAll(c => c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool done;

        internal void Step()
        {
            done = !routine.MoveNext();
            // Only WaitForSeconds delays the routine here, and any other yielded value, a
            // Coroutine included, resumes it the next frame. Unity waits for a yielded Coroutine
            // to finish.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The stand-in's player loop, which the host drives: each frame runs Start for scripts that have
    /// not started, FixedUpdate, Update, the due coroutines and Invokes, then the pending destroys.
    /// As in the engine, an exception in one script is logged and the frame goes on.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

        public static void Frame()
        {
            // Every frame here lasts exactly 0.02 seconds, while in Unity deltaTime follows the
            // real frame time.
            Time.deltaTime = FrameTime;
            SceneManagement.SceneManager.LoadPending();
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Safe(() => b.Send("Start"));
                }
            }
            Run("FixedUpdate");
            Run("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Time.time >= c.resumeAt)
                {
                    Safe(c.Step);
                    if (c.done) coroutines.Remove(c);
                }
            }
            foreach (var invoke in invokes.ToArray())
            {
                if (Time.time + FrameTime / 2 < invoke.at) continue;
                invokes.Remove(invoke);
                Safe(() => invoke.owner.Send(invoke.method));
            }
            foreach (var obj in pendingDestroy.ToArray()) obj.DestroyNow();
            pendingDestroy.Clear();
            Input.EndFrame();
            Time.time += FrameTime;
        }

        static void Run(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Safe(() => b.Send(message));
            }
        }

        static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.Log("error: " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>Ends every object, the saved prefs and the clock: a fresh start for the host.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToArray()) o.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            SceneManagement.SceneManager.CancelPending();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Time.time = 0;
        }
    }
}
