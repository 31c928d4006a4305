// Stand-in for the Unity player: the scene and its frames, Time, coroutines, the messages found by
// reflection, and the output devices (each thing a player would see, hear or feel is printed as a
// line, since there is no screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter output = Console.Out;
        public static List<string> tags = new List<string> { "Untagged" };
        public static string[] layers = new string[32];
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>An asset, such as a prefab: it and the children put under it take no part in frames
        /// and are not found in the scene; its clones are.</summary>
        public static GameObject Asset(string name) => new GameObject(name) { asset = true };

        internal static void Print(string line) => output.WriteLine($"{Time.time:0.00} {line}");

        internal static IEnumerable<GameObject> Scene() => objects.Where(go => go.InScene).ToList();

        internal static IEnumerable<T> Active<T>() => Scene().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        /// <summary>Runs frames of 1/60 s for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Mathf.RoundToInt(seconds * 60); frame++)
            {
                Step(1f / 60);
            }
        }

        /// <summary>One frame: physics, then Start for every behaviour new this frame (also those that
        /// another Start makes), Update, coroutines, and the animators (also those that another makes).</summary>
        public static void Step(float realSeconds)
        {
            Time.frameCount++;
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            DestroyDue();
            // Physics runs once per frame here, with that frame's deltaTime, unlike Unity, which
            // steps physics in fixed steps of fixedDeltaTime apart from the frame rate.
            Physics();
            List<MonoBehaviour> starting;
            while ((starting = Active<MonoBehaviour>().Where(m => !m.started && Runs(m)).ToList()).Count > 0)
            {
                foreach (MonoBehaviour m in starting.Where(Runs))
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            foreach (MonoBehaviour m in Active<MonoBehaviour>().Where(m => m.started).ToList())
            {
                if (Runs(m))
                {
                    Call(m, "Update");
                }
            }
            foreach (Coroutine c in routines.ToList())
            {
                c.Resume();
            }
            List<Animator> played = new List<Animator>(), playing;
            while ((playing = Active<Animator>().Where(a => a.enabled && !played.Contains(a)).ToList()).Count > 0)
            {
                played.AddRange(playing);
                playing.ForEach(a => a.Play(Time.deltaTime));
            }
            DestroyDue();
        }

        static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        /// <summary>Destroys every object and puts Time back to its defaults.</summary>
        public static void Unload()
        {
            foreach (GameObject go in objects)
            {
                Remove(go);
            }
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }

        /// <summary>Awake for every MonoBehaviour not yet woken on the active objects of this tree.</summary>
        internal static void Wake(GameObject root)
        {
            if (!root.InScene)
            {
                return;
            }
            foreach (MonoBehaviour m in root.Tree(true).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!m.awoken)
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
            }
        }

        /// <summary>Calls a message method, public or private, if the behaviour has it; an exception is printed, as Unity logs it.</summary>
        internal static void Call(MonoBehaviour m, string name, params object[] args)
        {
            if (m.destroyed)
            {
                return;
            }
            (Type, string) key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // A method is matched only when its parameter count equals the number of
                    // arguments. So an OnCollisionEnter written without its Collision parameter is
                    // never called here, unlike Unity, which calls it either way.
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            try
            {
                method?.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        static void DestroyDue()
        {
            List<(Object obj, float due)> due = doomed.Where(d => d.due <= Time.time).ToList();
            doomed.RemoveAll(d => d.due <= Time.time);
            foreach ((Object obj, float _) in due)
            {
                if (!obj.destroyed && obj is GameObject go)
                {
                    Print("destroyed " + go.Label);
                    go.transform.parent?.children.Remove(go.transform);
                }
                Remove(obj);
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.components.ForEach(c => c.destroyed = true);
                go.transform.children.ForEach(child => Remove(child.go));
            }
            else if (obj is Component c)
            {
                c.go.components.Remove(c);
            }
        }

        /// <summary>Moves the bodies, then sends OnCollisionEnter for each pair of colliders that has just met.</summary>
        static void Physics()
        {
            foreach (Rigidbody body in Active<Rigidbody>())
            {
                body.Move(Time.deltaTime);
            }
            List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Contact here is a sphere test: the distance between the two objects'
                    // positions against the sum of their radii. Unity instead tests the colliders'
                    // actual shapes.
                    if (a.attachedRigidbody == b.attachedRigidbody
                        || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }
            touching = now;
        }

        static void Touch(Collider self, Collider other)
        {
            Collision collision = new Collision(other.gameObject);
            Rigidbody body = self.attachedRigidbody;
            foreach (GameObject go in new[] { self.gameObject, body?.gameObject }.Where(go => !(go is null)).Distinct())
            {
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                {
                    Call(m, "OnCollisionEnter", collision);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Application
    {
        public static bool isEditor => false;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Runs to its next yield; null waits a frame, WaitForSeconds the game time given.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        float due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Engine.routines.Remove(this);
                return;
            }
            if (Time.frameCount < frame || Time.time < due)
            {
                return;
            }
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Report(e);
                more = false;
            }
            if (!more)
            {
                Engine.routines.Remove(this);
                return;
            }
            frame = Time.frameCount + 1;
            due = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());

        public static void Log(object message, Object context) => Log(message);

        public static void LogError(object message) => Engine.Print("Error: " + message);

        public static void LogException(Exception exception, Object context) => Engine.Report(exception);

        /// <summary>
        /// This stub draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the header text, whereas Unity shows it above the field in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
