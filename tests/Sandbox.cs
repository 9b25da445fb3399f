/*
 * Test support: each test is one run of the program on its own data folder, on a thread named
 * "main" as Unity's main thread is (ThreadsManager tells the main thread by that name).
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Sandbox
{
	/// <summary>A fresh data folder whose path has no underscore (chunk names are split on '_').</summary>
	public static string NewDataFolder() {
		string dir = Path.Combine(Path.GetTempPath(), "gametests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Runs body on a thread named "main" after a clean start of the stand-in engine.</summary>
	public static void Run(Action<string> body) {
		OnMainThread(dir => {
			Engine.Reset();
			Application.persistentDataPath = dir;
			new GameObject("GameSetup").AddComponent<GameSetup>().SetSDCardPath(dir);
			body(dir);
		});
	}

	/// <summary>Runs body on a thread named "main" with a new data folder.</summary>
	public static void OnMainThread(Action<string> body) {
		string dir = NewDataFolder();
		Exception failure = null;
		Thread main = new Thread(() => {
			try {
				// A new start of the program: the thread manager has not run yet.
				typeof(ThreadUnity.ThreadsManager).GetField("alreadyInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
				// Nor has the map editor been opened.
				MapEditor.enabled = MapEditor.pausePlayer = MapEditor.disableBlocksBar = false;
				// Every new world of the tests is the same one, so a run never meets a world of
				// sea alone, and a failure can be run again.
				UnityEngine.Random.seed = 1;
				Debug.Errors.Clear();
				body(dir);
				// A script's exception is logged, as Unity does; none is expected.
				Assert.Empty(Debug.Errors);
			} catch (Exception e) {
				failure = e;
			} finally {
				// A world still being built: its worker stops at its next look at the flag, once
				// the frames have run what it waits for on the main thread.
				WorldGenerator.ExecuteBuildingThread = false;
				try { Engine.Frames(5); } catch (Exception) { }
			}
		}, 16 * 1024 * 1024);
		main.Name = "main";
		main.Start();
		main.Join();
		if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
	}

	/// <summary>
	/// Starts the program, picks world slot 0 in the menu (a new world unless the data folder holds
	/// one) and runs frames until the game is being played.
	/// </summary>
	public static void Play(string dir, bool pc = true) {
		Host.Start(dir, pc, 0);
		Host.Execute("frames 3");
		PlaySlot0();
	}

	/// <summary>
	/// Plays slot 0 holding a saved world of size × size chunks, generated anew from a fixed seed
	/// whose land runs down to the sea, with the player above its centre: quicker than a new
	/// world, and the same land every time.
	/// </summary>
	public static void PlaySaved(string dir, int size, bool pc = true) {
		Directory.CreateDirectory(dir + GameSetup.WorldsPath + "Slot0");
		File.WriteAllText(dir + GameSetup.WorldsPath + "Slot0/config.json", "{\"seed\":{\"x\":\"-39016\",\"y\":\"-12568\"},\"sizex\":\"" + size + "\",\"sizez\":\"" + size
			+ "\",\"mapversion\":\"0\",\"position\":{\"x\":\"" + size * 8 + "\",\"y\":\"130\",\"z\":\"" + size * 8 + "\"},\"rotation\":{\"w\":\"1\"}}");
		Play(dir, pc);
	}

	/// <summary>From the main menu, picks world slot 0 and runs frames until it is being played.</summary>
	public static void PlaySlot0() {
		Host.Execute("click Canvas/WorldSlotContainer/Slot0");
		// The world is built on a worker thread: its time depends on the machine, not on frames.
		DateTime end = DateTime.Now.AddMinutes(2);
		while (DateTime.Now < end && (Engine.CurrentScene != 2 || GameSetup.gameState != GameState.Playing)) {
			Engine.Frame();
			if (GameSetup.gameState == GameState.Loading) Thread.Sleep(1);
		}
		Assert.Equal(GameState.Playing, GameSetup.gameState);
	}

	/// <summary>Runs a coroutine of the saver to its end, as the callers' single yield allows.</summary>
	public static void Drain(System.Collections.IEnumerator routine) {
		while (routine.MoveNext()) { }
	}
}
