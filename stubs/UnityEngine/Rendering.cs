/*
 * Stand-ins for Unity's rendering, audio and animation: there is no renderer, so these keep what
 * they are given (meshes, materials, colours, triggers, clips) and do nothing else. Mesh keeps its
 * arrays and submeshes, which MeshCollider reads. Texture2D keeps RGBA pixels and encodes and
 * decodes through StbImageWriteSharp and StbImageSharp; ReadPixels has no screen to read, so it
 * leaves the pixels blank.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int vertexCount { get { return vertices.Length; } }

		/// <summary>The triangles of each submesh; triangles holds them all, one after another.</summary>
		List<int[]> subMeshes = new List<int[]>();
		public int subMeshCount {
			get { return subMeshes.Count; }
			set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); subMeshes.RemoveRange(value, subMeshes.Count - value); }
		}
		public void SetTriangles(int[] indices, int submesh) {
			subMeshes[submesh] = indices;
			List<int> all = new List<int>();
			foreach (int[] s in subMeshes) all.AddRange(s);
			triangles = all.ToArray();
		}

		public void Clear() {
			vertices = new Vector3[0];
			triangles = new int[0];
			normals = new Vector3[0];
			colors = new Color[0];
			uv = new Vector2[0];
			subMeshes.Clear();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>In Unity reading mesh makes the filter's own copy; here the filter keeps one mesh.</summary>
		public Mesh mesh {
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colorValues = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) {
			colorValues = new Dictionary<string, Color>(source.colorValues);
		}
		public void SetColor(string property, Color value) { colorValues[property] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>As in Unity, reading material gives this renderer's own copy of the shared one.</summary>
		public Material material {
			get {
				if (ownMaterial == null) ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				sharedMaterial = ownMaterial;
				return ownMaterial;
			}
			set { ownMaterial = value; sharedMaterial = value; }
		}
		Material ownMaterial;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] points = new Vector3[0];
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.gray;
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}


	public class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			rgba = new byte[width * height * 4];
		}

		public void SetPixel(int x, int y, Color c) {
			int i = (y * width + x) * 4;
			rgba[i] = ToByte(c.r); rgba[i + 1] = ToByte(c.g); rgba[i + 2] = ToByte(c.b); rgba[i + 3] = ToByte(c.a);
		}
		static byte ToByte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255); }

		/// <summary>No renderer to read from: the area read stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, new Color(0, 0, 0, 0));
		}
		public void Apply() { }

		// Unity's rows run bottom to top; image files run top to bottom.
		byte[] FlippedRows() {
			byte[] flipped = new byte[rgba.Length];
			int row = width * 4;
			for (int y = 0; y < height; y++) Buffer.BlockCopy(rgba, y * row, flipped, (height - 1 - y) * row, row);
			return flipped;
		}

		public byte[] EncodeToPNG() {
			using (MemoryStream ms = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(FlippedRows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality) {
			using (MemoryStream ms = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WriteJpg(FlippedRows(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
				return ms.ToArray();
			}
		}
		/// <summary>Decodes a PNG or JPEG and takes its size; false when the data is no image.</summary>
		public bool LoadImage(byte[] data) {
			StbImageSharp.ImageResult image;
			try {
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			width = image.Width;
			height = image.Height;
			rgba = image.Data;
			rgba = FlippedRows();
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main {
			get {
				foreach (GameObject go in Engine.AllObjects())
					if (go.activeInHierarchy && go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return FindObjectOfType<Camera>();
			}
		}
		/// <summary>The ray from the camera through a screen point, from its pose and vertical field of view.</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			float nx = (p.x / Screen.width * 2 - 1) * h * aspect;
			float ny = (p.y / Screen.height * 2 - 1) * h;
			return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1));
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip c) { played.Add(c); }
	}

	/// <summary>Keeps the triggers, bools and numbers it is given; there are no animations to play.</summary>
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string state) { triggers.Add(state); }
	}

	public class CanvasGroup : Component
	{
	}
}
