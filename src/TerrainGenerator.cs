/*
 * Generates the terrain of the world's chunks from noise, and publishes its state in static
 * fields: the map version of the world being loaded, the noise offset (the world's seed), whether
 * the world's save or load has finished and the progress of generation for the loading bar.
 */
public class TerrainGenerator {
	/// <summary>
	/// Map format version read from the world's config.json; a negative value needs a
	/// MapVersionTransform.
	/// </summary>
	public static int Version;
	public static bool finishSaveLoadWorld;
	public static Vector2i noiseOffset;
	public static bool noiseSaved;

	/// <summary>
	/// Steps of world generation done out of worldCompleteTotal; a total of 0 means nothing to
	/// report.
	/// </summary>
	public static int worldCompletePerc;
	public static int worldCompleteTotal;
}
