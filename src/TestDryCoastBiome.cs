/*
 * Dry coast: low sand shores.
 */
internal class TestDryCoastBiome : AbstractBiome {

	public TestDryCoastBiome(long seed) : base(seed) {
		// Same noise settings as TestDirtyCoastBiome except the first amplitude, 3 here against 4.
		zx_scale1 = 50;
		y_scale1 = 100;
		amplitude1 = 3;

		zx_scale2 = 20;
		y_scale2 = 25;
		amplitude2 = 2;

		surfaceBlock = sand;
		fillBlock = sand;
		plant = air;
	}
}
