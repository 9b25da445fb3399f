/*
 * Sun light of the map, one column of chunks at a time: ComputeRays lights the cells the sky
 * reaches straight down, Scatter spreads that light sideways and down into the shade.
 */
using System.Collections.Generic;

public static class ChunkSunLightComputer {

	/// <summary>
	/// Casts the vertical sun rays through the column of chunks at chunk coordinates (cx, cz).
	/// </summary>
	public static void ComputeRays(int cx, int cz) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Spreads sun light through the column of chunks at (cx, cz), starting from positions, or from
	/// the whole column when positions is null.
	/// </summary>
	public static void Scatter(List<Vector3i> positions, int cx, int cz) {
		throw new System.NotImplementedException();
	}
}
