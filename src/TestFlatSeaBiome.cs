/*
 * Dry shallow sea: a flat sand floor.
 */
internal class TestFlatSeaBiome : AbstractBiome {

	public TestFlatSeaBiome(long seed) : base(seed) {
		zx_scale1 = 60;
		y_scale1 = 100;
		amplitude1 = 2;

		zx_scale2 = 25;
		y_scale2 = 25;
		amplitude2 = 1;

		surfaceBlock = sand;
		fillBlock = sand;
		plant = air;
	}
}
