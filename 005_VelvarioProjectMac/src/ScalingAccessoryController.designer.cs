using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    partial class ScalingAccessoryController
    {
        [Outlet]
        AppKit.NSButton adjustToRadio { get; set; }

        [Outlet]
        MPPFieldEditor adjustToStepper { get; set; }

        [Outlet]
        AppKit.NSTextField fitToLabel1 { get; set; }

        [Outlet]
        AppKit.NSTextField fitToLabel2 { get; set; }

        [Outlet]
        AppKit.NSButton fitToRadio { get; set; }

        [Outlet]
        MPPFieldEditor fitToStepper1 { get; set; }

        [Outlet]
        MPPFieldEditor fitToStepper2 { get; set; }

        [Outlet]
        AppKit.NSTextField normalSizeLabel { get; set; }

        [Action ("RadioButtonChanged:")]
        partial void RadioButtonChanged (AppKit.NSButton sender);

        void ReleaseDesignerOutlets ()
        {
            if (adjustToRadio != null) {
                adjustToRadio.Dispose ();
                adjustToRadio = null;
            }

            if (fitToRadio != null) {
                fitToRadio.Dispose ();
                fitToRadio = null;
            }

            if (normalSizeLabel != null) {
                normalSizeLabel.Dispose ();
                normalSizeLabel = null;
            }

            if (adjustToStepper != null) {
                adjustToStepper.Dispose ();
                adjustToStepper = null;
            }

            if (fitToStepper1 != null) {
                fitToStepper1.Dispose ();
                fitToStepper1 = null;
            }

            if (fitToStepper2 != null) {
                fitToStepper2.Dispose ();
                fitToStepper2 = null;
            }

            if (fitToLabel1 != null) {
                fitToLabel1.Dispose ();
                fitToLabel1 = null;
            }

            if (fitToLabel2 != null) {
                fitToLabel2.Dispose ();
                fitToLabel2 = null;
            }
        }
    }
}
