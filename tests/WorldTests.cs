/*
 * World generation, saving and loading: from the menu to play and back, and the rules the terrain
 * rests on (the biome bands, the surface blocks, the sea, the seed).
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Builds the slot folder path by plain concatenation, so the trailing slash lets callers
	/// append file names such as config.json directly.
	/// </summary>
	static string Slot0(string dir) { return dir + GameSetup.WorldsPath + "Slot0/"; }

	/// <summary>
	/// Turns the player's transform position into a block cell, which the tests use to look up
	/// blocks around the player.
	/// </summary>
	static Vector3i PlayerCell() {
		Vector3 p = CharacterInputController.Instance.transform.position;
		return new Vector3i(p);
	}

	[Fact]
	public void NewWorldIsPlayedStandingOnGeneratedGround() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			Vector3i cell = PlayerCell();
			// Map.limites spans 0 to 159 here, so a fresh world puts the player at cell 80 on both
			// horizontal axes.
			Assert.Equal(80, cell.x);
			Assert.Equal(80, cell.z);
			Assert.True(cell.y > 100);
			// Checks the block two cells under the player cell for ground or fluid, while the
			// player cell itself must be empty.
			BlockData ground = Map.Instance.GetBlock(cell + Vector3i.down + Vector3i.down);
			Assert.True(ground.IsSolid() || ground.IsFluid());
			Assert.True(Map.Instance.GetBlock(cell).IsEmpty());
			Assert.Equal(new Rect(0, 159, 159, 0), Map.limites);
			// The config file must exist in the slot folder right after play starts, holding at
			// least a position and a seed.
			string config = File.ReadAllText(Slot0(dir) + "config.json");
			Assert.Contains("position", config);
			Assert.Contains("seed", config);
			Assert.True(WorldGenerator.worldComplete);
			Assert.Contains("image CanvasInterfaceControls/JumpPad", Host.Execute("screen"));
		});
	}

	[Fact]
	public void PausingSavesAndTheWorldLoadsBackFromTheMenu() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			Vector3i cell = PlayerCell() + new Vector3i(3, 0, 0);
			Map.Instance.SetBlockAndRecompute(new BlockData(Map.Instance.GetBlockSet().GetBlock(EnumBlocks.Bricks)), cell);
			// The chunk holding the edited cell is passed to CheckForSave before pausing, and the
			// pause is then expected to have written that chunk's file.
			ChunkSaver.CheckForSave(Chunk.ToChunkPosition(cell));
			Vector3 position = CharacterInputController.Instance.transform.position;

			Host.Execute("click CanvasInterfaceControls/Pause");
			// One frame after the pause click, the preview image and the chunk file must already
			// be on disk.
			Host.Execute("frames 1");
			Assert.True(File.Exists(Slot0(dir) + "preview.jpg"));
			Assert.True(File.Exists(Slot0(dir) + Chunk.FileName(Chunk.ToChunkPosition(cell))));

			Host.Execute("click Canvas/PanelPause/MainMenu");
			// After 150 frames the game is expected to be in scene 1, the menu, with Slot0 showing
			// a 400x400 image.
			Host.Execute("frames 150");
			Assert.Equal(1, Engine.CurrentScene);
			Assert.Contains("image Canvas/WorldSlotContainer/Slot0: 400x400", Host.Execute("screen"));

			Sandbox.PlaySlot0();
			// After reloading, the brick edit and the exact player position must both come back
			// from the save.
			Assert.Equal(EnumBlocks.Bricks, Map.Instance.GetBlock(cell).block.GetBlockType());
			Assert.Equal(position, CharacterInputController.Instance.transform.position);
		});
	}

	[Fact]
	public void AnOldMapVersionStillLoads() {
		Sandbox.OnMainThread(dir => {
			Directory.CreateDirectory(Slot0(dir));
			// Writes a config with mapversion -1 and a 2 by 2 size before playing; loading must
			// keep the size, write version.txt and still produce ground above 90 at (16, 16).
			File.WriteAllText(Slot0(dir) + "config.json", "{\"seed\":{\"x\":\"5\",\"y\":\"7\"},\"sizex\":\"2\",\"sizez\":\"2\",\"mapversion\":\"-1\"}");
			Sandbox.Play(dir);
			Assert.Equal(2, WorldGenerator.SizeX);
			Assert.True(File.Exists(Slot0(dir) + "version.txt"));
			Assert.True(Map.Instance.GetMaxY(16, 16) > 90);
		});
	}

	[Fact]
	public void BiomeBandsFollowContinentHeightAndPrecipitation() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			BiomeSelector selector = BiomeSelector.Instance;
			float baseLine;
			// With these inputs the ocean biome is chosen and the out value reports a base line of
			// -14.
			Assert.IsType<TestOceanBiome>(selector.GetBiome(0.9f, 0.5f, -0.5f, out baseLine));
			Assert.Equal(-14, baseLine);
			// Several pairs differ only in the sign of the second value: 0.1 gives the dirty or
			// forest variant, and -0.1 gives the flat variant.
			Assert.IsType<TestDirtySeaBiome>(selector.GetBiome(0f, 0.1f, -0.2f));
			Assert.IsType<TestFlatSeaBiome>(selector.GetBiome(0f, -0.1f, -0.2f));
			Assert.IsType<TestDirtyCoastBiome>(selector.GetBiome(0f, 0.1f, 0f));
			Assert.IsType<TestDryCoastBiome>(selector.GetBiome(0f, 0f, -0.05f));
			Assert.IsType<TestForestBiome>(selector.GetBiome(-0.1f, 0.1f, 0.5f));
			Assert.IsType<TestFlatlandBiome>(selector.GetBiome(-0.1f, -0.1f, 0.5f));
			Assert.IsType<TestPreMountainBiome>(selector.GetBiome(0.2f, 0.1f, 0.5f));
			// A second value of exactly 0 falls on the dry side.
			Assert.IsType<TestPreMountainDryBiome>(selector.GetBiome(0.2f, 0f, 0.5f));
			Assert.IsType<TestMountainBiome>(selector.GetBiome(0.4f, 0.1f, 0.5f));
			Assert.IsType<TestMesetaBiome>(selector.GetBiome(0.4f, -0.1f, 0.5f));

			// Surface blocks by depth, and by height on the mountains.
			AbstractBiome flatland = selector.GetBiome(-0.1f, -0.1f, 0.5f);
			// The second argument is the depth: 0 gives grass and 1 gives dirt at height 120.
			Assert.Equal(EnumBlocks.Grass, flatland.GetSurfaceBlock(120, 0).block.GetBlockType());
			Assert.Equal(EnumBlocks.Dirt, flatland.GetSurfaceBlock(120, 1).block.GetBlockType());
			AbstractBiome mountain = selector.GetBiome(0.4f, 0.1f, 0.5f);
			// On mountains the height decides: 153 gives pure snow even at depth 3, while at 151
			// the surface is snow and stone lies below.
			Assert.Equal(EnumBlocks.PureSnow, mountain.GetSurfaceBlock(153, 3).block.GetBlockType());
			Assert.Equal(EnumBlocks.Snow, mountain.GetSurfaceBlock(151, 0).block.GetBlockType());
			Assert.Equal(EnumBlocks.Stone, mountain.GetSurfaceBlock(151, 1).block.GetBlockType());
			Assert.True(mountain.GetMaxHeight(0) >= 95);
		});
	}

	[Fact]
	public void SeaIsFilledWithWaterAndTheSameOffsetGivesTheSameTerrain() {
		Sandbox.OnMainThread(dir => {
			Sandbox.Play(dir);
			// Replaces the map limits so that generated columns 20 to 22 lie inside them.
			Map.limites = new Rect(0, 15, 400, 0);
			// A place far out at sea, where the continent noise is low.
			Vector2i sea = new Vector2i(0, 0);
			float baseLine = 0;
			// Steps through up to 400 points, (0,0), (97,131) and so on, and stops at the first
			// whose base line is -10 or lower. If none qualifies, the last point probed is used.
			for (int i = 0; i < 400 && baseLine > -10; i++) {
				sea = new Vector2i(i * 97, i * 131);
				BiomeSelector.Instance.GetBiome(sea.x, sea.y, out baseLine);
			}
			// Column 20 starts at world x 320, so this offset makes its first cell sample the
			// noise at sea.x.
			TerrainGenerator.noiseOffset = new Vector2i(sea.x - 20 * 16, sea.y);
			TerrainGenerator.GenerateColumn(20, 0, new List<int>());
			for (int x = 320; x < 336; x++) {
				for (int z = 0; z < 16; z++) {
					// Cells 320 to 335 are the 16 cells of column 20: at sea level each one must
					// be filled, and there must be no fluid one cell above.
					BlockData atSeaLevel = Map.Instance.GetBlock(x, TerrainGenerator.SEA_LEVEL, z);
					Assert.True(atSeaLevel.IsFluid() || atSeaLevel.IsSolid());
					Assert.False(Map.Instance.GetBlock(x, TerrainGenerator.SEA_LEVEL + 1, z).IsFluid());
				}
			}

			// The next column, with the offset moved back by its width, is the same terrain.
			TerrainGenerator.noiseOffset = new Vector2i(sea.x - 21 * 16, sea.y);
			// Column 21 starts at 336, and its offset is smaller by 16, so it samples the same
			// noise and its chunk at y index 6 must match column 20's.
			TerrainGenerator.GenerateColumn(21, 0, new List<int>());
			Assert.Equal(Map.Instance.GetChunk(new Vector3i(20, 6, 0)).blocks, Map.Instance.GetChunk(new Vector3i(21, 6, 0)).blocks);
			// An offset of sea.x + 500 samples elsewhere, so the blocks must differ.
			TerrainGenerator.noiseOffset = new Vector2i(sea.x + 500, sea.y);
			TerrainGenerator.GenerateColumn(22, 0, new List<int>());
			Assert.NotEqual(Map.Instance.GetChunk(new Vector3i(20, 6, 0)).blocks, Map.Instance.GetChunk(new Vector3i(22, 6, 0)).blocks);
		});
	}
}
