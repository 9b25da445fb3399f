/*
 * Cows: the path search that PathRequestManager hands to Pathfinding, on grids built as
 * VacaController builds them, and the cows of a loaded world.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CowTests
{
	/// <summary>
	/// A w × h grid as a cow builds it: worldPosition centred on zero, realPosition one block a cell
	/// from corner; the cells listed in walls are not walkable.
	/// </summary>
	static Node[,] Grid(int w, int h, Vector3 corner, params Vector2i[] walls) {
		Node[,] grid = new Node[w, h];
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				grid[x, y] = new Node(System.Array.IndexOf(walls, new Vector2i(x, y)) < 0,
					new Vector3(x - w / 2 + 0.5f, 0, y - h / 2 + 0.5f), corner + new Vector3(x, 0.5f, y), x, y);
		return grid;
	}

	static List<Vector2i> Cells(int x0, int x1, int y0, int y1) {
		List<Vector2i> cells = new List<Vector2i>();
		for (int x = x0; x <= x1; x++)
			for (int y = y0; y <= y1; y++) cells.Add(new Vector2i(x, y));
		return cells;
	}

	/// <summary>The search and its manager on one object, woken as the scene's map object is.</summary>
	static void Manager() {
		Engine.Build(() => Scenes.Obj("Map", (Transform)null, typeof(Pathfinding), typeof(PathRequestManager)));
	}

	/// <summary>Asks for a path from cell a to cell b of grid, as a cow does, and runs frames.</summary>
	static void Request(Node[,] grid, Vector2i a, Vector2i b, System.Action<Vector3[], bool> answer) {
		PathRequestManager.RequestPath(grid[a.x, a.y].worldPosition, grid[b.x, b.y].worldPosition, grid,
			new Vector2i(grid.GetLength(0), grid.GetLength(1)), answer);
	}

	[Fact]
	public void SearchGoesRoundAWallThroughItsGap() {
		Sandbox.Run(dir => {
			Manager();
			// A wall at x = 5 with a gap at the top row.
			Node[,] grid = Grid(10, 10, new Vector3(100, 7, 50), Cells(5, 5, 0, 8).ToArray());
			Vector3[] path = null;
			Request(grid, new Vector2i(2, 2), new Vector2i(8, 2), (p, ok) => { Assert.True(ok); path = p; });
			Engine.Frames(2);

			// Every step goes to a walkable neighbour, squeezing past no corner of the wall.
			Vector3 from = grid[2, 2].realPosition;
			int cost = 0;
			foreach (Vector3 w in path) {
				int dx = Mathf.RoundToInt(Mathf.Abs(w.x - from.x)), dz = Mathf.RoundToInt(Mathf.Abs(w.z - from.z));
				Assert.True(dx <= 1 && dz <= 1 && dx + dz > 0);
				Assert.True(grid[Mathf.RoundToInt(w.x) - 100, Mathf.RoundToInt(w.z) - 50].walkable);
				cost += dx + dz == 2 ? 14 : 10;
				from = w;
			}
			Assert.Equal(grid[8, 2].realPosition, path[path.Length - 1]);
			Assert.Contains(grid[5, 9].realPosition, path);
			// The shortest way: up to the gap (2 diagonal, 5 straight), through it (2), down again.
			Assert.Equal(176, cost);
		});
	}

	[Fact]
	public void UnreachableTargetFailsAndTheNextRequestIsStillAnswered() {
		Sandbox.Run(dir => {
			Manager();
			// The target (7, 7) is closed in by a ring of water.
			List<Vector2i> ring = Cells(6, 8, 6, 8);
			ring.Remove(new Vector2i(7, 7));
			Node[,] grid = Grid(10, 10, Vector3.zero, ring.ToArray());
			List<bool> answers = new List<bool>();
			Request(grid, new Vector2i(1, 1), new Vector2i(7, 7), (p, ok) => { answers.Add(ok); Assert.Empty(p); });
			Engine.Frames(2);
			Request(grid, new Vector2i(1, 1), new Vector2i(9, 9), (p, ok) => answers.Add(ok));
			Engine.Frames(2);
			Assert.Equal(new[] { false, true }, answers);
		});
	}

	[Fact]
	public void QueuedRequestsOfSeveralCowsAreAnsweredInOrderOnTheirOwnGrids() {
		Sandbox.Run(dir => {
			Manager();
			// Three cows in different places ask in the same frame; each grid has a wall of its own.
			List<int> order = new List<int>();
			Node[][,] grids = new Node[3][,];
			for (int i = 0; i < 3; i++) {
				int cow = i;
				grids[i] = Grid(20, 20, new Vector3(40 * i, 3 * i, 0), Cells(10, 10, 0, 15 - 5 * i).ToArray());
				Request(grids[i], new Vector2i(5, 5), new Vector2i(15, 5), (p, ok) => {
					order.Add(cow);
					Assert.True(ok);
					Assert.Equal(grids[cow][15, 5].realPosition, p[p.Length - 1]);
					Assert.All(p, w => Assert.True(w.x >= 40 * cow && w.x < 40 * cow + 20 && w.y == 3 * cow + 0.5f));
					Assert.Contains(grids[cow][10, 16 - 5 * cow].realPosition, p);
				});
			}
			Engine.Frames(5);
			Assert.Equal(new[] { 0, 1, 2 }, order);
		});
	}

	/// <summary>The cell a cow stands in and the top block of that column.</summary>
	static BlockData Ground(VacaController cow, out Vector3i cell) {
		Vector3 p = cow.transform.position;
		cell = new Vector3i(Mathf.RoundToInt(p.x), 0, Mathf.RoundToInt(p.z));
		cell.y = Map.Instance.GetMaxY(cell.x, cell.z);
		return Map.Instance.GetBlock(cell);
	}

	static bool InWorld(Vector3i cell) {
		return cell.x >= Map.limites.x && cell.x <= Map.limites.width && cell.z >= Map.limites.height && cell.z <= Map.limites.y;
	}

	[Fact]
	public void LoadedWorldHasCowsStandingOnGrass() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			Engine.Frame();
			VacaController[] cows = Object.FindObjectsOfType<VacaController>();
			Assert.Equal(3, cows.Length);
			foreach (VacaController cow in cows) {
				Vector3i cell;
				Assert.Equal("Grass", Ground(cow, out cell).block.GetName());
				Assert.True(InWorld(cell));
				Assert.Equal(new Vector3(cell.x, cell.y + AnimalGenerator.ajusteVaca, cell.z), cow.transform.position);
			}
		});
	}

	[Fact]
	public void CowsWalkTheirPathsOverLandAndGrazeOnGrass() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			Engine.Frame();
			VacaController[] cows = Object.FindObjectsOfType<VacaController>();
			Vector3[] start = System.Array.ConvertAll(cows, c => c.transform.position);
			// Game time runs five times as fast: ten seconds of walking, before a cow grazes, take 100 frames.
			Time.timeScale = 5;
			bool grazed = false, arrived = false;
			for (int f = 0; f < 1000 && !(grazed && arrived); f++) {
				Engine.Frame();
				for (int i = 0; i < cows.Length; i++) {
					Vector3i cell;
					BlockData ground = Ground(cows[i], out cell);
					Assert.True(InWorld(cell));
					Assert.False(ground.IsFluid() || ground.block.GetName() == "Leaves");
					List<string> played = cows[i].GetComponent<Animator>().triggers;
					if (played[played.Count - 1] == "Pasta") {
						Assert.Equal("Grass", ground.block.GetName());
						grazed = true;
					}
					// A path ends more than ten cells from its start; the first starts where the cow was put.
					if (played[played.Count - 1] == "Quieta" && (cows[i].transform.position - start[i]).magnitude > 9) arrived = true;
				}
			}
			Assert.True(grazed);
			Assert.True(arrived);
		});
	}

	[Fact]
	public void GrassWithNowhereToWalkGetsNoCowAndTheGameGoesOn() {
		Sandbox.OnMainThread(dir => {
			// A world of 2 × 2 chunks all of sea at y = 1 but for an island of grass 8 × 8: no cell
			// of a cow's grid more than 10 from it is land.
			string folder = dir + GameSetup.WorldsPath + "Slot0/";
			Directory.CreateDirectory(folder);
			for (int cx = 0; cx < 2; cx++)
				for (int cz = 0; cz < 2; cz++)
					for (int cy = 0; cy < 16; cy++) {
						string[] lines = new string[4096];
						for (int i = 0; i < 4096; i++) {
							int x = cx * 16 + i / 256, y = i / 16 % 16, z = cz * 16 + i % 16;
							bool island = x >= 12 && x < 20 && z >= 12 && z < 20;
							lines[i] = cy > 0 || y != 1 ? "-1,0" : island ? "1,0" : "12,0";
						}
						File.WriteAllLines(folder + cx + "_" + cy + "_" + cz + ".dat", lines);
					}
			Sandbox.PlaySaved(dir, 2);
			Engine.Frames(20);
			Assert.Equal(GameState.Playing, GameSetup.gameState);
			Assert.Equal("Grass", Map.Instance.GetBlock(15, 1, 15).block.GetName());
			Assert.Empty(Object.FindObjectsOfType<VacaController>());
		});
	}
}
