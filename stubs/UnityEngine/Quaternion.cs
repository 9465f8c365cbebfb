// Stand-in for the engine's Quaternion: computes as the engine does (left-handed, Y up, Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f;
			float hy = y * Mathf.Deg2Rad * 0.5f;
			float hz = z * Mathf.Deg2Rad * 0.5f;
			float sx = MathF.Sin(hx), cx = MathF.Cos(hx);
			float sy = MathF.Sin(hy), cy = MathF.Cos(hy);
			float sz = MathF.Sin(hz), cz = MathF.Cos(hz);
			return new Quaternion(
				sx * cy * cz + cx * sy * sz,
				cx * sy * cz - sx * cy * sz,
				cx * cy * sz - sx * sy * cz,
				cx * cy * cz + sx * sy * sz);
		}

		/// <summary>
		/// The rotation a fraction t of the way from a to b along the shortest arc.
		/// </summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				float angle = (float)System.Math.Acos(dot), sin = (float)System.Math.Sin(angle);
				wa = (float)System.Math.Sin((1f - t) * angle) / sin;
				wb = (float)System.Math.Sin(t * angle) / sin;
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				float xx = x * x, yy = y * y, zz = z * z, ww = w * w;
				float sinX = 2f * (w * x - y * z) / (xx + yy + zz + ww);
				float ex, ey, ez;
				if (sinX > 0.999999f || sinX < -0.999999f)
				{
					ex = sinX > 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
					ey = MathF.Atan2(2f * (w * y - x * z), ww + xx - yy - zz);
					ez = 0f;
				}
				else
				{
					ex = MathF.Asin(sinX);
					ey = MathF.Atan2(2f * (x * z + w * y), ww - xx - yy + zz);
					ez = MathF.Atan2(2f * (x * y + w * z), ww - xx + yy - zz);
				}
				return new Vector3(ToPositiveDegrees(ex), ToPositiveDegrees(ey), ToPositiveDegrees(ez));

				static float ToPositiveDegrees(float radians)
				{
					float d = radians * Mathf.Rad2Deg;
					if (d < 0f)
					{
						d += 360f;
					}
					if (d >= 360f)
					{
						d -= 360f;
					}
					return d + 0f;
				}
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float mag = MathF.Sqrt(Dot(rotation, rotation));
			if (mag < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(-rotation.x / mag, -rotation.y / mag, -rotation.z / mag, rotation.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 0.999999f;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString("F5", c) + ", " + y.ToString("F5", c) + ", " + z.ToString("F5", c) + ", " + w.ToString("F5", c) + ")";
		}
	}
}
