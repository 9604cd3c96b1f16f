// Stands in for Apple's AppKit framework (NSPopover, NSSplitView, NSTabView, NSStackView, NSCollectionView and their delegates) on this host: what is shown, selected and placed is kept, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Keeps container state in fields and lists and runs the callbacks that hang on it. A popover
	/// wraps its content controller's appear and disappear calls in delegate notices and events. A
	/// split view rewrites pane frames from divider positions. A tab view moves the selected item's
	/// view in as a subview. A collection view rebuilds one item per content object whenever
	/// Content is set.
	/// </summary>
	public enum NSRectEdge : ulong
	{
		MinXEdge = 0,
		MinYEdge = 1,
		MaxXEdge = 2,
		MaxYEdge = 3,
	}

	public enum NSPopoverBehavior : long
	{
		ApplicationDefined,
		Transient,
		Semitransient,
	}

	public enum NSPopoverAppearance : long
	{
		Minimal,
		HUD,
	}

	[Register ("NSPopoverDelegate", false)]
	[Model]
	[Protocol]
	public class NSPopoverDelegate : NSObject
	{
		public NSPopoverDelegate ()
		{
		}

		protected NSPopoverDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSPopoverDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual bool ShouldClose (NSPopover popover) => true;

		public virtual void WillShow (NSNotification notification)
		{
		}

		public virtual void DidShow (NSNotification notification)
		{
		}

		public virtual void WillClose (NSNotification notification)
		{
		}

		public virtual void DidClose (NSNotification notification)
		{
		}
	}

	[Register ("NSPopover", true)]
	public class NSPopover : NSResponder
	{
		NSViewController contentViewController;

		public NSPopover ()
		{
		}

		protected NSPopover (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSPopover (NativeHandle handle) : base (handle)
		{
		}

		public NSPopover (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler WillShow;
		public event EventHandler DidShow;
		public event EventHandler WillClose;
		public event EventHandler DidClose;

		public virtual NSPopoverDelegate Delegate { get; set; }
		public virtual NSPopoverBehavior Behavior { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual bool Animates { get; set; } = true;
		public virtual CGRect PositioningRect { get; set; }
		public virtual bool Shown { get; private set; }
		/// <summary>
		/// Always false in this stub, while AppKit reports true once the user has dragged the
		/// popover off into its own window.
		/// </summary>
		public virtual bool Detached => false;

		public virtual NSViewController ContentViewController {
			get => contentViewController;
			set {
				contentViewController = value;
				if (value != null && ContentSize == CGSize.Empty)
					ContentSize = value.View?.Frame.Size ?? CGSize.Empty;
			}
		}

		public virtual CGSize ContentSize { get; set; }

		/// <summary>
		/// The positioning view and preferred edge are ignored here, so nothing anchors the
		/// popover; AppKit places it beside that edge of the rect within the view.
		/// </summary>
		public virtual void Show (CGRect relativePositioningRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			if (Shown)
				return;
			PositioningRect = relativePositioningRect;
			Delegate?.WillShow (new NSNotification ("NSPopoverWillShowNotification", this, null));
			WillShow?.Invoke (this, EventArgs.Empty);
			var view = ContentViewController?.View;
			ContentViewController?.ViewWillAppear ();
			Shown = true;
			ContentViewController?.ViewDidAppear ();
			Delegate?.DidShow (new NSNotification ("NSPopoverDidShowNotification", this, null));
			DidShow?.Invoke (this, EventArgs.Empty);
		}

		public virtual void Close ()
		{
			if (!Shown)
				return;
			Delegate?.WillClose (new NSNotification ("NSPopoverWillCloseNotification", this, null));
			WillClose?.Invoke (this, EventArgs.Empty);
			ContentViewController?.ViewWillDisappear ();
			Shown = false;
			ContentViewController?.ViewDidDisappear ();
			Delegate?.DidClose (new NSNotification ("NSPopoverDidCloseNotification", this, null));
			DidClose?.Invoke (this, EventArgs.Empty);
		}

		public virtual void PerformClose (NSObject sender)
		{
			if (Delegate == null || Delegate.ShouldClose (this))
				Close ();
		}
	}

	public enum NSSplitViewDividerStyle : long
	{
		Thick = 1,
		Thin = 2,
		PaneSplitter = 3,
	}

	[Register ("NSSplitViewDelegate", false)]
	[Model]
	[Protocol]
	public class NSSplitViewDelegate : NSObject
	{
		public NSSplitViewDelegate ()
		{
		}

		protected NSSplitViewDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSSplitViewDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual nfloat ConstrainSplitPosition (NSSplitView splitView, nfloat proposedPosition, nint subviewDividerIndex) => proposedPosition;
		public virtual nfloat SetMinCoordinateOfSubview (NSSplitView splitView, nfloat proposedMinimumPosition, nint subviewDividerIndex) => proposedMinimumPosition;
		public virtual nfloat SetMaxCoordinateOfSubview (NSSplitView splitView, nfloat proposedMaximumPosition, nint subviewDividerIndex) => proposedMaximumPosition;
		public virtual bool CanCollapse (NSSplitView splitView, NSView subview) => false;

		public virtual void DidResizeSubviews (NSNotification notification)
		{
		}

		public virtual void SplitViewWillResizeSubviews (NSNotification notification)
		{
		}
	}

	// The panes are the subviews side by side (or stacked); a divider position sets the sizes of the panes it separates.
	[Register ("NSSplitView", true)]
	public class NSSplitView : NSView
	{
		public static readonly NSString NSSplitViewDidResizeSubviewsNotification = new NSString ("NSSplitViewDidResizeSubviewsNotification");

		public NSSplitView ()
		{
		}

		public NSSplitView (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSSplitView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSSplitView (NativeHandle handle) : base (handle)
		{
		}

		public NSSplitView (NSCoder coder) : base (coder)
		{
		}

		public virtual NSSplitViewDelegate Delegate { get; set; }
		public virtual bool IsVertical { get; set; }
		public virtual NSSplitViewDividerStyle DividerStyle { get; set; } = NSSplitViewDividerStyle.Thick;
		public virtual nfloat DividerThickness => DividerStyle == NSSplitViewDividerStyle.Thin ? 1 : 9;
		public virtual NSColor DividerColor { get; set; }
		public virtual string AutosaveName { get; set; }

		public virtual void SetPositionOfDivider (nfloat position, nint dividerIndex)
		{
			var panes = Subviews;
			if (dividerIndex < 0 || dividerIndex + 1 >= panes.Length)
				return;
			if (Delegate != null)
				position = Delegate.ConstrainSplitPosition (this, position, dividerIndex);
			var first = panes [dividerIndex].Frame;
			var second = panes [dividerIndex + 1].Frame;
			if (IsVertical) {
				var end = second.Right;
				panes [dividerIndex].Frame = new CGRect (first.X, first.Y, NMath.Max (0, position - first.X), first.Height);
				var start = position + DividerThickness;
				panes [dividerIndex + 1].Frame = new CGRect (start, second.Y, NMath.Max (0, end - start), second.Height);
			} else {
				var end = second.Bottom;
				panes [dividerIndex].Frame = new CGRect (first.X, first.Y, first.Width, NMath.Max (0, position - first.Y));
				var start = position + DividerThickness;
				panes [dividerIndex + 1].Frame = new CGRect (second.X, start, second.Width, NMath.Max (0, end - start));
			}
			Delegate?.DidResizeSubviews (new NSNotification (NSSplitViewDidResizeSubviewsNotification, this, null));
		}

		public virtual nfloat GetMinPositionOfDivider (nint dividerIndex) => 0;

		public virtual nfloat GetMaxPositionOfDivider (nint dividerIndex) => IsVertical ? Frame.Width : Frame.Height;

		public virtual bool IsSubviewCollapsed (NSView subview) => subview != null && subview.Hidden;

		/// <summary>
		/// Here every pane gets an equal share, while AppKit resizes the panes in proportion to
		/// their current sizes. For example, a vertical view 209 wide with three thick-divided
		/// panes gives each pane (209 − 2 × 9) / 3 ≈ 63.67.
		/// </summary>
		public virtual void AdjustSubviews ()
		{
			var panes = Subviews;
			if (panes.Length == 0)
				return;
			var size = ((IsVertical ? Frame.Width : Frame.Height) - DividerThickness * (panes.Length - 1)) / panes.Length;
			for (int i = 0; i < panes.Length; i++)
				panes [i].Frame = IsVertical ? new CGRect (i * (size + DividerThickness), 0, size, Frame.Height) : new CGRect (0, i * (size + DividerThickness), Frame.Width, size);
		}
	}

	internal static class NMath
	{
		public static nfloat Max (nfloat a, nfloat b) => a > b ? a : b;
	}

	public enum NSTabViewType : ulong
	{
		TopTabsBezelBorder,
		LeftTabsBezelBorder,
		BottomTabsBezelBorder,
		RightTabsBezelBorder,
		NoTabsBezelBorder,
		NoTabsLineBorder,
		NoTabsNoBorder,
	}

	public enum NSTabState : ulong
	{
		Selected,
		Background,
		Pressed,
	}

	public class NSTabViewItemEventArgs : EventArgs
	{
		public NSTabViewItemEventArgs (NSTabViewItem item)
		{
			Item = item;
		}

		public NSTabViewItem Item { get; set; }
	}

	public delegate bool NSTabViewPredicate (NSTabView tabView, NSTabViewItem item);

	[Register ("NSTabViewDelegate", false)]
	[Model]
	[Protocol]
	public class NSTabViewDelegate : NSObject
	{
		public NSTabViewDelegate ()
		{
		}

		protected NSTabViewDelegate (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTabViewDelegate (NativeHandle handle) : base (handle)
		{
		}

		public virtual bool ShouldSelectTabViewItem (NSTabView tabView, NSTabViewItem item) => true;

		public virtual void WillSelect (NSTabView tabView, NSTabViewItem item)
		{
		}

		public virtual void DidSelect (NSTabView tabView, NSTabViewItem item)
		{
		}

		public virtual void NumberOfItemsChanged (NSTabView tabView)
		{
		}
	}

	[Register ("NSTabViewItem", true)]
	public class NSTabViewItem : NSObject
	{
		public NSTabViewItem ()
		{
		}

		public NSTabViewItem (NSObject identifier)
		{
			Identifier = identifier;
		}

		protected internal NSTabViewItem (NativeHandle handle) : base (handle)
		{
		}

		/// <summary>
		/// The coder is ignored, so an item from a nib keeps the defaults (an empty label and a
		/// fresh view); AppKit decodes them from the archive.
		/// </summary>
		public NSTabViewItem (NSCoder coder)
		{
		}

		public virtual NSObject Identifier { get; set; }
		public virtual string Label { get; set; } = "";
		public virtual string ToolTip { get; set; }
		public virtual NSView View { get; set; } = new NSView ();
		public virtual NSViewController ViewController { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSColor Color { get; set; }
		public virtual NSView InitialFirstResponder { get; set; }
		public virtual NSTabView TabView { get; internal set; }
		public virtual NSTabState TabState => TabView?.Selected == this ? NSTabState.Selected : NSTabState.Background;

		/// <summary>
		/// This is a fixed estimate of 7 points a character by 17, so "General" gives 49 by 17;
		/// AppKit measures the label in the tab view's font.
		/// </summary>
		public virtual CGSize SizeOfLabel (bool computeMin) => new CGSize ((Label ?? "").Length * 7, 17);
	}

	// Selecting an item asks the delegate and the ShouldSelectTabViewItem predicate, then tells both.
	[Register ("NSTabView", true)]
	public class NSTabView : NSView
	{
		readonly List<NSTabViewItem> items = new List<NSTabViewItem> ();
		NSTabViewItem selected;

		public NSTabView ()
		{
		}

		public NSTabView (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSTabView (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSTabView (NativeHandle handle) : base (handle)
		{
		}

		public NSTabView (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler<NSTabViewItemEventArgs> WillSelect;
		public event EventHandler<NSTabViewItemEventArgs> DidSelect;
		public event EventHandler NumberOfItemsChanged;

		public NSTabViewPredicate ShouldSelectTabViewItem { get; set; }

		public virtual NSTabViewDelegate Delegate { get; set; }
		public virtual NSTabViewType TabViewType { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSFont Font { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		/// <summary>
		/// This is the whole bounds here, so a selected item's view also covers where the tabs
		/// would be; AppKit leaves out the tab strip and the border.
		/// </summary>
		public virtual CGRect ContentRect => Bounds;

		public virtual NSTabViewItem [] Items => items.ToArray ();

		public virtual nint Count => items.Count;

		public virtual NSTabViewItem Selected => selected;

		public virtual void Add (NSTabViewItem tabViewItem) => Insert (tabViewItem, items.Count);

		public virtual void Insert (NSTabViewItem tabViewItem, nint index)
		{
			items.Insert ((int) index, tabViewItem);
			tabViewItem.TabView = this;
			Delegate?.NumberOfItemsChanged (this);
			NumberOfItemsChanged?.Invoke (this, EventArgs.Empty);
			if (selected == null)
				Select (tabViewItem);
		}

		public virtual void Remove (NSTabViewItem tabViewItem)
		{
			if (!items.Remove (tabViewItem))
				return;
			tabViewItem.TabView = null;
			if (selected == tabViewItem) {
				selected = null;
				tabViewItem.View?.RemoveFromSuperview ();
				if (items.Count > 0)
					Select (items [0]);
			}
			Delegate?.NumberOfItemsChanged (this);
			NumberOfItemsChanged?.Invoke (this, EventArgs.Empty);
		}

		public virtual NSTabViewItem Item (nint index) => index >= 0 && index < items.Count ? items [(int) index] : null;

		public virtual nint IndexOf (NSTabViewItem tabViewItem) => items.IndexOf (tabViewItem);

		/// <summary>
		/// This also matches any identifier whose ToString agrees, and a miss gives -1; AppKit
		/// compares with isEqual and answers NSNotFound.
		/// </summary>
		public virtual nint IndexOf (NSObject identifier) => items.FindIndex (i => Equals (i.Identifier, identifier) || i.Identifier?.ToString () == identifier?.ToString ());

		public virtual void Select (NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null || tabViewItem == selected || !items.Contains (tabViewItem))
				return;
			if (Delegate != null && !Delegate.ShouldSelectTabViewItem (this, tabViewItem))
				return;
			if (ShouldSelectTabViewItem != null && !ShouldSelectTabViewItem (this, tabViewItem))
				return;
			Delegate?.WillSelect (this, tabViewItem);
			WillSelect?.Invoke (this, new NSTabViewItemEventArgs (tabViewItem));
			selected?.View?.RemoveFromSuperview ();
			selected = tabViewItem;
			if (tabViewItem.View != null) {
				AddSubview (tabViewItem.View);
				tabViewItem.View.Frame = ContentRect;
			}
			Delegate?.DidSelect (this, tabViewItem);
			DidSelect?.Invoke (this, new NSTabViewItemEventArgs (tabViewItem));
		}

		public virtual void SelectAt (nint index) => Select (Item (index));

		public virtual void Select (NSObject identifier) => SelectAt (IndexOf (identifier));

		public virtual void SelectFirst (NSObject sender) => SelectAt (0);

		public virtual void SelectLast (NSObject sender) => SelectAt (items.Count - 1);

		public virtual void SelectNext (NSObject sender) => SelectAt (items.IndexOf (selected) + 1);

		public virtual void SelectPrevious (NSObject sender) => SelectAt (items.IndexOf (selected) - 1);
	}

	public enum NSUserInterfaceLayoutOrientation : long
	{
		Horizontal,
		Vertical,
	}

	public enum NSStackViewGravity : long
	{
		Top = 1,
		Leading = 1,
		Center = 2,
		Bottom = 3,
		Trailing = 3,
	}

	public enum NSStackViewDistribution : long
	{
		GravityAreas = -1,
		Fill,
		FillEqually,
		FillProportionally,
		EqualSpacing,
		EqualCentering,
	}

	[Register ("NSStackView", true)]
	public class NSStackView : NSView
	{
		readonly List<NSView> arranged = new List<NSView> ();

		public NSStackView ()
		{
		}

		public NSStackView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSStackView (NativeHandle handle) : base (handle)
		{
		}

		public NSStackView (NSCoder coder) : base (coder)
		{
		}

		public static NSStackView FromViews (NSView [] views)
		{
			var stack = new NSStackView ();
			foreach (var view in views)
				stack.AddArrangedSubview (view);
			return stack;
		}

		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; }
		public virtual nfloat Spacing { get; set; } = 8;
		public virtual NSStackViewDistribution Distribution { get; set; }
		public virtual NSLayoutAttribute Alignment { get; set; }
		public virtual NSEdgeInsets EdgeInsets { get; set; }

		public virtual NSView [] ArrangedSubviews => arranged.ToArray ();

		public virtual NSView [] Views => arranged.ToArray ();

		public virtual void AddArrangedSubview (NSView view)
		{
			arranged.Add (view);
			AddSubview (view);
		}

		public virtual void InsertArrangedSubview (NSView view, nint index)
		{
			arranged.Insert ((int) index, view);
			AddSubview (view);
		}

		public virtual void RemoveArrangedSubview (NSView view) => arranged.Remove (view);

		/// <summary>
		/// The gravity is ignored and the view is simply appended, with no layout; AppKit puts it
		/// in that gravity area.
		/// </summary>
		public virtual void AddView (NSView view, NSStackViewGravity gravity) => AddArrangedSubview (view);

		public virtual void RemoveView (NSView view)
		{
			arranged.Remove (view);
			view?.RemoveFromSuperview ();
		}
	}

	public struct NSEdgeInsets
	{
		public nfloat Top;
		public nfloat Left;
		public nfloat Bottom;
		public nfloat Right;

		public NSEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}
	}

	[Register ("NSCollectionViewItem", true)]
	public class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem ()
		{
		}

		public NSCollectionViewItem (string nibNameOrNull, NSBundle nibBundleOrNull) : base (nibNameOrNull, nibBundleOrNull)
		{
		}

		protected internal NSCollectionViewItem (NativeHandle handle) : base (handle)
		{
		}

		public NSCollectionViewItem (NSCoder coder) : base (coder)
		{
		}

		public virtual bool Selected { get; set; }
		public virtual NSImageView ImageView { get; set; }
		public virtual NSTextField TextField { get; set; }
		public virtual NSCollectionView CollectionView { get; internal set; }
		public virtual string Identifier { get; set; }
	}

	// The classic collection: one item a content object, made from the prototype's class.
	[Register ("NSCollectionView", true)]
	public class NSCollectionView : NSView
	{
		NSObject [] content = new NSObject [0];
		NSCollectionViewItem [] items = new NSCollectionViewItem [0];

		public NSCollectionView ()
		{
		}

		public NSCollectionView (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSCollectionView (NativeHandle handle) : base (handle)
		{
		}

		public NSCollectionView (NSCoder coder) : base (coder)
		{
		}

		public virtual NSCollectionViewItem ItemPrototype { get; set; }
		public virtual CGSize MinItemSize { get; set; }
		public virtual CGSize MaxItemSize { get; set; }
		public virtual nint MaxNumberOfRows { get; set; }
		public virtual nint MaxNumberOfColumns { get; set; }
		public virtual bool Selectable { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual NSColor [] BackgroundColors { get; set; }
		public virtual NSIndexSet SelectionIndexes { get; set; } = new NSIndexSet ();

		public virtual NSObject [] Content {
			get => content;
			set {
				content = value ?? new NSObject [0];
				foreach (var item in items)
					item.View?.RemoveFromSuperview ();
				items = content.Select (NewItemForRepresentedObject).ToArray ();
				foreach (var item in items)
					if (item.View != null)
						AddSubview (item.View);
			}
		}

		public virtual NSCollectionViewItem NewItemForRepresentedObject (NSObject obj)
		{
			// A fresh instance of the prototype's class is made here, so settings on the prototype
			// don't carry over and the class needs a parameterless constructor; AppKit copies the
			// prototype itself.
			var item = ItemPrototype == null ? new NSCollectionViewItem () : (NSCollectionViewItem) Activator.CreateInstance (ItemPrototype.GetType ());
			item.CollectionView = this;
			item.RepresentedObject = obj;
			return item;
		}

		public virtual NSCollectionViewItem ItemAtIndex (nint index) => index >= 0 && index < items.Length ? items [index] : null;
	}
}
