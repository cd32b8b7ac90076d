// Stand-in for the Unity engine: the host's part, that is the scene list and the frame loop, and the scene manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host does: it registers each scene's builder by name (the build settings) and runs
    /// frames of 0.02 seconds in Unity's order.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, float due, IEnumerator routine)> waiting =
            new List<(MonoBehaviour, float, IEnumerator)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static int frameCount;
        internal static string activeScene = "";
        internal static string pendingScene;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Runs one frame with the given keys held.
        /// </summary>
        public static void Frame(params KeyCode[] held)
        {
            Input.held = new HashSet<KeyCode>(held);
            List<MonoBehaviour> fresh = Behaviours().Where(started.Add).ToList();
            fresh.ForEach(b => Call(b, "Awake"));
            fresh.ForEach(b => Call(b, "Start"));
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            // A millisecond of slack absorbs float rounding in the due times.
            foreach (var item in waiting.Where(w => w.due <= Time.time + 0.001f).ToList())
            {
                waiting.Remove(item);
                if (item.owner)
                {
                    item.owner.StartCoroutine(item.routine);
                }
            }
            Broadcast("LateUpdate");
            doomed.ForEach(Remove);
            doomed.Clear();
            if (pendingScene != null)
            {
                objects.ToList().ForEach(Remove);
                started.Clear();
                activeScene = pendingScene;
                pendingScene = null;
                scenes[activeScene]();
            }
            frameCount++;
            Input.previous = Input.held;
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(o => o.active && !o.destroyed);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(started.Contains))
            {
                Call(behaviour, message);
            }
        }

        /// <summary>
        /// Sends a message to every script of a live, active object.
        /// </summary>
        internal static void Send(GameObject target, string message, object argument)
        {
            if (target && target.active)
            {
                target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, message, argument));
            }
        }

        internal static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            behaviour.GetType().GetMethod(message, flags)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            obj.destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load takes effect at the end of the frame. A scene missing from the build settings is
        /// an error and changes nothing.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName))
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                Console.Error.WriteLine($"Scene '{sceneName}' is not in the build settings and can't be loaded.");
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
