/*
 * Deep ocean: a wide, rolling sand floor over stone.
 */
internal class TestOceanBiome : AbstractBiome {

	public TestOceanBiome(long seed) : base(seed) {
		zx_scale1 = 80;
		y_scale1 = 120;
		amplitude1 = 10;

		zx_scale2 = 30;
		y_scale2 = 30;
		amplitude2 = 4;

		surfaceBlock = sand;
		fillBlock = stone;
		plant = air;
	}
}
