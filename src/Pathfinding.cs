/*
 * A* path search over a grid of nodes, run for PathRequestManager, which it tells through
 * FinishedProcessingPath when the search is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding : MonoBehaviour {
	PathRequestManager requestManager;

	void Awake() {
		requestManager = GetComponent<PathRequestManager>();
	}

	/// <summary>
	/// Searches a path from startPos to targetPos over world, a maxX by maxY grid.
	/// </summary>
	public void StartFindPath(Vector3 startPos, Vector3 targetPos, int maxX, int maxY, Node[,] world) {
		StartCoroutine(FindPath(startPos, targetPos, maxX, maxY, world));
	}

	/// <summary>
	/// Hands the manager the waypoints (realPosition of every node after the start, up to the
	/// target) and whether the target was reached.
	/// </summary>
	IEnumerator FindPath(Vector3 startPos, Vector3 targetPos, int maxX, int maxY, Node[,] world) {
		Vector3[] waypoints = new Vector3[0];
		bool success = false;
		Node startNode = NodeFromWorldPoint(startPos, maxX, maxY, world);
		Node targetNode = NodeFromWorldPoint(targetPos, maxX, maxY, world);

		if (startNode.walkable && targetNode.walkable) {
			Heap<Node> openSet = new Heap<Node>(maxX * maxY);
			HashSet<Node> closedSet = new HashSet<Node>();
			startNode.gCost = 0;
			startNode.hCost = GetDistance(startNode, targetNode);
			startNode.parent = null;
			openSet.Add(startNode);

			while (openSet.Count > 0) {
				Node currentNode = openSet.RemoveFirst();
				closedSet.Add(currentNode);
				if (currentNode == targetNode) {
					success = true;
					break;
				}
				foreach (Node neighbour in GetNeighbours(currentNode, maxX, maxY, world)) {
					if (closedSet.Contains(neighbour)) {
						continue;
					}
					int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
					bool inOpenSet = openSet.Contains(neighbour);
					if (!inOpenSet || newCost < neighbour.gCost) {
						neighbour.gCost = newCost;
						neighbour.hCost = GetDistance(neighbour, targetNode);
						neighbour.parent = currentNode;
						if (inOpenSet) {
							openSet.UpdateItem(neighbour);
						} else {
							openSet.Add(neighbour);
						}
					}
				}
			}
		}
		yield return null;
		if (success) {
			waypoints = RetracePath(startNode, targetNode);
		}
		requestManager.FinishedProcessingPath(waypoints, success);
	}

	/// <summary>
	/// The node whose worldPosition is nearest to pos.
	/// </summary>
	Node NodeFromWorldPoint(Vector3 pos, int maxX, int maxY, Node[,] world) {
		Node nearest = world[0, 0];
		for (int x = 0; x < maxX; x++) {
			for (int y = 0; y < maxY; y++) {
				if ((world[x, y].worldPosition - pos).sqrMagnitude < (nearest.worldPosition - pos).sqrMagnitude) {
					nearest = world[x, y];
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// The nodes reachable from node; a diagonal step only when both cells beside it are reachable,
	/// so the walker does not cut a corner.
	/// </summary>
	List<Node> GetNeighbours(Node node, int maxX, int maxY, Node[,] world) {
		List<Node> neighbours = new List<Node>();
		for (int x = -1; x <= 1; x++) {
			for (int y = -1; y <= 1; y++) {
				int checkX = node.gridX + x;
				int checkY = node.gridY + y;
				if ((x == 0 && y == 0) || checkX < 0 || checkX >= maxX || checkY < 0 || checkY >= maxY) {
					continue;
				}
				if (!Reachable(node, world[checkX, checkY])) {
					continue;
				}
				if (x != 0 && y != 0 && (!Reachable(node, world[checkX, node.gridY]) || !Reachable(node, world[node.gridX, checkY]))) {
					continue;
				}
				neighbours.Add(world[checkX, checkY]);
			}
		}
		return neighbours;
	}

	/// <summary>
	/// A walkable cell at most one block higher: a walker steps up one block and drops any height.
	/// </summary>
	bool Reachable(Node from, Node to) {
		return to.walkable && to.realPosition.y - from.realPosition.y <= 1f;
	}

	Vector3[] RetracePath(Node startNode, Node endNode) {
		List<Vector3> path = new List<Vector3>();
		for (Node node = endNode; node != startNode; node = node.parent) {
			path.Add(node.realPosition);
		}
		path.Reverse();
		return path.ToArray();
	}

	/// <summary>
	/// Cost of the shortest walk between two cells on an open grid: 10 a straight step, 14 a diagonal one.
	/// </summary>
	int GetDistance(Node a, Node b) {
		int dstX = Mathf.Abs(a.gridX - b.gridX);
		int dstY = Mathf.Abs(a.gridY - b.gridY);
		if (dstX > dstY) {
			return 14 * dstY + 10 * (dstX - dstY);
		}
		return 14 * dstX + 10 * (dstY - dstX);
	}
}
