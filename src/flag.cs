using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Threading;

// Attach flag.cs to an empty Transform child of the Flag mesh Transform.
public class Flag : MonoBehaviour {

	// Attrubutes
	private const int VERTICES_NUM = 304;		// Number of vertices.
	private const int LOAD_KEY_NUM_PER_ONCE = 7;	// How many key sets should be loaded per frame.
	public TextAsset[] keySetList;					// Key sets.
	public Material[] flagMaterialList;				// Normal : 0, Transparent : 1. Need to set up on Inspector.

	// Animation
	private List<Vector3[]>[] animList = new List<Vector3[]>[3];
	private bool[] animStatus = new bool[3];		//  If true, then key set is loaded and ready to animate.
	private float animSpeed = 0.035f;				// Animation speed. Updated by SetWindSpeed.
	private int curIndex = -1;						// Current playing key set.
	private int offset = 0;							// Random offset

	// Parts
	private Mesh mesh;
	private Mesh meshDouble;
	private MeshRenderer flagRenderer;
	private MeshRenderer flagRendererDouble;
	private WWW flagAsset;

	// Mesh vertices update
	private int cShape = 0;							// Current shape
	private float time = 0f;						// Timer for animation
	private Vector3[] vd = null;					// For vertices interpolation
	
	// Player setting
	private int newIndex = 0;						// To be played key set.



	// Methods
	
	// Use this for initialization.
	IEnumerator Start () {

		// Hidden until an animation is ready
		flagRenderer = transform.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
		flagRenderer.enabled = false;

		// Double sided
		SetDouble();

		// Load texture
		flagAsset = new WWW("jar:file://" + Application.dataPath + "!/assets/flag.png");
		// The texture is optional. On a load error the material's own texture is kept.
		yield return flagAsset;
		if (flagAsset.error == null) {
			flagRenderer.material.mainTexture = flagAsset.texture;
			flagRendererDouble.material.mainTexture = flagAsset.texture;
		}

		// Get mesh
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		if (mf == null) { mf = gameObject.GetComponentInChildren<MeshFilter>(); }
		mesh = mf.mesh;

		// Key sets
		StartCoroutine(LoadKeySet());
	}
	
	// Update is called once per frame
	void Update () {
		
		// If the requested animation is ready to play
		if (curIndex != newIndex) {
			// If the requested set is not ready, the current animation keeps playing. Before any
			// set has been ready, Update returns early.
			if (newIndex < 0 || newIndex >= animList.Length || !animStatus[newIndex]) {
				if (curIndex == -1) {	// While other animations are being loaded
					return;
				}
			}
			else {
				// Player setting
				flagRenderer.enabled = true;
				flagRendererDouble.enabled = true;
				curIndex = newIndex;
				offset = (int)(UnityEngine.Random.value * animList[curIndex].Count);
			}
		}
		
		// Update vertices
		time += Time.deltaTime;
		
		// Playback starts at a random point of the loop. The offset wraps modulo the frame count,
		// so cShape can stay in 0..Count-1.
		int from = (cShape + offset) % animList[curIndex].Count;
		int to = from + 1;
		if (to == animList[curIndex].Count) { to = 0; }
		// t runs from 0 up to about 1 over animSpeed seconds. Vector3.Lerp clamps anything above
		// 1.
		Lerp(from, to, time / animSpeed);
		
		if (time >= animSpeed) {	// Animate asap
			cShape++;
			if (cShape == animList[curIndex].Count) {	// Shape reset
				cShape = 0;
			}
			time = 0f;
		}
		
	}

	// Called from parent. Setting animation speed and key set.
	public void SetWindSpeed (int speed) {
		// Speed 1 uses key set 2 and speed 3 uses key set 0. Speeds outside 1..3 give an index
		// that Update treats as not ready.
		newIndex = 3 - speed;
		
		switch (speed) {
		case 1:
			animSpeed = 0.035f;
			break;
		case 2:
			animSpeed = 0.028f;
			break;
		case 3:
		default:
			animSpeed = 0.035f;
			break;
		}
	}

	public void SetTransparentShader (bool use) {
		if (flagRenderer != null && flagRendererDouble != null && flagMaterialList.Length >= 2) {
			flagRenderer.material = flagMaterialList[use ? 1 : 0];
			flagRendererDouble.material = flagMaterialList[use ? 1 : 0];
			// Assigning a material replaces the texture, so the loaded texture is applied again.
			if (flagAsset != null && flagAsset.error == null) {
				flagRenderer.material.mainTexture = flagAsset.texture;
				flagRendererDouble.material.mainTexture = flagAsset.texture;
			}
		}
	}


	// This is for interpolation from A shape to B shape.
	// A : animList[curIndex][from]. B : animList[curIndex][to].
	public bool Lerp (int from, int to, float t) {
		// Create vetices data bloxk if doesn't exist
		if (vd == null) {
			// The buffer is sized once from the first shape and reused. Every key set must have
			// the same vertex count.
			vd = new Vector3[animList[curIndex][from].Length];
		}
		
		// Interpolate
		for (int i=0; i<animList[curIndex][from].Length; i++) {
			vd[i] = Vector3.Lerp(animList[curIndex][from][i], animList[curIndex][to][i], t);
		}
		// Bounds and normals are recomputed every frame because the vertices moved. Stale bounds
		// can cull the flag.
		mesh.vertices = vd;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		// Apply to the double-sided mesh
		meshDouble.vertices = vd;
		meshDouble.RecalculateBounds();
		meshDouble.RecalculateNormals();
		
		return true;
	}

