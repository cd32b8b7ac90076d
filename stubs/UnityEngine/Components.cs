// Stand-in for the Unity engine: rendering, animation, sound, input and time, as far as the scripts use them.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn; the size, which the host sets, gives the bounds.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, size);
    }

    /// <summary>
    /// Keeps its parameters by name, with no state machine; a trigger once set reads as true.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetTrigger(string name)
        {
            parameters[name] = 1;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value ? 1 : 0;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out float value) && value != 0;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }
    }

    public class AudioSource : Component
    {
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;

        /// <summary>
        /// The camera on the object tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    /// <summary>
    /// There is no renderer, so nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public enum KeyCode
    {
        Space,
        A,
        D,
        S,
        W,
        UpArrow,
        DownArrow,
        LeftControl,
        Mouse0
    }

    /// <summary>
    /// The keys that the host holds in this frame and held in the one before.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key) && !previous.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// The one axis set up: Vertical, +1 with W or the up arrow, -1 with S or the down arrow.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName != "Vertical")
            {
                throw new System.ArgumentException($"Input axis {axisName} is not set up.");
            }
            return GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? -1 : 0;
        }
    }

    /// <summary>
    /// Every frame lasts 0.02 seconds.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time => Engine.frameCount * deltaTime;
    }
}
