/*
 * Dry low land: sand dunes over sand.
 */
internal class TestDesertBiome : AbstractBiome {

	public TestDesertBiome(long seed) : base(seed) {
		zx_scale1 = 40;
		y_scale1 = 60;
		amplitude1 = 8;

		zx_scale2 = 15;
		y_scale2 = 20;
		amplitude2 = 3;

		surfaceBlock = sand;
		fillBlock = sand;
		plant = air;
	}
}
