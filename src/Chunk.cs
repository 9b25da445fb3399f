/*
 * A 16 x 16 x 16 piece of the map: its blocks, its renderer, building its mesh and saving it to
 * its x_y_z.dat file. Also converts world block positions to chunk and local positions.
 */
public class Chunk {
	/// <summary>
	/// Indexed [z, y, x] by local position.
	/// </summary>
	public BlockData[,,] blocks = new BlockData[16, 16, 16];

	/// <summary>
	/// Position, in chunks, of the chunk holding that world block.
	/// </summary>
	public static Vector3i ToChunkPosition(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Cell of that world block inside its chunk, 0 to 15 on each axis.
	/// </summary>
	public static Vector3i ToLocalPosition(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	public ChunkRenderer GetChunkRenderer() {
		throw new System.NotImplementedException();
	}

	public void Build() {
		throw new System.NotImplementedException();
	}

	public void Save() {
		throw new System.NotImplementedException();
	}
}
