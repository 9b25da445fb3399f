/*
 * Dry low land: nearly flat grass over dirt.
 */
internal class TestFlatlandBiome : AbstractBiome {

	public TestFlatlandBiome(long seed) : base(seed) {
		zx_scale1 = 60;
		y_scale1 = 100;
		amplitude1 = 4;

		zx_scale2 = 25;
		y_scale2 = 25;
		amplitude2 = 2;

		surfaceBlock = grass;
		fillBlock = dirt;
		plant = air;
	}
}
