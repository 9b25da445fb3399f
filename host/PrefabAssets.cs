/*
 * The prefab blocks' objects in Resources, by prefab name: each with its Prefab kind, the children
 * and sounds its script looks up, and a trigger box over its cell so a ray reaches it. The cells
 * a prefab fills beyond its own are PrefabExtension objects, each with its own box.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterPrefabAssets() {
		foreach (string name in new[] { "Door", "Door2", "Door3", "Door4", "DoorB" }) {
			PrefabAsset(name, typeof(Door), go => {
				Door door = go.GetComponent<Door>();
				// The leaf turns about its hinge at the cell's edge.
				MeshObj("Leaf", go).transform.localPosition = new Vector3(0.45f, 0, 0);
				door.doorOpen = new AudioClip { name = "DoorOpen" };
				door.doorClose = new AudioClip { name = "DoorClose" };
			});
		}
		foreach (string name in new[] { "FenceDoor", "FenceDoorB" }) {
			PrefabAsset(name, typeof(FenceDoor), go => {
				FenceDoor door = go.GetComponent<FenceDoor>();
				MeshObj("LeafLeft", go);
				MeshObj("LeafRight", go);
				door.doorOpen = new AudioClip { name = "DoorOpen" };
				door.doorClose = new AudioClip { name = "DoorClose" };
			});
		}
		foreach (string name in new[] { "Fence", "FenceB" }) {
			PrefabAsset(name, typeof(Fence), go => {
				Fence fence = go.GetComponent<Fence>();
				fence.front = MeshObj("Front", go);
				fence.back = MeshObj("Back", go);
				fence.left = MeshObj("Left", go);
				fence.right = MeshObj("Right", go);
			});
		}
		foreach (string name in new[] { "Lamp", "LampCeiling" }) {
			// Child 0 is the light it gives while on.
			PrefabAsset(name, typeof(Lamp), go => MeshObj("Light", go));
		}
		foreach (string name in new[] { "Bed", "BedB" })
			PrefabAsset(name, typeof(Bed), null);
		PrefabAsset("Switch", typeof(Switch), null);
		PrefabAsset("GrowingTree", typeof(GrowingTree), null);
		PrefabAsset("PrefabExtension", typeof(PrefabExtension), null);
		foreach (string name in new[] { "Chair", "Chair2", "ChairB", "Table", "TableB", "ArmChair", "ArmChair2", "ArmChairB",
			"Sofa", "Sofa2", "SofaB", "Stove", "CoffeeTable", "CoffeeTableB", "Refrigerator", "Counter", "CounterB",
			"CupBoard", "CupBoardB", "Painting", "PaintingB", "PaintingLarge", "PaintingLargeB", "PaintingSmall", "Plant", "PlantB" })
			PrefabAsset(name, typeof(PrefabDecoration), null);
	}

	/// <summary>A prefab object: its kind of Prefab, its parts and a trigger box over its cell.</summary>
	static void PrefabAsset(string name, Type kind, Action<GameObject> parts) {
		Resources.Register(name, () => {
			GameObject go = Obj(name, (Transform)null, typeof(BoxCollider), kind);
			go.GetComponent<BoxCollider>().isTrigger = true;
			if (parts != null) parts(go);
			return go;
		});
	}
}
