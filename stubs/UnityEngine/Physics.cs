// Stand-in for the engine's colliders, Rigidbody and trigger messages: after LateUpdate, each pair
// of enabled box colliders in the scene, one of them a trigger, that has begun to overlap sends
// OnTriggerEnter to both objects.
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
		public CollisionDetectionMode collisionDetectionMode;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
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
					Vector3 cross = new Vector3(x.y * y.z - x.z * y.y, x.z * y.x - x.x * y.z, x.x * y.y - x.y * y.x);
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
