using AppKit;
using Foundation;

namespace Velvario.ProjectMac {
    partial class MoreViewsDialog {
        [Outlet]
        NSButton applyButton { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton editViewBtn { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton newViewBtn { get; set; }

        [Outlet]
        NSTextField viewsLabel { get; set; }

        [Outlet]
        NSTableView viewsList { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (applyButton != null) {
                applyButton.Dispose ();
                applyButton = null;
            }

            if (cancelButton != null) {
                cancelButton.Dispose ();
                cancelButton = null;
            }

            if (editViewBtn != null) {
                editViewBtn.Dispose ();
                editViewBtn = null;
            }

            if (newViewBtn != null) {
                newViewBtn.Dispose ();
                newViewBtn = null;
            }

            if (viewsLabel != null) {
                viewsLabel.Dispose ();
                viewsLabel = null;
            }

            if (viewsList != null) {
                viewsList.Dispose ();
                viewsList = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose ();
                helpBtn = null;
            }
        }
    }
}
