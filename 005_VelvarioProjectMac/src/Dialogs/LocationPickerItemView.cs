/*
 * Builds one row of a save-location list: a folder details area on the left and a small text field
 * on the right. The field has three modes. It can open a popover with a set-default label, show a
 * default label, or show a ▼ marker when the row is used as a title. Clicks on the details area
 * report RecentFolderIndex through OnMouseDown. Clicking the popover label reports the same index
 * through OnSetDefaultLocation and closes the popover. The mode setters swap the field's text and
 * replace or clear its mouse handler, and a cleared handler also stops a right-click from opening
 * the popover.
 */
using System;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.Dialogs
{
	[Register("LocationPickerItemView")]
	public class LocationPickerItemView : AppKit.NSView
	{
		IconAndFolderDetailsView _iconAndFolderDetailsView;
		TextFieldWithEvents _detailsView;
		AppKit.NSPopover _popover;
		bool _isForDefaultLocation;
		bool _isForTitle;

		/// <summary>
		/// Setting true shows the default label in light gray and removes the field's click
		/// handler; setting false restores "..." in black and attaches a handler that opens the
		/// popover.
		/// </summary>
		public bool IsForDefaultLocation 
		{ 
			get { return _isForDefaultLocation; } 
			set 
			{
				_isForDefaultLocation = value;

				if (_isForDefaultLocation) 
				{
					SetDetailsViewForDefault();
				} 
				else 
				{
					SetDetailsViewForNotDefault();
				}
			}
		}

		/// <summary>
		/// Only a true value changes the view; setting false afterwards leaves the ▼ marker and the
		/// null handler in place.
		/// </summary>
		public bool IsForTitle 
		{ 
			get { return _isForTitle; } 
			set 
			{
				_isForTitle = value;

				if (_isForTitle) 
				{
					SetDetailsViewForTtile();
				}
			}
		}

		public Action<int> OnMouseDown;
		public Action<int> OnSetDefaultLocation;
		/// <summary>
		/// Set by the owner and passed back unchanged in both callbacks, so the owner can map a
		/// click to its own list entry.
		/// </summary>
		public int RecentFolderIndex;

		public LocationPickerItemView(CGRect rect) : base(rect)
		{
			InitPopover();
			// AddDetailsView positions the field from this view's frame width, so this call must
			// come first.
			AddIconAndFolderDetailsView();
			AddDetailsView();
		}

		void AddIconAndFolderDetailsView()
		{
			// Leaves 76 points on the right for the 60-wide field, which starts 8 points after
			// this area; for example, a 300-wide row gives 224 here and a field spanning x 232 to
			// 292.
			var rect = new CGRect(0, 0, Frame.Width - 76, Frame.Height);
			_iconAndFolderDetailsView = new IconAndFolderDetailsView(rect);
			_iconAndFolderDetailsView.OnMouseDown += () => { OnMouseDown?.Invoke(RecentFolderIndex); };
			AddSubview(_iconAndFolderDetailsView);
		}

		void AddDetailsView()
		{
			_detailsView = new TextFieldWithEvents();
			_detailsView.Frame = new CGRect(_iconAndFolderDetailsView.Frame.Width + 8, 20, 60, 20);
			_detailsView.Editable = false;
			_detailsView.Bordered = false;
			_detailsView.WantsLayer = true;
			_detailsView.Layer.BackgroundColor = AppKit.NSColor.White.CGColor;
			_detailsView.Font = AppKit.NSFont.SystemFontOfSize(17);
			_detailsView.Alignment = AppKit.NSTextAlignment.Center;
			_detailsView.StringValue = "...";
			_detailsView.OnMouseDown += () => { _popover.Show(_detailsView.Bounds, _detailsView, AppKit.NSRectEdge.MinYEdge); };
			AddSubview(_detailsView);
		}

		void InitPopover()
		{
			var controller = new AppKit.NSViewController();
			controller.View = new AppKit.NSView(new CGRect(0, 0, 300, 30));
			controller.View.WantsLayer = true;
			controller.View.Layer.BackgroundColor = AppKit.NSColor.White.CGColor;

			var label = new TextFieldWithEvents(new CGRect(8, 2, 284, 25)) { Editable = false, Bordered = false };
			label.StringValue = MyDocument.GetRibbonText("kSaveAs_SetDefault");
			label.Font = AppKit.NSFont.SystemFontOfSize(17);
			label.Alignment = AppKit.NSTextAlignment.Right;
			label.OnMouseDown += () => { OnSetDefaultLocation?.Invoke(RecentFolderIndex); _popover.Close(); };
			controller.View.AddSubview(label);

			_popover = new AppKit.NSPopover();
			_popover.ContentViewController = controller;
			_popover.Behavior = AppKit.NSPopoverBehavior.Transient;
		}

		void SetDetailsViewForDefault()
		{
			_detailsView.StringValue = MyDocument.GetRibbonText("kDefault");
			_detailsView.Font = AppKit.NSFont.SystemFontOfSize(13);
            _detailsView.TextColor = AppKit.NSColor.LightGray;
            _detailsView.OnMouseDown = null;
		}

		void SetDetailsViewForNotDefault()
		{
			_detailsView.StringValue = "...";
			_detailsView.Font = AppKit.NSFont.SystemFontOfSize(13);
			_detailsView.TextColor = AppKit.NSColor.Black;
			_detailsView.OnMouseDown += () => { _popover.Show(_detailsView.Bounds, _detailsView, AppKit.NSRectEdge.MinYEdge); };
		}

		void SetDetailsViewForTtile()
		{
			_detailsView.StringValue = "▼";
			_detailsView.OnMouseDown = null;
		}

		public void SetViewDetails(RecentFolderItem item)
		{
			_iconAndFolderDetailsView.SetViewDetails(item);
			// A row with no folder path named "Documents" gets no details field, so it offers no
			// set-default action; any other item makes the field visible again.
			if (item.FolderPath == null && item.FolderName == "Documents") {
				_detailsView.Hidden = true;
				return;
			}
			_detailsView.Hidden = false;
		}

		public override void RightMouseUp(AppKit.NSEvent theEvent)
		{
			// A null handler marks default and title rows, which offer no popover.
			if (_detailsView.OnMouseDown != null) {
				_popover.Show(_detailsView.Bounds, _detailsView, AppKit.NSRectEdge.MinYEdge);
			}
		}
    }
}
