// Stand-in for the Unity engine: objects, components and behaviours, as far as the scripts use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object reads as null, as in Unity.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// The object leaves at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }

        /// <summary>
        /// Copies a GameObject and each of its components, fields included, as an active object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (GameObject)(Object)original;
            GameObject copy = new GameObject(source.name + "(Clone)") { layer = source.layer, tag = source.tag };
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.Live().SelectMany(o => o.components).OfType<T>().ToArray();
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (!a && !b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Live().FirstOrDefault(o => o.tag == tag);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// An inactive object gets no messages or physics and is not found.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    /// <summary>
    /// Position, rotation and scale; there is no parenting.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += translation;
        }
    }

    public enum Space
    {
        World
    }

    /// <summary>
    /// The engine calls a script's messages by name, private ones too, where its class declares them.
    /// </summary>
    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Calls the named method after the given number of seconds.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Delay(methodName, time));
        }

        /// <summary>
        /// Runs the routine up to its first yield now; null resumes it next frame, WaitForSeconds
        /// after that many seconds.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds delay ? delay.seconds : Time.deltaTime;
                Engine.waiting.Add((this, Time.time + wait, routine));
            }
        }

        IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
