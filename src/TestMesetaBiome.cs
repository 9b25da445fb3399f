/// <summary>
/// Biome that raises the baseline by 20 before handing noise and maximum height to the base class,
/// and picks blocks by height: pure snow above 152, snow at 152, stone below.
/// </summary>
internal class TestMesetaBiome:AbstractBiome
{

    public TestMesetaBiome(long seed):base(seed)
    {
        zx_scale1 = 30;
        y_scale1 = 160;
        amplitude1 = 1;

        zx_scale2 = 20;
        y_scale2 = 25;
        amplitude2 = 1;

        surfaceBlock = snow;
        fillBlock = stone;
        plant = air;
    }

    public override float GetNoise(int x, int y, int z, float baseLine)
    {
        return base.GetNoise(x, y, z, baseLine + 20);
    }

    public override int GetMaxHeight(float baseLine)
    {
        return base.GetMaxHeight(baseLine + 20);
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
        // At 151 only the top layer (depth 0) is snow; deeper layers there, and everything at 150
        // or below, become stone.
        if (pos > 150 && depth == 0)
        {
            return snow;
        }
        return fillBlock;
    }
}
