using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
    [Register("ResourceAssignmentInfoDialog")]
    partial class ResourceAssignmentInfoDialog
    {
        [Outlet]
        AppKit.NSTextField actualCostLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualCostTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualFinishLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualFinishTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualStartLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualStartTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualWorkLabel { get; set; }

        [Outlet]
        AppKit.NSTextField actualWorkTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField assignmentOwnerTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField bookingLabel { get; set; }

        [Outlet]
        AppKit.NSTextField bookingTypeTextLabel { get; set; }

        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSTextField costLabel { get; set; }

        [Outlet]
        AppKit.NSTextField costRateTableLabel { get; set; }

        [Outlet]
        AppKit.NSTextField costRateTableLabel2 { get; set; }

        [Outlet]
        AppKit.NSTextField costRateTableTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField costRateTableTrackingTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField costTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField finishLabel { get; set; }

        [Outlet]
        AppKit.NSTextField finishTextLabel { get; set; }

        [Outlet]
        AppKit.NSTabViewItem generalTabView { get; set; }

        [Outlet]
        AppKit.NSButton helpBtn { get; set; }

        [Outlet]
        AppKit.NSTabViewItem notesTabView { get; set; }

        [Outlet]
        AppKit.NSTextView notesText { get; set; }

        [Outlet]
        AppKit.NSTextField notesTextLabel { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSTextField ownerLabel { get; set; }

        [Outlet]
        AppKit.NSTextField remainingWorkLabel { get; set; }

        [Outlet]
        AppKit.NSTextField remainingWorkTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField resourceGeneralTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField resourceLabel1 { get; set; }

        [Outlet]
        AppKit.NSTextField resourceLabel2 { get; set; }

        [Outlet]
        AppKit.NSTextField resourceLabel3 { get; set; }

        [Outlet]
        AppKit.NSTextField resourceNotesTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField resourceTrackingTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField startLabel { get; set; }

        [Outlet]
        AppKit.NSTextField startTextLabel { get; set; }

        [Outlet]
        AppKit.NSTabView tabView { get; set; }

        [Outlet]
        AppKit.NSTextField taskGeneralTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField taskLabel1 { get; set; }

        [Outlet]
        AppKit.NSTextField taskLabel2 { get; set; }

        [Outlet]
        AppKit.NSTextField taskLabel3 { get; set; }

        [Outlet]
        AppKit.NSTextField taskNotesTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField taskTrackingTextLabel { get; set; }

        [Outlet]
        AppKit.NSTabViewItem trackingTabView { get; set; }

        [Outlet]
        AppKit.NSTextField unitsLabel { get; set; }

        [Outlet]
        AppKit.NSTextField unitsTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workCompleteLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workCompleteTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workContourLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workContourTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workLabel1 { get; set; }

        [Outlet]
        AppKit.NSTextField workLabel2 { get; set; }

        [Outlet]
        AppKit.NSTextField workTextLabel { get; set; }

        [Outlet]
        AppKit.NSTextField workTrackingTextLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (actualCostLabel != null) {
                actualCostLabel.Dispose();
                actualCostLabel = null;
            }

            if (actualCostTextLabel != null) {
                actualCostTextLabel.Dispose();
                actualCostTextLabel = null;
            }

            if (actualFinishLabel != null) {
                actualFinishLabel.Dispose();
                actualFinishLabel = null;
            }

            if (actualFinishTextLabel != null) {
                actualFinishTextLabel.Dispose();
                actualFinishTextLabel = null;
            }

            if (actualStartLabel != null) {
                actualStartLabel.Dispose();
                actualStartLabel = null;
            }

            if (actualStartTextLabel != null) {
                actualStartTextLabel.Dispose();
                actualStartTextLabel = null;
            }

            if (actualWorkLabel != null) {
                actualWorkLabel.Dispose();
                actualWorkLabel = null;
            }

            if (actualWorkTextLabel != null) {
                actualWorkTextLabel.Dispose();
                actualWorkTextLabel = null;
            }

            if (assignmentOwnerTextLabel != null) {
                assignmentOwnerTextLabel.Dispose();
                assignmentOwnerTextLabel = null;
            }

            if (bookingLabel != null) {
                bookingLabel.Dispose();
                bookingLabel = null;
            }

            if (bookingTypeTextLabel != null) {
                bookingTypeTextLabel.Dispose();
                bookingTypeTextLabel = null;
            }

            if (cancelButton != null) {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (costLabel != null) {
                costLabel.Dispose();
                costLabel = null;
            }

            if (costRateTableLabel != null) {
                costRateTableLabel.Dispose();
                costRateTableLabel = null;
            }

            if (costRateTableLabel2 != null) {
                costRateTableLabel2.Dispose();
                costRateTableLabel2 = null;
            }

            if (costRateTableTextLabel != null) {
                costRateTableTextLabel.Dispose();
                costRateTableTextLabel = null;
            }

            if (costRateTableTrackingTextLabel != null) {
                costRateTableTrackingTextLabel.Dispose();
                costRateTableTrackingTextLabel = null;
            }

            if (costTextLabel != null) {
                costTextLabel.Dispose();
                costTextLabel = null;
            }

            if (finishLabel != null) {
                finishLabel.Dispose();
                finishLabel = null;
            }

            if (finishTextLabel != null) {
                finishTextLabel.Dispose();
                finishTextLabel = null;
            }

            if (generalTabView != null) {
                generalTabView.Dispose();
                generalTabView = null;
            }

            if (notesTabView != null) {
                notesTabView.Dispose();
                notesTabView = null;
            }

            if (notesText != null) {
                notesText.Dispose();
                notesText = null;
            }

            if (notesTextLabel != null) {
                notesTextLabel.Dispose();
                notesTextLabel = null;
            }

            if (okButton != null) {
                okButton.Dispose();
                okButton = null;
            }

            if (ownerLabel != null) {
                ownerLabel.Dispose();
                ownerLabel = null;
            }

            if (remainingWorkLabel != null) {
                remainingWorkLabel.Dispose();
                remainingWorkLabel = null;
            }

            if (remainingWorkTextLabel != null) {
                remainingWorkTextLabel.Dispose();
                remainingWorkTextLabel = null;
            }

            if (resourceGeneralTextLabel != null) {
                resourceGeneralTextLabel.Dispose();
                resourceGeneralTextLabel = null;
            }

            if (resourceLabel1 != null) {
                resourceLabel1.Dispose();
                resourceLabel1 = null;
            }

            if (resourceLabel2 != null) {
                resourceLabel2.Dispose();
                resourceLabel2 = null;
            }

            if (resourceLabel3 != null) {
                resourceLabel3.Dispose();
                resourceLabel3 = null;
            }

            if (resourceNotesTextLabel != null) {
                resourceNotesTextLabel.Dispose();
                resourceNotesTextLabel = null;
            }

            if (resourceTrackingTextLabel != null) {
                resourceTrackingTextLabel.Dispose();
                resourceTrackingTextLabel = null;
            }

            if (startLabel != null) {
                startLabel.Dispose();
                startLabel = null;
            }

            if (startTextLabel != null) {
                startTextLabel.Dispose();
                startTextLabel = null;
            }

            if (tabView != null) {
                tabView.Dispose();
                tabView = null;
            }

            if (taskGeneralTextLabel != null) {
                taskGeneralTextLabel.Dispose();
                taskGeneralTextLabel = null;
            }

            if (taskLabel1 != null) {
                taskLabel1.Dispose();
                taskLabel1 = null;
            }

            if (taskLabel2 != null) {
                taskLabel2.Dispose();
                taskLabel2 = null;
            }

            if (taskLabel3 != null) {
                taskLabel3.Dispose();
                taskLabel3 = null;
            }

            if (taskNotesTextLabel != null) {
                taskNotesTextLabel.Dispose();
                taskNotesTextLabel = null;
            }

            if (taskTrackingTextLabel != null) {
                taskTrackingTextLabel.Dispose();
                taskTrackingTextLabel = null;
            }

            if (trackingTabView != null) {
                trackingTabView.Dispose();
                trackingTabView = null;
            }

            if (unitsLabel != null) {
                unitsLabel.Dispose();
                unitsLabel = null;
            }

            if (unitsTextLabel != null) {
                unitsTextLabel.Dispose();
                unitsTextLabel = null;
            }

            if (workCompleteLabel != null) {
                workCompleteLabel.Dispose();
                workCompleteLabel = null;
            }

            if (workCompleteTextLabel != null) {
                workCompleteTextLabel.Dispose();
                workCompleteTextLabel = null;
            }

            if (workContourLabel != null) {
                workContourLabel.Dispose();
                workContourLabel = null;
            }

            if (workContourTextLabel != null) {
                workContourTextLabel.Dispose();
                workContourTextLabel = null;
            }

            if (workLabel1 != null) {
                workLabel1.Dispose();
                workLabel1 = null;
            }

            if (workLabel2 != null) {
                workLabel2.Dispose();
                workLabel2 = null;
            }

            if (workTextLabel != null) {
                workTextLabel.Dispose();
                workTextLabel = null;
            }

            if (workTrackingTextLabel != null) {
                workTrackingTextLabel.Dispose();
                workTrackingTextLabel = null;
            }

            if (helpBtn != null) {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
