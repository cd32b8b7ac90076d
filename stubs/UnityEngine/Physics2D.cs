// Stand-in for the Unity engine: 2D physics with axis-aligned boxes, as far as the scripts use it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyConstraints2D constraints;
        /// <summary>
        /// Step never reads drag. In Unity, linear drag slows the body's velocity on each physics
        /// step.
        /// </summary>
        public float drag;
        public bool simulated = true;
    }

    public enum RigidbodyConstraints2D
    {
        None,
        FreezeRotation
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>
    /// A box of the given size centred on the object's position; scale is not applied.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }

        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        /// <summary>
        /// There are no layer settings, so a name gets the next free number the first time it is
        /// named.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            // Unity's NameToLayer returns -1 for a name missing from its layer settings, and only
            // its fixed built-in layers exist. Here only Default is known at first, at 0. Any
            // other name is added on first use, so the first new name gets 1.
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
        }
    }

    public static class Physics2D
    {
        const float gravity = 9.81f;
        const float contactDistance = 0.01f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// Returns the nearest enabled collider on the mask that the segment crosses; one that holds
        /// the origin counts.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            RaycastHit2D hit = default;
            float nearest = float.MaxValue;
            foreach (BoxCollider2D box in World().Where(b => OnMask(b, layerMask)))
            {
                Vector2 min = Corner(box, -1);
                Vector2 max = Corner(box, 1);
                float enter = 0;
                float exit = distance;
                if (Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit) && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = box;
                }
            }
            return hit;
        }

        /// <summary>
        /// Returns every enabled collider on the mask whose box comes within radius of the point.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return World().Where(box => OnMask(box, layerMask)).Where(box =>
            {
                Vector2 min = Corner(box, -1);
                Vector2 max = Corner(box, 1);
                Vector2 closest = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
                return Vector2.Distance(point, closest) <= radius;
            }).ToArray<Collider2D>();
        }

        /// <summary>
        /// Turns contacts between two layers off or back on, for every scene.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            (int, int) pair = LayerPair(layer1, layer2);
            if (ignore)
            {
                ignored.Add(pair);
            }
            else
            {
                ignored.Remove(pair);
            }
        }

        /// <summary>
        /// Moves each simulated body, pushes it out of the solid boxes that have no body, then sends
        /// the enter and exit messages of the pairs that start or stop touching.
        /// </summary>
        internal static void Step()
        {
            float deltaTime = Time.deltaTime;
            List<BoxCollider2D> boxes = World().ToList();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
            {
                body.velocity += Vector2.down * (gravity * body.gravityScale * deltaTime);
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                if (!boxes.Contains(box) || box.isTrigger)
                {
                    continue;
                }
                // Only boxes with no body push a body back, so two bodies pass through each other.
                // In Unity, two dynamic bodies collide.
                foreach (BoxCollider2D solid in boxes.Where(b => !b.isTrigger && !b.GetComponent<Rigidbody2D>() && !Ignored(box, b)))
                {
                    Vector2 gap = Separation(box, solid);
                    if (gap.x >= 0 || gap.y >= 0)
                    {
                        continue;
                    }
                    Vector2 away = (Vector2)box.transform.position - (Vector2)solid.transform.position;
                    if (gap.x > gap.y)
                    {
                        body.transform.position.x -= Mathf.Sign(away.x) * gap.x;
                        body.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position.y -= Mathf.Sign(away.y) * gap.y;
                        body.velocity.y = 0;
                    }
                }
            }

            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i];
                    BoxCollider2D b = boxes[j];
                    Vector2 gap = Separation(a, b);
                    if ((a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>()) && !Ignored(a, b)
                        && gap.x <= contactDistance && gap.y <= contactDistance)
                    {
                        touching.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            Touch(a, b, "Enter");
                        }
                    }
                }
            }
            // Exit messages go only to pairs that include a trigger. Unity also sends
            // OnCollisionExit2D when two solid colliders stop touching.
            foreach ((BoxCollider2D a, BoxCollider2D b) in contacts.Except(touching).Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
            {
                Touch(a, b, "Exit");
            }
            contacts = touching;
        }

        static void Touch(BoxCollider2D a, BoxCollider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.Send(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.Send(b.gameObject, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Engine.Send(a.gameObject, "OnCollision" + phase + "2D", new Collision2D(b.gameObject));
                Engine.Send(b.gameObject, "OnCollision" + phase + "2D", new Collision2D(a.gameObject));
            }
        }

        /// <summary>
        /// The enabled boxes of active objects, less those of a body that isn't simulated.
        /// </summary>
        static IEnumerable<BoxCollider2D> World()
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Where(box =>
            {
                Rigidbody2D body = box.GetComponent<Rigidbody2D>();
                return box.enabled && (body == null || body.simulated);
            });
        }

        static bool OnMask(Collider2D collider, int layerMask)
        {
            return (layerMask & 1 << collider.gameObject.layer) != 0;
        }

        static bool Ignored(Collider2D a, Collider2D b)
        {
            return ignored.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
        }

        static (int, int) LayerPair(int layer1, int layer2)
        {
            return (System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2));
        }

        static Vector2 Corner(BoxCollider2D box, float side)
        {
            return (Vector2)box.transform.position + box.size * (side / 2);
        }

        /// <summary>
        /// The distance between two boxes on each axis, negative where they overlap.
        /// </summary>
        static Vector2 Separation(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 apart = (Vector2)a.transform.position - (Vector2)b.transform.position;
            Vector2 reach = (a.size + b.size) * 0.5f;
            return new Vector2(Mathf.Abs(apart.x) - reach.x, Mathf.Abs(apart.y) - reach.y);
        }

        /// <summary>
        /// Narrows the segment's entry and exit distances to one axis of a box.
        /// </summary>
        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
            {
                return origin >= min && origin <= max;
            }
            float near = (min - origin) / direction;
            float far = (max - origin) / direction;
            enter = System.Math.Max(enter, System.Math.Min(near, far));
            exit = System.Math.Min(exit, System.Math.Max(near, far));
            return enter <= exit;
        }
    }
}
