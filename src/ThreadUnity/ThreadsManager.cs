/*
 * Runs code on background threads and routes calls back to Unity's main thread through a shared
 * queue. Init is called first by every public method. It names the calling thread "main" and
 * creates one persistent scene object that holds the queue. Later calls compare the current
 * thread's name with "main" to decide whether to run a call at once or to enqueue it. Worker
 * threads add ExecInMainThreadAction entries under a lock on the list, and Update removes and runs
 * the oldest entry once per frame.
 */
namespace ThreadUnity
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Threading;

	public class ThreadsManager : MonoBehaviour
	{
		/// <summary>
		/// Single scene component whose queue every ExecInMainThread call from a worker thread
		/// uses; set once by Init.
		/// </summary>
		static private ThreadsManager Instance;
		/// <summary>
		/// Pending main-thread calls in arrival order; the list object itself is the lock shared by
		/// worker threads and Update.
		/// </summary>
		private List<ExecInMainThreadAction> executeListActions = new List<ExecInMainThreadAction>();



		/// <summary>
		/// Static, so the setup in Init runs once for the life of the static state, even across
		/// scene loads.
		/// </summary>
		private static bool alreadyInit = false;
		private static List<Thread> startedThreads = new List<Thread>();


		private void Update()
		{
			// Takes at most one entry per frame, so ten queued calls need ten frames to drain.
			if (executeListActions.Count > 0)
			{
				ExecInMainThreadAction action = null;
				lock (executeListActions)
				{
					action = executeListActions[0];
					executeListActions.RemoveAt(0);
				}


				// The call runs after the lock is released, so worker threads can keep enqueuing
				// while it executes.
				if (action != null)
				{
					action.ExecuteDispatch();
				}
			}

		}





		/// <summary>
		/// PUBLIC
		/// Init class
		/// </summary>
		public static void Init()
		{
			if (!alreadyInit)
			{
				startedThreads.Clear();
				alreadyInit = true;

				// Precondition: the first Init call must come from Unity's main thread, because
				// this name is what every later call checks to know whether it is on the main
				// thread.
				if (Thread.CurrentThread.Name == null)
				{
					Thread.CurrentThread.Name = "main";
				}



				if (Instance == null)
				{
					var container = new GameObject();
					container.name = "ThreadsManager";
					Instance = container.AddComponent<ThreadsManager>();

					// Keeps the queue's host alive across scene changes so queued calls keep being
					// processed.
					DontDestroyOnLoad(container);
				}

			}

		}





		/// <summary>
		/// PUBLIC 
		/// Start thread with priority
		/// 
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static Thread StartThread(ThreadStart targetMethod, ThreadPriority priority = ThreadPriority.Normal, bool safeMode = false)
		{
			Init();

			Thread targetThread = null;
			// TryCatch ignore errors.
			// Avoid threading crashes, game will continue. 

			if (safeMode)
			{
				// In safe mode the target runs inside a wrapper delegate that logs the exception
				// message and stack trace instead of letting the exception go unhandled on the
				// thread.
				targetThread = new Thread(
				delegate ()
				{
					try
					{
						targetMethod();
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogError(e.Message + e.StackTrace + "\n\n");
					}
				});
			}
			else
			{
				// Without safeMode, an exception thrown by targetMethod is left unhandled on the
				// worker thread.
				targetThread = new Thread(targetMethod);
			}

			targetThread.Priority = priority;
			targetThread.Start();


			return targetThread;
		}

		/// <summary>
		/// PUBLIC
		/// Start thread with priority
		/// 
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static Thread StartThread(ParameterizedThreadStart targetMethod, object threadParameter, ThreadPriority priority = ThreadPriority.Normal, bool safeMode = false)
		{
			Init();

			Thread targetThread = null;
			// TryCatch ignore errors.
			// Avoid threading crashes, game will continue. 

			if (safeMode)
			{
				targetThread = new Thread(
				delegate (object parameter)
				{
					try
					{
						targetMethod(parameter);
					}
					catch (Exception e)
					{
						UnityEngine.Debug.LogError(e.Message + e.StackTrace + "\n\n");
					}
				});
			}
			else
			{
				targetThread = new Thread(targetMethod);
			}

			targetThread.Priority = priority;
			targetThread.Start(threadParameter);

			return targetThread;
		}






		/// <summary>
		/// PUBLIC
		/// Execute method in main thread wait for return (if not in main). 
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static void ExecInMainThread(ThreadDispatchDelegate dispatchCall, bool waitForExecution = true, bool safeMode = false)
		{
			Init();

			// A call made from the thread Init named runs immediately, and waitForExecution has no
			// effect there.
			if (Thread.CurrentThread.Name == "main")
			{
				if (safeMode)
				{
					try
					{
						dispatchCall();
					}
					catch (Exception e)
					{
						// This nested call is already on the main thread, so the message is logged
						// at once rather than queued.
						ExecInMainThread(
						new ThreadDispatchDelegate(() =>
						{
							UnityEngine.Debug.Log(e.Message + e.StackTrace);
						}), false, false);
					}
				}
				else
				{
					dispatchCall();
				}
			}
			else
			{
				// From any other thread, the call is wrapped in an action and queued, then the
				// action receives its delegate and options; Update runs it on a later frame.
				var newAction = new ExecInMainThreadAction();
				lock (Instance.executeListActions)
				{
					Instance.executeListActions.Add(newAction);
				}
				newAction.Init(dispatchCall, waitForExecution, safeMode);
			}
		}

		/// <summary>
		/// PUBLIC
		/// Execute method (argument) in main thread wait for return (if not in main). 
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static void ExecInMainThread(ThreadDispatchDelegateArg dispatchCall, object dispatchArgumentParameter, bool waitForExecution = true, bool safeMode = false)
		{
			Init();

			if (Thread.CurrentThread.Name == "main")
			{
				if (safeMode)
				{
					try
					{
						dispatchCall(dispatchArgumentParameter);
					}
					catch (Exception e)
					{
						ExecInMainThread(
						new ThreadDispatchDelegate(() =>
						{
							UnityEngine.Debug.Log(e.Message + e.StackTrace);
						}), false, false);
					}
				}
				else
				{
					dispatchCall(dispatchArgumentParameter);
				}
			}
			else
			{
				var newAction = new ExecInMainThreadAction();
				lock (Instance.executeListActions)
				{
					Instance.executeListActions.Add(newAction);
				}
				newAction.Init(dispatchCall, dispatchArgumentParameter, waitForExecution, safeMode);
			}
		}

		/// <summary>
		/// PUBLIC
		/// Execute method in main thread with return value. 
		/// Returns delegate called code
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static object ExecInMainThreadReturn(ThreadDispatchDelegateReturn dispatchCall, bool safeMode = false)
		{
			Init();

			if (Thread.CurrentThread.Name == "main")
			{
				if (safeMode)
				{
					try
					{
						return dispatchCall();
					}
					catch (Exception e)
					{
						ExecInMainThread(
						new ThreadDispatchDelegate(() =>
						{
							UnityEngine.Debug.Log(e.Message + e.StackTrace);
						}), false, false);
					}
				}
				else
				{
					return dispatchCall();
				}
			}
			else
			{
				var newAction = new ExecInMainThreadAction();
				lock (Instance.executeListActions)
				{
					Instance.executeListActions.Add(newAction);
				}
				// The caller receives whatever the action's Init returns for the queued call.
				return newAction.Init(dispatchCall, safeMode);
			}

			// Reached only when safe mode caught an exception on the main thread, so the caller
			// gets null.
			return null;
		}

		/// <summary>
		/// PUBLIC
		/// Execute method in main thread with return value. 
		/// Returns delegate called code
		/// "safeMode" : thread will ignore all errors and exceptions (will not crash the entire game). 
		/// </summary>
		public static object ExecInMainThreadReturn(ThreadDispatchDelegateArgReturn dispatchCall, object dispatchArgumentParameter, bool safeMode = false)
		{
			Init();

			if (Thread.CurrentThread.Name == "main")
			{
				if (safeMode)
				{
					try
					{
						return dispatchCall(dispatchArgumentParameter);
					}
					catch (Exception e)
					{
						ExecInMainThread(
						new ThreadDispatchDelegate(() =>
						{
							UnityEngine.Debug.Log(e.Message + e.StackTrace);
						}), false, false);
					}
				}
				else
				{
					return dispatchCall(dispatchArgumentParameter);
				}
			}
			else
			{
				var newAction = new ExecInMainThreadAction();
				lock (Instance.executeListActions)
				{
					Instance.executeListActions.Add(newAction);
				}
				return newAction.Init(dispatchCall, dispatchArgumentParameter, safeMode);
			}

			// As above, null is returned only after a safe-mode call on the main thread threw.
			return null;
		}
	}
}
