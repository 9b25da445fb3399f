/*
 * Prefab for furniture and decoration that may span several cells; it also tells which cells,
 * relative to the placed one, such an object fills for a facing.
 */
public class PrefabDecoration : Prefab {

	/// <summary>
	/// Offsets of every cell a prefab of the given size fills when placed with that facing, the
	/// placed cell (0, 0, 0) included; onWall lays the cells out for a prefab hanging on a wall.
	/// </summary>
	public static Vector3i[] GetExtensionsPositions(BlockDirection direction, Vector3i sizes, bool onWall = false) {
		throw new System.NotImplementedException();
	}
}
