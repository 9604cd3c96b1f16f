// Stands in for Apple's AppKit and Foundation frameworks (NSWorkspace, NSAppleEventManager, NSAppleEventDescriptor, NSHost) on this host: no other application or Apple event answers here.
using System;
using System.Collections.Generic;
using System.Linq;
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

namespace Foundation
{
	public enum AEEventClass : uint
	{
		Internet = 0x4755524c,
		AppleEvent = 0x61657674,
	}

	public enum AEEventID : uint
	{
		GetUrl = 0x4755524c,
		OpenDocuments = 0x6f646f63,
	}

	[Register ("NSAppleEventDescriptor", true)]
	public class NSAppleEventDescriptor : NSObject
	{
		readonly Dictionary<uint, NSAppleEventDescriptor> parameters = new Dictionary<uint, NSAppleEventDescriptor> ();

		public NSAppleEventDescriptor ()
		{
		}

		public static NSAppleEventDescriptor DescriptorWithString (string str) => new NSAppleEventDescriptor { StringValue = str };

		public string StringValue { get; private set; }

		public NSAppleEventDescriptor ParamDescriptorForKeyword (uint keyword) => parameters.TryGetValue (keyword, out var value) ? value : null;

		public void SetParamDescriptorforKeyword (NSAppleEventDescriptor descriptor, uint keyword) => parameters [keyword] = descriptor;
	}

	[Register ("NSAppleEventManager", true)]
	public class NSAppleEventManager : NSObject
	{
		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager ();

		readonly Dictionary<(AEEventClass, AEEventID), (NSObject Handler, Selector Selector)> handlers = new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> ();

		public void SetEventHandler (NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID) =>
			handlers [(eventClass, eventID)] = (handler, handleEventSelector);

		public void RemoveEventHandler (AEEventClass eventClass, AEEventID eventID) => handlers.Remove ((eventClass, eventID));
	}

	[Register ("NSHost", true)]
	public class NSHost : NSObject
	{
		public static NSHost Current { get; } = new NSHost ();

		public string LocalizedName => Environment.MachineName;

		public string Name => Environment.MachineName;
	}
}
