/*
 * Shows one chunk in the scene (its mesh and collider) and rebuilds it when the chunk's light has
 * been marked dirty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkRenderer : MonoBehaviour {
	private Chunk chunk;
	private bool lightDirty;
	private MeshCollider solidCollider;
	private MeshCollider triggerCollider;

	/// <summary>
	/// Columns already relit this frame, so several dirty chunks of one column relight it once.
	/// </summary>
	private static int relitFrame = -1;
	private static List<Vector2i> relitColumns = new List<Vector2i>();

	/// <summary>
	/// The chunk's object, at the chunk's corner under the map: the mesh, a collider of the solid
	/// blocks and, on a child, a trigger collider of the shapes a walker passes through.
	/// </summary>
	public static ChunkRenderer Create(Chunk chunk) {
		Vector3i p = chunk.position;
		GameObject go = new GameObject("Chunk " + p.x + "_" + p.y + "_" + p.z);
		go.transform.parent = Map.Instance.transform;
		go.transform.position = new Vector3(p.x * Chunk.SIZE, p.y * Chunk.SIZE, p.z * Chunk.SIZE);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		ChunkRenderer renderer = go.AddComponent<ChunkRenderer>();
		renderer.chunk = chunk;
		renderer.solidCollider = go.AddComponent<MeshCollider>();
		GameObject triggers = new GameObject("Triggers");
		triggers.transform.SetParent(go.transform, false);
		renderer.triggerCollider = triggers.AddComponent<MeshCollider>();
		renderer.triggerCollider.isTrigger = true;
		return renderer;
	}

	public void SetLightDirty() {
		lightDirty = true;
	}

	void Update() {
		if (lightDirty) {
			lightDirty = false;
			if (relitFrame != Time.frameCount) {
				relitFrame = Time.frameCount;
				relitColumns.Clear();
			}
			Vector2i column = new Vector2i(chunk.position.x, chunk.position.z);
			if (!relitColumns.Contains(column)) {
				relitColumns.Add(column);
				ChunkSunLightComputer.Relight(column.x, column.y);
			}
			chunk.Build();
		}
	}

	/// <summary>
	/// Hands the built meshes to the filter and the colliders and shows the chunk's prefabs. Main
	/// thread only.
	/// </summary>
	public void Apply(MeshBuilder[] meshes) {
		GetComponent<MeshFilter>().sharedMesh = meshes[0].ToMesh(null);
		solidCollider.sharedMesh = meshes[1].ToMesh(null);
		triggerCollider.sharedMesh = meshes[2].ToMesh(null);
		for (int z = 0; z < Chunk.SIZE; z++) {
			for (int y = 0; y < Chunk.SIZE; y++) {
				for (int x = 0; x < Chunk.SIZE; x++) {
					BlockData data = chunk.blocks[z, y, x];
					if (data.block is PrefabBlock && data.associatedObject != null) {
						data.associatedObject.GetComponent<Prefab>().OnBuild(chunk.ToWorldPosition(x, y, z), data.GetDirection());
					}
				}
			}
		}
	}

	/// <summary>
	/// The chunk's mesh, its solid collider and its trigger collider, in the chunk's own space.
	/// Touches no scene object, so the generation thread may run it.
	/// </summary>
	public static MeshBuilder[] BuildMeshes(Chunk chunk) {
		MeshBuilder mesh = new MeshBuilder(), solid = new MeshBuilder(), trigger = new MeshBuilder();
		for (int z = 0; z < Chunk.SIZE; z++) {
			for (int y = 0; y < Chunk.SIZE; y++) {
				for (int x = 0; x < Chunk.SIZE; x++) {
					BlockData data = chunk.blocks[z, y, x];
					if (data.IsEmpty() || data.block is PrefabBlock) {
						continue;
					}
					Vector3i localPos = new Vector3i(x, y, z);
					Vector3i worldPos = chunk.ToWorldPosition(x, y, z);
					Block block = data.block;
					if (block is StaircaseBlock) {
						StaircaseBuilder.Build(localPos, worldPos, mesh, false);
						StaircaseBuilder.Build(localPos, worldPos, block.IsSolid() ? solid : trigger, false);
					} else if (block is CrossBlock) {
						((CrossBlock)block).BuildCross(localPos, mesh);
						Color light = BuildUtils.GetBlockLight(worldPos);
						for (int i = 0; i < 8; i++) {
							mesh.AddColor(light);
						}
						BuildCube(data, localPos, worldPos, trigger);
					} else if (block.IsAnchored()) {
						// Una escalera de mano o una luz: la cara pegada al bloque que la sostiene.
						BuildFace(data, AnchorFace(data.GetDirection()), localPos, worldPos, mesh);
						BuildCube(data, localPos, worldPos, trigger);
					} else {
						for (int f = 0; f < 6; f++) {
							CubeFace face = (CubeFace)f;
							Vector3i n = localPos + StaircaseBuilder.directions[f];
							BlockData next = n.x >= 0 && n.y >= 0 && n.z >= 0 && n.x < Chunk.SIZE && n.y < Chunk.SIZE && n.z < Chunk.SIZE
								? chunk.blocks[n.z, n.y, n.x] : Map.Instance.GetBlock(worldPos + StaircaseBuilder.directions[f]);
							if (IsFaceVisible(data, next)) {
								BuildFace(data, face, localPos, worldPos, mesh);
							}
							if (block.IsSolid() && !(next.IsSolid() && IsCube(next))) {
								BuildFace(data, face, localPos, worldPos, solid);
							}
						}
						if (!block.IsSolid() && !data.IsFluid()) {
							BuildCube(data, localPos, worldPos, trigger);
						}
					}
				}
			}
		}
		return new MeshBuilder[] { mesh, solid, trigger };
	}

	/// <summary>
	/// A face is drawn unless the next cell is an opaque cube or the same see-through block.
	/// </summary>
	private static bool IsFaceVisible(BlockData data, BlockData next) {
		if (next.IsEmpty() || !IsCube(next)) {
			return true;
		}
		if (next.block == data.block) {
			return false;
		}
		return next.IsAlpha();
	}

	/// <summary>
	/// A block that fills its cell with six faces.
	/// </summary>
	private static bool IsCube(BlockData data) {
		Block block = data.block;
		return block != null && !(block is CrossBlock) && !(block is StaircaseBlock) && !(block is PrefabBlock) && !block.IsAnchored();
	}

	private static CubeFace AnchorFace(BlockDirection direction) {
		switch (direction) {
		case BlockDirection.X_PLUS: return CubeFace.Right;
		case BlockDirection.X_MINUS: return CubeFace.Left;
		case BlockDirection.Z_PLUS: return CubeFace.Front;
		case BlockDirection.Z_MINUS: return CubeFace.Back;
		case BlockDirection.Y_PLUS: return CubeFace.Top;
		default: return CubeFace.Bottom;
		}
	}

	private static void BuildCube(BlockData data, Vector3i localPos, Vector3i worldPos, MeshBuilder mesh) {
		for (int f = 0; f < 6; f++) {
			BuildFace(data, (CubeFace)f, localPos, worldPos, mesh);
		}
	}

	private static void BuildFace(BlockData data, CubeFace face, Vector3i localPos, Vector3i worldPos, MeshBuilder mesh) {
		data.block.BuildFace(face, data.GetDirection(), localPos, mesh);
		foreach (Vector3 vertex in Block.faceVertices[(int)face]) {
			mesh.AddColor(BuildUtils.GetSmoothVertexLight(worldPos, vertex, face));
		}
	}
}
