/*
 * Where a block sits in the map: the position of its chunk (in chunks) and its cell inside that
 * chunk (0 to 15 on each axis). The world position is chunkPosition * 16 + localPosition.
 */
public struct BlockInMap {
	public Vector3i chunkPosition;
	public Vector3i localPosition;

	public BlockInMap(Vector3i chunkPosition, Vector3i localPosition) {
		this.chunkPosition = chunkPosition;
		this.localPosition = localPosition;
	}
}
