// Stands in for Apple's AppKit framework (NSNib) on this host: no nib file exists here, so a nib instantiates nothing.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSNib", true)]
	public class NSNib : NSObject
	{
		public NSNib (string nibName, NSBundle bundle)
		{
			NibName = nibName;
		}

		public string NibName { get; }

		public bool InstantiateNibWithOwner (NSObject owner, out NSArray topLevelObjects)
		{
			topLevelObjects = new NSArray ();
			return false;
		}
	}
}
