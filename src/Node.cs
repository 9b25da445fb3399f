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

	public int HeapIndex { get; set; }

	public Node(bool walkable, Vector3 worldPosition, Vector3 realPosition, int gridX, int gridY) {
		this.walkable = walkable;
		this.worldPosition = worldPosition;
		this.realPosition = realPosition;
		this.gridX = gridX;
		this.gridY = gridY;
	}

	public int CompareTo(Node other) {
		throw new System.NotImplementedException();
	}
}
