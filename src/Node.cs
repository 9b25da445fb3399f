/*
 * One cell of a path-finding grid: whether it can be walked, its position in the search space and
 * in the world, and its place in the grid; ordered in the search's open-set heap.
 */
using UnityEngine;

public class Node : IHeapItem<Node> {
	public bool walkable;
	public Vector3 worldPosition;
	public Vector3 realPosition;
	public int gridX;
	public int gridY;

	// Coste desde el inicio, estimado hasta la meta, y de dónde se llegó en la última búsqueda.
	public int gCost;
	public int hCost;
	public Node parent;

	public int fCost {
		get { return gCost + hCost; }
	}

	public int HeapIndex { get; set; }

	public Node(bool walkable, Vector3 worldPosition, Vector3 realPosition, int gridX, int gridY) {
		this.walkable = walkable;
		this.worldPosition = worldPosition;
		this.realPosition = realPosition;
		this.gridX = gridX;
		this.gridY = gridY;
	}

	/// <summary>
	/// Lower total cost first; on a tie, the node nearer the target.
	/// </summary>
	public int CompareTo(Node other) {
		int compare = fCost.CompareTo(other.fCost);
		if (compare == 0) {
			compare = hCost.CompareTo(other.hCost);
		}
		return compare;
	}
}
