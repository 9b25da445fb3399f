/*
 * One call that a worker thread hands to Unity's main thread through ThreadsManager's queue.
 * ThreadsManager queues the action before it calls Init, so ExecuteDispatch (run by
 * ThreadsManager.Update on the main thread) may start first: it then waits for Init to hand over
 * the call instead of losing it. Init blocks the worker until the call has run when asked to wait
 * or when a value is returned, and gives back that value. In safe mode an exception thrown by the
 * call is logged; otherwise it is rethrown to the waiting worker, or on the main thread when nobody
 * waits.
 */
namespace ThreadUnity
{
	using System;
	using System.Runtime.ExceptionServices;
	using System.Threading;

	public class ExecInMainThreadAction
	{
		/// <summary>
		/// Guards every field below; Monitor.Wait/PulseAll on it signal both hand-overs (call given,
		/// call run).
		/// </summary>
		private readonly object sync = new object();
		private Func<object> call;
		private bool waitForExecution;
		private bool safeMode;
		private bool initialized;
		private bool executed;
		private object result;
		private ExceptionDispatchInfo error;

		public void Init(ThreadDispatchDelegate dispatchCall, bool waitForExecution, bool safeMode)
		{
			Submit(() => { dispatchCall(); return null; }, waitForExecution, safeMode);
		}

		public void Init(ThreadDispatchDelegateArg dispatchCall, object dispatchArgumentParameter, bool waitForExecution, bool safeMode)
		{
			Submit(() => { dispatchCall(dispatchArgumentParameter); return null; }, waitForExecution, safeMode);
		}

		/// <summary>
		/// Always waits, since the caller needs the value; null after a safe-mode exception.
		/// </summary>
		public object Init(ThreadDispatchDelegateReturn dispatchCall, bool safeMode)
		{
			return Submit(() => dispatchCall(), true, safeMode);
		}

		public object Init(ThreadDispatchDelegateArgReturn dispatchCall, object dispatchArgumentParameter, bool safeMode)
		{
			return Submit(() => dispatchCall(dispatchArgumentParameter), true, safeMode);
		}

		/// <summary>
		/// Main thread: runs the call, waiting first for Init if the worker has not handed it over yet.
		/// </summary>
		public void ExecuteDispatch()
		{
			Func<object> callToRun;
			bool safe;
			bool someoneWaits;
			lock (sync)
			{
				while (!initialized)
				{
					Monitor.Wait(sync);
				}
				callToRun = call;
				safe = safeMode;
				someoneWaits = waitForExecution;
			}

			// Runs outside the lock, so the call itself never holds up Init's bookkeeping.
			object value = null;
			ExceptionDispatchInfo failure = null;
			try
			{
				value = callToRun();
			}
			catch (Exception e)
			{
				if (safe)
				{
					UnityEngine.Debug.LogError(e.Message + e.StackTrace + "\n\n");
				}
				else
				{
					failure = ExceptionDispatchInfo.Capture(e);
				}
			}

			lock (sync)
			{
				result = value;
				error = failure;
				executed = true;
				Monitor.PulseAll(sync);
			}

			// Nobody waits for a fire-and-forget call, so its exception surfaces here, on the main
			// thread, as it would had the call been made there.
			if (failure != null && !someoneWaits)
			{
				failure.Throw();
			}
		}

		/// <summary>
		/// Worker side: hands the call over, then, when waiting, blocks until ExecuteDispatch has run
		/// it and returns its value or rethrows its exception.
		/// </summary>
		private object Submit(Func<object> callToRun, bool wait, bool safe)
		{
			lock (sync)
			{
				call = callToRun;
				waitForExecution = wait;
				safeMode = safe;
				initialized = true;
				Monitor.PulseAll(sync);

				if (!wait)
				{
					return null;
				}
				while (!executed)
				{
					Monitor.Wait(sync);
				}
				if (error != null)
				{
					error.Throw();
				}
				return result;
			}
		}
	}
}
