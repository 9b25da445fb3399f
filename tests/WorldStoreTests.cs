/*
 * The world-slot store and the conversion of old chunk files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldStoreTests
{
	static string SlotPath(int slot) { return GameSetup.SDCardPath + GameSetup.WorldsPath + "Slot" + slot + "/"; }

	static List<World> ListWorlds() {
		List<World> worlds = new List<World>();
		// Drain runs the listing coroutine to its end, filling the list.
		Sandbox.Drain(MapSaverFactory.GetMapSaver().GetWorlds(worlds));
		return worlds;
	}

	[Fact]
	public void SavedWorldReadsBackIsListedAndDeleted() {
		Sandbox.Run(dir => {
			IMapSaver saver = MapSaverFactory.GetMapSaver();
			GameSetup.CurrentWorld = new World(2, true, 10, 10, SlotPath(2), null);
			WorldGenerator.SizeX = 12;
			WorldGenerator.SizeZ = 7;
			Sandbox.Drain(saver.SaveWorld(new Vector2i(5, -3)));
			Texture2D shot = new Texture2D(4, 3);
			Sandbox.Drain(saver.SaveScreenShot(GameSetup.CurrentWorld, shot));

			// The sizes are zeroed and the flag reset, so the asserts show the load read them from
			// the file.
			WorldGenerator.SizeX = 0;
			WorldGenerator.SizeZ = 0;
			TerrainGenerator.finishSaveLoadWorld = false;
			Sandbox.Drain(saver.LoadWorld());
			Assert.Equal(new Vector2i(5, -3), TerrainGenerator.noiseOffset);
			Assert.Equal(12, WorldGenerator.SizeX);
			Assert.Equal(7, WorldGenerator.SizeZ);
			Assert.True(TerrainGenerator.finishSaveLoadWorld);
			Assert.True(MapVersionTransform.Complete);

			List<World> worlds = ListWorlds();
			Assert.Equal(Enumerable.Range(0, 8), worlds.Select(w => w.slot));
			// Only slot 2, the one saved, is not new.
			Assert.Equal(new[] { true, true, false, true, true, true, true, true }, worlds.Select(w => w.isNew));
			Assert.Equal(12, worlds[2].sizeX);
			Assert.Equal(7, worlds[2].sizeZ);
			Assert.Equal(4, worlds[2].image.texture.width);
			Assert.Equal(3, worlds[2].image.texture.height);

			Assert.False(saver.ChunkFileExists(new Vector3i(3, 0, -2)));
			// ChunkFileExists looks for "x_y_z.dat" in the current world's slot folder.
			File.WriteAllText(SlotPath(2) + "3_0_-2.dat", "-1,0");
			Assert.True(saver.ChunkFileExists(new Vector3i(3, 0, -2)));

			Sandbox.Drain(saver.DeleteWorld(worlds[2]));
			Assert.False(Directory.Exists(SlotPath(2)));
			Assert.All(ListWorlds(), w => Assert.True(w.isNew));

			// A chunk that can't be written is told, not passed over.
			Sandbox.Drain(saver.SaveChunk("3_0_-2.dat", "-1,0"));
			Assert.Contains(Debug.Errors, e => e.Contains("3_0_-2.dat"));
			Debug.Errors.Clear();
		});
	}

	[Fact]
	public void SlotWithoutConfigHasTheDefaultSize() {
		Sandbox.Run(dir => {
			Directory.CreateDirectory(SlotPath(5));
			World world = ListWorlds()[5];
			Assert.False(world.isNew);
			// A slot folder with no config gets worldSizes[1] and no image.
			Assert.Equal(WorldGenerator.worldSizes[1].x, world.sizeX);
			Assert.Equal(WorldGenerator.worldSizes[1].y, world.sizeZ);
			Assert.Null(world.image);
		});
	}

	static void WriteOldChunk(string folder, string name, Dictionary<string, string> cells) {
		List<string> all = new List<string>();
		// The "_b.txt" file has one line per cell of the 16 × 16 × 16 chunk, 4096 in all.
		for (int i = 0; i < 16; i++)
			for (int j = 0; j < 16; j++)
				for (int k = 0; k < 16; k++)
					all.Add(i + "," + j + "," + k + ",nil,nil");
		File.WriteAllLines(folder + name + "_b.txt", all);
		File.WriteAllLines(folder + name + ".txt", cells.Select(c => c.Key + "," + c.Value));
	}

	[Fact]
	public void OldChunkPairsBecomeDatFiles() {
		Sandbox.Run(dir => {
			string folder = SlotPath(0);
			Directory.CreateDirectory(folder);
			GameSetup.CurrentWorld = new World(0, false, 10, 10, folder, null);
			WriteOldChunk(folder, "0_0_0", new Dictionary<string, string> {
				{ "0,0,0", "Door,X_PLUS,True,False" },
				{ "0,1,0", "Door,X_PLUS,False,True" },
				{ "0,0,1", "Lamp,Z_MINUS,3,4,5,True" },
				{ "0,0,2", "RedStone,Y_PLUS" },
				{ "0,0,3", "Switch,Z_PLUS,1,2,3" },
				{ "0,0,4", "Joya,Z_PLUS" },
			});
			// Three empty neighbours are written; each becomes an all-air chunk.
			for (int x = 1; x < 4; x++) WriteOldChunk(folder, x + "_0_0", new Dictionary<string, string>());
			// Version 0 is what the transform starts converting from.
			TerrainGenerator.Version = 0;

			new GameObject().AddComponent<MapVersionTransform>();
			Assert.False(MapVersionTransform.Complete);
			for (int f = 0; f < 20 && !MapVersionTransform.Complete; f++) Engine.Frame();

			Assert.True(MapVersionTransform.Complete);
			Assert.Equal(2, TerrainGenerator.Version);
			Assert.Equal("2", File.ReadAllText(folder + "version.txt").Trim());
			string[] lines = File.ReadAllLines(folder + "0_0_0.dat");
			Assert.Equal(4096, lines.Length);
			Assert.Equal("48,1,1,0", lines[0]);
			// The upper half of a door is dropped by the second pass.
			Assert.Equal("-1,0", lines[16]);
			Assert.Equal("80,2,1,3,4,5", lines[1]);
			Assert.Equal("42,5", lines[2]);
			Assert.Equal("81,0,1,2,3", lines[3]);
			// An old name that no kind of block has any more becomes air.
			Assert.Equal("-1,0", lines[4]);
			// Four cells remain: the lower door, the lamp, the RedStone and the switch.
			Assert.Equal(4096 - 4, lines.Count(l => l == "-1,0"));
			Assert.All(File.ReadAllLines(folder + "3_0_0.dat"), l => Assert.Equal("-1,0", l));

			Assert.NotNull(Object.FindObjectOfType<MapVersionTransform>());
			Engine.Frames(60);
			// The transform destroys its own object within 60 frames of completing.
			Assert.Null(Object.FindObjectOfType<MapVersionTransform>());

			// Converted once: another transform keeps the chunks as they were since saved.
			File.WriteAllText(folder + "3_0_0.dat", "1,0");
			new GameObject().AddComponent<MapVersionTransform>();
			for (int f = 0; f < 20 && !MapVersionTransform.Complete; f++) Engine.Frame();
			Assert.True(MapVersionTransform.Complete);
			// Version 2 is recorded, so this run leaves the edited file as it is.
			Assert.Equal("1,0", File.ReadAllText(folder + "3_0_0.dat"));
		});
	}

	[Fact]
	public void NegativeMapVersionStartsTheTransform() {
		Sandbox.Run(dir => {
			GameSetup.CurrentWorld = new World(1, true, 10, 10, SlotPath(1), null);
			Sandbox.Drain(MapSaverFactory.GetMapSaver().SaveWorld(new Vector2i(1, 1)));
			// Only the version in the saved config is changed, to -1.
			File.WriteAllText(SlotPath(1) + "config.json", File.ReadAllText(SlotPath(1) + "config.json").Replace("\"mapversion\":\"0\"", "\"mapversion\":\"-1\""));

			Sandbox.Drain(MapSaverFactory.GetMapSaver().LoadWorld());
			Assert.Equal(-1, TerrainGenerator.Version);
			// Loading that version starts the transform, which completes within two frames and
			// writes version.txt.
			Assert.False(MapVersionTransform.Complete);
			Engine.Frames(2);
			Assert.True(MapVersionTransform.Complete);
			Assert.True(File.Exists(SlotPath(1) + "version.txt"));
		});
	}
}
