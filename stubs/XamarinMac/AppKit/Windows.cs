// Stands in for Apple's AppKit framework (NSWindow, NSWindowController, NSScreen) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0,
		Titled = 1,
		Closable = 2,
		Miniaturizable = 4,
		Resizable = 8,
		UnifiedTitleAndToolbar = 1 << 12,
		FullSizeContentView = 1 << 15,
	}

	public delegate bool NSObjectPredicate (NSObject sender);

	public enum NSWindowButton : ulong
	{
		CloseButton,
		MiniaturizeButton,
		ZoomButton,
		ToolbarButton,
		DocumentIconButton,
		DocumentVersionsButton = 6,
		FullScreenButton,
	}

	public enum NSBackingStore : ulong
	{
		Retained,
		Nonretained,
		Buffered,
	}

	[Register ("NSScreen", true)]
	public class NSScreen : NSObject
	{
		public static NSScreen MainScreen { get; } = new NSScreen ();
		/// <summary>
		/// Only MainScreen is listed, and it always reports a 1920 by 1080 frame at scale 1, while
		/// AppKit lists each attached display with its own size and scale.
		/// </summary>
		public static NSScreen [] Screens => new [] { MainScreen };
		public CGRect Frame => new CGRect (0, 0, 1920, 1080);
		/// <summary>
		/// VisibleFrame equals Frame here, whereas in AppKit it leaves out the menu bar and the
		/// Dock.
		/// </summary>
		public CGRect VisibleFrame => Frame;
		public nfloat BackingScaleFactor => 1;
	}

	[Register ("NSWindowDelegate", false)]
	[Model]
	[Protocol]
	public class NSWindowDelegate : NSObject
	{
		public virtual void WillClose (NSNotification notification)
		{
		}

		public virtual void DidResize (NSNotification notification)
		{
		}

		public virtual void DidEnterFullScreen (NSNotification notification)
		{
		}

		public virtual void DidExitFullScreen (NSNotification notification)
		{
		}

		public virtual CGSize WillUseFullScreenContentSize (NSWindow window, CGSize proposedSize) => proposedSize;

		public virtual bool ShouldZoom (NSWindow window, CGRect newFrame) => true;

		public virtual bool WindowShouldClose (NSObject sender) => true;
	}

	[Register ("NSWindow", true)]
	public class NSWindow : NSResponder
	{
		internal static readonly List<NSWindow> AllWindows = new List<NSWindow> ();
		static nint nextNumber;

		readonly NSView contentView0 = new NSView ();
		NSView contentView;
		CGRect frame;
		NSWindow sheet;

		public NSWindow () : this (new CGRect (0, 0, 480, 360), NSWindowStyle.Titled, NSBackingStore.Buffered, false)
		{
		}

		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			frame = contentRect;
			StyleMask = aStyle;
			WindowNumber = ++nextNumber;
			ContentView = contentView0;
		}

		protected NSWindow (NSObjectFlag t) : this ()
		{
		}

		protected internal NSWindow (NativeHandle handle) : base (handle)
		{
			frame = new CGRect (0, 0, 480, 360);
			WindowNumber = ++nextNumber;
			ContentView = contentView0;
		}

		public NSWindow (NSCoder coder) : this ()
		{
		}

		readonly Dictionary<NSWindowButton, NSButton> standardButtons = new Dictionary<NSWindowButton, NSButton> ();

		/// <summary>
		/// Any button kind yields an NSButton, made on first request and cached, while AppKit
		/// returns null for a button the window's style lacks.
		/// </summary>
		public NSButton StandardWindowButton (NSWindowButton b) => standardButtons.TryGetValue (b, out var button) ? button : standardButtons [b] = new NSButton ();

		public nfloat BackingScaleFactor => Screen.BackingScaleFactor;

		public event EventHandler WillClose;

		public NSObjectPredicate WindowShouldClose { get; set; }

		public nint WindowNumber { get; }
		public virtual string Title { get; set; } = "";
		public NSWindowStyle StyleMask { get; set; }
		public NSWindowDelegate Delegate { get; set; }
		// The delegate a nib connects (its File's Owner), told through the window delegate methods it exports.
		public NSObject WeakDelegate { get; set; }
		public NSWindowController WindowController { get; set; }
		public NSColor BackgroundColor { get; set; }
		public bool MovableByWindowBackground { get; set; }
		public bool TitlebarAppearsTransparent { get; set; }
		public bool AcceptsMouseMovedEvents { get; set; }
		public NSWindow ParentWindow { get; set; }
		public NSWindow SheetParent { get; private set; }
		public NSView InitialFirstResponder { get; set; }
		public virtual NSUrl RepresentedUrl { get; set; }
		public NSScreen Screen => NSScreen.MainScreen;
		public NSResponder FirstResponder { get; private set; }
		public bool IsVisible { get; set; }
		public bool IsKeyWindow { get; private set; }
		public bool IsMainWindow { get; private set; }
		public bool IsZoomed { get; set; }
		public CGSize MinSize { get; set; }
		public CGSize MaxSize { get; set; }
		public CGPoint MouseLocationOutsideOfEventStream { get; internal set; }

		public NSView ContentView {
			get => contentView;
			set {
				contentView?.RemoveFromSuperview ();
				if (contentView != null)
					contentView.Window = null;
				contentView = value;
				if (contentView != null) {
					contentView.Window = this;
					contentView.NextResponder = this;
					contentView.Frame = new CGRect (CGPoint.Empty, frame.Size);
				}
			}
		}

		public CGRect Frame => frame;

		/// <summary>
		/// The display flag is ignored and nothing is drawn, and the overload taking animate drops
		/// that flag too, so unlike AppKit there is never an animation.
		/// </summary>
		public void SetFrame (CGRect frameRect, bool display)
		{
			frame = frameRect;
			if (contentView != null)
				contentView.Frame = new CGRect (CGPoint.Empty, frameRect.Size);
			Delegate?.DidResize (new NSNotification ("NSWindowDidResizeNotification", this, null));
			NSNotificationCenter.DefaultCenter.PostNotificationName ("NSWindowDidResizeNotification", this);
		}

		public void SetFrame (CGRect frameRect, bool display, bool animate) => SetFrame (frameRect, display);

		public void SetContentSize (CGSize aSize) => SetFrame (new CGRect (frame.Location, aSize), true);

		/// <summary>
		/// The frame is centered exactly on both axes, while AppKit places the window somewhat
		/// above center vertically.
		/// </summary>
		public void Center ()
		{
			var screen = Screen.VisibleFrame;
			frame = new CGRect ((screen.Width - frame.Width) / 2, (screen.Height - frame.Height) / 2, frame.Width, frame.Height);
		}

		public bool MakeFirstResponder (NSResponder aResponder)
		{
			if (FirstResponder != null && !FirstResponder.ResignFirstResponder ())
				return false;
			FirstResponder = aResponder;
			return aResponder == null || aResponder.BecomeFirstResponder ();
		}

		public void MakeKeyAndOrderFront (NSObject sender)
		{
			OrderFront (sender);
			MakeKeyWindow ();
			MakeMainWindow ();
		}

		public void OrderFront (NSObject sender)
		{
			lock (AllWindows) {
				AllWindows.Remove (this);
				AllWindows.Add (this);
			}
			IsVisible = true;
		}

		public void OrderOut (NSObject sender)
		{
			IsVisible = false;
			IsKeyWindow = false;
			IsMainWindow = false;
		}

		public void MakeKeyWindow ()
		{
			foreach (var window in AllWindows)
				window.IsKeyWindow = false;
			IsKeyWindow = true;
		}

		public void MakeMainWindow ()
		{
			foreach (var window in AllWindows)
				window.IsMainWindow = false;
			IsMainWindow = true;
			BecomeMainWindow ();
		}

		public virtual void BecomeMainWindow ()
		{
		}

		// The delegates hear that the window will close; closing wakes the run loop, so a modal loop waiting in it looks again.
		public virtual void Close ()
		{
			var notification = new NSNotification ("NSWindowWillCloseNotification", this, null);
			Delegate?.WillClose (notification);
			Nib.Send (WeakDelegate, "windowWillClose:", notification);
			WillClose?.Invoke (this, EventArgs.Empty);
			OrderOut (this);
			lock (AllWindows)
				AllWindows.Remove (this);
			MainLoop.Queue (() => { });
		}

		// A document's window asks its document, as its window controller does (shouldCloseWindowController:):
		// an edited one asks to save through its own prompt, and it is closed once it is no longer edited.
		[Export ("performClose:")]
		public void PerformClose (NSObject sender)
		{
			var document = WindowController?.Document;
			if (document != null) {
				document.CanCloseDocument (null, null, 0);
				if (NSDocumentController.SharedDocumentController.Documents.Contains (document) && !document.IsDocumentEdited)
					document.Close ();
				return;
			}
			if ((Delegate == null || Delegate.WindowShouldClose (sender)) && (WindowShouldClose == null || WindowShouldClose (sender)))
				Close ();
		}

		/// <summary>
		/// Only the flag flips and the frame stays as it is, whereas AppKit moves the window
		/// between its user frame and its standard frame.
		/// </summary>
		public void Zoom (NSObject sender) => IsZoomed = !IsZoomed;

		/// <summary>
		/// Only key down, key up, left mouse down and left mouse up are delivered; every other
		/// event type is dropped here, unlike AppKit, which dispatches them all.
		/// </summary>
		public virtual void SendEvent (NSEvent theEvent)
		{
			theEvent = NSEvent.PassMonitors (theEvent);
			if (theEvent == null)
				return;
			var target = FirstResponder ?? contentView;
			switch (theEvent.Type) {
			case NSEventType.KeyDown: target?.KeyDown (theEvent); break;
			case NSEventType.KeyUp: target?.KeyUp (theEvent); break;
			case NSEventType.LeftMouseDown: (contentView?.HitTest (theEvent.LocationInWindow) ?? (NSResponder) this).MouseDown (theEvent); break;
			case NSEventType.LeftMouseUp: (contentView?.HitTest (theEvent.LocationInWindow) ?? (NSResponder) this).MouseUp (theEvent); break;
			}
		}

		internal void AttachSheet (NSWindow aSheet)
		{
			sheet = aSheet;
			aSheet.SheetParent = this;
		}

		public void BeginSheet (NSWindow sheetWindow, Action<nint> completionHandler)
		{
			AttachSheet (sheetWindow);
			sheetCompletion = completionHandler;
			sheetWindow.MakeKeyAndOrderFront (this);
		}

		Action<nint> sheetCompletion;

		public void EndSheet (NSWindow sheetWindow, nint returnCode)
		{
			if (sheet != sheetWindow)
				return;
			sheet = null;
			sheetWindow.SheetParent = null;
			sheetWindow.OrderOut (this);
			var completion = sheetCompletion;
			sheetCompletion = null;
			completion?.Invoke (returnCode);
		}

		public void EndSheet (NSWindow sheetWindow) => EndSheet (sheetWindow, 0);

		public CGPoint ConvertPointToScreen (CGPoint point) => new CGPoint (point.X + frame.X, point.Y + frame.Y);

		public CGPoint ConvertPointFromScreen (CGPoint point) => new CGPoint (point.X - frame.X, point.Y - frame.Y);

		public CGRect ConvertRectToScreen (CGRect aRect) => new CGRect (ConvertPointToScreen (aRect.Location), aRect.Size);

		public CGRect ConvertRectFromScreen (CGRect aRect) => new CGRect (ConvertPointFromScreen (aRect.Location), aRect.Size);

		/// <summary>
		/// This and the three cursor-rect methods below do nothing here, while AppKit performs
		/// layout and manages cursor rectangles.
		/// </summary>
		public void LayoutIfNeeded ()
		{
		}

		public void EnableCursorRects ()
		{
		}

		public void DisableCursorRects ()
		{
		}

		public void InvalidateCursorRectsForView (NSView aView)
		{
		}
	}

	[Register ("NSPanel", true)]
	public class NSPanel : NSWindow
	{
		public NSPanel ()
		{
		}

		protected internal NSPanel (NativeHandle handle) : base (handle)
		{
		}
	}

	[Register ("NSWindowController", true)]
	public class NSWindowController : NSResponder
	{
		NSWindow window;
		bool loaded;

		public NSWindowController ()
		{
		}

		public NSWindowController (NSWindow window)
		{
			Window = window;
		}

		public NSWindowController (string windowNibName)
		{
			WindowNibName = windowNibName;
		}

		public NSWindowController (string windowNibName, NSObject owner)
		{
			WindowNibName = windowNibName;
			Owner = owner;
		}

		public NSObject Owner { get; }

		protected NSWindowController (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSWindowController (NativeHandle handle) : base (handle)
		{
		}

		public NSWindowController (NSCoder coder) : base (coder)
		{
		}

		public string WindowNibName { get; }

		public NSDocument Document { get; set; }

		// No nib file exists here: a controller without a window gets one as if its nib were loaded,
		// of the class the nib's .xib gives its owner's window outlet, else the one its Window property
		// declares, with its owner's outlets filled.
		public virtual NSWindow Window {
			get {
				if (window == null && !loaded) {
					loaded = true;
					WindowWillLoad ();
					var fromNib = WindowNibName != null || Nib.Outlets (GetType ()).Any ();
					Window = fromNib ? (NSWindow) Nib.Make (Nib.WindowClass (WindowNibName) ?? Nib.Declared (this, nameof (Window), typeof (NSWindow))) ?? new NSWindow () : new NSWindow ();
					if (fromNib) {
						window.WeakDelegate = Owner ?? this;
						if (WindowNibName != null)
							Nib.Connect (Owner ?? this, WindowNibName, window.ContentView);
						Nib.Load (Owner ?? this, window.ContentView);
						if (WindowNibName != null) {
							Nib.Connect (Owner ?? this, WindowNibName);
							Nib.Frames (Owner ?? this, WindowNibName);
						}
					}
					WindowDidLoad ();
					if (Document != null && Owner == Document)
						Document.WindowControllerDidLoadNib (this);
				}
				return window;
			}
			set {
				window = value;
				if (window != null)
					window.WindowController = this;
			}
		}

		public bool IsWindowLoaded => window != null;

		public virtual void WindowWillLoad ()
		{
		}

		public virtual void WindowDidLoad ()
		{
		}

		public virtual void ShowWindow (NSObject sender) => Window?.MakeKeyAndOrderFront (sender);

		public virtual void Close () => window?.Close ();
	}

	[Register ("NSViewController", true)]
	public class NSViewController : NSResponder
	{
		NSView view;

		public NSViewController ()
		{
		}

		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull)
		{
			NibName = nibNameOrNull;
		}

		public string NibName { get; }

		protected NSViewController (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSViewController (NativeHandle handle) : base (handle)
		{
		}

		public NSViewController (NSCoder coder) : base (coder)
		{
		}

		public virtual CGSize PreferredContentSize { get; set; }

		public virtual NSView View {
			get {
				if (view == null) {
					LoadView ();
					ViewDidLoad ();
				}
				return view;
			}
			set => view = value;
		}

		public virtual NSObject RepresentedObject { get; set; }

		public virtual string Title { get; set; }

		// No nib file exists here: a view from a nib is of the class the View property declares, with its own
		// outlets and the controller's filled, woken before the controller.
		public virtual void LoadView ()
		{
			if (view != null)
				return;
			var fromNib = NibName != null || Nib.Outlets (GetType ()).Any ();
			view = fromNib ? (NSView) Nib.Make (Nib.Declared (this, nameof (View), typeof (NSView))) ?? new NSView () : new NSView ();
			if (fromNib) {
				Nib.Load (view, view, this);
				Nib.Load (this, view);
			}
		}

		public virtual void ViewDidLoad ()
		{
		}

		public NSViewController PresentingViewController { get; private set; }

		// The presented controller is kept as the one this controller shows; no window appears.
		public virtual void PresentViewControllerAsModalWindow (NSViewController viewController)
		{
			viewController.PresentingViewController = this;
			_ = viewController.View;
		}

		public virtual void ViewWillAppear ()
		{
		}

		public virtual void ViewDidAppear ()
		{
		}

		public virtual void ViewWillDisappear ()
		{
		}

		public virtual void ViewDidDisappear ()
		{
		}
	}
}
