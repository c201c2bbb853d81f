// Stand-in for the Unity engine's Object, for running the scripts outside Unity. It renders nothing.
namespace UnityEngine {

	public class Object {

		public string name;

		// Copies a GameObject with its components and children, placed at position and rotation.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).Copy();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		// Removes a component from its object; a removed MonoBehaviour never runs again.
		public static void Destroy (Object obj) {
			Component component = (Component)obj;
			component.gameObject.components.Remove(component);
			Engine.Remove(component);
		}
	}
}
