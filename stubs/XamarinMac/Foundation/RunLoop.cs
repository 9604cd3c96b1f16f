// Stands in for Apple's Foundation framework (the main run loop, timers, main-thread calls) on this host.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	// The main thread's queue of work: NSApplication.Main runs it until the application terminates.
	// While no loop runs, work posted to the main thread runs at once on the caller's thread, but
	// once the application launches it waits for the loop, as it waits for the run loop on a Mac.
	internal static class MainLoop
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		static Thread mainThread;
		static int depth;
		static bool launched;

		// The application launches on this thread (true) or has ended (false); while it runs, the
		// main thread's synchronization context posts to this loop, as AppKit's does to the run loop.
		public static void Launch (bool start)
		{
			mainThread = Thread.CurrentThread;
			launched = start;
			SynchronizationContext.SetSynchronizationContext (start ? new Context () : null);
		}

		sealed class Context : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) => MainLoop.Post (() => d (state));

			public override void Send (SendOrPostCallback d, object state) => Invoke (() => d (state));

			public override SynchronizationContext CreateCopy () => this;
		}

		public static bool IsMainThread => mainThread == null || Thread.CurrentThread == mainThread;

		public static void Post (Action action)
		{
			if (depth == 0 && !launched)
				action ();
			else
				queue.Add (action);
		}

		public static void Invoke (Action action)
		{
			if (depth == 0 && !launched || IsMainThread) {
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

		// Work from another thread that waits in the queue for a loop to run it, as an input source waits for the run loop.
		public static void Queue (Action action) => queue.Add (action);

		// Runs queued work until stop answers true; loops nest, as modal sessions do. The thread that runs the outermost
		// loop is the main thread.
		public static void Run (Func<bool> stop)
		{
			if (depth == 0)
				mainThread = Thread.CurrentThread;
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

		// Runs the next piece of queued work, waiting for it until the limit.
		public static bool RunOne (DateTime limitUtc)
		{
			if (depth == 0)
				mainThread = Thread.CurrentThread;
			var wait = limitUtc - DateTime.UtcNow;
			depth++;
			try {
				if (!queue.TryTake (out var action, wait > TimeSpan.FromMilliseconds (int.MaxValue) ? Timeout.Infinite : Math.Max (0, (int) wait.TotalMilliseconds)))
					return false;
				action ();
				return true;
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

		public void Invoke (Action action, double delay) => NSTimer.CreateScheduledTimer (delay, _ => action ());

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

namespace Foundation
{
	public enum NSRunLoopMode
	{
		Default,
		Common,
		EventTracking,
		ModalPanel,
	}

	[Register ("NSRunLoop", true)]
	public class NSRunLoop : NSObject
	{
		public static readonly NSString NSDefaultRunLoopMode = new NSString ("kCFRunLoopDefaultMode");

		public static NSRunLoop Current { get; } = new NSRunLoop ();

		public static NSRunLoop Main => Current;

		// Runs the main queue until one piece of work has run or the date has come.
		public void RunUntil (NSRunLoopMode mode, NSDate date) => MainLoop.RunOne ((DateTime) date);

		public void RunUntil (NSString mode, NSDate date) => MainLoop.RunOne ((DateTime) date);

		public void RunUntil (NSDate date) => MainLoop.RunOne ((DateTime) date);

		public void AddTimer (NSTimer timer, NSRunLoopMode forMode) => timer.Schedule ();
	}

	// A timer fires its action on the main queue.
	[Register ("NSTimer", true)]
	public class NSTimer : NSObject
	{
		readonly Action<NSTimer> action;
		Timer timer;

		public NSTimer (NSDate date, double seconds, Action<NSTimer> action, bool repeats)
		{
			FireDate = date;
			TimeInterval = seconds;
			Repeats = repeats;
			this.action = action;
		}

		public NSDate FireDate { get; }

		public double TimeInterval { get; }

		public bool Repeats { get; }

		public bool IsValid { get; private set; } = true;

		public static NSTimer CreateScheduledTimer (double seconds, Action<NSTimer> block) => CreateScheduledTimer (seconds, false, block);

		public static NSTimer CreateScheduledTimer (double seconds, bool repeats, Action<NSTimer> block)
		{
			var result = new NSTimer (NSDate.FromTimeIntervalSinceNow (seconds), seconds, block, repeats);
			result.Schedule ();
			return result;
		}

		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> block) => CreateScheduledTimer (seconds, true, block);

		public static NSTimer CreateTimer (double seconds, Action<NSTimer> block) => new NSTimer (NSDate.FromTimeIntervalSinceNow (seconds), seconds, block, false);

		internal void Schedule ()
		{
			var due = TimeSpan.FromSeconds (Math.Max (0, TimeInterval));
			timer = new Timer (_ => MainLoop.Post (() => {
				if (IsValid)
					Fire ();
			}), null, due, Repeats ? due : Timeout.InfiniteTimeSpan);
		}

		public void Fire ()
		{
			if (!Repeats)
				Invalidate ();
			action?.Invoke (this);
		}

		public void Invalidate ()
		{
			IsValid = false;
			timer?.Dispose ();
		}
	}

	[Register ("NSAutoreleasePool", true)]
	public class NSAutoreleasePool : NSObject
	{
	}
}
