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
				Debug.Errors.Clear();
				body(dir);
				// A script's exception is logged, as Unity does; none is expected.
				Assert.Empty(Debug.Errors);
			} catch (Exception e) {
				failure = e;
			}
		}, 16 * 1024 * 1024);
		main.Name = "main";
		main.Start();
		main.Join();
		if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
	}

	/// <summary>Runs a coroutine of the saver to its end, as the callers' single yield allows.</summary>
	public static void Drain(System.Collections.IEnumerator routine) {
		while (routine.MoveNext()) { }
	}
}
