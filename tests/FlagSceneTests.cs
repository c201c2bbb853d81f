/*
 * Each test builds the example's scene with Program.BuildScene, plays it and sends it messages
 * through camRig as the console loop does, then reads public state and some private fields of Flag
 * by reflection. Engine's behaviour and coroutine lists, Screen and Application.targetFrameRate
 * are static, so a played frame runs every scene built so far in the process, and a test can
 * change state that a later test reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each test builds the example's scene and plays it through the stand-in's frame loop, one test at a time.
public class FlagSceneTests {

	/// <summary>
	/// Reads a non-public instance field by name from the owner's runtime type; if no such field
	/// exists, GetField returns null and the call throws.
	/// </summary>
	private static T PrivateField<T> (object owner, string name) {
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	// The turn about the up axis, in degrees.
	private static float Yaw (Quaternion rotation) {
		// For a turn of θ about up alone, the quaternion is (0, sin θ/2, 0, cos θ/2), so 40
		// degrees gives y 0.342 and w 0.940, and 2 × atan2 gives 40 again.
		return 2f * MathF.Atan2(rotation.y, rotation.w) * 180f / MathF.PI;
	}

	// Plays long enough for the camera rig to reach its turn.
	private static void AssertCameraTurn (MainCamera mainCamera, float expected) {
		// Each PlaySecond plays targetFrameRate frames of 1/targetFrameRate seconds, so for any
		// positive rate these two calls play two seconds.
		Program.PlaySecond(mainCamera);
		Program.PlaySecond(mainCamera);
		Assert.InRange(Yaw(mainCamera.camRig.transform.rotation), expected - 0.5f, expected + 0.5f);
	}

	[Fact]
	public void FlagIsHiddenUntilAKeySetIsReadyThenBothSidesPlayIt () {
		MainCamera mainCamera = Program.BuildScene("");
		Flag flag = mainCamera.flag.GetComponent<Flag>();
		// A single frame runs every pending Start before any Update, so the renderers are read
		// after startup but before a second frame.
		Engine.PlayFrame(1f / 45);
		MeshRenderer front = mainCamera.flag.GetComponentInChildren<MeshRenderer>();
		MeshRenderer back = PrivateField<MeshRenderer>(flag, "flagRendererDouble");
		Assert.False(front.enabled);
		Assert.False(back.enabled);

		Program.PlaySecond(mainCamera);
		Assert.True(front.enabled && back.enabled);
		Vector3[] shape = mainCamera.flag.GetComponentInChildren<MeshFilter>().mesh.vertices;
		// The quad's fourth vertex starts at z 0; a z in this range shows the shape now comes from
		// a key set.
		Assert.InRange(shape[3].z, 0.7f, 1f);		// Key set 0's range
		Assert.Equal(shape, PrivateField<Mesh>(flag, "meshDouble").vertices);
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, mainCamera.flag.GetComponentInChildren<MeshFilter>().mesh.triangles);
		// The back mesh reverses each triangle's order, 0,2,1 to 1,2,0 and 2,3,1 to 1,3,2, which
		// flips the cross product RecalculateNormals takes, so its normals face the other way.
		Assert.Equal(new[] { 1, 2, 0, 1, 3, 2 }, PrivateField<Mesh>(flag, "meshDouble").triangles);
	}

	[Fact]
	public void KeySetsWithCrlfLineEndsParseToTheSameShapes () {
		MainCamera lf = Program.BuildScene("");
		MainCamera crlf = Program.BuildScene("");
		Flag crlfFlag = crlf.flag.GetComponent<Flag>();
		crlfFlag.keySetList = Array.ConvertAll(crlfFlag.keySetList, keySet => new TextAsset(keySet.text.Replace("\n", "\r\n")));
		// The lf scene is never played by name, but Engine plays every added behaviour, so this
		// second also starts lf's Flag and fills its animList.
		Program.PlaySecond(crlf);

		Assert.Equal(PrivateField<List<Vector3[]>[]>(lf.flag.GetComponent<Flag>(), "animList"), PrivateField<List<Vector3[]>[]>(crlfFlag, "animList"));
	}

	[Fact]
	public void WindSpeedOnePlaysKeySetTwoWithItsParticlesPositionAndSlowerSky () {
		MainCamera mainCamera = Program.BuildScene("");
		Program.PlaySecond(mainCamera);
		mainCamera.camRig.SendMessage("SetWindSpeed", "fast");		// No number: nothing changes
		float skyBefore = Yaw(mainCamera.sky.transform.rotation);
		Program.PlaySecond(mainCamera);
		// At level 3, Sky turns 1 × 3 × 1 second, about 3 degrees.
		float level3Turn = Yaw(mainCamera.sky.transform.rotation) - skyBefore;
		Assert.True(mainCamera.windblownParticles3.activeSelf);
		Assert.InRange(mainCamera.flagWrapper.transform.position.y, 33.159f, 33.161f);

		mainCamera.camRig.SendMessage("SetWindSpeed", "1");
		Program.PlaySecond(mainCamera);
		// At level 1 one second adds about 1 degree, inside 0.1 to about 1.5.
		Assert.InRange(Yaw(mainCamera.sky.transform.rotation) - skyBefore - level3Turn, 0.1f, level3Turn / 2);
		Assert.InRange(mainCamera.flag.GetComponentInChildren<MeshFilter>().mesh.vertices[3].z, 0.1f, 0.2f);	// Key set 2's range
		Assert.Equal(new[] { true, false, false }, new[] { mainCamera.windblownParticles1.activeSelf, mainCamera.windblownParticles2.activeSelf, mainCamera.windblownParticles3.activeSelf });
		Assert.InRange(mainCamera.flagWrapper.transform.position.y, 33.6f, 34.22f);		// Heading for 34.22

		mainCamera.camRig.SendMessage("SetWindSpeed", "4");		// No key set: key set 2 keeps playing
		Program.PlaySecond(mainCamera);
		Assert.InRange(mainCamera.flag.GetComponentInChildren<MeshFilter>().mesh.vertices[3].z, 0.1f, 0.2f);
	}

	[Fact]
	public void CamOffsetTurnsTheCameraAndAValueThatDoesNotParseKeepsIt () {
		MainCamera mainCamera = Program.BuildScene("");
		Program.PlaySecond(mainCamera);
		mainCamera.camRig.SendMessage("SetCamOffset", "1");
		AssertCameraTurn(mainCamera, -40f);

		// An empty value is what the console loop sends for a line of one word.
		mainCamera.camRig.SendMessage("SetCamOffset", "");
		mainCamera.camRig.SendMessage("SetSimulateCamOffset", "Left");		// Clamped at 1: still -40
		AssertCameraTurn(mainCamera, -40f);
	}

	[Fact]
	public void SwipesAreClampedAtBothEnds () {
		MainCamera mainCamera = Program.BuildScene("");
		Program.PlaySecond(mainCamera);
		for (int i=0; i<3; i++) { mainCamera.camRig.SendMessage("SetSimulateCamOffset", "Right"); }
		AssertCameraTurn(mainCamera, 40f);

		for (int i=0; i<5; i++) { mainCamera.camRig.SendMessage("SetSimulateCamOffset", "Left"); }
		AssertCameraTurn(mainCamera, -40f);
	}

	[Fact]
	public void TransparencySwitchesMaterialAndAppliesTheLoadedTextureAgain () {
		// A fresh GUID gives each run its own package file.
		string package = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".apk");
		using (ZipArchive archive = ZipFile.Open(package, ZipArchiveMode.Create)) {
			// WWW keeps the entry's bytes undecoded, so these four bytes are enough for a texture.
			using (Stream entry = archive.CreateEntry("assets/flag.png").Open()) { entry.Write(new byte[] { 137, 80, 78, 71 }); }
		}
		MainCamera mainCamera = Program.BuildScene(package);
		Program.PlaySecond(mainCamera);
		MeshRenderer flagRenderer = mainCamera.flag.GetComponentInChildren<MeshRenderer>();
		Texture texture = flagRenderer.material.mainTexture;
		Assert.NotNull(texture);

		// SendMessage invokes at once, so the material can be checked without playing a frame.
		mainCamera.camRig.SendMessage("SetFlagTransparent", "Yes");
		Assert.Equal("Transparent", flagRenderer.material.name);
		Assert.Same(texture, flagRenderer.material.mainTexture);
		mainCamera.camRig.SendMessage("SetFlagTransparent", "No");
		Assert.Equal("Normal", flagRenderer.material.name);
		// The package is only deleted when every assertion above passes.
		File.Delete(package);
	}

	[Fact]
	public void FpsLevelsSetTheFrameRateAndAValueThatIsNoNumberKeepsIt () {
		MainCamera mainCamera = Program.BuildScene("");
		// No frame is played; these values show levels 1, 2 and 3 setting 30, 45 and 60.
		mainCamera.camRig.SendMessage("SetFPSLevel", "3");
		Assert.Equal(60, Application.targetFrameRate);
		mainCamera.camRig.SendMessage("SetFPSLevel", "fast");
		Assert.Equal(60, Application.targetFrameRate);
		mainCamera.camRig.SendMessage("SetFPSLevel", "1");
		Assert.Equal(30, Application.targetFrameRate);
		mainCamera.camRig.SendMessage("SetFPSLevel", "2");
		Assert.Equal(45, Application.targetFrameRate);
	}

	[Fact]
	public void TurningTheScreenToLandscapeMovesTheCamera () {
		MainCamera mainCamera = Program.BuildScene("");
		// Setting Screen after BuildScene, which sets portrait, stands for the device turning, as
		// a "Screen WxH" line does in Main.
		Screen.width = 1920;
		Screen.height = 1080;
		Program.PlaySecond(mainCamera);
		Assert.InRange(mainCamera.camRig.transform.localPosition.x, -3.7f, -3.257286f);		// From -4.017236 to the landscape x
	}
}
