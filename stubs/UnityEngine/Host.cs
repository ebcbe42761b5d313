// Stands in for the Unity engine: the player loop, coroutines and the printed lines that replace sound and picture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: the scene's objects, one call a frame, and what was printed.
    /// </summary>
    public static class Host
    {
        public static readonly List<string> lines = new List<string>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> unawoken = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        static List<(Collider, Collider)> overlaps = new List<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Prints a line that starts with the game time, and keeps it.
        /// </summary>
        public static void Print(string line)
        {
            line = $"[{Time.time:0.00}] {line}";
            lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// Empties the scene and the engine's state, for a new room.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            unawoken.Clear();
            unstarted.Clear();
            coroutines.Clear();
            destroyed.Clear();
            overlaps.Clear();
            Time.time = 0f;
            Input.Set(0f, 0f);
            Input.EndFrame();
            Cursor.lockState = CursorLockMode.None;
            SceneManagement.SceneManager.loadedScene = -1;
            lines.Clear();
        }

        /// <summary>
        /// Takes an object and its children out of the running room: a prefab, awoken only as a clone,
        /// or a destroyed object.
        /// </summary>
        public static void Prefab(GameObject root)
        {
            foreach (Transform part in root.transform.GetComponentsInChildren<Transform>())
            {
                objects.Remove(part.gameObject);
                unawoken.RemoveAll(b => b.gameObject == part.gameObject);
            }
        }

        /// <summary>
        /// Runs one frame of the given length.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            while (unawoken.Count > 0)
                Awaken(Take(unawoken));
            foreach (MonoBehaviour behaviour in Take(unstarted))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            List<GameObject> active = objects.Where(o => o.activeInHierarchy).ToList();
            foreach (MonoBehaviour behaviour in active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (behaviour.enabled && behaviour.started)
                    Call(behaviour, "Update");
            }
            SendTriggers(Colliders().ToList());
            foreach (Rigidbody body in active.SelectMany(o => o.components.OfType<Rigidbody>()).Where(b => !b.isKinematic))
            {
                body.velocity += Physics.gravity * deltaTime;
                body.transform.position += body.velocity * deltaTime;
            }
            foreach (Coroutine coroutine in coroutines.ToList())
                coroutine.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (GameObject gameObject in destroyed)
            {
                gameObject.transform.parent = null;
                Prefab(gameObject);
            }
            destroyed.Clear();
            Input.EndFrame();
        }

        internal static IEnumerable<Collider> Colliders()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>());
        }

        internal static void Awaken(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Awake");
                unstarted.Add(behaviour);
            }
        }

        /// <summary>
        /// Calls the behaviour's method of that name, private ones too; false when it has none.
        /// </summary>
        internal static bool Call(MonoBehaviour behaviour, string methodName, params object[] arguments)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
                methods[(type, methodName)] = method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return method != null;
        }

        static List<MonoBehaviour> Take(List<MonoBehaviour> list)
        {
            var taken = list.ToList();
            list.Clear();
            return taken;
        }

        /// <summary>
        /// OnTriggerEnter, OnTriggerStay and OnTriggerExit go to both objects of each overlap where
        /// one box is a trigger.
        /// </summary>
        static void SendTriggers(List<Collider> colliders)
        {
            foreach (Collider collider in colliders)
                collider.Place();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
                }
            }
            var before = new HashSet<(Collider, Collider)>(overlaps);
            var after = new HashSet<(Collider, Collider)>(now);
            foreach (var pair in now)
                Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in overlaps.Where(p => !after.Contains(p) && objects.Contains(p.Item1.gameObject) && objects.Contains(p.Item2.gameObject)))
                Send(pair, "OnTriggerExit");
            overlaps = now;
        }

        static void Send((Collider, Collider) pair, string methodName)
        {
            Message(pair.Item1.gameObject, methodName, pair.Item2);
            Message(pair.Item2.gameObject, methodName, pair.Item1);
        }

        /// <summary>
        /// Calls the method on every behaviour of the object that has it; false when none has.
        /// </summary>
        internal static bool Message(GameObject gameObject, string methodName, params object[] arguments)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                received |= Call(behaviour, methodName, arguments);
            return received;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        float resumeAt;
        int frame = -1;

        /// <summary>
        /// Resumes the routine once a frame, after its wait; null waits a frame.
        /// </summary>
        internal void Step()
        {
            done |= !Host.objects.Contains(owner.gameObject);
            if (done || frame == Time.frameCount || Time.time < resumeAt)
                return;
            frame = Time.frameCount;
            done = !routine.MoveNext();
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Waits game time, as no time scale is set here.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount;
    }
}
