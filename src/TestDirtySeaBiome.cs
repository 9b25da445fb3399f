/*
 * Wet shallow sea: an uneven dirt floor.
 */
internal class TestDirtySeaBiome : AbstractBiome {

	public TestDirtySeaBiome(long seed) : base(seed) {
		zx_scale1 = 40;
		y_scale1 = 100;
		amplitude1 = 4;

		zx_scale2 = 15;
		y_scale2 = 25;
		amplitude2 = 2;

		surfaceBlock = dirt;
		fillBlock = dirt;
		plant = air;
	}
}
