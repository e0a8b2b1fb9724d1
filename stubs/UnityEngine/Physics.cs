// Stand-in for the Unity engine (UnityEngine): rays, bounds, layer masks, colliders and Physics.Raycast against colliders' bounds.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's raycasting by testing rays against each live collider's axis-aligned world
    /// bounds rather than its real shape.
    /// </summary>
    public struct Ray
    {
        Vector3 rayOrigin;
        Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction) { rayOrigin = origin; rayDirection = direction.normalized; }

        public Vector3 origin { get { return rayOrigin; } set { rayOrigin = value; } }
        public Vector3 direction { get { return rayDirection; } set { rayDirection = value.normalized; } }
        public Vector3 GetPoint(float distance) { return rayOrigin + rayDirection * distance; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", rayOrigin, rayDirection);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public void Encapsulate(Vector3 point)
        {
            Vector3 a = Vector3.Min(min, point), b = Vector3.Max(max, point);
            center = (a + b) * 0.5f;
            extents = (b - a) * 0.5f;
        }

        // Slab test; distance is 0 when the ray starts inside.
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < a[i] || o[i] > b[i]) return false;
                    continue;
                }
                float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
                if (near > far || far < 0) return false;
            }
            distance = Math.Max(near, 0f);
            return true;
        }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // World bounds; a unit box around the object unless the kind of collider says otherwise.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }
    }

    // Nothing moves by physics: the values are only kept.
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        // The nearest enabled collider on an active object, in a layer of the mask, whose bounds the ray meets.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            Ray ray = new Ray(origin, direction);
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in Engine.FindLive(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (!b.IntersectRay(ray, out float d) || d > distance) continue;
                if (found && d >= hitInfo.distance) continue;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = d;
                hitInfo.point = ray.GetPoint(d);
                // Unity reports the surface normal at the hit point, but this stub always gives
                // the reverse of the ray's direction.
                hitInfo.normal = -ray.direction;
            }
            return found;
        }
    }
}
