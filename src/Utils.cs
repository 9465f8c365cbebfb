using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Geometry and logging helpers. Angles and 2D points are taken in the XZ plane: a Vector2 holds
/// (x, z).
/// </summary>
public static class Utils
{
	public static bool AlmostEqual(Vector3 a, Vector3 b, float eps)
	{
		return (a - b).sqrMagnitude <= eps * eps;
	}

	/// <summary>
	/// Angle in degrees from one direction to another in XZ, anticlockwise from +X towards +Z;
	/// in [0,360) when positive is set, else in (-180,180].
	/// </summary>
	public static float Angle(Vector3 from, Vector3 to, bool positive = false)
	{
		float angle = (Mathf.Atan2(to.z, to.x) - Mathf.Atan2(from.z, from.x)) * Mathf.Rad2Deg;
		if (positive)
		{
			return Mathf.Repeat(angle, 360f);
		}
		if (angle > 180f)
		{
			angle -= 360f;
		}
		else if (angle <= -180f)
		{
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// Where the line through p0 along d0 meets the line through p1 along d1; false when they are
	/// parallel within eps.
	/// </summary>
	public static bool IsectRays(out Vector2 hit, Vector2 p0, Vector2 d0, Vector2 p1, Vector2 d1, float eps)
	{
		hit = Vector2.zero;
		float cross = d0.x * d1.y - d0.y * d1.x;
		if (Mathf.Abs(cross) < eps)
		{
			return false;
		}
		Vector2 diff = p1 - p0;
		float t = (diff.x * d1.y - diff.y * d1.x) / cross;
		hit = p0 + d0 * t;
		return true;
	}

	/// <summary>
	/// Calls the method once the next frame has begun.
	/// </summary>
	public static void CallMethodNextFrame(System.Action method)
	{
		CameraController.self.StartCoroutine(NextFrame(method));
	}

	static System.Collections.IEnumerator NextFrame(System.Action method)
	{
		yield return null;
		method();
	}

	/// <summary>
	/// Where the line from the origin along the direction meets the plane of points p with
	/// normal·p + d = 0; false when it runs along the plane.
	/// </summary>
	public static bool PlaneIsectLine(out Vector3 hit, Vector3 normal, float d, Vector3 origin, Vector3 direction)
	{
		float along = Vector3.Dot(normal, direction);
		hit = Vector3.zero;
		if (Mathf.Abs(along) < 1e-6f)
			return false;
		hit = origin + direction * (-(Vector3.Dot(normal, origin) + d) / along);
		return true;
	}

	/// <summary>
	/// The corners of the box round the colliders of the object and its children.
	/// </summary>
	public static void GetBBox(GameObject go, out Vector3 min, out Vector3 max)
	{
		Collider[] colliders = go.GetComponentsInChildren<Collider>();
		Bounds box = colliders.Length > 0 ? colliders[0].bounds : go.GetMeshBounds();
		foreach (Collider collider in colliders)
			box.Encapsulate(collider.bounds);
		min = box.min;
		max = box.max;
	}

	/// <summary>
	/// Whether turning from the first direction to the second, in the plan seen from above with z
	/// up the screen, goes clockwise.
	/// </summary>
	public static bool IsClockwise(Vector2 from, Vector2 to)
	{
		return from.x * to.y - from.y * to.x < 0f;
	}

	/// <summary>
	/// Sets the value to the nearest multiple of the step when it is within the tolerance of it.
	/// </summary>
	public static void SnapToMultiple(ref float value, float step, float tolerance)
	{
		float nearest = Mathf.Round(value / step) * step;
		if (Mathf.Abs(value - nearest) <= tolerance)
			value = nearest;
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void SetRecursiveLayer(Transform root, string layerName)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			t.gameObject.layer = LayerMask.NameToLayer(layerName);
	}

	public static Vector2 To2D(this Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}

	public static Vector3 To3D(Vector2 v, float y)
	{
		return new Vector3(v.x, y, v.y);
	}

	/// <summary>
	/// Where pt projects onto the line from a to b: 0 at a, 1 at b, outside [0,1] beyond them.
	/// </summary>
	public static float Ratio(Vector3 pt, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		return Vector3.Dot(pt - a, ab) / ab.sqrMagnitude;
	}

	/// <summary>
	/// Number of points (0, 1 or 2) where the line through linePt along lineDir meets the circle
	/// in XZ, and the points.
	/// </summary>
	public static int CircleIsectLine(out Vector3 p1, out Vector3 p2, Vector3 centre, float r, Vector3 linePt, Vector3 lineDir)
	{
		p1 = p2 = Vector3.zero;
		float dx = lineDir.x, dz = lineDir.z;
		float fx = linePt.x - centre.x, fz = linePt.z - centre.z;
		float a = dx * dx + dz * dz;
		float b = 2f * (fx * dx + fz * dz);
		float c = fx * fx + fz * fz - r * r;
		float disc = b * b - 4f * a * c;
		if (a == 0f || disc < 0f)
		{
			return 0;
		}
		float root = Mathf.Sqrt(disc);
		p1 = linePt + lineDir * ((-b - root) / (2f * a));
		p2 = linePt + lineDir * ((-b + root) / (2f * a));
		return disc == 0f ? 1 : 2;
	}

	/// <summary>
	/// Cleans a closed polygon: a point within eps of the one before it (or the last within eps of
	/// the first) and spikes, where the outline runs back on itself, are removed, and pts3D, when
	/// given, is cleaned in step. Returns the index in the input of each point kept.
	/// </summary>
	public static int[] FixDegeneracies(ref List<Vector2> pts, ref List<Vector3> pts3D, float eps)
	{
		List<int> map = new List<int>();
		for (int i = 0; i < pts.Count; i++)
		{
			map.Add(i);
		}
		bool changed = true;
		while (changed)
		{
			changed = false;
			for (int i = map.Count - 1; i >= 0 && map.Count > 1; i--)
			{
				Vector2 prev = pts[map[DecMod(i, map.Count)]];
				Vector2 pt = pts[map[i]];
				Vector2 next = pts[map[IncMod(i, map.Count)]];
				bool duplicate = i > 0 && (pt - prev).sqrMagnitude <= eps * eps || i == map.Count - 1 && (pt - next).sqrMagnitude <= eps * eps;
				bool spike = map.Count > 2 && AlmostColinear(prev, pt, next, eps) && Vector2.Dot(pt - prev, next - pt) < 0f;
				if (duplicate || spike)
				{
					map.RemoveAt(i);
					changed = true;
				}
			}
		}
		List<Vector2> cleaned = new List<Vector2>();
		List<Vector3> cleaned3D = pts3D == null ? null : new List<Vector3>();
		foreach (int i in map)
		{
			cleaned.Add(pts[i]);
			cleaned3D?.Add(pts3D[i]);
		}
		pts = cleaned;
		pts3D = cleaned3D;
		return map.ToArray();
	}

	/// <summary>
	/// True when b lies within eps of the line through a and c, or a and c coincide.
	/// </summary>
	public static bool AlmostColinear(Vector2 a, Vector2 b, Vector2 c, float eps)
	{
		Vector2 ac = c - a;
		float length = ac.magnitude;
		if (length <= eps)
		{
			return true;
		}
		Vector2 ab = b - a;
		return Mathf.Abs(ac.x * ab.y - ac.y * ab.x) / length <= eps;
	}

	public static Vector2 CounterClock90(Vector2 v)
	{
		return new Vector2(-v.y, v.x);
	}

	public static int IncMod(int i, int n)
	{
		return (i + 1) % n;
	}

	public static int DecMod(int i, int n)
	{
		return (i - 1 + n) % n;
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	public static void LogPolygon(Vector2[] pts, string title, string fmt)
	{
		Log(title + ": " + pts.Length + " points");
		for (int i = 0; i < pts.Length; i++)
		{
			Log(" " + i + ": " + pts[i].ToString(fmt));
		}
	}

	/// <summary>
	/// Whether two names are the same, whatever their case and surrounding spaces.
	/// </summary>
	public static bool StrSame(string a, string b)
	{
		return a != null && b != null && string.Equals(a.Trim(), b.Trim(), System.StringComparison.OrdinalIgnoreCase);
	}

	public static float RadToDeg(float radians)
	{
		return radians * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Destroys the object's children, but those in keep.
	/// </summary>
	public static void DestroyChildren(GameObject go, ICollection<GameObject> keep = null)
	{
		foreach (Transform child in go.transform)
		{
			if (keep == null || !keep.Contains(child.gameObject))
				Object.Destroy(child.gameObject);
		}
	}

	public static bool HasBit(int flags, int bit)
	{
		return (flags & bit) != 0;
	}

	/// <summary>
	/// World bounds of the meshes shown by an object and its children; a point at the object when
	/// it shows none.
	/// </summary>
	public static Bounds GetMeshBounds(this GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
		if (renderers.Length == 0)
		{
			return new Bounds(go.transform.position, Vector3.zero);
		}
		Bounds bounds = renderers[0].bounds;
		foreach (Renderer r in renderers)
		{
			bounds.Encapsulate(r.bounds);
		}
		return bounds;
	}

	static Vector3 ToWorld(Transform transform, Vector3 pt)
	{
		return transform == null ? pt : transform.TransformPoint(pt);
	}

	public static void DebugDrawPoly(Vector3[] pts, Color color, float duration, Transform transform, bool closed)
	{
		for (int i = 0; i + 1 < pts.Length; i++)
		{
			Debug.DrawLine(ToWorld(transform, pts[i]), ToWorld(transform, pts[i + 1]), color, duration);
		}
		if (closed && pts.Length > 2)
		{
			Debug.DrawLine(ToWorld(transform, pts[pts.Length - 1]), ToWorld(transform, pts[0]), color, duration);
		}
	}

	/// <summary>
	/// An arrow from a to b raised by off, its head headLength long; bowed sideways by arcHeight.
	/// </summary>
	public static void DebugDrawArrow(Vector3 a, Vector3 b, float off, float headLength, Color color, float duration, Transform transform, float arcHeight = 0f)
	{
		Vector3 up = new Vector3(0f, off, 0f);
		Vector3 dir = (b - a).normalized;
		Vector3 side = new Vector3(-dir.z, 0f, dir.x);
		Vector3 mid = (a + b) / 2f + side * arcHeight;
		DebugDrawPoly(new[] { a + up, mid + up, b + up }, color, duration, transform, false);
		float head = Mathf.Min(headLength, (b - a).magnitude / 2f);
		DebugDrawPoly(new[] { b + up - dir * head + side * head / 2f, b + up, b + up - dir * head - side * head / 2f }, color, duration, transform, false);
	}

	public static void DebugDrawCube(Vector3 centre, Color color, float duration, Transform transform, float size)
	{
		float h = size / 2f;
		Vector3[] bottom = { centre + new Vector3(-h, -h, -h), centre + new Vector3(h, -h, -h), centre + new Vector3(h, -h, h), centre + new Vector3(-h, -h, h) };
		Vector3 top = new Vector3(0f, size, 0f);
		DebugDrawPoly(bottom, color, duration, transform, true);
		DebugDrawPoly(System.Array.ConvertAll(bottom, p => p + top), color, duration, transform, true);
		foreach (Vector3 p in bottom)
		{
			DebugDrawPoly(new[] { p, p + top }, color, duration, transform, false);
		}
	}

	public static void DebugDrawCircle(Vector3 centre, float radius, Color color, float duration)
	{
		const int SEGMENTS = 32;
		Vector3[] pts = new Vector3[SEGMENTS];
		for (int i = 0; i < SEGMENTS; i++)
		{
			float a = 2f * Mathf.PI * i / SEGMENTS;
			pts[i] = centre + new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * radius;
		}
		DebugDrawPoly(pts, color, duration, null, true);
	}

	/// <summary>
	/// A label in the scene view; the engine shows none outside the editor.
	/// </summary>
	public static void DebugDrawText(Vector3 pt, string text, float duration = 0f, Transform transform = null)
	{
	}
}
