/*
 * Wet coast: low grass shores over dirt.
 */
internal class TestDirtyCoastBiome : AbstractBiome {

	public TestDirtyCoastBiome(long seed) : base(seed) {
		zx_scale1 = 50;
		y_scale1 = 100;
		amplitude1 = 4;

		zx_scale2 = 20;
		y_scale2 = 25;
		amplitude2 = 2;

		surfaceBlock = grass;
		fillBlock = dirt;
		plant = air;
	}
}
