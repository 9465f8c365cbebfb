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

	public static Vector2 To2D(Vector3 v)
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
}
