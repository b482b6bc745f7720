// Stand-in for the Unity engine (UnityEngine): the objects, components and value types that the
// app's scripts call, and the engine's frame loop (Awake, Start, Update, coroutines, scene loads at
// the end of the frame, a main-thread TaskScheduler for ContinueWith). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unity overloads == so that a destroyed object equals null; this stub does not, so a
    /// destroyed object stays non-null.
    /// </summary>
    public class Object
    {
        string ownName;
        internal bool destroyed;
        public virtual string name { get { return ownName; } set { ownName = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>The first component of that type on an active object of the scene.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.Components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        internal IEnumerable<Component> Components { get { return components; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Unity calls Awake at once, and only on an active object. This stub defers it while a
            // scene is being composed and calls it whether or not the object is active.
            if (c is MonoBehaviour) Engine.Awaken((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity does not start a coroutine whose game object is inactive; this stub checks
            // only the destroyed flag.
            if (destroyed)
                throw new InvalidOperationException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Nothing is drawn, so a rotation changes nothing.</summary>
    public class Transform : Component
    {
        public void Rotate(Vector3 axis, float angle) { }
    }

    public class Canvas : Behaviour { public int sortingOrder; }
    public class Camera : Behaviour { }
    public class Texture2D : Object { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// This stub returns the app's base folder, not Unity's player data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
    }

    public static class Input
    {
        /// <summary>
        /// This property can be set here; in Unity it is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal bool done;
        float resumeAt;
        Func<bool> waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Step()
        {
            if (waitFor != null && !waitFor()) return;
            if (Time.time < resumeAt) return;
            waitFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { done = true; Engine.Report(e); return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                // In this stub, a yielded Coroutine, null or any other value waits only until the
                // next frame; Unity waits for a yielded Coroutine to finish.
                if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WaitUntil) waitFor = ((WaitUntil)y).predicate;
                else if (y is WaitWhile) { Func<bool> p = ((WaitWhile)y).predicate; waitFor = () => !p(); }
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// Runs queued tasks on the frame loop's thread, so ContinueWith continuations run there.
    /// </summary>
    class MainThreadScheduler : TaskScheduler
    {
        readonly Queue<Task> queue = new Queue<Task>();
        protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return false; }
        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

        internal void Drain()
        {
            while (true)
            {
                Task t;
                lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                TryExecuteTask(t);
                if (t.IsFaulted) Engine.Report(t.Exception.InnerException);
            }
        }
    }

    /// <summary>
    /// The frame loop: what the Unity player does between the scripts' calls.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        static List<MonoBehaviour> toAwaken;

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>
        /// Runs an action on the main thread, as a handler of a tap or a button, and every
        /// continuation it queues; an exception is printed.
        /// </summary>
        public static void Run(Action action)
        {
            Task t = new Task(() => { try { action(); } catch (Exception e) { Report(e); } });
            t.Start(scheduler);
            scheduler.Drain();
        }

        /// <summary>
        /// Builds a scene: objects created in build get Awake once all of them are composed.
        /// </summary>
        internal static void Compose(Action build)
        {
            toAwaken = new List<MonoBehaviour>();
            build();
            List<MonoBehaviour> list = toAwaken;
            toAwaken = null;
            foreach (MonoBehaviour b in list) Call(b, "Awake");
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (toAwaken != null) toAwaken.Add(b);
            else Call(b, "Awake");
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (Exception e) { Report(e); }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.Components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        /// <summary>
        /// One frame: Start for new scripts, Update, coroutines, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            Run(() =>
            {
                Time.deltaTime = FrameTime;
                Time.time += FrameTime;
                foreach (MonoBehaviour b in Live())
                    if (!b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
                foreach (MonoBehaviour b in Live())
                    if (!b.destroyed) Call(b, "Update");
                foreach (Coroutine c in coroutines.ToList())
                    if (!c.owner.destroyed && c.owner.gameObject.activeSelf) c.Step();
                coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            });
            SceneManagement.SceneManager.FinishLoad();
        }

        internal static void Unload()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                foreach (Component c in o.Components)
                {
                    if (c is MonoBehaviour) Run(() => Call((MonoBehaviour)c, "OnDestroy"));
                    c.destroyed = true;
                }
            }
            objects = new List<GameObject>();
            coroutines.Clear();
        }
    }
}
