// Stand-in for the Unity engine's Transform, for running the scripts outside Unity. It renders nothing.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {

	public class Transform : Component {

		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		internal Quaternion localRotation = N.Quaternion.Identity;

		// World position and rotation compose through the parents.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + N.Vector3.Transform(localPosition, parent.rotation); }
			set { localPosition = parent == null ? value : N.Vector3.Transform(value - (N.Vector3)parent.position, N.Quaternion.Inverse(parent.rotation)); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : N.Quaternion.Multiply(N.Quaternion.Inverse(parent.rotation), value); }
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void SetParent (Transform value) {
			if (parentTransform != null) { parentTransform.children.Remove(this); }
			parentTransform = value;
			if (value != null) { value.children.Add(this); }
		}
	}
}
