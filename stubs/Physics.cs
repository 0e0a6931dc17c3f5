// Stand-in for the Unity engine's 2D physics (see ../shared/ENGINE.md): box colliders, circle
// queries, bodies that move by their velocity, fall and stop at solid boxes, and the contact
// messages. No solver: no bounce, friction, rotation or joints at work.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        /// <summary>
        /// Bounds ignore the transform's rotation and scale; Unity scales a BoxCollider2D's size
        /// and offset by its transform.
        /// </summary>
        internal Vector2 min => (Vector2)transform.position + offset - size / 2;
        internal Vector2 max => (Vector2)transform.position + offset + size / 2;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float rotation;

        /// <summary>
        /// No mass: the force acts as on a mass of 1, where Unity's default ForceMode2D.Force
        /// divides by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class DistanceJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Touch = 1e-3f, Overlap = 1e-4f;
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Circle(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => Circle(point, radius, layerMask).ToArray();

        static IEnumerable<Collider2D> Circle(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (Vector2.Max(c.min, Vector2.Min(point, c.max)) - point).magnitude <= radius);

        static List<BoxCollider2D> Colliders() => Engine.Live().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled && !c.destroyed).ToList();

        static bool Meets(BoxCollider2D a, BoxCollider2D b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        internal static void Step(float dt)
        {
            List<BoxCollider2D> colliders = Colliders();
            foreach (Rigidbody2D body in Engine.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b).ToList())
            {
                if (!body.isKinematic) body.velocity.y -= Gravity * body.gravityScale * dt;
                var box = body.GetComponent<BoxCollider2D>();
                if (body.isKinematic || !box || !box.enabled || box.isTrigger)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                    continue;
                }
                var solids = colliders.Where(c => !c.isTrigger && c.GetComponentInParent<Rigidbody2D>() != body).ToList();
                for (int axis = 0; axis < 2; axis++)
                {
                    float move = body.velocity[axis] * dt;
                    Vector2 beforeMin = box.min, beforeMax = box.max;
                    Vector3 p = body.transform.position;
                    p[axis] += move;
                    body.transform.position = p;
                    foreach (BoxCollider2D solid in solids.Where(s => Meets(box, s, -Overlap)))
                    {
                        float shift = move > 0 && beforeMax[axis] <= solid.min[axis] + Touch ? solid.min[axis] - box.max[axis]
                            : move < 0 && beforeMin[axis] >= solid.max[axis] - Touch ? solid.max[axis] - box.min[axis] : 0;
                        if (shift == 0) continue;
                        p[axis] += shift;
                        body.transform.position = p;
                        body.velocity[axis] = 0;
                    }
                }
            }

            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            colliders = Colliders();
            List<Rigidbody2D> bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody2D>()).ToList();
            // Any overlapping pair with a body counts, including kinematic against static or
            // kinematic, which Unity by default reports only when a trigger is involved.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && Meets(colliders[i], colliders[j], Touch))
                        now.Add((colliders[i], colliders[j]));
            var before = contacts;
            contacts = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p))) Send(a, b, "Enter");
            // No Exit is sent once either collider is destroyed, disabled or deactivated; Unity's
            // Physics2D.callbacksOnDisable, on by default, still sends it.
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2))) Send(a, b, "Exit");
        }

        static bool Alive(BoxCollider2D c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void Send(BoxCollider2D a, BoxCollider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Message(a.gameObject, phase, trigger, b);
            Message(b.gameObject, phase, trigger, a);
        }

        static void Message(GameObject go, string phase, bool trigger, Collider2D other)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.destroyed).ToList())
                if (trigger) Engine.Call(b, "OnTrigger" + phase + "2D", other);
                else Engine.Call(b, "OnCollision" + phase + "2D", new Collision2D(other));
        }
    }
}
