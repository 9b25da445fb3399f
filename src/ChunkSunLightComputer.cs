/*
 * Sun light of the map, one column of chunks at a time: ComputeRays lights the cells the sky
 * reaches straight down, Scatter spreads that light sideways and down into the shade.
 */
using System.Collections.Generic;

public static class ChunkSunLightComputer {
	public const byte MAX_LIGHT = 15;

	/// <summary>
	/// Casts the vertical sun rays through the column of chunks at chunk coordinates (cx, cz).
	/// </summary>
	public static void ComputeRays(int cx, int cz) {
		List<Chunk> column = GetColumn(cx, cz);
		for (int x = 0; x < Chunk.SIZE; x++) {
			for (int z = 0; z < Chunk.SIZE; z++) {
				// De arriba hacia abajo: luz plena hasta el primer bloque opaco, oscuridad debajo.
				byte sun = MAX_LIGHT;
				for (int c = column.Count - 1; c >= 0; c--) {
					for (int y = Chunk.SIZE - 1; y >= 0; y--) {
						if (!column[c].blocks[z, y, x].IsAlpha()) {
							sun = 0;
						}
						column[c].light[z, y, x] = sun;
					}
				}
			}
		}
	}

	/// <summary>
	/// Spreads sun light through the column of chunks at (cx, cz), starting from positions, or from
	/// the whole column when positions is null.
	/// </summary>
	public static void Scatter(List<Vector3i> positions, int cx, int cz) {
		Queue<Vector3i> queue = new Queue<Vector3i>();
		if (positions != null) {
			foreach (Vector3i pos in positions) {
				queue.Enqueue(pos);
			}
		} else {
			foreach (Chunk chunk in GetColumn(cx, cz)) {
				for (int z = 0; z < Chunk.SIZE; z++) {
					for (int y = 0; y < Chunk.SIZE; y++) {
						for (int x = 0; x < Chunk.SIZE; x++) {
							// Los bloques que dan luz (una lampara encendida) son fuentes tambien.
							byte own = chunk.blocks[z, y, x].GetLight();
							if (own > chunk.light[z, y, x]) {
								chunk.light[z, y, x] = own > MAX_LIGHT ? MAX_LIGHT : own;
							}
							Vector3i pos = chunk.ToWorldPosition(x, y, z);
							if (chunk.light[z, y, x] > 0) {
								queue.Enqueue(pos);
							}
							// La luz de las columnas vecinas entra por los bordes.
							if (x == 0) queue.Enqueue(pos + Vector3i.left);
							if (z == 0) queue.Enqueue(pos + Vector3i.back);
							if (x == Chunk.SIZE - 1) queue.Enqueue(pos + Vector3i.right);
							if (z == Chunk.SIZE - 1) queue.Enqueue(pos + Vector3i.forward);
						}
					}
				}
			}
		}
		while (queue.Count > 0) {
			Vector3i pos = queue.Dequeue();
			Chunk own = Map.Instance.GetChunk(Chunk.ToChunkPosition(pos));
			Vector3i ownLocal = Chunk.ToLocalPosition(pos);
			int light = own == null ? MAX_LIGHT : own.light[ownLocal.z, ownLocal.y, ownLocal.x];
			foreach (Vector3i dir in StaircaseBuilder.directions) {
				Vector3i next = pos + dir;
				Vector3i l = ownLocal + dir;
				// La celda vecina suele estar en el mismo chunk.
				Chunk chunk = own;
				if (own == null || l.x < 0 || l.y < 0 || l.z < 0 || l.x >= Chunk.SIZE || l.y >= Chunk.SIZE || l.z >= Chunk.SIZE) {
					chunk = Map.Instance.GetChunk(Chunk.ToChunkPosition(next));
					l = Chunk.ToLocalPosition(next);
				}
				if (chunk == null) {
					continue;
				}
				BlockData block = chunk.blocks[l.z, l.y, l.x];
				int nextLight = light - LightComputerUtils.GetLightStep(block);
				// Opaque cells neither take nor pass light.
				if (block.IsAlpha() && nextLight > chunk.light[l.z, l.y, l.x]) {
					chunk.light[l.z, l.y, l.x] = (byte)nextLight;
					queue.Enqueue(next);
				}
			}
		}
	}

	/// <summary>
	/// Recomputes the light around an edit in the column (cx, cz): that column and its eight
	/// neighbours, since light travels less than a chunk.
	/// </summary>
	public static void Relight(int cx, int cz) {
		for (int x = cx - 1; x <= cx + 1; x++) {
			for (int z = cz - 1; z <= cz + 1; z++) {
				ComputeRays(x, z);
			}
		}
		for (int x = cx - 1; x <= cx + 1; x++) {
			for (int z = cz - 1; z <= cz + 1; z++) {
				Scatter(null, x, z);
			}
		}
	}

	/// <summary>
	/// Light of a cell: what was computed, or full sky light where no chunk holds it.
	/// </summary>
	public static byte GetLight(Vector3i worldPos) {
		Chunk chunk = Map.Instance.GetChunk(Chunk.ToChunkPosition(worldPos));
		if (chunk == null) {
			return MAX_LIGHT;
		}
		Vector3i l = Chunk.ToLocalPosition(worldPos);
		return chunk.light[l.z, l.y, l.x];
	}

	/// <summary>
	/// The chunks of the column, from the bottom up.
	/// </summary>
	private static List<Chunk> GetColumn(int cx, int cz) {
		List<Chunk> column = new List<Chunk>();
		for (int cy = 0; cy * Chunk.SIZE <= Map.highestBlockY; cy++) {
			Chunk chunk = Map.Instance.GetChunk(new Vector3i(cx, cy, cz));
			if (chunk != null) {
				column.Add(chunk);
			}
		}
		return column;
	}
}
