/// <summary>
/// Biome kinds, numbered explicitly from 0 to 4 in declaration order.
/// </summary>
public enum Biome {
	Desert = 0,
	Mountain = 1,
	Forest = 2,
	Flatland = 3,
	Polar = 4,
}
