// Stand-in for Unity's physics, part of the plain stand-in for the Unity engine: queries against axis-aligned boxes, no simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Every collider here is an axis-aligned box ignoring rotation, where Unity tests the real shape
/// and orientation.
/// </summary>
public abstract class Collider : Behaviour
{
    public bool isTrigger;
    internal abstract void LocalBox(out Vector3 center, out Vector3 size);

    // The world box: the local box scaled by lossyScale around transform.position; rotation only moves the centre.
    internal void WorldBox(out Vector3 center, out Vector3 half)
    {
        LocalBox(out Vector3 c, out Vector3 size);
        Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
        center = transform.TransformPoint(c);
        half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
    }
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;
    internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
}

public class CharacterController : Collider
{
    public Vector3 center;
    public float height = 2f, radius = 0.5f;
    readonly HashSet<Collider> touching = new HashSet<Collider>();

    /// <summary>
    /// The controller is a box 2 × radius wide and deep, unlike Unity's capsule.
    /// </summary>
    internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2 * radius, height, 2 * radius); }

    /// <summary>
    /// Unlike Unity, Move is never stopped by solid colliders, returns no CollisionFlags and raises
    /// only OnTriggerEnter, never exit or stay.
    /// </summary>
    public void Move(Vector3 motion)
    {
        if (!isActiveAndEnabled) return;
        transform.position += motion;
        WorldBox(out Vector3 c, out Vector3 h);
        List<Collider> now = Physics.Enabled(Physics.AllLayers)
            .Where(t => t.isTrigger && t.gameObject != gameObject && Physics.Overlaps(t, c, h)).ToList();
        List<Collider> entered = now.Where(t => !touching.Contains(t)).ToList();
        touching.Clear();
        touching.UnionWith(now);
        foreach (Collider trigger in entered)
        {
            trigger.gameObject.Send("OnTriggerEnter", this);
            gameObject.Send("OnTriggerEnter", trigger);
        }
    }
}

public class Rigidbody : Component
{
    public bool isKinematic;
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    public float distance;
    public Transform transform => collider != null ? collider.transform : null;
}

public static class Physics
{
    public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;

    internal static IEnumerable<Collider> Enabled(int layerMask) =>
        Object.Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

    internal static bool Overlaps(Collider col, Vector3 center, Vector3 half)
    {
        col.WorldBox(out Vector3 c, out Vector3 h);
        return Mathf.Abs(c.x - center.x) <= h.x + half.x && Mathf.Abs(c.y - center.y) <= h.y + half.y && Mathf.Abs(c.z - center.z) <= h.z + half.z;
    }

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        if (d == Vector3.zero) return false;
        bool hit = false;
        foreach (Collider col in Enabled(layerMask))
        {
            col.WorldBox(out Vector3 c, out Vector3 h);
            Vector3 lo = c - h, hi = c + h;
            bool inside = origin.x > lo.x && origin.x < hi.x && origin.y > lo.y && origin.y < hi.y && origin.z > lo.z && origin.z < hi.z;
            float t0 = 0, t1 = maxDistance;
            if (inside || !Slab(origin.x, d.x, lo.x, hi.x, ref t0, ref t1) || !Slab(origin.y, d.y, lo.y, hi.y, ref t0, ref t1)
                || !Slab(origin.z, d.z, lo.z, hi.z, ref t0, ref t1) || hit && t0 >= hitInfo.distance) continue;
            hitInfo = new RaycastHit { collider = col, point = origin + d * t0, distance = t0 };
            hit = true;
        }
        return hit;
    }

    static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
    {
        if (Mathf.Abs(d) < 1e-8f) return o >= lo && o <= hi;
        float a = (lo - o) / d, b = (hi - o) / d;
        t0 = Mathf.Max(t0, Mathf.Min(a, b));
        t1 = Mathf.Min(t1, Mathf.Max(a, b));
        return t0 <= t1;
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
        Enabled(layerMask).Where(col =>
        {
            col.WorldBox(out Vector3 c, out Vector3 h);
            Vector3 p = new Vector3(Mathf.Clamp(position.x, c.x - h.x, c.x + h.x), Mathf.Clamp(position.y, c.y - h.y, c.y + h.y), Mathf.Clamp(position.z, c.z - h.z, c.z + h.z));
            return (p - position).sqrMagnitude <= radius * radius;
        }).ToArray();

    /// <summary>
    /// Orientation is ignored here; Unity rotates the box by it.
    /// </summary>
    public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = DefaultRaycastLayers) =>
        Enabled(layerMask).Any(col => Overlaps(col, center, halfExtents));
}
