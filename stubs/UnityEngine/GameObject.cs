// Stand-in for the Unity engine's GameObject, for running the scripts outside Unity. It renders nothing.
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class GameObject : Object {

		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			Attach(component);
			return component;
		}

		private void Attach (Component component) {
			component.gameObject = this;
			components.Add(component);
			Engine.Add(component);
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T> () where T : Component {
			return transform.GetComponentInChildren(typeof(T)) as T;
		}

		// Calls the method of that name, public or private, that takes the value, on every component.
		public void SendMessage (string methodName, object value) {
			foreach (Component component in components.ToArray()) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, new[] { value.GetType() });
				if (method != null) { method.Invoke(component, new[] { value }); }
			}
		}

		// The copy keeps the local position and rotation; Instantiate places it.
		internal GameObject Copy () {
			GameObject copy = new GameObject(name);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component component in components) {
				if (component != transform) { copy.Attach(component.Copy()); }
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Copy().transform.SetParent(copy.transform);
			}
			return copy;
		}
	}
}
