/*
 * Stand-ins for Unity's rendering, audio and animation: there is no renderer, so these keep what
 * they are given (meshes, materials, colours, triggers, clips) and do nothing else. Mesh keeps its
 * arrays, which MeshCollider and the host read. Texture2D keeps RGBA pixels and encodes and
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
		Vector3[] vertexArray = new Vector3[0];
		readonly List<int[]> submeshes = new List<int[]> { new int[0] };
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public int vertexCount { get { return vertexArray.Length; } }
		public int[] triangles {
			get {
				List<int> all = new List<int>();
				foreach (int[] s in submeshes) all.AddRange(s);
				return all.ToArray();
			}
			set {
				submeshes.Clear();
				submeshes.Add((int[])value.Clone());
			}
		}
		public int subMeshCount {
			get { return submeshes.Count; }
			set {
				while (submeshes.Count < value) submeshes.Add(new int[0]);
				while (submeshes.Count > value && submeshes.Count > 1) submeshes.RemoveAt(submeshes.Count - 1);
			}
		}
		public void SetTriangles(int[] tris, int submesh) {
			subMeshCount = Math.Max(subMeshCount, submesh + 1);
			submeshes[submesh] = (int[])tris.Clone();
		}
		public void SetTriangles(List<int> tris, int submesh) { SetTriangles(tris.ToArray(), submesh); }
		public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetColors(List<Color> c) { colors = c.ToArray(); }
		public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); else uv2 = u.ToArray(); }
		public void Clear() {
			vertexArray = new Vector3[0];
			submeshes.Clear();
			submeshes.Add(new int[0]);
			normals = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			colors = new Color[0];
		}
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[vertexArray.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 face = Vector3.Cross(vertexArray[t[i + 1]] - vertexArray[t[i]], vertexArray[t[i + 2]] - vertexArray[t[i]]);
				n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void RecalculateBounds() { }
		public void Optimize() { }
		public Bounds bounds {
			get {
				if (vertexArray.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = vertexArray[0], max = vertexArray[0];
				foreach (Vector3 v in vertexArray) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
				return new Bounds((min + max) * 0.5f, max - min);
			}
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

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colorValues = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floatValues = new Dictionary<string, float>();
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			colorValues = new Dictionary<string, Color>(source.colorValues);
			floatValues = new Dictionary<string, float>(source.floatValues);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color value) { colorValues[property] = value; }
		public Color GetColor(string property) { Color c; return colorValues.TryGetValue(property, out c) ? c : Color.white; }
		public void SetFloat(string property, float value) { floatValues[property] = value; }
		public float GetFloat(string property) { float f; return floatValues.TryGetValue(property, out f) ? f : 0; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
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
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class LineRenderer : Renderer
	{
		public Vector3[] points = new Vector3[0];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public bool useWorldSpace = true;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.gray;
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			rgba = new byte[width * height * 4];
		}

		public void SetPixel(int x, int y, Color c) {
			int i = (y * width + x) * 4;
			rgba[i] = ToByte(c.r); rgba[i + 1] = ToByte(c.g); rgba[i + 2] = ToByte(c.b); rgba[i + 3] = ToByte(c.a);
		}
		public Color GetPixel(int x, int y) {
			int i = (Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)) * 4;
			return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
		}
		static byte ToByte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255); }

		/// <summary>No renderer to read from: the area read stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.clear);
		}
		public void Apply() { }
		public void Resize(int w, int h) { width = w; height = h; rgba = new byte[w * h * 4]; }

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
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor;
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

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
		public float range = 10;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public readonly List<AudioClip> played = new List<AudioClip>();
		public bool isPlaying { get; private set; }
		public void Play() { played.Add(clip); isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { played.Add(c); }
	}

	/// <summary>Keeps the triggers, bools and numbers it is given; there are no animations to play.</summary>
	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void Play(string state) { triggers.Add(state); }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
