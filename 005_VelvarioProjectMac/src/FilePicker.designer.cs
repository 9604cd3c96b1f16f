using System.CodeDom.Compiler;
using AppKit;
using Foundation;
using PrinoZa;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using WebKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    	[Register ("FilePicker")]
	partial class FilePicker
	{
		[Outlet]
		AppKit.NSProgressIndicator activityIndicator { get; set; }

		[Outlet]
		AppKit.NSTextField breadcrumbsLabel { get; set; }

		[Outlet]
		AppKit.NSButton cancelBtn { get; set; }

		[Outlet]
		AppKit.NSImageView cloudIcon { get; set; }

		[Outlet]
		AppKit.NSTextField fileNameSaveField { get; set; }

		[Outlet]
		AppKit.NSButton gridBtn { get; set; }

		[Outlet]
		AppKit.NSCollectionView gridView { get; set; }

		[Outlet]
		AppKit.NSButton listBtn { get; set; }

		[Outlet]
		AppKit.NSTableView listView { get; set; }

		[Outlet]
		public AppKit.NSButton openBtn { get; private set; }

		[Outlet]
		AppKit.NSButton signOutBtn { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (activityIndicator != null) {
				activityIndicator.Dispose ();
				activityIndicator = null;
			}

			if (breadcrumbsLabel != null) {
				breadcrumbsLabel.Dispose ();
				breadcrumbsLabel = null;
			}

			if (cancelBtn != null) {
				cancelBtn.Dispose ();
				cancelBtn = null;
			}

			if (cloudIcon != null) {
				cloudIcon.Dispose ();
				cloudIcon = null;
			}

			if (fileNameSaveField != null) {
				fileNameSaveField.Dispose ();
				fileNameSaveField = null;
			}

			if (gridBtn != null) {
				gridBtn.Dispose ();
				gridBtn = null;
			}

			if (gridView != null) {
				gridView.Dispose ();
				gridView = null;
			}

			if (listBtn != null) {
				listBtn.Dispose ();
				listBtn = null;
			}

			if (listView != null) {
				listView.Dispose ();
				listView = null;
			}

			if (openBtn != null) {
				openBtn.Dispose ();
				openBtn = null;
			}

			if (signOutBtn != null) {
				signOutBtn.Dispose ();
				signOutBtn = null;
			}
		}
	}
}
