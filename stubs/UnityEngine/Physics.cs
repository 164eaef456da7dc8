// Stand-in for the Unity engine (not Unity): only the members this game calls, so its scripts run headless.
namespace UnityEngine;

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public abstract class Collider : Component
{
    public abstract Bounds bounds { get; }

    // Against the bounds box; TerrainCollider has its own.
    internal virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
    {
        bool ok = Slab(ray, bounds, out float enter, out _, out Vector3 normal) && enter >= 0 && enter <= maxDistance;
        hit = new RaycastHit { point = ray.GetPoint(enter), normal = normal, distance = enter, collider = this };
        return ok;
    }

    // Ray against an axis-aligned box: entry and exit distances, and the entry face's normal.
    internal static bool Slab(Ray ray, Bounds box, out float enter, out float exit, out Vector3 normal)
    {
        (enter, exit, normal) = (float.NegativeInfinity, float.PositiveInfinity, Vector3.zero);
        for (int i = 0; i < 3; i++)
        {
            float o = ray.origin[i], d = ray.direction[i], t0 = (box.min[i] - o) / d, t1 = (box.max[i] - o) / d, side = -1;
            if (d == 0 && (o < box.min[i] || o > box.max[i]))
                return false;
            if (d < 0)
                (t0, t1, side) = (t1, t0, 1);
            if (d != 0 && t0 > enter)
                (enter, normal) = (t0, new Vector3(i == 0 ? side : 0, i == 1 ? side : 0, i == 2 ? side : 0));
            exit = d == 0 ? exit : Mathf.Min(exit, t1);
        }
        return enter <= exit && exit >= 0;
    }
}

// Axis-aligned: the box follows the transform's position and localScale; its rotation is ignored.
public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;

    public override Bounds bounds
    {
        get
        {
            Vector3 s = transform.localScale;
            return new Bounds(transform.position + center, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
        }
    }
}

public class TerrainCollider : Collider
{
    const float Step = 0.05f;

    public TerrainData terrainData { get; set; }

    public override Bounds bounds => new(transform.position + terrainData.size * 0.5f, terrainData.size);

    float Height(float x, float z)
    {
        Vector3 p = transform.position, s = terrainData.size;
        return p.y + terrainData.GetInterpolatedHeight((x - p.x) / s.x, (z - p.z) / s.z);
    }

    bool Below(Ray ray, float t)
    {
        Vector3 p = ray.GetPoint(t);
        return p.y < Height(p.x, p.z);
    }

    // March along the ray inside the terrain's box until it goes below the surface, then bisect.
    internal override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        Bounds box = bounds;
        box.size += new Vector3(0, 0.2f, 0); // so a flat terrain at its base is crossed too
        if (!Slab(ray, box, out float a, out float end, out _) || Below(ray, a = Mathf.Max(a, 0)))
            return false;
        end = Mathf.Min(end, maxDistance);
        // Stepping 0.05 along the ray can pass over a rise narrower than one step without a hit,
        // unlike Unity's heightfield terrain collider.
        for (float b = a; a < end; a = b)
        {
            b = Mathf.Min(a + Step, end);
            if (Below(ray, b))
            {
                for (int i = 0; i < 30; i++)
                {
                    float mid = (a + b) / 2;
                    (a, b) = Below(ray, mid) ? (a, mid) : (mid, b);
                }
                Vector3 p = ray.GetPoint(b);
                p.y = Height(p.x, p.z);
                float dx = Height(p.x + Step, p.z) - Height(p.x - Step, p.z), dz = Height(p.x, p.z + Step) - Height(p.x, p.z - Step);
                hit = new RaycastHit { point = p, normal = new Vector3(-dx, 2 * Step, -dz).normalized, distance = b, collider = this };
                return true;
            }
        }
        return false;
    }
}

public static class Physics
{
    public const int DefaultRaycastLayers = ~(1 << 2);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
    {
        hitInfo = new RaycastHit { distance = Mathf.Infinity };
        foreach (Component c in Host._components)
        {
            if (c is Collider k && !k._destroyed && (layerMask & 1 << k.gameObject.layer) != 0 && k.Raycast(ray, out RaycastHit hit, maxDistance) && hit.distance < hitInfo.distance)
                hitInfo = hit;
        }
        return hitInfo.collider is not null;
    }
}

// Screen pixels from the bottom-left corner; perspective with a vertical field of view.
public class Camera : Behaviour
{
    /// <summary>
    /// The screen is fixed at 1280 by 720 here; Unity's cameras use the actual Screen.width and
    /// Screen.height.
    /// </summary>
    public const float ScreenWidth = 1280, ScreenHeight = 720;

    public float fieldOfView { get; set; } = 60;

    /// <summary>
    /// Gives the first enabled camera that is not destroyed; Unity's Camera.main is the first
    /// enabled camera tagged MainCamera.
    /// </summary>
    public static Camera main => (Camera)Host._components.Find(c => c is Camera k && !k._destroyed && k.enabled);

    float Tan => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

    /// <summary>
    /// The ray starts at the camera's position here; Unity starts it on the near clip plane.
    /// </summary>
    public Ray ScreenPointToRay(Vector3 p) => new(transform.position, transform.rotation * new Vector3((p.x * 2 - ScreenWidth) / ScreenHeight * Tan, (p.y * 2 / ScreenHeight - 1) * Tan, 1));

    public Vector3 WorldToScreenPoint(Vector3 world)
    {
        Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
        return new Vector3((l.x / (l.z * Tan) * ScreenHeight + ScreenWidth) / 2, (l.y / (l.z * Tan) + 1) * ScreenHeight / 2, l.z);
    }
}
