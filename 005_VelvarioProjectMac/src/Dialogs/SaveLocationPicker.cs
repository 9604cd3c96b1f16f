/*
 * Shows the current save location as a title row and, on click, opens a popover listing the recent
 * folders above a "more locations" link, with one-point separator lines. Picking a row stores it
 * in SelectedItem and SelectedIndex, copies its details into the title row and raises
 * ItemWasSelected; the link raises MoreLocationsSelected. Setting a row as default clears the
 * other defaults, persists the change through AppDelegate and reselects the default. A local
 * folder must first be confirmed in an open panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.Dialogs
{
	[Register("SaveLocationPicker")]
	public class SaveLocationPicker : AppKit.NSView
	{		
		/// <summary>
		/// InitPopover builds rows from this list, and UnsetRecentFolder expects Subviews[i + 1] of
		/// the popover content to be the view for Items[i]. Replacing the list without rebuilding
		/// the popover breaks that pairing.
		/// </summary>
		public List<RecentFolderItem> Items { get; set; }

		public RecentFolderItem SelectedItem { get; private set; }
		public int SelectedIndex { get; private set; }

		AppKit.NSPopover _popover;
		AppKit.NSViewController _popoverContentViewController;

		int _moreLocationsHeight = 30;
		int _pickerItemHeight = 60;

		LocationPickerItemView _titleView;

		public Action MoreLocationsSelected;
		public Action ItemWasSelected;
        
		public SaveLocationPicker (CGRect rect, List<RecentFolderItem> items) : base(rect)
		{
			Items = items;
			AddTitleView();
			InitPopover();
			SetBackgroundAndBorder();
		}

		void SetBackgroundAndBorder()
		{
			WantsLayer = true;
			Layer.BackgroundColor = AppKit.NSColor.White.CGColor;
			Layer.BorderColor = AppKit.NSColor.Gray.CGColor;
			Layer.BorderWidth = 1;
		}

		void AddTitleView()
		{			
			_titleView = new LocationPickerItemView(new CGRect(0, 0, Frame.Width, Frame.Height));
			_titleView.IsForTitle = true;
			AddSubview(_titleView);
		}

		void InitPopover()
		{			
			_popoverContentViewController = new AppKit.NSViewController();
			// Height is one 60-point row and one 1-point separator per item, plus the 30-point
			// link strip; for example, 3 items give 3*60 + 30 + 3 = 213.
			_popoverContentViewController.View = new AppKit.NSView(new CGRect(0, 0, Frame.Width, Items.Count * _pickerItemHeight + _moreLocationsHeight + Items.Count));
			_popoverContentViewController.View.WantsLayer = true;
			_popoverContentViewController.View.Layer.BackgroundColor = AppKit.NSColor.White.CGColor;
			// Added first so it sits at Subviews[0], with item views at indexes 1 through
			// Items.Count; separators are added after all items so they do not shift those
			// indexes.
			_popoverContentViewController.View.AddSubview(GetMoreLocationsView());

			for (int i = 0; i < Items.Count; i++) {
				_popoverContentViewController.View.AddSubview(GetPickerItemView(i));
			}

			for (int i = 0; i < Items.Count; i++) {
				_popoverContentViewController.View.AddSubview(GetSeparatorView(i));
			}

			_popover = new AppKit.NSPopover();
			_popover.ContentViewController = _popoverContentViewController;
			_popover.Behavior = AppKit.NSPopoverBehavior.Transient;
		}

		LocationPickerItemView GetPickerItemView(int row)
		{
			var item = Items[row];
            
			// AppKit's origin is at the bottom, so row 0 goes highest. With 3 items, row 0 gets y
			// = 30 + 2*60 + 3 = 153, so its top edge is at 213, the view height; row 2 gets y =
			// 31, just above the link strip.
			var itemView = new LocationPickerItemView(new CGRect(0, _moreLocationsHeight + (Items.Count - 1 - row) * _pickerItemHeight + (Items.Count - row), Frame.Width, _pickerItemHeight));
			itemView.IsForDefaultLocation = item.IsDefaultLocation;
			itemView.RecentFolderIndex = row;
			itemView.SetViewDetails(item);
			itemView.OnMouseDown += (int rowIndex) => 
			{
				SetSelectedItem(rowIndex);
				ItemWasSelected?.Invoke();
				_popover.Close();
			};

			itemView.OnSetDefaultLocation += (int rowIndex) => 
			{
				// Cloud folders become default directly; a local folder becomes default here only
				// when the open panel confirms that same path and yields a new bookmark.
				if (Items[rowIndex].IsFromCloud) {
					SetDefaultFolder(itemView, rowIndex);
				}
                else {
					if (HasAccessToDefaultFolder(Items[rowIndex])) {
						SetDefaultFolder(itemView, rowIndex);
					}
				}
            };

			return itemView;
		}

		void SetDefaultFolder(LocationPickerItemView itemView, int rowIndex)
		{
			UnsetRecentFolder();
			Items[rowIndex].IsDefaultLocation = true;
			itemView.IsForDefaultLocation = true;
			AppDelegate.AddRecentFolder (Items[rowIndex]);

			SelectDefaultLocationItem();
        }

		/// <summary>
		/// Returns true only when the user confirms the same folder and a security-scoped bookmark
		/// is created; that bookmark is then stored on recentFolder. Choosing a different folder
		/// adds it as the new default and rebuilds the list here, then returns false so the caller
		/// does not also mark the old row. Cancel and bookmark errors also return false.
		/// </summary>
		bool HasAccessToDefaultFolder(RecentFolderItem recentFolder)
		{			
			var openPanel = AppKit.NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = false;
			openPanel.CanChooseDirectories = true;
			try {
				openPanel.DirectoryUrl = NSUrl.CreateFileUrl(recentFolder.FolderPath, null);
			} catch (Exception e) {
				Tracking.TrackError(e);
			}
			openPanel.AllowsMultipleSelection = false;
			openPanel.Prompt = "Set as Default Folder";

			if (openPanel.RunModal() == (int)AppKit.NSModalResponse.OK) {

				var url = openPanel.Urls[0];
				NSError error;
				var bookmarkData = url.CreateBookmarkData(NSUrlBookmarkCreationOptions.WithSecurityScope, new string[0], null, out error);

				if (error == null) {
					// The URL's file path has its trailing slash dropped so it can be
					// compared with the stored FolderPath.
					var folderPath = url.Path;
					if (folderPath.EndsWith("/")) {
						folderPath = folderPath.Remove(folderPath.Length - 1);
					}

					if (recentFolder.FolderPath != folderPath) {
						var newFolder = new RecentFolderItem();
						newFolder.FolderName = GetFolderName(folderPath);
						newFolder.FolderPath = folderPath;
						newFolder.BookmarkData = RecentFolderItem.ToBase64String(bookmarkData);
						newFolder.IsDefaultLocation = true;

						UnsetRecentFolder();

						AppDelegate.AddRecentFolder (newFolder);
						RefreshItems();
						openPanel.Dispose();
						return false;
					}

					recentFolder.BookmarkData = RecentFolderItem.ToBase64String(bookmarkData);
					openPanel.Dispose();
					return true;
				}
					
				Tracking.TrackError(new Exception(error.DebugDescription));
				var alert = new AppKit.NSAlert ();
				alert.MessageText = error.DebugDescription;
				alert.RunModal();
				openPanel.Dispose();
				return false;
			}

			openPanel.Dispose();
			return false;
		}

		void UnsetRecentFolder()
		{
			// counter follows each folder's position, and the + 1 skips the link field at
			// Subviews[0]; each cleared folder is also written back through ReplaceRecentFolder.
			int counter = 0;
			foreach (var folder in Items)
            {                
                if (folder.IsDefaultLocation)
                {
                    folder.IsDefaultLocation = false;
					var view = (LocationPickerItemView)_popoverContentViewController.View.Subviews[counter + 1];
					view.IsForDefaultLocation = false;
                    AppDelegate.ReplaceRecentFolder(folder);
                }
				counter ++;
            }
        }

		string GetFolderName(string folderPath)
		{
			if (folderPath.EndsWith("/")) {
				folderPath = folderPath.Remove(folderPath.Length - 1);
			}

			// For example, "/Users/a/Projects/" becomes "Projects"; a path with no '/' comes back
			// whole, since LastIndexOf gives -1.
			return folderPath.Substring(folderPath.LastIndexOf("/") + 1);
		}

		TextFieldWithEvents GetMoreLocationsView()
		{
			var moreLocationsView = new TextFieldWithEvents() { 
				Frame = new CGRect(8, 5, Frame.Width, _moreLocationsHeight - 10), 
				Editable = false, 
				Bordered = false, 
				WantsLayer = true,
				Layer = { BackgroundColor = AppKit.NSColor.White.CGColor },
				Font = AppKit.NSFont.SystemFontOfSize(16),
				Alignment = AppKit.NSTextAlignment.Left,
				StringValue = MyDocument.GetRibbonText("kSaveAs_MoreLocations") + " →"
			};

			moreLocationsView.OnMouseDown += () => 
            {
                MoreLocationsSelected?.Invoke();
				_popover.Close();
			};

			return moreLocationsView;
		}

		AppKit.NSView GetSeparatorView(int row)
		{
			var separator = new AppKit.NSView(new CGRect(0, row == 0 ? _moreLocationsHeight : _moreLocationsHeight + row * _pickerItemHeight, Frame.Width, 1)) { WantsLayer = true, Layer = { BackgroundColor = AppKit.NSColor.Gray.CGColor } } ;
			return separator;
		}

		public override void MouseDown(AppKit.NSEvent theEvent)
		{
			_popover.Show(_titleView.Bounds, _titleView, AppKit.NSRectEdge.MinYEdge);
		}

		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		void SetSelectedItem (int index)
		{
			SelectedItem = Items[index];
			SelectedIndex = index;
			_titleView.SetViewDetails(SelectedItem);
		}

		public void SelectItem(int index)
		{
			SetSelectedItem (index);
		}

		public void SelectDefaultLocationItem()
		{
			// Selects the first flagged item; if none is flagged, the previous selection stays,
			// and SelectedItem remains null if nothing was ever selected.
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsDefaultLocation)
				{
					SelectItem(i);
					return;
				}
			}
		}

		void RefreshItems()
		{
			// Caps the list at five while keeping a default that sits last; for example, with 7
			// items and the last one default, indexes 5 and then 4 are removed, leaving the first
			// four plus the default.
			Items = RecentFolders.GetRecentFolderItems ();

			if (Items.Count > 5)
            {				
				while (Items.Count > 5)
                {
					if (Items[Items.Count -1].IsDefaultLocation) {
						Items.RemoveAt(Items.Count - 2);
                    }
                    else {
						Items.RemoveAt(Items.Count -1);
                    }
                }
            }

			InitPopover ();
			SelectDefaultLocationItem ();
        }
	}
}
