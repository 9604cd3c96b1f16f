// Stands in for Apple's Foundation framework (the main run loop and main-thread calls) on this host.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	// The main thread's queue of work: NSApplication.Main runs it until the application terminates.
	// While no loop runs, work posted to the main thread runs at once on the caller's thread.
	internal static class MainLoop
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		static Thread mainThread;
		static int depth;

		public static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

		public static void Post (Action action)
		{
			if (depth == 0)
				action ();
			else
				queue.Add (action);
		}

		public static void Invoke (Action action)
		{
			if (depth == 0 || IsMainThread) {
				action ();
				return;
			}
			using (var done = new ManualResetEventSlim ()) {
				queue.Add (() => {
					try {
						action ();
					} finally {
						done.Set ();
					}
				});
				done.Wait ();
			}
		}

		// Runs queued work until stop answers true; loops nest, as modal sessions do.
		public static void Run (Func<bool> stop)
		{
			mainThread ??= Thread.CurrentThread;
			depth++;
			try {
				while (!stop ()) {
					if (queue.TryTake (out var action, 50))
						action ();
				}
			} finally {
				depth--;
			}
		}

		public static bool RunOnce ()
		{
			if (!queue.TryTake (out var action))
				return false;
			action ();
			return true;
		}
	}

	public partial class NSObject
	{
		public void InvokeOnMainThread (Action action) => MainLoop.Invoke (action);

		public void BeginInvokeOnMainThread (Action action) => MainLoop.Post (action);

		public static NSObject FromObject (object obj)
		{
			switch (obj) {
			case null: return null;
			case NSObject o: return o;
			case string s: return new NSString (s);
			case bool b: return new NSNumber (b);
			case int i: return new NSNumber (i);
			case long l: return new NSNumber (l);
			case float f: return new NSNumber (f);
			case double d: return new NSNumber (d);
			case DateTime dt: return (NSDate) dt;
			default: return new NSString (obj.ToString ());
			}
		}
	}
}
