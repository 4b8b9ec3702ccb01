// Stand-in for the Unity engine: the player loop, scene loading, time, log and quit, driven frame by frame by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static bool makingPrefab;
        private static List<Component> pendingAwake;
        internal static int scene = -1;
        private static int? nextScene;

        /// <summary>Builds a prefab: its objects stay out of the scene, nothing finds or runs them.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            makingPrefab = true;
            try { return build(); }
            finally { makingPrefab = false; }
        }

        /// <summary>One frame: Start where due, FixedUpdate, the physics step, Update, then destroys and a scene load.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            MonoBehaviour[] running = behaviours.Where(b => b.started && b.gameObject.activeInHierarchy).ToArray();
            // In this stub, FixedUpdate runs exactly once per frame with the frame's own
            // deltaTime. Unity instead calls it at a fixed timestep, zero or more times per frame.
            foreach (MonoBehaviour b in running) Send(b, "FixedUpdate");
            Physics(deltaTime);
            foreach (MonoBehaviour b in running) Send(b, "Update");
            foreach (GameObject g in doomed) Kill(g);
            doomed.Clear();
            if (nextScene is int index)
            {
                nextScene = null;
                foreach (GameObject g in objects.Where(g => !Kept(g)).ToList()) Kill(g);
                scene = index;
                Console.WriteLine($"[scene {index}: {SceneManager.buildList[index].name}]");
                Build(SceneManager.buildList[index].build);
            }
        }

        /// <summary>Destroys every object, kept ones too, and sets the clock back: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            touching.Clear();
            doomed.Clear();
            nextScene = null;
            scene = -1;
            Time.time = 0;
        }

        internal static void Load(int index) => nextScene = index;

        private static bool Kept(GameObject g) => g.kept || g.transform.parent is not null && Kept(g.transform.parent.gameObject);

        private static void Kill(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            foreach (Transform child in g.transform) Kill(child.gameObject);
        }

        // Awake waits until the whole scene or copy is built, then runs in creation order.
        private static void Build(Action build)
        {
            List<Component> outer = pendingAwake;
            List<Component> mine = pendingAwake = new List<Component>();
            try { build(); }
            finally { pendingAwake = outer; }
            foreach (Component c in mine) Send(c, "Awake");
        }

        internal static void Awake(Component c)
        {
            if (c.gameObject.prefab) return;
            if (pendingAwake != null) pendingAwake.Add(c);
            else Send(c, "Awake");
        }

        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = Copy(original, map);
                copy.transform.SetParent(parent);
                if (position != null) copy.transform.position = position.Value;
                if (rotation != null) copy.transform.rotation = rotation.Value;
                foreach (var (from, to) in map)
                {
                    if (to is not Component c || c is Transform) continue;
                    foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            f.SetValue(c, Remap(f.GetValue(from), map));
                    Awake(c);
                }
            });
            return copy;
        }

        private static GameObject Copy(GameObject from, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { tag = from.tag };
            to.SetActive(from.activeSelf);
            to.transform.position = from.transform.position;
            to.transform.rotation = from.transform.rotation;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.components.Skip(1))
                map[c] = to.Add((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from.transform)
                Copy(child.gameObject, map).transform.SetParent(to.transform);
            return to;
        }

        // References into the copied hierarchy point at the copy; arrays are copied.
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is not Array array) return value;
            var copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }

        private static void Physics(float deltaTime)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity = body.velocity * Math.Max(0f, 1f - body.drag * deltaTime);
                body.transform.position += body.velocity * deltaTime;
            }
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Colliders of one body, or two static ones, give no events.
                    if (a.GetComponentInParent<Rigidbody>() == b.GetComponentInParent<Rigidbody>()) continue;
                    if (Vector3.Magnitude(a.transform.position - b.transform.position) >= a.radius + b.radius)
                    {
                        touching.Remove((a, b));
                        continue;
                    }
                    if (!touching.Add((a, b))) continue;
                    // This stub sends only Enter messages and never sends an Exit or Stay message.
                    // Unity also sends OnTriggerExit, OnTriggerStay and their collision forms.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
        }

        private static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>()) Send(b, message, argument);
        }

        // Calls a script's message method by name, public or private; an exception is logged and the frame goes on.
        internal static void Send(Component c, string message, object argument = null)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || c.destroyed) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// In this stub, Quit only raises quitting and the process keeps running. Unity's player
        /// shuts down after raising it.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build list, handed in by the host: each scene's name and the code that builds it.</summary>
        public static (string name, Action build)[] buildList;

        // Carried out at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
        /// <summary>
        /// In this stub, a name not in the list gives index -1, which throws at the end of the
        /// frame. Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(Array.FindIndex(buildList, s => s.name == sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}
