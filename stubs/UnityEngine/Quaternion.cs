// Stand-in for the Unity engine's math types: Quaternion (Euler order Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			if (axis.sqrMagnitude == 0) return identity;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
		}
		public static Quaternion Euler(float x, float y, float z) { return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward); }
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		public Vector3 eulerAngles {
			get {
				// rotation matrix R = Ry * Rx * Rz; read the angles back from its entries
				double X = x, Y = y, Z = z, W = w, n = X * X + Y * Y + Z * Z + W * W;
				if (n == 0) return Vector3.zero;
				double s = 2 / n, m12 = s * (Y * Z - W * X), m02 = s * (X * Z + W * Y), m22 = 1 - s * (X * X + Y * Y);
				double cx = Math.Sqrt(m02 * m02 + m22 * m22), ax = Math.Atan2(-m12, cx), ay, az;
				if (cx > 1e-6) {
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(s * (X * Y + W * Z), 1 - s * (X * X + Z * Z));
				} else {
					// x = +-90: only y - z (or y + z) is defined; Unity puts it all in y
					ay = Math.Atan2(-s * (X * Z - W * Y), 1 - s * (Y * Y + Z * Z));
					az = 0;
				}
				return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
			}
			set { this = Euler(value); }
		}
		static float Wrap(double rad)
		{
			double d = rad * (180 / Math.PI) % 360;
			if (d <= 0) d += 360;
			float f = (float)d;
			return f >= 360 ? 0 : f;
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0) { Debug.Log("Look rotation viewing vector is zero"); return identity; }
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-12f) {
				// up parallel to forward: the shortest turn from +z to forward
				Vector3 axis = Vector3.Cross(Vector3.forward, f);
				return axis.sqrMagnitude < 1e-12f ? (f.z > 0 ? identity : new Quaternion(0, 1, 0, 0))
					: AngleAxis(Mathf.Acos(Mathf.Clamp(f.z, -1, 1)) * Mathf.Rad2Deg, axis);
			}
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			// matrix with columns r, u, f to quaternion
			float t = r.x + u.y + f.z;
			Quaternion q;
			if (t > 0) { float s = Mathf.Sqrt(t + 1) * 2; q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
			else if (r.x > u.y && r.x > f.z) { float s = Mathf.Sqrt(1 + r.x - u.y - f.z) * 2; q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			else if (u.y > f.z) { float s = Mathf.Sqrt(1 + u.y - r.x - f.z) * 2; q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
			else { float s = Mathf.Sqrt(1 + f.z - r.x - u.y) * 2; q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s); }
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = Mathf.Sqrt(Dot(q, q));
			return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		/// <summary>
		/// Unity returns 0 when the dot exceeds 0.999999; here such near-equal rotations still give
		/// a small nonzero angle.
		/// </summary>
		public static float Angle(Quaternion a, Quaternion b) { return Mathf.Acos(Mathf.Min(Mathf.Abs(Dot(a, b)), 1)) * 2 * Mathf.Rad2Deg; }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float d = Dot(a, b);
			if (d < 0) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			if (d > 0.9995f) return Lerp(a, b, t);
			double th = Math.Acos(d), sn = Math.Sin(th);
			float ka = (float)(Math.Sin((1 - t) * th) / sn), kb = (float)(Math.Sin(t * th) / sn);
			return new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z), c = Vector3.Cross(u, v);
			return v + c * (2 * q.w) + Vector3.Cross(u, c) * 2;
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
