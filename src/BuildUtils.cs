/*
 * Light helpers shared by the mesh builders: the light colour of a block cell and the smoothed
 * light of a face corner, averaged from the cells around it.
 */
using UnityEngine;

public static class BuildUtils {

	public static Color GetBlockLight(Vector3i worldPos) {
		return LightColor(ChunkSunLightComputer.GetLight(worldPos));
	}

	/// <summary>
	/// Light of the corner vertex (relative to the block centre) of the given face of the block at
	/// worldPos.
	/// </summary>
	public static Color GetSmoothVertexLight(Vector3i worldPos, Vector3 vertex, CubeFace face) {
		// La celda delante de la cara y las que tocan la esquina por ese lado.
		Vector3i normal = StaircaseBuilder.directions[(int)face];
		Vector3i front = worldPos + normal;
		Vector3i side1 = Vector3i.zero, side2 = Vector3i.zero;
		if (normal.x != 0) {
			side1 = new Vector3i(0, Sign(vertex.y), 0);
			side2 = new Vector3i(0, 0, Sign(vertex.z));
		} else if (normal.y != 0) {
			side1 = new Vector3i(Sign(vertex.x), 0, 0);
			side2 = new Vector3i(0, 0, Sign(vertex.z));
		} else {
			side1 = new Vector3i(Sign(vertex.x), 0, 0);
			side2 = new Vector3i(0, Sign(vertex.y), 0);
		}
		int sum = ChunkSunLightComputer.GetLight(front);
		int count = 1;
		if (side1 != Vector3i.zero) {
			sum += ChunkSunLightComputer.GetLight(front + side1);
			count++;
		}
		if (side2 != Vector3i.zero) {
			sum += ChunkSunLightComputer.GetLight(front + side2);
			count++;
		}
		if (side1 != Vector3i.zero && side2 != Vector3i.zero) {
			sum += ChunkSunLightComputer.GetLight(front + side1 + side2);
			count++;
		}
		return LightColor((float)sum / count);
	}

	private static int Sign(float value) {
		return value > 0.01f ? 1 : (value < -0.01f ? -1 : 0);
	}

	private static Color LightColor(float light) {
		float l = light / ChunkSunLightComputer.MAX_LIGHT;
		return new Color(l, l, l, 1f);
	}
}
