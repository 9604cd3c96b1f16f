using AppKit;
using Foundation;

namespace Velvario.ProjectMac {
    partial class NetworkDiagramZoomDialog {
        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSTextField labelPercent { get; set; }

        [Outlet]
        MPPFieldEditor numericUpAndDownCustom { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton radioButton100 { get; set; }

        [Outlet]
        NSButton radioButton200 { get; set; }

        [Outlet]
        NSButton radioButton50 { get; set; }

        [Outlet]
        NSButton radioButton75 { get; set; }

        [Outlet]
        NSButton radioButtonCustom { get; set; }

        [Outlet]
        NSButton radioButtonEntireProject { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (cancelButton != null) {
                cancelButton.Dispose ();
                cancelButton = null;
            }

            if (labelPercent != null) {
                labelPercent.Dispose ();
                labelPercent = null;
            }

            if (numericUpAndDownCustom != null) {
                numericUpAndDownCustom.Dispose ();
                numericUpAndDownCustom = null;
            }

            if (okButton != null) {
                okButton.Dispose ();
                okButton = null;
            }

            if (radioButton100 != null) {
                radioButton100.Dispose ();
                radioButton100 = null;
            }

            if (radioButton200 != null) {
                radioButton200.Dispose ();
                radioButton200 = null;
            }

            if (radioButton50 != null) {
                radioButton50.Dispose ();
                radioButton50 = null;
            }

            if (radioButton75 != null) {
                radioButton75.Dispose ();
                radioButton75 = null;
            }

            if (radioButtonCustom != null) {
                radioButtonCustom.Dispose ();
                radioButtonCustom = null;
            }

            if (radioButtonEntireProject != null) {
                radioButtonEntireProject.Dispose ();
                radioButtonEntireProject = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose ();
                helpBtn = null;
            }
        }
    }
}
