/*
 * The map editor (L while playing): filling and emptying selections, copy and paste turned,
 * replacing, export and import of files, closing it; and the rules of its turned selections.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapEditorTests
{
	static Block BlockOf(EnumBlocks type) { return Map.Instance.GetBlockSet().GetBlock(type); }

	static EnumBlocks TypeAt(Vector3i cell) {
		Block b = Map.Instance.GetBlock(cell).block;
		return b == null ? EnumBlocks.Air : b.GetBlockType();
	}

	static void Set(Vector3i cell, EnumBlocks type, BlockDirection direction = BlockDirection.Z_PLUS) {
		Map.Instance.SetBlockAndRecompute(new BlockData(BlockOf(type), cell, direction), cell);
	}

	/// <summary>Puts a block in quick slot i, as picking it in the inventory does.</summary>
	static void Slot(int i, EnumBlocks type) {
		UIControl.Instance.ChangeFastInventorySelected(i);
		UIControl.Instance.OnClickBlock(BlockOf(type));
	}

	// A cell high over any terrain: the selections around it hold only what the tests put there.
	static readonly Vector3i T = new Vector3i(84, 235, 86);

	/// <summary>Hovers (flying) under cell, looking straight up at it and facing yaw.</summary>
	static void AimAt(Vector3i cell, float yaw) {
		CharacterInputController player = CharacterInputController.Instance;
		player.GetComponent<CharacterMotor>().flying = true;
		player.transform.position = cell - new Vector3(0, 20, 0);
		player.transform.rotation = Quaternion.Euler(0, yaw, 0);
		player.cameraPivot.localEulerAngles = new Vector3(-90, 0, 0);
		Host.Execute("frames 1");
	}

	/// <summary>Plays a new world, opens the editor with L and aims at T facing +z.</summary>
	static MapEditor Open(string dir) {
		Sandbox.Play(dir);
		Set(T, EnumBlocks.Stone);
		AimAt(T, 0);
		Host.Execute("key L");
		Host.Execute("frames 2");
		return Object.FindObjectOfType<MapEditor>();
	}

	static void Keys(params string[] keys) {
		foreach (string k in keys) {
			Host.Execute("key " + k);
			Host.Execute("frames 3");
		}
	}

	/// <summary>A click, then frames for the queued chunks to be relit, rebuilt and saved.</summary>
	static void Click(string button) {
		Host.Execute("button " + button);
		Host.Execute("frames 10");
	}

	/// <summary>How many cells of type lie in the box min..min+size grown by one on each side, and whether all of the box is.</summary>
	static int Count(Vector3i min, Vector3i size, EnumBlocks type, out bool full) {
		int n = 0;
		full = true;
		for (int x = min.x - 1; x <= min.x + size.x; x++)
			for (int y = min.y - 1; y <= min.y + size.y; y++)
				for (int z = min.z - 1; z <= min.z + size.z; z++) {
					bool inside = x >= min.x && x < min.x + size.x && y >= min.y && y < min.y + size.y && z >= min.z && z < min.z + size.z;
					bool match = TypeAt(new Vector3i(x, y, z)) == type;
					if (match) n++;
					if (inside && !match) full = false;
				}
		return n;
	}

	[Fact]
	public void RightClickFillsAndLeftClickEmptiesEachSelection() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			Slot(0, EnumBlocks.Bricks);
			Keys("Alpha2", "Tab", "Tab");
			Assert.Contains("Selection Toolbar", editor.statusBarText.text);
			// Facing +z, a box starts at the aimed cell and is centred across it.
			var cases = new (string[] keys, Vector3i min, Vector3i size)[] {
				(new[] { "Alpha1" }, T, new Vector3i(1, 1, 1)),
				(new[] { "Alpha2" }, T, new Vector3i(1, 16, 1)),
				(new[] { "Alpha3" }, T - new Vector3i(8, 0, 0), new Vector3i(16, 1, 1)),
				(new[] { "Alpha4" }, T, new Vector3i(1, 1, 16)),
				(new[] { "Alpha5" }, T - new Vector3i(8, 0, 0), new Vector3i(16, 1, 16)),
				(new[] { "Alpha6" }, T - new Vector3i(8, 0, 0), new Vector3i(16, 16, 1)),
				(new[] { "Alpha7" }, T, new Vector3i(1, 16, 16)),
				(new[] { "Alpha8" }, T - new Vector3i(8, 0, 0), new Vector3i(16, 16, 16)),
				(new[] { "Alpha1", "X", "O", "Y", "O", "O", "Z", "O" }, T - new Vector3i(1, 0, 0), new Vector3i(2, 3, 2)),
				// Move mode: X O O I moves the box one cell to the right.
				(new[] { "M", "X", "O", "O", "I" }, T, new Vector3i(2, 3, 2)),
				// C: a layer snapped to the chunk's lowest corner.
				(new[] { "C", "Alpha5" }, new Vector3i(80, 235, 80), new Vector3i(16, 1, 16)),
			};
			string chunkFile = dir + GameSetup.WorldsPath + "Slot0/" + Chunk.FileName(Chunk.ToChunkPosition(T));
			foreach (var c in cases) {
				Set(T, EnumBlocks.Stone);
				Keys(c.keys);
				bool full;
				Click("Fire2");
				Assert.Equal(c.size.x * c.size.y * c.size.z, Count(c.min, c.size, EnumBlocks.Bricks, out full));
				Assert.True(full);
				Assert.Contains(File.ReadAllLines(chunkFile), l => l.StartsWith("28,"));
				Click("Fire1");
				Assert.Equal(0, Count(c.min, c.size, EnumBlocks.Bricks, out full));
				Assert.Equal(EnumBlocks.Air, TypeAt(T));
			}
			Assert.DoesNotContain(File.ReadAllLines(chunkFile), l => l.StartsWith("28,"));
		});
	}

	/// <summary>A pattern 2 wide and 3 deep as seen facing forward from near-right: a prism facing forward there, a floor light near-left, bricks far-left.</summary>
	static void Pattern(Vector3i nearRight, Vector3i left, Vector3i forward, BlockDirection facing) {
		Set(nearRight, EnumBlocks.StonePrism, facing);
		Set(nearRight + left, EnumBlocks.Light, BlockDirection.Y_MINUS);
		Set(nearRight + left + forward + forward, EnumBlocks.Bricks, facing);
	}

	static void AssertPattern(Vector3i nearRight, Vector3i left, Vector3i forward, BlockDirection facing) {
		Assert.Equal(EnumBlocks.StonePrism, TypeAt(nearRight));
		Assert.Equal(facing, Map.Instance.GetBlock(nearRight).GetDirection());
		Assert.Equal(EnumBlocks.Light, TypeAt(nearRight + left));
		Assert.Equal(BlockDirection.Y_MINUS, Map.Instance.GetBlock(nearRight + left).GetDirection());
		Assert.Equal(EnumBlocks.Bricks, TypeAt(nearRight + left + forward + forward));
		Assert.Equal(EnumBlocks.Air, TypeAt(nearRight + forward));
	}

	[Fact]
	public void CopiedSelectionIsPastedTurnedToTheNewFacing() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			Pattern(T, Vector3i.left, Vector3i.forward, BlockDirection.Z_PLUS);
			Keys("X", "O", "Z", "O", "O");
			Click("Fire1");
			Assert.Equal("Selection copied", editor.statusBarText.text);
			// Exporting another selection leaves what was copied.
			Vector3i e = T + new Vector3i(10, 0, 0);
			Set(e, EnumBlocks.Stone);
			AimAt(e, 0);
			Keys("Alpha3");
			Click("Fire1");
			Host.Execute("type MapEditor(Clone)/Canvas/ExportFileName otra");
			Click("Fire1");
			Keys("Alpha1");
			// Facing +x elsewhere: forward is +x, left is +z.
			Vector3i u = T + new Vector3i(0, 0, -10);
			Set(u, EnumBlocks.Stone);
			AimAt(u, 90);
			Click("Fire2");
			AssertPattern(u, Vector3i.forward, Vector3i.right, BlockDirection.X_PLUS);
			AssertPattern(T, Vector3i.left, Vector3i.forward, BlockDirection.Z_PLUS);
		});
	}

	static string Row() {
		return string.Join(" ", Enumerable.Range(-2, 5).Select(i => TypeAt(T + new Vector3i(i, 0, 0))));
	}

	[Fact]
	public void ReplaceSwapsTheQuickSlotBlocksInsideTheSelectionInEachMode() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			Slot(0, EnumBlocks.Bricks);
			Slot(1, EnumBlocks.Stone);
			Set(T + Vector3i.left, EnumBlocks.Bricks);
			Set(T + new Vector3i(2, 0, 0), EnumBlocks.Bricks);
			Keys("Alpha5", "X", "O", "O");
			Host.Execute("frames 100"); // the size shown fades
			string[] modes = { "Bricks x Stone", "Stone x Bricks", "Air x Bricks", "Bricks x Air" };
			string[] rows = { "Air Stone Stone Air Bricks", "Air Bricks Bricks Air Bricks", "Air Bricks Bricks Bricks Bricks", "Air Air Air Air Bricks" };
			for (int mode = 0; mode < 4; mode++) {
				if (mode > 0) Keys("R");
				Assert.EndsWith(modes[mode], editor.statusBarText.text);
				Click("Fire1");
				Assert.Equal(rows[mode], Row());
			}
		});
	}

	static readonly string[] House = { "2,1,3", "46,4", "-1,0", "28,0", "88,0", "-1,0", "-1,0" };
	// The same with a lit lamp whose switch is outside: it keeps its line, with no switch.
	static readonly string[] HouseAndLamp = { "2,1,3", "46,4", "-1,0", "28,0", "88,0", "80,0,1", "-1,0" };

	[Fact]
	public void ExportWritesTheSelectionToTheFileNamedAsTyped() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			// Facing -x: forward is -x, left is -z.
			Pattern(T, Vector3i.back, Vector3i.left, BlockDirection.X_MINUS);
			AimAt(T, 270);
			Keys("X", "O", "Z", "O", "O", "Alpha3");
			Click("Fire1");
			Assert.Contains("input MapEditor(Clone)/Canvas/ExportFileName", Host.Execute("screen"));
			Assert.Equal(GameState.Pause, GameSetup.gameState);
			Host.Execute("type MapEditor(Clone)/Canvas/ExportFileName casa");
			Click("Fire1");
			Assert.Equal(House, File.ReadAllLines(dir + "/WorldBuild/exported/casa.dat"));
			Assert.Equal(GameState.Playing, GameSetup.gameState);
			Assert.DoesNotContain("ExportFileName", Host.Execute("screen"));

			Set(T + Vector3i.left, EnumBlocks.Lamp, BlockDirection.X_MINUS);
			Lamp lamp = Map.Instance.GetBlock(T + Vector3i.left).associatedObject.GetComponent<Lamp>();
			lamp.hasSwitch = true;
			lamp.complementPos = T + new Vector3i(0, 5, 0);
			Click("Fire1");
			Host.Execute("type MapEditor(Clone)/Canvas/ExportFileName lampara");
			Click("Fire1");
			Assert.Equal(HouseAndLamp, File.ReadAllLines(dir + "/WorldBuild/exported/lampara.dat"));
			// A file that can't be written is told.
			Directory.CreateDirectory(dir + "/WorldBuild/exported/otra.dat");
			Click("Fire1");
			Host.Execute("type MapEditor(Clone)/Canvas/ExportFileName otra");
			Click("Fire1");
			Assert.StartsWith("No se pudo exportar", editor.statusBarText.text);
		});
	}

	[Fact]
	public void ImportBuildsThePickedFilesBlocksDoorsLampsAndTreesAndMinusClosesTheEditor() {
		Sandbox.OnMainThread(dir => {
			Directory.CreateDirectory(dir + "/WorldBuild/exported");
			File.WriteAllLines(dir + "/WorldBuild/exported/casa.dat", House);
			// An open door opening clockwise, a lamp on, a tree in phase 3 of bucket 5.
			File.WriteAllLines(dir + "/WorldBuild/exported/cosas.dat", new[] { "3,1,1", "48,0,1,1", "80,0,1", "86,0,305" });
			MapEditor editor = Open(dir);
			AimAt(T, 180);
			Keys("Alpha4");
			string first = editor.statusBarText.text;
			Keys("V");
			Assert.NotEqual(first, editor.statusBarText.text);
			Keys("F");
			Assert.Equal(first, editor.statusBarText.text);
			if (!first.EndsWith("casa.dat")) Keys("V");
			Assert.EndsWith("import: casa.dat", editor.statusBarText.text);
			Click("Fire1");
			// Facing -z: forward is -z, left is +x.
			AssertPattern(T, Vector3i.right, Vector3i.back, BlockDirection.Z_MINUS);

			Keys("V");
			Vector3i u = T + new Vector3i(0, 0, -10);
			Set(u, EnumBlocks.Stone);
			AimAt(u, 0);
			Click("Fire1");
			Door door = Map.Instance.GetBlock(u + Vector3i.left).associatedObject.GetComponent<Door>();
			Assert.True(door.open && door.IsClockwiseOpening() && door.gameObject.activeSelf);
			Assert.Equal(EnumBlocks.PrefabExtension, TypeAt(u + Vector3i.left + Vector3i.up));
			Lamp lamp = Map.Instance.GetBlock(u).associatedObject.GetComponent<Lamp>();
			Assert.True(lamp.on && lamp.transform.GetChild(0).gameObject.activeSelf);
			GrowingTree tree = Map.Instance.GetBlock(u + Vector3i.right).associatedObject.GetComponent<GrowingTree>();
			Assert.Equal(300, tree.time);
			Assert.Equal(5, tree.posInArray);

			Keys("Minus");
			Assert.Null(Object.FindObjectOfType<MapEditor>());
			Assert.DoesNotContain("MapEditor", Host.Execute("screen"));
		});
	}

	[Fact]
	public void ImportWithNothingExportedSaysSoAndBuildsNothing() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			Keys("Alpha4");
			Assert.EndsWith("import: no files exported", editor.statusBarText.text);
			Click("Fire1");
			Keys("V");
			Assert.EndsWith("import: no files exported", editor.statusBarText.text);
			bool full;
			Assert.Equal(7 * 7 * 7 - 1, Count(T - new Vector3i(2, 2, 2), new Vector3i(5, 5, 5), EnumBlocks.Air, out full));
			Assert.Equal(EnumBlocks.Stone, TypeAt(T));
		});
	}

	[Fact]
	public void TurnedSelectionsStartAtTheAimAndMapBackToTheReference() {
		Sandbox.OnMainThread(dir => {
			MapEditor editor = Open(dir);
			Keys("X", "O", "Z", "O", "O");
			// The box (2 wide, 3 deep) runs forward from the aimed cell, from one cell to its left.
			foreach (int yaw in new[] { 0, 90, 180, 270 }) {
				AimAt(T, yaw);
				Vector3 f = Quaternion.Euler(0, yaw, 0) * Vector3.forward, l = Quaternion.Euler(0, yaw, 0) * Vector3.left;
				Vector3 a = (Vector3)T + l, b = (Vector3)T + 2 * f;
				Vector3[] points = GameObject.Find("MapEditor(Clone)").transform.Find("Selection/Square2").GetComponent<LineRenderer>().points;
				Assert.Equal(Mathf.Min(a.x, b.x) - 0.5f, points.Min(p => p.x), 3);
				Assert.Equal(Mathf.Max(a.x, b.x) + 0.5f, points.Max(p => p.x), 3);
				Assert.Equal(Mathf.Min(a.z, b.z) - 0.5f, points.Min(p => p.z), 3);
				Assert.Equal(Mathf.Max(a.z, b.z) + 0.5f, points.Max(p => p.z), 3);
				Assert.Equal(T.y - 0.5f, points.Min(p => p.y), 3);
			}
			Vector3i size = new Vector3i(2, 1, 3);
			foreach (BlockDirection d in new[] { BlockDirection.Z_PLUS, BlockDirection.X_PLUS, BlockDirection.Z_MINUS, BlockDirection.X_MINUS }) {
				Vector3i turned = d == BlockDirection.X_PLUS || d == BlockDirection.X_MINUS ? new Vector3i(3, 1, 2) : size;
				for (int x = 0; x < turned.x; x++)
					for (int z = 0; z < turned.z; z++) {
						Vector3i r = editor.currentPositionToReference(x, 0, z, turned, d);
						Assert.InRange(r.x, 0, size.x - 1);
						Assert.InRange(r.z, 0, size.z - 1);
						Assert.Equal(new Vector3i(x, 0, z), editor.referencePositionToCurrent(r.x, 0, r.z, size, d));
					}
			}
		});
	}
}
