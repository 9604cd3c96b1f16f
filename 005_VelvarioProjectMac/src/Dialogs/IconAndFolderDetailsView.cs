/*
 * Builds a white view that shows an icon, a title line and a gray path line, and fills them from a
 * RecentFolderItem. The constructor creates the subviews and sizes the text fields from the view's
 * frame at that moment, so later frame changes don't move them. SetViewDetails chooses the title
 * text and whether a path is shown, then switches the layout. With a path, the title sits high and
 * the path sits below it; without one, the path is hidden and the title moves to the middle.
 * Clicks are passed on to OnMouseDown.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using VelvaRa;
using Nevron.Nov.Graphics;

namespace Velvario.ProjectMac.Dialogs {
	[Register ("IconAndFolderDetailsView")]
	public class IconAndFolderDetailsView : NSView {
		private NSImageView _icon;
		private NSTextField _folderTitle;
		private NSTextField _folderPath;
		private int _iconWidth = 40;
		private int _defaultMargin = 8;
		/// <summary>
		/// Optional callback raised after the base MouseDown handling; when null, the base class
		/// alone handles the click.
		/// </summary>
		public Action OnMouseDown;
		public IconAndFolderDetailsView (CGRect rect) : base (rect) {
			AddIcon ();
			AddFolderTitle ();
			AddFolderPath ();
			SetBackground ();
		}

		private void SetBackground () {
			this.WantsLayer = true;
			this.Layer.BackgroundColor = NSColor.White.CGColor;
		}

		private void AddIcon () {
			_icon = new NSImageView ();
			_icon.Frame = new CGRect (_defaultMargin, _defaultMargin, _iconWidth, _iconWidth);
			_icon.WantsLayer = true;
			_icon.Layer.BackgroundColor = NSColor.White.CGColor;
			this.AddSubview (_icon);
		}

		private void AddFolderTitle () {
			_folderTitle = new NSTextField ();
			// The text column starts right of the icon at x = 8*2 + 40 = 56, and its width is the
			// frame width minus 56, so a 300-wide view gives 244. In the unflipped view, y = 24
			// places the title above the path line at y = 10.
			_folderTitle.Frame = new CGRect (_defaultMargin * 2 + _iconWidth, 24, Frame.Width - _iconWidth - (_defaultMargin * 2), 20);
			_folderTitle.Editable = false;
			_folderTitle.StringValue = "Title";
			_folderTitle.Font = NSFont.SystemFontOfSize (16);
			_folderTitle.WantsLayer = true;
			_folderTitle.Bordered = false;
			_folderTitle.Layer.BackgroundColor = NSColor.White.CGColor;
			this.AddSubview (_folderTitle);
		}
		private void AddFolderPath () {
			_folderPath = new NSTextField ();
			_folderPath.Frame = new CGRect (_defaultMargin * 2 + _iconWidth, 10, Frame.Width - _iconWidth - (_defaultMargin * 2), 16);
			_folderPath.Editable = false;
			_folderPath.StringValue = "Path";
			_folderPath.Font = NSFont.SystemFontOfSize (13);
			_folderPath.TextColor = NSColor.Gray;
			_folderPath.Bordered = false;
			_folderPath.WantsLayer = true;
			_folderPath.Layer.BackgroundColor = NSColor.White.CGColor;
			this.AddSubview (_folderPath);
		}

		public void SetIcon (NSImage image) {
			_icon.Image = image;
		}
		private void SetFolderNameToCenter () {
			_folderPath.Hidden = true;
			// Centered layout: y = 16 lies between the two-line positions 24 and 10, while the
			// path stays hidden.
			_folderTitle.Frame = new CGRect (_defaultMargin * 2 + _iconWidth, 16, Frame.Width - _iconWidth - (_defaultMargin * 2), 20);
		}
		private void SetFolderNameToInitialPosition () {
			_folderPath.Hidden = false;
			_folderTitle.Frame = new CGRect (_defaultMargin * 2 + _iconWidth, 24, Frame.Width - _iconWidth - (_defaultMargin * 2), 20);
		}
		public void SetFolderTitle (string title) {
			_folderTitle.StringValue = title ?? string.Empty;
		}
		public void SetFolderPath (string path) {
			if (path.StartsWith ("file://")) {
				path = path.Replace ("file://", string.Empty);
			}
			if (path.EndsWith ("/")) {
				path = path.Substring (0, path.Length - 1);
			}
			_folderPath.StringValue = path;
		}
		public override void MouseDown (NSEvent theEvent) {
			base.MouseDown (theEvent);
			this.OnMouseDown?.Invoke ();
		}

		public void SetViewDetails (RecentFolderItem item) {
			this.SetFolderTitle (item.FolderName);
			if (item.IsFromCloud) {
				// A cloud item without a folder name falls back to its cloud name with the first
				// letter upper-cased, e.g. "shared" becomes "Shared"; a null or empty cloud name
				// leaves the title empty.
				if (string.IsNullOrEmpty (item.FolderName)) {
					var s = item.CloudName ?? string.Empty;
					if (s.Length >= 1) {
						s = s.Substring (0, 1).ToUpper () + s.Substring (1, s.Length - 1);
					}
					this.SetFolderTitle (s);
				}
				this.SetFolderPath (string.Empty);
				this.SetFolderNameToCenter ();
			} else {
				if (item.FolderPath != null) {
					this.SetFolderPath (item.FolderPath);
					this.SetFolderNameToInitialPosition ();

				} else {
					this.SetFolderPath (string.Empty);
					this.SetFolderNameToCenter ();

				}
			}
			this.SetIcon (item.GetIcon ());

		}

	}
}
