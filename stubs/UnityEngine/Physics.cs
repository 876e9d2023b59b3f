// Stand-in for the Unity engine: box colliders that stand at their object's position, rays,
// overlaps, rigidbodies under gravity and trigger enters. No rotation of the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        internal Vector3 center => transform.position;
        internal Vector3 half => size * 0.5f;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Unity's Move returns CollisionFlags; this one returns nothing and stops the box on each
        /// axis it hits.
        /// </summary>
        public void Move(Vector3 motion) => Physics.Sweep(this, motion);
    }

    public class Rigidbody : Component
    {
        internal Vector3 velocity;

        // A force acts for one physics step of 0.02 s on a mass of 1.
        public void AddForce(Vector3 force) => velocity += force * 0.02f;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude < explosionRadius)
            {
                velocity += away.normalized * explosionForce * (1f - away.magnitude / explosionRadius) * 0.02f;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 normal;

        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.GetComponent<Rigidbody>();
    }

    public static class LayerMask
    {
        // The project's layer names, by number; the host sets them.
        public static readonly string[] names = new string[32];

        /// <summary>
        /// A name not in names sets bit 31, and a repeated name adds its bit twice; Unity's GetMask
        /// skips unknown names and ORs the bits.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(names, n));
    }

    public static class Physics
    {
        const float Skin = 1e-4f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] colliders => Object.FindObjectsOfType<Collider>();

        // Boxes that only touch do not overlap.
        static bool Overlap(Vector3 center, Vector3 half, Collider other)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(center[i] - other.center[i]) >= half[i] + other.half[i] - Skin)
                {
                    return false;
                }
            }
            return true;
        }

        // The nearest box that the ray enters; a box that holds the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            foreach (Collider c in colliders)
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    float lo = (c.center[i] - c.half[i] - origin[i]) / d[i], hi = (c.center[i] + c.half[i] - origin[i]) / d[i];
                    if (d[i] == 0f)
                    {
                        lo = Math.Abs(origin[i] - c.center[i]) <= c.half[i] ? float.NegativeInfinity : float.PositiveInfinity;
                        hi = float.PositiveInfinity;
                    }
                    if (lo > hi)
                    {
                        (lo, hi) = (hi, lo);
                    }
                    if (lo > near)
                    {
                        near = lo;
                        axis = i;
                    }
                    far = Math.Min(far, hi);
                }
                if (near >= 0f && near <= far && near <= maxDistance)
                {
                    maxDistance = near;
                    hitInfo.collider = c;
                    hitInfo.normal = Vector3.zero;
                    hitInfo.normal[axis] = -Math.Sign(d[axis]);
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => colliders.Where(c =>
        {
            Vector3 gap = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                gap[i] = Math.Max(0f, Math.Abs(position[i] - c.center[i]) - c.half[i]);
            }
            return gap.magnitude <= radius;
        }).ToArray();

        /// <summary>
        /// Orientation is ignored, so the box stays axis-aligned, unlike Unity, which turns it by
        /// the quaternion.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) => colliders.Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(center, halfExtents, c));

        // Moves a box one axis at a time and stops it at the face of any solid box in the way;
        // returns the axes on which it was stopped.
        internal static bool[] Sweep(Collider self, Vector3 motion)
        {
            Vector3 p = self.center;
            bool[] stopped = new bool[3];
            List<Collider> solids = colliders.Where(c => !c.isTrigger && c.gameObject != self.gameObject).ToList();
            for (int i = 0; i < 3; i++)
            {
                p[i] += motion[i];
                foreach (Collider c in solids)
                {
                    if (motion[i] != 0f && Overlap(p, self.half, c))
                    {
                        p[i] = c.center[i] + (c.half[i] + self.half[i]) * (motion[i] > 0f ? -1f : 1f);
                        stopped[i] = true;
                    }
                }
            }
            self.transform.position = p;
            return stopped;
        }

        internal static void Simulate()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity.y -= 9.81f * Time.deltaTime;
                bool[] stopped = Sweep(body.GetComponent<Collider>(), body.velocity * Time.deltaTime);
                for (int i = 0; i < 3; i++)
                {
                    body.velocity[i] = stopped[i] ? 0f : body.velocity[i];
                }
            }
            Collider[] all = colliders;
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a != null && b != null && (a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.center, a.half, b) && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Send(a, b);
                        Send(b, a);
                    }
                }
            }
            touching = now;
        }

        static void Send(Collider to, Collider other) => to.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => b.Call("OnTriggerEnter", other));
    }
}
