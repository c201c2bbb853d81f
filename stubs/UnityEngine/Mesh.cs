// Stand-in for the Unity engine's Mesh, MeshFilter, MeshRenderer, Material, Texture, Texture2D and
// TextAsset, for running the scripts outside Unity. It renders nothing.
using System;
using N = System.Numerics;

namespace UnityEngine {

	public class Mesh : Object {

		private Vector3[] vertexArray = new Vector3[0];
		private int[] triangleArray = new int[0];
		internal Vector3[] normals;

		// Both are copied in and out, as in Unity.
		public Vector3[] vertices {
			get { return (Vector3[])vertexArray.Clone(); }
			set { vertexArray = (Vector3[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])triangleArray.Clone(); }
			set { triangleArray = (int[])value.Clone(); }
		}

		// Nothing is rendered, so there are no bounds to serve.
		public void RecalculateBounds () {
		}

		// Each vertex gets the normalized sum of the normals of the triangles that use it.
		public void RecalculateNormals () {
			N.Vector3[] sums = new N.Vector3[vertexArray.Length];
			for (int i=0; i<triangleArray.Length; i+=3) {
				N.Vector3 a = vertexArray[triangleArray[i+0]];
				N.Vector3 normal = N.Vector3.Cross(vertexArray[triangleArray[i+1]] - a, vertexArray[triangleArray[i+2]] - a);
				sums[triangleArray[i+0]] += normal;
				sums[triangleArray[i+1]] += normal;
				sums[triangleArray[i+2]] += normal;
			}
			normals = Array.ConvertAll(sums, sum => (Vector3)(sum == N.Vector3.Zero ? sum : N.Vector3.Normalize(sum)));
		}

		internal Mesh Copy () {
			return (Mesh)MemberwiseClone();
		}
	}

	public class MeshFilter : Component {

		public Mesh mesh;

		// A copied MeshFilter gets its own copy of the mesh.
		internal override Component Copy () {
			MeshFilter copy = (MeshFilter)base.Copy();
			copy.mesh = mesh.Copy();
			return copy;
		}
	}

	public class MeshRenderer : Component {

		public bool enabled = true;
		public Material material;
	}

	public class Material : Object {

		public Texture mainTexture;
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {

		internal readonly byte[] data;		// The file's bytes, not decoded

		internal Texture2D (byte[] data) {
			this.data = data;
		}
	}

	public class TextAsset : Object {

		public readonly string text;

		public TextAsset (string text) {
			this.text = text;
		}
	}
}
