// Stand-in for the Unity engine, not Unity: plain physics with no solver. Colliders are taken as
// their world-space boxes; raycasts find the nearest one; bodies fall, move and are pushed out of
// solid colliders; triggers that begin to overlap send OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set => enabledFlag = value;
        }

        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }

        internal virtual Vector3 HalfSize => Vector3.zero;

        // The world-space box around the collider.
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 h = HalfSize;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 p = transform.TransformPoint(corner);
                for (int a = 0; a < 3; a++)
                {
                    min[a] = Math.Min(min[a], p[a]);
                    max[a] = Math.Max(max[a], p[a]);
                }
            }
            return (min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 HalfSize => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
    }

    // Upright along the local y axis.
    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 HalfSize => new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Every mode but Impulse is handled as Force here, dividing by mass and scaling by the
            // fixed step; in Unity, Acceleration ignores mass and VelocityChange ignores both mass
            // and the step.
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Engine.FixedStep;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Read-only here; in Unity, Physics.gravity is a property that scripts can set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Engine.LiveComponents<Collider>().Where(c => c.enabledFlag).ToList();

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                (Vector3 min, Vector3 max) = c.Bounds();
                if (Hit(ray, min, max, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }

        // A ray that starts inside the box does not hit it.
        static bool Hit(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            for (int a = 0; a < 3; a++)
            {
                float o = ray.origin[a], d = ray.direction[a];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[a] || o > max[a])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[a] - o) / d, t2 = (max[a] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0f;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        internal static void Simulate(float step)
        {
            List<Collider> all = Colliders();
            foreach (Rigidbody body in Engine.LiveComponents<Rigidbody>().ToList())
            {
                Vector3 v = body.velocity;
                if (body.useGravity)
                {
                    v += gravity * step;
                }
                v *= Mathf.Clamp01(1f - body.drag * step);
                body.velocity = v;
                body.position += v * step;
                PushOut(body, all);
            }

            var now = new HashSet<(Collider, Collider)>();
            all = Colliders();
            var boxes = all.Select(c => c.Bounds()).ToList();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Any overlapping pair in which at least one collider is a trigger counts
                    // here, even when neither object has a Rigidbody; Unity raises trigger events
                    // only when one of the two has one. Only OnTriggerEnter is sent, with no
                    // OnTriggerStay or OnTriggerExit as Unity sends.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            a.gameObject.SendMessage("OnTriggerEnter", b);
                            b.gameObject.SendMessage("OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;
        }

        // A body's solid collider inside another solid collider goes back out along the
        // shallowest axis, and its speed on that axis is zeroed.
        static void PushOut(Rigidbody body, List<Collider> all)
        {
            foreach (Collider mine in body.gameObject.components.OfType<Collider>().Where(c => c.enabledFlag && !c.isTrigger && !c.destroyed).ToList())
            {
                foreach (Collider other in all)
                {
                    if (other.isTrigger || other.gameObject == body.gameObject)
                    {
                        continue;
                    }
                    // Mine is measured again for each other collider, as a push moves it.
                    (Vector3 amin, Vector3 amax) = mine.Bounds();
                    (Vector3 bmin, Vector3 bmax) = other.Bounds();
                    if (!Overlap((amin, amax), (bmin, bmax)))
                    {
                        continue;
                    }
                    int axis = 0;
                    float push = float.PositiveInfinity;
                    for (int a = 0; a < 3; a++)
                    {
                        float up = bmax[a] - amin[a], down = amax[a] - bmin[a];
                        float p = up < down ? up : -down;
                        if (Math.Abs(p) < Math.Abs(push))
                        {
                            push = p;
                            axis = a;
                        }
                    }
                    Vector3 move = Vector3.zero, v = body.velocity;
                    move[axis] = push;
                    v[axis] = 0f;
                    body.position += move;
                    body.velocity = v;
                }
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
