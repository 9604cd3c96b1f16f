using AppKit;
using Foundation;

namespace Velvario.ProjectMac {
    partial class MoveProjectDialog {
        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton moveDeadlinesCheckBox { get; set; }

        [Outlet]
        MPPFieldEditor newStartDateFieldEditor { get; set; }

        [Outlet]
        NSTextField newStartDateLabel { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField originalStartDateLabel { get; set; }

        [Outlet]
        NSTextField projectStartDateLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (cancelButton != null) {
                cancelButton.Dispose ();
                cancelButton = null;
            }

            if (moveDeadlinesCheckBox != null) {
                moveDeadlinesCheckBox.Dispose ();
                moveDeadlinesCheckBox = null;
            }

            if (newStartDateFieldEditor != null) {
                newStartDateFieldEditor.Dispose ();
                newStartDateFieldEditor = null;
            }

            if (newStartDateLabel != null) {
                newStartDateLabel.Dispose ();
                newStartDateLabel = null;
            }

            if (okButton != null) {
                okButton.Dispose ();
                okButton = null;
            }

            if (originalStartDateLabel != null) {
                originalStartDateLabel.Dispose ();
                originalStartDateLabel = null;
            }

            if (projectStartDateLabel != null) {
                projectStartDateLabel.Dispose ();
                projectStartDateLabel = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose ();
                helpBtn = null;
            }
        }
    }
}
