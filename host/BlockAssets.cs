/*
 * The hand models of the prefab blocks, "ObjetosMano/Mano" + prefab name, which the inventory
 * buttons, the quick slots, the hand and the block screenshot tool show: blank mesh objects.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterHandModels() {
		HashSet<string> names = new HashSet<string>();
		foreach (Block block in new BlockSet().GetBlocks()) {
			PrefabBlock prefab = block as PrefabBlock;
			if (prefab != null && names.Add(prefab.GetPrefabName())) {
				string name = "Mano" + prefab.GetPrefabName();
				Resources.Register("ObjetosMano/" + name, () => MeshObj(name, null));
			}
		}
	}
}
