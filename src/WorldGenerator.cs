/*
 * Builds the world's chunks around the player on a background thread. Sizes count chunks: SizeX
 * by SizeZ for the world being played, worldSizes for the small, medium and large choices.
 */
using System.Collections.Generic;
using System.Threading;
using ThreadUnity;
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

	/// <summary>
	/// Chunk layers a column may have files for: the terrain and what the player builds above it.
	/// </summary>
	private const int MAX_LAYERS = 16;

	void Start() {
		Analitycs.cargar = System.DateTime.Now;
		worldComplete = false;
		TerrainGenerator.noiseSaved = false;
		TerrainGenerator.finishSaveLoadWorld = false;
		TerrainGenerator.worldCompletePerc = 0;
		TerrainGenerator.worldCompleteTotal = 0;
		ExecuteBuildingThread = true;

		IMapSaver saver = MapSaverFactory.GetMapSaver();
		if (GameSetup.CurrentWorld.isNew) {
			SizeX = GameSetup.CurrentWorld.sizeX;
			SizeZ = GameSetup.CurrentWorld.sizeZ;
			TerrainGenerator.noiseOffset = new Vector2i(Random.Range(-100000, 100000), Random.Range(-100000, 100000));
			StartCoroutine(saver.SaveWorld(TerrainGenerator.noiseOffset));
		} else {
			StartCoroutine(saver.LoadWorld());
		}
		TerrainGenerator.noiseSaved = true;
		Map.limites = new Rect(0, SizeZ * Chunk.SIZE - 1, SizeX * Chunk.SIZE - 1, 0);
		// Una columna generada, una iluminada y el final, que coloca al jugador.
		TerrainGenerator.worldCompleteTotal = SizeX * SizeZ * 2 + 1;
		ThreadsManager.StartThread(BuildWorld, ThreadPriority.Normal, true);
	}

	/// <summary>
	/// The worker: reads or generates every chunk, lights the world and builds the chunk meshes,
	/// then hands them to the main thread and places the player.
	/// </summary>
	private void BuildWorld() {
		while (!MapVersionTransform.Complete) {
			if (!ExecuteBuildingThread) {
				return;
			}
			Thread.Sleep(10);
		}
		Map map = Map.Instance;
		IMapSaver saver = MapSaverFactory.GetMapSaver();
		for (int cx = 0; cx < SizeX; cx++) {
			for (int cz = 0; cz < SizeZ; cz++) {
				if (!ExecuteBuildingThread) {
					return;
				}
				List<int> fromFile = new List<int>();
				for (int cy = 0; cy < MAX_LAYERS; cy++) {
					Vector3i chunkPos = new Vector3i(cx, cy, cz);
					if (saver.ChunkFileExists(chunkPos)) {
						fromFile.Add(cy);
						map.GetChunkInstance(chunkPos).Load(saver.LoadChunk(Chunk.FileName(chunkPos)), map.GetBlockSet());
					}
				}
				TerrainGenerator.GenerateColumn(cx, cz, fromFile);
				TerrainGenerator.worldCompletePerc++;
			}
		}
		for (int cx = 0; cx < SizeX; cx++) {
			for (int cz = 0; cz < SizeZ; cz++) {
				ChunkSunLightComputer.ComputeRays(cx, cz);
			}
		}
		for (int cx = 0; cx < SizeX; cx++) {
			for (int cz = 0; cz < SizeZ; cz++) {
				if (!ExecuteBuildingThread) {
					return;
				}
				ChunkSunLightComputer.Scatter(null, cx, cz);
				TerrainGenerator.worldCompletePerc++;
			}
		}
		Chunk[] chunks = map.GetChunks();
		MeshBuilder[][] meshes = new MeshBuilder[chunks.Length][];
		for (int i = 0; i < chunks.Length; i++) {
			meshes[i] = ChunkRenderer.BuildMeshes(chunks[i]);
		}
		ThreadsManager.ExecInMainThread(() => {
			for (int i = 0; i < chunks.Length; i++) {
				chunks[i].Apply(meshes[i]);
			}
			PlacePlayer();
			worldComplete = true;
			TerrainGenerator.worldCompletePerc++;
		});
	}

	/// <summary>
	/// A new world puts the player on the ground at its centre; then the saved position, time of
	/// day and the rest of config.json are read back (a new world saves them first).
	/// </summary>
	private void PlacePlayer() {
		CharacterInputController player = CharacterInputController.Instance;
		if (GameSetup.CurrentWorld.isNew) {
			player.transform.position = new Vector3(SizeX * Chunk.SIZE / 2, 0, SizeZ * Chunk.SIZE / 2);
			player.Relocate();
		}
		player.ReadPosition();
	}
}
