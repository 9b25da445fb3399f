/*
 * Wet low land: gently rolling wet grass over wet dirt.
 */
internal class TestForestBiome : AbstractBiome {

	public TestForestBiome(long seed) : base(seed) {
		zx_scale1 = 45;
		y_scale1 = 100;
		amplitude1 = 8;

		zx_scale2 = 20;
		y_scale2 = 25;
		amplitude2 = 3;

		surfaceBlock = wetGrass;
		fillBlock = wetDirt;
		plant = longGrass;
	}
}
