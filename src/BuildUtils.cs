/*
 * Light helpers shared by the mesh builders: the light colour of a block cell and the smoothed
 * light of a face corner, averaged from the cells around it.
 */
using UnityEngine;

public static class BuildUtils {

	public static Color GetBlockLight(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Light of the corner vertex (relative to the block centre) of the given face of the block at
	/// worldPos.
	/// </summary>
	public static Color GetSmoothVertexLight(Vector3i worldPos, Vector3 vertex, CubeFace face) {
		throw new System.NotImplementedException();
	}
}
