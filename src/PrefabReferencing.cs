/// <summary>
/// Byte-sized placement surfaces for prefabs; implicit values run 0 to 3, None last.
/// </summary>
public enum PrefabReferencing : byte {
	Floor,
	Walls,
	Ceiling,
	None
}
