namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
    using Foundation;
    using System.CodeDom.Compiler;

    partial class ExportToExcelOptionsControlController
    {
        [Outlet]
        AppKit.NSButton assignmentsCheckBox { get; set; }


        [Outlet]
        AppKit.NSButton includeAssignmentRowsCheckBox { get; set; }


        [Outlet]
        AppKit.NSButton includeHeadersCheckBox { get; set; }


        [Outlet]
        AppKit.NSTextField microsoftExcelOptionsLabel { get; set; }


        [Outlet]
        AppKit.NSButton resourcesCheckBox { get; set; }


        [Outlet]
        AppKit.NSTextField selectTypesDescriptionLabel { get; set; }


        [Outlet]
        AppKit.NSTextField selectTypesLabel { get; set; }


        [Outlet]
        AppKit.NSButton tasksCheckBox { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (selectTypesLabel != null) {
                selectTypesLabel.Dispose ();
                selectTypesLabel = null;
            }

            if (selectTypesDescriptionLabel != null) {
                selectTypesDescriptionLabel.Dispose ();
                selectTypesDescriptionLabel = null;
            }

            if (tasksCheckBox != null) {
                tasksCheckBox.Dispose ();
                tasksCheckBox = null;
            }

            if (resourcesCheckBox != null) {
                resourcesCheckBox.Dispose ();
                resourcesCheckBox = null;
            }

            if (assignmentsCheckBox != null) {
                assignmentsCheckBox.Dispose ();
                assignmentsCheckBox = null;
            }

            if (microsoftExcelOptionsLabel != null) {
                microsoftExcelOptionsLabel.Dispose ();
                microsoftExcelOptionsLabel = null;
            }

            if (includeHeadersCheckBox != null) {
                includeHeadersCheckBox.Dispose ();
                includeHeadersCheckBox = null;
            }

            if (includeAssignmentRowsCheckBox != null) {
                includeAssignmentRowsCheckBox.Dispose ();
                includeAssignmentRowsCheckBox = null;
            }
        }
    }
}
