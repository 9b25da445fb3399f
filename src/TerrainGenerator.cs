/*
 * Generates the terrain of the world's chunks from noise, and publishes its state in static
 * fields: the map version of the world being loaded, the noise offset (the world's seed), whether
 * the world's save or load has finished and the progress of generation for the loading bar.
 */
using System.Collections.Generic;

public class TerrainGenerator {
	/// <summary>
	/// Map format version read from the world's config.json; a negative value needs a
	/// MapVersionTransform.
	/// </summary>
	public static int Version;
	public static bool finishSaveLoadWorld;
	public static Vector2i noiseOffset;
	public static bool noiseSaved;

	/// <summary>
	/// Steps of world generation done out of worldCompleteTotal; a total of 0 means nothing to
	/// report.
	/// </summary>
	public static int worldCompletePerc;
	public static int worldCompleteTotal;

	/// <summary>
	/// Height the biomes' noise is added to, and the sea's surface: land lies above y = 100 and
	/// mountain tops reach the snow at 150.
	/// </summary>
	public const int GROUND_LEVEL = 110;
	public const int SEA_LEVEL = 106;

	/// <summary>
	/// Fills the column of chunks at (cx, cz) with terrain, leaving alone the chunks in skip (those
	/// read from their files).
	/// </summary>
	public static void GenerateColumn(int cx, int cz, List<int> skip) {
		Map map = Map.Instance;
		for (int x = 0; x < Chunk.SIZE; x++) {
			for (int z = 0; z < Chunk.SIZE; z++) {
				int nx = cx * Chunk.SIZE + x + noiseOffset.x;
				int nz = cz * Chunk.SIZE + z + noiseOffset.y;
				float baseLine;
				AbstractBiome biome = BiomeSelector.Instance.GetBiome(nx, nz, out baseLine);
				int top = GROUND_LEVEL + biome.GetMaxHeight(baseLine);
				// Bajo la menor altura que el ruido puede dar todo es solido: no hace falta evaluarlo.
				int solidBelow = GROUND_LEVEL + (int)(2 * baseLine) - biome.GetMaxHeight(baseLine) - 1;
				// Sea and coast are the columns of continent 0 or below, whose base line is -4 or less.
				bool sea = baseLine <= -4;
				int depth = -1;
				int surface = -1;
				for (int y = top; y >= 0; y--) {
					BlockData block = new BlockData();
					if (y < solidBelow || y < GROUND_LEVEL + biome.GetNoise(nx, y, nz, baseLine)) {
						depth++;
						if (surface < 0) {
							surface = y;
						}
						block = biome.GetSurfaceBlock(y, depth);
					} else {
						depth = -1;
						if (sea && y <= SEA_LEVEL) {
							block = new BlockData(map.GetBlockSet().GetBlock(EnumBlocks.Water));
						}
					}
					SetCell(map, cx, cz, x, y, z, block, skip);
				}
				// La planta del bioma, sobre la superficie seca, en uno de cada pocos lugares.
				BlockData plant = biome.GetPlant();
				if (!plant.IsEmpty() && surface >= 0 && surface + 1 > SEA_LEVEL && Hash(nx, nz) % 5 == 0) {
					SetCell(map, cx, cz, x, surface + 1, z, plant, skip);
				}
			}
		}
	}

	private static void SetCell(Map map, int cx, int cz, int x, int y, int z, BlockData block, List<int> skip) {
		if (block.IsEmpty() || skip.Contains(y / Chunk.SIZE)) {
			return;
		}
		map.GetChunkInstance(new Vector3i(cx, y / Chunk.SIZE, cz)).blocks[z, y % Chunk.SIZE, x] = block;
	}

	private static int Hash(int x, int z) {
		unchecked {
			int h = x * 73856093 ^ z * 19349663;
			return (h ^ (h >> 13)) & 0x7fffffff;
		}
	}
}
