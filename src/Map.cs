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

	private BlockSet blockSet;

	/// <summary>
	/// Chunks by chunk position; the generation thread and the main thread share it under its lock.
	/// </summary>
	private Dictionary<Vector3i, Chunk> chunks = new Dictionary<Vector3i, Chunk>();

	void Awake() {
		Instance = this;
		blockSet = GetComponent<BlockSet>();
		lampWithoutSwitch = false;
		highestBlockY = 0;
		chunksToSaveQueue.Clear();
	}

	public BlockSet GetBlockSet() {
		return blockSet;
	}

	/// <summary>
	/// The chunk at that chunk position, or null if there is none.
	/// </summary>
	public Chunk GetChunk(Vector3i chunkPos) {
		Chunk chunk;
		lock (chunks) {
			chunks.TryGetValue(chunkPos, out chunk);
		}
		return chunk;
	}

	/// <summary>
	/// The chunk at that chunk position, created if there is none yet.
	/// </summary>
	public Chunk GetChunkInstance(Vector3i chunkPos) {
		lock (chunks) {
			Chunk chunk;
			if (!chunks.TryGetValue(chunkPos, out chunk)) {
				chunk = new Chunk(chunkPos);
				chunks.Add(chunkPos, chunk);
				highestBlockY = Mathf.Max(highestBlockY, chunkPos.y * Chunk.SIZE + Chunk.SIZE - 1);
			}
			return chunk;
		}
	}

	public Chunk[] GetChunks() {
		lock (chunks) {
			return new List<Chunk>(chunks.Values).ToArray();
		}
	}

	public Vector3i GetChunkPosition(Vector3i worldPos) {
		return Chunk.ToChunkPosition(worldPos);
	}

	public BlockInMap GetBlockInMap(Vector3i worldPos) {
		return new BlockInMap(Chunk.ToChunkPosition(worldPos), Chunk.ToLocalPosition(worldPos));
	}

	public Vector3i GetWorldPosition(BlockInMap blockInMap) {
		Vector3i c = blockInMap.chunkPosition, l = blockInMap.localPosition;
		return new Vector3i(c.x * Chunk.SIZE + l.x, c.y * Chunk.SIZE + l.y, c.z * Chunk.SIZE + l.z);
	}

	/// <summary>
	/// Whether the cell lies in the world: inside limites and not below 0.
	/// </summary>
	public static bool IsInWorld(Vector3i worldPos) {
		return worldPos.y >= 0 && worldPos.x >= limites.x && worldPos.x <= limites.width && worldPos.z >= limites.height && worldPos.z <= limites.y;
	}

	public BlockData GetBlock(Vector3i worldPos) {
		if (!IsInWorld(worldPos)) {
			return new BlockData();
		}
		Chunk chunk = GetChunk(Chunk.ToChunkPosition(worldPos));
		if (chunk == null) {
			return new BlockData();
		}
		Vector3i l = Chunk.ToLocalPosition(worldPos);
		return chunk.blocks[l.z, l.y, l.x];
	}

	public BlockData GetBlock(int x, int y, int z) {
		return GetBlock(new Vector3i(x, y, z));
	}

	/// <summary>
	/// The block at worldPos + dif.
	/// </summary>
	public BlockData GetNextBlock(Vector3i worldPos, Vector3i dif) {
		return GetBlock(worldPos + dif);
	}

	public BlockData GetNextBlock(BlockInMap blockInMap, Vector3i dif) {
		return GetBlock(GetWorldPosition(blockInMap) + dif);
	}

	/// <summary>
	/// Writes the cell only: no light or mesh recomputation. A cell outside the world holds nothing.
	/// </summary>
	public void SetBlock(BlockData block, Vector3i worldPos) {
		if (!IsInWorld(worldPos)) {
			return;
		}
		Vector3i l = Chunk.ToLocalPosition(worldPos);
		GetChunkInstance(Chunk.ToChunkPosition(worldPos)).blocks[l.z, l.y, l.x] = block;
	}

	/// <summary>
	/// Writes the cell, then recomputes the light and rebuilds the meshes it affects.
	/// </summary>
	public void SetBlockAndRecompute(BlockData block, Vector3i worldPos) {
		SetBlock(block, worldPos);
		Chunk chunk = GetChunk(Chunk.ToChunkPosition(worldPos));
		if (chunk != null && chunk.GetChunkRenderer() == null) {
			chunk.Build();
		}
		LightComputerUtils.SetLightDirty(worldPos);
	}

	/// <summary>
	/// Height of the highest block of the column, 0 when the column is empty.
	/// </summary>
	public int GetMaxY(int x, int z) {
		for (int y = highestBlockY; y > 0; y--) {
			if (!GetBlock(x, y, z).IsEmpty()) {
				return y;
			}
		}
		return 0;
	}

	/// <summary>
	/// Coroutine that saves and empties chunksToSaveQueue.
	/// </summary>
	public IEnumerator saveChunksInQueue() {
		while (chunksToSaveQueue.Count > 0) {
			Vector3i chunkPos = chunksToSaveQueue.Dequeue();
			Chunk chunk = GetChunk(chunkPos);
			if (chunk != null) {
				ChunkSunLightComputer.Relight(chunkPos.x, chunkPos.z);
				chunk.Build();
				chunk.Save();
			}
			yield return null;
		}
	}
}
