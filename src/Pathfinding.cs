/*
 * A* path search over a grid of nodes, run for PathRequestManager, which it tells through
 * FinishedProcessingPath when the search is over.
 */
using UnityEngine;

public class Pathfinding : MonoBehaviour {

	/// <summary>
	/// Searches a path from startPos to targetPos over world, a maxX by maxY grid.
	/// </summary>
	public void StartFindPath(Vector3 startPos, Vector3 targetPos, int maxX, int maxY, Node[,] world) {
		throw new System.NotImplementedException();
	}
}
