// Stands in for Apple's AppKit framework (NSWorkspace) on this host: no other application answers here.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Register ("NSWorkspace", true)]
	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		// No browser or other application takes a URL on this host; the request is accepted.
		public virtual bool OpenUrl (NSUrl url) => url != null;

		public virtual bool OpenFile (string fullPath) => OpenUrl (NSUrl.FromFilename (fullPath));

		public virtual bool SelectFile (string fullPath, string rootFullPath) => OpenFile (fullPath);

		public virtual void ActivateFileViewer (NSUrl [] fileUrls)
		{
			foreach (var url in fileUrls ?? new NSUrl [0])
				OpenUrl (url);
		}

		public virtual NSImage IconForFile (string fullPath) => new NSImage ();

		public virtual NSImage IconForFileType (string fileType) => new NSImage ();
	}
}
