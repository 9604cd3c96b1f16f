using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra;

namespace Velvario.ProjectMac {
    partial class FontAndColorPicker {
        [Outlet]
        NSColorWell backgroundColor { get; set; }


        [Outlet]
        NSTextField backgroundLabel { get; set; }


        [Outlet]
        NSBox colorBoxView { get; set; }


        [Outlet]
        EditableGrid fontGrid { get; set; }


        [Outlet]
        NSTextField fontLabel { get; set; }


        [Outlet]
        MyNSTextField fontNameTextField { get; set; }


        [Outlet]
        EditableGrid fontStyleGrid { get; set; }


        [Outlet]
        NSTextField fontStyleLabel { get; set; }


        [Outlet]
        NSBox sampleBoxView { get; set; }


        [Outlet]
        CustomViewForSample sampleView { get; set; }


        [Outlet]
        NSSearchField searchFontName { get; set; }


        [Outlet]
        EditableGrid sizeGrid { get; set; }


        [Outlet]
        NSTextField sizeLabel { get; set; }


        [Outlet]
        MyNSTextField sizeTextField { get; set; }


        [Outlet]
        NSButton strikethroughCheck { get; set; }


        [Outlet]
        MyNSTextField styleTextField { get; set; }


        [Outlet]
        NSColorWell textColor { get; set; }


        [Outlet]
        NSTextField textLabel { get; set; }


        [Outlet]
        NSButton underlineCheck { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (backgroundColor != null) {
                backgroundColor.Dispose ();
                backgroundColor = null;
            }

            if (backgroundLabel != null) {
                backgroundLabel.Dispose ();
                backgroundLabel = null;
            }

            if (colorBoxView != null) {
                colorBoxView.Dispose ();
                colorBoxView = null;
            }

            if (fontGrid != null) {
                fontGrid.Dispose ();
                fontGrid = null;
            }

            if (fontLabel != null) {
                fontLabel.Dispose ();
                fontLabel = null;
            }

            if (fontNameTextField != null) {
                fontNameTextField.Dispose ();
                fontNameTextField = null;
            }

            if (fontStyleGrid != null) {
                fontStyleGrid.Dispose ();
                fontStyleGrid = null;
            }

            if (fontStyleLabel != null) {
                fontStyleLabel.Dispose ();
                fontStyleLabel = null;
            }

            if (sampleView != null) {
                sampleView.Dispose ();
                sampleView = null;
            }

            if (searchFontName != null) {
                searchFontName.Dispose ();
                searchFontName = null;
            }

            if (sizeGrid != null) {
                sizeGrid.Dispose ();
                sizeGrid = null;
            }

            if (sizeLabel != null) {
                sizeLabel.Dispose ();
                sizeLabel = null;
            }

            if (sizeTextField != null) {
                sizeTextField.Dispose ();
                sizeTextField = null;
            }

            if (strikethroughCheck != null) {
                strikethroughCheck.Dispose ();
                strikethroughCheck = null;
            }

            if (styleTextField != null) {
                styleTextField.Dispose ();
                styleTextField = null;
            }

            if (textColor != null) {
                textColor.Dispose ();
                textColor = null;
            }

            if (textLabel != null) {
                textLabel.Dispose ();
                textLabel = null;
            }

            if (underlineCheck != null) {
                underlineCheck.Dispose ();
                underlineCheck = null;
            }

            if (sampleBoxView != null) {
                sampleBoxView.Dispose ();
                sampleBoxView = null;
            }
        }
    }
}
