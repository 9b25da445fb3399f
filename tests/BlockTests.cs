/*
 * The blocks as the program shows them: the block screenshot tool (scene 3) stepping through the
 * set, the icon meshes of each kind, the inventory of the game scene; and the block rules the
 * builder rests on (anchoring, occupiable water, the stair's full block).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests
{
	/// <summary>Presses an OnGUI button of the screenshot tool n times, a frame each.</summary>
	static void Press(string label, int n = 1) {
		for (int i = 0; i < n; i++) {
			Host.Execute("gui " + label);
			Host.Execute("frames 1");
		}
	}

	static MeshFilter Shown() { return GameObject.Find("Cube").GetComponent<MeshFilter>(); }

	/// <summary>The quads of a shown icon, after checking each triangle faces out along its normals.</summary>
	static int Quads(Mesh mesh) {
		Assert.Equal(mesh.vertexCount, mesh.normals.Length);
		Assert.Equal(mesh.vertexCount, mesh.uv.Length);
		Assert.All(mesh.colors, c => Assert.Equal(Color.white, c));
		int[] t = mesh.triangles;
		for (int i = 0; i < t.Length; i += 3) {
			Vector3 a = mesh.vertices[t[i]], b = mesh.vertices[t[i + 1]], c = mesh.vertices[t[i + 2]];
			Assert.True(Vector3.Dot(Vector3.Cross(b - a, c - a), mesh.normals[t[i]]) > 0);
		}
		Assert.Equal(t.Length / 6, mesh.vertexCount / 4);
		return mesh.vertexCount / 4;
	}

	[Fact]
	public void ScreenshotToolStepsThroughTheBlocksAndSavesThePicture() {
		Sandbox.OnMainThread(dir => {
			if (File.Exists("/sdcard/Screen/78.png")) File.Delete("/sdcard/Screen/78.png");
			Host.Start(dir, false, 3);
			Host.Execute("frames 2");
			Assert.Equal(6, Quads(Shown().sharedMesh));

			// 80 is the lamp: its hand model stands in for the mesh.
			Press("+", 2);
			Assert.Null(Shown().sharedMesh);
			Assert.Equal("ManoLamp(Clone)", Shown().transform.GetChild(0).name);
			Press("-", 2);
			Assert.Equal(0, Shown().transform.childCount);
			Assert.Equal(6, Quads(Shown().sharedMesh));

			// The button is read in OnGUI; the picture is taken after the next frame's render.
			Press("screen");
			Host.Execute("frames 1");
			Texture2D picture = new Texture2D(1, 1);
			Assert.True(picture.LoadImage(File.ReadAllBytes("/sdcard/Screen/78.png")));
			Assert.Equal(400, picture.width);
		});
	}

	[Fact]
	public void IconMeshesHaveTheFacesOfTheirKind() {
		Sandbox.OnMainThread(dir => {
			Host.Start(dir, false, 3);
			Host.Execute("frames 2");
			Press("+", 10);
			Assert.Equal(12, Quads(Shown().sharedMesh));    // 88, the stone stair
			Press("-", 25);
			Assert.Equal(2, Quads(Shown().sharedMesh));     // 63, a mineral drawn as a cross
		});
	}

	[Fact]
	public void InventoryListsEveryBlockOfEachTabAndTheQuickSlotsTheFirstFour() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			Block[] blocks = Map.Instance.GetBlockSet().GetBlocks();
			// Panels in BlockPestania order; the hidden blocks (tab None) get no button.
			string[] panels = { "Blocks1", "Objects", "Plants", "Blocks2", "Furniture" };
			BlockButton[] all = GameObject.Find("Canvas/PanelInventory").GetComponentsInChildren<BlockButton>(true);
			Assert.Equal(blocks.Length - 2, all.Length);
			Assert.DoesNotContain(all, b => b.GetBlock().GetBlockType() == EnumBlocks.PrefabExtension || b.GetBlock().GetBlockType() == EnumBlocks.Notpass);
			for (int tab = 0; tab < panels.Length; tab++) {
				BlockButton[] buttons = GameObject.Find("Canvas/PanelInventory").transform.Find("PanelInventory" + panels[tab]).GetComponentsInChildren<BlockButton>(true);
				Assert.Equal(blocks.Where(b => (int)b.GetBlockPestania() == tab), buttons.Select(b => b.GetBlock()));
			}
			for (int i = 0; i < 4; i++) {
				BlockFastInventoryButton slot = GameObject.Find("Canvas/PanelFastInventory/Slot" + i).GetComponent<BlockFastInventoryButton>();
				Assert.Same(blocks[i], slot.block);
				Assert.Equal(24, slot.Cube.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			}
			Assert.Equal(24, GameObject.Find("Player/Main Camera/PlayerMesh/Hand").GetComponent<MeshFilter>().sharedMesh.vertexCount);
		});
	}

	[Fact]
	public void StairsOfEveryFacingFaceOutAndTheStepTakesTheLightOverIt() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			BlockSet set = Map.Instance.GetBlockSet();
			Vector3i c = new Vector3i(20, 240, 20);
			BlockDirection[] facings = { BlockDirection.Z_PLUS, BlockDirection.X_MINUS, BlockDirection.Z_MINUS, BlockDirection.X_PLUS };
			for (int s = 0; s < 4; s++)
				Map.Instance.SetBlockAndRecompute(new BlockData(set.GetBlock(EnumBlocks.StonePrism), c + new Vector3i(3 * s, 0, 0), facings[s]), c + new Vector3i(3 * s, 0, 0));
			// A block behind the step of the stair facing +z shades the step's back corners.
			Map.Instance.SetBlockAndRecompute(new BlockData(set.GetBlock(EnumBlocks.Stone)), c + new Vector3i(0, 1, -1));
			Host.Execute("frames 1");

			Mesh mesh = Map.Instance.GetChunk(Chunk.ToChunkPosition(c)).GetChunkRenderer().GetComponent<MeshFilter>().sharedMesh;
			Vector3[] v = mesh.vertices, normals = mesh.normals;
			int[] t = mesh.triangles;
			for (int s = 0; s < 4; s++) {
				Vector3 centre = (Vector3)Chunk.ToLocalPosition(c + new Vector3i(3 * s, 0, 0));
				int triangles = 0;
				for (int i = 0; i < t.Length; i += 3) {
					if (!new[] { t[i], t[i + 1], t[i + 2] }.All(n => Mathf.Abs(v[n].x - centre.x) < 0.6f && Mathf.Abs(v[n].y - centre.y) < 0.6f && Mathf.Abs(v[n].z - centre.z) < 0.6f)) continue;
					Vector3 a = v[t[i]], b = v[t[i + 1]], d = v[t[i + 2]];
					Assert.True(Vector3.Dot(Vector3.Cross(b - a, d - a).normalized, normals[t[i]]) > 0.99f);
					triangles++;
				}
				Assert.Equal(24, triangles);
			}
			Vector3 local = (Vector3)Chunk.ToLocalPosition(c);
			for (int n = 0; n < v.Length; n++)
				if (normals[n] == Vector3.up && Mathf.Abs(v[n].y - local.y - 0.5f) < 0.01f && Mathf.Abs(v[n].x - local.x) < 0.6f && Mathf.Abs(v[n].z - local.z) < 0.6f)
					Assert.Equal(v[n].z < local.z - 0.4f ? 0.75f : 1f, mesh.colors[n].r, 2);
		});
	}

	static Block At(Vector3i cell) { return Map.Instance.GetBlock(cell).block; }

	/// <summary>Puts the selected block, or digs, with the camera three cells from cell along from, looking at it.</summary>
	static void Touch(Vector3i cell, Vector3 from, bool dig = false) {
		Transform camera = Camera.main.transform;
		camera.position = (Vector3)cell + from * 3;
		camera.rotation = Quaternion.LookRotation(-from);
		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		if (dig) Builder.Instance.Dig(centre); else Builder.Instance.touchBlock(centre);
		Host.Execute("frames 1");
	}

	[Fact]
	public void AnchoredBlocksHangOnTheirNeighbourAndFallWithIt() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			Vector3i stone = new Vector3i(20, 240, 20);
			Map.Instance.SetBlockAndRecompute(new BlockData(Map.Instance.GetBlockSet().GetBlock(EnumBlocks.Stone)), stone);
			Host.Execute("frames 1");

			Builder.Instance.SetSelectedBlock(EnumBlocks.Plant1);
			Touch(stone, Vector3.up);
			Touch(stone, Vector3.left);      // a plant only stands on a block
			Assert.Equal(EnumBlocks.Plant1, At(stone + Vector3i.up).GetBlockType());
			Assert.Equal(BlockDirection.Y_MINUS, Map.Instance.GetBlock(stone + Vector3i.up).GetDirection());
			Assert.Null(At(stone + Vector3i.left));

			Builder.Instance.SetSelectedBlock(EnumBlocks.Ladder);
			Touch(stone, Vector3.right);
			Assert.Equal(BlockDirection.X_MINUS, Map.Instance.GetBlock(stone + Vector3i.right).GetDirection());

			Touch(stone, Vector3.down, true);
			Assert.Null(At(stone));
			Assert.Null(At(stone + Vector3i.up));
			Assert.Null(At(stone + Vector3i.right));
		});
	}

	[Fact]
	public void StairsStackIntoTheirFullBlockAndWaterGivesWay() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			Vector3i stone = new Vector3i(20, 240, 20);
			BlockSet set = Map.Instance.GetBlockSet();
			Map.Instance.SetBlockAndRecompute(new BlockData(set.GetBlock(EnumBlocks.Stone)), stone);
			Map.Instance.SetBlockAndRecompute(new BlockData(set.GetBlock(EnumBlocks.Water)), stone + Vector3i.up);
			Host.Execute("frames 1");

			// The stair takes the water's cell: water may be replaced in place.
			Builder.Instance.SetSelectedBlock(EnumBlocks.StonePrism);
			Touch(stone, Vector3.up);
			Assert.Equal(EnumBlocks.StonePrism, At(stone + Vector3i.up).GetBlockType());
			// Only the same stair goes on a stair, and it makes the full block.
			Builder.Instance.SetSelectedBlock(EnumBlocks.Bricks);
			Touch(stone + Vector3i.up, Vector3.up);
			Assert.Null(At(stone + new Vector3i(0, 2, 0)));
			Builder.Instance.SetSelectedBlock(EnumBlocks.StonePrism);
			Touch(stone + Vector3i.up, Vector3.up);
			Assert.Equal(EnumBlocks.Stone, At(stone + Vector3i.up).GetBlockType());
			Assert.Null(At(stone + new Vector3i(0, 2, 0)));
			Assert.Equal(EnumBlocks.StonePrism, Builder.Instance.GetSelectedBlock().GetBlockType());
		});
	}
}
