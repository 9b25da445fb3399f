/*
 * Mountain biome adding two noise octaves to a baseline, the first large and floored at 5, with
 * snow-capped surfaces above 150.
 */
using System;

internal class TestMountainBiome:AbstractBiome
{

    public TestMountainBiome(long seed):base(seed)
    {
        zx_scale1 = 50;
        y_scale1 = 80;
        amplitude1 = 75;

        zx_scale2 = 20;
        y_scale2 = 25;
        amplitude2 = 20;

        surfaceBlock = snow;
        fillBlock = stone;
        plant = air;
    }

    public override float GetNoise(int x, int y, int z, float baseLine)
    {
        // Math.Max stops the first octave from dropping terrain below baseline plus 5, so only the
        // second, smaller octave can push it lower.
        return (float)(baseLine + Math.Max(noise.Evaluate(x / zx_scale1, y / y_scale1, z / zx_scale1) * amplitude1, 5) + noise.Evaluate(x / zx_scale2, y / y_scale2, z / zx_scale2) * amplitude2);
    }

    public override BlockData GetSurfaceBlock(int pos, int depth)
    {
        if (pos > 152)
        {
            return pureSnow;
        }
        if (pos == 152)
        {
            return snow;
        }
        if (pos > 150 && depth == 0)
        {
            return snow;
        }
        return fillBlock;
    }
}