	// Load key sets
	private IEnumerator LoadKeySet() {

		int count = 0;
		bool forcedLoad = false;
		int tempI = 0;
		byte[] convertBuffer = new byte[4];
		
		for (int i=0; i<keySetList.Length; i++) {

			// Priority to currently playing animation
			if (i != newIndex && newIndex >= 0 && newIndex < animStatus.Length && !animStatus[newIndex]) {
				forcedLoad = true;
				tempI = i;
				i = newIndex;
			}
			
			if (!animStatus[i]) {
				
				animList[i] = new List<Vector3[]>();
				Vector3[] vertices = new Vector3[VERTICES_NUM];
				string s = keySetList[i].text;

				for (int j=0, vertIndex=0, length=s.Length; j<length; j++) {

					switch (s[j]) {
					case '\r':	// skip
						continue;
					case '\n':	// add vertices data on the list
						animList[i].Add(vertices);
						vertices = new Vector3[VERTICES_NUM];
						count++;
						vertIndex = 0;
						if (count >= LOAD_KEY_NUM_PER_ONCE) {
							// Loading yields once per LOAD_KEY_NUM_PER_ONCE shapes so parsing does
							// not stall a frame.
							yield return null;									// frame dispatch
							count = 0;
						}
						continue;
					default:
						break;
					}
					
					// Get vertex's x,y,z from hex encoded floating point numbers
					convertBuffer[0] = GetHexValue(s[j+0], s[j+1]);
					convertBuffer[1] = GetHexValue(s[j+2], s[j+3]);
					convertBuffer[2] = GetHexValue(s[j+4], s[j+5]);
					convertBuffer[3] = GetHexValue(s[j+6], s[j+7]);
					// The four bytes come in text order. BitConverter reads them in machine byte
					// order, which is little-endian on common targets.
					vertices[vertIndex].x = System.BitConverter.ToSingle(convertBuffer, 0);

					convertBuffer[0] = GetHexValue(s[j+8], s[j+9]);
					convertBuffer[1] = GetHexValue(s[j+10], s[j+11]);
					convertBuffer[2] = GetHexValue(s[j+12], s[j+13]);
					convertBuffer[3] = GetHexValue(s[j+14], s[j+15]);
					vertices[vertIndex].y = System.BitConverter.ToSingle(convertBuffer, 0);
					
					convertBuffer[0] = GetHexValue(s[j+16], s[j+17]);
					convertBuffer[1] = GetHexValue(s[j+18], s[j+19]);
					convertBuffer[2] = GetHexValue(s[j+20], s[j+21]);
					convertBuffer[3] = GetHexValue(s[j+22], s[j+23]);
					vertices[vertIndex].z = System.BitConverter.ToSingle(convertBuffer, 0);

					// Each vertex takes 24 hex characters, 8 each for x, y and z. The loop's j++
					// supplies the 24th step.
					j += 23;
					vertIndex++;
				}
				
				// The last shape has no trailing newline, so it is added here. A file that ends
				// with '\n' gets an extra all-zero shape.
				animList[i].Add(vertices);
				animStatus[i] = true;

				if (forcedLoad) {
					// The -1 undoes the loop's i++, so the interrupted index tempI is loaded next.
					i = tempI-1;
					forcedLoad = false;
				}
			}
		}
	}
	
	private byte GetHexValue (char left, char right) {
		int l = left;
		int r = right;
		// Maps '0'-'9' to 0-9 and 'A'-'F' to 10-15 (ASCII 65-70 minus 55). Only uppercase hex is
		// handled. For example, "3F" gives (3<<4)+15 = 63.
		return (byte)(((l < 58 ? l-48 : l-55) << 4) + (r < 58 ? r-48 : r-55));
	}

	// Double-sided
	private void SetDouble () {

		// Instantiate and set object hierarchy
		GameObject newGO = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
		// The copy is made from this object, so its Flag script is removed. Otherwise each copy
		// would spawn further copies.
		Destroy(newGO.GetComponent<Flag>());
		newGO.transform.parent = transform;
		newGO.name = "double";
		flagRendererDouble = newGO.transform.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;

		// New mesh
		MeshFilter mf = newGO.GetComponent<MeshFilter>();
		if (mf == null) { mf = newGO.GetComponentInChildren<MeshFilter>(); }
		meshDouble = mf.mesh;
		int[] indices = meshDouble.triangles;
		// Swapping the first and third index of each triangle flips its facing, so the copy
		// renders the back side.
		for (int i=0; i<indices.Length; i+=3) {
			int temp = indices[i+0];
			indices[i+0] = indices[i+2];
			indices[i+2] = temp;
		}
		meshDouble.triangles = indices;
		meshDouble.RecalculateNormals();
	}
}
