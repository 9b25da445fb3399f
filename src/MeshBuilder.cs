/*
 * Collects the quads of a chunk or of a single block (vertices, normals, texture coordinates,
 * vertex colours, triangle indices per atlas) and turns them into a Unity Mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshBuilder {

	private List<Vector3> vertices = new List<Vector3>();
	private List<Vector3> normals = new List<Vector3>();
	private List<Vector2> uvs = new List<Vector2>();
	private List<Color> colors = new List<Color>();
	// Una lista de indices por atlas: 0 opaco, 1 transparente (Block.GetAtlasID)
	private List<int>[] indices = { new List<int>(), new List<int>() };

	/// <summary>
	/// Adds the two triangles of the next quad to the submesh of the given atlas. The quad's corners
	/// are the next four vertices, so this may come before the quad's AddVertices.
	/// </summary>
	public void AddFaceIndices(int atlasID) {
		int i = vertices.Count;
		// Corners turn anticlockwise seen from outside the face, so the triangles take them backwards.
		indices[atlasID].AddRange(new int[] { i + 2, i + 1, i, i + 3, i + 2, i });
	}

	/// <summary>
	/// Adds a quad's corners, moved by offset.
	/// </summary>
	public void AddVertices(Vector3[] vertices, Vector3 offset) {
		foreach (Vector3 v in vertices) {
			this.vertices.Add(v + offset);
		}
	}

	public void AddNormals(Vector3[] normals) {
		this.normals.AddRange(normals);
	}

	public void AddTexCoords(Vector2[] uvs) {
		this.uvs.AddRange(uvs);
	}

	public void AddColor(Color color) {
		colors.Add(color);
	}

	/// <summary>
	/// One colour for all four corners of a quad.
	/// </summary>
	public void AddFaceColor(Color color) {
		for (int i = 0; i < 4; i++) {
			colors.Add(color);
		}
	}

	/// <summary>
	/// Fills mesh with what was collected, or a new Mesh when mesh is null, and returns it.
	/// </summary>
	public Mesh ToMesh(Mesh mesh) {
		if (mesh == null) {
			mesh = new Mesh();
		} else {
			mesh.Clear();
		}
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.colors = colors.ToArray();
		mesh.subMeshCount = indices.Length;
		for (int i = 0; i < indices.Length; i++) {
			mesh.SetTriangles(indices[i].ToArray(), i);
		}
		return mesh;
	}
}
