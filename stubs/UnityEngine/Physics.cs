// Stand-in for the Unity engine: colliders, Rigidbody and Physics.Raycast against collider bounds (no simulation).
namespace UnityEngine;

public abstract class Collider : Component
{
	public bool enabled { get; set; } = true;
	public Bounds bounds { get { return GetBounds(); } }

	internal abstract Bounds GetBounds();
}

// Bounds from the transform's world position and lossy scale; rotation is ignored.
public class BoxCollider : Collider
{
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = Vector3.one;

	internal override Bounds GetBounds()
	{
		Vector3 s = Vector3.Scale(transform.lossyScale, size);
		return new Bounds(transform.TransformPoint(center), new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
	}
}

public class Collider2D : Behaviour { }

public class Rigidbody : Component
{
	public bool freezeRotation { get; set; }
	public Vector3 position { get { return transform.position; } set { transform.position = value; } }

	public void MovePosition(Vector3 position) { transform.position = position; }
}

public static class Physics
{
	// The nearest enabled collider on an active object whose layer is in the mask; a ray starting inside a box misses it.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
	{
		hitInfo = new RaycastHit();
		Ray ray = new Ray(origin, direction);
		float best = float.PositiveInfinity;
		foreach (GameObject go in PlayerLoop.gameObjects)
		{
			if ((layerMask & (1 << go.layer)) == 0) continue;
			foreach (Component c in go.components)
			{
				Collider collider = c as Collider;
				if (collider == null || !collider.enabled || !PlayerLoop.Live(collider)) continue;
				float t = Enter(ray, collider.bounds);
				if (t >= 0f && t <= distance && t < best)
				{
					best = t;
					hitInfo.collider = collider;
					hitInfo.point = ray.origin + ray.direction * t;
				}
			}
		}
		return hitInfo.collider != null;
	}

	// Distance at which the ray enters the box, or -1.
	static float Enter(Ray ray, Bounds b)
	{
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
		float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
		for (int i = 0; i < 3; i++)
		{
			if (System.Math.Abs(ds[i]) < 1E-8f)
			{
				if (os[i] < mins[i] || os[i] > maxs[i]) return -1f;
				continue;
			}
			float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
		}
		return near <= far && near >= 0f ? near : -1f;
	}
}
