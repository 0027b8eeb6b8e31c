// Stand-in for the Unity engine (4.x API): cameras, box and sphere colliders, ray casts and the
// navigation agent on open flat ground. Plain geometry, no physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public TransparencySortMode transparencySortMode;
        const float near_clip = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        // Half the view's width and height at one unit of depth (perspective) or in all (orthographic).
        Vector2 HalfView()
        {
            if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return new Vector2(h * aspect, h);
        }

        // Camera space (x right, y up, z forward) from a screen point at depth z.
        Vector3 ScreenToLocal(Vector3 p)
        {
            Vector2 half = HalfView();
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            float scale = orthographic ? 1f : p.z;
            return new Vector3(nx * half.x * scale, ny * half.y * scale, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView();
            float scale = orthographic ? 1f : local.z;
            return new Vector3((local.x / (half.x * scale) + 1f) * 0.5f * Screen.width,
                               (local.y / (half.y * scale) + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 on_near = ScreenToWorldPoint(new Vector3(position.x, position.y, near_clip));
            Vector3 dir = orthographic ? transform.forward : on_near - transform.position;
            return new Ray(on_near, dir);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// Colliders here have no enabled switch, unlike Unity's, so none of them can be turned off.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!Hit(ray, out d) || d > maxDistance) return false;
            hitInfo.collider = this;
            hitInfo.distance = d;
            hitInfo.point = ray.GetPoint(d);
            return true;
        }

        internal abstract bool Hit(Ray ray, out float distance);
        internal abstract float DistanceTo(Vector3 point);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // A slab test in the box's own space; the distance is measured back in the world.
        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float t_min = 0f, t_max = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i != 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                t_min = Math.Max(t_min, Math.Min(t1, t2));
                t_max = Math.Min(t_max, Math.Max(t1, t2));
                if (t_min > t_max) return false;
            }
            distance = t_min;
            return true;
        }

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 local = transform.InverseTransformPoint(point) - center;
            Vector3 inside = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2), Mathf.Clamp(local.z, -size.z / 2, size.z / 2));
            return Vector3.Distance(point, transform.TransformPoint(inside + center));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 world_center { get { return transform.TransformPoint(center); } }
        float world_radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - world_center;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - world_radius * world_radius;
            float disc = b * b - c;
            distance = 0f;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) t = -b + (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            return true;
        }

        internal override float DistanceTo(Vector3 point) { return Math.Max(0f, Vector3.Distance(point, world_center) - world_radius); }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            // A ray that starts inside a box meets it at distance 0, and one inside a sphere meets
            // its far side; Unity's ray casts pass over colliders the ray starts inside.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance) && (!any || hit.distance < hitInfo.distance)) { hitInfo = hit; any = true; }
            }
            return any;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.DistanceTo(position) <= radius) found.Add(c);
            return found.ToArray();
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    /// <summary>Walks its transform straight to the destination at speed, on open flat ground.</summary>
    public class NavMeshAgent : Behaviour
    {
        internal float speed = 3.5f;
        public Vector3 velocity;
        Vector3 target;
        bool walking, stopped;

        public Vector3 destination
        {
            get { return target; }
            set { target = value; walking = true; }
        }

        public void Stop(bool stopUpdates) { stopped = true; velocity = Vector3.zero; }
        public void Resume() { stopped = false; }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            // The path is always the straight line from here to the target and is always reported
            // as found; Unity plans it over the baked nav mesh and can fail.
            path.corners = new Vector3[] { transform.position, targetPosition };
            return true;
        }

        internal void Move(float dt)
        {
            if (!walking || stopped) return;
            Vector3 to = target - transform.position;
            float step = speed * dt;
            if (to.magnitude <= step) { transform.position = target; walking = false; velocity = Vector3.zero; return; }
            // The agent moves at full speed from its first frame and turns to face its way at
            // once; Unity's agent speeds up and turns at its angular speed.
            velocity = to.normalized * speed;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.LookRotation(to, Vector3.up);
        }
    }
}
