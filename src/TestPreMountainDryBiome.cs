/*
 * Stone foothill biome using the same floored two-octave noise as the dirt variant, with larger
 * amplitudes.
 */
using System;

internal class TestPreMountainDryBiome : AbstractBiome
{

    public TestPreMountainDryBiome(long seed) : base(seed)
    {
        zx_scale1 = 30;
        y_scale1 = 90;
        amplitude1 = 25;

        zx_scale2 = 15;
        y_scale2 = 25;
        amplitude2 = 10;

        surfaceBlock = stone;
        fillBlock = stone;
        plant = air;
    }

    public override float GetNoise(int x, int y, int z, float baseLine)
    {
        // The first octave never adds less than 2; the second, at amplitude 10, can raise or lower
        // the result.
        return (float)(baseLine + Math.Max(noise.Evaluate(x / zx_scale1, y / y_scale1, z / zx_scale1) * amplitude1, 2) + noise.Evaluate(x / zx_scale2, y / y_scale2, z / zx_scale2) * amplitude2);
    }
}
