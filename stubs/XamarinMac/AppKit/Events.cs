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

	[Register ("NSEvent", true)]
	public class NSEvent : NSObject
	{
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

		public static NSEventModifierMask CurrentModifierFlags { get; set; }
		public static CGPoint CurrentMouseLocation { get; set; }
		public static double DoubleClickInterval => 0.5;

		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cNum, float pressure) =>
			new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, ClickCount = cNum };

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
