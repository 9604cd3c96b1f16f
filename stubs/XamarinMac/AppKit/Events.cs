// Stands in for Apple's AppKit framework (NSEvent, NSGraphicsContext, NSTrackingArea) on this host.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSEventType : ulong
	{
		LeftMouseDown = 1,
		LeftMouseUp = 2,
		RightMouseDown = 3,
		RightMouseUp = 4,
		MouseMoved = 5,
		LeftMouseDragged = 6,
		MouseEntered = 8,
		MouseExited = 9,
		KeyDown = 10,
		KeyUp = 11,
		FlagsChanged = 12,
		ScrollWheel = 22,
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16,
		ShiftKeyMask = 1 << 17,
		ControlKeyMask = 1 << 18,
		AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20,
		NumericPadKeyMask = 1 << 21,
		HelpKeyMask = 1 << 22,
		FunctionKeyMask = 1 << 23,
		DeviceIndependentModifierFlagsMask = 0xffff0000,
	}

	[Flags]
	public enum NSEventMask : ulong
	{
		LeftMouseDown = 1 << 1,
		LeftMouseUp = 1 << 2,
		RightMouseDown = 1 << 3,
		RightMouseUp = 1 << 4,
		MouseMoved = 1 << 5,
		LeftMouseDragged = 1 << 6,
		MouseEntered = 1 << 8,
		MouseExited = 1 << 9,
		KeyDown = 1 << 10,
		KeyUp = 1 << 11,
		FlagsChanged = 1 << 12,
		ScrollWheel = 1 << 22,
		AnyEvent = ulong.MaxValue,
	}

	public enum NSKey : ulong
	{
		Return = 0x24,
		Tab = 0x30,
		Space = 0x31,
		Delete = 0x33,
		Escape = 0x35,
		ForwardDelete = 0x75,
		LeftArrow = 0x7B,
		RightArrow = 0x7C,
		DownArrow = 0x7D,
		UpArrow = 0x7E,
	}

	public delegate NSEvent LocalEventHandler (NSEvent theEvent);

	[Register ("NSEvent", true)]
	public class NSEvent : NSObject
	{
		sealed class Monitor : NSObject
		{
			internal NSEventMask Mask;
			internal LocalEventHandler Handler;
		}

		static readonly System.Collections.Generic.List<Monitor> monitors = new System.Collections.Generic.List<Monitor> ();

		public static NSObject AddLocalMonitorForEventsMatchingMask (NSEventMask mask, LocalEventHandler handler)
		{
			var monitor = new Monitor { Mask = mask, Handler = handler };
			monitors.Add (monitor);
			return monitor;
		}

		public static void RemoveMonitor (NSObject eventMonitor) => monitors.Remove (eventMonitor as Monitor);

		// The local monitors see an event before the window does; one may change it or swallow it.
		internal static NSEvent PassMonitors (NSEvent theEvent)
		{
			foreach (var monitor in monitors.ToArray ()) {
				if (theEvent == null)
					break;
				if (((ulong) monitor.Mask & (1UL << (int) theEvent.Type)) != 0)
					theEvent = monitor.Handler (theEvent);
			}
			return theEvent;
		}

		public NSEventType Type { get; private set; }
		public CGPoint LocationInWindow { get; private set; }
		public NSEventModifierMask ModifierFlags { get; private set; }
		public nint ClickCount { get; private set; }
		public nint ButtonNumber { get; private set; }
		public ushort KeyCode { get; private set; }
		public string Characters { get; private set; }
		public string CharactersIgnoringModifiers { get; private set; }
		public nfloat DeltaX { get; private set; }
		public nfloat DeltaY { get; private set; }
		public NSWindow Window { get; private set; }
		public double Timestamp { get; private set; }

		/// <summary>
		/// These are settable here and only hold what was last stored, unlike AppKit, where they
		/// are read-only and report the live keyboard and mouse state.
		/// </summary>
		public static NSEventModifierMask CurrentModifierFlags { get; set; }
		public static CGPoint CurrentMouseLocation { get; set; }
		/// <summary>
		/// This is fixed at half a second here, whereas AppKit returns the user's system setting.
		/// </summary>
		public static double DoubleClickInterval => 0.5;

		/// <summary>
		/// The window number, context, event number and pressure are ignored, so Window stays null,
		/// unlike AppKit, which ties the event to the window with that number.
		/// </summary>
		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cNum, float pressure) =>
			new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, ClickCount = cNum };

		/// <summary>
		/// The window number, context and repeat flag are dropped here, while AppKit keeps them on
		/// the event.
		/// </summary>
		public static NSEvent KeyEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, string keys, string ukeys, bool isARepeat, ushort code) =>
			new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, Characters = keys, CharactersIgnoringModifiers = ukeys, KeyCode = code };
	}

	[Register ("NSGraphicsContext", true)]
	public class NSGraphicsContext : NSObject
	{
		public static NSGraphicsContext CurrentContext { get; set; }

		public static NSGraphicsContext FromBitmap (NSBitmapImageRep bitmapRep) =>
			new NSGraphicsContext { GraphicsPort = new CGBitmapContext (IntPtr.Zero, bitmapRep.PixelsWide, bitmapRep.PixelsHigh, 8, bitmapRep.BytesPerRow, CGColorSpace.CreateDeviceRGB (), CGBitmapFlags.PremultipliedFirst) };

		public CGContext GraphicsPort { get; private set; } = new CGContext ();

		public CGContext CGContext => GraphicsPort;
	}

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 1,
		MouseMoved = 2,
		CursorUpdate = 4,
		ActiveWhenFirstResponder = 0x10,
		ActiveInKeyWindow = 0x20,
		ActiveInActiveApp = 0x40,
		ActiveAlways = 0x80,
		AssumeInside = 0x100,
		InVisibleRect = 0x200,
		EnabledDuringMouseDrag = 0x400,
	}

	[Register ("NSTrackingArea", true)]
	public class NSTrackingArea : NSObject
	{
		public NSTrackingArea ()
		{
		}

		public NSTrackingArea (CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
		{
			Rect = rect;
			Options = options;
			Owner = owner;
			UserInfo = userInfo;
		}

		public CGRect Rect { get; }
		public NSTrackingAreaOptions Options { get; }
		public NSObject Owner { get; }
		public NSDictionary UserInfo { get; }
	}
}
