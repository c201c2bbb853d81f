// Stand-in for the Unity engine's Vector3, for running the scripts outside Unity. The math is handed on
// to System.Numerics.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine {

	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public static readonly Vector3 up = new Vector3(0f, 1f, 0f);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		// t is clamped to 0..1.
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return N.Vector3.Lerp(a, b, Math.Clamp(t, 0f, 1f));
		}

		// Both vectors are taken as directions: the direction turns by the angle between them, the
		// magnitude moves linearly. t is clamped to 0..1.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			N.Vector3 from = a;
			N.Vector3 to = b;
			N.Vector3 axis = N.Vector3.Cross(from, to);
			if (axis == N.Vector3.Zero) { return Lerp(a, b, t); }		// No angle between them, or a zero vector
			float angle = MathF.Atan2(axis.Length(), N.Vector3.Dot(from, to));
			N.Vector3 direction = N.Vector3.Transform(N.Vector3.Normalize(from), N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * t));
			return direction * (from.Length() + (to.Length() - from.Length()) * t);
		}

		public static implicit operator N.Vector3 (Vector3 v) {
			return new N.Vector3(v.x, v.y, v.z);
		}

		public static implicit operator Vector3 (N.Vector3 v) {
			return new Vector3(v.X, v.Y, v.Z);
		}

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3})", x, y, z);
		}
	}
}
