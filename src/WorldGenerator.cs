/*
 * Builds the world's chunks around the player on a background thread. Sizes count chunks: SizeX
 * by SizeZ for the world being played, worldSizes for the small, medium and large choices.
 */
using UnityEngine;

public class WorldGenerator : MonoBehaviour {
	public static int SizeX;
	public static int SizeZ;

	/// <summary>
	/// Small, medium and large; index 1 is the default size.
	/// </summary>
	public static Vector2i[] worldSizes = new Vector2i[] {
		new Vector2i(5, 5),
		new Vector2i(10, 10),
		new Vector2i(20, 20)
	};

	/// <summary>
	/// The building thread keeps running while this is true.
	/// </summary>
	public static bool ExecuteBuildingThread;
	public static bool worldComplete;
}
