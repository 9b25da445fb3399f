/*
 * The world in play: its chunks, the block set, reading and writing blocks by world position
 * (with or without recomputing light and meshes) and the queue of edited chunks waiting to be
 * saved. A single scene instance, reached through Map.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour {
	public static Map Instance;

	/// <summary>
	/// World bounds in blocks: x = lowest x, width = highest x, height = lowest z, y = highest z.
	/// </summary>
	public static Rect limites;
	public static int highestBlockY;

	/// <summary>
	/// Set when a lamp was pasted or imported without its switch, at lampPosition.
	/// </summary>
	public static bool lampWithoutSwitch;
	public static Vector3i lampPosition;

	/// <summary>
	/// Chunk positions edited by the map editor, saved by saveChunksInQueue.
	/// </summary>
	public static Queue<Vector3i> chunksToSaveQueue = new Queue<Vector3i>();

	/// <summary>
	/// Parent of every prefab object placed in the map.
	/// </summary>
	public GameObject ParentItems;

	public BlockSet GetBlockSet() {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The chunk at that chunk position, or null if there is none.
	/// </summary>
	public Chunk GetChunk(Vector3i chunkPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The chunk at that chunk position, created if there is none yet.
	/// </summary>
	public Chunk GetChunkInstance(Vector3i chunkPos) {
		throw new System.NotImplementedException();
	}

	public Vector3i GetChunkPosition(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	public BlockInMap GetBlockInMap(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	public Vector3i GetWorldPosition(BlockInMap blockInMap) {
		throw new System.NotImplementedException();
	}

	public BlockData GetBlock(Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	public BlockData GetBlock(int x, int y, int z) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The block at worldPos + dif.
	/// </summary>
	public BlockData GetNextBlock(Vector3i worldPos, Vector3i dif) {
		throw new System.NotImplementedException();
	}

	public BlockData GetNextBlock(BlockInMap blockInMap, Vector3i dif) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Writes the cell only: no light or mesh recomputation.
	/// </summary>
	public void SetBlock(BlockData block, Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Writes the cell, then recomputes the light and rebuilds the meshes it affects.
	/// </summary>
	public void SetBlockAndRecompute(BlockData block, Vector3i worldPos) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Height of the highest block of the column, 0 when the column is empty.
	/// </summary>
	public int GetMaxY(int x, int z) {
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Coroutine that saves and empties chunksToSaveQueue.
	/// </summary>
	public IEnumerator saveChunksInQueue() {
		throw new System.NotImplementedException();
	}
}
