// Stands in for Apple's AppKit framework (NSResponder, NSView and the basic controls) on this host.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSCellStateValue : long
	{
		Mixed = -1,
		Off = 0,
		On = 1,
	}

	[Flags]
	public enum NSViewResizingMask : ulong
	{
		NotSizable = 0,
		MinXMargin = 1,
		WidthSizable = 2,
		MaxXMargin = 4,
		MinYMargin = 8,
		HeightSizable = 16,
		MaxYMargin = 32,
	}

	public enum NSTextAlignment : ulong
	{
		Left = 0,
		Right = 1,
		Center = 2,
		Justified = 3,
		Natural = 4,
	}

	public enum NSFocusRingType : ulong
	{
		Default,
		None,
		Exterior,
	}

	[Register ("NSResponder", true)]
	public class NSResponder : NSObject
	{
		public NSResponder ()
		{
		}

		protected NSResponder (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSResponder (NativeHandle handle) : base (handle)
		{
		}

		public NSResponder (NSCoder coder)
		{
		}

		public virtual NSResponder NextResponder { get; set; }

		public virtual bool AcceptsFirstResponder () => false;
		public virtual bool BecomeFirstResponder () => true;
		public virtual bool ResignFirstResponder () => true;

		// Nothing is restored at the next launch here, so there is no saved state to mark stale.
		public virtual void InvalidateRestorableState ()
		{
		}

		public virtual void MouseDown (NSEvent theEvent) => NextResponder?.MouseDown (theEvent);
		public virtual void MouseUp (NSEvent theEvent) => NextResponder?.MouseUp (theEvent);
		public virtual void MouseDragged (NSEvent theEvent) => NextResponder?.MouseDragged (theEvent);
		public virtual void MouseMoved (NSEvent theEvent) => NextResponder?.MouseMoved (theEvent);
		public virtual void MouseEntered (NSEvent theEvent) => NextResponder?.MouseEntered (theEvent);
		public virtual void MouseExited (NSEvent theEvent) => NextResponder?.MouseExited (theEvent);
		public virtual void RightMouseDown (NSEvent theEvent) => NextResponder?.RightMouseDown (theEvent);
		public virtual void RightMouseUp (NSEvent theEvent) => NextResponder?.RightMouseUp (theEvent);
		public virtual void ScrollWheel (NSEvent theEvent) => NextResponder?.ScrollWheel (theEvent);
		public virtual void KeyDown (NSEvent theEvent) => NextResponder?.KeyDown (theEvent);
		public virtual void KeyUp (NSEvent theEvent) => NextResponder?.KeyUp (theEvent);
		public virtual void FlagsChanged (NSEvent theEvent) => NextResponder?.FlagsChanged (theEvent);
		public virtual void RightMouseDragged (NSEvent theEvent) => NextResponder?.RightMouseDragged (theEvent);
		public virtual void OtherMouseDown (NSEvent theEvent) => NextResponder?.OtherMouseDown (theEvent);
		public virtual void OtherMouseUp (NSEvent theEvent) => NextResponder?.OtherMouseUp (theEvent);
		public virtual void OtherMouseDragged (NSEvent theEvent) => NextResponder?.OtherMouseDragged (theEvent);
		public virtual void CursorUpdate (NSEvent theEvent) => NextResponder?.CursorUpdate (theEvent);
		/// <summary>
		/// NSView does not override this, so a view answers false without offering the key to its
		/// subviews. AppKit's NSView passes the key to each subview in turn until one returns true.
		/// </summary>
		public virtual bool PerformKeyEquivalent (NSEvent theEvent) => false;
	}

	[Register ("NSView", true)]
	public class NSView : NSResponder
	{
		public static readonly NSString BoundsChangedNotification = new NSString ("NSViewBoundsDidChangeNotification");
		public static readonly NSString FrameChangedNotification = new NSString ("NSViewFrameDidChangeNotification");

		readonly List<NSView> subviews = new List<NSView> ();
		CGRect frame;
		/// <summary>
		/// This stays null until Bounds is set. After that, a new frame size leaves the bounds as
		/// they were, whereas AppKit resizes an unscaled view's bounds along with its frame.
		/// </summary>
		CGRect? bounds;

		public NSView ()
		{
		}

		public NSView (CGRect frameRect)
		{
			frame = frameRect;
		}

		protected NSView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSView (NativeHandle handle) : base (handle)
		{
		}

		public NSView (NSCoder coder) : base (coder)
		{
		}

		public virtual CGRect Frame {
			get => frame;
			set {
				var oldSize = frame.Size;
				frame = value;
				if (PostsFrameChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName (FrameChangedNotification, this);
				if (oldSize != value.Size)
					ResizeSubviewsWithOldSize (oldSize);
			}
		}

		public virtual CGRect Bounds {
			get => bounds ?? new CGRect (CGPoint.Empty, frame.Size);
			set {
				bounds = value;
				if (PostsBoundsChangedNotifications)
					NSNotificationCenter.DefaultCenter.PostNotificationName (BoundsChangedNotification, this);
			}
		}

		public virtual void SetFrameSize (CGSize newSize) => Frame = new CGRect (frame.Location, newSize);

		public virtual void SetFrameOrigin (CGPoint newOrigin) => Frame = new CGRect (newOrigin, frame.Size);

		public virtual void ResizeSubviewsWithOldSize (CGSize oldSize)
		{
			if (AutoresizesSubviews)
				foreach (var view in subviews)
					view.ResizeWithOldSuperviewSize (oldSize);
		}

		public virtual void ResizeWithOldSuperviewSize (CGSize oldSize)
		{
			if (Superview == null || AutoresizingMask == NSViewResizingMask.NotSizable)
				return;
			var dw = Superview.Frame.Width - oldSize.Width;
			var dh = Superview.Frame.Height - oldSize.Height;
			var f = frame;
			// The whole change in the superview's width goes to the width when WidthSizable is
			// set, or else to x when MinXMargin is set, and height and y are handled the same way.
			// AppKit divides the change among every flexible part of the mask, so a mask with two
			// or three of them comes out differently here.
			if (AutoresizingMask.HasFlag (NSViewResizingMask.WidthSizable))
				f.Width += dw;
			else if (AutoresizingMask.HasFlag (NSViewResizingMask.MinXMargin))
				f.X += dw;
			if (AutoresizingMask.HasFlag (NSViewResizingMask.HeightSizable))
				f.Height += dh;
			else if (AutoresizingMask.HasFlag (NSViewResizingMask.MinYMargin))
				f.Y += dh;
			Frame = f;
		}

		public bool AutoresizesSubviews { get; set; } = true;
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
		public virtual NSAppearance Appearance { get; set; }
		public virtual nint Tag { get; set; }
		public virtual CGSize IntrinsicContentSize => new CGSize (-1, -1);
		/// <summary>
		/// This is the frame's own size, with no constraints solved. AppKit's fittingSize is the
		/// smallest size that the view's constraints allow.
		/// </summary>
		public virtual CGSize FittingSize => frame.Size;

		public NSLayoutXAxisAnchor LeadingAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Leading);
		public NSLayoutXAxisAnchor TrailingAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Trailing);
		public NSLayoutXAxisAnchor LeftAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Left);
		public NSLayoutXAxisAnchor RightAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Right);
		public NSLayoutXAxisAnchor CenterXAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.CenterX);
		public NSLayoutYAxisAnchor TopAnchor => new NSLayoutYAxisAnchor (this, NSLayoutAttribute.Top);
		public NSLayoutYAxisAnchor BottomAnchor => new NSLayoutYAxisAnchor (this, NSLayoutAttribute.Bottom);
		public NSLayoutYAxisAnchor CenterYAnchor => new NSLayoutYAxisAnchor (this, NSLayoutAttribute.CenterY);
		public NSLayoutDimension WidthAnchor => new NSLayoutDimension (this, NSLayoutAttribute.Width);
		public NSLayoutDimension HeightAnchor => new NSLayoutDimension (this, NSLayoutAttribute.Height);

		readonly List<NSGestureRecognizer> gestureRecognizers = new List<NSGestureRecognizer> ();

		public virtual NSGestureRecognizer [] GestureRecognizers => gestureRecognizers.ToArray ();

		public virtual void AddGestureRecognizer (NSGestureRecognizer gestureRecognizer)
		{
			gestureRecognizers.Add (gestureRecognizer);
			gestureRecognizer.View = this;
		}

		public virtual void RemoveGestureRecognizer (NSGestureRecognizer gestureRecognizer) => gestureRecognizers.Remove (gestureRecognizer);

		public NSView ViewWithTag (nint aTag)
		{
			if (Tag == aTag)
				return this;
			foreach (var view in subviews) {
				var found = view.ViewWithTag (aTag);
				if (found != null)
					return found;
			}
			return null;
		}

		public virtual void ViewWillDraw ()
		{
		}

		public bool NeedsToDraw (CGRect rect) => NeedsDisplay;

		public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect (CGRect rect) =>
			new NSBitmapImageRep (IntPtr.Zero, (nint) (double) rect.Width, (nint) (double) rect.Height, 8, 4, true, false, NSColorSpace.DeviceRGB, (nint) (double) rect.Width * 4, 32);

		/// <summary>
		/// Nothing is drawn into the bitmap here. AppKit draws the view and its subviews into it.
		/// </summary>
		public void CacheDisplay (CGRect rect, NSBitmapImageRep bitmapImageRep)
		{
		}
		public NSViewResizingMask AutoresizingMask { get; set; }
		public bool PostsFrameChangedNotifications { get; set; }
		public bool PostsBoundsChangedNotifications { get; set; }
		public virtual bool Hidden { get; set; }
		public virtual bool WantsLayer { get; set; }
		// A view that wants a layer, or sits in a layer-backed view, has its backing layer.
		CoreAnimation.CALayer layer;
		public virtual CoreAnimation.CALayer Layer {
			get => layer ??= WantsLayer || Superview?.Layer != null ? new CoreAnimation.CALayer () : null;
			set => layer = value;
		}
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual string Identifier { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual bool NeedsDisplay { get; set; }
		public virtual bool NeedsLayout { get; set; }
		public virtual bool IsFlipped => false;
		public virtual bool IsOpaque => false;
		public bool AcceptsTouchEvents { get; set; }
		public virtual string PrintJobTitle => Window?.Title ?? "";

		public string [] RegisteredDraggedTypes { get; private set; } = new string [0];

		public void RegisterForDraggedTypes (string [] newTypes) => RegisteredDraggedTypes = newTypes;

		public virtual void SetBoundsOrigin (CGPoint newOrigin) => Bounds = new CGRect (newOrigin, Bounds.Size);

		public virtual void SetBoundsSize (CGSize newSize) => Bounds = new CGRect (Bounds.Location, newSize);

		// The backing store of this host has one pixel a point.
		public CGSize ConvertSizeToBacking (CGSize aSize) => aSize;

		public virtual void DidChangeBackingProperties ()
		{
		}

		public virtual bool AcceptsFirstMouse (NSEvent theEvent) => false;

		public virtual void DrawSheetBorder (CGSize borderSize)
		{
		}

		public virtual void DrawFocusRingMask ()
		{
		}

		public virtual void DrawPageBorder (CGSize borderSize)
		{
		}

		public virtual bool CanDraw () => Window != null && !Hidden;

		public virtual CGRect RectForPage (nint page) => Bounds;

		public virtual bool KnowsPageRange (ref NSRange range) => false;

		public virtual NSDragOperation DraggingEntered (INSDraggingInfo sender) => NSDragOperation.None;

		public virtual void DraggingExited (INSDraggingInfo sender)
		{
		}

		public virtual NSDragOperation DraggingUpdated (INSDraggingInfo sender) => NSDragOperation.None;

		public virtual bool PerformDragOperation (INSDraggingInfo sender) => false;

		public NSView Superview { get; private set; }

		public NSView [] Subviews {
			get => subviews.ToArray ();
			set {
				foreach (var view in subviews.ToArray ())
					view.RemoveFromSuperview ();
				foreach (var view in value ?? new NSView [0])
					AddSubview (view);
			}
		}

		NSWindow window;

		public virtual NSWindow Window {
			get => window ?? Superview?.Window;
			internal set => window = value;
		}

		public NSScrollView EnclosingScrollView {
			get {
				for (var view = Superview; view != null; view = view.Superview)
					if (view is NSScrollView scroll)
						return scroll;
				return null;
			}
		}

		public virtual void AddSubview (NSView aView)
		{
			if (aView == null)
				return;
			aView.RemoveFromSuperview ();
			subviews.Add (aView);
			aView.Superview = this;
			aView.NextResponder = this;
			aView.ViewDidMoveToSuperview ();
			// This is sent to the added view alone. AppKit sends viewDidMoveToWindow to each view
			// in the moved tree, subviews included.
			aView.ViewDidMoveToWindow ();
		}

		public void AddSubview (NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			if (aView == null)
				return;
			aView.RemoveFromSuperview ();
			var index = otherView == null ? -1 : subviews.IndexOf (otherView);
			if (index < 0)
				subviews.Insert (place == NSWindowOrderingMode.Below ? 0 : subviews.Count, aView);
			else
				subviews.Insert (place == NSWindowOrderingMode.Below ? index : index + 1, aView);
			aView.Superview = this;
			aView.NextResponder = this;
			aView.ViewDidMoveToSuperview ();
			aView.ViewDidMoveToWindow ();
		}

		// A view leaves its window's responder chain: the window becomes its own first responder in
		// place of the view or one in it.
		public virtual void RemoveFromSuperview ()
		{
			if (Superview == null)
				return;
			if (Window?.FirstResponder is NSView responder && responder.IsDescendantOf (this))
				Window.MakeFirstResponder (null);
			// The superview's WillRemoveSubview is not called, and ViewDidMoveToWindow is not
			// called on leaving. AppKit first calls willRemoveSubview: on the superview, and calls
			// viewDidMoveToWindow once the view has left its window.
			Superview.subviews.Remove (this);
			Superview = null;
			ViewDidMoveToSuperview ();
		}

		public virtual void WillRemoveSubview (NSView subview)
		{
		}

		public virtual void ViewDidMoveToSuperview ()
		{
		}

		public virtual void ViewDidMoveToWindow ()
		{
		}

		public virtual void ViewDidEndLiveResize ()
		{
		}

		public virtual void ViewWillStartLiveResize ()
		{
		}

		public virtual void UpdateTrackingAreas ()
		{
		}

		public virtual void DrawRect (CGRect dirtyRect)
		{
		}

		public virtual void Layout ()
		{
		}

		public virtual NSView HitTest (CGPoint aPoint)
		{
			if (Hidden || !Frame.Contains (aPoint))
				return null;
			// The point, given in the superview's coordinates, is moved into this view's
			// coordinates with no regard to IsFlipped or BoundsRotation. AppKit takes both into
			// account.
			var local = new CGPoint (aPoint.X - Frame.X + Bounds.X, aPoint.Y - Frame.Y + Bounds.Y);
			for (int i = subviews.Count - 1; i >= 0; i--) {
				var hit = subviews [i].HitTest (local);
				if (hit != null)
					return hit;
			}
			return this;
		}

		public bool IsDescendantOf (NSView aView)
		{
			for (var view = this; view != null; view = view.Superview)
				if (view == aView)
					return true;
			return false;
		}

		public CGPoint ConvertPointFromView (CGPoint aPoint, NSView aView) => Offset (aPoint, aView, this);

		public CGPoint ConvertPointToView (CGPoint aPoint, NSView aView) => Offset (aPoint, this, aView);

		public CGRect ConvertRectToView (CGRect aRect, NSView aView) => new CGRect (ConvertPointToView (aRect.Location, aView), aRect.Size);

		public CGRect ConvertRectFromView (CGRect aRect, NSView aView) => new CGRect (ConvertPointFromView (aRect.Location, aView), aRect.Size);

		/// <summary>
		/// This sums each frame origin, less its bounds origin, up to the root, so y is never
		/// flipped between views and rotation is left out. AppKit converts through flipped views
		/// and bounds rotation. Example: a view at frame (10, 20) inside one at (5, 5), both with
		/// bounds at the origin, gets (15, 25), so converting the point (1, 1) from it to null
		/// gives (16, 26).
		/// </summary>
		static CGPoint Origin (NSView view)
		{
			nfloat x = 0, y = 0;
			for (var v = view; v != null; v = v.Superview) {
				x += v.Frame.X - v.Bounds.X;
				y += v.Frame.Y - v.Bounds.Y;
			}
			return new CGPoint (x, y);
		}

		static CGPoint Offset (CGPoint point, NSView from, NSView to)
		{
			var a = Origin (from);
			var b = Origin (to);
			return new CGPoint (point.X + a.X - b.X, point.Y + a.Y - b.Y);
		}

		public virtual void SetNeedsDisplayInRect (CGRect invalidRect) => NeedsDisplay = true;

		public void SetNeedsDisplay () => NeedsDisplay = true;

		public virtual bool InLiveResize => false;

		public virtual bool ScrollRectToVisible (CGRect aRect)
		{
			var scroll = EnclosingScrollView;
			if (scroll == null)
				return false;
			var visible = scroll.DocumentVisibleRect;
			// aRect is compared with the clip view's bounds exactly as given, without converting
			// it from this view's coordinates. AppKit converts it first, so the two agree only for
			// a document view whose frame is at the origin.
			if (aRect.X >= visible.X && aRect.Y >= visible.Y && aRect.Right <= visible.Right && aRect.Bottom <= visible.Bottom)
				return false;
			scroll.ContentView.ScrollToPoint (new CGPoint (aRect.X < visible.X ? aRect.X : NMath.Max (visible.X, aRect.Right - visible.Width), aRect.Y < visible.Y ? aRect.Y : NMath.Max (visible.Y, aRect.Bottom - visible.Height)));
			return true;
		}

		public void RemoveAllToolTips ()
		{
		}

		public virtual void DisplayRect (CGRect rect)
		{
		}

		public virtual NSMenu Menu { get; set; }

		public virtual NSMenu MenuForEvent (NSEvent theEvent) => Menu;

		public virtual nfloat AlphaValue { get; set; } = 1;

		public virtual nfloat BoundsRotation { get; set; }

		public void RotateByAngle (nfloat angle) => BoundsRotation += angle;

		/// <summary>
		/// Nothing is drawn: DrawRect is not called and NeedsDisplay is left set. AppKit's display
		/// draws the view and its subviews at once.
		/// </summary>
		public void Display ()
		{
		}

		public void DisplayIfNeeded ()
		{
		}

		public virtual void AddTrackingArea (NSTrackingArea trackingArea) => trackingAreas.Add (trackingArea);

		public virtual void RemoveTrackingArea (NSTrackingArea trackingArea) => trackingAreas.Remove (trackingArea);

		readonly List<NSTrackingArea> trackingAreas = new List<NSTrackingArea> ();

		public NSTrackingArea [] TrackingAreas () => trackingAreas.ToArray ();

		// In a clip view the scroll stops where the view ends, as AppKit constrains it.
		public void ScrollPoint (CGPoint aPoint) => Bounds = new CGRect (Superview is NSClipView clip
			? new CGPoint (Math.Max (0, Math.Min (aPoint.X, Frame.Width - clip.Frame.Width)), Math.Max (0, Math.Min (aPoint.Y, Frame.Height - clip.Frame.Height))) : aPoint, Bounds.Size);

		/// <summary>
		/// This returns the whole bounds, with no clipping by the superviews. AppKit's visibleRect
		/// leaves out the parts that its ancestors clip away.
		/// </summary>
		public virtual CGRect VisibleRect () => Bounds;
	}

	public enum NSWindowOrderingMode : long
	{
		Below = -1,
		Out = 0,
		Above = 1,
	}

	[Register ("NSControl", true)]
	public class NSControl : NSView
	{
		public NSControl ()
		{
		}

		public NSControl (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSControl (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSControl (NativeHandle handle) : base (handle)
		{
		}

		public NSControl (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler Activated;

		public virtual string StringValue { get; set; } = "";
		public virtual NSAttributedString AttributedStringValue { get; set; }
		public virtual nint IntValue { get => long.TryParse (StringValue, out var v) ? (nint) v : 0; set => StringValue = value.ToString (); }
		public virtual double DoubleValue { get => double.TryParse (StringValue, out var v) ? v : 0; set => StringValue = value.ToString (); }
		public virtual float FloatValue { get => (float) DoubleValue; set => DoubleValue = value; }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize (13);
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }
		// A control always has its cell, of the kind the control draws with.
		NSCell cell;
		public virtual NSCell Cell {
			get => cell ??= this is NSButton ? new NSButtonCell () : this is NSTextField ? new NSTextFieldCell () : new NSActionCell ();
			set => cell = value;
		}
		public NSText CurrentEditor => Window?.FirstResponder as NSText;
		public virtual bool RefusesFirstResponder { get; set; }
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual bool UsesSingleLineMode { get; set; }
		public virtual bool AllowsExpansionToolTips { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual NSFormatter Formatter { get; set; }

		public override nint Tag { get; set; }

		public virtual CGSize SizeThatFits (CGSize size) => FittingSize;

		public virtual nint SendActionOn (NSEventType mask) => 0;

		public virtual void SelectCell (NSCell aCell)
		{
		}

		public virtual void EndEditing (NSText textObj)
		{
		}

		public virtual bool ShouldBeginEditing (NSText textObject) => true;

		public virtual bool AbortEditing () => true;

		public virtual void ValidateEditing ()
		{
		}

		/// <summary>
		/// The frame is left as it is. AppKit's sizeToFit resizes the control to its cell's minimum
		/// size.
		/// </summary>
		public virtual void SizeToFit ()
		{
		}

		// Fires the control's action, as a click or Return would.
		public virtual bool PerformClick (NSObject sender)
		{
			if (!Enabled)
				return false;
			Activated?.Invoke (this, EventArgs.Empty);
			Nib.SendAction (Action, Target, this);
			return true;
		}
	}

	public enum NSControlTint : ulong
	{
		Default = 0,
		Blue = 1,
		Graphite = 6,
		Clear = 7,
	}

	public enum NSBezelStyle : ulong
	{
		Rounded = 1,
		RegularSquare = 2,
		ShadowlessSquare = 6,
		RoundRect = 12,
		SmallSquare = 10,
		TexturedRounded = 11,
		Recessed = 13,
		Inline = 15,
	}

	public enum NSButtonType : ulong
	{
		MomentaryLightButton,
		PushOnPushOff,
		Toggle,
		Switch,
		Radio,
		MomentaryChange,
		OnOff,
		MomentaryPushIn,
	}

	public enum NSCellImagePosition : ulong
	{
		NoImage,
		ImageOnly,
		ImageLeft,
		ImageRight,
		ImageBelow,
		ImageAbove,
		ImageOverlaps,
		ImageLeading,
		ImageTrailing,
	}

	[Register ("NSButton", true)]
	public class NSButton : NSControl
	{
		public NSButton ()
		{
		}

		public NSButton (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSButton (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSButton (NativeHandle handle) : base (handle)
		{
		}

		// A nib gives its button the type a click needs: one whose type the code never sets is taken
		// as a checkbox (a push button's state is never read).
		public NSButton (NSCoder coder) : base (coder)
		{
			type = null;
		}

		public virtual string Title { get; set; } = "";
		public virtual NSAttributedString AttributedTitle { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSImage AlternateImage { get; set; }
		public virtual NSCellImagePosition ImagePosition { get; set; }
		public virtual bool Bordered { get; set; } = true;
		public virtual NSBezelStyle BezelStyle { get; set; }
		public virtual bool AllowsMixedState { get; set; }
		public virtual NSCellStateValue State { get; set; }
		public virtual string KeyEquivalent { get; set; }
		public virtual NSColor ContentTintColor { get; set; }
		public virtual NSImageScale ImageScaling { get; set; }
		public virtual string AlternateTitle { get; set; } = "";
		public virtual bool ShowsBorderOnlyWhileMouseInside { get; set; }
		public virtual bool ImageHugsTitle { get; set; }

		public override CGSize FittingSize => TextMetrics.Measure (Title, Font, 0) is var size ? new CGSize (size.Width + 16, NMath.Max (size.Height, 21)) : default;

		NSButtonType? type = NSButtonType.MomentaryLightButton;

		public void SetButtonType (NSButtonType aType) => type = aType;

		// A click turns a radio button on and a checkbox or toggle over.
		public override bool PerformClick (NSObject sender)
		{
			if (!Enabled)
				return false;
			// AllowsMixedState is not read, so a click never gives Mixed, and a mixed button turns
			// On. A radio button that turns on leaves other radio buttons with the same superview
			// and action on. AppKit cycles through Mixed when it is allowed, and turns such
			// grouped radio buttons off.
			if (type == NSButtonType.Radio)
				State = NSCellStateValue.On;
			else if (type == null || type == NSButtonType.Switch || type == NSButtonType.PushOnPushOff || type == NSButtonType.Toggle || type == NSButtonType.OnOff)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			return base.PerformClick (sender);
		}

		// The button tracks the mouse until it goes up and then clicks, as AppKit's does.
		public override void MouseDown (NSEvent theEvent) => PerformClick (this);
	}

	[Register ("NSTextField", true)]
	public class NSTextField : NSControl
	{
		public NSTextField ()
		{
		}

		public NSTextField (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSTextField (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTextField (NativeHandle handle) : base (handle)
		{
		}

		public NSTextField (NSCoder coder) : base (coder)
		{
		}

		public static NSTextField CreateLabel (string stringValue) => new NSTextField { StringValue = stringValue, Editable = false, Selectable = false, Bordered = false, DrawsBackground = false };

		public event EventHandler Changed;
		public event EventHandler EditingBegan;
		public event EventHandler EditingEnded;

		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool Bordered { get; set; } = true;
		public virtual bool Bezeled { get; set; } = true;
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSColor TextColor { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual NSTextFieldDelegate Delegate { get; set; }
		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }
		public virtual nint MaximumNumberOfLines { get; set; }
		public virtual nfloat PreferredMaxLayoutWidth { get; set; }
		public virtual NSAttributedString PlaceholderAttributedString { get; set; }

		public override CGSize IntrinsicContentSize => TextMetrics.Measure (StringValue, Font, PreferredMaxLayoutWidth);

		public override CGSize FittingSize => IntrinsicContentSize;

		public override CGSize SizeThatFits (CGSize size) => TextMetrics.Measure (StringValue, Font, size.Width);

		/// <summary>
		/// The field editor opens with an empty selection at its start. AppKit's selectText:
		/// selects all of the field's text.
		/// </summary>
		public virtual void SelectText (NSObject sender) => Window?.MakeFirstResponder (this);

		// A field that becomes first responder edits in the window's field editor, a text view holding its
		// text, which takes its place as first responder (the field's CurrentEditor) and hands actions on to it.
		public override bool BecomeFirstResponder () =>
			Window == null || !(Editable || Selectable) || Window.MakeFirstResponder (new NSTextView { FieldEditor = true, Value = StringValue, NextResponder = this });

		public override string StringValue {
			get => base.StringValue;
			set => base.StringValue = value ?? "";
		}

		public virtual void DidEndEditing (NSNotification notification)
		{
			EditingEnded?.Invoke (this, EventArgs.Empty);
			Delegate?.EditingEnded (Post ("NSControlTextDidEndEditingNotification", notification));
		}

		public virtual void DidBeginEditing (NSNotification notification)
		{
			EditingBegan?.Invoke (this, EventArgs.Empty);
			Delegate?.EditingBegan (Post ("NSControlTextDidBeginEditingNotification", notification));
		}

		public virtual void DidChange (NSNotification notification)
		{
			Changed?.Invoke (this, EventArgs.Empty);
			Delegate?.Changed (Post ("NSControlTextDidChangeNotification", notification));
		}

		// The field posts its editing as the control's notification, which its delegate hears (controlTextDid…:).
		NSNotification Post (string name, NSNotification notification)
		{
			var posted = new NSNotification (name, this, notification?.UserInfo);
			NSNotificationCenter.DefaultCenter.PostNotification (posted);
			return posted;
		}
	}

	[Register ("NSSecureTextField", true)]
	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField ()
		{
		}

		public NSSecureTextField (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSSecureTextField (NativeHandle handle) : base (handle)
		{
		}

		public NSSecureTextField (NSCoder coder) : base (coder)
		{
		}
	}

	[Register ("NSCell", true)]
	public class NSCell : NSObject
	{
		public NSCell ()
		{
		}

		public NSCell (string aString)
		{
			StringValue = aString ?? "";
		}

		protected internal NSCell (NativeHandle handle) : base (handle)
		{
		}

		public virtual string StringValue { get; set; } = "";
		public virtual string Title { get => StringValue; set => StringValue = value ?? ""; }
		public virtual NSAttributedString AttributedStringValue { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual NSWritingDirection BaseWritingDirection { get; set; }
		public virtual NSUserInterfaceLayoutDirection UserInterfaceLayoutDirection { get; set; }
		public virtual bool Bordered { get; set; }
		public virtual bool Bezeled { get; set; }
		public virtual bool Editable { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool TruncatesLastVisibleLine { get; set; }
		public virtual bool UsesSingleLineMode { get; set; }
		public virtual nint Tag { get; set; }
		public virtual NSCellStateValue State { get; set; }
		public virtual NSBackgroundStyle BackgroundStyle { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual NSCellType CellType { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual CGSize CellSize => TextMetrics.Measure (StringValue, Font, 0);
		public bool SendsActionOnEndEditing { get; private set; }

		public void SetSendsActionOnEndEditing (bool flag) => SendsActionOnEndEditing = flag;

		public virtual void DrawWithFrame (CGRect cellFrame, NSView inView)
		{
		}

		public virtual void DrawInteriorWithFrame (CGRect cellFrame, NSView inView)
		{
		}
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize (13);
		public virtual bool Wraps { get; set; }
		public virtual bool Scrollable { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual NSLineBreakMode LineBreakMode { get; set; }
	}

	public enum NSLineBreakMode : ulong
	{
		ByWordWrapping,
		CharWrapping,
		Clipping,
		TruncatingHead,
		TruncatingTail,
		TruncatingMiddle,
	}

	public enum NSUserInterfaceLayoutDirection : long
	{
		LeftToRight,
		RightToLeft,
	}

	[Register ("NSText", true)]
	public class NSText : NSView
	{
		public NSText ()
		{
		}

		public NSText (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSText (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSText (NativeHandle handle) : base (handle)
		{
		}

		public NSText (NSCoder coder) : base (coder)
		{
		}

		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool RichText { get; set; } = true;
		public virtual bool FieldEditor { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual bool HorizontallyResizable { get; set; }
		public virtual bool VerticallyResizable { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize (13);
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual CGSize MinSize { get; set; }

		/// <summary>
		/// The frame is left as it is. AppKit's NSText sizeToFit resizes the view to fit its text
		/// within MinSize and MaxSize.
		/// </summary>
		public virtual void SizeToFit ()
		{
		}

		public virtual string Value { get; set; } = "";
		public virtual NSRange SelectedRange { get; set; }

		public virtual void SelectAll (NSObject sender) => SelectedRange = new NSRange (0, Value.Length);
	}

	[Register ("NSImageView", true)]
	public class NSImageView : NSControl
	{
		public NSImageView ()
		{
		}

		public NSImageView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSImageView (NativeHandle handle) : base (handle)
		{
		}

		public NSImageView (NSCoder coder) : base (coder)
		{
		}

		public virtual NSImage Image { get; set; }
		public virtual bool Animates { get; set; }
		public virtual bool Editable { get; set; }
		public virtual NSImageAlignment ImageAlignment { get; set; }
		public virtual NSImageFrameStyle ImageFrameStyle { get; set; }
		public virtual NSImageScale ImageScaling { get; set; }
	}

	public enum NSImageAlignment : ulong
	{
		Center,
		Top,
		TopLeft,
		TopRight,
		Left,
		Bottom,
		BottomLeft,
		BottomRight,
		Right,
	}

	public enum NSImageFrameStyle : ulong
	{
		None,
		Photo,
		GrayBezel,
		Groove,
		Button,
	}

	public enum NSImageScale : ulong
	{
		ProportionallyDown,
		AxesIndependently,
		None,
		ProportionallyUpOrDown,
	}

	[Register ("NSBox", true)]
	public class NSBox : NSView
	{
		public NSBox ()
		{
			base.AddSubview (new NSView ());
		}

		public NSBox (CGRect frameRect) : base (frameRect)
		{
			base.AddSubview (new NSView (new CGRect (CGPoint.Empty, frameRect.Size)));
		}

		protected internal NSBox (NativeHandle handle) : base (handle)
		{
			base.AddSubview (new NSView ());
		}

		public NSBox (NSCoder coder) : base (coder)
		{
			base.AddSubview (new NSView ());
		}

		// A box holds its items in its content view.
		public override void AddSubview (NSView aView)
		{
			if (ContentView == null)
				base.AddSubview (aView);
			else
				ContentView.AddSubview (aView);
		}

		public virtual string Title { get; set; } = "";
		public virtual NSColor FillColor { get; set; }
		public virtual NSColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual NSBoxType BoxType { get; set; }
		public virtual bool Transparent { get; set; }
		public virtual NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;
		public virtual NSFont TitleFont { get; set; }
		public virtual CGSize ContentViewMargins { get; set; }
		public virtual NSBorderType BorderType { get; set; }

		public virtual NSView ContentView {
			get => Subviews.FirstOrDefault ();
			set => Subviews = value == null ? new NSView [0] : new [] { value };
		}
	}

	public enum NSTitlePosition : ulong
	{
		NoTitle,
		AboveTop,
		AtTop,
		BelowTop,
		AboveBottom,
		AtBottom,
		BelowBottom,
	}

	public enum NSBoxType : ulong
	{
		NSBoxPrimary,
		NSBoxSecondary,
		NSBoxSeparator,
		NSBoxOldStyle,
		NSBoxCustom,
	}

	[Register ("NSClipView", true)]
	public class NSClipView : NSView
	{
		public NSClipView ()
		{
		}

		public NSClipView (CGRect frameRect) : base (frameRect)
		{
		}

		public NSClipView (NSCoder coder) : base (coder)
		{
		}

		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSAccessibilityOrientation AccessibilityOrientation { get; set; }

		public virtual void ScrollToPoint (CGPoint newOrigin) => SetBoundsOrigin (newOrigin);

		public virtual NSView DocumentView {
			get => Subviews.FirstOrDefault ();
			set => Subviews = value == null ? new NSView [0] : new [] { value };
		}
	}

	[Register ("NSScrollView", true)]
	public class NSScrollView : NSView
	{
		// AppKit tiles the clip view to fill the scroll view.
		readonly NSClipView contentView = new NSClipView { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable };

		public NSScrollView ()
		{
			AddSubview (contentView);
		}

		public NSScrollView (CGRect frameRect) : base (frameRect)
		{
			AddSubview (contentView);
			contentView.Frame = new CGRect (CGPoint.Empty, frameRect.Size);
		}

		protected internal NSScrollView (NativeHandle handle) : base (handle)
		{
			AddSubview (contentView);
		}

		public NSScrollView (NSCoder coder) : base (coder)
		{
			AddSubview (contentView);
		}

		public virtual NSScrollElasticity HorizontalScrollElasticity { get; set; }
		public virtual NSScrollElasticity VerticalScrollElasticity { get; set; }
		public virtual bool RulersVisible { get; set; }
		public virtual bool HasHorizontalRuler { get; set; }
		public virtual bool HasVerticalRuler { get; set; }
		public virtual NSScrollerStyle ScrollerStyle { get; set; }
		public virtual bool ScrollsDynamically { get; set; } = true;
		public virtual nfloat LineScroll { get; set; } = 10;
		public virtual NSEdgeInsets ContentInsets { get; set; }
		public virtual bool AutomaticallyAdjustsContentInsets { get; set; } = true;
		/// <summary>
		/// No room is kept for scrollers or a border here, so this is the whole frame of the clip
		/// view. AppKit's contentSize leaves out the border and any shown legacy scrollers.
		/// </summary>
		public virtual CGSize ContentSize => contentView.Frame.Size;

		public virtual void ReflectScrolledClipView (NSClipView cView)
		{
		}

		public virtual void FlashScrollers ()
		{
		}

		/// <summary>
		/// No layout is done here, so the clip view and the scrollers keep their frames. AppKit
		/// lays them out to fill the scroll view.
		/// </summary>
		public virtual void Tile ()
		{
		}

		public virtual NSClipView ContentView => contentView;

		public virtual NSView DocumentView {
			get => contentView.DocumentView;
			set => contentView.DocumentView = value;
		}

		public virtual bool HasVerticalScroller { get; set; }
		public virtual bool HasHorizontalScroller { get; set; }
		public virtual bool AutohidesScrollers { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSBorderType BorderType { get; set; }
		public virtual NSScroller VerticalScroller { get; set; } = new NSScroller ();
		public virtual NSScroller HorizontalScroller { get; set; } = new NSScroller ();
		public virtual CGRect DocumentVisibleRect => contentView.Bounds;
	}

	public enum NSScrollElasticity : long
	{
		Automatic,
		None,
		Allowed,
	}

	public enum NSScrollerStyle : long
	{
		Legacy,
		Overlay,
	}

	public enum NSAccessibilityOrientation : long
	{
		Unknown,
		Vertical,
		Horizontal,
	}

	public enum NSBorderType : ulong
	{
		NoBorder,
		LineBorder,
		BezelBorder,
		GrooveBorder,
	}

	[Register ("NSScroller", true)]
	public class NSScroller : NSControl
	{
		public NSScroller ()
		{
		}

		public NSScroller (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSScroller (NativeHandle handle) : base (handle)
		{
		}

		public NSScroller (NSCoder coder) : base (coder)
		{
		}

		public virtual nfloat KnobProportion { get; set; }
		public virtual NSScrollerStyle ScrollerStyle { get; set; }

		// A click in the scroller moves the knob's middle to that spot, as dragging the knob there
		// does (0 at the left or top end, 1 at the other), and sends the action.
		public override void MouseDown (NSEvent theEvent)
		{
			var point = ConvertPointFromView (theEvent.LocationInWindow, null);
			var (at, length) = Bounds.Width >= Bounds.Height ? (point.X, Bounds.Width) : (Bounds.Height - point.Y, Bounds.Height);
			var track = length * (1 - KnobProportion);
			DoubleValue = track <= 0 ? 0 : Math.Clamp ((double) ((at - length * KnobProportion / 2) / track), 0, 1);
			PerformClick (this);
		}
		public virtual NSControlTint ControlTint { get; set; }

		/// <summary>
		/// controlSize is not read, so small and mini controls also get 15 points. AppKit gives
		/// them narrower legacy scrollers.
		/// </summary>
		public static nfloat GetScrollerWidth (NSControlSize controlSize, NSScrollerStyle scrollerStyle) => scrollerStyle == NSScrollerStyle.Overlay ? 0 : 15;
	}
}
