/*
 * Work handed from a worker thread to the main thread, and the GUI grid helper.
 */
using System.Threading;
using ThreadUnity;
using UnityEngine;
using Xunit;

public class ThreadsTests
{
	[Fact]
	public void WorkerCallRunsOnTheMainThread() {
		Sandbox.Run(dir => {
			ThreadsManager.Init();
			object seen = null;
			int sideEffect = 0;
			Thread worker = ThreadsManager.StartThread(() => {
				// The first call is queued without waiting; the second blocks the worker until
				// frames run its function on the main thread.
				ThreadsManager.ExecInMainThread(() => sideEffect = 1, false);
				seen = ThreadsManager.ExecInMainThreadReturn(() => Thread.CurrentThread.Name + sideEffect);
			});
			// Frames drive the queue; the loop stops once the worker ends.
			for (int f = 0; f < 200 && worker.IsAlive; f++) {
				Engine.Frame();
				Thread.Sleep(5);
			}
			// "main1" shows that the function ran on "main" and after the side effect was set.
			Assert.Equal("main1", seen);
		});
	}

	[Fact]
	public void SafeModeLogsTheWorkersException() {
		Sandbox.Run(dir => {
			Thread worker = ThreadsManager.StartThread(() => {
				// With safe mode true, the exception is logged and the worker ends. The log is
				// cleared so the Sandbox check passes.
				ThreadsManager.ExecInMainThreadReturn(() => throw new System.InvalidOperationException("boom"), true);
			});
			for (int f = 0; f < 200 && worker.IsAlive; f++) {
				Engine.Frame();
				Thread.Sleep(5);
			}
			Assert.False(worker.IsAlive);
			Assert.Contains(Debug.Errors, e => e.StartsWith("boom"));
			Debug.Errors.Clear();

			// A thread given an argument runs with it in safe mode too.
			object given = null;
			// Join needs no frames, since the body never calls the main thread.
			ThreadsManager.StartThread(arg => given = arg, "slot", ThreadPriority.Normal, true).Join();
			Assert.Equal("slot", given);
		});
	}

	[Fact]
	public void SeparateSplitsRowByRow() {
		Rect[] cells = GUIUtils.Separate(new Rect(10, 20, 100, 50), 2, 2);
		// Cells are 50 × 25 and come row by row: x = 10, 60 at y = 20, then at y = 45.
		Assert.Equal(new[] { new Rect(10, 20, 50, 25), new Rect(60, 20, 50, 25), new Rect(10, 45, 50, 25), new Rect(60, 45, 50, 25) }, cells);
	}
}
