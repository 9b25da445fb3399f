/*
 * Block drawn as two crossed planes (grass tufts, plants, fungi); it stands on the block below it.
 */
using UnityEngine;

public class CrossBlock : Block {

	// Los dos planos diagonales de la celda, con las esquinas en el orden de Block.faceVertices
	private static readonly Vector3[][] crossVertices = {
		new Vector3[] { new Vector3(-.5f, -.5f, -.5f), new Vector3(-.5f,  .5f, -.5f), new Vector3( .5f,  .5f,  .5f), new Vector3( .5f, -.5f,  .5f) },
		new Vector3[] { new Vector3(-.5f, -.5f,  .5f), new Vector3(-.5f,  .5f,  .5f), new Vector3( .5f,  .5f, -.5f), new Vector3( .5f, -.5f, -.5f) } };
	private static readonly Vector3 normal1 = new Vector3(-1f, 0f, 1f).normalized, normal2 = new Vector3(1f, 0f, 1f).normalized;
	private static readonly Vector3[][] crossNormals = {
		new Vector3[] { normal1, normal1, normal1, normal1 },
		new Vector3[] { normal2, normal2, normal2, normal2 } };

	public CrossBlock(EnumBlocks type, BlockPestania pestania, BlockGroup group, int flags, byte light, int tile)
		: base(type, pestania, group, flags, light, tile) {
	}

	/// <summary>
	/// Adds the two crossed quads at localPos, without colours.
	/// </summary>
	public void BuildCross(Vector3 localPos, MeshBuilder mesh) {
		for (int i = 0; i < crossVertices.Length; i++) {
			mesh.AddFaceIndices(GetAtlasID());
			mesh.AddVertices(crossVertices[i], localPos);
			mesh.AddNormals(crossNormals[i]);
			mesh.AddTexCoords(GetFaceUV(CubeFace.Front, BlockDirection.Z_PLUS));
		}
	}

	public override MeshBuilder Build() {
		MeshBuilder mesh = new MeshBuilder();
		BuildCross(Vector3.zero, mesh);
		mesh.AddFaceColor(Color.white);
		mesh.AddFaceColor(Color.white);
		return mesh;
	}
}
