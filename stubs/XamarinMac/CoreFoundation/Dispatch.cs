// Stands in for Apple's Dispatch (GCD) queues on this host: the main queue is the main run loop.
using System;
using System.Threading.Tasks;
using Foundation;

namespace CoreFoundation
{
	public class DispatchQueue
	{
		readonly bool main;

		DispatchQueue (bool main)
		{
			this.main = main;
		}

		public static DispatchQueue MainQueue { get; } = new DispatchQueue (true);

		public static DispatchQueue CurrentQueue => MainLoop.IsMainThread ? MainQueue : new DispatchQueue (false);

		public void DispatchAsync (Action action)
		{
			if (main)
				MainLoop.Post (action);
			else
				Task.Run (action);
		}

		public void DispatchSync (Action action)
		{
			if (main)
				MainLoop.Invoke (action);
			else
				action ();
		}
	}
}
