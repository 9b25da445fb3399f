/*
 * The map in play: edits reaching the chunk meshes, colliders, light and files, and the rules they
 * rest on (chunk positions, hidden faces, light steps, file lines).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test edits live map cells and checks the effect in the chunk mesh, in a physics raycast, in
/// the light read back through BuildUtils, or in the chunk's .dat file; one test checks the
/// chunk-coordinate arithmetic alone. The world tests run on the main thread and start a saved game
/// with Sandbox.PlaySaved. They advance at least one frame with Host.Execute before reading
/// colliders or the rebuilt mesh, or before reading light after several edits.
/// </summary>
public class MapTests
{
	static Block BlockOf(EnumBlocks type) { return Map.Instance.GetBlockSet().GetBlock(type); }

	static void Put(EnumBlocks type, Vector3i cell) { Map.Instance.SetBlockAndRecompute(new BlockData(BlockOf(type)), cell); }

	/// <summary>The top cell of a column of the world whose top is a solid cube with open sky around.</summary>
	static Vector3i Ground() {
		// Scans x from 6 to 41 and every fifth z from 6 to 41. A column qualifies when its top
		// block is solid and the columns four cells either side along x are no higher; otherwise
		// it throws.
		for (int x = 6; x < 42; x++)
			for (int z = 6; z < 42; z += 5) {
				int y = Map.Instance.GetMaxY(x, z);
				if (Map.Instance.GetBlock(x, y, z).IsSolid() && Map.Instance.GetMaxY(x + 4, z) <= y && Map.Instance.GetMaxY(x - 4, z) <= y) return new Vector3i(x, y, z);
			}
		throw new System.Exception("no dry ground");
	}

	static float HitFromAbove(Vector3i cell) {
		RaycastHit hit;
		// The ray starts at height 250 and reaches 300 cells, down to -50. It must hit something,
		// so the result is the top of the highest collider in that column.
		Assert.True(Physics.Raycast(new Ray(new Vector3(cell.x, 250, cell.z), Vector3.down), out hit, 300));
		return hit.point.y;
	}

	/// <summary>
	/// Scales the red channel back to light levels, so a cell in full sun reads MAX_LIGHT.
	/// </summary>
	static float Light(Vector3i cell) { return BuildUtils.GetBlockLight(cell).r * ChunkSunLightComputer.MAX_LIGHT; }

	[Fact]
	public void PlacedAndRemovedBlocksShowInTheMeshAndCollider() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			Vector3i ground = Ground();
			Vector3i cell = ground + Vector3i.up;
			// Cells are centred on integers, so the top face of the ground cell lies at ground.y +
			// 0.5.
			Assert.Equal(ground.y + 0.5f, HitFromAbove(cell), 3);

			Put(EnumBlocks.Bricks, cell);
			Host.Execute("frames 1");
			Assert.Equal(cell.y + 0.5f, HitFromAbove(cell), 3);
			Chunk chunk = Map.Instance.GetChunk(Chunk.ToChunkPosition(cell));
			// This is the top corner of the new block in the chunk's local mesh coordinates; the
			// mesh holds it only while the block is drawn.
			Vector3 top = (Vector3)Chunk.ToLocalPosition(cell) + new Vector3(0.5f, 0.5f, 0.5f);
			Assert.Contains(top, chunk.GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh.vertices);

			Map.Instance.SetBlockAndRecompute(new BlockData(), cell);
			Host.Execute("frames 1");
			Assert.Equal(ground.y + 0.5f, HitFromAbove(cell), 3);
			Assert.DoesNotContain(top, chunk.GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh.vertices);
		});
	}

	[Fact]
	public void ARoofShadesALightBrightensAndThePlayerTakesTheLightOfItsCell() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			Vector3i ground = Ground();
			Vector3i under = ground + Vector3i.up;
			Assert.Equal(ChunkSunLightComputer.MAX_LIGHT, Light(under));
			// Builds a 7 × 7 stone roof three cells up, with walls where |x| or |z| is 3, leaving
			// a closed 5 × 5 room around the cell.
			for (int x = -3; x <= 3; x++)
				for (int z = -3; z <= 3; z++)
					for (int y = 1; y <= 3; y++)
						if (y == 3 || x * x == 9 || z * z == 9) Put(EnumBlocks.Stone, under + new Vector3i(x, y, z));
			Map.Instance.SetBlockAndRecompute(new BlockData(), under);
			Map.Instance.SetBlockAndRecompute(new BlockData(), under + Vector3i.up);
			Host.Execute("frames 1");
			float shaded = Light(under);
			Assert.True(shaded < ChunkSunLightComputer.MAX_LIGHT);

			// The player stands there: the hand is lit as its head's cell.
			CharacterInputController.Instance.transform.position = under;
			Host.Execute("frames 1");
			Color hand = CharacterInputController.Instance.PlayerMesh.GetComponentsInChildren<MeshFilter>().First(f => f.mesh.vertexCount > 0).mesh.colors[0];
			Assert.Equal(BuildUtils.GetBlockLight(under + Vector3i.up), hand);
			Assert.True(hand.r < 1);

			Put(EnumBlocks.Light, under + new Vector3i(1, 0, 0));
			Host.Execute("frames 1");
			Assert.True(Light(under) > shaded);
		});
	}

	[Fact]
	public void LightLosesAStepACellAndStopsAtSolidBlocks() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			// A dark tunnel deep in the stone, lit at one end.
			Vector3i start = new Vector3i(40, 20, 40);
			for (int x = 0; x < 5; x++) Map.Instance.SetBlockAndRecompute(new BlockData(), start + new Vector3i(x, 0, 0));
			Put(EnumBlocks.Light, start);
			Host.Execute("frames 1");
			float step = LightComputerUtils.GetLightStep(new BlockData());
			Assert.Equal(Light(start + new Vector3i(1, 0, 0)) - step, Light(start + new Vector3i(2, 0, 0)));
			Assert.Equal(Light(start + new Vector3i(2, 0, 0)) - step, Light(start + new Vector3i(3, 0, 0)));
			// Two cells to the side of the light lies solid stone, which receives no light.
			Assert.Equal(0, Light(start + new Vector3i(0, 0, 2)));
		});
	}

	[Fact]
	public void FacesBetweenTwoSolidBlocksAreNotDrawn() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			Vector3i cell = new Vector3i(20, 240, 20);
			Put(EnumBlocks.Bricks, cell);
			Mesh mesh = Map.Instance.GetChunk(Chunk.ToChunkPosition(cell)).GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh;
			// A lone cube in open air draws all 6 faces of 4 vertices each, giving 24.
			Assert.Equal(6 * 4, mesh.vertexCount);
			Put(EnumBlocks.Bricks, cell + Vector3i.right);
			Host.Execute("frames 1");
			mesh = Map.Instance.GetChunk(Chunk.ToChunkPosition(cell)).GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh;
			// Cells x 20 and 21 share chunk 1. The two touching faces are dropped, leaving 12 − 2
			// = 10 faces, or 40 vertices.
			Assert.Equal(10 * 4, mesh.vertexCount);
		});
	}

	[Fact]
	public void ChunkPositionsOfNegativeCells() {
		// Chunk indices use floor division by 16: z −17 falls in chunk −2 at local 15, since −2 ×
		// 16 + 15 = −17.
		Assert.Equal(new Vector3i(-1, 0, -2), Chunk.ToChunkPosition(new Vector3i(-1, 15, -17)));
		Assert.Equal(new Vector3i(15, 15, 15), Chunk.ToLocalPosition(new Vector3i(-1, 15, -17)));
		Assert.Equal(new Vector3i(1, 0, 0), Chunk.ToChunkPosition(new Vector3i(16, 0, 0)));
		Assert.Equal(Vector3i.zero, Chunk.ToLocalPosition(new Vector3i(-16, 0, 0)));
	}

	[Fact]
	public void EditsAreSavedToTheChunkFile() {
		Sandbox.OnMainThread(dir => {
			Sandbox.PlaySaved(dir, 3);
			string folder = GameSetup.CurrentWorld.storeID;
			// (33, 244, 18) divides by 16 into chunk (2, 15, 1), which is the file 2_15_1.dat, at
			// local cell (1, 4, 2).
			Vector3i cell = new Vector3i(33, 244, 18);
			Vector3i chunkPos = Chunk.ToChunkPosition(cell);
			Put(EnumBlocks.Bricks, cell);
			ChunkSaver.CheckForSave(chunkPos);
			ChunkSaver.SaveAll();
			string[] lines = File.ReadAllLines(folder + "2_15_1.dat");
			// The file holds one line per cell of the 16 × 16 × 16 chunk.
			Assert.Equal(4096, lines.Length);
			// Lines run x, then y, then z: cell (1, 4, 2) of the chunk.
			Assert.Equal("28,0", lines[1 * 256 + 4 * 16 + 2]);
			Assert.Equal(4095, lines.Count(l => l == "-1,0"));

			// The map editor only writes cells; its queue lights, builds and saves them.
			Map.Instance.SetBlock(new BlockData(BlockOf(EnumBlocks.Stone)), cell + Vector3i.up);
			Map.chunksToSaveQueue.Enqueue(chunkPos);
			Map.Instance.StartCoroutine(Map.Instance.saveChunksInQueue());
			Host.Execute("frames 2");
			// Local (1, 5, 2) is the cell above, at index 256 + 80 + 2 = 338.
			Assert.Equal("6,0", File.ReadAllLines(folder + "2_15_1.dat")[1 * 256 + 5 * 16 + 2]);
			Assert.Equal(cell.y + 1.5f, HitFromAbove(cell), 3);
		});
	}
}
