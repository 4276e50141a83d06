// Stand-in for the Unity engine's 2D physics: point hits on circle colliders, bodies that move
// by their velocity with no gravity, and the contact of a body's circle with edge colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * System.Math.Abs(transform.lossyScale.x);
    }

    /// <summary>
    /// points are in the object's own space.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;

        /// <summary>
        /// A force applied over one fixed step of 0.02 seconds.
        /// </summary>
        public void AddForce(Vector2 force) => velocity = velocity + force * (0.02f / mass);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

        /// <summary>
        /// With a zero direction: the first active circle collider under the point whose layer is
        /// in the mask.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (GameObject o in Engine.objects)
            {
                CircleCollider2D circle = o.GetComponent<CircleCollider2D>();
                if (circle != null && o.activeInHierarchy && (layerMask & 1 << o.layer) != 0
                    && Vector2.Distance(origin, o.transform.position) <= circle.WorldRadius)
                {
                    return new RaycastHit2D { collider = circle };
                }
            }
            return new RaycastHit2D();
        }

        /// <summary>
        /// Moves the bodies, then sends OnCollisionEnter2D to both sides of each touch that began
        /// this frame.
        /// </summary>
        internal static void Simulate()
        {
            var now = new HashSet<(GameObject, GameObject)>();
            List<GameObject> live = Engine.objects.Where(o => o.activeInHierarchy).ToList();
            List<EdgeCollider2D> edges = live.Select(o => o.GetComponent<EdgeCollider2D>()).Where(e => e != null).ToList();
            foreach (GameObject body in live)
            {
                Rigidbody2D rb = body.GetComponent<Rigidbody2D>();
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                if (rb == null || circle == null)
                {
                    continue;
                }
                body.transform.position = body.transform.position + (Vector3)(rb.velocity * Time.deltaTime);
                foreach (EdgeCollider2D edge in edges)
                {
                    if (Touches(body.transform.position, circle.WorldRadius, edge) && now.Add((body, edge.gameObject)) && !touching.Contains((body, edge.gameObject)))
                    {
                        Collide(body, edge.gameObject);
                        Collide(edge.gameObject, body);
                    }
                }
            }
            touching = now;
        }

        static void Collide(GameObject to, GameObject other)
        {
            foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = other });
            }
        }

        static bool Touches(Vector2 centre, float radius, EdgeCollider2D edge)
        {
            for (int i = 1; i < edge.points.Length; i++)
            {
                Vector2 a = edge.transform.TransformPoint(edge.points[i - 1]);
                Vector2 b = edge.transform.TransformPoint(edge.points[i]);
                Vector2 ab = b - a;
                float t = Mathf.Clamp01(Vector2.Dot(centre - a, ab) / Vector2.Dot(ab, ab));
                if (Vector2.Distance(centre, a + ab * t) <= radius)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
