// Stand-in for the Unity engine's Quaternion, for running the scripts outside Unity. The math is handed
// on to System.Numerics.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine {

	public struct Quaternion {

		public float x;
		public float y;
		public float z;
		public float w;

		// angle in degrees.
		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			return N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * MathF.PI / 180f);
		}

		// t is clamped to 0..1.
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			return N.Quaternion.Slerp(a, b, Math.Clamp(t, 0f, 1f));
		}

		// Rotates by b, then by a.
		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return N.Quaternion.Multiply(a, b);
		}

		public static implicit operator N.Quaternion (Quaternion q) {
			return new N.Quaternion(q.x, q.y, q.z, q.w);
		}

		public static implicit operator Quaternion (N.Quaternion q) {
			return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
		}

		public override string ToString () {
			return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3}, {3:F3})", x, y, z, w);
		}
	}
}
