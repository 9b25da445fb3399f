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
		Vector3i[] positions = new Vector3i[sizes.x * sizes.y * sizes.z];
		int n = 0;

		// Mirando a Z_PLUS: el ancho hacia la derecha del objeto (+x; en la pared hacia su
		// izquierda), la altura hacia arriba y el fondo hacia atras (-z), como la cama
		for (int y = 0; y < sizes.y; y++) {
			for (int z = 0; z < sizes.z; z++) {
				for (int x = 0; x < sizes.x; x++) {
					Vector3i local = new Vector3i(onWall ? -x : x, y, -z);

					// Girado como Bed.SetDirection gira la cama
					if (direction == BlockDirection.X_PLUS)
						local = new Vector3i(local.z, y, -local.x);
					else if (direction == BlockDirection.Z_MINUS)
						local = new Vector3i(-local.x, y, -local.z);
					else if (direction == BlockDirection.X_MINUS)
						local = new Vector3i(-local.z, y, local.x);

					positions[n++] = local;
				}
			}
		}
		return positions;
	}
}
