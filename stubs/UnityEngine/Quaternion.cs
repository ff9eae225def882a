// Stand-in of the Unity runtime: UnityEngine.Quaternion. Unity's conventions: left-handed axes, angles in
// degrees, Euler angles applied Z first, then X, then Y; eulerAngles read back in [0, 360).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public Vector3 eulerAngles => ToEuler(this);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		/// <summary>The rotation whose forward (+z) is along forward, with its up as near to world up as it can be.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross(Vector3.up, f);
			if (r.sqrMagnitude < 1e-12f)
			{
				// Looking straight up or down: any right-hand axis across forward will do.
				Vector3 across = Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward;
				r = across - f * Vector3.Dot(across, f);
			}
			r = r.normalized;
			return FromAxes(r, Vector3.Cross(f, r), f);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		private static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		/// <summary>Applies rhs first, then lhs.</summary>
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
			lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
			lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
			lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
			lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

		/// <summary>Rotates the point by the rotation.</summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double[,] m = q.Matrix();
			return new Vector3(
				(float)(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z),
				(float)(m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z),
				(float)(m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z));
		}

		/// <summary>Same rotation, as Unity: the dot product is near 1.</summary>
		public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 0.999999f;
		public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

		public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		public override bool Equals(object other) => other is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);

		/// <summary>The 3x3 rotation matrix (rows), in double.</summary>
		private double[,] Matrix()
		{
			double qx = x, qy = y, qz = z, qw = w;
			return new double[,]
			{
				{ 1 - 2 * (qy * qy + qz * qz), 2 * (qx * qy - qw * qz), 2 * (qx * qz + qw * qy) },
				{ 2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz), 2 * (qy * qz - qw * qx) },
				{ 2 * (qx * qz - qw * qy), 2 * (qy * qz + qw * qx), 1 - 2 * (qx * qx + qy * qy) },
			};
		}

		/// <summary>The rotation whose local x, y and z axes are the given orthonormal vectors.</summary>
		private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			double m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
			double trace = m00 + m11 + m22, qx, qy, qz, qw;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1) * 2;
				qw = s / 4; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1 + m00 - m11 - m22) * 2;
				qw = (m21 - m12) / s; qx = s / 4; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1 + m11 - m00 - m22) * 2;
				qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = s / 4; qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1 + m22 - m00 - m11) * 2;
				qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = s / 4;
			}
			return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
		}

		/// <summary>Euler angles (Z, then X, then Y order) in [0, 360).</summary>
		private static Vector3 ToEuler(Quaternion q)
		{
			double[,] m = Normalize(q).Matrix();
			double sx = Math.Clamp(-m[1, 2], -1.0, 1.0);
			double ex = Math.Asin(sx), ey, ez;
			if (Math.Abs(sx) < 0.9999999)
			{
				ey = Math.Atan2(m[0, 2], m[2, 2]);
				ez = Math.Atan2(m[1, 0], m[1, 1]);
			}
			else
			{
				ez = 0;
				ey = sx > 0 ? Math.Atan2(m[0, 1], m[0, 0]) : Math.Atan2(-m[0, 1], m[0, 0]);
			}
			return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
		}

		private static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0 + 0.0;
			if (d < 0) d += 360.0;
			float f = (float)d;
			return f >= 360f ? 0f : f;
		}
	}
}
