/*
 * A 16 x 16 x 16 piece of the map: its blocks, its renderer, building its mesh and saving it to
 * its x_y_z.dat file. Also converts world block positions to chunk and local positions.
 */
using System.Text;
using UnityEngine;

public class Chunk {
	public const int SIZE = 16;

	/// <summary>
	/// Indexed [z, y, x] by local position.
	/// </summary>
	public BlockData[,,] blocks = new BlockData[SIZE, SIZE, SIZE];

	/// <summary>
	/// Light of each cell, [z, y, x] as blocks, from 0 to ChunkSunLightComputer.MAX_LIGHT.
	/// </summary>
	public byte[,,] light = new byte[SIZE, SIZE, SIZE];

	public Vector3i position;
	private ChunkRenderer chunkRenderer;

	public Chunk(Vector3i position) {
		this.position = position;
	}

	/// <summary>
	/// Position, in chunks, of the chunk holding that world block.
	/// </summary>
	public static Vector3i ToChunkPosition(Vector3i worldPos) {
		// Division por defecto (el desplazamiento redondea hacia abajo): -1 cae en el chunk -1, no en el 0.
		return new Vector3i(worldPos.x >> 4, worldPos.y >> 4, worldPos.z >> 4);
	}

	/// <summary>
	/// Cell of that world block inside its chunk, 0 to 15 on each axis.
	/// </summary>
	public static Vector3i ToLocalPosition(Vector3i worldPos) {
		return new Vector3i(worldPos.x & (SIZE - 1), worldPos.y & (SIZE - 1), worldPos.z & (SIZE - 1));
	}

	public Vector3i ToWorldPosition(int x, int y, int z) {
		return new Vector3i(position.x * SIZE + x, position.y * SIZE + y, position.z * SIZE + z);
	}

	public ChunkRenderer GetChunkRenderer() {
		return chunkRenderer;
	}

	/// <summary>
	/// Rebuilds the chunk's mesh now, making its renderer first if it has none. Main thread only.
	/// </summary>
	public void Build() {
		Apply(ChunkRenderer.BuildMeshes(this));
	}

	/// <summary>
	/// Shows meshes built for this chunk (on the generation thread, for example). Main thread only.
	/// </summary>
	public void Apply(MeshBuilder[] meshes) {
		if (chunkRenderer == null) {
			chunkRenderer = ChunkRenderer.Create(this);
		}
		chunkRenderer.Apply(meshes);
	}

	public void Save() {
		StringBuilder sb = new StringBuilder();
		// Orden de MapVersionTransform: x, luego y, luego z.
		for (int x = 0; x < SIZE; x++) {
			for (int y = 0; y < SIZE; y++) {
				for (int z = 0; z < SIZE; z++) {
					sb.AppendLine(BlockLine(blocks[z, y, x]));
				}
			}
		}
		Map.Instance.StartCoroutine(MapSaverFactory.GetMapSaver().SaveChunk(FileName(position), sb.ToString()));
	}

	public static string FileName(Vector3i chunkPos) {
		return chunkPos.x + "_" + chunkPos.y + "_" + chunkPos.z + ".dat";
	}

	/// <summary>
	/// One line of a chunk file: type, direction and the state of the prefabs that keep one. An
	/// extension is stored as air: the door or bed it belongs to makes it again on loading.
	/// </summary>
	private static string BlockLine(BlockData data) {
		if (data.IsEmpty() || data.block.GetBlockType() == EnumBlocks.PrefabExtension) {
			return "-1,0";
		}
		EnumBlocks type = data.block.GetBlockType();
		string line = (int)type + "," + (int)data.GetDirection();
		if (data.associatedObject == null) {
			return line;
		}
		Door door = data.associatedObject.GetComponent<Door>();
		Lamp lamp = data.associatedObject.GetComponent<Lamp>();
		Switch lightSwitch = data.associatedObject.GetComponent<Switch>();
		GrowingTree tree = data.associatedObject.GetComponent<GrowingTree>();
		if (door != null) {
			line += "," + (door.open ? 1 : 0) + "," + (door.IsClockwiseOpening() ? 1 : 0);
		} else if (lamp != null) {
			line += "," + (lamp.on ? 1 : 0);
			if (lamp.hasSwitch) {
				line += "," + lamp.complementPos.x + "," + lamp.complementPos.y + "," + lamp.complementPos.z;
			}
		} else if (lightSwitch != null) {
			if (lightSwitch.hasLamp) {
				line += "," + lightSwitch.complementPos.x + "," + lightSwitch.complementPos.y + "," + lightSwitch.complementPos.z;
			}
		} else if (tree != null) {
			line += "," + (tree.time + tree.posInArray);
		}
		return line;
	}

	/// <summary>
	/// Reads the chunk's file back into its cells; air lines leave the cell as it is.
	/// </summary>
	public void Load(string[] lines, BlockSet blockSet) {
		for (int i = 0; i < lines.Length && i < SIZE * SIZE * SIZE; i++) {
			string[] split = lines[i].Split(',');
			int type = int.Parse(split[0]);
			if (type == (int)EnumBlocks.Air) {
				continue;
			}
			Block block = blockSet.GetBlock((EnumBlocks)type);
			if (block == null) {
				continue;
			}
			int x = i / (SIZE * SIZE), y = (i / SIZE) % SIZE, z = i % SIZE;
			Vector3i worldPos = ToWorldPosition(x, y, z);
			BlockDirection direction = (BlockDirection)byte.Parse(split[1]);
			BlockData data = new BlockData(block, worldPos, direction, false);
			blocks[z, y, x] = data;
			if (data.associatedObject != null && split.Length > 2) {
				ThreadUnity.ThreadsManager.ExecInMainThread(() => LoadPrefabState(data, split, worldPos));
			}
		}
	}

	private static void LoadPrefabState(BlockData data, string[] split, Vector3i worldPos) {
		GameObject go = data.associatedObject;
		if (go.GetComponent<Door>() != null) {
			Door door = go.GetComponent<Door>();
			if (split[3] == "1") {
				door.SetClockwiseOpening(data.GetDirection());
			}
			if (split[2] == "1") {
				door.Open();
			}
		} else if (go.GetComponent<Lamp>() != null) {
			Lamp lamp = go.GetComponent<Lamp>();
			lamp.on = split[2] == "1";
			if (split.Length > 5) {
				lamp.hasSwitch = true;
				lamp.complementPos = new Vector3i(int.Parse(split[3]), int.Parse(split[4]), int.Parse(split[5]));
			}
		} else if (go.GetComponent<Switch>() != null) {
			Switch lightSwitch = go.GetComponent<Switch>();
			if (split.Length > 4) {
				lightSwitch.hasLamp = true;
				lightSwitch.complementPos = new Vector3i(int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]));
			}
		} else if (go.GetComponent<GrowingTree>() != null) {
			go.GetComponent<GrowingTree>().setTime(int.Parse(split[2]), worldPos);
		}
	}
}
