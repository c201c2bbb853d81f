// Stand-in for the Unity engine's player loop and its Application, Screen, Time and Random, for running
// the scripts outside Unity. It renders nothing. Engine is not part of Unity: PlayFrame plays one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> notStarted = new List<MonoBehaviour>();
		internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		// Awake runs when a behaviour is added.
		internal static void Add (Component component) {
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null) { return; }
			behaviours.Add(behaviour);
			notStarted.Add(behaviour);
			Call(behaviour, "Awake");
		}

		internal static void Remove (Component component) {
			behaviours.Remove(component as MonoBehaviour);
			notStarted.Remove(component as MonoBehaviour);
		}

		private static object Call (MonoBehaviour behaviour, string methodName) {
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
			return method == null ? null : method.Invoke(behaviour, null);
		}

		// Start once before a behaviour's first Update, as a coroutine when it returns IEnumerator; then
		// Update, one step of each coroutine started before this frame, and LateUpdate.
		public static void PlayFrame (float deltaTime) {
			Time.deltaTime = deltaTime;
			IEnumerator[] running = coroutines.ToArray();
			foreach (MonoBehaviour behaviour in notStarted.ToArray()) {
				notStarted.Remove(behaviour);
				IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
				if (routine != null) { behaviour.StartCoroutine(routine); }
			}
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) { Call(behaviour, "Update"); }
			foreach (IEnumerator routine in running) {
				if (!routine.MoveNext()) { coroutines.Remove(routine); }
			}
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) { Call(behaviour, "LateUpdate"); }
		}
	}

	public static class Application {

		public static int targetFrameRate;
		public static string dataPath = "";
	}

	public static class Screen {

		public static int width;
		public static int height;
	}

	public static class Time {

		public static float deltaTime { get; internal set; }
	}

	public static class Random {

		private static readonly System.Random generator = new System.Random();

		public static float value { get { return (float)generator.NextDouble(); } }
	}
}
