using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class MarginsAndBordersAccessoryController
    {
        [Outlet]
        AppKit.NSTextField bordersAroundLabel { get; set; }

        [Outlet]
        AppKit.NSTextField bottomLabel { get; set; }

        [Outlet]
        MPPFieldEditor bottomStepper { get; set; }

        [Outlet]
        AppKit.NSTextField bottomUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSButton everyPageRadio { get; set; }

        [Outlet]
        AppKit.NSTextField leftLabel { get; set; }

        [Outlet]
        MPPFieldEditor leftStepper { get; set; }

        [Outlet]
        AppKit.NSTextField leftUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSButton noneRadio { get; set; }

        [Outlet]
        AppKit.NSTextField rightLabel { get; set; }

        [Outlet]
        MPPFieldEditor rightStepper { get; set; }

        [Outlet]
        AppKit.NSTextField rightUnitsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField topLabel { get; set; }

        [Outlet]
        MPPFieldEditor topStepper { get; set; }

        [Outlet]
        AppKit.NSTextField topUnitsLabel { get; set; }

        [Action ("RadioButtonChanged:")]
        partial void RadioButtonChanged (AppKit.NSButton sender);

        void ReleaseDesignerOutlets ()
        {
            if (bordersAroundLabel != null) {
                bordersAroundLabel.Dispose ();
                bordersAroundLabel = null;
            }

            if (everyPageRadio != null) {
                everyPageRadio.Dispose ();
                everyPageRadio = null;
            }

            if (noneRadio != null) {
                noneRadio.Dispose ();
                noneRadio = null;
            }

            if (topLabel != null) {
                topLabel.Dispose ();
                topLabel = null;
            }

            if (rightLabel != null) {
                rightLabel.Dispose ();
                rightLabel = null;
            }

            if (bottomLabel != null) {
                bottomLabel.Dispose ();
                bottomLabel = null;
            }

            if (leftLabel != null) {
                leftLabel.Dispose ();
                leftLabel = null;
            }

            if (topUnitsLabel != null) {
                topUnitsLabel.Dispose ();
                topUnitsLabel = null;
            }

            if (rightUnitsLabel != null) {
                rightUnitsLabel.Dispose ();
                rightUnitsLabel = null;
            }

            if (bottomUnitsLabel != null) {
                bottomUnitsLabel.Dispose ();
                bottomUnitsLabel = null;
            }

            if (leftUnitsLabel != null) {
                leftUnitsLabel.Dispose ();
                leftUnitsLabel = null;
            }

            if (topStepper != null) {
                topStepper.Dispose ();
                topStepper = null;
            }

            if (rightStepper != null) {
                rightStepper.Dispose ();
                rightStepper = null;
            }

            if (bottomStepper != null) {
                bottomStepper.Dispose ();
                bottomStepper = null;
            }

            if (leftStepper != null) {
                leftStepper.Dispose ();
                leftStepper = null;
            }
        }
    }
}
