// Stand-in for the Unity engine's physics, kept plain: axis-aligned boxes, rays against them,
// rigidbodies moved each fixed step, and the collision and trigger messages of overlapping colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal Vector3 WorldCenter(Vector3 center) => transform.TransformPoint(center);

        internal abstract bool Raycast(Ray ray, out float distance);

        internal abstract bool Overlaps(Collider other);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        private Vector3 Half
        {
            get
            {
                var half = Vector3.Scale(size, transform.lossyScale) / 2f;
                return new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            }
        }

        internal override bool Overlaps(Collider collider)
        {
            var other = (BoxCollider)collider;
            // Both boxes are compared as world-axis-aligned extents, so any rotation of either
            // transform is ignored, unlike Unity, which tests oriented boxes; boxes whose faces
            // just touch count as overlapping here.
            Vector3 d = WorldCenter(center) - other.WorldCenter(other.center), h = Half + other.Half;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 c = WorldCenter(center), h = Half;
            // Because near starts at zero, a ray whose origin lies inside the box hits it at
            // distance 0, unlike Unity, which does not report colliders that contain the ray
            // origin.
            float near = 0f, far = float.MaxValue;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { c.x - h.x, c.y - h.y, c.z - h.z }, max = { c.x + h.x, c.y + h.y, c.z + h.z };
            distance = 0f;
            for (var axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }

                float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }

            distance = near;
            return true;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly HashSet<KeyValuePair<Collider, Collider>> Contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = RaycastAll(new Ray(origin, direction), maxDistance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in LiveColliders())
            {
                float distance;
                if (collider.Raycast(ray, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, distance = distance, point = ray.origin + ray.direction * distance });
                }
            }

            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        private static Collider[] LiveColliders() => Engine.Find<Collider>(false).Where(c => c.enabled && c.gameObject.IsLive).ToArray();

        internal static void Simulate(float step)
        {
            foreach (var body in Engine.Find<Rigidbody>(false).Where(b => b.gameObject.IsLive))
            {
                if (body.useGravity) body.velocity += gravity * step;
                body.transform.position += body.velocity * step;
            }

            var colliders = LiveColliders();
            var touching = new HashSet<KeyValuePair<Collider, Collider>>();
            for (var i = 0; i < colliders.Length; i++)
            {
                for (var j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // An overlapping pair only produces messages here, and nothing pushes
                    // non-trigger colliders apart, unlike Unity, whose solver separates them.
                    if ((a.attachedRigidbody != null || b.attachedRigidbody != null) && a.Overlaps(b)) touching.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }

            foreach (var pair in touching) Send(pair, Contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in Contacts.Where(pair => !touching.Contains(pair) && !pair.Key.Destroyed && !pair.Value.Destroyed).ToArray()) Send(pair, "Exit");
            Contacts.Clear();
            Contacts.UnionWith(touching);
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, string phase)
        {
            var trigger = pair.Key.isTrigger || pair.Value.isTrigger;
            Send(pair.Key, pair.Value, trigger, phase);
            Send(pair.Value, pair.Key, trigger, phase);
        }

        private static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            foreach (var behaviour in self.gameObject.Components.OfType<MonoBehaviour>().Where(b => b.Awoken).ToArray())
            {
                if (trigger) Messages.Send(behaviour, "OnTrigger" + phase, other);
                else Messages.Send(behaviour, "OnCollision" + phase, new Collision { collider = other });
            }
        }
    }
}
