/*
 * Sets off TNT: a TNT block lit with the fuse explodes and removes the blocks around it, within
 * a small sphere. Notpass blocks stay; other TNT it reaches explodes in turn. The chunks touched
 * are relit, rebuilt and saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class TNTExplosions : MonoBehaviour {
	const int radius = 3;

	public void StartExplosion(Vector3i worldPos) {
		List<Vector3i> explosions = new List<Vector3i> { worldPos };
		List<Vector3i> removed = new List<Vector3i>();
		for (int i = 0; i < explosions.Count; i++) {
			for (int x = -radius; x <= radius; x++) {
				for (int y = -radius; y <= radius; y++) {
					for (int z = -radius; z <= radius; z++) {
						if (x * x + y * y + z * z > radius * radius) {
							continue;
						}
						Vector3i pos = explosions[i] + new Vector3i(x, y, z);
						BlockData bd = Map.Instance.GetBlock(pos);
						if (bd.IsEmpty() || bd.block.GetBlockType() == EnumBlocks.Notpass) {
							continue;
						}
						// otro TNT alcanzado explota despues
						if (bd.block.GetBlockType() == EnumBlocks.TNT && pos != explosions[i]) {
							explosions.Add(pos);
						}
						if (bd.block is PrefabBlock) {
							bd.DestroyBlock(true, pos);
						}
						Map.Instance.SetBlock(new BlockData(), pos);
						removed.Add(pos);
					}
				}
			}
		}

		// reiluminar y reconstruir, y guardar cada chunk tocado
		HashSet<Vector3i> chunks = new HashSet<Vector3i>();
		foreach (Vector3i pos in removed) {
			LightComputerUtils.SetLightDirty(pos);
			chunks.Add(Map.Instance.GetChunkPosition(pos));
		}
		foreach (Vector3i chunk in chunks) {
			ChunkSaver.CheckForSave(chunk);
		}
		ChunkSaver.SaveAll();
	}
}
