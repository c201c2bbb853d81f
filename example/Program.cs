using System;
using System.IO;
using UnityEngine;

// Does the player's part for the flag scene: builds it as the editor would, plays frames and passes
// each typed line to camRig as a message, as the Android side does.
public static class Program {

	// The optional argument is a zip, such as an .apk, holding assets/flag.png.
	public static void Main (string[] args) {
		MainCamera mainCamera = BuildScene(args.Length > 0 ? args[0] : "");
		PlaySecond(mainCamera);
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 2);
			string value = words.Length > 1 ? words[1].Trim() : "";
			if (words[0] == "Screen") {		// "Screen WxH", as the device turning
				string[] size = value.Split('x');
				int width, height;
				if (size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height)) {
					Screen.width = width;
					Screen.height = height;
				}
			} else {
				mainCamera.camRig.SendMessage(words[0], value);
			}
			PlaySecond(mainCamera);
		}
	}

	public static MainCamera BuildScene (string dataPath) {
		Application.dataPath = dataPath;
		Screen.width = 1080;		// Portrait
		Screen.height = 1920;

		GameObject flagWrapper = new GameObject("flagWrapper");
		flagWrapper.transform.position = new Vector3(-0.13f, 33.16f, 5.12f);
		GameObject flag = new GameObject("flag");
		flag.transform.parent = flagWrapper.transform;

		// Placeholder mesh: a quad
		GameObject flagMesh = new GameObject("flagMesh");
		flagMesh.transform.parent = flag.transform;
		flagMesh.AddComponent<MeshFilter>().mesh = new Mesh {
			vertices = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 1.2f, 0), new Vector3(2, 1.2f, 0) },
			triangles = new[] { 0, 2, 1, 2, 3, 1 }
		};
		Material normal = new Material { name = "Normal" };
		flagMesh.AddComponent<MeshRenderer>().material = normal;

		Flag flagScript = flag.AddComponent<Flag>();
		flagScript.keySetList = Array.ConvertAll(new[] { 0, 1, 2 }, i => new TextAsset(File.ReadAllText(AppContext.BaseDirectory + "KeySets/keyset" + i + ".txt")));
		flagScript.flagMaterialList = new[] { normal, new Material { name = "Transparent" } };

		GameObject sky = new GameObject("sky");
		sky.AddComponent<Sky>();

		GameObject camRig = new GameObject("camRig");
		camRig.transform.localPosition = new Vector3(-4.017236f, -0.1996286f, -0.5589658f);
		MainCamera mainCamera = camRig.AddComponent<MainCamera>();
		mainCamera.flagWrapper = flagWrapper;
		mainCamera.camRig = camRig;
		mainCamera.sky = sky;
		mainCamera.flag = flag;
		mainCamera.windblownParticles1 = new GameObject("windblownParticles1");
		mainCamera.windblownParticles2 = new GameObject("windblownParticles2");
		mainCamera.windblownParticles3 = new GameObject("windblownParticles3");
		mainCamera.windblownParticles1.SetActive(false);		// Wind speed 3 at first
		mainCamera.windblownParticles2.SetActive(false);
		return mainCamera;
	}

	// Plays one second at the target frame rate, then prints what every job shows.
	public static void PlaySecond (MainCamera mainCamera) {
		int frames = Application.targetFrameRate;
		for (int i=0; i<frames; i++) {
			Engine.PlayFrame(1f / frames);
		}
		MeshRenderer flagRenderer = mainCamera.flag.GetComponentInChildren<MeshRenderer>();
		Console.WriteLine("fps " + frames + " | flag " + (flagRenderer.enabled ? "shown" : "hidden")
			+ ", vertex " + mainCamera.flag.GetComponentInChildren<MeshFilter>().mesh.vertices[3]
			+ ", " + flagRenderer.material.name + (flagRenderer.material.mainTexture != null ? " textured" : " untextured")
			+ " | flagWrapper " + mainCamera.flagWrapper.transform.position
			+ " | camRig " + mainCamera.camRig.transform.rotation + " at " + mainCamera.camRig.transform.localPosition
			+ " | particles active " + mainCamera.windblownParticles1.activeSelf + " " + mainCamera.windblownParticles2.activeSelf + " " + mainCamera.windblownParticles3.activeSelf
			+ " | sky " + mainCamera.sky.transform.rotation);
	}
}
