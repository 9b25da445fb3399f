/*
 * Dirt foothill biome with gentler two-octave noise than the mountain biome, its first octave
 * floored at 2.
 */
using System;

internal class TestPreMountainBiome : AbstractBiome
{

    public TestPreMountainBiome(long seed) : base(seed)
    {
        zx_scale1 = 30;
        y_scale1 = 110;
        amplitude1 = 15;

        zx_scale2 = 25;
        y_scale2 = 25;
        amplitude2 = 5;

        surfaceBlock = dirt;
        fillBlock = dirt;
        plant = air;
    }

    public override float GetNoise(int x, int y, int z, float baseLine)
    {
        // A floor of 2 instead of 5 lets foothills sit closer to the baseline.
        return (float)(baseLine + Math.Max(noise.Evaluate(x / zx_scale1, y / y_scale1, z / zx_scale1) * amplitude1, 2) + noise.Evaluate(x / zx_scale2, y / y_scale2, z / zx_scale2) * amplitude2);
    }

}
