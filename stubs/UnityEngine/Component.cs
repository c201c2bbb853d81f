// Stand-in for the Unity engine's Component and MonoBehaviour, for running the scripts outside Unity.
// It renders nothing.
using System;
using System.Collections;

namespace UnityEngine {

	public class Component : Object {

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		// Looks at this object first, then its children depth-first, in order.
		public Component GetComponentInChildren (Type type) {
			foreach (Component component in gameObject.components) {
				if (type.IsInstanceOfType(component)) { return component; }
			}
			foreach (Transform child in transform.children) {
				Component found = child.GetComponentInChildren(type);
				if (found != null) { return found; }
			}
			return null;
		}

		internal virtual Component Copy () {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {

		// Runs the coroutine to its first yield; the engine then resumes it once a frame.
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext()) { Engine.coroutines.Add(routine); }
		}
	}
}
