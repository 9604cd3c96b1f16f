// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.CustomViews.SearchTemplatesPage
{
    [Register ("SearchTemplatesPage")]
    partial class SearchTemplatesPage
    {
		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSCollectionView collectionView { get; set; }

		[Outlet]
		AppKit.NSView loadingView { get; set; }

		[Outlet]
		AppKit.NSView noResultsView { get; set; }

		[Outlet]
		Velvario.ProjectMac.CustomViews.CustomControls.SearchTextField searchTextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (collectionView != null) {
				collectionView.Dispose ();
				collectionView = null;
			}

			if (searchTextField != null) {
				searchTextField.Dispose ();
				searchTextField = null;
			}

			if (loadingView != null) {
				loadingView.Dispose ();
				loadingView = null;
			}

			if (noResultsView != null) {
				noResultsView.Dispose ();
				noResultsView = null;
			}
		}
	}
}
