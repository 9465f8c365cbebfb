// Stand-in for the engine's colliders, Rigidbody, raycasts and trigger messages. A raycast meets
// box colliders and the triangles of mesh colliders. After LateUpdate, each pair of enabled box
// colliders in the scene, one of them a trigger, that has begun to overlap sends OnTriggerEnter
// to both objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionDetectionMode
	{
		Discrete,
		Continuous,
		ContinuousDynamic,
		ContinuousSpeculative
	}

	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// Only holds the mode here: nothing moves the body, applies gravity or resolves
		/// collisions, as Unity's Rigidbody does.
		/// </summary>
		public CollisionDetectionMode collisionDetectionMode;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// The collider's box in world space.
		/// </summary>
		public Bounds bounds
		{
			get { return Physics.ToWorld(transform, localBounds); }
		}

		internal abstract Bounds localBounds { get; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds localBounds
		{
			get { return new Bounds(center, size); }
		}
	}

	public sealed class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds localBounds
		{
			get { return sharedMesh == null ? new Bounds() : sharedMesh.bounds; }
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Bounds world = new Bounds(t.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				world.Encapsulate(t.TransformPoint(corner));
			}
			return world;
		}

		/// <summary>
		/// The nearest enabled collider on a layer of the mask that the ray meets within the
		/// distance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			bool found = false;
			foreach (GameObject root in EngineLoop.Roots())
			{
				foreach (Collider c in root.GetComponentsInChildren<Collider>())
				{
					if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
						continue;
					float d = c is BoxCollider box ? RayBox(ray, box) : RayMesh(ray, (MeshCollider)c);
					if (d >= 0f && d <= hitInfo.distance)
					{
						hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
						found = true;
					}
				}
			}
			return found;
		}

		static float RayBox(Ray ray, BoxCollider box)
		{
			Transform t = box.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
			Vector3 half = box.size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? half.x : i == 1 ? half.y : half.z;
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (Mathf.Abs(oi) > hi)
						return -1f;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			// A ray whose origin lies inside the box hits it here at distance zero, while Unity's
			// Raycast does not report a collider that contains the ray's origin.
			return near <= far && far >= 0f ? (t.TransformPoint(o + box.center + d * Mathf.Max(near, 0f)) - ray.origin).magnitude : -1f;
		}

		static float RayMesh(Ray ray, MeshCollider collider)
		{
			if (collider.sharedMesh == null)
				return -1f;
			Vector3[] v = collider.sharedMesh.vertices;
			int[] tri = collider.sharedMesh.triangles;
			float best = -1f;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 a = collider.transform.TransformPoint(v[tri[i]]), b = collider.transform.TransformPoint(v[tri[i + 1]]), c = collider.transform.TransformPoint(v[tri[i + 2]]);
				Vector3 e1 = b - a, e2 = c - a;
				Vector3 p = Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-9f)
					continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				// The distance to the triangle's plane, in double so that triangles of one plane give
				// the same distance and the later collider wins the tie.
				Vector3 n = Cross(e1, e2);
				double towards = (double)n.x * ray.direction.x + (double)n.y * ray.direction.y + (double)n.z * ray.direction.z;
				float d = (float)(-((double)n.x * s.x + (double)n.y * s.y + (double)n.z * s.z) / towards);
				// Both faces of a triangle count here, while Unity's mesh colliders by default
				// give no hit on a back face.
				if (u >= 0f && w >= 0f && u + w <= 1f && d >= 0f && (best < 0f || d < best))
					best = d;
			}
			return best;
		}

		static Vector3 Cross(Vector3 x, Vector3 y)
		{
			return new Vector3(x.y * y.z - x.z * y.y, x.z * y.x - x.x * y.z, x.x * y.y - x.y * y.x);
		}

		internal static void Reset()
		{
			touching.Clear();
		}

		internal static void StepTriggers()
		{
			List<BoxCollider> colliders = new List<BoxCollider>();
			foreach (GameObject root in EngineLoop.Roots())
			{
				foreach (BoxCollider c in root.GetComponentsInChildren<BoxCollider>())
				{
					if (c.enabled)
					{
						colliders.Add(c);
					}
				}
			}
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					BoxCollider a = colliders[i], b = colliders[j];
					// No Rigidbody is needed here for a trigger pair to fire, while Unity sends
					// trigger messages only when one of the two colliders has a Rigidbody.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
					{
						now.Add((a, b));
					}
				}
			}
			HashSet<(BoxCollider, BoxCollider)> before = touching;
			touching = now;
			foreach ((BoxCollider a, BoxCollider b) in now)
			{
				// Only the start of an overlap is reported here; pairs that keep overlapping or
				// part send no OnTriggerStay or OnTriggerExit as they would in Unity.
				if (!before.Contains((a, b)) && !before.Contains((b, a)))
				{
					Tell(a.gameObject, b);
					Tell(b.gameObject, a);
				}
			}
		}

		static void Tell(GameObject go, Collider other)
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				if (b.enableCalled && !go.destroyed && !other.destroyed)
				{
					EngineLoop.Send(b, "OnTriggerEnter", other);
				}
			}
		}

		/// <summary>
		/// Separating-axis test of the two boxes in world space.
		/// </summary>
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 ca = a.transform.TransformPoint(a.center), cb = b.transform.TransformPoint(b.center);
			Vector3[] ua = Axes(a.transform), ub = Axes(b.transform);
			Vector3 ea = HalfSize(a), eb = HalfSize(b);
			List<Vector3> axes = new List<Vector3>(ua);
			axes.AddRange(ub);
			foreach (Vector3 x in ua)
			{
				foreach (Vector3 y in ub)
				{
					Vector3 cross = Cross(x, y);
					if (cross.sqrMagnitude > 1e-8f)
					{
						axes.Add(cross.normalized);
					}
				}
			}
			foreach (Vector3 axis in axes)
			{
				float ra = Radius(ua, ea, axis), rb = Radius(ub, eb, axis);
				if (Mathf.Abs(Vector3.Dot(cb - ca, axis)) >= ra + rb)
				{
					return false;
				}
			}
			return true;
		}

		static Vector3[] Axes(Transform t)
		{
			return new[] { t.right, t.up, t.forward };
		}

		static Vector3 HalfSize(BoxCollider c)
		{
			Vector3 s = Vector3.Scale(c.size, c.transform.lossyScale) * 0.5f;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}

		static float Radius(Vector3[] u, Vector3 e, Vector3 axis)
		{
			return e.x * Mathf.Abs(Vector3.Dot(u[0], axis)) + e.y * Mathf.Abs(Vector3.Dot(u[1], axis)) + e.z * Mathf.Abs(Vector3.Dot(u[2], axis));
		}
	}
}
