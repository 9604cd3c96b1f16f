// Stands in for Apple's AppKit framework (NSPasteboard, its items and writers, dragging) on this host: a pasteboard keeps what is put on it.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSDragOperation : ulong
	{
		None = 0,
		Copy = 1,
		Link = 2,
		Generic = 4,
		Private = 8,
		Move = 16,
		Delete = 32,
	}

	public interface INSDraggingInfo : INativeObject
	{
		NSDragOperation DraggingSourceOperationMask { get; }
		NSPasteboard DraggingPasteboard { get; }
	}

	public interface INSPasteboardWriting : INativeObject, IDisposable
	{
	}

	[Register ("NSDraggingSource", false)]
	[Model]
	public class NSDraggingSource : NSObject
	{
		public virtual NSDragOperation DraggingSourceOperationMaskForLocal (bool flag) => NSDragOperation.None;

		public virtual void DraggedImageMovedTo (NSImage image, CGPoint screenPoint)
		{
		}

		public virtual void DraggedImageEndedAtOperation (NSImage image, CGPoint screenPoint, NSDragOperation operation)
		{
		}
	}

	[Flags]
	public enum NSPasteboardWritingOptions : ulong
	{
		WritingPromised = 1 << 9,
	}

	[Register ("NSPasteboardWriting", false)]
	[Model]
	public class NSPasteboardWriting : NSObject
	{
		public virtual string [] GetWritableTypesForPasteboard (NSPasteboard pasteboard) => new string [0];

		public virtual NSPasteboardWritingOptions GetWritingOptionsForType (string type, NSPasteboard pasteboard) => 0;

		public virtual NSObject GetPasteboardPropertyListForType (string type) => null;
	}

	[Register ("NSPasteboardItem", true)]
	public class NSPasteboardItem : NSObject
	{
		readonly Dictionary<string, NSObject> data = new Dictionary<string, NSObject> ();

		public string [] Types => new List<string> (data.Keys).ToArray ();

		public NSData GetDataForType (string type) => data.TryGetValue (type, out var value) ? value as NSData : null;

		public string GetStringForType (string type) => data.TryGetValue (type, out var value) ? (value as NSString)?.ToString () : null;

		public bool SetDataForType (NSData data, string type)
		{
			this.data [type] = data;
			return true;
		}

		public bool SetStringForType (string str, string type)
		{
			data [type] = new NSString (str);
			return true;
		}

		internal void SetObjectForType (NSObject value, string type) => data [type] = value;
	}

	[Register ("NSPasteboard", true)]
	public class NSPasteboard : NSObject
	{
		/// <summary>
		/// Named pasteboards live only in this static table, so what is put on the general or drag
		/// pasteboard is seen only within this process. In AppKit, the pasteboard server shares
		/// them across applications.
		/// </summary>
		static readonly Dictionary<string, NSPasteboard> named = new Dictionary<string, NSPasteboard> ();
		readonly List<NSPasteboardItem> items = new List<NSPasteboardItem> ();

		NSPasteboard (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static readonly NSString NSDragPasteboardName = new NSString ("Apple CFPasteboard drag");
		public static readonly NSString NSPasteboardTypeString = new NSString ("public.utf8-plain-text");
		public static readonly NSString NSPasteboardTypePNG = new NSString ("public.png");
		public static readonly NSString NSPasteboardTypeTIFF = new NSString ("public.tiff");

		public static NSPasteboard GeneralPasteboard => FromName ("Apple CFPasteboard general");

		nint changeCount;

		public nint ChangeCount => changeCount;

		public nint ClearContents ()
		{
			items.Clear ();
			return ++changeCount;
		}

		/// <summary>
		/// The declared types and owner are ignored here, and the pasteboard is only cleared, so
		/// Types lists none of them until data is set. In AppKit, declared types show at once and
		/// the owner is asked for data not yet provided.
		/// </summary>
		public nint DeclareTypes (string [] newTypes, NSObject newOwner) => ClearContents ();

		NSPasteboardItem First {
			get {
				if (items.Count == 0)
					items.Add (new NSPasteboardItem ());
				return items [0];
			}
		}

		public bool SetStringForType (string str, string dataType) => First.SetStringForType (str, dataType);

		public bool SetDataForType (NSData data, string dataType) => First.SetDataForType (data, dataType);

		public string GetStringForType (string dataType) => items.Select (i => i.GetStringForType (dataType)).FirstOrDefault (v => v != null);

		public NSData GetDataForType (string dataType) => items.Select (i => i.GetDataForType (dataType)).FirstOrDefault (v => v != null);

		// An image goes on as TIFF, anything else under its class name.
		public bool WriteObjects (INSPasteboardWriting [] objects)
		{
			foreach (var obj in objects) {
				var item = new NSPasteboardItem ();
				item.SetObjectForType ((NSObject) obj, obj is NSImage ? (string) NSPasteboardTypeTIFF : obj.GetType ().Name);
				items.Add (item);
			}
			changeCount++;
			return true;
		}

		public static NSPasteboard FromName (string name)
		{
			lock (named) {
				if (!named.TryGetValue (name, out var pasteboard))
					named [name] = pasteboard = new NSPasteboard (name);
				return pasteboard;
			}
		}

		public NSPasteboardItem [] PasteboardItems => items.ToArray ();

		public string [] Types {
			get {
				var types = new List<string> ();
				foreach (var item in items)
					foreach (var type in item.Types)
						if (!types.Contains (type))
							types.Add (type);
				return types.ToArray ();
			}
		}
	}
}

namespace AppKit
{
	[Register ("NSDraggingSession", true)]
	public class NSDraggingSession : NSObject
	{
		public virtual NSDraggingFormation DraggingFormation { get; set; }
		public virtual bool AnimatesToStartingPositionsOnCancelOrFail { get; set; } = true;
	}

	public enum NSDraggingFormation : long
	{
		Default,
		None,
		Pile,
		List,
		Stack,
	}
}
