/*
 * Schedules tree growth on a repeating timer: each tree position sits in one of loopsInCycle
 * buckets, and Update advances a seconds counter through them, calling Grow on every tree in the
 * bucket it enters. AddToList returns the bucket index, which callers must pass back to
 * RemoveFromList.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowingTrees: MonoBehaviour {

	public static int phasesNumber = 11;
	public static int loopsInCycle = 100;
	
	public static int currentLoop;
	public static int treeCounter;
	public static float counter;
	private int lastSecond;
	public static List<Vector3i>[] growingTrees;

	void Start() {
		growingTrees = new List<Vector3i>[loopsInCycle];
	}

	void Update() {
		counter+=Time.deltaTime;
		if (counter > loopsInCycle) {
			counter = 0;
		}
		currentLoop = (int )counter;
		// Fires only on the frame where the whole-second part changes, so each bucket runs once
		// per cycle.
		if (lastSecond != currentLoop) {
			if (growingTrees[currentLoop] != null) {
				for (int i = 0; i < growingTrees[currentLoop].Count; i++) {
					Map.Instance.GetBlock(growingTrees[currentLoop][i]).associatedObject.GetComponent<GrowingTree>().Grow(growingTrees[currentLoop][i]);
				}
			}
		}
		lastSecond = currentLoop;
	}
	
	public static int AddToList(Vector3i worldPos) {
		return AddToList(worldPos, currentLoop);
	}
	
	public static int AddToList(Vector3i worldPos, int posInArray) {
		if (growingTrees[posInArray] == null) {
			growingTrees[posInArray] = new List<Vector3i>();
		}
		growingTrees[posInArray].Add(worldPos);
		Debug.Log("added tree to list in pos: " + posInArray);
		return posInArray;
	}
	
	public static void RemoveFromList(int posInArray, Vector3i worldPos) {
		for (int i = 0; i < growingTrees[posInArray].Count; i++) {
			if (growingTrees[posInArray][i] == worldPos) {
				growingTrees[posInArray].RemoveAt(i);
			}
		}
	}
	
}
