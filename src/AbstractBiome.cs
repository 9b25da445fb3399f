/*
 * Signature for noise functions taking a block coordinate, a biome and a match weight.
 */
using UnityEngine;

public delegate float NoiseFunction(int x, int y, int z, AbstractBiome biome, float match);

/*
 * Base of the world-generation biomes. Each biome sets the two noise octaves that shape its ground
 * (horizontal and vertical scales, amplitudes) and the blocks of its surface, of the fill below it
 * and of its plants. GetNoise gives the ground height a cell (x, y, z) is compared with, around the
 * base line BiomeSelector gives the column; GetMaxHeight the highest ground the biome reaches over
 * a base line; GetSurfaceBlock the block at height pos, depth cells under the surface.
 */
public abstract class AbstractBiome {
	protected Landscape2.OpenSimplexNoise noise;

	protected float zx_scale1;
	protected float y_scale1;
	protected float amplitude1;

	protected float zx_scale2;
	protected float y_scale2;
	protected float amplitude2;

	protected BlockData surfaceBlock;
	protected BlockData fillBlock;
	protected BlockData plant;

	/// <summary>
	/// The blocks biomes are made of, as found in the map's block set.
	/// </summary>
	protected BlockData air;
	protected BlockData dirt;
	protected BlockData wetDirt;
	protected BlockData grass;
	protected BlockData wetGrass;
	protected BlockData sand;
	protected BlockData stone;
	protected BlockData snow;
	protected BlockData pureSnow;
	protected BlockData longGrass;

	protected AbstractBiome(long seed) {
		noise = new Landscape2.OpenSimplexNoise(seed);
		BlockSet blockSet = Map.Instance.GetBlockSet();
		air = new BlockData();
		dirt = new BlockData(blockSet.GetBlock(EnumBlocks.Dirt));
		wetDirt = new BlockData(blockSet.GetBlock(EnumBlocks.WetDirt));
		grass = new BlockData(blockSet.GetBlock(EnumBlocks.Grass));
		wetGrass = new BlockData(blockSet.GetBlock(EnumBlocks.WetGrass));
		sand = new BlockData(blockSet.GetBlock(EnumBlocks.Sand));
		stone = new BlockData(blockSet.GetBlock(EnumBlocks.Stone));
		snow = new BlockData(blockSet.GetBlock(EnumBlocks.Snow));
		pureSnow = new BlockData(blockSet.GetBlock(EnumBlocks.PureSnow));
		longGrass = new BlockData(blockSet.GetBlock(EnumBlocks.LongGrass));
	}

	public virtual float GetNoise(int x, int y, int z, float baseLine) {
		return (float)(baseLine + noise.Evaluate(x / zx_scale1, y / y_scale1, z / zx_scale1) * amplitude1 + noise.Evaluate(x / zx_scale2, y / y_scale2, z / zx_scale2) * amplitude2);
	}

	public virtual int GetMaxHeight(float baseLine) {
		return (int)System.Math.Ceiling(baseLine + Mathf.Abs(amplitude1) + Mathf.Abs(amplitude2));
	}

	public virtual BlockData GetSurfaceBlock(int pos, int depth) {
		return depth == 0 ? surfaceBlock : fillBlock;
	}

	/// <summary>
	/// The plant that may stand on the biome's surface; empty for none.
	/// </summary>
	public BlockData GetPlant() {
		return plant;
	}
}
