/*
 * Runs one background thread that performs Quartz drawing handed over by other threads. Execute
 * puts a ThreadedQuartzGraphics item in a single slot and returns an event the caller can wait on,
 * while Enqueue pushes paint cache items to be rasterized. The worker takes the Execute item
 * before any cache item, pops cache items newest first, and runs each under s_DrawingLock.
 * s_IsSleeping and s_HasPendingWork, guarded by s_QueueLock, keep a wake request from being lost
 * while the worker is going to sleep.
 */
using CoreGraphics;
using Nevron.Nov.Graphics;
using Nevron.Nov.UI;
using System;
using System.Linq;
using Nevron.Nov.Presentation;
using Nevron.Nov.DataStructures;
using AppKit;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Static class for threaded Cocoa drawing.
	/// </summary>
	internal static class NativeDrawingThread
	{
		static NativeDrawingThread()
		{
			s_WakeEvent = new System.Threading.AutoResetEvent(false);
			s_ExecutedEvent = new System.Threading.AutoResetEvent(false);

			s_Thread = new System.Threading.Thread(Run);
			// Background, so it does not keep the process alive.
			s_Thread.IsBackground = true;
			s_Thread.Priority = System.Threading.ThreadPriority.Highest;
			s_Thread.Start();
		}

		internal static System.Threading.AutoResetEvent Execute(ThreadedQuartzGraphics item)
		{
			System.Threading.Monitor.Enter(s_QueueLock);

			// There is one slot: a second Execute before the worker takes the first replaces it.
			s_PendingExecution = item;
			// Reset before signaling, so an earlier Set cannot release the new caller early.
			s_ExecutedEvent.Reset();
			if (s_IsSleeping)
			{
				s_WakeEvent.Set();
			}
			else
			{
				// The worker is awake and scanning; this flag makes it scan again instead of
				// sleeping when it finds nothing.
				s_HasPendingWork = true;
			}

			System.Threading.Monitor.Exit(s_QueueLock);
			return s_ExecutedEvent;
		}

		/// <summary>
		/// Take the item and push it onto the stack.
		/// </summary>
		/// <param name="cacheItem"></param>
		internal static void Enqueue(MacPaintCacheItem cacheItem)
		{
			System.Threading.Monitor.Enter(s_QueueLock);

			s_CacheItems.Push(cacheItem);
			if (s_IsSleeping)
			{
				s_WakeEvent.Set();
			}
			else
			{
				s_HasPendingWork = true;
			}

			System.Threading.Monitor.Exit(s_QueueLock);
		}

		/// <summary>
		/// Callers must pass the same skipLock to both methods so that each Enter is paired with an
		/// Exit.
		/// </summary>
		internal static void EnterDrawingLock(bool skipLock)
		{
			if (!skipLock)
			{
				System.Threading.Monitor.Enter(s_DrawingLock);
			}
		}

		internal static void ExitDrawingLock(bool skipLock)
		{
			if (!skipLock)
			{
				System.Threading.Monitor.Exit(s_DrawingLock);
			}
		}

		private static void Run()
		{
			// Loop forever
			while (true)
			{
				// Each pass is wrapped so that an exception from any step is discarded and the
				// worker keeps looping.
				try
				{
					// Take an item from the Stacks if the stack is not empty.
					MacPaintCacheItem cacheItem = null;
					ThreadedQuartzGraphics execItem = null;

					System.Threading.Monitor.Enter(s_QueueLock);
					s_IsSleeping = false;
					execItem = s_PendingExecution;
					if (execItem == null)
					{
						if (s_CacheItems.Count != 0)
						{
							cacheItem = s_CacheItems.Pop();
						}
					}
					else
					{
						s_PendingExecution = null;
					}
					System.Threading.Monitor.Exit(s_QueueLock);

					if (execItem != null)
					{
						System.Threading.Monitor.Enter(s_DrawingLock);
						try
						{
							execItem.RunCommands();
						}
						catch (Exception exc)
						{
							global::Nevron.Nov.NTrace.WriteException("Failed to threadedd execute a GDIP Threaded Graphics.", exc);
						}
						// Released before Set, so the waiting caller can take the drawing lock as
						// soon as it wakes.
						System.Threading.Monitor.Exit(s_DrawingLock);

						s_ExecutedEvent.Set();
						continue;
					}

					if (cacheItem != null)
					{
						System.Threading.Monitor.Enter(s_DrawingLock);
						try
						{
							cacheItem.Rasterize();
						}
						catch (Exception exc)
						{
							global::Nevron.Nov.NTrace.WriteException("Failed to threaded rasterize a GDIP Paint Cache Item.", exc);
						}
						System.Threading.Monitor.Exit(s_DrawingLock);

						continue;
					}

					// nothing left on the stack, if another thread has pushed while we were scanning, 
					// continue scanning the stack, otherwise put self to sleep.
					System.Threading.Monitor.Enter(s_QueueLock);

					// Checked under s_QueueLock against Execute and Enqueue: a request that
					// arrived during the scan is consumed here, and the loop scans again.
					if (s_HasPendingWork)
					{
						s_HasPendingWork = false;
					}
					else
					{
						s_WakeEvent.Reset();
						s_IsSleeping = true;
					}

					System.Threading.Monitor.Exit(s_QueueLock);

					if (s_IsSleeping)
					{
						s_WakeEvent.WaitOne();
					}
				}
				catch (Exception)
				{

				}
			}
		}

		private static NStack<MacPaintCacheItem> s_CacheItems = new NStack<MacPaintCacheItem>();
		private static object s_QueueLock = new object();
		private static object s_DrawingLock = new object();
		private static object s_SyncRoot = new object();
		private static ThreadedQuartzGraphics s_PendingExecution = null;
		private static object s_ExtraSyncRoot = new object();
		private static System.Threading.AutoResetEvent s_WakeEvent;
		private static System.Threading.AutoResetEvent s_ExecutedEvent;
		private static System.Threading.Thread s_Thread = null;
		/// <summary>
		/// If the thread scanning the stack is sleeping.
		/// </summary>
		private static bool s_IsSleeping = false;
		private static bool s_HasPendingWork = false;
	}
}
