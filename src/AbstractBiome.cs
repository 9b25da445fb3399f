/*
 * Signature for noise functions taking a block coordinate, a biome and a match weight.
 */
using UnityEngine;

public delegate float NoiseFunction(int x, int y, int z, AbstractBiome biome, float match);
