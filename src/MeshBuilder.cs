/*
 * Collects the quads of a chunk or of a single block (vertices, normals, texture coordinates,
 * vertex colours, triangle indices per atlas) and turns them into a Unity Mesh.
 */
using UnityEngine;

public class MeshBuilder {

	/// <summary>
	/// Adds the two triangles of the next quad to the submesh of the given atlas.
	/// </summary>
	public void AddFaceIndices(int atlasID) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Adds a quad's corners, moved by offset.
	/// </summary>
	public void AddVertices(Vector3[] vertices, Vector3 offset) {
		throw new System.NotImplementedException();
	}

	public void AddNormals(Vector3[] normals) {
		throw new System.NotImplementedException();
	}

	public void AddTexCoords(Vector2[] uvs) {
		throw new System.NotImplementedException();
	}

	public void AddColor(Color color) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// One colour for all four corners of a quad.
	/// </summary>
	public void AddFaceColor(Color color) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Fills mesh with what was collected, or a new Mesh when mesh is null, and returns it.
	/// </summary>
	public Mesh ToMesh(Mesh mesh) {
		throw new System.NotImplementedException();
	}
}
