// Stands in for Apple's AppKit framework (NSSharingService) on this host: no mail or other sharing application answers
// here, so performing a service shares nothing and tells its failure to whoever listens.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSSharingServiceName
	{
		ComposeEmail,
	}

	public class NSSharingServiceDidFailToShareItemsEventArgs : EventArgs
	{
		public NSSharingServiceDidFailToShareItemsEventArgs (NSObject [] items, NSError error)
		{
			Items = items;
			Error = error;
		}

		public NSObject [] Items { get; }
		public NSError Error { get; }
	}

	[Register ("NSSharingService", true)]
	public class NSSharingService : NSObject
	{
		NSSharingService (NSSharingServiceName name)
		{
			Name = name;
		}

		public static NSSharingService GetSharingService (NSSharingServiceName service) => new NSSharingService (service);

		public NSSharingServiceName Name { get; }

		public event EventHandler<NSSharingServiceDidFailToShareItemsEventArgs> DidFailToShareItems;

		public virtual void PerformWithItems (NSObject [] items)
		{
			var error = new NSError (new NSString ("NSCocoaErrorDomain"), 3328, NSDictionary.FromObjectsAndKeys (
				new NSObject [] { new NSString ("No application on this host can share with " + Name + ".") },
				new NSObject [] { new NSString ("NSLocalizedDescription") }));
			DidFailToShareItems?.Invoke (this, new NSSharingServiceDidFailToShareItemsEventArgs (items, error));
		}
	}
}
